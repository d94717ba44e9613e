/*
 * Connects a rewarded video ad slot to the shared Android Java bridge class and forwards its
 * callbacks to ADMgr. InitSDK gets the current Unity activity, creates the bridge handle, enables
 * debug output in debug builds and binds with the app key. ADShow and the cache checks use that
 * handle and give false while it is null. The public On... handlers bring events back, each
 * relaying one to ADMgr.Instance with this manager's SDK type.
 */
using System;
using UnityEngine;

public class KSRewardADMgr : CADManager<KSRewardADMgr>
{
    /// <summary>
    /// Only bind in InitSDK reads AppKey, so it must be set before that call.
    /// </summary>
    private string AppKey = "";
    /// <summary>
    /// Read by ADShow on every call.
    /// </summary>
    private string PosID = "";

    /// <summary>
    /// Null until InitSDK finds an activity; ADShow and HasCachedAll both check it first.
    /// </summary>
    private AndroidJavaClass _plugin;
    protected override void Awake()
    {
        base.Awake();
        // Fixed object name, also the prefix of the log lines below.
        gameObject.name = "KSRewardADMgr";
    }
    public override void SetAPPKEY(string _appKey)
    {
        AppKey = _appKey;
    }
    public override void SetPOSID(string _posId)
    {
        PosID = _posId;
    }
    public override EADStyle ADStyle { get { return EADStyle.RewardVideo; } }
    public override EADSDKType SDKType { get { return EADSDKType.KSReward; } }
    /// <summary>
    /// Call SetAPPKEY first, because bind sends AppKey as it is now. With no current activity
    /// nothing is bound, _plugin stays null, and every later call returns false.
    /// </summary>
    public override void InitSDK()
    {
        // A debug build turns on the bridge's debug output and the extra log lines in the load
        // handlers.
        m_IsDebug = Debug.isDebugBuild;
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            // No activity means the block is skipped and the bridge handle stays unset.
            if (activity != null)
            {
                try
                {
                    _plugin = new AndroidJavaClass("com.dordabex.kssdk.KSADBridge");
                    if (_plugin != null)
                    {
                       if(m_IsDebug)
                            _plugin.CallStatic("enableDebug", m_IsDebug, m_IsDebug);
                        // If bind throws, _plugin is already assigned, so later calls still reach
                        // the bridge.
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
    /// Adds nothing to the base behaviour; no bridge call is made here.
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
                // Sends the slot id. Returning true only means no Java exception was raised.
                _plugin.CallStatic("LoadRewardAd",PosID);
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
        // Delegates, so both cache checks always agree.
        return HasCachedAll();
    }
    public override bool HasCachedAll()
    {
        if (_plugin != null)
        {
            try
            {
                // Same static call and bridge class as the other KS managers, with no argument, so
                // the answer is shared across them.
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
        // Handlers skip ADMgr when its instance is null, so those events are dropped.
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
            // The failure text reaches ADMgr unchanged.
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
            // Close sends ADVIDEO_CLOSE, while the other handlers send an empty string.
            ADMgr.Instance.TriggerADClose(this.SDKType, "ADVIDEO_CLOSE");
        }
    }
}
