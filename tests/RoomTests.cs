// Jobs 2, 3, 4, 13 and 15: matchmaking, the room, levels played together, the end screen and a player
// leaving, with the bot as the second player; then the host and map-draw rules they rest on.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ETModel;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RoomTests
{
    static string Text(string path) => World.Find(path).GetComponent<Text>().text;

    static int Lines(string start) => World.ServerLines.Count(l => l.StartsWith(start));

    static GamerComponent Gamers => Game.Scene.GetComponent<GamerComponent>();

    static List<string> Reported(int from) => Umeng.Analytics.Calls.Skip(from).ToList();

    // The player presses Start and closes the shop, the bot (with its bundle) asks too: one room, Ready map.
    static Bot Enter(string bundle = "0")
    {
        World.Boot();
        Bot bot = new Bot();
        World.EnterRoom(bot, bundle);
        return bot;
    }

    // The bot has loaded the map too (and is out of the door, as a client after loading): the room plays.
    static void Play(Bot bot)
    {
        bot.Send(new C2MP_Actor_LoadSceneOver_Ntt());
        bot.Send(new C2C_Actor_SwitchDoor { State = 0 });
        Assert.True(World.Until(() => GameControllerComponent.curGameState == GameState.InGame));
    }

    // The key opens the door and the local actor stands in it (after it came out at the load, 3 s).
    static void AtTheOpenDoor()
    {
        UnityHost.Run(3.1f);
        Assert.True(World.Until(() => !PlayerController.Instance.actor.inDoor));
        GameObject door = World.Find("Door");
        UnityHost.Contact(World.Find("Key"), door, true);
        UnityHost.Contact(PlayerController.Instance.gameObject, door, true);
        UnityHost.Run(0.1f);
    }

    [Fact]
    public void StartMatchesAfterTheShopCountsToTimeoutAndASecondPressCancels()
    {
        World.Boot();
        // A popup with a second close button: the first one tagged closes it.
        GameObject second = new GameObject("Btn_Close2") { tag = "CloseButton" };
        second.AddComponent<Button>();
        second.transform.SetParent(World.Find("UIManager/Shop").transform);
        // Pressing Start opens the shop first; matching and its counter begin only when the shop
        // closes, so MatchText stays empty until then and reads "0" just after.
        World.Do("click UIManager/UIHomePage/StartMatch");
        Assert.True(World.Active("UIManager/Shop"));
        Assert.Equal("", Text("UIManager/UIHomePage/MatchText"));
        World.Do("click UIManager/Shop/Btn_Close");
        Assert.True(World.Until(() => Text("UIManager/UIHomePage/MatchText") == "0"));

        // While matching, Settings does not open and a tip appears on the screen instead.
        World.Do("click UIManager/UIHomePage/Buttons/Btn_Setting");
        Assert.False(World.Active("UIManager/Setting"));
        Assert.Contains("请先取消匹配!", World.Screen());

        // MatchText counts up in whole elapsed seconds, so 28.5 s after it read "0" it shows "28".
        UnityHost.Run(28.5f);
        Assert.Equal("28", Text("UIManager/UIHomePage/MatchText"));
        // One more second, 29.5 s in all, passes the timeout: the timeout page opens, the counter
        // is cleared, and the server logs one start and one cancel.
        UnityHost.Run(1f);
        Assert.True(World.Active("UIManager/UIHomePage/TimeoutPage"));
        Assert.Equal("", Text("UIManager/UIHomePage/MatchText"));
        Assert.True(World.Until(() => Lines("C2G_StartMatch from") == 1 && Lines("C2MH_CancleMatch from") == 1));

        // Second round: a press on Start while already matching cancels at once instead of opening
        // the shop, which brings both server counts to 2.
        World.Do("click UIManager/UIHomePage/StartMatch");
        World.Do("click UIManager/Shop/Btn_Close");
        Assert.True(World.Until(() => Text("UIManager/UIHomePage/MatchText") == "0"));
        World.Do("click UIManager/UIHomePage/StartMatch");
        Assert.Equal("", Text("UIManager/UIHomePage/MatchText"));
        Assert.True(World.Until(() => Lines("C2G_StartMatch from") == 2 && Lines("C2MH_CancleMatch from") == 2));
    }

    [Fact]
    public void EnteringARoomMakesTheActorsAndTheReadyMapsColourPickerSyncsAndCountsDown()
    {
        using (Bot bot = Enter("1"))
        {
            // The local player entered first and holds room id 0, the bot holds 1, and each
            // actor's colour id starts equal to its room id.
            Gamer me = Gamers.myGamer, other = Gamers.Get(bot.UserID);
            Assert.Equal((0, 1), (me.RoomID, other.RoomID));
            Assert.Equal((0, 1), (me.actor.catColorId, other.actor.catColorId));
            // Only the local gamer has local control and a PlayerController; the bot's actor has
            // neither and is moved by sync messages.
            Assert.True(me.hasLocalControl && !other.hasLocalControl);
            Assert.Same(me.actor, PlayerController.Instance.actor);
            Assert.Null(other.actor.GetComponent<PlayerController>());
            // Bundle "1" gives the bot's actor a head sprite named huangguan, while the local
            // player's head keeps no sprite.
            Assert.Equal("huangguan", other.actor.transform.Find("Head").GetComponent<SpriteRenderer>().sprite?.name);
            Assert.Null(me.actor.transform.Find("Head").GetComponent<SpriteRenderer>().sprite);
            UnityHost.Run(0.1f);
            // A tenth of a second in, the local actor stands on born point 0, the same index as
            // its room id.
            Assert.Equal(BornPoint.s_Instance.GetPosion(0), me.actor.transform.position);

            // The level page closes after 5 s and the colour picker opens with its 15 s countdown.
            UnityHost.Run(5.1f);
            Assert.True(World.Active("UIManager/UIColorSelect"));
            string colors = "UIManager/UIColorSelect/Colors/";
            // item1 is the bot's colour, so clicking it leaves the local colour at 0, and clicking
            // item10 leaves it at 0 too; item3 is free and is taken.
            World.Do("click " + colors + "item1");
            World.Do("click " + colors + "item10");
            Assert.Equal(0, me.actor.catColorId);
            World.Do("click " + colors + "item3");
            Assert.Equal(3, me.actor.catColorId);
            Assert.True(World.Active(colors + "item3/selected_self") && !World.Active(colors + "item0/selected_self"));
            // bot.Wait blocks until the bot receives a message that matches, here the local colour
            // change relayed with the local user id.
            bot.Wait<C2C_Actor_ChangeColor>(m => m.UserID == me.UserID && m.ColorId == 3);
            bot.Send(new C2C_Actor_ChangeColor { UserID = bot.UserID, ColorId = 5 });
            Assert.True(World.Until(() => other.actor.catColorId == 5));
            // selected_other marks the colour another player holds, so it moves from item1 to
            // item5 when the bot changes colour.
            Assert.True(World.Active(colors + "item5/selected_other") && !World.Active(colors + "item1/selected_other"));

            Play(bot);
            // RunUntil runs game time for up to 15 s, the picker's countdown, until the label
            // reads "0".
            Assert.True(UnityHost.RunUntil(() => Text("UIManager/UIColorSelect/Time") == "0", 15));
            // When the countdown ends, the Ready map counts as a level success and the server
            // sends a map change to a map that is not of the Ready type.
            bot.Wait<MP2C_Actor_LevelSuccess>();
            MapConfig next = MapConfigMgr.TryGet(bot.Wait<MP2C_Actor_MapChange_Ntt>().MapId);
            Assert.NotEqual(MapType.Ready, next.MapType);
            Assert.True(World.Until(() => SceneManager.GetActiveScene().name == next.MapName));
        }
    }

    [Fact]
    public void PlayersMoveSyncAndGoThroughTheDoorLevelByLevelToTheEndScreen()
    {
        using (Bot bot = Enter())
        {
            Gamer me = Gamers.myGamer, other = Gamers.Get(bot.UserID);
            // The call count is taken before play, so Reported later sees only the events from
            // this run.
            int reported = Umeng.Analytics.Calls.Count;
            Play(bot);

            // "down" presses and holds the button; left gives a negative x velocity and turns the
            // actor to face left.
            World.Do("down UIManager/ActionButton/Move1/Btn_Left");
            UnityHost.Run(0.1f);
            Rigidbody2D body = me.actor.GetComponent<Rigidbody2D>();
            float run = body.velocity.x;
            Assert.True(run < 0 && !me.actor.faceRight);
            // A jump from the ground speeds the run up 2.5 times; off the ground (lifted, as there is
            // no physics), the run keeps the stick's direction. One physics step a frame; the button's
            // request is taken the frame after it.
            World.Do("down UIManager/ActionButton/Jump/Btn_Jump");
            // The first frame takes the jump request and the second runs the physics step with it,
            // so a run of -4 becomes -10 within three decimals.
            UnityHost.Frame(Time.fixedDeltaTime);
            UnityHost.Frame(Time.fixedDeltaTime);
            Assert.Equal(run * 2.5f, body.velocity.x, 3);
            Vector3 ground = me.actor.transform.position;
            // Lifting the actor 10 units takes it off the ground while jump stays held, so the x
            // velocity goes back to the plain run.
            me.actor.transform.position = ground + new Vector3(0, 10, 0);
            UnityHost.Frame(Time.fixedDeltaTime);
            UnityHost.Frame(Time.fixedDeltaTime);
            Assert.Equal(run, body.velocity.x, 3);
            me.actor.transform.position = ground;
            Vector3 at = me.actor.transform.position;
            // The bot sees the local player's own sync carrying its user id first, RY 0, and
            // exactly the x where it now stands.
            bot.Wait<MP2C_Actor_SyncPR_Ntt>(m => m.GamerDatas[0].UserID == me.UserID && m.GamerDatas[0].RY == 0 && m.GamerDatas[0].X == at.x);
            World.Do("up UIManager/ActionButton/Move1/Btn_Left");

            // The bot's position reaches its actor here over a few frames, not at once.
            float from = other.actor.transform.position.x;
            // The bot's sync carries no facing beyond RY 0 and a target 6 units to the right of
            // where its actor stands now.
            bot.Send(new C2MP_Actor_SyncPR_Ntt { Data = new GamerData { UserID = bot.UserID, X = from + 6, Y = -2, RY = 0 } });
            Assert.True(World.Until(() => other.targetPos.x == from + 6));
            // Right after the target is set, the actor has not jumped to it: it is still between
            // its start and 5 units along.
            Assert.InRange(other.actor.transform.position.x, from, from + 5);
            UnityHost.Run(1f);
            // After a second it has reached the target within two decimals; faceRight stays false
            // although it moved right, as the RY sent was 0.
            Assert.Equal(from + 6, other.actor.transform.position.x, 2);
            Assert.False(other.actor.faceRight);
            // A sync that names a user unknown here first still reaches the others.
            Gamers.SyncGamers(new MP2C_Actor_SyncPR_Ntt { GamerDatas = { new GamerData { UserID = -1 }, new GamerData { UserID = bot.UserID, X = from + 3, Y = -2 } } });
            Assert.Equal(from + 3, other.targetPos.x);

            // In, out and in again through the door's buttons; the bot sees each.
            AtTheOpenDoor();
            // At the open door, Jump puts the local actor in (State 1) and Down takes it out
            // (State 0); the bot receives each switch with the local user id.
            World.Do("down UIManager/ActionButton/Jump/Btn_Jump");
            bot.Wait<C2C_Actor_SwitchDoor>(m => m.UserID == me.UserID && m.State == 1);
            Assert.True(World.Until(() => me.actor.inDoor));
            World.Do("down UIManager/ActionButton/Jump/Btn_Down");
            bot.Wait<C2C_Actor_SwitchDoor>(m => m.UserID == me.UserID && m.State == 0);
            Assert.True(World.Until(() => !me.actor.inDoor));
            // The bot's door message leaves UserID unset, yet it is the bot's actor that goes in.
            bot.Send(new C2C_Actor_SwitchDoor { State = 1 });
            Assert.True(World.Until(() => other.actor.inDoor));

            // M_0 is the first level's scene; each later map name is appended, and no name may
            // come twice.
            var played = new List<string> { "M_0" };
            while (true)
            {
                // The last one in (here the local player, the host) completes the level.
                if (played.Count > 1)
                {
                    Play(bot);
                    AtTheOpenDoor();
                    bot.Send(new C2C_Actor_SwitchDoor { State = 1 });
                    Assert.True(World.Until(() => other.actor.inDoor));
                }
                // Releasing the jump button at the open door puts the local player in last, with
                // the bot already inside, which completes the level.
                World.Find("UIManager/ActionButton/Jump/Btn_Jump").GetComponent<UIInputRightButton>().OnClickUp();
                bot.Wait<MP2C_Actor_LevelSuccess>();
                // LocalDB records the level as passed under its scene name.
                Assert.True(World.Until(() => LocalDB.GetLevelState(played.Last())));
                // The loop stops once the played count passes LevelNumber, for example after M_0
                // and three more maps when LevelNumber is 3; the last success brings
                // LevelCompleted rather than a map change.
                if (played.Count > ClientStaticConfig.Instance.LevelNumber)
                {
                    break;
                }
                MapConfig next = MapConfigMgr.TryGet(bot.Wait<MP2C_Actor_MapChange_Ntt>().MapId);
                Assert.DoesNotContain(next.MapName, played);
                played.Add(next.MapName);
                // The next round waits for both the new scene name and the end of its asynchronous
                // load, so Play and the door run on the loaded map.
                Assert.True(World.Until(() => SceneManager.GetActiveScene().name == next.MapName && GameController.Instance.async == null));
            }
            bot.Wait<MP2C_Actor_LevelCompleted_Ntt>();
            Assert.True(World.Until(() => World.Active("UIManager/UIEnd")));
            UnityHost.Run(0.1f);
            // GameComplete reaches analytics once the end screen shows.
            Assert.Contains("Event(GameComplete)", Reported(reported));
        }
    }

    // A room of three, on a server stand-in of its own: one leaves during a bullet level, then the other.
    [Fact]
    public void APlayerLeavingIsRemovedRestartsABulletLevelAndTheLastOneLeftGetsTheEndScreen()
    {
        // Its own ports, offset by 2, keep this server apart from the shared one, and the last
        // argument gives a room of three.
        int port = World.Port + 2;
        Process server = World.StartServer(port, World.HttpPort + 2, 3);
        Bot first = null, second = null;
        try
        {
            // The client boots against this server's HTTP port and starts matching; the two bots
            // then ask with bundle "0" and wait until they are in the room.
            World.Boot(World.HttpPort + 2);
            World.StartMatching();
            first = new Bot(port);
            second = new Bot(port);
            Bot[] bots = { first, second };
            Array.ForEach(bots, b => b.Send(new C2G_StartMatch { Bundle = new GamerBundle { Name = "0" } }));
            Array.ForEach(bots, b => b.Wait<Actor_GamerEnterRoom_Ntt>());
            Array.ForEach(bots, b => b.Send(new C2MP_Actor_LoadSceneOver_Ntt()));
            // With all three loaded, the room plays on M_0.
            Assert.True(World.Until(() => GameControllerComponent.curGameState == GameState.InGame && SceneManager.GetActiveScene().name == "M_0"));
            UnityHost.Run(0.1f);
            // A bullet gun bought earlier brings the bullet manager in.
            LocalDB.SetSkillCount(SkillType.BulletGun, 1);
            // Skill5 is selected and used with the one bullet gun counted in LocalDB.
            World.Do("click UIManager/ActionButton/SkillSelect/Skill5");
            World.Do("click UIManager/ActionButton/Btn_UseSkill");
            UnityHost.Run(0.1f);
            Assert.NotNull(BulletManager.instance);
            Actor mine = Gamers.myGamer.actor, staying = Gamers.Get(second.UserID).actor;

            // Disposing the first bot drops its connection: the client removes its gamer and takes
            // its actor out of allActors and the camera's list, keeping the other two in order.
            first.Dispose();
            Assert.True(World.Until(() => Gamers.Get(first.UserID) == null));
            Assert.Equal(new[] { mine, staying }, GameController.Instance.allActors.Values);
            Assert.Equal(new[] { mine, staying }, CameraController.s_Instance.actors);
            // The remaining bot receives a level reset of type 8, and the level switch page shows
            // its prompt.
            second.Wait<MP2C_Actor_LevelReset>(r => r.Type == 8);
            Assert.True(World.Until(() => Text("UIManager/UILevelSwitch/Promt") == "玩家掉线，重新开始关卡"));

            // When the second bot leaves too, the local player is alone and the end screen opens.
            second.Dispose();
            Assert.True(World.Until(() => World.Active("UIManager/UIEnd")));
        }
        finally
        {
            // The finally block disposes both bots again and kills the server process whatever
            // assertion failed, so later tests do not meet them.
            first?.Dispose();
            second?.Dispose();
            server.Kill();
        }
    }

    [Fact]
    public void TheEndScreenReportsTheOutcomeShowsTheAdAndPlaysAgainOrGoesHome()
    {
        long me;
        using (Bot bot = Enter())
        {
            // The bot is disposed when the using block ends, right after the room starts playing.
            me = Gamers.myGamer.UserID;
            Play(bot);
        }
        // The other player has gone: the run is over for the one left.
        int reported = Umeng.Analytics.Calls.Count;
        // The microphone use number is read now and checked after the end screen shows.
        int mic = LocalDB.GetMicrophoneUseNum();
        Assert.True(World.Until(() => World.Active("UIManager/UIEnd")));
        UnityHost.Run(0.1f);
        // Of the events with "exit" or "Fail" in them, exactly these two come, in this order: the
        // midway exit, then the failure of M_0, the map being played.
        Assert.Equal(new[] { "Event(Midwayexit1)", "Event(M_0Fail)" }, Reported(reported).Where(c => c.Contains("exit") || c.Contains("Fail")));
        Assert.Equal(mic - 1, LocalDB.GetMicrophoneUseNum());

        // A cached ad lets Support show one at once, which reports SupportUs and shows the thanks.
        CSJRewardADMgr.Instance.MarkCachedForTest();
        World.Do("click UIManager/UIEnd/Btn_Support");
        Assert.Contains("Event(SupportUs)", Reported(reported));
        Assert.Contains("感谢你的支持", World.Screen());

        // Again opens the shop, and closing it starts matching with the button's own label
        // counting from 0.
        World.Do("click UIManager/UIEnd/Btn_Again");
        Assert.True(World.Active("UIManager/Shop"));
        World.Do("click UIManager/Shop/Btn_Close");
        Assert.True(World.Until(() => Text("UIManager/UIEnd/Btn_Again/Text") == "匹配中:0"));
        // Home during that match cancels it (one cancel logged); this user sent two starts, the
        // first match and the one from Again.
        World.Do("click UIManager/UIEnd/Btn_Home");
        Assert.True(World.Until(() => World.Active("UIManager/UIHomePage") && Lines("C2MH_CancleMatch from") == 1));
        Assert.Equal(2, Lines("C2G_StartMatch from " + me));
    }

    [Fact]
    public void TheHostIsTheLowestRoomIdAndMovesOnWhenItLeaves()
    {
        World.Reset();
        GamerComponent gamers = new GamerComponent();
        // User 10 holds room id 0; the local gamer is 11 with room id 1.
        Gamer[] all = { new Gamer { UserID = 11, RoomID = 1 }, new Gamer { UserID = 12, RoomID = 2 }, new Gamer { UserID = 10, RoomID = 0 } };
        gamers.myGamer = all[0];
        foreach (Gamer g in all)
        {
            gamers.idGamers.Add(g.UserID, g);
        }
        Assert.False(gamers.IsHost());
        // HostId is the lowest room id, not a user id: 0 while user 10 is in, 1 once it is
        // removed, which makes the local gamer with room id 1 the host.
        Assert.Equal(0, gamers.HostId);
        gamers.Remove(10);
        Assert.True(gamers.IsHost());
        Assert.Equal(1, gamers.HostId);
    }

    [Fact]
    public void RandomMapsAreDrawnByWeightLeavingRemovedOnesOut()
    {
        // dict is static and shared, so the shipped maps are kept and put back in the finally
        // block with a fresh ResetMap.
        Dictionary<int, MapConfig> shipped = MapConfigMgr.dict;
        try
        {
            // Weights 0, 10, 30 and 60 total 100; over 6000 draws that expects 0, 600, 1800 and
            // 3600, and the ranges allow 150 either way.
            MapConfigMgr.dict = new[] { (1, 0), (2, 10), (3, 30), (4, 60) }
                .ToDictionary(m => m.Item1, m => new MapConfig { Id = m.Item1, Probability = m.Item2 });
            // ResetMap fills the pool of maps to draw from with the new dict.
            MapConfigMgr.ResetMap();
            int[] drawn = new int[5];
            for (int i = 0; i < 6000; i++)
            {
                drawn[MapConfigMgr.GetRandomMap().Id]++;
            }
            Assert.Equal(0, drawn[1]);
            Assert.InRange(drawn[2], 450, 750);
            Assert.InRange(drawn[3], 1650, 1950);
            Assert.InRange(drawn[4], 3450, 3750);

            // With 4 and 2 removed, only map 3 and the zero-weight map 1 are left, so each of 200
            // draws gives 3.
            MapConfigMgr.RemoveMap(4);
            MapConfigMgr.RemoveMap(2);
            Assert.All(Enumerable.Range(0, 200), _ => Assert.Equal(3, MapConfigMgr.GetRandomMap().Id));
            // No weight left: the first map.
            MapConfigMgr.RemoveMap(3);
            Assert.Equal(1, MapConfigMgr.GetRandomMap().Id);
        }
        finally
        {
            MapConfigMgr.dict = shipped;
            MapConfigMgr.ResetMap();
        }
    }
}
