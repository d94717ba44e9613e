/*
 * Controls a native Android full-screen video through the shared static Java bridge class, bound
 * with this manager's app id when InitSDK runs. _plugin stays null until then, and while it is
 * null every load is skipped and every show or cache check returns false. ADShow shows only when
 * the bridge reports a cached ad; otherwise it asks for a load and returns false so the caller can
 * retry later. Native events enter through the public callbacks. The show event goes to ADMgr,
 * OppoAdFullScreenCompleted reports a close and may request a reward, and failures reach ADMgr
 * only when reload on failure is enabled.
 */
using System;
using UnityEngine;

internal class OppoADUnionFullScreenADMgr : CADManager<OppoADUnionFullScreenADMgr>
{
    private string APPID = "YOUR_APP_ID";

    /// <summary>
    /// Placement id read on every LoadFullScreen request, so SetPOSID takes effect from the next
    /// load.
    /// </summary>
    private string VIDEO_POSID = "YOUR_POS_ID";

    private string _userId = "user123";

    private AndroidJavaClass _plugin;


    public override void SetAPPKEY(string appKey)
    {
        APPID = appKey;
    }

    public override void SetPOSID(string posID)
    {
        VIDEO_POSID = posID;
    }

    public override EADStyle ADStyle => EADStyle.FullScreenVideo;


    public override EADSDKType SDKType => EADSDKType.OppoFullscreen;

    protected override void Awake()
    {
        base.Awake();
        // 设置GameObject的名字
        gameObject.name = "OppoADUnionFullScreenADMgr";
    }

    public override void InitSDK()
    {
        try
        {
            {
                // Init start
                m_IsDebug = UnityEngine.Debug.isDebugBuild;
                // If this line or the next throws, _plugin is never assigned and the manager stays
                // inert.
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                _plugin = new AndroidJavaClass("com.dordabex.oppoad.OppoUnionADBridge");
                if (_plugin != null)
                {
                    _plugin.CallStatic("enableDebug", m_IsDebug, m_IsDebug);
                    // APPID is read only here, so SetAPPKEY must come before InitSDK.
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
            UnityEngine.Debug.LogError("OppoADUnionFullScreenADMgr init error: " + e.Message);
        }

    }
    public override void ADLoad(string userId)
    {
        UnityEngine.Debug.Log("OppoADUnionFullScreenADMgr loadAd");
        UnityEngine.Debug.Log("_plugin:" + (_plugin == null));
        if (_plugin != null)
        {
            try
            {
                UnityEngine.Debug.Log("ADLoadFullScreen: " + VIDEO_POSID);
                _plugin.CallStatic("LoadFullScreen", VIDEO_POSID);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("OppoADUnionFullScreenADMgr ADLoad Error: " + e.Message);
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
                // Queries the cache once for logging and again below, so each show makes two
                // bridge calls.
                UnityEngine.Debug.Log(HasCached() + " HasFullScreenCached()");
                if (HasCached())
                {

                    _plugin.CallStatic("ShowFullScreen");
                    return true;
                }
                else
                {
                    UnityEngine.Debug.Log(" ADLoad(_userId)");
                    // Example: with no ad cached, LoadFullScreen is sent with VIDEO_POSID and
                    // false is returned without a show.
                    this.ADLoad(this._userId);
                    return false;
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("OppoADUnionFullScreenADMgr ADShow Error:" + e.Message);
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
                // Exceptions count as no cache, which routes ADShow into a load.
                result = _plugin.CallStatic<bool>("hasFullScreenCache");
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("OppoADUnionFullScreenADMgr HasCached Error:" + e.Message);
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
    /// Only logs the message, as an error, in debug builds. The close report to ADMgr comes from
    /// OppoAdFullScreenCompleted.
    /// </summary>
    public void OppoAdFullScreenOnClosed(string msg)
    {
        if (m_IsDebug)
            UnityEngine.Debug.LogError(msg);
    }

    public void OppoAdFullScreenOnShowed(string msg)
    {
        if (m_IsDebug)
            UnityEngine.Debug.Log("from android/ios, OppoAd  FullScreenShow");

        if (SingletonComponent<ADMgr>.Instance != null)
            SingletonComponent<ADMgr>.Instance.TriggerADShow(SDKType, "ADFullScreen_SHOW");
    }
    public void OppoAdFullScreenOnClicked()
    {
        if (m_IsDebug)
            UnityEngine.Debug.Log("from android/ios, OppoAd  FullScreenClicked");

    }
    public void OppoAdFullScreenCompleted()
    {
        if (m_IsDebug)
            UnityEngine.Debug.Log("from android/ios, OppoAd ADFullScreenClose");
        if (SingletonComponent<ADMgr>.Instance != null)
            SingletonComponent<ADMgr>.Instance.TriggerADClose(SDKType, "ADFullScreen_CLOSE");

        // A reward is requested only if m_IsCompleted is already true, and this class does not set
        // it. The reset stops a second call from rewarding again.
        if (m_IsCompleted == true)
        {
            SingletonComponent<ADMgrListener>.Instance.RequestReward(SDKType);
            m_IsCompleted = false;

        }
    }

    public void OppoAdFullScreenOnReady(string posId)
    {

        UnityEngine.Debug.Log("from android/ios, Oppo FullScreenAdReady");

    }


    public void OppoAdFullScreenOnFailed(string code_message)
    {

        if (SingletonComponent<ADMgr>.Instance != null)
        {
            if (m_WhenLoadFailIsReload)
            {
                // The bridge's code_message is replaced by a fixed label before it reaches ADMgr.
                SingletonComponent<ADMgr>.Instance.TriggerADLoadFail(SDKType, "ADFullScreenLoadFail");
            }
        }
    }


}
