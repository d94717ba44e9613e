/*
 * Action buttons for the local player: jump, door switching, flying, Tetris rotate and fall,
 * shooting and the gravity gun. OnPointerDown branches on the configured ButtonType. It sends
 * network messages directly or sets PlayerController flags, and Top and Down are deferred to
 * Update through two flags. Release always resets StickY, whatever the type.
 */
using DG.Tweening;
using ETModel;
using GlobalMessage;
using Google.Protobuf.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIInputRightButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    [SerializeField] private Image image;
    [SerializeField] private ButtonType type;
    /// <summary>
    /// Set by a Top press and used in the next Update to run OnClickUp once.
    /// </summary>
    private bool clickUp;
    /// <summary>
    /// Set by a Down press and used in the next Update to run OnClickDown once.
    /// </summary>
    private bool clickDown;

    public enum ButtonType {
        Top,
        Down,
        FlyUp,
        FlyDown,
        Rotate,
        Fall,
        Fire,
        GravityGun
    }
    private RepeatedField<int> state;
    private TipContent.TipData tipData;

    /// <summary>
    /// Pending Down is handled before pending Up, and each flag is cleared right after its one run.
    /// </summary>
    void Update () {
        if (clickDown) {
            OnClickDown ();
            clickDown = false;
        }
        if (clickUp) {
            OnClickUp ();
            clickUp = false;
        }
    }

    public void OnPointerDown (PointerEventData eventData) {
        switch (type) {
            case ButtonType.Top:
                clickUp = true;
                break;
            case ButtonType.Down:
                clickDown = true;
                break;
            case ButtonType.FlyUp:
                // In RemoteSensing mode the vertical stick is left alone, but the door check still
                // runs.
                if (LocalDB.GetControllerMode () != ControllerMode.RemoteSensing)
                    PlayerController.Instance.actor.StickY = 1;
                // Entering a door needs both canEnterDoor and the player being on layer 11; State
                // 1 is sent for entering.
                if (PlayerController.Instance.canEnterDoor && PlayerController.Instance.gameObject.layer == 11) {
                    C2C_Actor_SwitchDoor c2C_Actor_SwitchDoor = new C2C_Actor_SwitchDoor ();
                    c2C_Actor_SwitchDoor.State = 1;
                    SessionComponent.Instance.Session.Send (c2C_Actor_SwitchDoor);
                }
                break;
            case ButtonType.FlyDown:
                if (LocalDB.GetControllerMode () != ControllerMode.RemoteSensing)
                    PlayerController.Instance.actor.StickY = -1;
                // Off layer 11, a press sends State 0.
                if (PlayerController.Instance.gameObject.layer != 11) {
                    C2C_Actor_SwitchDoor c2C_Actor_SwitchDoor = new C2C_Actor_SwitchDoor ();
                    c2C_Actor_SwitchDoor.State = 0;
                    SessionComponent.Instance.Session.Send (c2C_Actor_SwitchDoor);
                }
                break;
            case ButtonType.Rotate:
                C2C_Actor_Brocast c2C_Actor_Brocast = new C2C_Actor_Brocast ();
                c2C_Actor_Brocast.Type = (int)BrocastType.TetrisInput;
                // Tetris inputs use 2 for rotate and 3 for fall; the left and right buttons use 0
                // and 1.
                state = new RepeatedField<int> {
                    2
                };
                c2C_Actor_Brocast.IParams = state;
                SessionComponent.Instance.Session.Send (c2C_Actor_Brocast);
                break;
            case ButtonType.Fall:
                C2C_Actor_Brocast c2C_Actor_Brocast1 = new C2C_Actor_Brocast ();
                c2C_Actor_Brocast1.Type = (int)BrocastType.TetrisInput;
                state = new RepeatedField<int> {
                    3
                };
                c2C_Actor_Brocast1.IParams = state;
                SessionComponent.Instance.Session.Send (c2C_Actor_Brocast1);
                break;
            case ButtonType.Fire:
                // Inside a door, the press shows a red tip and returns before the button turns
                // green.
                if (PlayerController.Instance.actor.inDoor) {
                    tipData.setValues("进门后无法使用吸收枪！", Color.red, FontStyle.Bold);
                    MsgFacade.SendMsg(MsgType.ShowTipNew, tipData);
                    return;
                }
                // Firing is allowed only when the bullet stored under the local actor's id reports
                // canShoot.
                if (BulletManager.instance.bulletList[PlayerController.Instance.actor.id].GetComponent<Bullet>().canShoot)
                    PlayerController.Instance.GetComponentInChildren<Gun>().fire = true;
                break;
            case ButtonType.GravityGun:
                if (PlayerController.Instance.actor.inDoor) {
                    tipData.setValues("进门后无法使用引力枪！", Color.red, FontStyle.Bold);
                    MsgFacade.SendMsg(MsgType.ShowTipNew, tipData);
                    return;
                }
                // Toggles the gun: a closed gun sends [0,0,0]; an open gun goes through
                // CloseGravityGun.
                if (!Singleton<PropManager>.Instance.syncGravityGun.m_actor.isOpenGun) {
                    state = new RepeatedField<int> {
                        0,
                        0,
                        0
                    };
                    GameControllerComponentSystem.BrocastActorMessage(GameControllerComponent.Instance, BrocastType.GravityGun, state);
                } else {
                    CloseGravityGun();
                }
                break;
        }
        image.color = Color.green;
    }

    /// <summary>
    /// Sends [3, held actor's id, 0] when the gun holds an actor, otherwise [1, 0, 0].
    /// </summary>
    private void CloseGravityGun()
    {
        if (Singleton<PropManager>.Instance.syncGravityGun.m_actor.beAttackedActor != null)
        {
            state = new RepeatedField<int> {
                3,
                Singleton<PropManager>.Instance.syncGravityGun.m_actor.beAttackedActor.id,
                0
            };
            GameControllerComponentSystem.BrocastActorMessage(GameControllerComponent.Instance, BrocastType.GravityGun, state);
        }
        else
        {
            state = new RepeatedField<int> {
                1,
                0,
                0
            };
            GameControllerComponentSystem.BrocastActorMessage(GameControllerComponent.Instance, BrocastType.GravityGun, state);
        }
    }

    public void OnPointerUp (PointerEventData eventData) {
        image.color = Color.white;
        // Clears StickY for every button type, not only FlyUp and FlyDown.
        PlayerController.Instance.actor.StickY = 0;
    }

    public void OnClickUp()
    {
        if (PlayerController.Instance.canEnterDoor && PlayerController.Instance.gameObject.layer == 11)
        {
            C2C_Actor_SwitchDoor c2C_Actor_SwitchDoor = new C2C_Actor_SwitchDoor();
            c2C_Actor_SwitchDoor.State = 1;
            SessionComponent.Instance.Session.Send(c2C_Actor_SwitchDoor);

            // Entering a door while the gravity gun is open also closes it.
            if (Singleton<PropManager>.Instance.syncGravityGun.m_actor.isOpenGun)
                CloseGravityGun();
        }
        else
        {
            // With no door to enter, Top means jump; the jump is only flagged here, not run.
            PlayerController.Instance.needJump = true;
        }
    }
    public void OnClickDown()
    {
        if (PlayerController.Instance.gameObject.layer != 11)
        {
            C2C_Actor_SwitchDoor c2C_Actor_SwitchDoor = new C2C_Actor_SwitchDoor();
            c2C_Actor_SwitchDoor.State = 0;
            SessionComponent.Instance.Session.Send(c2C_Actor_SwitchDoor);
        }
    }
}
