/*
 * Drives an interstitial ad through an Android Java bridge class and relays some of its events to
 * ADMgr. InitSDK binds the bridge to the current activity with the app key. ADShow then either
 * shows a cached ad or, when none is cached, asks for a load and returns false, so a caller should
 * retry later. Callbacks report show, close and show failure; on close, a completion flag set
 * elsewhere triggers one reward request and is then cleared.
 */
using System;
using UnityEngine;

class MetaAdInterstitialADMgr : CADManager<MetaAdInterstitialADMgr>
{
    /// <summary>
    /// Bound as is if SetAPPKEY is not called before InitSDK.
    /// </summary>
    private string AppKey = "YOUR_APP_KEY";
    private string PosID = "";
    /// <summary>
    /// Fixed id that ADShow passes to ADLoad; ADLoad does not read its argument.
    /// </summary>
    private string _userId = "user123";

    private AndroidJavaClass _plugin;
    public override void SetAPPKEY(string _appKey)
    {
        AppKey = _appKey;
    }
    public override void SetPOSID(string _posId)
    {
        PosID = _posId;
    }
    public override EADStyle ADStyle { get { return EADStyle.Interstitial; } }
    public override EADSDKType SDKType { get { return EADSDKType.MetaAdInter; } }
    protected override void Awake()
    {
        base.Awake();
        gameObject.name = "MetaAdInterstitialADMgr";
    }
    public override void InitSDK()
    {
        try
        {
            // The using declarations release both Java handles when the try block ends, after bind
            // has run.
            m_IsDebug = Debug.isDebugBuild;
            using AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            using AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            _plugin = new AndroidJavaClass("com.dordabex.metaad.MetaAdBridge");
            if (_plugin != null)
            {
                // Called in every build; in a release build it receives false.
                _plugin.CallStatic("enableDebug", m_IsDebug, m_IsDebug);
                _plugin.CallStatic("bind", activity, AppKey);
            }
            else
            {
                Debug.LogError("Can't find MetaAdBridge");
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("MetaAdInterADMgr init error: " + ex.Message);
        }
    }
    public override void ADLoad(string userId)
    {
        Debug.Log("MetaAdInterADMgr loadAd");
        if (_plugin != null)
        {
            try
            {
                // Only PosID reaches the bridge; the userId argument is ignored.
                _plugin.CallStatic("adLoadInterAd", PosID);
            }
            catch (Exception ex)
            {
                Debug.Log("MetaAdInterADMgr ADLoad Error: " + ex.Message);
            }
        }
    }
    public override bool ADShow()
    {
        Debug.Log(gameObject.name + " showAd");
        base.ADShow();
        if (_plugin != null)
        {
            try
            {
                // With no cached ad, a load is requested and false is returned. Example: the first
                // call after init returns false, and a call after loading finishes shows the ad.
                if (HasCached())
                {
                    _plugin.CallStatic("adShowInterAd");
                    return true;
                }
                else
                {
                    ADLoad(_userId);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("MetaAdInterADMgr ADShow Error:" + ex.Message);
                return false;
            }
        }
        return false;
    }

    public override bool HasCached()
    {
        if (_plugin != null)
        {
            try
            {
                return _plugin.CallStatic<bool>("hasInterAdCachedFinished");
            }
            catch (Exception ex)
            {
                Debug.LogError("MetaAdInterADMgr HasCached Error:" + ex.Message);
                return false;
            }
        }
        return false;
    }

    public void MetaAdInterAdShow(string msg)
    {
        if (m_IsDebug) Debug.Log("from android/ios, MetaAd inter VideoShow");
        // Show is forwarded with the tag ADVIDEO_SHOW.
        if (ADMgr.Instance != null)
            ADMgr.Instance.TriggerADShow(SDKType, "ADVIDEO_SHOW");
    }
    public void MetaAdInterAdClick(string posId)
    {
        // Click is only logged; ADMgr is not told.
        if (m_IsDebug) Debug.Log("from android/ios, MetaAd Inter Clicked");
    }
    public void MetaAdInterAdClosed()
    {
        if (m_IsDebug) Debug.Log("from android/ios, MetaAd InterAdClosed");
        // Close is reported before any reward is requested.
        if (ADMgr.Instance != null)
            ADMgr.Instance.TriggerADClose(SDKType, "ADVIDEO_CLOSE");
        if (m_IsCompleted)
        {
            ADMgrListener.Instance.RequestReward(SDKType);
            // Clearing the flag stops a second close from requesting the same reward again.
            m_IsCompleted = false;
        }
    }
    public void MetaAdInterAdShowFail(string code_message)
    {
        // A show failure is reported to ADMgr as a load failure, and only when reload-on-fail is
        // enabled; otherwise it is dropped.
        if (ADMgr.Instance != null && m_WhenLoadFailIsReload)
        {
            ADMgr.Instance.TriggerADLoadFail(SDKType, code_message);
        }
    }
}
