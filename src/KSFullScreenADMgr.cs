/*
 * Connects a full-screen video ad slot to an Android Java bridge class and relays the bridge's
 * events to ADMgr. InitSDK finds the current Unity activity, creates the bridge class handle,
 * turns on its debug output in debug builds and binds it with the app key. ADShow and the cache
 * checks go through that handle and return false while it is null. The public On... handlers are
 * the way back: each forwards one event to ADMgr.Instance, tagged with this manager's SDK type.
 */
using System;
using UnityEngine;

public class KSFullScreenADMgr : CADManager<KSFullScreenADMgr>
{
    /// <summary>
    /// Only InitSDK's bind call reads AppKey, so setting it after init has no effect here.
    /// </summary>
    private string AppKey = "";
    /// <summary>
    /// ADShow reads PosID on every call, so SetPOSID can change the slot between shows.
    /// </summary>
    private string PosID = "";

    /// <summary>
    /// Handle for calling static methods on the bridge class. It stays null until InitSDK finds an
    /// activity, and the other bridge calls test that.
    /// </summary>
    private AndroidJavaClass _plugin;
    protected override void Awake()
    {
        base.Awake();
        // Gives the object a fixed name, which the log lines below also use as a prefix.
        gameObject.name = "KSFullScreenADMgr";
    }
    public override void SetAPPKEY(string _appKey)
    {
        AppKey = _appKey;
    }
    public override void SetPOSID(string _posId)
    {
        PosID = _posId;
    }
    public override EADStyle ADStyle { get { return EADStyle.FullScreenVideo; } }
    public override EADSDKType SDKType { get { return EADSDKType.KSFullScreen; } }
    /// <summary>
    /// Call SetAPPKEY first, because bind sends AppKey as it is at this moment. With no current
    /// activity nothing is bound and _plugin stays null, so every later call returns false.
    /// </summary>
    public override void InitSDK()
    {
        // Debug mode follows the build type. It switches on both the bridge's debug output and the
        // extra log lines in the load handlers.
        m_IsDebug = Debug.isDebugBuild;
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            // With no activity the block is skipped and the method ends without touching _plugin.
            if (activity != null)
            {
                try
                {
                    _plugin = new AndroidJavaClass("com.dordabex.kssdk.KSADBridge");
                    if (_plugin != null)
                    {
                        // enableDebug is called only in debug builds, so release builds keep the
                        // bridge's own default.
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
    /// Adds nothing to the base behaviour; no load request reaches the bridge from this method.
    /// </summary>
    public override void ADLoad(string userId)
    {
        base.ADLoad(userId);
    }
    public override bool ADShow()
    {
        // base.ADShow runs first, whether or not the bridge is available.
        base.ADShow();
        if (_plugin != null)
        {
            try
            {
                _plugin.CallStatic("LoadFullScreen", PosID);
                // true means only that the static call returned without a Java exception, not that
                // an ad appeared.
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
        // HasCached and HasCachedAll always give the same answer.
        return HasCachedAll();
    }
    public override bool HasCachedAll()
    {
        if (_plugin != null)
        {
            try
            {
                // All three KS managers call this same argument-less static method on the same
                // bridge class, so the answer does not depend on the ad type.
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
        // Each handler drops its event when ADMgr.Instance is null, so events arriving before
        // ADMgr exists are lost.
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
            // code_message goes to ADMgr unchanged.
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
            // Close is the only event here with a non-empty tag; the other handlers send an empty
            // string.
            ADMgr.Instance.TriggerADClose(this.SDKType, "ADVIDEO_CLOSE");
        }
    }
}
