/*
 * Serves as the persistent front for in-game voice chat, reached through the static ins.
 * ClientStaticConfig.ChatType picks the backend: 1 uses the GMESDKHost child object, 2 creates a
 * VoiceChatMgr from config, and any other value starts neither. Room entry and exit follow
 * ChatType, while mic and speaker switches go to whichever backend singleton exists. It also
 * tracks each voice message from receipt by url, through download to a local file, until its
 * playback stops.
 */
using ETModel;
using StarForce;
using System.Collections.Generic;
using UnityEngine;

public class VoiceChatController : BaseUI
{
    public static VoiceChatController ins;

    public void Awake()
    {
        ins = this;
        GameObject.DontDestroyOnLoad(gameObject);
    }

    public void InitSDK()
    {
        // For type 1, activating the child is the only setup step; the subscription below still
        // depends on GMESDKHost.ins being set by then.
        int chatType = ClientStaticConfig.Instance.ChatType;
        switch (chatType)
        {
            case 1:
                Transform trans = transform.Find("GMESDKHost");
                if (trans)
                {
                    trans.gameObject.SetActive(true);
                }
                break;
            case 2:
                VoiceChatMgr.InitSDK(ClientStaticConfig.Instance.VoiceChatMgr);
                break;
        }
        // Handlers attach to whichever backends exist, independent of ChatType, and OnDestroy
        // removes the same set.
        if (GMESDKHost.ins != null)
        {
            GMESDKHost.ins.OnVoiceChatStartSpeak += OnVoiceChatStartSpeak;
            GMESDKHost.ins.OnVoiceChatStopSpeak += OnVoiceChatStopSpeak;
            GMESDKHost.ins.OnVoiceChatDownloadComplete += OnVoiceChatDownloadComplete;
            GMESDKHost.ins.OnVoiceChatStartPlay += OnVoiceChatStartPlay;
            GMESDKHost.ins.OnVoiceChatStopPlay += OnVoiceChatStopPlay;
        }
        if (VoiceChatMgr.ins != null)
        {
            VoiceChatMgr.ins.OnVoiceChatStartSpeak += OnVoiceChatStartSpeak;
            VoiceChatMgr.ins.OnVoiceChatStopSpeak += OnVoiceChatStopSpeak;
        }

    }

    public void EnterRoom(string roomId,string uuid)
    {
        // Only the backend matching ChatType is told to enter; with ChatType 0 or an unknown value
        // nothing happens.
        int chatType = ClientStaticConfig.Instance.ChatType;
        switch (chatType)
        {
            case 1:
                if (GMESDKHost.ins != null)
                {
                    GMESDKHost.ins.EnterRoom(roomId, uuid);
                }
                break;
            case 2:
                if (VoiceChatMgr.ins != null)
                {
                    VoiceChatMgr.ins.EnterRoom(roomId, uuid);
                }
                break;
        }
    }

    public void ExitRoom()
    {
        int chatType = ClientStaticConfig.Instance.ChatType;
        switch (chatType)
        {
            case 1:
                if (GMESDKHost.ins != null)
                {
                    GMESDKHost.ins.ExitRoom();
                }
                break;
            case 2:
                if (VoiceChatMgr.ins != null)
                {
                    VoiceChatMgr.ins.ExitRoom();
                }
                break;
        }
    }

    private void OnDestroy()
    {
        Debug.Log(gameObject.name + " OnDestroy ............" + ClientStaticConfig.Instance.ChatType);
        if (GMESDKHost.ins != null)
        {
            GMESDKHost.ins.OnVoiceChatStartSpeak -= OnVoiceChatStartSpeak;
            GMESDKHost.ins.OnVoiceChatStopSpeak -= OnVoiceChatStopSpeak;
            GMESDKHost.ins.OnVoiceChatDownloadComplete -= OnVoiceChatDownloadComplete;
            GMESDKHost.ins.OnVoiceChatStartPlay -= OnVoiceChatStartPlay;
            GMESDKHost.ins.OnVoiceChatStopPlay -= OnVoiceChatStopPlay;
        }
        if (VoiceChatMgr.ins != null)
        {
            VoiceChatMgr.ins.OnVoiceChatStartSpeak -= OnVoiceChatStartSpeak;
            VoiceChatMgr.ins.OnVoiceChatStopSpeak -= OnVoiceChatStopSpeak;
        }
        // Once state is cleared and ins is null, callers going through VoiceChatController.ins
        // must handle null.
        uuidDict.Clear();
        voiceMsgList.Clear();
        ins = null;
    }

