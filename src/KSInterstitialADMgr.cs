/*
 * Connects an interstitial ad slot to the same Android Java bridge class the other KS managers
 * use, and passes its events to ADMgr. InitSDK looks up the current Unity activity, builds the
 * bridge handle, enables debug output in debug builds and binds with the app key. ADShow and the
 * cache checks use that handle and return false while it is null. The public On... handlers carry
 * events back, each forwarding one to ADMgr.Instance under this manager's SDK type.
 */
using System;
using UnityEngine;

public class KSInterstitialADMgr : CADManager<KSInterstitialADMgr>
{
    /// <summary>
    /// bind reads AppKey once during InitSDK; later changes are not sent.
    /// </summary>
    private string AppKey = "";
    /// <summary>
    /// PosID is read each time ADShow runs, so SetPOSID can change the slot between shows.
    /// </summary>
    private string PosID = "";

    /// <summary>
    /// Stays null until InitSDK reaches an activity; ADShow and HasCachedAll test it before every
    /// call.
    /// </summary>
    private AndroidJavaClass _plugin;
    protected override void Awake()
    {
        base.Awake();
        // Fixed object name, also used as the prefix of this class's log lines.
        gameObject.name = "KSInterstitialADMgr";
    }

    public override void SetAPPKEY(string _appKey)
    {
        AppKey = _appKey;
    }
    public override void SetPOSID(string _posId)
    {
        PosID = _posId;
    }
    public override EADStyle ADStyle { get { return EADStyle.Interstitial; } }
    public override EADSDKType SDKType { get { return EADSDKType.KSInterstitial; } }
    /// <summary>
    /// Call SetAPPKEY first, because bind sends AppKey as it is now. With no current activity,
    /// _plugin stays null and every later call returns false.
    /// </summary>
    public override void InitSDK()
    {
        // A development build enables both the bridge's debug output and the handlers' extra
        // logging.
        m_IsDebug = Debug.isDebugBuild;
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            // If no activity is found, the if block is skipped and nothing is bound.
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            if (activity != null)
            {
                try
                {
                    _plugin = new AndroidJavaClass("com.dordabex.kssdk.KSADBridge");
                    if (_plugin != null)
                    {
                        if(m_IsDebug)
                            _plugin.CallStatic("enableDebug", m_IsDebug, m_IsDebug);
                        // If bind throws, _plugin is already set, so later calls still go to the
                        // bridge.
                        _plugin.CallStatic("bind", activity, AppKey);
                    }
                    else
                    {
                        Debug.LogError("[KSADMgr] init sdk fail.");
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogWarning("[KSADMgr] init sdk fail: " + ex.Message);
                }

                return;
            }
        }
    }

    /// <summary>
    /// Only the base behaviour runs; this method sends no load request to the bridge.
    /// </summary>
    public override void ADLoad(string userId)
    {
        base.ADLoad(userId);
    }
    public override bool ADShow()
    {
        base.ADShow();
        if (_plugin != null)
        {
            try
            {
                // The call sends the slot id. true means only that no Java exception was thrown,
                // not that an ad was displayed.
                _plugin.CallStatic("LoadInterAd",PosID);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log(gameObject.name + "ADLoad Error: " + ex.Message);
                return false;
            }
        }
        return false;
    }
    public override bool HasCached()
    {
        // Same result as HasCachedAll.
        return HasCachedAll();
    }
    public override bool HasCachedAll()
    {
        if (_plugin != null)
        {
            try
            {
                // The same static query the other KS managers use. It takes no argument, so it
                // cannot tell interstitial from other ad types.
                return _plugin.CallStatic<bool>("hasCachedFinished");
            }
            catch (Exception e)
            {
                Debug.LogError(gameObject.name + "[HasCachedAll] error: " + e.Message);
                return false;
            }

        }
        return false;
    }

    public void OnADLoadOk()
    {
        // Each handler does nothing when ADMgr.Instance is null.
        if (ADMgr.Instance != null)
        {
            ADMgr.Instance.TriggerADLoadOk(this.SDKType, "");
        }
        if (m_IsDebug) Debug.Log(gameObject.name + "OnADLoadOk");
    }
    public void OnADLoadFail(string code_message)
    {
        if (ADMgr.Instance != null)
        {
            // The failure text is passed on to ADMgr as received.
            ADMgr.Instance.TriggerADLoadFail(this.SDKType, code_message);
        }
        if (m_IsDebug) Debug.Log(gameObject.name + "LoadFail:" + code_message);
    }
    public void OnADShow()
    {
        if (ADMgr.Instance != null)
        {
            ADMgr.Instance.TriggerADShow(this.SDKType, "");
        }
    }
    public void OnADClicked()
    {
        if (ADMgr.Instance != null)
        {
            ADMgr.Instance.TriggerADClicked(this.SDKType, "");
        }
    }
    public void OnADSkip()
    {
        if (ADMgr.Instance != null)
        {
            ADMgr.Instance.TriggerADSkiped(this.SDKType, "");
        }
    }
    public void OnADComplete()
    {
        if (ADMgr.Instance != null)
        {
            ADMgr.Instance.TriggerADComplete(this.SDKType, "");
        }
    }
    // ad close
    public void OnADClose()
    {
        if (ADMgr.Instance != null)
        {
            // Unlike the other handlers, which send an empty string, close sends the tag
            // ADVIDEO_CLOSE.
            ADMgr.Instance.TriggerADClose(this.SDKType, "ADVIDEO_CLOSE");
        }
    }
}
