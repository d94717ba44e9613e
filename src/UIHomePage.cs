/*
 * Drives the home screen: it starts and cancels online matchmaking and routes the menu buttons.
 * Awake sets up the player colour previews and hides shop and support on the IOSCheck build, and
 * Start registers with MsgFacade and shows the kick notice once. A start press runs LookPlayer,
 * which sends C2G_StartMatch; only a successful call sets isMatch and starts UpdateMatch once a
 * second. CancelMatch undoes all matching state, whether it comes from a second press or from the
 * 30-tick timeout. While isMatch is true, the other menu buttons are refused.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GlobalMessage;
using ETModel;
using Google.Protobuf.Collections;
using System;

public class UIHomePage : BaseActivity
{
    /// <summary>
    /// Set only after the server accepts the start request, and cleared by CancelMatch; while true,
    /// OnClick refuses every menu button.
    /// </summary>
    private bool isMatch;
    /// <summary>
    /// Set when LookPlayer begins, so a second press during a pending request gets through
    /// OnClickStart but is rejected by StartMatch; cleared when the request fails or by
    /// CancelMatch.
    /// </summary>
    private bool mAlock;
    [SerializeField] private Text matchTxt;
    [SerializeField] private List<Image> playerMaterials;
    /// <summary>
    /// Tick counter shown while matching; UpdateMatch raises it once a second and CancelMatch
    /// resets it to 0.
    /// </summary>
    private int time;
    [SerializeField] private GameObject mtimeoutPage;
    [SerializeField] private GameObject mKickPlayerPage;
    public Text version;

    private TipContent.TipData tipData;
    private Sprite originalSprite;
    [SerializeField] private Image startMatchImg;

    void Awake()
    {
        version.text = "v" + DevConfig.GetVersion();
        // Each image gets its own material instance, so setting colours on one does not recolour
        // the others; colorsData needs at least as many entries as playerMaterials.
        for (int i = playerMaterials.Count - 1; i >= 0; i--)
        {
            playerMaterials[i].material = new Material(GlobalData.Instance.PlayerShader);
            playerMaterials[i].material.SetColor("_BodyColor", GlobalData.Instance.colorsData[i].bodyColor);
            playerMaterials[i].material.SetColor("_HandColor", GlobalData.Instance.colorsData[i].handColor);
        }

        if (ClientStaticConfig.Instance.IOSCheck)
        {
            transform.Find("Buttons/Btn_Shop").gameObject.SetActive(false);
            transform.Find("Buttons/Btn_Support").gameObject.SetActive(false);
        }

        // A BulletManager left from a previous scene is removed when the home screen loads.
        if (BulletManager.instance != null)
            Destroy(BulletManager.instance.gameObject);
    }

    protected override void Start()
    {
        base.Start();
        LocalDB.SetPlayerRegistTime();
        MsgFacade.Register(this);
        AdMgrHelper.ShowAD(ClientStaticConfig.Instance.TestAD);
        // The kick notice shows once, because the flag is cleared right after.
        if (GameController.Instance.isKick)
        {
            mKickPlayerPage.SetActive(true);
            GameController.Instance.isKick = false;
        }

        UpdateEveryDayData();
    }

    private void OnDestroy()
    {
        CancelInvoke("UpdateMatch");
        MsgFacade.DeRegister(this);
    }

    public void OnClick(GameObject button)
    {
        if (isMatch)
        {
            tipData.setValues("请先取消匹配!", Color.red,FontStyle.Bold);
            MsgFacade.SendMsg(MsgType.ShowTipNew, tipData);
            return;
        }

        switch (button.name)
        {
            case "Btn_Shop":
                UIManager.Instance.ShowUI("Shop", false);
                AdMgrHelper.ShowAD(ClientStaticConfig.Instance.OpenShopAD);
                break;
            case "Btn_Support":
                AdMgrHelper.ShowAD(3, delegate()
                {
                    Reporter.Event("SupportUs");
                    UIMessageBox.Show("", "感谢你的支持！\n 帮助我们更新更多的关卡和人物");
                });
                break;
            case "Btn_FeedBack":
                UIManager.Instance.ShowUI("UIFeedback");
                break;
            case "Btn_Setting":
                UIManager.Instance.ShowUI("Setting");
                break;
        }
    }

    public void OnClickStart()
    {
        // The press cancels only when a match is actually running; during a pending request
        // (mAlock set, isMatch not yet set) it falls through to the start path, which StartMatch
        // then refuses.
        if (mAlock && isMatch)
        {
            CancelMatch();
            return;
        }

        if (ClientStaticConfig.Instance.IOSCheck)
        {
            StartMatch();
            return;
        }

        // Outside the IOSCheck build, StartMatch is not called here but handed to
        // AddFinishCallback.
        new UIItme("Shop", uIItmes, true, null);
        AddFinishCallback(uIItmes, StartMatch);
        return;
    }

    private void StartMatch()
    {
        // All three checks guard against starting while offline, while a request is pending, or
        // while already matching.
        if (GlobalData.isConnect && !mAlock && !isMatch)
            LookPlayer().Coroutine();
    }

    async ETVoid LookPlayer()
    {
        mAlock = true;
        C2G_StartMatch request = new C2G_StartMatch();
        request.Bundle = new GamerBundle();
        // The bundle name tells the server whether every level is complete ("1") or not ("0").
        if (MapConfigMgr.isCompleteAllLevels)
        {
            request.Bundle.Name = "1";
        }
        else
        {
            request.Bundle.Name = "0";
        }

        try
        {
            await SessionComponent.Instance.Session.Call(request);
        }
        catch (RpcException)
        {
            // The request failed or the session closed: a later press may try again.
            mAlock = false;
            return;
        }
        isMatch = true;


        // The current sprite is saved so CancelMatch can put it back.
        originalSprite = startMatchImg.sprite;
        startMatchImg.sprite = Resources.Load<Sprite>("Ohter/StartMatchImage");
        // Calls UpdateMatch right away and then every second until CancelMatch stops it.
        InvokeRepeating("UpdateMatch", 0, 1);
    }


    private void CancelMatch()
    {
        // Local state is cleared even when offline; only the server notice needs a connection.
        mAlock = false;
        if (GlobalData.isConnect)
            CancelMatchMessage().Coroutine();

        CancelInvoke("UpdateMatch");
        time = 0;
        isMatch = false;
        matchTxt.text = "";
        startMatchImg.sprite = originalSprite;
    }

    async ETVoid CancelMatchMessage()
    {
        await SessionComponent.Instance.Session.Call(new C2MH_CancleMatch());
    }


    private void UpdateMatch()
    {
        // The value is shown before it is increased: the first call at 0 s shows "0", and the 30th
        // call shows "29" and brings time to 30, which ends matching.
        matchTxt.text = string.Format("{0}", time++);
        if (time >= 30)
        {
            CancelMatch();
            mtimeoutPage.SetActive(true);
        }
    }


    private void UpdateEveryDayData()
    {
        // On the first login, the day's microphone count is set to the configured free voice
        // number.
        if (LocalDB.FirstLoginGame())
        {
            LocalDB.SetDayMicrophoneNum(ClientStaticConfig.Instance.FreeVoiceNumber, false);
        }
    }
}
