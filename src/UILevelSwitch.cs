/*
 * Level-switch banner shown between attempts. OnEnable displays "level/total" and a restart reason
 * chosen from resetType, then schedules DisableUI after 5 seconds. DisableUI moves the panel off
 * screen and either queues the close message or opens the skill vote. It then lets the Tetris and
 * prop systems resume if they exist.
 */
using GlobalMessage;
using UnityEngine;
using UnityEngine.UI;

public class UILevelSwitch : BaseUI
{
    [SerializeField] private Text level;
    [SerializeField] private Text promt;
    [SerializeField] private GameObject background;

    void OnEnable()
    {
        background.SetActive(true);
        AdMgrHelper.ShowAD(ETModel.ClientStaticConfig.Instance.EnableLevelSwitchAD);

        // LevelNumber is joined into the format string, so level 3 with LevelNumber 20 shows
        // "3/20".
        level.text = string.Format("{0}/"+ETModel.ClientStaticConfig.Instance.LevelNumber, GameController.Instance.m_level);
        // A resetType with no case here keeps whatever prompt text was there before.
        switch (GameController.Instance.resetType)
        {
            case (int)ETModel.Result.TouchRed:
                promt.text = "玩家被电击，重新开始关卡";
                break;
            case (int)ETModel.Result.CountDown:
                promt.text = "倒计时结束，重新开始关卡";
                break;
            case (int)ETModel.Result.Restart:
                promt.text = "所有玩家选择,重新开始关卡";
                break;
            case (int)ETModel.Result.TouchButton:
                promt.text = "玩家踩下按钮，重新开始关卡";
                break;
            case (int)ETModel.Result.TouchWall:
                promt.text = "玩家撞墙，重新开始关卡";
                break;
            case (int)ETModel.Result.Tetris:
                promt.text = "玩家无法移动方块，重新开始关卡";
                break;
            case (int)ETModel.Result.Ball:
                promt.text = "球全部消失，重新开始关卡";
                break;
            case (int)ETModel.Result.OtherQuit:
                promt.text = "玩家掉线，重新开始关卡";
                break;
            case (int)ETModel.Result.RedLight:
                promt.text = "有玩家红灯行走，重新开始关卡";
                break;
            case (int)ETModel.Result.Monster:
                promt.text = "有玩家被怪兽抓到，重新开始关卡";
                break;

        }

        Invoke("DisableUI", 5);
    }



    private void DisableUI()
    {
        // The panel is moved far off screen rather than deactivated; a Vector2 puts it at (1000,
        // 1000, 0).
        transform.localPosition = Vector2.one * 1000;

        if (!GameController.Instance.isVote)
        {
            MessagingSystem.Instance.QueueMessage(new SwitchLevelPageCloseMessage());
        }
        else
        {
            UIManager.Instance.ShowUI("SkillUseVote");
        }
        // Each singleton is touched only if it has been initialised, so menus without Tetris or
        // props do not create one.
        if (Singleton<TetrisController>.IsInitialied) Singleton<TetrisController>.Instance.isStart = true;
        if (Singleton<PropManager>.IsInitialied)
            Singleton<PropManager>.Instance.isReceiveSyncMsg = true;

    }
}
