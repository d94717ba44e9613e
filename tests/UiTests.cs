/*
 * Covers the UI pieces and helpers around them: the support ad and its analytics events, tips and
 * message boxes, the order in which AdMgrHelper picks ad networks and its interval for
 * interstitials, the two message dispatchers, and hint messages. Tests that need no scene call
 * World.Reset and build only the objects they use. The private helpers find message boxes and
 * hints among the scene's root objects and read their texts and buttons, and Receiver records each
 * message it gets into a shared list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;
using GlobalMessage;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests
{
    [Fact]
    public void SupportAdShowsTheConfiguredNetworkThanksOnceAndReportsEachEvent()
    {
        World.Boot();
        // Calls are cleared after boot, so the list holds only the events of this press, in order.
        Umeng.Analytics.Calls.Clear();
        CSJRewardADMgr.Instance.MarkCachedForTest();
        World.Do("click UIManager/UIHomePage/Buttons/Btn_Support");
        Assert.Equal(new[] { "Event(ev_ADReward_CSJReward_Request)", "Event(ev_ADReward_CSJReward_Show)", "Event(SupportUs)",
            "Event(ev_ADReward_CSJReward_Complete)", "Event(ev_ADReward_CSJReward_Close)" }, Umeng.Analytics.Calls);
        // The thanks appear in a message box, the only one on the screen.
        Assert.StartsWith("感谢你的支持", Text(Boxes().Single(), "wnd/content"));

        // No ad left: the network is asked to load one, and the thanks do not come again.
        World.Do("click UIManager/UIHomePage/Buttons/Btn_Support");
        Assert.Equal("Event(ev_ADReward_CSJReward_LoadFail)", Umeng.Analytics.Calls.Last());
        // The second press brings no new box, so the single box is still the one from the first
        // thanks.
        Assert.Single(Boxes());
    }

    [Fact]
    public void TipRisesAndHidesAndMessageBoxesRunTheButtonPressed()
    {
        World.Boot();
        Text tip = World.Find("UIManager/Tips/Text").GetComponent<Text>();
        // A frame runs Start, which wires the crown's button.
        UnityHost.Frame(); // the crown wires its button in Start, a frame after the page shows
        World.Do("click UIManager/UIHomePage/Crown");
        Assert.Equal(("通关所有关卡获得", Color.red, FontStyle.Bold), (tip.text, tip.color, tip.fontStyle));
        // While matching, Settings is refused with a red bold tip, and a tip starts at its origin
        // and rises.
        World.StartMatching();
        World.Do("click UIManager/UIHomePage/Buttons/Btn_Setting");
        RectTransform rect = tip.GetComponent<RectTransform>();
        Vector2 origin = rect.anchoredPosition;
        Assert.True(tip.gameObject.activeInHierarchy);
        Assert.Equal(("请先取消匹配!", Color.red, FontStyle.Bold), (tip.text, tip.color, tip.fontStyle));
        UnityHost.Run(0.6f);
        Assert.True(rect.anchoredPosition.y > origin.y);
        // A new tip while one is rising puts the text back at its origin.
        World.Do("click UIManager/UIHomePage/Buttons/Btn_Shop");
        Assert.Equal(origin, rect.anchoredPosition);
        // The tip is still shown 1.2 s after the first tip and 0.6 s after the second.
        UnityHost.Run(0.6f); // past the first tip's end: the second one still rises
        Assert.True(tip.gameObject.activeInHierarchy);
        // By 1.1 s after the second tip it has hidden, having risen 50 units in all.
        UnityHost.Run(0.5f);
        Assert.False(tip.gameObject.activeInHierarchy);
        Assert.Equal(origin.y + 50, rect.anchoredPosition.y, 3);

        int ok = 0, cancel = 0;
        UIMessageBox.Show("t", "c", MessageType.OK_CANCEL, () => ok++, () => cancel++);
        // OK_CANCEL shows confirm and cancel but not OK; cancel runs only the cancel callback and
        // removes the box.
        Assert.Equal(new[] { false, true, true }, Buttons());
        World.Do("click UIMessageBox(Clone)/wnd/cancelBtn");
        Assert.Equal((0, 1), (ok, cancel));
        Assert.Empty(Boxes());

        UIMessageBox.Show("t", "c", MessageType.OK, () => ok++, () => cancel++);
        Assert.Equal(new[] { true, false, false }, Buttons());
        // An OK box takes Return held for one frame as its OK button: ok runs once and the box is
        // gone.
        UnityHost.SetKey(KeyCode.Return, true);
        UnityHost.Frame();
        UnityHost.SetKey(KeyCode.Return, false);
        Assert.Equal((1, 1), (ok, cancel));
        Assert.Empty(Boxes());
    }

    [Fact]
    public void AdMgrHelperTakesTheFirstKnownNetworkSpacesByIntervalAndRunsCallbacksOnce()
    {
        World.Reset();
        ClientStaticConfig config = ClientStaticConfig.Instance = new ClientStaticConfig
        {
            OrderADReward = new List<string> { "Other", "GDT", "CSJ" },
            OrderADInterstitial = new List<string> { "CSJ" },
        };
        new GameObject("UmengSDKHost").AddComponent<UmengSDKHost>();
        GDTRewardADMgr gdt = new GameObject("GDT").AddComponent<GDTRewardADMgr>();
        CSJRewardADMgr csj = new GameObject("CSJ").AddComponent<CSJRewardADMgr>();
        CSJInterstitialADMgr inter = new GameObject("Inter").AddComponent<CSJInterstitialADMgr>();
        // The ad managers and the analytics host must exist before Init.
        AdMgrHelper.Init();
        Umeng.Analytics.Calls.Clear();
        int success = 0, show = 0, close = 0, fail = 0;

        // Unknown names are skipped; each callback runs once, repeated events don't run it again.
        gdt.MarkCachedForTest();
        csj.MarkCachedForTest();
        // ShowAD uses GDT, the first known network with a cached ad, and leaves CSJ's cached ad
        // unused.
        Assert.True(AdMgrHelper.ShowAD(3, () => success++, null, () => show++, () => close++));
        Assert.Contains("Event(ev_ADReward_GDTReward_Request)", Umeng.Analytics.Calls);
        Assert.True(csj.HasCached());
        // Show, complete and close from GDT each run their own callback once.
        ADMgr.Instance.TriggerADShow(EADSDKType.GDTReward, "");
        ADMgr.Instance.TriggerADComplete(EADSDKType.GDTReward, "");
        ADMgr.Instance.TriggerADClose(EADSDKType.GDTReward, "");
        Assert.Equal((1, 1, 1), (success, show, close));

        // The first known network has none: it is asked to load, the next one is not tried; the failed load
        // runs the fail callback once.
        Assert.False(AdMgrHelper.ShowAD(3, () => success++, () => fail++));
        Assert.Equal("Event(ev_ADReward_GDTReward_LoadFail)", Umeng.Analytics.Calls.Last());
        // The failed load runs the fail callback passed to the second ShowAD.
        ADMgr.Instance.TriggerADLoadFail(EADSDKType.GDTReward, "");
        Assert.Equal(1, fail);
        Assert.True(csj.HasCached());
        // A completion of another kind of ad drops the reward callback without running it.
        ADMgr.Instance.TriggerADComplete(EADSDKType.CSJInterstitial, "");
        ADMgr.Instance.TriggerADComplete(EADSDKType.CSJReward, "");
        Assert.Equal(1, success);

        // Interstitials are spaced by the config's interval, unless TestAD is set.
        inter.MarkCachedForTest();
        // The first interstitial shows; with MetaInterADInterval set to 5, the next one inside
        // that interval is refused and its ad stays cached.
        Assert.True(AdMgrHelper.ShowADGeneral(4));
        inter.MarkCachedForTest();
        config.MetaInterADInterval = 5;
        Assert.False(AdMgrHelper.ShowADGeneral(4));
        Assert.True(inter.HasCached());
        // TestAD set to 1 skips the interval; only the two ads shown logged a request.
        config.TestAD = 1;
        Assert.True(AdMgrHelper.ShowADGeneral(4));
        Assert.Equal(2, Umeng.Analytics.Calls.Count(c => c == "Event(ev_ADInter_CSJInterstitial_Request)"));
    }

    [Fact]
    public void MsgFacadeAndMessagingSystemReachEveryListenerInTheirOrder()
    {
        World.Reset();
        var got = new List<string>();
        var a = new Receiver("a", got);
        var b = new Receiver("b", got) { LeaveOnMessage = true };
        var c = new Receiver("c", got);
        // Newest registered first, each once; one leaving while handling makes no other miss the message.
        foreach (Receiver r in new[] { a, b, c, a })
        {
            MsgFacade.Register(r);
        }
        // b deregisters while handling HideAllUI, yet a still receives it; ChangeColor then
        // reaches only c and a.
        MsgFacade.SendMsg(MsgType.HideAllUI);
        MsgFacade.SendMsg(MsgType.ChangeColor);
        MsgFacade.DeRegister(a);
        MsgFacade.DeRegister(c);
        Assert.Equal(new[] { "c HideAllUI", "b HideAllUI", "a HideAllUI", "c ChangeColor", "a ChangeColor" }, got);

        got.Clear();
        MessagingSystem messaging = MessagingSystem.Instance;
        // Every listener runs whatever the others return or throw; one queued while handling waits a frame.
        MessageHandlerDelegate second = m =>
        {
            got.Add("2");
            if (got.Count == 2)
            {
                messaging.QueueMessage(new ReconnectionMessage());
            }
            return true;
        };
        // The first listener throws and the third returns false, yet all three run.
        messaging.AttachListener(typeof(ReconnectionMessage), m => { got.Add("1"); throw new InvalidOperationException(); });
        messaging.AttachListener(typeof(ReconnectionMessage), second);
        messaging.AttachListener(typeof(ReconnectionMessage), m => { got.Add("3"); return false; });
        messaging.AttachListener(typeof(VoteEndMessage), m => { got.Add("vote"); return true; });
        messaging.QueueMessage(new ReconnectionMessage());
        // QueueMessage delivers nothing until a frame runs.
        Assert.Empty(got);
        UnityHost.Frame();
        // The message queued during handling is not delivered in the same frame.
        Assert.Equal(new[] { "1", "2", "3" }, got);
        // DetachListener returns true for a listener that was attached; the next frame delivers
        // the queued message only to the first and third, and the VoteEnd listener never runs.
        Assert.True(messaging.DetachListener(typeof(ReconnectionMessage), second));
        UnityHost.Frame();
        Assert.Equal(new[] { "1", "2", "3", "1", "3" }, got);
    }

    [Fact]
    public void HintsInsideTheIntervalAreDroppedAndShownOnesStackUntilTheyExpire()
    {
        World.Reset();
        // The hint prefab is loaded from Resources, and the host scenes are registered only when
        // it cannot be found.
        if (Resources.Load("CommonPrefabs/UIHintMessage") == null)
        {
            HostScenes.Register();
        }
        new GameObject("UIMgr").AddComponent<UIMgr>();
        // A frame lets UIMgr start before hints are made.
        UnityHost.Frame();
        // None in the first interval of play, none within the interval of the last; older ones move up.
        UIMgr.Instance.CreateHintMessage("early");
        UnityHost.Run(2);
        UIMgr.Instance.CreateHintMessage("a");
        UIMgr.Instance.CreateHintMessage("dropped");
        UnityHost.Run(0.5f);
        // b and c pass their own last arguments, 0.5 and 0; c, made right after b, still shows.
        UIMgr.Instance.CreateHintMessage("b", 1, 1, 1, 0.5f);
        UIMgr.Instance.CreateHintMessage("c", 1, 1, 1, 0);
        // Hints lists each hint as its text and content height, sorted as strings: a sits at -50,
        // b at -100 and c at 0.
        Assert.Equal(new[] { "a -50", "b -100", "c 0" }, Hints());
        // 1.6 s later a, the oldest, has expired, and b and c are still shown.
        UnityHost.Run(1.6f);
        Assert.Equal(new[] { "b -100", "c 0" }, Hints());
    }

    private static IEnumerable<GameObject> Boxes()
    {
        // Destroyed roots compare equal to null in Unity and are skipped.
        return UnityHost.Roots().Where(r => r != null && r.GetComponent<UIMessageBox>() != null);
    }

    // Which of the one box's buttons show: OK alone, confirm, cancel.
    private static IEnumerable<bool> Buttons()
    {
        GameObject box = Boxes().Single();
        // activeSelf reads each button's own flag, in the order okBtn, confirmBtn, cancelBtn.
        return new[] { "okBtn", "confirmBtn", "cancelBtn" }.Select(b => box.transform.Find("wnd/" + b).gameObject.activeSelf);
    }

    private static string Text(GameObject root, string path)
    {
        return root.transform.Find(path).GetComponent<Text>().text;
    }

    // Each hint on the screen: its text and height.
    private static IEnumerable<string> Hints()
    {
        // Hints are sorted as whole strings, so the order follows the texts and not the heights.
        return UnityHost.Roots().Where(r => r != null && r.GetComponent<UIHintMessage>() != null)
            .Select(r => Text(r, "content") + " " + r.transform.Find("content").localPosition.y).OrderBy(h => h);
    }

    /// <summary>
    /// Each Receiver adds "name message" to the shared list; with LeaveOnMessage set, it
    /// deregisters itself from inside its own handler.
    /// </summary>
    private sealed class Receiver : MsgRegister
    {
        private readonly string name;
        private readonly List<string> got;
        public bool LeaveOnMessage;

        public Receiver(string name, List<string> got)
        {
            this.name = name;
            this.got = got;
        }

        public void HandMsg(MsgType msg, object body = null)
        {
            got.Add(name + " " + msg);
            if (LeaveOnMessage)
            {
                MsgFacade.DeRegister(this);
            }
        }
    }
}
