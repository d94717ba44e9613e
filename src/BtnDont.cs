/*
 * A button that kills the local player on contact. It has no effect until a
 * SwitchLevelPageCloseMessage arrives. After that, when the locally controlled Player-tagged actor
 * enters it while not invincible, it broadcasts DontTouchButton with the button's index and marks
 * the player dead. Unless the button was already marked touched, it then fails the level after
 * deadTime seconds. IsTouch marks the button touched and hides btn_On.
 */
using DG.Tweening;
using GlobalMessage;
using UnityEngine;

/// <summary>
/// 玩家吃到消失
/// </summary>
public class BtnDont : MonoBehaviour
{
    [SerializeField]
    protected GameObject btn_On;

    [SerializeField]
    [Range(2, 3)]
    protected float deadTime = 2f;

    protected bool isTouch;


    /// <summary>
    /// False until the page-close message sets it; triggers do nothing before then.
    /// </summary>
    bool open;

    private void Awake()
    {
        isTouch = false;
    }

    private void Start()
    {
        MessagingSystem.Instance.AttachListener(typeof(SwitchLevelPageCloseMessage), new MessageHandlerDelegate(HandlSwitchPageCloseMessage));
    }

    private void OnDestroy()
    {
        if (MessagingSystem.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(SwitchLevelPageCloseMessage), new MessageHandlerDelegate(HandlSwitchPageCloseMessage));
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!open)
        {
            return;
        }
        if (PlayerController.Instance.IsInvincible)
        {
            return;
        }
        // Only the actor this client controls sends the broadcast, so each client reports its own
        // player.
        if (collision.gameObject.CompareTag("Player") && collision.TryGetComponent<Actor>(out Actor actor) && actor.hasController)
        {
            ETModel.C2C_Actor_Brocast message = new ETModel.C2C_Actor_Brocast()
            {
                Type = (int)ETModel.BrocastType.DontTouchButton,
                IParams = { 1, BaseDont.s_Instance.GetBtnDontListIndex(this) }
            };
            ETModel.SessionComponent.Instance.Session.Send(message);
            PlayerController.Instance.SetDead();

            // isTouch is read when the trigger fires; the delayed LevelFailed callback does not
            // check it again.
            if (!isTouch)
            {
                DOTween.Sequence().AppendInterval(deadTime).SetAutoKill().OnComplete(() =>
                {
                    ETModel.GameControllerComponentSystem.LevelFailed(ETModel.GameControllerComponent.Instance, (int)ETModel.Result.TouchButton);
                });
            }
        }
    }

    public void IsTouch()
    {
        isTouch = true;
        btn_On.SetActive(false);
    }

    private bool HandlSwitchPageCloseMessage(Message msg)
    {
        open = true;
        return false;
    }
}
