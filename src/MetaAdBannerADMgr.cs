/*
 * Drives a banner ad through an Android Java bridge class and relays show, close and failure
 * events to ADMgr. InitSDK binds the bridge to the current activity with the app key. ADShow shows
 * a cached banner or asks for a load and returns false. A per-instance count of closes ends
 * showing after five. The close handler also turns a pending completion flag into one reward
 * request.
 */
using System;
using UnityEngine;

class MetaAdBannerADMgr : CADManager<MetaAdBannerADMgr>
{
    /// <summary>
    /// Sent unchanged if SetAPPKEY is not called before InitSDK.
    /// </summary>
    private string AppKey = "YOUR_APP_KEY";
    private string PosID = "";
    /// <summary>
    /// Fixed id passed to ADLoad from ADShow; ADLoad does not use it.
    /// </summary>
    private string _userId = "user123";
    /// <summary>
    /// Incremented only by MetaAdBannerAdClosed and never reset here, so it counts closes for the
    /// object's whole lifetime.
    /// </summary>
    private int closeCount = 0;

    private AndroidJavaClass _plugin;
    public override void SetAPPKEY(string _appKey)
    {
        AppKey = _appKey;
    }
    public override void SetPOSID(string _posId)
    {
        PosID = _posId;
    }
    public override EADStyle ADStyle { get { return EADStyle.Banner; } }
    public override EADSDKType SDKType { get { return EADSDKType.MetaAdBanner; } }
    protected override void Awake()
    {
        base.Awake();
        gameObject.name = "MetaAdBannerADMgr";
    }
    public override void InitSDK()
    {
        try
        {
            m_IsDebug = Debug.isDebugBuild;
            using AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            using AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            _plugin = new AndroidJavaClass("com.dordabex.metaad.MetaAdBridge");
            if (_plugin != null)
            {
                // Runs in every build, with false outside debug builds.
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
            Debug.LogError("MetaAdBannerADMgr init error: " + ex.Message);
        }
    }
    public override void ADLoad(string userId)
    {
        Debug.Log("MetaAdBannerADMgr loadAd");
        if (_plugin != null)
        {
            try
            {
                // Only PosID reaches the bridge.
                _plugin.CallStatic("adLoadBannerAd", PosID);
            }
            catch (Exception ex)
            {
                Debug.Log("MetaAdBannerADMgr ADLoad Error: " + ex.Message);
            }
        }
    }
    public override bool ADShow()
    {
        // After the fifth close, ADShow returns false without logging, loading or calling the base
        // method. Example: closeCount 4 still shows; 5 blocks.
        if (closeCount >= 5)
        {
            return false;
        }
        Debug.Log(gameObject.name + " Meta BannerAd show");
        base.ADShow();
        if (_plugin != null)
        {
            try
            {
                // With nothing cached, a load is requested and false is returned, so the caller
                // must try again later.
                if (HasCached())
                {
                    _plugin.CallStatic("adShowBannerAd");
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
                Debug.LogError("MetaAdBannerADMgr ADShow Error:" + ex.Message);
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
                return _plugin.CallStatic<bool>("hasBannerAdCachedFinished");
            }
            catch (Exception ex)
            {
                Debug.LogError("MetaAdBannerADMgr HasCached Error:" + ex.Message);
                return false;
            }
        }
        return false;
    }

    public void MetaAdBannerAdShow(string msg)
    {
        if (m_IsDebug) Debug.Log("from android/ios, MetaAd Banner VideoShow");
        if (ADMgr.Instance != null)
            ADMgr.Instance.TriggerADShow(SDKType, "ADVIDEO_SHOW");
    }
    public void MetaAdBannerAdClick(string posId)
    {
        // Only logged; no click event reaches ADMgr.
        if (m_IsDebug) Debug.Log("from android/ios, MetaAd Banner Clicked");
    }
    public void MetaAdBannerAdClosed()
    {
        if (m_IsDebug) Debug.Log("from android/ios, MetaAd BannerAdClosed");
        // Close is reported before the reward check.
        if (ADMgr.Instance != null)
            ADMgr.Instance.TriggerADClose(SDKType, "ADVIDEO_CLOSE");
        if (m_IsCompleted)
        {
            ADMgrListener.Instance.RequestReward(SDKType);
            // Cleared so a later close cannot request the reward twice.
            m_IsCompleted = false;
        }
        // Counted after reporting, so the fifth close is still forwarded and blocks only later
        // ADShow calls.
        closeCount++;
    }
    public void MetaAdBannerAdShowFail(string code_message)
    {
        // Forwarded as a load failure only when reload-on-fail is set; otherwise ignored.
        if (ADMgr.Instance != null && m_WhenLoadFailIsReload)
        {
            ADMgr.Instance.TriggerADLoadFail(SDKType, code_message);
        }
    }
}
