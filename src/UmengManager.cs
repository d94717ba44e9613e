/*
 * Forwards pause and resume to Umeng only after UmengSDKHost has started its session, while the
 * quit notice is sent without that check.
 */
using UnityEngine;

public class UmengManager : MonoBehaviour
{
    private void Awake()
    {
    }

    // 对应Android Activity OnResume/OnPause时间周期调用
    void OnApplicationPause(bool isPause)
    {
        if (UmengSDKHost.ins!=null && UmengSDKHost.ins.hasRun)
        {
            if (isPause)
                Umeng.Analytics.onPause();
            else
                Umeng.Analytics.onResume();
        }
    }
    // 对应Android Activity OnQuit时间周期调用
    void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();

    }


}
