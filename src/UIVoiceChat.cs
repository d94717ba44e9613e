/*
 * Drives the voice chat panel with microphone and speaker toggles. Each toggle flips a local flag,
 * saves it to GlobalData, shows or hides the button's first child as the off marker, and passes
 * the state to VoiceChatController. Awake builds the UI from the saved flags and locks the
 * microphone when LocalDB grants no uses. Start enters the voice room for the current room and
 * user, then applies the mic and speaker state. The speaker toggle also queues a
 * VoiceStateChangeMessage.
 */
using ETModel;
using UnityEngine;
using UnityEngine.UI;

public class UIVoiceChat : BaseUI
{
    private Button microphone_btn;
    private Button voice_btn;

    private GameObject microphone_close;
    private GameObject voice_close;

    private bool enableMicrophone;
    private bool enableVoice;

    //语音提示
    private Button microphoneTips;   
    private Text tipsText;

    public void Awake()
    {
        microphone_btn = transform.Find("microphoneBtn").GetComponent<Button>();
        microphone_btn.onClick.AddListener(OnClickMicrophone);
        microphone_close = microphone_btn.transform.GetChild(0).gameObject;

        voice_btn = transform.Find("voiceBtn").GetComponent<Button>();
        voice_btn.onClick.AddListener(OnClickVoice);
        voice_close = voice_btn.transform.GetChild(0).gameObject;

        enableMicrophone = GlobalData.Instance.EnableMicrophone;
        enableVoice = GlobalData.Instance.EnableVoice;

        microphone_close.SetActive(!enableMicrophone);
        voice_close.SetActive(!enableVoice);

        microphoneTips = transform.Find("microphoneTips").GetComponent<Button>();
        tipsText = transform.Find("Text").GetComponent<Text>();

        // The activeSelf check keeps repeated taps from restarting the text or stacking extra
        // CloseTips calls; the message hides itself 5 seconds after it first appears.
        microphoneTips.onClick.AddListener(() =>
        {
            if (!tipsText.gameObject.activeSelf)
            {
                tipsText.gameObject.SetActive(true);
                tipsText.text = "语音次数用完，请去商店解锁更多次数。";
                Invoke("CloseTips", 5f);
            }
        });

        // The mic is usable if the daily count, the remaining use count or the permanent unlock
        // flag from LocalDB allows it; otherwise the button is disabled and the tips button is
        // shown.
        if (LocalDB.GetDayMicrophoneNum() > 0 || LocalDB.GetMicrophoneUseNum() > 0|| LocalDB.GetMicrophoEverState())
        {
            microphone_btn.interactable = true;
            microphoneTips.gameObject.SetActive(false);
        }
        else
        {
            microphone_btn.interactable = false;
            microphoneTips.gameObject.SetActive(true);
        }
    }

    private void CloseTips()
    {
        tipsText.gameObject.SetActive(false);
    }

    public void OnClickMicrophone()
    {
        enableMicrophone = !enableMicrophone;
        GlobalData.Instance.EnableMicrophone = enableMicrophone;
        microphone_close.SetActive(!enableMicrophone);

        VoiceChatController.ins.EnableMic(enableMicrophone);
    }

    public void OnClickVoice()
    {
        enableVoice = !enableVoice;
        GlobalData.Instance.EnableVoice = enableVoice;
        voice_close.SetActive(!enableVoice);
        VoiceChatController.ins.EnableSpeaker(enableVoice);
        GlobalMessage.MessagingSystem.Instance.QueueMessage(
            new GlobalMessage.VoiceStateChangeMessage(enableVoice));
    }

    protected override void Start()
    {
        base.Start();
        string roomId = Game.Scene.GetComponent<GameControllerComponent>().RoomId.ToString();
        string uuid = Game.Scene.GetComponent<GamerComponent>().myGamer.UserID.ToString();

        Debug.Log("VoiceChatController roomId==" + roomId + "  uuid==" + uuid);

        // With ChatType 0 the panel destroys itself before entering any room, so no voice backend
        // is contacted.
        if (ClientStaticConfig.Instance.ChatType == 0) //=== 不启动语音
        {
            GameObject.Destroy(gameObject);
            return;
        }

        VoiceChatController.ins.EnterRoom(roomId, uuid);

        SetVoiceState();
    }

    private void SetVoiceState()
    {
        bool hasChatPower = false;
        // Unlike Awake, the daily count is not checked here: only remaining uses or the permanent
        // flag grant the mic.
        if (LocalDB.GetMicrophoneUseNum() > 0 || LocalDB.GetMicrophoEverState())
        {
            hasChatPower = true;
        }
        else
        {
            hasChatPower = false;
        }

        VoiceChatController.ins.EnableSpeaker(enableVoice);

        // The mic turns on only when both permission and the saved preference allow it; for
        // example, preference on with zero uses and no unlock gives false, so the off marker shows
        // while GlobalData keeps the preference.
        bool flag = hasChatPower && enableMicrophone;
        VoiceChatController.ins.EnableMic(flag);
        microphone_close.SetActive(!flag);
    }
    
}
