/*
 * Drives the booted game through UI commands and checks the home page's panels, the room's voice
 * chat and the LocalDB counters behind them. Each UI step goes through Do, which issues one World
 * command and then advances a frame, so assertions read the screen and LocalDB after the command
 * has run. Rewards that need an ad go through Rewarded, which marks an ad as cached before the
 * click. Tests that need no server call Fresh instead of World.Boot: it resets the device and
 * loads the static and activity config from JSON files, and the LocalDB rules are then checked
 * against that config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ETModel;
using LitJson;
using StarForce;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The home page's panels (shop, achievements, settings, feedback), the room's voice chat and the
/// LocalDB counters and shop draw they rest on.
/// </summary>
public class HomeTests
{
    /// <summary>
    /// Path prefix of the shop panel; it ends with a slash so child paths are appended directly.
    /// </summary>
    private const string Shop = "UIManager/Shop/";

    [Fact]
    public void ShopGivesEachPrizeOnlyForAWatchedRewardAd()
    {
        World.Boot();
        Do("click UIManager/UIHomePage/Buttons/Btn_Shop");
        Do("click " + Shop + "Tab_ColorVoice");
        // No ad cached: the unlock is not given.
        Do("click " + Shop + "ColorVoice/Buy_Color");
        // Neither colour may be unlocked yet, because the draw below awards exactly one of these
        // two.
        Assert.False(LocalDB.GetColorState("lock_color_10") || LocalDB.GetColorState("lock_color_11"));

        Rewarded(Shop + "ColorVoice/Buy_Color");
        // Whichever of the two locks became true is taken as the won colour, and 21 - colour names
        // the other one (21 - 10 = 11, 21 - 11 = 10).
        int colour = LocalDB.GetColorState("lock_color_10") ? 10 : 11;
        Assert.True(LocalDB.GetColorState("lock_color_" + colour));
        Assert.False(LocalDB.GetColorState("lock_color_" + (21 - colour)));
        // The won item's lock overlay is hidden, while the other item's overlay is still shown.
        Assert.False(World.Active(Shop + "ColorVoice/Colors/item" + colour + "/lock"));
        Assert.True(World.Active(Shop + "ColorVoice/Colors/item" + (21 - colour) + "/lock"));
        Assert.Equal("恭喜获得" + (colour == 10 ? "<color=#FF5CAB>玫红</color>" : "<color=#000000>黑白</color>"), Tip());

        // The mic reward is checked through three things: the stored use count becomes 6, one
        // purchase is recorded in the ever count, and the UseNum label shows the same 6.
        Rewarded(Shop + "ColorVoice/Buy_Mic");
        Assert.Equal(6, LocalDB.GetMicrophoneUseNum());
        Assert.Equal(1, LocalDB.GetMicrophoneEverNum());
        Assert.Equal("恭喜获得3局语音使用权", Tip());
        Assert.Equal("剩余可用：<color=red>6局</color>", Txt(Shop + "ColorVoice/UseNum"));

        Do("click " + Shop + "Tab_Skill");
        Rewarded(Shop + "Skill/onedraw");
        // Skills returns the counts for SkillType 1..6. After one single draw, exactly one entry
        // is 1, and its index picks the prize name from the list, which is in the same order.
        int[] counts = Skills();
        Assert.Equal(1, counts.Sum());
        int won = Array.IndexOf(counts, 1);
        string[] names = { "无敌", "飞机", "二段跳", "超级跳跃", "吸收枪", "引力枪" };
        Assert.Equal("恭喜获得" + names[won] + "x1", Tip());
        // The count labels are numbered from 1, hence won + 1. Their text is the count followed by
        // a closing parenthesis.
        Assert.Equal("1)", Txt(Shop + "Skill/Count" + (won + 1)));

        // The ten draw pays on the tenth ad: ten picks, 2 of one skill or 1 of each of the six.
        for (int i = 1; i < 10; i++)
        {
            // Nine ads only advance the counter shown as 9/10. No skill is added yet, so the total
            // stays at the single draw's 1.
            Rewarded(Shop + "Skill/tendraw");
        }
        Assert.Equal("9/10", Txt(Shop + "Skill/ADCount"));
        Assert.Equal(1, Skills().Sum());
        // The tenth ad pays out the draw and resets the counter to 0/10.
        Rewarded(Shop + "Skill/tendraw");
        Assert.Equal("0/10", Txt(Shop + "Skill/ADCount"));
        Assert.Equal("获得海量道具", Tip());
        counts = Skills();
        // The single draw's 1 is subtracted to get what the ten draw added. The test accepts any
        // total from 20 to 60 that is a multiple of 4.
        int added = counts.Sum() - 1;
        Assert.True(added >= 20 && added <= 60 && added % 4 == 0, "ten draw added " + added);
        // The special tip is expected exactly when the ten draw added more than 20.
        Assert.Equal(added > 20, World.Active(Shop + "Tips/SpecialTip"));
        for (int i = 0; i < 6; i++)
        {
            // Every count label must match LocalDB after the payout, not only the labels of the
            // skills that were won.
            Assert.Equal(counts[i] + ")", Txt(Shop + "Skill/Count" + (i + 1)));
        }
    }

    [Fact]
    public void AchievementsListOneNumberedEntryPerMapAndMarkCompletedOnes()
    {
        World.Boot();
        // Only M_3 is marked passed, so exactly one entry should show Done and Star.
        LocalDB.SetLevelState("M_3");
        Do("click UIManager/UIHomePage/Buttons/Btn_Achievement");
        Transform content = World.Find("UIManager/Achievement/Content").transform;
        // Only active children count as entries. Entries are then matched to maps by position.
        List<Transform> entries = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i))
            .Where(t => t.gameObject.activeSelf).ToList();
        MapConfig[] maps = MapConfigMgr.GetAll();
        Assert.Equal(maps.Length, entries.Count);
        for (int i = 0; i < maps.Length; i++)
        {
            // Entries are numbered from 1, in the order that MapConfigMgr.GetAll returns the maps.
            Assert.Equal((i + 1).ToString(), entries[i].Find("Num").GetComponent<Text>().text);
            Assert.Equal(maps[i].MapName == "M_3", entries[i].Find("Done").gameObject.activeSelf);
            Assert.Equal(maps[i].MapName == "M_3", entries[i].Find("Star").gameObject.activeSelf);
        }
    }

    [Fact]
    public void SoundSlidersAreSavedAndAppliedAndMiddleExitLeavesOnlyAfterTwoMinutes()
    {
        World.Boot();
        Do("click UIManager/UIHomePage/Buttons/Btn_Setting");
        Do("slide UIManager/Setting/BGM 0.4");
        Do("slide UIManager/Setting/Sound 0.5");
        // Each slider value is stored under its own SoundType. The home page's AudioManager source
        // takes the Sound value.
        Assert.Equal(0.4f, LocalDB.GetSoundVolume(SoundType.BGM));
        Assert.Equal(0.5f, LocalDB.GetSoundVolume(SoundType.Sound));
        Assert.Equal(0.5f, AudioManager.s_Instance.GetComponent<AudioSource>().volume, 3);
        Do("click UIManager/Setting/Btn_Close");
        using (var bot = new Bot())
        {
            World.EnterRoom(bot);
            long me = Game.Scene.GetComponent<GamerComponent>().myGamer.UserID;
            Do("click UIManager/InpuContent/Btn_Setting");
            // The level's music plays at the saved volume, ducked while voice is on.
            AudioSource music = CameraController.s_Instance.GetComponent<AudioSource>();
            // While voice is on, the level's music plays at the BGM value times 0.3: 0.4 × 0.3 =
            // 0.12, and after the slide 0.8 × 0.3 = 0.24.
            Assert.Equal(0.4f * 0.3f, music.volume, 3);
            // The in-room settings slider starts from the saved 0.4 rather than a default.
            Assert.Equal(0.4f, World.Find("UIManager/Setting/BGM").GetComponent<Slider>().value, 3);
            Do("slide UIManager/Setting/BGM 0.8");
            Assert.Equal(0.8f * 0.3f, music.volume, 3);

            // exitTime is read before the click, so the tip's remaining-seconds text can be
            // compared with it.
            int left = GameController.Instance.exitTime;
            Do("click UIManager/Setting/Btn_Exit");
            Assert.Equal("现在退出太早了，再和队友尝试通关吧", Txt("UIManager/Tips/Text"));
            // After 0.6 s the first tip has been replaced by the countdown tip built from
            // exitTime. The scene is still M_0, so no exit happened.
            UnityHost.Run(0.6f);
            Assert.Equal("还有" + left + "秒可以退出", Txt("UIManager/Tips/Text"));
            Assert.Equal("M_0", SceneManager.GetActiveScene().name);

            // The next level, reached before the countdown ended, counts its two minutes once.
            UnityHost.Run(30);
            LevelTests.Play(bot);
            LevelTests.GoTo(bot, 7);
            UnityHost.Run(30);
            // After the 30 s run on the new level, exitTime is expected near 90, with one second
            // either way allowed for frame timing.
            Assert.InRange(GameController.Instance.exitTime, 89, 91);
            Do("click UIManager/InpuContent/Btn_Setting");

            // After 90 more seconds the exit click does leave: the bot receives this player's
            // leave and the home page comes back.
            UnityHost.Run(90);
            Do("click UIManager/Setting/Btn_Exit");
            bot.Wait<MP2C_Actor_LeaveGame_Ntt>(m => m.UserID == me);
            Assert.True(World.Until(() => World.Active("UIManager/UIHomePage")), "not back home");
        }
    }

    [Fact]
    public void FeedbackIsSentWithDeviceInfoAndAnEmptyFieldSendsNothing()
    {
        World.Boot();
        // A hint within 2 s of the start (or of the last hint) is dropped.
        UnityHost.Run(2.1f);
        Do("click UIManager/UIHomePage/Buttons/Btn_FeedBack");
        // Info is typed without a contact, so the send is refused with the contact-empty hint.
        Do("type UIManager/UIFeedback/wnd/IPF_info map 3 is too hard");
        Do("click UIManager/UIFeedback/wnd/BTN_CHANGE");
        Assert.Contains("联系方式不能为空", World.Screen());
        UnityHost.Run(2.1f);
        Do("type UIManager/UIFeedback/wnd/IPF_num qq 12345");
        // A type command with no text clears the field, so the next send is refused for empty info
        // and the window stays open.
        Do("type UIManager/UIFeedback/wnd/IPF_info");
        Do("click UIManager/UIFeedback/wnd/BTN_CHANGE");
        Assert.Contains("信息内容不能为空", World.Screen());
        Assert.True(World.Active("UIManager/UIFeedback"));
        // Each refused send showed a hint, so 2.1 s pass before the next send to keep its hint
        // from being dropped.
        UnityHost.Run(2.1f);

        Do("type UIManager/UIFeedback/wnd/IPF_info map 3 is too hard");
        Do("click UIManager/UIFeedback/wnd/BTN_CHANGE");
        Assert.Contains("发送成功!", World.Screen());
        Assert.False(World.Active("UIManager/UIFeedback"));
        // The server logs a line that starts with feedback. Single also asserts that only one was
        // sent, despite the two refused attempts.
        Assert.True(World.Until(() => World.ServerLines.Any(l => l.StartsWith("feedback"))), "server got no feedback");
        string line = World.ServerLines.Single(l => l.StartsWith("feedback"));
        // The line ends with both typed fields, followed by this device's memory size and OS as
        // read from SystemInfo.
        Assert.EndsWith($"Suggestion=map 3 is too hard Contact=qq 12345 RamSize={SystemInfo.systemMemorySize} OSV={SystemInfo.operatingSystem}", line);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void VoiceChatEntersTheRoomChannelAndTogglesMicAndSpeakerWithinTheAllowance(bool allowance)
    {
        World.Boot();
        if (!allowance)
        {
            // LocalDB counters take deltas, so passing minus the current count brings the mic
            // allowance to zero.
            LocalDB.SetMicrophoneUseNum(-LocalDB.GetMicrophoneUseNum());
        }
        using (var bot = new Bot())
        {
            World.EnterRoom(bot);
            const string voice = "UIManager/UIVoiceChat/";
            GMESDKHost gme = GMESDKHost.ins;
            Assert.True(World.Until(() => gme.InRoom));
            // The voice host joins using the room id and this player's user id, both as strings.
            Assert.Equal(Game.Scene.GetComponent<GameControllerComponent>().RoomId.ToString(), gme.RoomId);
            Assert.Equal(Game.Scene.GetComponent<GamerComponent>().myGamer.UserID.ToString(), gme.UserId);
            Assert.True(gme.SpeakerEnabled);
            // Whether the mic starts enabled, and whether its button is interactable, follow the
            // allowance.
            Assert.Equal(allowance, gme.MicEnabled);
            Assert.Equal(allowance, World.Find(voice + "microphoneBtn").GetComponent<Button>().interactable);
            if (!allowance)
            {
                // Without an allowance, the tips button shows why the mic is off, and the test
                // ends here.
                Do("click " + voice + "microphoneTips");
                Assert.Equal("语音次数用完，请去商店解锁更多次数。", Txt(voice + "Text"));
                return;
            }
            Do("click " + voice + "microphoneBtn");
            Assert.False(gme.MicEnabled);
            Assert.True(World.Active(voice + "microphoneBtn/Off"));

            AudioSource sound = AudioManager.s_Instance.GetComponent<AudioSource>();
            AudioSource music = CameraController.s_Instance.GetComponent<AudioSource>();
            // With the speaker on, music is ducked to 0.3. Turning the speaker off restores both
            // sources to 1, and turning it on again ducks both back to 0.3.
            Assert.Equal(0.3f, music.volume, 3);
            Do("click " + voice + "voiceBtn");
            Assert.False(gme.SpeakerEnabled);
            Assert.Equal(1f, sound.volume, 3);
            Assert.Equal(1f, music.volume, 3);
            Do("click " + voice + "voiceBtn");
            Assert.True(gme.SpeakerEnabled);
            Assert.Equal(0.3f, sound.volume, 3);
            Assert.Equal(0.3f, music.volume, 3);

            // Voice off into the next level, whose music starts ducked: voice on ducks it no further.
            Do("click " + voice + "voiceBtn");
            LevelTests.Play(bot);
            LevelTests.GoTo(bot, 7);
            // The new level's camera is read again, because the source checked must be the one on
            // the current camera.
            music = CameraController.s_Instance.GetComponent<AudioSource>();
            Do("click " + voice + "voiceBtn");
            Assert.Equal(0.3f, music.volume, 3);
        }
    }

    [Fact]
    public void MicrophoneUsesTakeDeltasAndPermanentVoiceNumberPurchasesUnlockForever()
    {
        // Fresh resets the device, so the use count starts at MicDefaultNumber.
        ClientStaticConfig config = Fresh();
        Assert.Equal(config.MicDefaultNumber, LocalDB.GetMicrophoneUseNum());
        LocalDB.SetMicrophoneUseNum(-1);
        Assert.Equal(config.MicDefaultNumber - 1, LocalDB.GetMicrophoneUseNum());
        // A negative delta applies only while the count is above zero, and may overshoot it.
        LocalDB.SetMicrophoneUseNum(-5);
        // The two deltas, -1 and then -5, take the count 6 below the default.
        int low = config.MicDefaultNumber - 6;
        Assert.Equal(low, LocalDB.GetMicrophoneUseNum());
        // Here the count is no longer above zero, so the -1 is ignored. A zero delta changes
        // nothing either.
        LocalDB.SetMicrophoneUseNum(-1);
        LocalDB.SetMicrophoneUseNum(0);
        Assert.Equal(low, LocalDB.GetMicrophoneUseNum());
        Assert.Equal(0, LocalDB.GetMicrophoneEverNum());
        // Each positive grant of VoiceNumber counts as one purchase in the ever count. The
        // permanent state is checked before each purchase and becomes true only after
        // PermanentVoiceNumber purchases.
        for (int i = 1; i <= config.PermanentVoiceNumber; i++)
        {
            Assert.False(LocalDB.GetMicrophoEverState());
            LocalDB.SetMicrophoneUseNum(config.VoiceNumber);
            Assert.Equal(i, LocalDB.GetMicrophoneEverNum());
        }
        Assert.True(LocalDB.GetMicrophoEverState());
        // The grants add on top of the low count: low + PermanentVoiceNumber × VoiceNumber.
        Assert.Equal(low + config.PermanentVoiceNumber * config.VoiceNumber, LocalDB.GetMicrophoneUseNum());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DailyFreeVoiceIsResetOnTheDaysFirstLogin(bool dayFree)
    {
        ClientStaticConfig config = Fresh();
        // The flag is set after Fresh has loaded the config and before any counter is read.
        config.EnableDayFreeVoice = dayFree;
        // With day free voice on, the use count reads 0; with it off, the count reads
        // MicDefaultNumber.
        Assert.Equal(dayFree ? 0 : config.MicDefaultNumber, LocalDB.GetMicrophoneUseNum());
        // FirstLoginGame is true once per day, so a second call on the same day returns false.
        Assert.True(LocalDB.FirstLoginGame());
        Assert.False(LocalDB.FirstLoginGame());
        LocalDB.SetDayMicrophoneNum(-1);
        // With false as the second argument, the call leaves FreeVoiceNumber only when day free
        // voice is on; otherwise the count reads 0. The following -1 is taken off in either case.
        LocalDB.SetDayMicrophoneNum(config.FreeVoiceNumber, false);
        Assert.Equal(dayFree ? config.FreeVoiceNumber : 0, LocalDB.GetDayMicrophoneNum());
        LocalDB.SetDayMicrophoneNum(-1);
        Assert.Equal(dayFree ? config.FreeVoiceNumber - 1 : -1, LocalDB.GetDayMicrophoneNum());
        // The next day.
        PlayerPrefs.SetString("FIRSTLOGINGAME_", DateTime.Now.AddDays(-1).ToLongDateString());
        Assert.True(LocalDB.FirstLoginGame());
    }

    [Fact]
    public void SkillCountsAddDeltasPerSkill()
    {
        Fresh();
        LocalDB.SetSkillCount(SkillType.DoubleJump, 2);
        LocalDB.SetSkillCount(SkillType.DoubleJump, 3);
        LocalDB.SetSkillCount(SkillType.DoubleJump, -1);
        // 2 + 3 - 1 = 4 for DoubleJump, while Aircraft's count is untouched by those deltas.
        Assert.Equal(4, LocalDB.GetSkillCount(SkillType.DoubleJump));
        Assert.Equal(0, LocalDB.GetSkillCount(SkillType.Aircraft));
    }

    [Fact]
    public void OneDrawPicksPrizesByTheirConfiguredWeights()
    {
        Fresh();
        // A bare UIShop on a new GameObject is enough for the private draw method, which is called
        // by reflection with no arguments.
        UIShop shop = new GameObject("Shop").AddComponent<UIShop>();
        MethodInfo draw = typeof(UIShop).GetMethod("GetOneDrawId", BindingFlags.NonPublic | BindingFlags.Instance);
        List<DrawData> prizes = ActivityConfigMgr.s_Instance.OneDrawData;
        const int n = 20000;
        // 20000 draws are made. Each prize's share must fall within 0.02 of its weight over the
        // total weight; for example, weights 3 and 1 give shares of 0.75 and 0.25.
        int[] ids = Enumerable.Range(0, n).Select(_ => (int)draw.Invoke(shop, null)).ToArray();
        double total = prizes.Sum(p => p.Probability);
        foreach (DrawData prize in prizes)
        {
            Assert.InRange(ids.Count(id => id == prize.Id) / (double)n, prize.Probability / total - 0.02, prize.Probability / total + 0.02);
        }
        // Every drawn id must be one of the configured prizes.
        Assert.All(ids, id => Assert.Contains(prizes, p => p.Id == id));
    }

    // One player's command, then the frame it lands in (the host runs one command a frame).
    private static void Do(string command)
    {
        World.Do(command);
        UnityHost.Frame();
    }

    // The reward ad is watched: the test's own call gives the ordered network (CSJ) one ad.
    private static void Rewarded(string button)
    {
        // Marking an ad as cached makes the click's ad path pay out. Without it the click grants
        // nothing, as the shop test's first Buy_Color shows.
        CSJRewardADMgr.Instance.MarkCachedForTest();
        Do("click " + button);
    }

    private static string Txt(string path)
    {
        return World.Find(path).GetComponent<Text>().text;
    }

    private static string Tip()
    {
        return Txt(Shop + "Tips/Text");
    }

    private static int[] Skills()
    {
        // The counts cover skill types 1..6 in enum order, so index 0 holds SkillType 1.
        return Enumerable.Range(1, 6).Select(i => LocalDB.GetSkillCount((SkillType)i)).ToArray();
    }

    // A fresh device with the shipped config, for the rules that need no server.
    private static ClientStaticConfig Fresh()
    {
        // World.Reset clears the device state. The config files are then deserialized directly
        // into ClientStaticConfig.Instance and ActivityConfigMgr.
        World.Reset();
        string dir = Path.Combine(World.Root, "config", "ClientConfig", "1.19");
        ClientStaticConfig.Instance = JsonMapper.ToObject<ClientStaticConfig>(File.ReadAllText(Path.Combine(dir, "ClientStaticConfig_1.json")));
        ActivityConfigMgr.Load(File.ReadAllText(Path.Combine(dir, "ActivityConfig_1.json")));
        return ClientStaticConfig.Instance;
    }
}
