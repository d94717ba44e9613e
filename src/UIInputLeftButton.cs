/*
 * Left or right touch button for moving the local player. A press counts only after the pointer
 * has entered the button. On Tetris maps that still have target pieces, the press sends a
 * TetrisInput broadcast instead of setting StickX. Release and exit clear StickX only if it still
 * holds this button's direction.
 */
using DG.Tweening;
using ETModel;
using GlobalMessage;
using Google.Protobuf.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The pointer enter, exit, down and up handlers all share canControl and the actor's StickX.
/// </summary>
public class UIInputLeftButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {
    [SerializeField] private Image image;
    [SerializeField] private ButtonType type;
    private bool canControl;
    public enum ButtonType {
        Left,
        Right,
    }
    /// <summary>
    /// On re-enable, control is off and the stick is released, so no stale direction stays held.
    /// </summary>
    private void OnEnable () {
        canControl = false;
        image.color = Color.white;
        PlayerController.Instance.actor.StickX = 0;
    }
    public void OnPointerDown (PointerEventData eventData) {
        if (!canControl)
            return;

        switch (type) {
            case ButtonType.Left:
                if (PlayerController.Instance.curMapconfig.MapType.Equals (MapType.Tetris)) {
                    // When targetNumber is 0 or below, the button moves the player even on a
                    // Tetris map; otherwise it sends the piece input 0 for left (the right button
                    // sends 1).
                    if (Singleton<TetrisController>.Instance.targetNumber <= 0)
                        PlayerController.Instance.actor.StickX = -1;
                    else {
                        C2C_Actor_Brocast c2C_Actor_Brocast = new C2C_Actor_Brocast ();
                        c2C_Actor_Brocast.Type = (int)BrocastType.TetrisInput;
                        state = new RepeatedField<int> {
                            0
                        };
                        c2C_Actor_Brocast.IParams = state;
                        SessionComponent.Instance.Session.Send (c2C_Actor_Brocast);
                    }
                } else {
                    PlayerController.Instance.actor.StickX = -1;
                }
                break;
            case ButtonType.Right:
                if (PlayerController.Instance.curMapconfig.MapType.Equals (MapType.Tetris)) {
                    if (Singleton<TetrisController>.Instance.targetNumber <= 0)
                        PlayerController.Instance.actor.StickX = 1;
                    else {
                        C2C_Actor_Brocast c2C_Actor_Brocast = new C2C_Actor_Brocast ();
                        c2C_Actor_Brocast.Type = (int)BrocastType.TetrisInput;
                        state = new RepeatedField<int> {
                            1
                        };
                        c2C_Actor_Brocast.IParams = state;
                        SessionComponent.Instance.Session.Send (c2C_Actor_Brocast);
                    }
                } else {
                    PlayerController.Instance.actor.StickX = 1;
                }
                break;
        }

        image.color = Color.green;
    }

    /// <summary>
    /// Reused for each outgoing broadcast parameter list.
    /// </summary>
    private RepeatedField<int> state;
    public void OnPointerEnter (PointerEventData eventData) {
        canControl = true;
    }

    public void OnPointerExit (PointerEventData eventData) {
        canControl = false;
        // Leaving the button also releases it, so sliding a finger off stops the movement.
        OnPointerUp(eventData);
    }

    public void OnPointerUp (PointerEventData eventData) {
        image.color = Color.white;
        switch (type) {
            case ButtonType.Left:
                // Zeroes StickX only if it still points this way: releasing Left while Right has
                // set StickX to 1 leaves it at 1.
                if (PlayerController.Instance.actor.StickX == -1)
                    PlayerController.Instance.actor.StickX = 0;
                break;
            case ButtonType.Right:
                if (PlayerController.Instance.actor.StickX == 1)
                    PlayerController.Instance.actor.StickX = 0;
                break;
        }
    }
}
