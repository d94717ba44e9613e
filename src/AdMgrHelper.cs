/*
 * Routes every ad request in the game through a single static helper that hooks the central ad
 * manager's events once and keeps per-request result callbacks. A caller uses ShowAD, which stores
 * the callbacks and passes the ad kind to ShowADGeneral. That method first checks pacing in
 * Timewait and then asks the matching Show method to try each network in the configured order: it
 * shows the first one with a cached ad, or, when the first network it reaches has nothing cached,
 * queues a load and gives up. Ad manager events then run the stored callbacks and send an
 * analytics event for each step.
 */
using System;
using UnityEngine;
using ETModel;
using ADHandle;
using System.Text;

public static class AdMgrHelper
{
    /// <summary>
    /// Subscribes the seven handlers to the ADMgr singleton's events, guarded by hasInit so
    /// repeated calls do nothing. It must run before ShowAD is used, or the stored callbacks are
    /// never invoked.
    /// </summary>
    public static void Init()
    {
        if (hasInit)
        {
            return;
        }
        hasInit = true;

        // Removing each handler before adding it means a handler is attached no more than once,
        // even if the same ADMgr instance already holds it.
        SingletonComponent<ADMgr>.Instance.OnADComplete -= OnAdComplete;
        SingletonComponent<ADMgr>.Instance.OnADComplete += OnAdComplete;

        SingletonComponent<ADMgr>.Instance.OnADClose -= OnAdClose;
        SingletonComponent<ADMgr>.Instance.OnADClose += OnAdClose;

        SingletonComponent<ADMgr>.Instance.OnADClicked -= OnAdClicked;
        SingletonComponent<ADMgr>.Instance.OnADClicked += OnAdClicked;

        SingletonComponent<ADMgr>.Instance.OnADShow -= OnAdShow;
        SingletonComponent<ADMgr>.Instance.OnADShow += OnAdShow;

        SingletonComponent<ADMgr>.Instance.OnADSkiped -= OnAdSkiped;
        SingletonComponent<ADMgr>.Instance.OnADSkiped += OnAdSkiped;

        SingletonComponent<ADMgr>.Instance.OnADLoadOk -= OnAdLoadOk;
        SingletonComponent<ADMgr>.Instance.OnADLoadOk += OnAdLoadOk;

        SingletonComponent<ADMgr>.Instance.OnADLoadFail -= OnAdLoadFail;
        SingletonComponent<ADMgr>.Instance.OnADLoadFail += OnAdLoadFail;
    }

    /// <summary>
    /// Callbacks for the request in flight. Each ShowAD call overwrites all six, so an older
    /// request's callbacks are replaced. Each callback is cleared after it runs, so it fires at
    /// most once per request.
    /// </summary>
    private static System.Action mSuccessCall, mFailCall, mShowCall, mCloseCall, mSkipCall, mOnClick;

    private static bool hasInit = false;
    // -1 后台请求 0 前台请求
    private static int AD_HANDLE = 0;
    // 全屏时间
    private static int timeFullStamp = (int)(DateTime.Now-LocalDB.start_timestamp).TotalSeconds;
    /// <summary>
    /// Like the full-screen stamp above, these hold the seconds since LocalDB.start_timestamp at
    /// which an interstitial or banner was last let through by Timewait. Initialising them to the
    /// current time at class load means the first ad of each kind must also wait one full interval.
    /// </summary>
    private static int timeInterStamp = (int)(DateTime.Now - LocalDB.start_timestamp).TotalSeconds;
    private static int timeBannerStamp = (int)(DateTime.Now - LocalDB.start_timestamp).TotalSeconds;
    /// <summary>
    /// Set when a MetaAdBanner closes. While true, Timewait holds back banners until the interval
    /// has passed and a scene switch has been flagged.
    /// </summary>
    private static bool closeBanner=false;
    /// <summary>
    /// Public so other code can flag that a scene change happened. Timewait needs it to be true
    /// before a closed banner may be shown again.
    /// </summary>
    public static bool hadSwtichScene=false;

