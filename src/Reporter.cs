/*
 * Sends a Umeng event, but only once UmengSDKHost exists and has started the session.
 */
using UnityEngine;
using Umeng;

public static class Reporter
{
    public static void Event(string ev)
    {
        if (UmengSDKHost.ins != null && UmengSDKHost.ins.hasRun)
        {
            Umeng.Analytics.Event(ev);
        }
    }
}
