/*
 * Plays levels with a bot as the other player and checks failures and their restart prompts, the
 * skill and restart votes, skill use and its limits, idle handling and controller modes. Play and
 * GoTo drive level loading: the bot reports the scene as loaded or the level as completed, and the
 * test waits until the game is InGame, no load is pending and any extra condition holds. Messages
 * the bot sends reach this game as another player's would, and Wait on the bot asserts what this
 * game sent. One test starts its own server process for a three-player room and kills it in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ETModel;
using GlobalMessage;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Promt and Tip are the text paths of the restart prompt and of the general tip. Buttons is
    /// the action-button prefix and ends with a slash.
    /// </summary>
    private const string Promt = "UIManager/UILevelSwitch/Promt";
    private const string Tip = "UIManager/Tips/Text";
    private const string Buttons = "UIManager/ActionButton/";

    // UILevelSwitch's text for each Result code 1..10.
    private static readonly string[] Reasons =
    {
        "玩家被电击，重新开始关卡", "倒计时结束，重新开始关卡", "所有玩家选择,重新开始关卡", "玩家踩下按钮，重新开始关卡",
        "玩家撞墙，重新开始关卡", "玩家无法移动方块，重新开始关卡", "球全部消失，重新开始关卡", "玩家掉线，重新开始关卡",
        "有玩家红灯行走，重新开始关卡", "有玩家被怪兽抓到，重新开始关卡",
    };

    [Fact]
    public void AFailureRestartsTheLevelForAllWithItsReasonAndLevelCount()
    {
        World.Boot();
        using (var bot = new Bot())
        {
            World.EnterRoom(bot);
            Play(bot);
            // GoTo completes a level that names map 1, so the failure below happens on M_1.
            GoTo(bot, 1);
            World.Do("touch 最帅的男人 Monster");   // caught by the monster: Result 10
            bot.Wait<MP2C_Actor_LevelReset>(r => r.Type == 10);
            // Reasons is indexed from 0, so code 10 is Reasons[9].
            Assert.True(World.Until(() => Text(Promt) == Reasons[9]));
            // On M_1 the level counter reads 2 out of LevelNumber, and the restart keeps that
            // scene.
            Assert.Equal("2/" + ClientStaticConfig.Instance.LevelNumber, Text("UIManager/UILevelSwitch/Level"));
            Assert.Equal("M_1", SceneManager.GetActiveScene().name);
            // A monster catch counts as one failure.
            Assert.Equal(1, GameController.Instance.failCount);
        }
    }

    // Failures reported by the other player's client: each code's reason; the 5th, 8th and 10th open the
    // skill vote, which ends when every player voted, a tie refusing the skill.
    [Fact]
    public void EachFailureCodeShowsItsReasonAndFailures5_8_10OpenTheSkillVote()
    {
        World.Boot();
        using (var bot = new Bot())
        {
            World.EnterRoom(bot);
            Play(bot);
            for (int code = 1; code <= 10; code++)
            {
                // n is the fail count expected after this code's failure, since each code sent
                // adds one failure.
                int n = code;
                bot.Send(new C2MP_Actor_LevelFailed_Ntt { Result = code });
                // Play waits for the restarted level's load with failCount equal to the number of
                // codes sent so far.
                Play(bot, () => GameController.Instance.failCount == n);
                Assert.Equal(Reasons[code - 1], Text(Promt));
                // 5.1 s pass before checking whether the vote page opened.
                UnityHost.Run(5.1f);
                Assert.Equal(code == 5 || code == 8 || code == 10, World.Active("UIManager/SkillUseVote"));
                if (code == 5)
                {
                    AudioSource sound = AudioManager.s_Instance.GetComponent<AudioSource>();
                    // Clearing the clip lets the test see that the Yes click plays the button
                    // sound.
                    sound.clip = null;
                    World.Do("click UIManager/SkillUseVote/Btn_Yes");
                    Assert.Equal("button", sound.clip.name);
                    // This game broadcasts its yes as Type 8 with 1, and the vote stays open until
                    // the bot's ballot arrives.
                    bot.Wait<C2C_Actor_Brocast>(b => b.Type == 8 && b.IParams[0] == 1);
                    Assert.True(World.Active("UIManager/SkillUseVote"));
                    // The bot's 0 ballot makes a 1-1 tie, so the vote closes with the refusal tip
                    // and no invincibility.
                    bot.Send(new C2C_Actor_Brocast { Type = 8, IParams = { 0 } });
                    Assert.True(World.Until(() => !World.Active("UIManager/SkillUseVote")));
                    Assert.Equal("投票结果：放弃使用", Text(Tip));
                    Assert.False(PlayerController.Instance.IsInvincible);
                }
                if (code == 8)
                {
                    World.Do("click UIManager/SkillUseVote/Btn_Yes");
                    // Two yes ballots open the skill. Invincible is applied here, and this game
                    // broadcasts its use as Type 1.
                    bot.Send(new C2C_Actor_Brocast { Type = 8, IParams = { 1 } });
                    Assert.True(World.Until(() => PlayerController.Instance.IsInvincible));
                    Assert.Equal("投票结果：开启技能", Text(Tip));
                    bot.Wait<C2C_Actor_Brocast>(b => b.Type == 1 && b.IParams[0] == (int)SkillType.Invincible);
                }
            }
        }
    }

    // A room of three, on a server stand-in of its own: the restart vote counts once every player's avatar
    // is shown; a skill vote ends once the ballots reach the players left, though a voter left.
    [Fact]
    public void TheRestartVoteOfEveryPlayerRestartsTheLevelUncountedAndAVoteEndsWithThePlayersLeft()
    {
        // Port numbers one above the shared server's keep this room on its own server process,
        // which is started with 3.
        int port = World.Port + 1;
        Process server = World.StartServer(port, World.HttpPort + 1, 3);
        var peers = new List<Bot>();
        try
        {
            // Boot against the new server's HTTP port, then start matching. Two bots join on its
            // game port to make three.
            World.Boot(World.HttpPort + 1);
            World.StartMatching();
            for (int i = 0; i < 2; i++)
            {
                peers.Add(new Bot(port));
                peers[i].Send(new C2G_StartMatch { Bundle = new GamerBundle { Name = "0" } });
            }
            // The room is full once three actors exist and the first map, M_0, is loaded.
            Assert.True(World.Until(() => GameController.Instance.allActors.Count == 3 && SceneManager.GetActiveScene().name == "M_0"));
            peers.ForEach(p => p.Send(new C2MP_Actor_LoadSceneOver_Ntt()));
            Assert.True(World.Until(() => GameControllerComponent.curGameState == GameState.InGame));

            // Both bots send Type 9. Their two avatars appear, and no reset starts within 0.3 s,
            // because this player has not voted yet.
            peers.ForEach(p => p.Send(new C2C_Actor_Brocast { Type = 9 }));
            Transform avatars = World.Find("UIManager/UISelectRestart/Middle/PlayerImage").transform;
            Assert.True(World.Until(() => avatars.childCount == 2));
            Assert.False(World.Until(() => GameController.Instance.resetType != 0, 0.3f));
            // This player's restart and confirm complete the vote, and the server sends a Type 3
            // reset to each bot.
            World.Do("click UIManager/UISelectRestart/Btn_Restart");
            World.Do("click UIManager/UISelectRestart/Bottom/Btn_Yes");
            peers.ForEach(p => p.Wait<MP2C_Actor_LevelReset>(r => r.Type == 3));
            Assert.True(World.Until(() => Text(Promt) == Reasons[2]));
            // failCount stays 0 because a voted restart is not counted as a failure.
            Assert.Equal(0, GameController.Instance.failCount);

            // Both others vote yes (the server relayed both), then one of them leaves; the last ballot ends it.
            UIManager.Instance.ShowUI("SkillUseVote");
            // The vote page is opened directly. peers[0] waits for both relayed ballots before it
            // leaves, so both yes votes were counted first.
            peers.ForEach(p => p.Send(new C2C_Actor_Brocast { Type = 8, IParams = { 1 } }));
            peers[0].Wait<C2C_Actor_Brocast>(b => b.Type == 8);
            peers[0].Wait<C2C_Actor_Brocast>(b => b.Type == 8);
            peers[0].Send(new C2MP_Actor_LeaveGame_Ntt());
            // The leave must have reached this game before its own ballot, so the vote is judged
            // against the two players left.
            Assert.True(World.Until(() => GameController.Instance.allActors.Count == 2));
            World.Do("click UIManager/SkillUseVote/Btn_Yes");
            // The vote must close within 1 s of the last ballot.
            Assert.True(World.Until(() => !World.Active("UIManager/SkillUseVote"), 1));
            Assert.Equal("投票结果：开启技能", Text(Tip));
        }
        finally
        {
            // Bots are disposed and the server process is killed even when an assertion fails.
            peers.ForEach(p => p.Dispose());
            server.Kill();
        }
    }

    [Fact]
    public void ABoughtSkillIsUsedOnceAndRefusedWhenBannedInADoorOrNoneLeft()
    {
        World.Boot();
        // Two Aircraft are bought. The refused uses below must keep both, and the single real use
        // must take one.
        LocalDB.SetSkillCount(SkillType.Aircraft, 2);
        using (var bot = new Bot())
        {
            World.EnterRoom(bot);
            Play(bot);
            // The tetris map bans every skill: its buttons are off, and Invincible, selected at first, is refused.
            GoTo(bot, 5);
            Assert.False(World.Find(Buttons + "SkillSelect/Skill2").GetComponent<Button>().interactable);
            Assert.True(World.Active(Buttons + "SkillSelect/Skill2/Ban"));
            World.Do("click " + Buttons + "Btn_UseSkill");
            Assert.Equal("当前关卡不能使用该技能哦！", Text(Tip));

            GoTo(bot, 7);
            // Skill2's count label shows the 2 Aircraft. Slot 1 has nothing bought, so its use is
            // refused.
            Assert.Equal("x2", Text(Buttons + "SkillSelect/Skill2/Num"));
            UseSkill(1);
            Assert.Equal("请购买技能后再来试试吧！", Text(Tip));

            // Into the door: the body is back 3 s after the load, the key opens the door, jump enters it.
            UnityHost.Run(3.1f);
            World.Do("touch Key Door");
            World.Do("touch 最帅的男人 Door");
            UnityHost.Frame();
            World.Do("down " + Buttons + "Jump/Btn_Jump");
            Assert.True(World.Until(() => Me.inDoor));
            UseSkill(2);
            Assert.Equal("房间里无法使用！", Text(Tip));
            // The refused use inside the door keeps the count at 2.
            Assert.Equal(2, LocalDB.GetSkillCount(SkillType.Aircraft));
            World.Do("down " + Buttons + "Jump/Btn_Down");
            Assert.True(World.Until(() => !Me.inDoor));

            // Slot 2 is still selected from the use inside the door, so this use fires Aircraft
            // and takes one.
            World.Do("click " + Buttons + "Btn_UseSkill");
            Assert.Equal(1, LocalDB.GetSkillCount(SkillType.Aircraft));
            // Flying swaps the Jump controls for Fly, and the use is broadcast as Type 1 with this
            // player's id.
            Assert.Equal(ActorState.Fly, Me.actorAniData.CurState);
            Assert.True(World.Active(Buttons + "Fly"));
            Assert.False(World.Active(Buttons + "Jump"));
            long me = Game.Scene.GetComponent<GamerComponent>().myGamer.UserID;
            bot.Wait<C2C_Actor_Brocast>(b => b.Type == 1 && b.IParams[0] == (int)SkillType.Aircraft && b.UserID == me);

            // Invincible on the bullet map: applied, and the map's shoot control stays.
            LocalDB.SetSkillCount(SkillType.Invincible, 1);
            GoTo(bot, 6);
            UseSkill(1);
            Assert.True(PlayerController.Instance.IsInvincible);
            Assert.True(World.Active(Buttons + "Shoot"));
        }
    }

    // The other player's skills, as its broadcasts reach this game: each one's effect on its actor, and
    // leaving one undoes it; then one of this player's.
    [Fact]
    public void EachSkillChangesTheActorThatUsesItAndLeavingItUndoesThat()
    {
        World.Boot();
        LocalDB.SetSkillCount(SkillType.SuperJump, 1);
        using (var bot = new Bot())
        {
            World.EnterRoom(bot);
            // allActors[1] is taken as the bot's actor.
            Actor other = GameController.Instance.allActors[1];
            OtherSkill(bot, other, SkillType.Aircraft);
            Assert.Equal(ActorState.Fly, other.actorAniData.CurState);
            OtherSkill(bot, other, SkillType.BulletGun);
            // BulletGun creates a BulletManager. Switching the same actor to GravityGun removes it
            // by the next frame.
            Assert.True(BulletManager.instance != null);
            OtherSkill(bot, other, SkillType.GravityGun);
            Assert.True(other.gravityGunSprite.enabled);
            UnityHost.Frame();
            Assert.True(BulletManager.instance == null);
            OtherSkill(bot, other, SkillType.Invincible);
            // Invincible turns the gravity gun sprite off. After 0.4 s the body colour differs
            // from its configured colour, and switching to SuperJump restores that colour.
            Assert.False(other.gravityGunSprite.enabled);
            Material body = other.GetComponent<SpriteRenderer>().material;
            Color own = GlobalData.Instance.colorsData[other.catColorId].bodyColor;
            UnityHost.Run(0.4f);
            Assert.NotEqual(own, body.GetColor("_BodyColor"));
            OtherSkill(bot, other, SkillType.SuperJump);
            Assert.Equal(own, other.GetComponent<SpriteRenderer>().material.GetColor("_BodyColor"));

            // This player's SuperJump, bought and used from the bar: the jump is 1.5 times as strong.
            World.Do("click " + Buttons + "SkillSelect/Skill4");
            World.Do("click " + Buttons + "Btn_UseSkill");
            World.Do("down " + Buttons + "Jump/Btn_Jump");
            UnityHost.Run(0.1f);
            // The upward velocity is read 0.1 s after the press and compared with vlForce × 1.5.
            Assert.Equal(PlayerController.Instance.vlForce * 1.5f, Me.rigidbody2D.velocity.y);
        }
    }

    [Fact]
    public void AnIdlePlayerIsWarnedFrom15SecondsAndLeavesTheGameAt30()
    {
        World.Boot();
        using (var bot = new Bot())
        {
            World.EnterRoom(bot);
            Play(bot);
            GoTo(bot, 3);
            long me = Game.Scene.GetComponent<GamerComponent>().myGamer.UserID;
            const string warning = "UIManager/UIOperationCheck/Tip";
            // 14 s without input shows no warning, but by 15.5 s the warning is shown.
            UnityHost.Run(14f);
            Assert.False(World.Active(warning));
            UnityHost.Run(1.5f);
            Assert.True(World.Active(warning));
            // Holding Right counts as input and hides the warning. After the release, 31 idle
            // seconds make the game send this player's leave and return home.
            World.Do("down " + Buttons + "Move1/Btn_Right");
            UnityHost.Run(1.1f);
            Assert.False(World.Active(warning));
            World.Do("up " + Buttons + "Move1/Btn_Right");
            UnityHost.Run(31f);
            bot.Wait<MP2C_Actor_LeaveGame_Ntt>(m => m.UserID == me);
            Assert.True(World.Until(() => World.Active("UIManager/UIHomePage")));
            Assert.Equal(GameState.BACKMAINPAGE, GameControllerComponent.curGameState);
        }
    }

    [Fact]
    public void ASavedAndAnnouncedControllerModeSwitchesTheMovementControls()
    {
        World.Boot();
        using (var bot = new Bot())
        {
            World.EnterRoom(bot);
            Play(bot);
            // RemoteSensing hides the Move1 buttons and the slider handle. Its stick appears only
            // under a touch.
            SwitchMode(ControllerMode.RemoteSensing);
            Assert.False(World.Active(Buttons + "Move1"));
            Assert.False(World.Active("ControlPage(Clone)/Slider/HandleSlideArea"));
            Stick(0.5f);

            // The next level's control page reads the saved mode.
            GoTo(bot, 3);
            Assert.False(World.Active("ControlPage(Clone)/Slider/HandleSlideArea"));
            Stick(0.5f);

            SwitchMode(ControllerMode.SliderStatic);
            Assert.True(World.Active("ControlPage(Clone)/Slider/HandleSlideArea"));
            // Sliding the static slider to 1.25 gives a StickX of 0.25, and releasing the page
            // sets it back to 0.
            World.Do("slide ControlPage(Clone)/Slider 1.25");
            Assert.Equal(0.25f, Me.StickX);
            World.Do("up ControlPage(Clone)");
            Assert.Equal(0f, Me.StickX);

            // Default brings the buttons back and leaves the slider hidden and not interactable.
            SwitchMode(ControllerMode.Default);
            Assert.True(World.Active(Buttons + "Move1"));
            Assert.False(World.Active("ControlPage(Clone)/Slider/Background"));
            Assert.False(World.Find("ControlPage(Clone)/Slider").GetComponent<Slider>().interactable);
        }
    }

    /// <summary>
    /// The property is evaluated on each access, so it follows PlayerController.Instance after a
    /// level change.
    /// </summary>
    private static Actor Me => PlayerController.Instance.actor;

    private static string Text(string path)
    {
        return World.Find(path).GetComponent<Text>().text;
    }

    // The bot's client has loaded the map as well: the room plays once the game has loaded it (and met
    // the condition).
    internal static void Play(Bot bot, Func<bool> loaded = null)
    {
        bot.Send(new C2MP_Actor_LoadSceneOver_Ntt());
        // The wait also requires GameController.Instance.async to be null, so a level load still
        // in progress does not count as playing.
        Assert.True(World.Until(() => (loaded == null || loaded()) && GameControllerComponent.curGameState == GameState.InGame
            && GameController.Instance.async == null));
    }

    // The bot reports the level done naming the next map, as the host's client does; both play it.
    internal static void GoTo(Bot bot, int mapId)
    {
        bot.Send(new C2MP_Actor_LevelCompleted_Ntt { MapId = mapId });
        // The map counts as reached only when the active scene is M_ followed by the id.
        Play(bot, () => SceneManager.GetActiveScene().name == "M_" + mapId);
    }

    private static void UseSkill(int skill)
    {
        // The skill bar is opened first only when it is hidden.
        if (!World.Active(Buttons + "SkillSelect"))
        {
            World.Do("click " + Buttons + "Btn_SkillSwitch");
        }
        World.Do("click " + Buttons + "SkillSelect/Skill" + skill);
        World.Do("click " + Buttons + "Btn_UseSkill");
    }

    private static void OtherSkill(Bot bot, Actor other, SkillType skill)
    {
        bot.Send(new C2C_Actor_Brocast { Type = 1, IParams = { (int)skill } });
        // Waits until the actor's current skill matches, so the caller can check the skill's
        // effect right away.
        Assert.True(World.Until(() => other.actorSkill.CurSkill == skill));
    }

    private static void SwitchMode(ControllerMode mode)
    {
        // The mode is saved first so that pages built later read it, then announced so the current
        // page switches during the frame that follows.
        LocalDB.SetControllerMode(mode);
        MessagingSystem.Instance.QueueMessage(new ControllerPageSwitchMessage(mode));
        UnityHost.Frame();
    }

    // The stick of the remote-sensing mode: appears under the touch, a drag 20 right is half right.
    private static void Stick(float expected)
    {
        World.Do("down ControlPage(Clone)");
        Assert.True(World.Active("ControlPage(Clone)/Controller3"));
        World.Do("drag ControlPage(Clone) 20 0");
        Assert.Equal(expected, Me.StickX);
        World.Do("up ControlPage(Clone)");
        Assert.Equal(0f, Me.StickX);
    }
}