    /// <summary>
    /// Public entry point. type selects the ad kind: 1 banner, 2 full screen, 3 reward, 4
    /// interstitial. It returns true only when an ad was actually asked to show. All callbacks are
    /// optional and are stored even when nothing is shown, so a later event from the ad manager can
    /// still fire them.
    /// </summary>
    public static bool ShowAD(int type, System.Action successCall = null, System.Action failCall = null, System.Action showCall = null, System.Action closeCall = null, System.Action skipCall = null, System.Action onClick = null)
    {
        // Marks this as a foreground request, so OnAdComplete delivers the success callback.
        SwitchAdHandle(0);

        mSuccessCall = successCall;
        mFailCall = failCall;
        mShowCall = showCall;
        mCloseCall = closeCall;
        mSkipCall = skipCall;
        mOnClick = onClick;

        return ShowADGeneral(type);
    }

    /// <summary>
    /// Completion events pay out only while AD_HANDLE is 0, the value ShowAD sets. A completion
    /// that arrives after SwitchAdHandle(-1) is still reported, but mSuccessCall is left alone.
    /// </summary>
    static void OnAdComplete(EADSDKType type, string data)
    {
        if (AD_HANDLE == 0)
        {
            HandleAdComplete(type, data);
        }
        DottingReport(type, "Complete");
    }

    /// <summary>
    /// Runs and clears the close callback for any ad type, then reports the event. Only a
    /// MetaAdBanner close also changes the banner pacing state.
    /// </summary>
    static void OnAdClose(EADSDKType type, string data)
    {
        if (mCloseCall != null)
        {
            mCloseCall();
            mCloseCall = null;
        }
        
        DottingReport(type, "Close");
        // 这里有消息的错位, 在这个时候关闭了banner广告,但是可能已经请求了下一个时刻的广告 
        // 特殊化处理一下在关闭广告的时候直接请求一下广告开启计时器, 而不在进行请求刷新
        if (type == EADSDKType.MetaAdBanner)
        {
            closeBanner = true;
            // Clearing the scene flag means hadSwtichScene must be set again from outside before
            // Timewait lets a new banner through.
            hadSwtichScene = false;
        }
    }

    /// <summary>
    /// The click, skip and show handlers below all work the same way: run the stored callback once,
    /// clear it, then report the event.
    /// </summary>
    static void OnAdClicked(EADSDKType type, string data)
    {
        if (mOnClick != null)
        {
            mOnClick();
            mOnClick = null;
        }

        DottingReport(type, "Click");
    }

    static void OnAdSkiped(EADSDKType type, string data)
    {
        if (mSkipCall != null)
        {
            mSkipCall();
            mSkipCall = null;
        }

        DottingReport(type, "Skip");
    }

    static void OnAdShow(EADSDKType type, string data)
    {
        if (mShowCall != null)
        {
            mShowCall();
            mShowCall = null;
        }

        DottingReport(type, "Show");
    }

    /// <summary>
    /// A load failure for any network and ad type fires the fail callback of the current request.
    /// The failure does not have to belong to the ad that was requested.
    /// </summary>
    static void OnAdLoadFail(EADSDKType type, string data)
    {
        HandleAdFail(type, data);

        DottingReport(type, "LoadFail");
    }

    /// <summary>
    /// A successful load needs no callback. It is only reported.
    /// </summary>
    static void OnAdLoadOk(EADSDKType type, string data)
    {
        DottingReport(type, "LoadOk");
    }

    /// <summary>
    /// Sets the request mode that OnAdComplete checks: 0 for a foreground request, -1 for a
    /// background request.
    /// </summary>
    public static void SwitchAdHandle(int handle)
    {
        AD_HANDLE = handle;
    }

    /// <summary>
    /// Success is paid only for reward types, but mSuccessCall is cleared in every case. A
    /// completed banner or full-screen ad therefore drops the pending reward callback without
    /// running it.
    /// </summary>
    static void HandleAdComplete(EADSDKType type, string data)
    {
        if (mSuccessCall != null && IsRewardType(type))
        {
            mSuccessCall();
        }

        mSuccessCall = null;
    }

    /// <summary>
    /// Runs and clears the fail callback. It does nothing when no callback is stored.
    /// </summary>
    static void HandleAdFail(EADSDKType type, string data)
    {
        if (mFailCall != null)
        {
            mFailCall();
            mFailCall = null;
        }
    }

