/*
 * Runs the end-of-game screen: Start tears down the finished round, reports analytics for the
 * host, spends one microphone use, resets game progress and spawns a shop panel registered with
 * UIManager as Shop. The play-again button starts matchmaking through LookPlayer, guarded by
 * mAlock while the request is pending and by isMatch once matching, and UpdateMatch counts up each
 * second until CancelMatch resets everything at 30. Leaving for the main screen cancels any
 * pending or running match first.
 */
using ETModel;
using UnityEngine;
using UnityEngine.UI;

public class UIEnd : BaseActivity
{
    [SerializeField] private Button playerAgain;
    [SerializeField] private Button backtoGameLogin;
    [SerializeField] private Button Btn_Support;
    private Text matchTxt;
    [SerializeField]
    private GameObject timeOutMatch;
    [SerializeField]
    private GameObject shop;
    private bool isMatch;
    private bool mAlock;
    private int time;
    [SerializeField]
    private Image promtImg;
    [SerializeField]
    private Text promt;
    protected override void Start()
    {
        base.Start();
        if (BulletManager.instance != null)
        {
            Destroy(BulletManager.instance.gameObject);
        }
        playerAgain.onClick.RemoveAllListeners();
        backtoGameLogin.onClick.RemoveAllListeners();
        playerAgain.onClick.AddListener(PlayAgain);
        backtoGameLogin.onClick.AddListener(OnBackGamoLogin);
        Btn_Support.onClick.AddListener(OnClickSupport);
        matchTxt = playerAgain.GetComponentInChildren<Text>();

        if (ClientStaticConfig.Instance.IOSCheck)
        {
            transform.Find("Btn_Support").gameObject.SetActive(false);
        }
        UIManager.Instance.HideUI("UIOperationCheck");
        if (Game.Scene.GetComponent<GamerComponent>().IsHost())
        {
            // Progress past LevelNumber counts as a full clear; with LevelNumber 5, a progress of
            // 6 reports GameComplete while 5 reports a mid-way exit plus the map's Fail event.
            if (GameController.Instance.gameProgress >= ClientStaticConfig.Instance.LevelNumber + 1)
            {
                Reporter.Event($"GameComplete");
            }
            else
            {
                Reporter.Event($"Midwayexit{GameController.Instance.m_level}");
                Reporter.Event($"{GameControllerComponent.Instance.curMapConfig.MapName}Fail");

            }
        }
        // Draws from the daily allowance first and only touches the general use count once the
        // daily count is zero.
        if (LocalDB.GetDayMicrophoneNum() > 0)
        {
            LocalDB.SetDayMicrophoneNum(-1);
        }
        else
        {
            LocalDB.SetMicrophoneUseNum(-1);
        }
        GameController.Instance.GameOver();
        AdMgrHelper.ShowAD(ClientStaticConfig.Instance.EnableEndUIAD);
        if (GameController.Instance.gameProgress < ClientStaticConfig.Instance.LevelNumber + 1)
        {
            promtImg.sprite = Resources.Load<Sprite>("Ohter/LackOfActorImage");
        }
        // Reset only after both progress checks above, which read the value first.
        GameController.Instance.gameProgress = 0;
        GameObject shopObject = Instantiate(shop, transform.parent);
        shopObject.name = "Shop";
        if (shopObject.TryGetComponent<BaseUI>(out BaseUI ui))
        {
            UIManager.Instance.AddItem("Shop", ui);
        }
    }

    private void OnDisable()
    {
        OnBack();
    }

    private void OnDestroy()
    {
        this.CancelInvoke("UpdateMatch");
    }

    private void StartMatch()
    {
        LookPlayer().Coroutine();
    }

    private void PlayAgain()
    {
        // Ignored while offline, while a request is pending or while already matching, so repeated
        // presses send one request.
        if (GlobalData.isConnect && !mAlock&& !isMatch)
        {
            if (ClientStaticConfig.Instance.IOSCheck)
            {
                StartMatch();
            }
            else
            {
                if (LocalDB.GetMicrophoEverState())
                {
                    StartMatch();
                }
                else
                {
                    // Without the stored microphone flag, matching is deferred: StartMatch is
                    // registered through AddFinishCallback instead of being called.
                    UIItme items = new UIItme("Shop", uIItmes, true);
                    AddFinishCallback(uIItmes, StartMatch);
                }
            }
        }
    }

    private void OnClickSupport()
    {
        AdMgrHelper.ShowAD(3,()=> {
            Reporter.Event("SupportUs");
            UIMessageBox.Show("", "感谢你的支持！\n 帮助我们更新更多的关卡和人物", MessageType.OK);
        });

    }

    private void OnBackGamoLogin()
    {
        // Cancels a match request that is pending or running.
        if (mAlock)
            CancelMatch();
        AdMgrHelper.ShowAD(ClientStaticConfig.Instance.EnableBackToGamelogin);
        GameController.Instance.BackToMain();
    }

    void UpdateMatch()
    {
        // Shows the count before incrementing: the first tick shows 0, and the tick that shows 29
        // brings time to 30 and ends the search.
        matchTxt.text = $"匹配中:{time++}";
        if (time >= 30)
        {
            CancelMatch();
            timeOutMatch.SetActive(true);
        }
    }
    async ETVoid LookPlayer()
    {
        // Set before awaiting so PlayAgain rejects further presses while the call is in flight.
        mAlock = true;
        C2G_StartMatch request = new C2G_StartMatch();
        request.Bundle = new GamerBundle();
        // The bundle name carries whether all levels are complete, as "1" or "0".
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
        // Cancelled or left while the request was pending: the reply starts nothing.
        if (!mAlock) return;
        isMatch = true;
        // First update runs immediately, then once per second.
        InvokeRepeating("UpdateMatch", 0, 1);
    }

    void CancelMatch()
    {
        mAlock = false;
        // The cancel request is sent only when connected; the local state resets either way.
        if (GlobalData.isConnect)
        {
            CancelMatchMessage().Coroutine();
        }
        CancelInvoke("UpdateMatch");
        time = 0;
        isMatch = false;
        matchTxt.text = "再来一局";
    }
    async ETVoid CancelMatchMessage()
    {
        C2MH_CancleMatch request = new C2MH_CancleMatch();
        await SessionComponent.Instance.Session.Call(request);
    }
}
