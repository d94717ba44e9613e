/*
 * Hosts Umeng analytics and persists across scene loads. Awake stores the instance in the static
 * ins and starts the session once, and Start reports a splash event. The static helpers that
 * report data first check that ins exists and has run, so calls made before the host wakes are
 * dropped silently.
 */
using UnityEngine;
using Umeng;

public class UmengSDKHost : MonoBehaviour
{
    public static UmengSDKHost ins;

    /// <summary>
    /// Set by Run and checked by the static wrappers; it belongs to the instance, so a second host
    /// object would start its own session.
    /// </summary>
    public bool hasRun;

    private void Awake()
    {
        ins = this;
        Run();
        GameObject.DontDestroyOnLoad(gameObject);
    }

    public void Run()
    {
        if (hasRun)
        {
            return;
        }
        hasRun = true;
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "App_Android");
        Umeng.Analytics.SetLogEnabled(false);
    }

    void Start()
    {
        ins = this;
        Reporter.Event("scene_Splash");
    }


    /// <summary>
    /// First and repeated code-key use are recorded as user levels 100 and 101.
    /// </summary>
    public static void RecordCdKeyFirst()
    {
        if (ins != null && ins.hasRun)
        {
            Umeng.GA.SetUserLevel(100);
        }
    }

    public static void RecordCdKeyMulti()
    {
        if (ins != null && ins.hasRun)
        {
            Umeng.GA.SetUserLevel(101);
        }
    }

    public static void StartLevel(int index)
    {
    }

    public static void EndLevel(int index)
    {
    }

    public static void Event(string id, string label)
    {
        if (ins != null && ins.hasRun)
        {
            // A null or empty label falls back to the id-only event.
            if (string.IsNullOrEmpty(label))
            {
                Umeng.Analytics.Event(id);
            }
            else
            {
                Umeng.Analytics.Event(id, label);
            }
        }
    }

    public static void Event(string id)
    {
        if (ins != null && ins.hasRun)
        {
            Umeng.Analytics.Event(id);
        }
    }

    public static void SetUserLevel(int lv)
    {
        if (ins != null && ins.hasRun)
        {
            Umeng.GA.SetUserLevel(lv);
            // Each level change also records one use of a fixed item at price 1.
            Umeng.GA.Use("测试道具", 1, 1);
        }
    }

    public static void StartLevel(string levelName)
    {
        // Null or empty level names are skipped, the same as in FinishLevel and FailLevel.
        if (ins != null && ins.hasRun && !string.IsNullOrEmpty(levelName))
        {
            Umeng.GA.StartLevel(levelName);
        }
    }

    public static void FinishLevel(string levelName)
    {
        if (ins != null && ins.hasRun && !string.IsNullOrEmpty(levelName))
        {
            Umeng.GA.FinishLevel(levelName);
        }
    }

    public static void FailLevel(string levelName)
    {
        if (ins != null && ins.hasRun && !string.IsNullOrEmpty(levelName))
        {
            Umeng.GA.FailLevel(levelName);
        }
    }

    public static void UseItem(string itemId, int itemCount, double price)
    {
        if (ins != null && ins.hasRun)
        {
            Umeng.GA.Use(itemId, itemCount, price);
        }
    }

}
