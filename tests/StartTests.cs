/*
 * Checks startup against a local server: booting downloads the configuration, logs in and shows
 * the home page, and a separate host process, driven through its standard input, must report its
 * resume, pause and quit to Umeng in order.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ETModel;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartDownloadsConfigLogsInAndShowsTheHomePage()
    {
        World.Boot();
        // The server address comes from the downloaded configuration and points at the local test
        // port.
        Assert.Equal("127.0.0.1:" + World.Port, ClientStaticConfig.Instance.GameServerAdress);
        Assert.True(MapConfigMgr.GetCount() > 1);
        Assert.NotEmpty(ActivityConfigMgr.s_Instance.OneDrawData);
        // isConnect is set once the login has gone through.
        Assert.True(GlobalData.isConnect);
        Assert.Contains("v1.19", World.Screen());
    }

    // The host program itself (a quit ends its process): analytics hears the resume after its start, then
    // the app losing and regaining the focus, and its quit.
    [Fact]
    public void TheAppsResumePauseAndQuitReachAnalytics()
    {
        World.StartServer();
        // The host runs as its own dotnet process, so its quit can end that process without ending
        // the test run.
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        // CONFIG_URL points the host at the test HTTP port, and HOST_DATA gives each run a new
        // temporary data directory.
        info.Environment["CONFIG_URL"] = $"http://127.0.0.1:{World.HttpPort}/";
        info.Environment["HOST_DATA"] = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        using (Process host = Process.Start(info))
        {
            // Output is read asynchronously before any input is written, so a full output pipe
            // cannot block the host while the test waits for it to exit.
            var output = host.StandardOutput.ReadToEndAsync();
            host.StandardInput.WriteLine("pause\nresume\nquit");
            // The host gets 30 s to quit; if it has not, it is killed before the assertion fails.
            bool exited = host.WaitForExit(30000);
            if (!exited)
            {
                host.Kill();
            }
            Assert.True(exited, "the host did not quit");
            // Only Umeng lines naming StartWith or on calls are kept, in the order printed.
            Assert.Equal(new[] { "StartWithAppKeyAndChannelId", "onResume", "onPause", "onResume", "onKillProcess" },
                Regex.Matches(output.Result, @"\[Umeng\] (StartWith\w+|on\w+)").Select(m => m.Groups[1].Value));
        }
    }
}
