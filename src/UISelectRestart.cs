using UnityEngine.UI;
using UnityEngine;
using ETModel;

/// <summary>
/// Restart vote. Each yes vote shows one avatar through ShowPlayerAvatar, and the level restarts
/// once the avatar count matches the actor count.
/// </summary>
public class UISelectRestart : BaseUI
{
    [SerializeField] protected GameObject middle;
    [SerializeField] protected GameObject bottom;
    [SerializeField] protected GameObject playerImage;
    [SerializeField] protected GameObject playerAvatar;

    // 其他
    [SerializeField] protected Button btnSelect;
    [SerializeField] protected Button btnYes;
    [SerializeField] protected Button btnNo;

    private Actor _actor;
    public static UISelectRestart s_Instance;

    private int _count;

    private void Awake()
    {
        s_Instance = this;
        _actor = PlayerController.Instance.actor;
        btnSelect.onClick.AddListener(ShowBottom);
        btnNo.onClick.AddListener(HideBottom);
        btnYes.onClick.AddListener(() => { SyncPlayerAvatar(); });
    }

    // 检测是否全员点击对应ActorId的按钮
    private void Update()
    {
        // Votes are only evaluated once an avatar has been shown for every actor.
        if (_count < GameController.Instance.allActors.Count) return;
        var idCount = GameController.Instance.allActors.Count;
        // Both the avatar count and the local vote value must equal the number of actors.
        if (_count.Equals(idCount) && _actor.voteRestartId.Equals(idCount))
        {
            // Reset before restarting so the next frame does not trigger a second restart.
            _actor.voteRestartId = 0;
            _count = 0;
            // 发刷新关卡指令
            GameController.Instance.LevelRestart();
        }
    }

    private void ShowBottom()
    {
        bottom.SetActive(true);
    }

    private void HideBottom()
    {
        bottom.SetActive(false);
    }

    private void SyncPlayerAvatar()
    {
        bottom.SetActive(false);
        btnSelect.gameObject.SetActive(false);

        // Stores the count at the time of voting plus one. For example, with two avatars already
        // shown this stores 3. ShowPlayerAvatar stores it again when this vote comes back, in the
        // server's order, so only the last voter in that order restarts.
        _actor.voteRestartId = _count + 1;
        var send = new C2C_Actor_Brocast
        {
            Type = (int)BrocastType.RestartVote,
        };
        SessionComponent.Instance.Session.Send(send);
    }

    public void ShowPlayerAvatar(int actorId)
    {
        middle.SetActive(true);
        // The world position is kept on reparenting, so the scale is forced back to one
        // afterwards.
        var avatar = Instantiate(playerAvatar, playerImage.transform, true);
        avatar.transform.localScale = Vector3.one;
        // Copy the material so that setting _BodyColor tints only this avatar, not every image
        // sharing the material.
        avatar.GetComponent<Image>().material = new Material(avatar.GetComponent<Image>().material);
        avatar.GetComponent<Image>()
            .material.SetColor("_BodyColor",
                GlobalData.Instance.colorsData[GameController.Instance.allActors[actorId].catColorId].bodyColor);
        if (actorId == _actor.id) _actor.voteRestartId = _count + 1;
        _count++;
    }
}
