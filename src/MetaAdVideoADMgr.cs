/*
 * Adapts a native Android rewarded-video bridge to the CADManager interface, so callers load,
 * check and show this ad kind like any other SDK. InitSDK must run first, because it fills
 * _plugin, and while that handle is null every later call does nothing and returns false. ADShow
 * plays only an ad that HasCached reports ready; otherwise it starts a load for the caller to
 * retry. The public callbacks take events from the native side and forward them to ADMgr. They use
 * m_IsCompleted to request a reward when completion comes before close.
 */
using System;
using UnityEngine;

internal class MetaAdVideoADMgr : CADManager<MetaAdVideoADMgr>
{
    /// <summary>
    /// Read only when InitSDK calls bind, so SetAPPKEY has to run before InitSDK to take effect.
    /// </summary>
    private string AppKey = "YOUR_APP_KEY";

    /// <summary>
    /// Read on every ADLoad, so SetPOSID may change it at any time before the next load.
    /// </summary>
    private string PosID = "";

    private string _userId = "user123";

    private AndroidJavaClass _plugin;


    public override void SetAPPKEY(string appKey)
    {
        AppKey = appKey;
    }


    public override void SetPOSID(string _posId)
    {
        PosID = _posId;

    }

    public override EADStyle ADStyle => EADStyle.RewardVideo;


    public override EADSDKType SDKType => EADSDKType.MetaAdVideo;

    /// <summary>
    /// Gives the GameObject a fixed name after base setup, so anything that looks it up by name has
    /// a stable target.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // 设置GameObject的名字
        gameObject.name = "MetaAdVideoADMgr";
    }

    public override void InitSDK()
    {
        try
        {
            {
                // Init start
                m_IsDebug = UnityEngine.Debug.isDebugBuild;
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                _plugin = new AndroidJavaClass("com.dordabex.metaad.MetaAdBridge");
                if (_plugin != null)
                {
                    // Both flags take the same isDebugBuild value, so release builds turn them off
                    // together.
                    _plugin.CallStatic("enableDebug", m_IsDebug, m_IsDebug);
                    _plugin.CallStatic("bind", currentActivity, AppKey);
                }
                else
                {
                    UnityEngine.Debug.LogError("Can't find MetaAdBridge");
                }
            }

        }
        catch (Exception e)
        {
            // Failures only log. If one occurs before _plugin is assigned, the manager stays
            // inert.
            UnityEngine.Debug.LogError("MetaAdVideoADMgr init error: " + e.Message);
        }

    }

    public override void ADLoad(string userId)
    {
        UnityEngine.Debug.Log("MetaAdVideoADMgr loadAd");

        if (_plugin != null)
        {
            try
            {
                _plugin.CallStatic("adLoadVideoAd", PosID);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("MetaAdVideoADMgr ADLoad Error: " + e.Message);
            }
        }
    }

    public override bool ADShow()
    {
        UnityEngine.Debug.Log(gameObject.name + " showAd");

        base.ADShow();

        if (_plugin != null)
        {
            try
            {
                // Example: with an ad cached, the show call is made and true is returned. With
                // none cached, a load is requested and the fall-through below returns false.
                if (HasCached())
                {
                    _plugin.CallStatic("adShowVideoAd");
                    return true;
                }
                else
                {
                    ADLoad(_userId);
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("MetaAdVideoADMgr ADShow Error:" + e.Message);
                return false;
            }

            return false;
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
                // A Java exception is treated as not cached, which sends ADShow down its load
                // branch.
                result = _plugin.CallStatic<bool>("hasVideoAdCachedFinished");
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("MetaAdVideoADMgr HasCached Error:" + e.Message);
                result = false;
            }
        }
        else
        {
            return false;
        }

        return result;
    }

    public void MetaAdInitResult(string error)
    {
        if (m_IsDebug)
            UnityEngine.Debug.LogError(error);
    }
    public void MetaAdVideoAdLoaded(string msg)
    {
        if (m_IsDebug)
            UnityEngine.Debug.Log("from android/ios, MetaAd Reward LoadOk Msg:" + msg);
    }
    public void MetaAdVideoAdShow(string msg)
    {
        if (m_IsDebug)
            UnityEngine.Debug.Log("from android/ios, MetaAd Reward VideoShow");

        if (SingletonComponent<ADMgr>.Instance != null)
            SingletonComponent<ADMgr>.Instance.TriggerADShow(SDKType, "ADVIDEO_SHOW");
    }
    public void MetaAdVideoAdClick(string posId)
    {
        if (m_IsDebug)
            UnityEngine.Debug.Log("from android/ios, MetaAd Reward VideoClicked");
    }
    public void MetaAdVideoAdClosed()
    {
        if (m_IsDebug)
            UnityEngine.Debug.Log("from android/ios, MetaAd ADVideoClose");

        if (SingletonComponent<ADMgr>.Instance != null)
            SingletonComponent<ADMgr>.Instance.TriggerADClose(SDKType, "ADVIDEO_CLOSE");

        // Example: complete then close gives one RequestReward and clears the flag. A close with
        // no completion before it gives none.
        if (m_IsCompleted == true)
        {
            SingletonComponent<ADMgrListener>.Instance.RequestReward(SDKType);
            m_IsCompleted = false;

        }
    }
    public void MetaAdVideoAdComplete(string posId)
    {
        if (m_IsDebug)
            UnityEngine.Debug.Log("from android/ios, MetaAd Reward VideoComplete");

        if (SingletonComponent<ADMgr>.Instance != null)
            SingletonComponent<ADMgr>.Instance.TriggerADComplete(SDKType, "ADVideoComplete");

        m_IsCompleted = true;


    }
    public void MetaAdVideoAdSkiped(string posId)
    {
        if (SingletonComponent<ADMgr>.Instance != null)
            SingletonComponent<ADMgr>.Instance.TriggerADSkiped(SDKType, "ADVideoSkip");
    }
    public void MetaAdVideoAdFailed(string code_message)
    {
        // A failure reaches ADMgr only when an ADMgr instance exists and m_WhenLoadFailIsReload is
        // set. The native message is forwarded unchanged.
        if (SingletonComponent<ADMgr>.Instance != null)
        {
            if (m_WhenLoadFailIsReload)
            {
                SingletonComponent<ADMgr>.Instance.TriggerADLoadFail(SDKType, code_message);
            }
        }


    }


}