    public void EnableMic(bool isEnabled)
    {
        // Both backends receive the switch if both exist, so this does not depend on ChatType.
        if (GMESDKHost.ins != null)
        {
            GMESDKHost.ins.EnableMic(isEnabled);
        }
        if (VoiceChatMgr.ins != null)
        {
            VoiceChatMgr.ins.EnableMic(isEnabled);
        }
    }
    public void EnableSpeaker(bool isEnabled)
    {
        if (GMESDKHost.ins != null)
        {
            GMESDKHost.ins.EnableSpeaker(isEnabled);
        }
        if (VoiceChatMgr.ins != null)
        {
            VoiceChatMgr.ins.EnableSpeaker(isEnabled);
        }
    }

    public Dictionary<int, string> uuidDict = new Dictionary<int, string>();
    public static void AddUUID(int id, string uuid)
    {
    }

    public void ReceiveVoiceMsg(int id, string url)
    {
        // Messages from an id not already in uuidDict are dropped before any download starts.
        if (!uuidDict.ContainsKey(id))
        {
            return;
        }

        VoiceMsg voiceMsg = new VoiceMsg();
        voiceMsg.url = url;
        voiceMsgList.Add(voiceMsg);

        // GMESDKHost.ins must be set here, because downloads go through it whichever chat type is
        // configured.
        GMESDKHost.ins.DownloadFile(url);
    }

    /// <summary>
    /// This and the recording calls below need GMESDKHost.ins to be non-null.
    /// </summary>
    public int GetMicLevel()
    {
        return GMESDKHost.ins.GetMicLevel();
    }

    public int GetPttMicLevel()
    {
        return GMESDKHost.ins.GetPttMicLevel();
    }

    public void StartRecord()
    {
        GMESDKHost.ins.StartRecord();
    }

    public void StopRecord()
    {
        GMESDKHost.ins.StopRecord();
    }


    #region 

    /// <summary>
    /// Each entry starts with a url, gains its file when the download finishes, and is removed when
    /// its playback stops.
    /// </summary>
    private List<VoiceMsg> voiceMsgList = new List<VoiceMsg>();
    public class VoiceMsg
    {
        public string url;
        public string file;
    }

    void OnVoiceChatStartSpeak(string openId)
    {
    }
    void OnVoiceChatStopSpeak(string openId)
    {
    }

    void OnVoiceChatDownloadComplete(string url, string file)
    {
        // With duplicate urls, only the first matching entry gets the file.
        VoiceMsg voiceMsg = GetVoiceMsgByUrl(url);
        if (voiceMsg != null)
        {
            voiceMsg.file = file;
        }
    }

    void OnVoiceChatStartPlay(string file)
    {
        VoiceMsg voiceMsg = GetVoiceMsgByFile(file);
    }

    void OnVoiceChatStopPlay(string file)
    {
        // Only entries whose download has completed carry a file to match; removal ends tracking
        // for that message.
        VoiceMsg voiceMsg = GetVoiceMsgByFile(file);
        if (voiceMsg != null)
        {
            voiceMsgList.Remove(voiceMsg);
        }
    }

    void OnVoiceChatData(byte[] data, int size)
    {
    }

    VoiceMsg GetVoiceMsgByUrl(string url)
    {
        foreach (VoiceMsg voiceMsg in voiceMsgList)
        {
            if (voiceMsg.url == url)
            {
                return voiceMsg;
            }
        }
        return null;
    }

    VoiceMsg GetVoiceMsgByFile(string file)
    {
        foreach (VoiceMsg voiceMsg in voiceMsgList)
        {
            if (voiceMsg.file == file)
            {
                return voiceMsg;
            }
        }
        return null;
    }
    #endregion
}
