using ETModel;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartDownloadsConfigLogsInAndShowsTheHomePage()
    {
        World.Boot();
        Assert.Equal("127.0.0.1:" + World.Port, ClientStaticConfig.Instance.GameServerAdress);
        Assert.True(MapConfigMgr.GetCount() > 1);
        Assert.NotEmpty(ActivityConfigMgr.s_Instance.OneDrawData);
        Assert.True(GlobalData.isConnect);
        Assert.Contains("v1.19", World.Screen());
    }
}
