using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using ETModel;
using UnityEngine;
using Xunit;

public class ConnectionTests
{
    [Fact]
    public void HeartbeatMeasuresPingKickEndsTheGameAndADropReconnectsHome()
    {
        World.Boot();
        HeartBeatComponent.Ping = 0;
        UnityHost.Run(ClientStaticConfig.Instance.HeartBeatInterval + 0.1f);
        Assert.True(World.Until(() => HeartBeatComponent.Ping > 0));
        Assert.True(HeartBeatComponent.Ping < 5);

        using (var bot = new Bot())
        {
            World.EnterRoom(bot);
            long me = ETModel.Game.Scene.GetComponent<GamerComponent>().myGamer.UserID;
            World.ServerCommand("kick " + me);
            Assert.True(World.Until(() => World.Active("UIManager/UIHomePage/KickPage")));
            Assert.Equal(GameState.BACKMAINPAGE, GameControllerComponent.curGameState);
            Assert.Empty(GameController.Instance.allActors);
            // The rest of the room get the kicked player's leave, and the last one left its end.
            bot.Wait<MP2C_Actor_LeaveGame_Ntt>(m => m.UserID == me);
            bot.Wait<MP2C_Actor_LevelFailed_Ntt>();

            // A second kick reaches the home page: ignored (it arrives before the drop below).
            World.Do("click UIManager/UIHomePage/KickPage/Btn_Close");
            World.ServerCommand("kick " + me);
            Assert.True(World.Until(() => World.ServerLines.Count(l => l == "kicked " + me) == 2));

            GameObject home = World.Find("UIManager/UIHomePage");
            DropFromServer();
            Assert.True(World.Until(() => World.Active("UIManager/UIDisconnect")));
            Assert.False(GlobalData.isConnect);
            Assert.False(World.Active("UIManager/UIHomePage/KickPage"));

            int lines = World.ServerLines.Count;
            UnityHost.Frame(); // the page wires its button in Start, a frame after it shows
            World.Do("click UIManager/UIDisconnect/Btn_Reconnect");
            Assert.True(World.Until(() => GlobalData.isConnect && World.Find("UIManager/UIHomePage") != home
                && World.Active("UIManager/UIHomePage") && !World.Active("UIManager/UIDisconnect")));
            Assert.True(World.Until(() => World.ServerLines.Skip(lines).Any(l => l.StartsWith("C2G_Login from"))));
        }
    }

    // The connection ends as a lost client's does: the game's socket stops sending, the server sees the
    // end and closes its side, and the game's reader then finds the connection closed by the server.
    private static void DropFromServer()
    {
        FieldInfo field = typeof(Session).GetField("client", BindingFlags.NonPublic | BindingFlags.Instance);
        ((TcpClient)field.GetValue(SessionComponent.Instance.Session)).Client.Shutdown(SocketShutdown.Send);
    }
}
