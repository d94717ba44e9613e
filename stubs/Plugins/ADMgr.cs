// Stands in for the ad plugin's ADMgr (the ad events every network reports through) and
// ADMgrListener (server reward requests, which never pay here).
using System;
using UnityEngine;

public class ADMgr : SingletonComponent<ADMgr>
{
    public event Action<EADSDKType, string> OnADLoadOk;
    public event Action<EADSDKType, string> OnADLoadFail;
    public event Action<EADSDKType, string> OnADShow;
    public event Action<EADSDKType, string> OnADClicked;
    public event Action<EADSDKType, string> OnADSkiped;
    public event Action<EADSDKType, string> OnADComplete;
    public event Action<EADSDKType, string> OnADClose;

    // No network has an ad to load.
    public void LoadAD(EADSDKType type)
    {
        Debug.Log("[AD] LoadAD " + type + ": no ad");
        TriggerADLoadFail(type, "no ad");
    }

    public void TriggerADLoadOk(EADSDKType type, string data)
    {
        Raise(OnADLoadOk, "LoadOk", type, data);
    }

    public void TriggerADLoadFail(EADSDKType type, string data)
    {
        Raise(OnADLoadFail, "LoadFail", type, data);
    }

    public void TriggerADShow(EADSDKType type, string data)
    {
        Raise(OnADShow, "Show", type, data);
    }

    public void TriggerADClicked(EADSDKType type, string data)
    {
        Raise(OnADClicked, "Clicked", type, data);
    }

    public void TriggerADSkiped(EADSDKType type, string data)
    {
        Raise(OnADSkiped, "Skiped", type, data);
    }

    public void TriggerADComplete(EADSDKType type, string data)
    {
        Raise(OnADComplete, "Complete", type, data);
    }

    public void TriggerADClose(EADSDKType type, string data)
    {
        Raise(OnADClose, "Close", type, data);
    }

    private void Raise(Action<EADSDKType, string> handlers, string name, EADSDKType type, string data)
    {
        Debug.Log("[AD] " + name + " " + type + " " + data);
        if (handlers != null)
        {
            handlers(type, data);
        }
    }
}

public class ADMgrListener : SingletonComponent<ADMgrListener>
{
    // The reward is asked of the ad server, which is not reachable: nothing is paid.
    public void RequestReward(EADSDKType type)
    {
        Debug.Log("[AD] RequestReward " + type + ": no reward");
    }
}
