/*
 * Drives a native Android banner through the same static Java bridge class that the full-screen,
 * interstitial and reward managers use, each binding it with its own app id. InitSDK fills
 * _plugin; while it is null, loads do nothing and shows and cache checks return false. ADShow
 * differs from the other managers: when no banner is cached, it requests a load, still asks the
 * bridge to show, and reports false. Callbacks forward show, close and failure events to ADMgr.
 * The close handler also requests a reward if m_IsCompleted is set.
 */
using System;
using UnityEngine;

internal class OppoADUnionBannerADMgr : CADManager<OppoADUnionBannerADMgr>
{
    private string APPID = "YOUR_APP_ID";

    /// <summary>
    /// Placement id read by each ADLoad; set it through SetPOSID before loading.
    /// </summary>
    private string POSID = "YOUR_POS_ID";

    private string _userId = "user123";

    private AndroidJavaClass _plugin;


    public override void SetAPPKEY(string appKey)
    {
        APPID = appKey;
    }

    public override void SetPOSID(string posID)
    {
        POSID = posID;
    }

    public override EADStyle ADStyle => EADStyle.Banner;


    public override EADSDKType SDKType => EADSDKType.OppoAdBanner;

    protected override void Awake()
    {
        base.Awake();
        // 设置GameObject的名字
        gameObject.name = "OppoADUnionBannerADMgr";
    }

    public override void InitSDK()
    {
        try
        {
            {
                // Init start
                m_IsDebug = UnityEngine.Debug.isDebugBuild;
                // Unity's player class exposes the running Activity, which bind receives along
                // with the app id.
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                _plugin = new AndroidJavaClass("com.dordabex.oppoad.OppoUnionADBridge");
                if (_plugin != null)
                {
                    _plugin.CallStatic("enableDebug", m_IsDebug, m_IsDebug);
                    // APPID is read only here, so SetAPPKEY must have run before this point.
                    _plugin.CallStatic("bind", currentActivity, APPID);
                }
                else
                {
                    UnityEngine.Debug.LogError("Can't find OppoUnionADBridge");
                }
            }

        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("OppoADUnionBannerADMgr init error: " + e.Message);
        }

    }
    public override void ADLoad(string userId)
    {
        UnityEngine.Debug.Log("OppoADUnionBannerADMgr loadAd");
        // Logs True when the handle is missing, not when it is present.
        UnityEngine.Debug.Log("_plugin:" + (_plugin == null));
        if (_plugin != null)
        {
            try
            {
                UnityEngine.Debug.Log("LoadBanner: " + POSID);
                _plugin.CallStatic("LoadBanner", POSID);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("OppoADUnionBannerADMgr ADLoad Error: " + e.Message);
            }
        }
    }
    public override bool ADShow()
    {
        UnityEngine.Debug.Log(gameObject.name + " loadAd");

        UnityEngine.Debug.Log("bannerShow()");

        base.ADShow();

        if (_plugin != null)
        {
            try
            {
                // HasCached is called once for this log and again for the decision, so the bridge
                // is queried twice per show.
                UnityEngine.Debug.Log(HasCached() + " HasCached()");
                if (HasCached())
                {

                    _plugin.CallStatic("showBanner");
                    return true;
                }
                else
                {
                    UnityEngine.Debug.Log(" ADLoad(_userId)");
                    // Example: with nothing cached, LoadBanner is sent with POSID, showBanner
                    // follows immediately, and the method returns false.
                    this.ADLoad(this._userId);
                    _plugin.CallStatic("showBanner");
                    return false;
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("OppoADUnionBannerADMgr ADShow Error:" + e.Message);
                return false;
            }
        }
        return false;
    }
    public override bool HasCached()
    {
        bool result;

        if (_plugin != null)
        {
            try
            {
                // Any Java exception counts as no cache.
                result = _plugin.CallStatic<bool>("hasBannerCache");
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("OppoADUnionBannerADMgr HasCached Error:" + e.Message);
                result = false;
            }
        }
        else
        {
            return false;
        }

        return result;
    }

    public void OppoAdBannerOnShowed(string msg)
    {
        if (m_IsDebug)
            UnityEngine.Debug.Log("from android/ios, OppoAd Reward VideoShow");

        if (SingletonComponent<ADMgr>.Instance != null)
            SingletonComponent<ADMgr>.Instance.TriggerADShow(SDKType, "ADVIDEO_SHOW");
    }
    public void OppoAdBannerOnClicked(string posId)
    {

        if (m_IsDebug)
            UnityEngine.Debug.Log("from android/ios, OppoAd Reward VideoClicked");

    }
    public void OppoAdBannerOnClosed()
    {

        if (m_IsDebug)
            UnityEngine.Debug.Log("from android/ios, OppoAd ADVideoClose");
        if (SingletonComponent<ADMgr>.Instance != null)
            SingletonComponent<ADMgr>.Instance.TriggerADClose(SDKType, "ADVIDEO_CLOSE");

        // This class never sets m_IsCompleted itself, so this reward branch runs only if something
        // else has set it.
        if (m_IsCompleted == true)
        {
            SingletonComponent<ADMgrListener>.Instance.RequestReward(SDKType);
            m_IsCompleted = false;

        }
    }

    public void OppoAdBannerOnRead(string posId)
    {

        UnityEngine.Debug.Log("from android/ios, Oppo OppoAdBnnaerAdReady");

    }

    public void OppoAdBannerOnFailed(string code_message)
    {
        UnityEngine.Debug.Log("Banner播放失败");

        if (SingletonComponent<ADMgr>.Instance != null)
        {
            if (m_WhenLoadFailIsReload)
            {
                // Only a fixed label reaches ADMgr, not code_message itself. Nothing is reported
                // unless m_WhenLoadFailIsReload is set.
                SingletonComponent<ADMgr>.Instance.TriggerADLoadFail(SDKType, "ADVideoLoadFail");
            }
        }
    }



}
