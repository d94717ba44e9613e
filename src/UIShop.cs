/*
 * Runs the shop panel. Each purchase passes its reward to AdMgrHelper.ShowAD with 3 as the
 * callback: a random locked color, voice rounds, one skill draw, or one step toward a ten-draw.
 * Start builds the color items and labels from LocalDB and ClientStaticConfig, and ShowTips shows
 * the result popup for a reward. Results reach ShowTips through the shared fields _clr,
 * getOneSkill and rewards, so each callback sets its field before calling ShowTips, which clears
 * _clr and rewards after use. In groupItems, index 0 is the color or voice icon and index n
 * belongs to SkillType n.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using ETModel;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UIShop : BaseActivity
{
    [SerializeField] [Tooltip("颜色预制体")] private GameObject prefabeColor;

    [SerializeField] private Text useNumTxt;
    [SerializeField] private Text microphoneTxt;
    [SerializeField] private Text unLockProgTxt;
    [SerializeField] private Button micBtn;
    [SerializeField] private Button clrBtn;
    [SerializeField] private Text skillAdCountTxt;
    public GameObject Tips;
    [SerializeField] private GameObject closeTips;

    [SerializeField] private GridLayoutGroup layoutGroup;
    private List<Image> groupItems; // 获得技能提示内部项
    private Text tiptText;
    [SerializeField] private GameObject specialTip; // 抽卡特殊提示
    [SerializeField] private List<Text> skillCounts; // 拥有道具技能
    [SerializeField] private List<Text> skillGetCounts; // 获得的道具技能数量
    private ColorData _clr;
    private bool everUnlockMic;
    private SkillType getOneSkill;
    private List<ColorData> unlockColors; // 解锁的颜色（为0时关闭解锁颜色按钮）

    // 解锁语音常量sprite
    private Sprite groupItem_0_Sprite;

    private void Awake()
    {
        // Fits the panel to a 1136 by 640 aspect and only ever shrinks it, when the screen is
        // shorter than that aspect needs. For example, a 1920 by 1000 screen needs about 1081.7,
        // so the scale becomes about 0.92.
        var height = Screen.width * 640 / 1136f;
        if (height > Screen.height)
        {
            transform.localScale = Vector3.one * (Screen.height / height);
        }
    }

    protected override void Start()
    {
        base.Start();
        unlockColors = new List<ColorData>();
        foreach (var item in GlobalData.Instance.colorsData)
        {
            if (item.colorType != ColorType.Normal)
            {
                // Each non-normal color gets a copy of the template, named item plus its Id so a
                // later purchase can find it again. A false state from LocalDB means it is not yet
                // won, so the color joins unlockColors and its first child is shown.
                var obj = Instantiate(prefabeColor, prefabeColor.transform.parent);
                obj.GetComponent<Image>().color = item.bodyColor;
                obj.name = "item" + item.Id;
                if (LocalDB.GetColorState("lock_color_" + item.Id) == false)
                {
                    unlockColors.Add(item);
                    obj.transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    obj.transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }

        // The template is only a source for the copies, so it is hidden once they exist.
        prefabeColor.SetActive(false);
        // With voice permanently unlocked, the button and progress labels are disabled or hidden,
        // and everUnlockMic makes Buy_Mic clicks return before any ad.
        if (LocalDB.GetMicrophoEverState())
        {
            microphoneTxt.text = "已永久解锁语音";
            micBtn.interactable = false;
            micBtn.transform.Find("AD").gameObject.SetActive(false);
            useNumTxt.gameObject.SetActive(false);
            unLockProgTxt.gameObject.SetActive(false);
            everUnlockMic = true;
        }
        else
        {
            microphoneTxt.text =
                $"    一次解锁语音<color=red>x{ClientStaticConfig.Instance.VoiceNumber}</color>局";
            useNumTxt.text =
                $"剩余可用：<color=red>{LocalDB.GetMicrophoneUseNum() + LocalDB.GetDayMicrophoneNum()}局</color>";
            unLockProgTxt.text =
                $"<color=red>永久</color>解锁语音{LocalDB.GetMicrophoneEverNum()}/{ClientStaticConfig.Instance.PermanentVoiceNumber}";
        }

        // This is the same disabled state that the Buy_Color callback sets once the last color is
        // won.
        if (unlockColors.Count == 0)
        {
            clrBtn.interactable = false;
            clrBtn.transform.Find("AD").gameObject.SetActive(false);
            clrBtn.transform.Find("Text").GetComponent<Text>().text = "颜色已全部解锁";
            clrBtn.transform.Find("Text").localPosition = Vector3.zero;
        }

        tiptText = Tips.GetComponentInChildren<Text>();

        skillAdCountTxt.text = $"{LocalDB.GetSkillADCount()}/{ClientStaticConfig.Instance.SkillTenDrawADNum}";

        // 获得道具技能提示内部项、道具技能显示
        groupItems = new List<Image>(layoutGroup.GetComponentsInChildren<Image>(true));
        for (var i = 0; i < skillCounts.Count; i++)
        {
            // skillCounts[i] shows SkillType i + 1, matching the one-lower label index used in
            // ShowTips.
            skillCounts[i].text = $"{LocalDB.GetSkillCount((SkillType) (i + 1))})";
        }

        // The sprite is saved before any color tip clears item 0's sprite, so voice tips can put
        // it back.
        groupItem_0_Sprite = groupItems[0].sprite;
    }

    public override void Show(object data = null)
    {
        base.Show(data);
        // Non-null data hides closeTips and null shows it; the activeSelf checks only skip
        // redundant SetActive calls.
        if (data != null)
        {
            if (closeTips.activeSelf)
            {
                closeTips.SetActive(false);
            }
        }
        else
        {
            if (!closeTips.activeSelf)
            {
                closeTips.SetActive(true);
            }
        }
    }

    public void OnClick(GameObject gameObject)
    {
        // Buttons are told apart by GameObject name, so renaming one in the scene stops its case
        // from matching.
        switch (gameObject.name)
        {
            case "Buy_Color":
                OnClickColor(() =>
                {
                    // 默认解锁颜色
                    if (unlockColors.Count == 0) return;

                    // With no colors left, the callback returns before reporting or changing
                    // anything.
                    Reporter.Event("ColorUnlock");
                    // 随机获得颜色
                    var colorData = unlockColors[Random.Range(0, unlockColors.Count)];
                    // 保存颜色信息到本地
                    LocalDB.SetColorState("lock_color_" + colorData.Id, true);
                    // 隐藏商店图标
                    prefabeColor.transform.parent.Find("item" + colorData.Id).GetChild(0).gameObject.SetActive(false);
                    // _clr must be set before ShowTips, which reads it and then clears it.
                    // Removing the color afterwards keeps it from being drawn again.
                    _clr = colorData;
                    ShowTips(TipType.Color);
                    unlockColors.Remove(colorData);
                    if (unlockColors.Count == 0)
                    {
                        clrBtn.interactable = false;
                        clrBtn.transform.Find("AD").gameObject.SetActive(false);
                        clrBtn.transform.Find("Text").GetComponent<Text>().text = "颜色已全部解锁";
                        clrBtn.transform.Find("Text").localPosition = Vector3.zero;
                    }
                });
                break;
            case "Buy_Mic":
                // Once voice is permanent, no ad is shown.
                if (everUnlockMic) return;
                BuyArticle(() =>
                {
                    Reporter.Event("VoiceUnlock");
                    LocalDB.SetMicrophoneUseNum(ClientStaticConfig.Instance.VoiceNumber);
                    // The permanent state is read again after granting rounds, so this branch is
                    // taken as soon as LocalDB reports it.
                    if (LocalDB.GetMicrophoEverState())
                    {
                        ShowTips(TipType.VoiceEver);
                        Reporter.Event("VoiceFullUnlock");
                        microphoneTxt.text = "已永久解锁语音";
                        micBtn.interactable = false;
                        micBtn.transform.Find("AD").gameObject.SetActive(false);
                        useNumTxt.gameObject.SetActive(false);
                        unLockProgTxt.gameObject.SetActive(false);
                        everUnlockMic = true;
                    }
                    else
                    {
                        ShowTips(TipType.Voice);
                        useNumTxt.text = $"剩余可用：<color=red>{LocalDB.GetMicrophoneUseNum() + LocalDB.GetDayMicrophoneNum()}局</color>";
                        unLockProgTxt.text =
                            $"<color=red>永久</color>解锁语音{LocalDB.GetMicrophoneEverNum()}/{ClientStaticConfig.Instance.PermanentVoiceNumber}";
                    }
                });
                break;
            case "onedraw":
                LuckyDraw(OneDrawAction());
                break;
            case "tendraw":
                LuckyDraw(TenDrawAction());
                break;
        }
    }

    private void BuyArticle(Action action)
    {
        // BuyArticle, OnClickColor and LuckyDraw all make the same call, AdMgrHelper.ShowAD with 3
        // and the reward action.
        AdMgrHelper.ShowAD(3, action);
    }

    private void OnClickColor(Action action)
    {
        AdMgrHelper.ShowAD(3, action);
    }

    private void LuckyDraw(Action action)
    {
        AdMgrHelper.ShowAD(3, action);
    }

    // 获得单次抽奖结果
    private int GetOneDrawId()
    {
        // 算出总概率值
        var probability = 0;
        // A total of 0, as with an empty list, makes the roll 0. No running total is then above
        // it, so the fallback 0 is returned.
        foreach (var item in ActivityConfigMgr.s_Instance.OneDrawData)
        {
            probability += item.Probability;
        }

        // 生成0到概率值间随机数
        var rangeNum = Random.Range(0, probability);

        // 验证得出结果
        var countedP = 0;
        foreach (var item in ActivityConfigMgr.s_Instance.OneDrawData)
        {
            // 随机数在计数概率值内
            countedP += item.Probability;
            // This is a weighted pick over the integer range, which excludes the total. With
            // weights 50, 30 and 20 the roll lies in 0 to 99; a roll of 65 passes the running
            // total of 50 and stops at 80, giving the second entry's Id.
            if (rangeNum < countedP)
            {
                return item.Id;
            }
        }

        // 保险返回
        return 0;
    }

    private Action OneDrawAction()
    {
        return () =>
        {
            // Draw Ids start at 0 and skill types here start at 1, so Id 0 becomes SkillType 1.
            // getOneSkill must be set before ShowTips reads it.
            getOneSkill = (SkillType) (GetOneDrawId() + 1);
            LocalDB.SetSkillCount(getOneSkill, 1);
            ShowTips(TipType.OneDraw);
            Reporter.Event("SkillADGet");
        };
    }

    private Action TenDrawAction()
    {
        return () =>
        {
            var max = ClientStaticConfig.Instance.SkillTenDrawADNum;
            // The ad count is stored in LocalDB, so progress carries over between visits. With
            // SkillTenDrawADNum 5, the fourth ad shows 4/5, and the fifth rolls the rewards,
            // resets the count and shows 0/5.
            LocalDB.SetSkillADCount(LocalDB.GetSkillADCount() + 1);
            if (LocalDB.GetSkillADCount() >= max)
            {
                TenDrawReward();
                LocalDB.SetSkillADCount(0);
                ShowTips(TipType.TenDraw);
                Reporter.Event("SkillTenADGet");
            }

            skillAdCountTxt.text = $"{LocalDB.GetSkillADCount()}/{max}";
        };
    }

    /// <summary>
    /// TenDrawReward fills this and the TenDraw case of ShowTips saves each entry to LocalDB and
    /// then clears it, so the two must run in that order.
    /// </summary>
    private Dictionary<SkillType, int> rewards = new Dictionary<SkillType, int>();

    // 获得十次抽奖奖励
    private void TenDrawReward()
    {
        // 有无全技能
        var special = false;
        var total = 0;
        var totals = new List<int>();
        var skillDraws = GlobalData.Instance.skillDrawDatas;
        foreach (var item in ActivityConfigMgr.s_Instance.TenDrawData)
        {
            // Running totals: totals[j] pairs with skillDraws[j] by index, so both lists must be in
            // the same order.
            total += item.Probability;
            totals.Add(total);
        }


        for (var i = 0; i < 10; i++)
        {
            // Ten picks. A roll goes to the first entry whose running total is above it.
            var roll = Random.Range(0, total);
            // With weights 60, 30 and 10 the totals are 60, 90 and 100, so a roll of 75 lands on
            // the second entry.
            for (var j = 0; j < totals.Count; j++)
            {
                if (roll < totals[j])
                {
                    // A single-type entry adds its Num to that one skill.
                    if (skillDraws[j].skillTypes.Count == 1)
                    {
                        var type = skillDraws[j].skillTypes[0];
                        if (rewards.ContainsKey(type))
                        {
                            rewards[type] += skillDraws[j].Num;
                        }
                        else
                        {
                            rewards.Add(type, skillDraws[j].Num);
                        }

                        // This break leaves only the entry search; the outer loop goes on to the
                        // next of the ten rolls.
                        break;
                    }
                    else
                    {
                        // An entry with several types adds its Num to each of them and marks the
                        // draw as special.
                        for (var k = skillDraws[j].skillTypes.Count - 1; k >= 0; k--)
                        {
                            var type = skillDraws[j].skillTypes[k];
                            if (rewards.ContainsKey(type))
                            {
                                rewards[type] += skillDraws[j].Num;
                            }
                            else
                            {
                                rewards.Add(type, skillDraws[j].Num);
                            }
                        }

                        special = true;
                        break;
                    }
                }
            }
        }

        // The special tip shows if any of the ten rolls hit a multi-skill entry.
        if (special)
        {
            specialTip.SetActive(true);
        }
    }

    private enum TipType
    {
        Color, // 解锁颜色
        Voice, // 语音
        VoiceEver, // 永久语音
        OneDraw, // 抽奖一次
        TenDraw, // 抽奖十次
    }

    /// <summary>
    ///  显示相应提示
    /// </summary>
    /// <param name="tipType">提示类型</param>
    private void ShowTips(TipType tipType)
    {
        Tips.SetActive(true);
        int index;
        // 隐藏提示项
        for (var i = 0; i < groupItems.Count; i++)
        {
            // Every item is hidden first, so each tip shows only its own items.
            if (groupItems[i].gameObject.activeSelf)
            {
                groupItems[i].gameObject.SetActive(false);
            }
        }

        switch (tipType)
        {
            case TipType.Color:
                groupItems[0].gameObject.SetActive(true);
                // Color tips show item 0 as a plain swatch, with no sprite and tinted with the won
                // color. _clr is then cleared.
                groupItems[0].sprite = null;
                groupItems[0].color = _clr.bodyColor;
                tiptText.text = "恭喜获得" + ConvertColorIdToColorName(_clr);
                _clr = null;
                break;
            case TipType.Voice:
                groupItems[0].gameObject.SetActive(true);
                // Voice tips restore the sprite saved in Start and a white tint, undoing any
                // earlier color tip.
                groupItems[0].sprite = groupItem_0_Sprite;
                groupItems[0].color = Color.white;
                tiptText.text = "恭喜获得" + ClientStaticConfig.Instance.VoiceNumber + "局语音使用权";
                break;
            case TipType.VoiceEver:
                groupItems[0].gameObject.SetActive(true);
                groupItems[0].sprite = groupItem_0_Sprite;
                groupItems[0].color = Color.white;
                tiptText.text = "恭喜获得永久语音使用权";
                break;
            case TipType.OneDraw:
                // A skill type not listed here leaves the previous tip text in place.
                switch (getOneSkill)
                {
                    case SkillType.Invincible:
                        tiptText.text = "恭喜获得无敌x1";
                        break;
                    case SkillType.Aircraft:
                        tiptText.text = "恭喜获得飞机x1";
                        break;
                    case SkillType.DoubleJump:
                        tiptText.text = "恭喜获得二段跳x1";
                        break;
                    case SkillType.SuperJump:
                        tiptText.text = "恭喜获得超级跳跃x1";
                        break;
                    case SkillType.BulletGun:
                        tiptText.text = "恭喜获得吸收枪x1";
                        break;
                    case SkillType.GravityGun:
                        tiptText.text = "恭喜获得引力枪x1";
                        break;
                }

                // The enum value is the item index and the count labels sit one lower, so
                // SkillType 2 uses groupItems[2] and skillCounts[1]. The get-count label is
                // emptied because a single draw shows no multiplier.
                index = (int) getOneSkill;
                groupItems[index].gameObject.SetActive(true);
                skillCounts[index - 1].text = $"{LocalDB.GetSkillCount(getOneSkill)})";
                skillGetCounts[index - 1].text = "";

                break;
            case TipType.TenDraw:
                foreach (var item in rewards)
                {
                    index = (int) item.Key;
                    groupItems[index].gameObject.SetActive(true);
                    // Rewards are written to LocalDB here rather than in TenDrawReward. Each label
                    // shows the stored count, and the get-count label shows the xN won.
                    LocalDB.SetSkillCount(item.Key, item.Value);
                    skillCounts[index - 1].text = $"{LocalDB.GetSkillCount(item.Key)})";
                    skillGetCounts[index - 1].text = $"x{item.Value}";
                }

                tiptText.text = "获得海量道具";
                // Clearing the rewards lets the next ten-draw start from empty.
                rewards.Clear();
                break;
        }
    }

    private string ConvertColorIdToColorName(ColorData clr)
    {
        var name = "";
        // Ids 10 to 19 map to a colored rich-text name; any other Id gives no name.
        switch (clr.Id)
        {
            case 10:
                name = "<color=#FF5CAB>玫红</color>";
                break;
            case 11:
                name = "<color=#000000>黑白</color>";
                break;
            case 12:
                name = "<color=#89FF00>翠绿</color>";
                break;
            case 13:
                name = "<color=#00FFF9>亮蓝</color>";
                break;
            case 14:
                name = "<color=#FFFFFF>白黑</color>";
                break;
            case 15:
                name = "<color=#FFFF00>亮黄</color>";
                break;
            case 16:
                name = "<color=#FAC8C8>粉嫩</color>";
                break;
            case 17:
                name = "<color=#2CC8B5>蒂芙尼蓝</color>";
                break;
            case 18:
                name = "<color=#444054>暗黑</color>";
                break;
            case 19:
                name = "<color=#FFA300>亮橙</color>";
                break;
        }

        return name;
    }
}
