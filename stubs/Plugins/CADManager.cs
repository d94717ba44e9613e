// Stands in for the ad plugin's per-network manager base, CADManager<T>. No network has an ad here:
// nothing is ever cached unless a test calls MarkCachedForTest.
using UnityEngine;

public abstract class CADManager<T> : MonoBehaviour where T : CADManager<T>
{
    private static T s_Instance;

    public static T Instance
    {
        get { return s_Instance; }
    }

    public bool m_IsDebug;
    public bool m_IsCompleted;
    public bool m_WhenLoadFailIsReload = true;

    // Set only by MarkCachedForTest; one show uses it up.
    private bool cached;

    public abstract EADStyle ADStyle { get; }
    public abstract EADSDKType SDKType { get; }

    protected virtual void Awake()
    {
        s_Instance = (T)this;
    }

    protected virtual void OnDestroy()
    {
        if ((object)s_Instance == this)
        {
            s_Instance = null;
        }
    }

    public virtual void SetAPPKEY(string appKey)
    {
    }

    public virtual void SetPOSID(string posId)
    {
    }

    public virtual void InitSDK()
    {
        m_IsDebug = Debug.isDebugBuild;
    }

    // No network answers: the load fails.
    public virtual void ADLoad(string userId)
    {
        Debug.Log("[AD] " + SDKType + " load: no ad");
        if (ADMgr.Instance != null)
        {
            ADMgr.Instance.TriggerADLoadFail(SDKType, "no ad");
        }
    }

    // Shows the ad a test marked as cached: show, complete and close, as a watched ad reports them.
    public virtual bool ADShow()
    {
        if (!cached)
        {
            Debug.Log("[AD] " + SDKType + " show: no ad");
            return false;
        }
        cached = false;
        Debug.Log("[AD] " + SDKType + " show");
        ADMgr.Instance.TriggerADShow(SDKType, "");
        ADMgr.Instance.TriggerADComplete(SDKType, "");
        ADMgr.Instance.TriggerADClose(SDKType, "");
        return true;
    }

    public virtual bool HasCached()
    {
        return cached;
    }

    public virtual bool HasCachedAll()
    {
        return cached;
    }

    // Test hook: this manager now holds one ad, shown by the next ADShow.
    public void MarkCachedForTest()
    {
        cached = true;
    }
}