    /// <summary>
    /// Builds the analytics event name from a category prefix, the enum name and the action. For
    /// example, MetaAdBanner with "Close" gives "ev_ADBanner_MetaAdBanner_Close". The category
    /// checks run in order banner, full screen, reward, interstitial, so the first match sets the
    /// prefix.
    /// </summary>
    static void DottingReport(EADSDKType type, string action)
    {
        StringBuilder builder = new StringBuilder();
        builder.Append("ev_");

        if (AdMgrHelper.IsBannerType(type))
        {
            builder.Append("ADBanner_");
        }
        else if (AdMgrHelper.IsFullScreenType(type))
        {
            builder.Append("ADFullScreen_");
        }
        else if (AdMgrHelper.IsRewardType(type))
        {
            builder.Append("ADReward_");
        }
        else if (AdMgrHelper.IsInterType(type))
        {
            builder.Append("ADInter_");
        }
        else
        {
            // A type that belongs to none of the four groups sends no event at all.
            return;
        }

        builder.Append(type.ToString());
        builder.Append("_");
        builder.Append(action);

        Reporter.Event(builder.ToString());
    }

    /// <summary>
    /// Dispatches to the Show method for the requested kind, but only when Timewait allows it. Any
    /// other type, and any call that pacing blocks, returns false.
    /// </summary>
    public static bool ShowADGeneral(int type)
    {
        // The if has no braces, so its body is the whole switch statement. When Timewait is false,
        // execution goes straight to return false.
        if(Timewait(type))
        switch (type)
        {
            case 1:
                return ShowBanner();
            case 2:
                return ShowFullScreen();
            case 3:
                return ShowReward();
            case 4:
                return ShowInterstitial();
        }
        return false;
    }

    // 在广告高度活跃的平台先做上时间处理
    // 检测是否需要强制显示广告, banner广告检测是否显示的条件是存在缓存, 切换场景
    private static bool Timewait(int type)
    {
        // A nonzero TestAD setting skips every pacing rule, including the rejection of unknown
        // types.
        if (ClientStaticConfig.Instance.TestAD != 0)
        {
            return true;
        }
        switch (type)
        {
            // Type 0 is never allowed to show.
            case 0:
                return false;
            case 1:
                // Banners are free to show until a MetaAdBanner closes. After that, both the
                // MetaBannerADInterval seconds and a flagged scene switch are needed before the
                // next banner. Passing resets the stamp and clears closeBanner.
                if (closeBanner)
                {
                    int Duration = (int)(DateTime.Now - LocalDB.start_timestamp).TotalSeconds;
                    if (Duration - timeBannerStamp >= ClientStaticConfig.Instance.MetaBannerADInterval && hadSwtichScene)
                    {
                        timeBannerStamp = Duration;
                        closeBanner = false;
                        return true;
                    }
                    return false;
                }
                return true;
            case 2:
                // Full-screen pacing works on seconds since app start. With
                // MetaFullScreenADInterval 30 and timeFullStamp 100, a request at 125 gives 25 and
                // is refused, and a request at 131 passes and moves the stamp to 131. The stamp
                // moves even if ShowFullScreen then finds nothing cached.
                int FullscreenDuration = (int)(DateTime.Now - LocalDB.start_timestamp).TotalSeconds;
                if (FullscreenDuration - timeFullStamp >= ClientStaticConfig.Instance.MetaFullScreenADInterval)
                {
                    timeFullStamp = FullscreenDuration;
                    return true;
                }
                return false;
            // Reward ads have no pacing.
            case 3:
                return true;
            case 4:
                // Same stamp-and-interval rule as full screen, using MetaInterADInterval and
                // timeInterStamp.
                int InterDuration = (int)(DateTime.Now - LocalDB.start_timestamp).TotalSeconds;
                if (InterDuration - timeInterStamp >= ClientStaticConfig.Instance.MetaInterADInterval)
                {
                    timeInterStamp = InterDuration;
                    return true;
                }
                return false;
        }
        return false;
    }

    // 奖励类型广告
    public static bool IsRewardType(EADSDKType type)
    {
        // These four classification methods are used by HandleAdComplete, to pay rewards, and by
        // DottingReport, to choose the event prefix.
        switch (type)
        {
            case EADSDKType.CSJReward:
            case EADSDKType.ADUnionVideo:
            case EADSDKType.GDTReward:
            case EADSDKType.MetaAdVideo:
            case EADSDKType.KSReward:
            case EADSDKType.OppoAdVideo:
                return true;
            default: return false;
        }
    }

