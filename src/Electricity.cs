/*
 * A hazard that stays inactive until a SwitchLevelPageCloseMessage arrives. After that, any player
 * touching it kills the local player if that player is the controlled actor. While no electricity
 * broadcast has been recorded, it also sends an IsElectricity broadcast and schedules a level
 * failure after fallTime, with a result chosen by type.
 */
using UnityEngine;
using DG.Tweening;
using GlobalMessage;

public class Electricity : MonoBehaviour
{
    [Range(0, 3)]
    [SerializeField]
    protected float fallTime = 2f;
    public enum DeadType
    {
        TouchElectricity,
        TouchWall
    }
    [SerializeField]
    protected DeadType type;

    /// <summary>
    /// Stays false until the page-close message arrives, so contacts before then are ignored.
    /// </summary>
    private bool open = false;
    // Start is called before the first frame update
    void Start()
    {
        MessagingSystem.Instance.AttachListener(typeof(SwitchLevelPageCloseMessage), HandlSwitchPageCloseMessage);
    }
    void OnDestroy()
    {
        if (SingletonComponent<MessagingSystem>.IsAlive)
            MessagingSystem.Instance.DetachListener(typeof(SwitchLevelPageCloseMessage), HandlSwitchPageCloseMessage);
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!open) return;

        // While invincible, the player takes no death and no level-failure broadcast.
        if (PlayerController.Instance.IsInvincible)
        {
            return;
        }

        if (collision.gameObject.CompareTag("Player"))
        {
            if (collision.TryGetComponent<Actor>(out var actor))
            {
                if (actor.hasController)
                {
                    PlayerController.Instance.SetDead();
                }
                //防止传动特性特效冲突,加入一个电力同步脚本
                //判断是否接受到自我广播的效果
                if (PropManager.Instance.syncElectricity.isElectricity == false)
                {
                    // This is sent on every contact for as long as isElectricity stays false.
                    ETModel.C2C_Actor_Brocast message = new ETModel.C2C_Actor_Brocast
                    {
                        Type = (int)ETModel.BrocastType.IsElectricity
                    };
                    ETModel.SessionComponent.Instance.Session.Send(message);

                    switch (type)
                    {
                        case DeadType.TouchElectricity:
                            // For example, with fallTime 2 and type TouchElectricity, LevelFailed
                            // with TouchRed fires 2 s after the contact.
                            DOTween.Sequence().AppendInterval(fallTime).OnComplete(() => {
                                ETModel.GameControllerComponentSystem.LevelFailed(ETModel.GameControllerComponent.Instance, (int)ETModel.Result.TouchRed);

                            }).SetAutoKill(true);
                            break;
                        case DeadType.TouchWall:
                            DOTween.Sequence().AppendInterval(fallTime).OnComplete(() => {
                                ETModel.GameControllerComponentSystem.LevelFailed(ETModel.GameControllerComponent.Instance, (int)ETModel.Result.TouchWall);

                            }).SetAutoKill(true);
                            break;
                    }
                }
            }
        }
    }

    private bool HandlSwitchPageCloseMessage(Message msg)
    {
        open = true;
        // Returns false from the listener, as Fan's handler does.
        return false;
    }
}
