/*
 * Drives the in-level control panel. On Start it shows the control buttons that fit the current
 * map type, subscribes to skill-use, Tetris-pass and controller-page messages, and greys out skill
 * choices the map forbids. Picking a skill in the select page only changes the shown icon and
 * curSelectSkill. Pressing use checks the per-map ban, the actor's inDoor flag and the stored
 * count before spending one and applying it. SkillUsed is shared by the button path,
 * ActorUseSkillMessage and Start; it swaps the control buttons, starts the spinning effect and
 * passes the skill to PlayerController.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using DG.Tweening;
using ETModel;
using GlobalMessage;
using UnityEngine;
using UnityEngine.UI;

public class ActorActionInput : BaseUI
{
    [SerializeField]
    private GameObject jump;

    [SerializeField]
    private GameObject fly;

    [SerializeField]
    private GameObject tetris;

    [SerializeField]
    private GameObject move_1;

    [SerializeField]
    private GameObject move_2;

    [SerializeField]
    private GameObject shoot;

    [SerializeField]
    private GameObject gravityGun;

    [SerializeField]
    private Transform skillEffet;

    [SerializeField]
    private GameObject skillSwitchBtn;   //技能转换按键

    [SerializeField]
    private GameObject skillSelectPage;  //技能选择界面

    /// <summary>
    /// Filled in Start from every Button under skillSelectPage, in hierarchy order. OnClickUseSkill
    /// reads index n-1 for SkillType value n.
    /// </summary>
    private List<Button> selectItems;
    [SerializeField]
    private List<Image> selectItemsBanImg;  //技能选项禁用

    private Button skillUseBtn;   //技能转换按键

    [SerializeField]
    private List<Text> skillUseNum;  //技能数量显示

    /// <summary>
    /// Starts as Invincible, so pressing use before any pick tries that skill.
    /// </summary>
    private SkillType curSelectSkill = SkillType.Invincible;

    /// <summary>
    /// Reused for every tip; setValues is called on it before each ShowTipNew send.
    /// </summary>
    private TipContent.TipData tipData;


    [SerializeField]
    private Image skillImage;

    [SerializeField]
    private Text skillTxt;

    void Start()
    {
        // MapType.None shows no control, and any value not listed here falls through the switch
        // with none shown either.
        MapType mapType = PlayerController.Instance.curMapconfig.MapType;
        switch (mapType)
        {
            case MapType.None:
                break;
            case MapType.Ready:
            case MapType.Common:
            case MapType.Connect:
            case MapType.CountDown:
                jump.SetActive(true);
                break;
            case MapType.ForestFlight:
                fly.SetActive(true);
                break;
            case MapType.Tetris:
                move_1.SetActive(true);
                tetris.SetActive(true);
                break;
            case MapType.Bullet:
                jump.SetActive(true);
                shoot.SetActive(true);
                break;
            case MapType.GravityGun:
                jump.SetActive(true);
                gravityGun.SetActive(true);
                break;
        }

        MessagingSystem.Instance.AttachListener(typeof(ActorUseSkillMessage), HandleActorUseSkillMessage);
        MessagingSystem.Instance.AttachListener(typeof(TetrisGamePassMessage), HandleActorTetrisGamePassMessage);
        MessagingSystem.Instance.AttachListener(typeof(ControllerPageSwitchMessage), HandleSwitchControllerPageMessage);

        // Must be set before SkillUsed can run below, since SkillUsed disables this button.
        skillUseBtn = skillEffet.GetComponent<Button>();

        // Built before SkillUseSceneJudge and before any click handler, all of which index into
        // it.
        selectItems = new List<Button>(skillSelectPage.GetComponentsInChildren<Button>());

        // When resetType is non-zero, the actor's current skill is reapplied to the controls.
        // SkillUsed ignores SkillType.None, so nothing changes if the actor carries no skill.
        if(GameController.Instance.resetType != 0)
        {
            SkillUsed(PlayerController.Instance.actor.actorSkill.CurSkill);
        }
        SkillUseSceneJudge();

        // (SkillType)i+1 adds 1 after the cast, so label i shows the stored count of the skill
        // whose value is i+1. For example, label 0 reads "x3" when three of skill value 1 are
        // stored.
        for (int i = 0; i < skillUseNum.Count; i++)
        {
            skillUseNum[i].text = string.Format("x{0}",LocalDB.GetSkillCount((SkillType)i+1));
        }
    }

    void OnDestroy()
    {
        // Listeners are detached only while MessagingSystem.IsAlive is true.
        if (MessagingSystem.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(ActorUseSkillMessage), HandleActorUseSkillMessage);
            MessagingSystem.Instance.DetachListener(typeof(TetrisGamePassMessage), HandleActorTetrisGamePassMessage);
            MessagingSystem.Instance.DetachListener(typeof(ControllerPageSwitchMessage), HandleSwitchControllerPageMessage);
            MessagingSystem.Instance.DetachListener(typeof(ControllerPageSwitchMessage), HandleSwitchControllerPageMessage);
        }
    }


    //技能选择界面选择纽扣
    public void OnClickSkillSelect(int _type)
    {
        // _type is the SkillType's numeric value as wired on the button.
        SkillType type = (SkillType)_type;

        // Only the icon and curSelectSkill change here; nothing is spent or applied until
        // OnClickUseSkill.
        SkillContentChange(type);  //皮肤切换

        curSelectSkill = type;

        skillSelectPage.SetActive(false);

    }

    //点击选择技能界面
    public void OnClickSelectPageSwtich()
    {
        skillSelectPage.SetActive(!skillSelectPage.activeSelf);

    }

    //使用技能
    public void OnClickUseSkill()
    {
        // The checks run in order: the map ban first, then the inDoor flag, then the stored count.
        // The first one that fails shows a red bold tip and stops. The ban is read from the
        // interactable flag that SkillUseSceneJudge set on button value-1.
        if(!selectItems[(int)curSelectSkill-1].interactable)
        {

            tipData.setValues("当前关卡不能使用该技能哦！", Color.red, FontStyle.Bold);
            MsgFacade.SendMsg(MsgType.ShowTipNew, tipData);
            return;

        }

        if (PlayerController.Instance.actor.inDoor)
        {
            tipData.setValues("房间里无法使用！", Color.red, FontStyle.Bold);
            MsgFacade.SendMsg(MsgType.ShowTipNew, tipData);
            return;
        }

        // Only a positive stored count reaches OnClickConfirmUseSkill, which makes no count check
        // of its own.
        if (LocalDB.GetSkillCount(curSelectSkill) > 0 )
        {
            OnClickConfirmUseSkill(true);
        }
        else
        {
            tipData.setValues("请购买技能后再来试试吧！", Color.red, FontStyle.Bold);
            MsgFacade.SendMsg(MsgType.ShowTipNew, tipData);
        }

    }

    //确认使用技能
    public void OnClickConfirmUseSkill(bool yes)
    {
        {
            // Spends, applies and reports curSelectSkill, in that order. The report event name is
            // built from the enum name, e.g. SkillUse_Aircraft.
            LocalDB.SetSkillCount(curSelectSkill, -1);   //技能数量-1
            SkillUsed(curSelectSkill);    //使用技能
            Reporter.Event("SkillUse_" + curSelectSkill);   //打点
            if (skillSelectPage.activeSelf)
            {
                skillSelectPage.SetActive(false);   //关闭技能选择界面
            }
        }
    }

    //技能使用场景判断
    private bool SkillUseSceneJudge()
    {
        MapConfig mapConfig = PlayerController.Instance.curMapconfig;

        //当前选择按钮改变
        for(int i = 0;i < selectItems.Count;i++)
        {
           
            // Digit i of mapConfig.SkillUse, counting from the ones place, allows button i when it
            // is 1. Example: SkillUse 101 gives 101%10=1 for button 0 (allowed), 10%10=0 for
            // button 1 (banned, ban image shown) and 1%10=1 for button 2 (allowed).
            bool allowed = ((mapConfig.SkillUse / (int)Mathf.Pow(10, i)) % 10) == 1;
            // Banned buttons become non-interactable, which is the flag OnClickUseSkill later
            // checks.
            selectItems[i].interactable = allowed;
            if(!allowed)
            {
                selectItemsBanImg[i].gameObject.SetActive(true);
            }


        }

        return false;
    }

    //技能使用
    private void SkillUsed(SkillType type)
    {
        //判断是否继承上一个关卡的技能
        if (type == SkillType.None)
        {
            // Returning on None leaves the use button, the switch button and the effect untouched.
            return;
        }
        //使用按钮切换图片
        skillEffet.GetComponent<Image>().sprite = Resources.Load<Sprite>("PropImage/anniu3");
        // Rotates the effect by -180° every 0.5 s with endless incremental loops and linear ease,
        // so it spins steadily at 360° per second.
        skillEffet.DOLocalRotate(new Vector3(0, 0, -180), 0.5f).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
        // Nothing in this class turns the use button or the switch button back on, so after one
        // skill they stay off for the life of this panel.
        skillUseBtn.interactable = false;
        skillSwitchBtn.SetActive(false);

        //当前角色皮肤切换
        SkillContentChange(type);
        //具体技能角色使用shader变化
        switch (type)
        {
            case SkillType.Invincible:
                // On Bullet and GravityGun maps the map's own shoot or gravity gun control stays
                // visible.
                if(PlayerController.Instance.curMapconfig.MapType == MapType.Bullet || PlayerController.Instance.curMapconfig.MapType == MapType.GravityGun)
                {
                    break;
                }
                // On all other maps, Invincible hides both the shoot and the gravity gun buttons.
                gravityGun.SetActive(false);
                shoot.SetActive(false);
                break;
            case SkillType.Aircraft:
                // Aircraft swaps the jump button for the fly button.
                fly.SetActive(true);
                jump.SetActive(false);
                break;
            case SkillType.BulletGun:
                shoot.SetActive(true);                
                break;
            case SkillType.GravityGun:
                gravityGun.SetActive(true);
                break;
            case SkillType.DoubleJump:
                break;
            case SkillType.SuperJump:
                break;
        }

        //对角色进行技能操作
        PlayerController.Instance.ActorSkillSwitch(type);
    }

    private void SkillContentChange(SkillType type)
    {
        // The sprite path is built from the enum name, e.g. SkillType.Aircraft loads
        // PropImage/Skill/UISkill_Aircraft.
        skillImage.sprite = Resources.Load<Sprite>($"PropImage/Skill/UISkill_{type}");
    }
    private bool HandleActorUseSkillMessage(Message msg)
    {
        ActorUseSkillMessage message = msg as ActorUseSkillMessage;

        // A skill applied by message runs the same path as a button press but spends no stored
        // count.
        SkillUsed(message.skilltype);
        return true;
    }
    private bool HandleActorTetrisGamePassMessage(Message msg)
    {
        // After the Tetris stage is passed, the Tetris control and the first move control give way
        // to jump and the second move control.
        tetris.SetActive(false);
        jump.SetActive(true);
        move_1.SetActive(false);
        move_2.SetActive(true);
        return true;
    }
    private bool HandleSwitchControllerPageMessage(Message msg)
    {
        var message = msg as ControllerPageSwitchMessage;
        // Only Default shows move_1; SliderStatic and every other mode hide it.
        switch (message.controllerMode)
        {
            case ControllerMode.Default:
                move_1.SetActive(true);
                break;
            case ControllerMode.SliderStatic:
                move_1.SetActive(false);
                break;
            default:
                move_1.SetActive(false);
                break;
        }
        return true;
    }
}
