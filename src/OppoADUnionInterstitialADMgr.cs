/*
 * Wraps the shared static Java bridge class for native Android interstitials, binding it with this
 * manager's app id in InitSDK. Until _plugin is assigned, loads are skipped and shows and cache
 * checks return false. ADShow shows a cached interstitial and returns true; otherwise it requests
 * a load and returns false. Unlike the reward and banner managers, the close callback here only
 * logs, so an interstitial close never reaches ADMgr or requests a reward. Only show and
 * load-failure events are forwarded.
 */
using System;
using UnityEngine;

internal class OppoADUnionInterstitialADMgr : CADManager<OppoADUnionInterstitialADMgr>
{
    private string APPID = "YOUR_APP_ID";

    /// <summary>
    /// Placement id passed to LoadInterstitial on each load; set it with SetPOSID before ADLoad.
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

    public override EADStyle ADStyle => EADStyle.Interstitial;


    public override EADSDKType SDKType => EADSDKType.OppoAdInter;

    protected override void Awake()
    {
        base.Awake();
        // 设置GameObject的名字
        gameObject.name = "OppoADUnionInterstitialADMgr";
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
                _plugin = new AndroidJavaClass("com.dordabex.oppoad.OppoUnionADBridge");
                if (_plugin != null)
                {
                    _plugin.CallStatic("enableDebug", m_IsDebug, m_IsDebug);
                    // APPID is read only here, so SetAPPKEY has to come earlier.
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
            // A throw before _plugin is assigned leaves every later method inert.
            UnityEngine.Debug.LogError("OppoADUnionInterstitialADMgr init error: " + e.Message);
        }

    }
    public override void ADLoad(string userId)
    {
        UnityEngine.Debug.Log("OppoADUnionInterstitialADMgr loadAd");
        UnityEngine.Debug.Log("_plugin:" + (_plugin == null));
        if (_plugin != null)
        {
            try
            {
                UnityEngine.Debug.Log("adLoadInterstitialAd: " + POSID);
                // This call returns no load result; readiness is seen later through HasCached.
                _plugin.CallStatic("LoadInterstitial", POSID);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("OppoADUnionInterstitialADMgr ADLoad Error: " + e.Message);
            }
        }
    }
    public override bool ADShow()
    {
        UnityEngine.Debug.Log(gameObject.name + " ADShow");

        base.ADShow();

        if (_plugin != null)
        {
            try
            {
                // The cache is checked twice, once for this log and once for the branch, and each
                // check is a separate Java call.
                UnityEngine.Debug.Log(HasCached() + " HasInterstitialCached()");
                if (HasCached())
                {

                    _plugin.CallStatic("ShowInterstitial");
                    return true;
                }
                else
                {
                    UnityEngine.Debug.Log(" ADLoad(_userId)");
                    // Example: with nothing cached, LoadInterstitial is sent with POSID and false
                    // is returned without a show attempt.
                    this.ADLoad(this._userId);
                    return false;
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("OppoADUnionInterstitialADMgr ADShow Error:" + e.Message);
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
                // A Java exception is reported as false, so ADShow requests a load instead of
                // showing.
                result = _plugin.CallStatic<bool>("hasInterstitialCache");
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("OppoADUnionInterstitialADMgr HasCached Error:" + e.Message);
                result = false;
            }
        }
        else
        {
            return false;
        }

        return result;
    }
    /// <summary>
    /// Logs the raw message as an error, and only in debug builds.
    /// </summary>
    public void OppoAdInterstitialOnClicked(string msg)
    {
        if (m_IsDebug)
            UnityEngine.Debug.LogError(msg);
    }

    public void OppoAdInterstitialOnShowed(string msg)
    {
        if (m_IsDebug)
            UnityEngine.Debug.Log("from android/ios, OppoAd  InterstitialShow");

        // The show event is the only success event this manager forwards to ADMgr.
        if (SingletonComponent<ADMgr>.Instance != null)
            SingletonComponent<ADMgr>.Instance.TriggerADShow(SDKType, "ADInterstitial_SHOW");
    }
    public void OppoAdInterstitialOnClosed()
    {
        if (m_IsDebug)
            UnityEngine.Debug.Log("from android/ios, OppoAd  InterstitialClosed");



    }

    public void OppoAdInterstitialOnReady(string posId)
    {

        UnityEngine.Debug.Log("from android/ios, Vivo InterstitialAdReady");

    }


    public void OppoAdInterstitialOnFailed(string code_message)
    {

        if (SingletonComponent<ADMgr>.Instance != null)
        {
            if (m_WhenLoadFailIsReload)
            {
                // Sends a fixed label, not code_message, and only when reload on failure is
                // enabled and an ADMgr instance exists.
                SingletonComponent<ADMgr>.Instance.TriggerADLoadFail(SDKType, "ADInterstitialLoadFail");
            }
        }
    }


}
