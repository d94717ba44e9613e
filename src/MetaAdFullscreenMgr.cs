/*
 * Drives a full-screen video ad through an Android Java bridge class and reports its lifecycle to
 * ADMgr. InitSDK binds the bridge to the current activity with the app key. ADShow shows a cached
 * ad or requests a load and returns false. Callbacks forward show, skip, complete, close and
 * failure events. The complete callback sets a flag that the next close turns into one reward
 * request, so a reward needs a completion followed by a close.
 */
using System;
using UnityEngine;

class MetaAdFullscreenMgr : CADManager<MetaAdFullscreenMgr>
{
    /// <summary>
    /// Used as is if SetAPPKEY is not called before InitSDK.
    /// </summary>
    private string AppKey = "YOUR_APP_KEY";
    private string PosID = "";
    /// <summary>
    /// Fixed id that ADShow passes to ADLoad; ADLoad ignores it.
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
    public override EADStyle ADStyle { get { return EADStyle.FullScreenVideo; } }
    public override EADSDKType SDKType { get { return EADSDKType.MetaAdFull; } }
    protected override void Awake()
    {
        base.Awake();
        gameObject.name = "MetaAdFullscreenMgr";
    }
    public override void InitSDK()
    {
        try
        {
            m_IsDebug = Debug.isDebugBuild;
            // These handles are not in using statements, so they are not disposed when InitSDK
            // returns.
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            _plugin = new AndroidJavaClass("com.dordabex.metaad.MetaAdBridge");
            if (_plugin != null)
            {
                // Called in every build; in release builds it passes false.
                _plugin.CallStatic("enableDebug", m_IsDebug, m_IsDebug);
                _plugin.CallStatic("bind", activity, AppKey);
                Debug.Log("MetaAdVideoADMgr Init");
            }
            else
            {
                Debug.LogError("Can't find MetaAdBridge");
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("MetaAdVideoADMgr init error: " + ex.Message);
        }
    }
    public override void ADLoad(string userId)
    {
        Debug.Log("MetaAdVideoADMgr loadAd");
        if (_plugin != null)
        {
            try
            {
                // Sends only PosID.
                _plugin.CallStatic("adLoadFullAd", PosID);
            }
            catch (Exception ex)
            {
                Debug.Log("MetaAdVideoADMgr ADLoad Error: " + ex.Message);
            }
        }
    }
    public override bool ADShow()
    {
        Debug.Log(gameObject.name + " loadAd");
        base.ADShow();
        if (_plugin != null)
        {
            try
            {
                // No cached ad means a load request and a false result. Example: calling right
                // after init returns false; a later call after loading finishes shows the ad.
                if (HasCached())
                {
                    _plugin.CallStatic("adShowFullAd");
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
                Debug.LogError("MetaAdVideoADMgr ADShow Error:" + ex.Message);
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
                return _plugin.CallStatic<bool>("hasFullAdCachedFinished");
            }
            catch (Exception ex)
            {
                Debug.LogError("MetaAdVideoADMgr HasCached Error:" + ex.Message);
                return false;
            }
        }
        return false;
    }

    public void MetaFullAdInitResult(string error)
    {
        // Logs the text only in debug builds, at error level whatever its content.
        if (m_IsDebug) Debug.LogError(error);
    }

    public void MetaAdFullAdLoaded(string msg)
    {
        // A successful load is only logged; ADMgr gets no load event from this manager.
        if (m_IsDebug) Debug.Log("from android/ios, MetaAd Reward LoadOk Msg:" + msg);
    }

    public void MetaAdFullAdShow(string msg)
    {
        if (m_IsDebug) Debug.Log("from android/ios, MetaAd Reward VideoShow");
        if (ADMgr.Instance != null)
            ADMgr.Instance.TriggerADShow(SDKType, "ADVIDEO_SHOW");
    }
    public void MetaAdFullAdClick(string posId)
    {
        // Clicks are logged only, not forwarded.
        if (m_IsDebug) Debug.Log("from android/ios, MetaAd Reward VideoClicked");
    }
    public void MetaAdFullAdClosed()
    {
        if (m_IsDebug) Debug.Log("from android/ios, MetaAd FullAdClosed");
        if (ADMgr.Instance != null)
            ADMgr.Instance.TriggerADClose(SDKType, "ADVIDEO_CLOSE");
        // The flag is set by MetaAdVideoAdComplete. Close followed by completion requests no
        // reward; completion followed by close requests one.
        if (m_IsCompleted)
        {
            ADMgrListener.Instance.RequestReward(SDKType);
            // Reset so a second close does not repeat the reward.
            m_IsCompleted = false;
        }
    }
    public void MetaAdVideoAdComplete(string posId)
    {
        if (m_IsDebug) Debug.Log("from android/ios, MetaAd Reward VideoComplete");
        if (ADMgr.Instance != null)
            ADMgr.Instance.TriggerADComplete(SDKType, "ADVideoComplete");
        // Set after ADMgr is notified, so the reward itself waits for the next close.
        m_IsCompleted = true;
    }
    public void MetaAdFullAdSkip()
    {
        if (ADMgr.Instance != null)
            ADMgr.Instance.TriggerADSkiped(SDKType, "ADVIDEO_SKIP");
    }
    public void MetaAdFullAdFailed(string code_message)
    {
        // Reported as a load failure only when reload-on-fail is enabled; otherwise the failure is
        // dropped.
        if (ADMgr.Instance != null && m_WhenLoadFailIsReload)
        {
            ADMgr.Instance.TriggerADLoadFail(SDKType, code_message);
        }
    }
}
