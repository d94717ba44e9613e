/*
 * Builds a color-picker grid from the global color list and tracks, per color Id, whether each
 * color is open, locked, held by the local player or held by another player. Awake creates one
 * cell per color and marks every player's current color; colorStates is the shared table that
 * OnClick, ChangeColor and the message handler read and update. A local click changes the player's
 * color, sends C2C_Actor_ChangeColor and redraws, while incoming changes from others redraw with
 * the other-player marker. A fifteen-second countdown ends the selection by completing the level.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ETModel;

public class UIColorSelect : BaseUI
{
    private GamerComponent gameComp;
    /// <summary>
    /// Indexed by color Id, so every Id in colorsData must lie in 0..Count-1; holds ColorState
    /// values cast to int.
    /// </summary>
    private int[] colorStates;

    [SerializeField]
    [Tooltip("颜色预制体")]
    private GameObject prefabeColor;
    [SerializeField]
    [Tooltip("颜色生成的父级")]
    private Transform colorParent;

    [SerializeField]
    private Text TimeDownText;
    /// <summary>
    /// Seconds left; UpdateTime lowers it once per second and completes the level when it reaches
    /// zero.
    /// </summary>
    private int timeDown = 15;

    void Awake()
    {
        gameComp = Game.Scene.GetComponent<GamerComponent>();

        colorStates = new int[GlobalData.Instance.colorsData.Count];

        foreach (var item in GlobalData.Instance.colorsData)
        {

            GameObject colorGo = Instantiate(prefabeColor, colorParent);
            colorGo.GetComponent<Image>().color = item.bodyColor;
            // The cell name is the only link back to the color: OnClick strips the four-character
            // prefix, so "item7" yields Id 7.
            colorGo.name = "item" + item.Id;
            bool isLock = LocalDB.GetColorState("lock_color_" + item.Id);
            // A cell is open when its stored lock_color flag is true or its colorType is 0; either
            // way the lock icon is hidden and the loop moves on.
            if (isLock || (int)item.colorType == 0)
            {
                colorGo.transform.Find("lock").gameObject.SetActive(false);
                colorStates[item.Id] = (int)ColorState.normal;
                continue;
            }
            else
            {
                colorGo.transform.Find("lock").gameObject.SetActive(true);
                colorStates[item.Id] = (int)ColorState.Lock;
            }
        }
        // The template is deactivated only after the loop, so each clone was copied from an active
        // prefab and stays visible.
        prefabeColor.SetActive(false);

        //我自身
        colorParent.Find("item" + gameComp.myGamer.actor.catColorId).transform.Find("selected_self").gameObject.SetActive(true);
        colorStates[gameComp.myGamer.actor.catColorId] = (int)ColorState.self_select;

        //其他玩家
        foreach (Gamer gamer in gameComp.idGamers.Values)
        {
            // Players are told apart by RoomID; everyone else gets the selected_other marker on
            // their current color.
            if (gamer.RoomID != gameComp.myGamer.RoomID) //不是自己
            {
                colorParent.Find("item" + gamer.actor.catColorId).transform.Find("selected_other").gameObject.SetActive(true);
                colorStates[gamer.actor.catColorId] = (int)ColorState.other_select;
            }
        }
        TimeDownText.text = timeDown.ToString();
        // First tick after one second, then every second, so 15 ticks bring timeDown to zero.
        InvokeRepeating("UpdateTime", 1.0f, 1.0f);
    }


    public void OnClick(GameObject obj)
    {
        int id = int.Parse(obj.name.Substring(4));
        // Any state whose numeric value is above zero blocks the click, leaving the color and the
        // network untouched.
        if (colorStates[id] > 0)
        {
            return;
        }

        //之前选中的
        int preId = gameComp.myGamer.actor.catColorId;
        gameComp.myGamer.actor.SetColor(id);
        //发送消息
        C2C_Actor_ChangeColor changeMsg = new C2C_Actor_ChangeColor();
        changeMsg.UserID = gameComp.myGamer.UserID;
        changeMsg.ColorId = id;
        SessionComponent.Instance.Session.Send(changeMsg);

        ChangeColor(preId, id);
    }

    /// <summary>
    /// Clears the owner's marker on the old color and marks it normal, then sets the marker and
    /// state on the new one; another player moving from 3 to 5 turns item3/selected_other off,
    /// stores normal at 3, and turns item5/selected_other on with other_select at 5.
    /// </summary>
    public void ChangeColor(int preId, int newId, bool isSelf = true)
    {
        string owner = isSelf ? "self" : "other";
        colorParent.transform.Find("item" + preId).Find("selected_"+ owner).gameObject.SetActive(false);
        colorStates[preId] = (int)ColorState.normal;

        colorParent.transform.Find("item" + newId).Find("selected_" + owner).gameObject.SetActive(true);

        colorStates[newId] = isSelf ? (int)ColorState.self_select : (int)ColorState.other_select ;
    }

    protected override void mHandMsg(MsgType msg, object body = null)
    {
        switch (msg)
        {
            case MsgType.ChangeColor:
                C2C_Actor_ChangeColor changeMsg = body as C2C_Actor_ChangeColor;
                // The local player's own echo is skipped because OnClick already applied it.
                if (changeMsg.UserID != gameComp.myGamer.UserID)
                {
                    //他人选中颜色发生变化
                    Gamer gamer = gameComp.Get(changeMsg.UserID);
                    int preId = gamer.actor.catColorId;
                    int newId = changeMsg.ColorId;
                    gamer.actor.SetColor(newId);

                    ChangeColor(preId, newId, false);
                }
                break;
        }
    }

    private void UpdateTime()
    {
        if (timeDown > 0)
        {
            timeDown--;
            TimeDownText.text = timeDown.ToString();
            if (timeDown == 0)
            {
                GameControllerComponentSystem.LevelCompleted(GameControllerComponent.Instance);
                // Stops further repeats; the timeDown guard alone would leave the invocation
                // scheduled.
                this.CancelInvoke("UpdateTime");
            }
        }
    }

}