    // 横幅类型
    public static bool IsBannerType(EADSDKType type)
    {
        switch (type)
        {
            case EADSDKType.ADUnionBanner:
            case EADSDKType.CSJBanner:
            case EADSDKType.GDTBanner:
            case EADSDKType.MetaAdBanner:
            case EADSDKType.OppoAdBanner:
                return true;
            default: return false;
        }
    }

    // 全屏类型
    public static bool IsFullScreenType(EADSDKType type)
    {
        switch (type)
        {
            case EADSDKType.CSJFullscreen:
            case EADSDKType.MetaAdFull:
            case EADSDKType.KSFullScreen:
            case EADSDKType.OppoFullscreen:
                return true;
            default:
                return false;
        }

    }

    /// <summary>
    /// Interstitial types, including the separate CSJNewInterstitial variant.
    /// </summary>
    public static bool IsInterType(EADSDKType type)
    {
        switch (type)
        {
            case EADSDKType.CSJInterstitial:
            case EADSDKType.GDTInter:
            case EADSDKType.MetaAdInter:
            case EADSDKType.CSJNewInterstitial:
            case EADSDKType.KSInterstitial:
            case EADSDKType.OppoAdInter:
                return true;
            default: return false;
        }
    }

    /// <summary>
    /// Walks config.OrderADBanner and shows the first network whose manager exists and has a cached
    /// banner. A "Request" event is reported before ADShow is called.
    /// </summary>
    public static bool ShowBanner()
    {
        // 顺序
        var config = ClientStaticConfig.Instance;
        if (!config.EnableADBanner)
        {
            return false;
        }

        // 优先顺序
        foreach (var type in config.OrderADBanner)
        {
            // The first switch only breaks on a miss, so control falls through to the second
            // switch for the same entry.
            switch (type)
            {
                case "CSJ":
                    if (CSJBannerADMgr.Instance != null && CSJBannerADMgr.Instance.HasCached())
                    {
                        DottingReport(EADSDKType.CSJBanner, "Request");
                        CSJBannerADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
                case "GDT":
                    if (GDTBannerADMgr.Instance != null && GDTBannerADMgr.Instance.HasCached())
                    {
                        DottingReport(EADSDKType.GDTBanner, "Request");
                        GDTBannerADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
                case "M4399":
                    if (ADUnionBannerADMgr.Instance != null && ADUnionBannerADMgr.Instance.HasCached())
                    {
                        DottingReport(EADSDKType.ADUnionBanner, "Request");
                        ADUnionBannerADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
                case "M233":
                    if (MetaAdBannerADMgr.Instance != null && MetaAdBannerADMgr.Instance.HasCached())
                    {
                        DottingReport(EADSDKType.MetaAdBanner, "Request");
                        MetaAdBannerADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
                case "Oppo":
                    if (OppoADUnionBannerADMgr.Instance != null && OppoADUnionBannerADMgr.Instance.HasCached())
                    {
                        DottingReport(EADSDKType.OppoAdBanner, "Request");
                        OppoADUnionBannerADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
            }

            // Any known network name that missed in the first switch ends the search here. Some
            // networks also queue a load through ADMgr. So only the first recognised entry in the
            // order is really tried, and later entries are reached only after names that neither
            // switch matches.
            switch (type)
            {
                case "CSJ":
                    if (ADMgr.Instance != null)
                    {
                        ADMgr.Instance.LoadAD(EADSDKType.CSJBanner);
                    }
                    return false;
                case "GDT":
                    if (ADMgr.Instance != null)
                    {
                        ADMgr.Instance.LoadAD(EADSDKType.GDTBanner);
                    }
                    return false;
                case "M4399":
                    if (ADMgr.Instance != null)
                    {
                        ADMgr.Instance.LoadAD(EADSDKType.ADUnionBanner);
                    }
                    return false;
                // These networks return false without asking ADMgr to load.
                case "M233":
                    return false;
                case "Oppo":
                    return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Same first-hit-or-give-up walk as ShowBanner, over OrderADReward with the reward managers.
    /// </summary>
    public static bool ShowReward()
    {
        var config = ClientStaticConfig.Instance;
        if (!config.EnableADReward)
        {
            return false;
        }

        foreach (var type in config.OrderADReward)
        {
            switch (type)
            {
                case "CSJ":
                    if (CSJRewardADMgr.Instance != null && CSJRewardADMgr.Instance.HasCached())
                    {
                        DottingReport(EADSDKType.CSJReward, "Request");
                        CSJRewardADMgr.Instance.ADShow();
                        return true;
                    }

                    break;
                case "GDT":
                    if (GDTRewardADMgr.Instance != null && GDTRewardADMgr.Instance.HasCached())
                    {
                        DottingReport(EADSDKType.GDTReward, "Request");
                        GDTRewardADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
                case "M4399":
                    if (ADUnionVideoADMgr.Instance != null && ADUnionVideoADMgr.Instance.HasCached())
                    {
                        DottingReport(EADSDKType.ADUnionVideo, "Request");
                        ADUnionVideoADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
                case "M233":
                    if (MetaAdVideoADMgr.Instance != null && MetaAdVideoADMgr.Instance.HasCached())
                    {
                        DottingReport(EADSDKType.MetaAdVideo, "Request");
                        MetaAdVideoADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
                case "KS":
                    // The KS entry shows whenever its manager exists. It does not check HasCached.
                    if (KSRewardADMgr.Instance != null)
                    {
                        DottingReport(EADSDKType.KSReward, "Request");
                        KSRewardADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
                case "Oppo":
                    if (OppoADUnionRewardADMgr.Instance != null && OppoADUnionRewardADMgr.Instance.HasCached())
                    {
                        DottingReport(EADSDKType.OppoAdVideo, "Request");
                        OppoADUnionRewardADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
            }
            // When the first recognised network has nothing cached, a load is queued for "CSJ",
            // "GDT", "M4399" and "M233", and then the method returns false.
            switch (type)
            {
                case "CSJ":
                    if (ADMgr.Instance != null)
                    {
                        ADMgr.Instance.LoadAD(EADSDKType.CSJReward);
                    }
                    return false;
                case "GDT":
                    if (ADMgr.Instance != null)
                    {
                        ADMgr.Instance.LoadAD(EADSDKType.GDTReward);
                    }
                    return false;
                case "M4399":
                    if (ADMgr.Instance != null)
                    {
                        ADMgr.Instance.LoadAD(EADSDKType.ADUnionVideo);
                    }
                    return false;
                case "M233":
                    if (ADMgr.Instance != null)
                    {
                        ADMgr.Instance.LoadAD(EADSDKType.MetaAdVideo);
                    }
                    return false;
                case "KS":
                    return false;
                case "Oppo":
                    return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Same walk over OrderADFullScreen. The network entries map to their full-screen managers,
    /// except "GDT" and "M4399", which use interstitial managers.
    /// </summary>
    public static bool ShowFullScreen()
    {
        var config = ClientStaticConfig.Instance;
        if (!config.EnableADFullScreen)
        {
            return false;
        }

        foreach (var type in config.OrderADFullScreen)
        {
            switch (type)
            {
                case "CSJ":
                    if (CSJFullscreenADMgr.Instance != null && CSJFullscreenADMgr.Instance.HasCached())
                    {
                        DottingReport(EADSDKType.CSJFullscreen, "Request");
                        CSJFullscreenADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
                // For "GDT" the full-screen path shows and reports GDTInter, so pacing for full
                // screen and interstitial both lead to the same manager.
                case "GDT":
                    if (GDTInterADMgr.Instance != null && GDTInterADMgr.Instance.HasCached())
                    {
                        DottingReport(EADSDKType.GDTInter, "Request");
                        GDTInterADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
                case "M4399":
                    if (ADUnionInterstitialADMgr.Instance != null && ADUnionInterstitialADMgr.Instance.HasCached())
                    {

                        // ADUnionInter is in none of the classification lists, so DottingReport
                        // sends nothing for this call.
                        DottingReport(EADSDKType.ADUnionInter, "Request");
                        ADUnionInterstitialADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
                case "M233":
                    if (MetaAdFullscreenMgr.Instance != null)
                    {
                        if (MetaAdFullscreenMgr.Instance.HasCached())
                        {
                            DottingReport(EADSDKType.MetaAdFull, "Request");
                            MetaAdFullscreenMgr.Instance.ADShow();
                            return true;
                        }
                    }
                    break;
                case "KS":
                    if (KSFullScreenADMgr.Instance != null)
                    {
                        DottingReport(EADSDKType.KSFullScreen, "Request");
                        KSFullScreenADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
                case "Oppo":
                    if (OppoADUnionFullScreenADMgr.Instance != null && OppoADUnionFullScreenADMgr.Instance.HasCached())
                    {
                        DottingReport(EADSDKType.OppoFullscreen, "Request");
                        OppoADUnionFullScreenADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
            }

            switch (type)
            {
                case "CSJ":
                    if (ADMgr.Instance != null)
                    {
                        ADMgr.Instance.LoadAD(EADSDKType.CSJFullscreen);
                    }
                    return false;
                case "GDT":
                    if (ADMgr.Instance != null)
                    {
                        ADMgr.Instance.LoadAD(EADSDKType.GDTInter);
                    }
                    return false;
                case "M4399":
                    if (ADMgr.Instance != null)
                    {
                        ADMgr.Instance.LoadAD(EADSDKType.ADUnionInter);
                    }
                    return false;
                case "M233":
                    if (ADMgr.Instance != null)
                    {
                        ADMgr.Instance.LoadAD(EADSDKType.MetaAdFull);
                    }
                    return false;
                case "KS":
                    return false;
                case "Oppo":
                    return false;
            }
        }

        return false;
    }

    /// <summary>
    /// Same walk over OrderADInterstitial. Here "CSJ" and "CSJNEW" pick two distinct interstitial
    /// managers.
    /// </summary>
    public static bool ShowInterstitial()
    {
        var config = ClientStaticConfig.Instance;
        if (!config.EnableADInterstitial)
        {
            return false;
        }

        foreach (var type in config.OrderADInterstitial)
        {
            switch (type)
            {
                case "GDT":
                    if (GDTInterADMgr.Instance != null && GDTInterADMgr.Instance.HasCached())
                    {
                        DottingReport(EADSDKType.GDTInter, "Request");
                        GDTInterADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
                case "CSJ":
                    if (CSJInterstitialADMgr.Instance != null && CSJInterstitialADMgr.Instance.HasCached())
                    {
                        DottingReport(EADSDKType.CSJInterstitial, "Request");
                        CSJInterstitialADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
                case "CSJNEW":
                    if (CSJNewInterstitialADMgr.Instance != null && CSJNewInterstitialADMgr.Instance.HasCached())
                    {
                        DottingReport(EADSDKType.CSJNewInterstitial, "Request");
                        CSJNewInterstitialADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
                case "KS":
                    if (KSInterstitialADMgr.Instance != null)
                    {
                        DottingReport(EADSDKType.KSInterstitial, "Request");
                        KSInterstitialADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
                case "M233":
                    if (MetaAdInterstitialADMgr.Instance != null && MetaAdInterstitialADMgr.Instance.HasCached())
                    {
                        DottingReport(EADSDKType.MetaAdInter, "Request");
                        MetaAdInterstitialADMgr.Instance.ADShow();
                        return true;
                    }
                    break;

                case "Oppo":
                    if (OppoADUnionInterstitialADMgr.Instance != null && OppoADUnionInterstitialADMgr.Instance.HasCached())
                    {
                        DottingReport(EADSDKType.OppoAdInter, "Request");
                        OppoADUnionInterstitialADMgr.Instance.ADShow();
                        return true;
                    }
                    break;
            }

            // On the first recognised miss a load is queued, except for "KS" and "Oppo". The
            // method then returns false.
            switch (type)
            {
                case "GDT":
                    if (ADMgr.Instance != null)
                    {
                        ADMgr.Instance.LoadAD(EADSDKType.GDTInter);
                    }
                    return false;
                case "CSJ":
                    if (ADMgr.Instance != null)
                    {
                        ADMgr.Instance.LoadAD(EADSDKType.CSJInterstitial);
                    }
                    return false;
                case "CSJNEW":
                    if (ADMgr.Instance != null)
                    {
                        ADMgr.Instance.LoadAD(EADSDKType.CSJNewInterstitial);
                    }
                    return false;
                case "KS":
                    return false;
                case "M233":
                    if (ADMgr.Instance != null)
                    {
                        ADMgr.Instance.LoadAD(EADSDKType.MetaAdInter);
                    }
                    return false;
                case "Oppo":
                    return false;

            }
        }

        // Reached when the order list is empty or contains only names that neither switch
        // recognises.
        return false;
    }
}
