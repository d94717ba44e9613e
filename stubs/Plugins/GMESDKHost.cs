// Stands in for the GME voice SDK's host behaviour (StarForce.GMESDKHost): no voice service; it keeps
// what it is told (room, user, mic, speaker, recording) as readable state and prints it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StarForce
{
    public class GMESDKHost : MonoBehaviour
    {
        public static GMESDKHost ins;

        // Raised by a voice service; none is reachable here.
        public event Action<string> OnVoiceChatStartSpeak;
        public event Action<string> OnVoiceChatStopSpeak;
        public event Action<string> OnVoiceChatStartPlay;
        public event Action<string> OnVoiceChatStopPlay;
        public event Action<string, string> OnVoiceChatDownloadComplete;

        public string RoomId;
        public string UserId;
        public bool InRoom;
        public bool MicEnabled;
        public bool SpeakerEnabled;
        public bool Recording;
        public readonly List<string> Downloads = new List<string>();

        private void Awake()
        {
            ins = this;
        }

        private void OnDestroy()
        {
            if ((object)ins == this)
            {
                ins = null;
            }
        }

        public void EnterRoom(string roomId, string userId)
        {
            RoomId = roomId;
            UserId = userId;
            InRoom = true;
            Debug.Log("[GME] EnterRoom " + roomId + " user " + userId);
        }

        public void ExitRoom()
        {
            InRoom = false;
            Debug.Log("[GME] ExitRoom " + RoomId);
        }

        public void EnableMic(bool enabled)
        {
            MicEnabled = enabled;
            Debug.Log("[GME] EnableMic " + enabled);
        }

        public void EnableSpeaker(bool enabled)
        {
            SpeakerEnabled = enabled;
            Debug.Log("[GME] EnableSpeaker " + enabled);
        }

        // Nothing is downloaded: there is no voice service.
        public void DownloadFile(string url)
        {
            Downloads.Add(url);
            Debug.Log("[GME] DownloadFile " + url);
        }

        public int GetMicLevel()
        {
            return 0;
        }

        public int GetPttMicLevel()
        {
            return 0;
        }

        public void StartRecord()
        {
            Recording = true;
            Debug.Log("[GME] StartRecord");
        }

        public void StopRecord()
        {
            Recording = false;
            Debug.Log("[GME] StopRecord");
        }
    }
}
