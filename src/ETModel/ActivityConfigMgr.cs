using System.Collections.Generic;
using LitJson;

namespace ETModel
{
    /// <summary>
    /// One prize of the shop's draws: its Id and its weight among the draw's prizes.
    /// </summary>
    public class DrawData
    {
        public int Id;
        public int Probability;
    }

    /// <summary>
    /// The shop's draw tables, from ActivityConfig_1.json:
    /// {"OneDrawData":[{"Id":1,"Probability":50},...],"TenDrawData":[{"Id":1,"Probability":10},...]}
    /// </summary>
    public class ActivityConfigMgr
    {
        public static ActivityConfigMgr s_Instance;

        public List<DrawData> OneDrawData = new List<DrawData>();
        public List<DrawData> TenDrawData = new List<DrawData>();

        /// <summary>
        /// Reads the config's JSON text and makes it the current one.
        /// </summary>
        public static ActivityConfigMgr Load(string json)
        {
            s_Instance = JsonMapper.ToObject<ActivityConfigMgr>(json);
            return s_Instance;
        }
    }
}
