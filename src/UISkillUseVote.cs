/*
 * Runs a timed yes or no vote on using the invincible skill. OnClick(bool) only records the
 * choice, and OnClick() sends it as a Vote broadcast of 1 or 0 and locks both buttons, so
 * submitting without choosing sends no. The panel closes through OnBack after the time limit or on
 * a VoteEndMessage, and OnDisable then applies the result that GameController reports.
 */
using UnityEngine;
using UnityEngine.UI;
using ETModel;
using GlobalMessage;

public class UISkillUseVote : BaseUI {
    [SerializeField] private Button yesBtn;
    [SerializeField] private Button noBtn;
    /// <summary>
    /// The limit is in seconds of real time, counted from Start.
    /// </summary>
    private int maxTime = 15;
    private bool voted;
    private float openTime;
    private float record;
    private bool yes;

    protected override void Start() {
        base.Start();
        openTime = Time.realtimeSinceStartup;
        MessagingSystem.Instance.AttachListener(typeof(VoteEndMessage), HandleVoteEndMessage);
    }

    public void OnClick(bool _yes) {
        yes = _yes;
    }

    public void OnClick() {
        voted = true;
        if (yes)
        {
            Reporter.Event("ItemYes");
        }
        else
        {
            Reporter.Event("ItemNo");
        }

        Google.Protobuf.Collections.RepeatedField<int> arg = new Google.Protobuf.Collections.RepeatedField<int>();
        arg.Add(yes ? 1 : 0);
        GameControllerComponentSystem.BrocastActorMessage(GameControllerComponent.Instance, BrocastType.Vote, arg);
        yesBtn.interactable = false;
        noBtn.interactable = false;
    }

    private float checkTimer = 0;

    private void Update()
    {
        // The timeout is checked only every half second, of real time as the limit is.
        if (checkTimer < 0.5f)
        {
            checkTimer += Time.unscaledDeltaTime;
            return;
        }
        checkTimer = 0;
        // Elapsed time is truncated, so with the limit of 15 the panel stays open at 15.9 seconds
        // and closes at the first check from 16 seconds on.
        var elapsed = (int)(Time.realtimeSinceStartup - openTime);
        if (elapsed > maxTime)
        {
            OnBack();
        }    
    }

    /// <summary>
    /// The outcome is handled here so it runs however the panel closes, but not once the messaging
    /// system is gone (the application quitting).
    /// </summary>
    private void OnDisable()
    {
        if (!SingletonComponent<MessagingSystem>.IsAlive)
            return;
        MessagingSystem.Instance.DetachListener(typeof(VoteEndMessage), HandleVoteEndMessage);
        TipContent.TipData tipData = new TipContent.TipData();
        if (!voted)
            Reporter.Event("ItemNoneChoose");
        // Only a yes result switches the skill on and queues ActorUseSkillMessage. Both outcomes
        // show a tip and queue SwitchLevelPageCloseMessage.
        if (GameController.Instance.GetVoteResult())
        {
            tipData.setValues("投票结果：开启技能", Color.red, FontStyle.Bold);
            MsgFacade.SendMsg(MsgType.ShowTipNew, tipData);
            PlayerController.Instance.ActorSkillSwitch(SkillType.Invincible);
            MessagingSystem.Instance.QueueMessage(new ActorUseSkillMessage(SkillType.Invincible));
            Reporter.Event("ItemSuccess");
        }
        else
        {
            tipData.setValues("投票结果：放弃使用", Color.red, FontStyle.Bold);
            MsgFacade.SendMsg(MsgType.ShowTipNew, tipData);
            Reporter.Event("ItemFail");
        }

        MessagingSystem.Instance.QueueMessage(new SwitchLevelPageCloseMessage());
    }

    private bool HandleVoteEndMessage(Message msg)
    {
        OnBack();
        return true;
    }
}
