/*
 * Runs a native Android rewarded video through the shared static Java bridge class, binding it
 * with this manager's app id in InitSDK. While _plugin is null, every load is skipped and every
 * show or cache check returns false, with a log line marking each case. ADShow plays only a cached
 * video; otherwise it requests a load and returns false. The reward depends on callback order:
 * OppoAdRewardCompleted sets m_IsCompleted, then OppoAdRewardOnClosed reports the close to ADMgr,
 * requests the reward once and clears the flag. Unlike MetaAdVideoADMgr, several callbacks here
 * log whether or not the build is a debug build.
 */
using System;
using UnityEngine;

internal class OppoADUnionRewardADMgr : CADManager<OppoADUnionRewardADMgr>
{
    private string APPID = "YOUR_APP_ID";

    /// <summary>
    /// Placement id read by every LoadRewardVideo call; SetPOSID changes it from the next load on.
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

    public override EADStyle ADStyle => EADStyle.RewardVideo;


    public override EADSDKType SDKType => EADSDKType.OppoAdVideo;

    protected override void Awake()
    {
        base.Awake();
        // 设置GameObject的名字
        gameObject.name = "OppoADUnionRewardADMgr";
    }

    public override void InitSDK()
    {
        UnityEngine.Debug.Log("csh");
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
                    // APPID is read only here, so SetAPPKEY must run before InitSDK.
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
            // If the exception comes before _plugin is assigned, the manager stays inert. If it
            // comes from bind, _plugin is already set and later calls still reach the bridge.
            UnityEngine.Debug.LogError("OppoADUnionRewardADMgr init error: " + e.Message);
        }

    }
    public override void ADLoad(string userId)
    {
        UnityEngine.Debug.Log("OppoADUnionRewardADMgr loadAd");
        UnityEngine.Debug.Log("_plugin:" + (_plugin == null));
        if (_plugin != null)
        {
            UnityEngine.Debug.Log("_plugin != null:");
            try
            {
                UnityEngine.Debug.Log("adLoadVideoAd: " + VIDEO_POSID);
                // The call returns nothing; whether a video is ready is learned later through
                // HasCached.
                _plugin.CallStatic("LoadRewardVideo", VIDEO_POSID);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("OppoADUnionRewardADMgr ADLoad Error: " + e.Message);
            }
        }
        else
        {
            UnityEngine.Debug.Log("_plugin == null:");
        }
    }
    public override bool ADShow()
    {
        UnityEngine.Debug.Log(gameObject.name + " ADShow");

        base.ADShow();

        if (_plugin != null)
        {
            UnityEngine.Debug.Log("_plugin != null:");
            try
            {

                // Example: with a video cached, ShowReward is called and true is returned. With
                // none cached, LoadRewardVideo is sent with VIDEO_POSID and false is returned, so
                // the caller must show again later.
                if (HasCached())
                {
                    UnityEngine.Debug.Log("ShowReward:");
                    _plugin.CallStatic("ShowReward");
                    return true;
                }
                else
                {
                    UnityEngine.Debug.Log(" ADLoad(_userId)");
                    this.ADLoad(this._userId);
                    return false;
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("OppoADUnionRewardADMgr ADShow Error:" + e.Message);
                return false;
            }
        }
        else
        {
            UnityEngine.Debug.Log("_plugin == null:");
            return false;
        }


    }
    public override bool HasCached()
    {
        bool result;

        if (_plugin != null)
        {

            UnityEngine.Debug.Log("_plugin != null:");
            try
            {
                // A Java exception is treated as not cached.
                result = _plugin.CallStatic<bool>("hasVideoCache");
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("OppoADUnionRewardADMgr HasCached Error:" + e.Message);
                result = false;
            }
        }
        else
        {
            UnityEngine.Debug.Log("_plugin == null:");
            return false;
        }


        return result;
    }

    /// <summary>
    /// Logs the incoming text as an error in every build.
    /// </summary>
    public void OppoAdInitResult(string error)
    {
        UnityEngine.Debug.LogError(error);
    }
    public void OppoAdVideoAdLoaded(string msg)
    {

        UnityEngine.Debug.Log("from android/ios, VivoAd Reward LoadOk Msg:" + msg);
    }
    public void OppoAdRewardOnShowed(string msg)
    {
        if (m_IsDebug)
            UnityEngine.Debug.Log("from android/ios, VivoAd Reward VideoShow");

        // Forwards the show event only when an ADMgr instance exists. The log above is debug-only,
        // while most other callbacks here log always.
        if (SingletonComponent<ADMgr>.Instance != null)
            SingletonComponent<ADMgr>.Instance.TriggerADShow(SDKType, "ADVIDEO_SHOW");
    }
    public void OppoAdRewardOnClicked(string posId)
    {

        UnityEngine.Debug.Log("from android/ios, VivoAd Reward VideoClicked");

    }
    public void OppoAdRewardOnClosed()
    {

        UnityEngine.Debug.Log("from android/ios, VivoAd ADVideoClose");
        if (SingletonComponent<ADMgr>.Instance != null)
            SingletonComponent<ADMgr>.Instance.TriggerADClose(SDKType, "ADVIDEO_CLOSE");

        // Example: complete then close gives one RequestReward and resets the flag. A close
        // without a prior completion gives none, and a second close gives none either.
        if (m_IsCompleted == true)
        {
            SingletonComponent<ADMgrListener>.Instance.RequestReward(SDKType);
            m_IsCompleted = false;

        }
    }
    public void OppoAdRewardCompleted(string posId)
    {

        UnityEngine.Debug.Log("from android/ios, VivoAd Reward VideoComplete");

        if (SingletonComponent<ADMgr>.Instance != null)
            SingletonComponent<ADMgr>.Instance.TriggerADComplete(SDKType, "ADVideoComplete");

        // Records completion only; the reward waits for the close callback.
        m_IsCompleted = true;
        UnityEngine.Debug.Log("m_IsCompleted: " + m_IsCompleted);

    }

    public void OppoAdRewardOnReady(string posId)
    {

        UnityEngine.Debug.Log("from android/ios, Vivo InterstitialAdReady");

    }


    public void OppoAdRewardOnFailed(string code_message)
    {

        if (SingletonComponent<ADMgr>.Instance != null)
        {
            if (m_WhenLoadFailIsReload)
            {
                // Only a fixed label reaches ADMgr, and only when reload on failure is enabled.
                SingletonComponent<ADMgr>.Instance.TriggerADLoadFail(SDKType, "ADVideoLoadFail");
            }
        }
    }


}
