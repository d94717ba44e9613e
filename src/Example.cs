/*
 * Starts a Umeng analytics session with logging on, and draws two buttons that report the start
 * and finish of a named level to Umeng's game analytics.
 */
using UnityEngine;

public class Example : MonoBehaviour
{
    private void Start()
    {
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "App Store");
        Umeng.Analytics.SetLogEnabled(true);
    }

    void On111GUI()
    {
        if (GUI.Button(new Rect(150, 100, 500, 100), "StartLevel"))
        {
            Umeng.GA.StartLevel("your level name");
        }
        if (GUI.Button(new Rect(150, 300, 500, 100), "FinishLevel"))
        {
            Umeng.GA.FinishLevel("your level name");
        }
    }


}
