// Part of the small working replacement for the ET framework: JSON config text to an object (LitJson).
namespace ETModel
{
    public static class ConfigHelper
    {
        public static T ToObject<T>(string json)
        {
            return LitJson.JsonMapper.ToObject<T>(json);
        }
    }
}
