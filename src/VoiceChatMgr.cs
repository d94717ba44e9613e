/*
 * Wraps a Java voice chat bridge class on Android for Unity. SetAPPID and SetUrl apply settings
 * first, then Init passes the current activity and those settings to the bridge's init. After
 * that, room, mic, speaker, mute, blacklist and query calls are forwarded as static Java calls.
 * Each forward is skipped while the bridge class handle is null, and exceptions are logged instead
 * of thrown. The two static InitSDK overloads create a persistent object holding the component,
 * configure it from JSON or a config object, publish it as ins and call Init.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Reflection;

public class VoiceChatMgr : MonoBehaviour
{
    public static VoiceChatMgr ins;

    public event Action<string> OnVoiceChatStartSpeak;
    public event Action<string> OnVoiceChatStopSpeak;

    /// <summary>
    /// These defaults are used by Init unless SetAPPID and SetUrl run earlier; changing them after
    /// Init does not reach the bridge.
    /// </summary>
    string APPID = "0";
    string mUrl = "http://192.168.0.41:4000/queryUrl/";
    /// <summary>
    /// The bridge class handle stays null until Init creates it, and every forwarding method checks
    /// it.
    /// </summary>
    AndroidJavaClass _mgrJC;

    public bool isInRoom = false;

    public void SetAPPID(string appId)
    {
        APPID = appId;
    }

    public void SetUrl(string url)
    {
        mUrl = url;
    }



    public void Init()
    {
        Debug.Log(gameObject.name + " InitSDK APPID==" + APPID+ " mUrl=="+ mUrl);
        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            // Without a current activity, nothing is initialized and the handle stays null.
            if (null != obj_Activity)
            {
                try
                {
                    _mgrJC = new AndroidJavaClass("com.dordabex.voice.VoiceChatBridge");
                    if (_mgrJC != null)
                    {
                        _mgrJC.CallStatic("init", obj_Activity, APPID, mUrl);
                    }
                    else
                    {
                        Debug.LogError("[VoiceChatMgr] init sdk fail.");
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogWarning("[VoiceChatMgr] init sdk fail: " + ex.Message);
                }
            }
        }
    }

    public void EnterRoom(string roomId, string userId)
    {
        // Repeated entry is ignored until ExitRoom clears the flag.
        if (isInRoom)
        {
            return;
        }
        Debug.Log(gameObject.name + " enterRoom roomId=="+roomId+" userId=="+userId);
        try
        {
            if (_mgrJC != null)
            {
                _mgrJC.CallStatic("enterRoom", roomId, userId);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("ParseDataError" + e.Message + " " + e.StackTrace);
        }
        // The flag is set even when the handle is null or the call threw, so it records the
        // request rather than the bridge's state; IsRoomEntered asks the bridge directly.
        isInRoom = true;
    }

    public void ExitRoom()
    {
        Debug.Log(gameObject.name + " ExitRoom ............");
        try
        {
            if (_mgrJC != null)
            {
                _mgrJC.CallStatic("exitRoom");
            }
        }
        catch (Exception e)
        {
            Debug.LogError("ParseDataError" + e.Message + " " + e.StackTrace);
        }
        isInRoom = false;
    }

    public void EnableMic(bool enable)
    {
        Debug.Log(gameObject.name + " EnableMic ............"+enable.ToString());
        try
        {
            if (_mgrJC != null)
            {
                _mgrJC.CallStatic("enableMic", enable);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("ParseDataError" + e.Message + " " + e.StackTrace);
        }
    }

    public void EnableSpeaker(bool enable)
    {
        Debug.Log(gameObject.name + " EnableSpeaker ............" + enable.ToString());
        try
        {
            if (_mgrJC != null)
            {
                _mgrJC.CallStatic("enableSpeaker", enable);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("ParseDataError" + e.Message + " " + e.StackTrace);
        }
    }

    public void Mute(bool enable)
    {
        try
        {
            if (_mgrJC != null)
            {
                _mgrJC.CallStatic("mute", enable);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("ParseDataError" + e.Message + " " + e.StackTrace);
        }
    }

    public int GetMicLevel()
    {
        try
        {
            if (_mgrJC != null)
            {
                return _mgrJC.CallStatic<int>("getMicLevel");
            }
        }
        catch (Exception e)
        {
            Debug.LogError("ParseDataError" + e.Message + " " + e.StackTrace);
        }
        // 0 is returned when the handle is null or the call failed, indistinguishable from a real
        // zero level.
        return 0;
    }

    public void AddAudioBlackList(string userId)
    {
        try
        {
            if (_mgrJC != null)
            {
                _mgrJC.CallStatic("addAudioBlackList", userId);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("ParseDataError" + e.Message + " " + e.StackTrace);
        }
    }

    public void RemoveAudioBlackList(string userId)
    {
        try
        {
            if (_mgrJC != null)
            {
                _mgrJC.CallStatic("removeAudioBlackList", userId);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("ParseDataError" + e.Message + " " + e.StackTrace);
        }
    }

    /// <summary>
    /// Queries the bridge rather than isInRoom; false also covers a missing handle or a failed
    /// call.
    /// </summary>
    public bool IsRoomEntered()
    {
        try
        {
            if (_mgrJC != null)
            {
                return _mgrJC.CallStatic<bool>("isRoomEntered");
            }
        }
        catch (Exception e)
        {
            Debug.LogError("ParseDataError" + e.Message + " " + e.StackTrace);
        }
        return false;
    }

    public void OnHasAudio(string userId)
    {
        // With no subscribers, the notice is dropped; VoiceChatController subscribes only if this
        // object exists during its InitSDK.
        if (OnVoiceChatStartSpeak != null)
        {
            OnVoiceChatStartSpeak(userId);
        }
    }

    public void OnNoAudio(string userId)
    {
        if (OnVoiceChatStopSpeak != null)
        {
            OnVoiceChatStopSpeak(userId);
        }
    }

    public static void InitSDK(string jsonConfig)
    {
        Debug.Log("VoiceChatMgr InitSDK  jsonConfig==" + jsonConfig);

        // A null or empty config creates nothing and leaves ins unchanged.
        if (string.IsNullOrEmpty(jsonConfig))
        {
            return;
        }

        string HandlerName = "VoiceChatMgr";
        // The JSON needs a top-level VoiceChatMgr object, whose keys name the setter methods to
        // call.
        IDictionary dict = JsonMapper.ToObject(jsonConfig);
        if (!dict.Contains(HandlerName))
        {
            return;
        }
        // Type.GetType with a bare name searches only the calling assembly and mscorlib.
        Type handlerType = Type.GetType(HandlerName);
        if (handlerType == null)
        {
            return;
        }
        GameObject mgrObject = new GameObject(HandlerName);

        VoiceChatMgr mgr = mgrObject.AddComponent<VoiceChatMgr>();
        IDictionary innerDict = dict[HandlerName] as IDictionary;
        foreach (var key in innerDict.Keys)
        {
            // Each key must name a public method of this type taking one string, with the value
            // passed through ToString; for example, {"VoiceChatMgr":{"SetAPPID":"a","SetUrl":"b"}}
            // calls SetAPPID("a") and SetUrl("b").
            var methodInfo = handlerType.GetMethod(key.ToString());
            methodInfo.Invoke(mgr, new object[] { innerDict[key].ToString() });
        }

        // Published before Init, so ins is set even if the bridge fails to start.
        ins = mgr;

        GameObject.DontDestroyOnLoad(mgrObject);

        // Init runs last so the bridge receives the values set above.
        mgr.Init();
    }

    #region 新配置方法

    public static void InitSDK(VoiceChatMgrConfig config)
    {
        Debug.Log("VoiceChatMgr InitSDK  config Url==" + config.SetUrl);
        
        GameObject mgrObject = new GameObject("VoiceChatMgr");
        VoiceChatMgr mgr = mgrObject.AddComponent<VoiceChatMgr>();

        ins = mgr;

        GameObject.DontDestroyOnLoad(mgrObject);

        // The config fields map straight to the setters and must be applied before Init reads
        // them; config itself must be non-null.
        mgr.SetAPPID(config.SetAPPID);
        mgr.SetUrl(config.SetUrl);

        mgr.Init();
    }


    /// <summary>
    /// The field names mirror the setter names that the string overload expects as JSON keys.
    /// </summary>
    public class VoiceChatMgrConfig
    {
        public string SetAPPID;
        public string SetUrl;
    }

    #endregion



}
