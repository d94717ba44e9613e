/*
 * Stays alive across scene loads and forwards application pause, resume and quit to Umeng
 * analytics, without checking whether a session was started.
 */
using UnityEngine;

public class UmengAndroidLifeCycleCallBack : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    // 对应Android Activity OnResume/OnPause时间周期调用
    void OnApplicationPause(bool isPause)
    {

        if (isPause)
            Umeng.Analytics.onPause();
        else
            Umeng.Analytics.onResume();

    }
    // 对应Android Activity OnQuit时间周期调用
    void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();

    }


}
