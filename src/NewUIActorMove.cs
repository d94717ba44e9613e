/*
 * Turns touch input into the actor's stick values under three control modes, read from local
 * storage and switchable at runtime by a message. In slider mode the slider value, resting at 1,
 * sets StickX from its offset and snaps back on release. In joystick mode a press shows the stick
 * at the touch point, dragging moves the knob within movementRange and sets stick values, and
 * release hides it and zeroes both axes. In the default mode the controls are hidden and the
 * slider is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ETModel;

public class NewUIActorMove : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler {
    private Slider slider;
    [SerializeField]
    private GameObject handleSlideArea,
        background,
        controller_3;
    [SerializeField]
    private Transform point;

    private Vector3 orginPos;

    public float movementRange = 40f;
    private ControllerMode controllerMode;

    private MapConfig map;

    void Start () {
        slider = GetComponentInChildren<Slider> ();
        // 1 is the rest value because SliderValueChange subtracts 1 to get StickX; for example a
        // value of 1.5 gives StickX 0.5.
        slider.value = 1;
        slider.onValueChanged.RemoveAllListeners ();
        slider.onValueChanged.AddListener ((float a) => {
            SliderValueChange ();
        });
        UpdateActorControllerPage (LocalDB.GetControllerMode ());

        map = PlayerController.Instance.curMapconfig;

        GlobalMessage.MessagingSystem.Instance.AttachListener(typeof(GlobalMessage.ControllerPageSwitchMessage), HandleSwitchControllerPageMessage);
    }

    private void OnDestroy()
    {
        // Skips detaching when the messaging singleton is no longer alive, as can happen while the
        // scene is torn down.
        if (global::SingletonComponent<GlobalMessage.MessagingSystem>.IsAlive)
        {
            GlobalMessage.MessagingSystem.Instance.DetachListener(typeof(GlobalMessage.ControllerPageSwitchMessage), HandleSwitchControllerPageMessage);
        }
    }

    void SliderValueChange () {
        PlayerController.Instance.actor.StickX = slider.value - 1;
    }

    public void OnPointerUp (PointerEventData eventData) {
        switch (controllerMode) {
            case ControllerMode.SliderStatic:
                slider.value = 1;
                break;
            case ControllerMode.RemoteSensing:
                controller_3.SetActive (false);
                point.position = orginPos;
                PlayerController.Instance.actor.StickX = 0;
                PlayerController.Instance.actor.StickY = 0;
                break;
        }
    }

    public void OnPointerDown (PointerEventData eventData) {
        Vector3 pressPos = eventData.position;
        switch(controllerMode)
        {
            case ControllerMode.SliderStatic:

                break;
            case ControllerMode.RemoteSensing:
                controller_3.SetActive(true);
                controller_3.transform.position = pressPos;
                // The press point becomes the drag origin: OnDrag measures offsets from it and
                // OnPointerUp returns the knob here.
                orginPos = pressPos;
                break;
        }
    }

    public void OnDrag (PointerEventData eventData) {
        // Only the joystick follows a drag; the slider takes its own.
        if (controllerMode != ControllerMode.RemoteSensing) return;
        Vector2 offset = Vector2.zero;
        // 横向
        float offsetX = eventData.position.x - orginPos.x;
        offsetX = Mathf.Clamp (offsetX, -movementRange, movementRange);
        offset.x = offsetX;

        // Vertical input is used only while flying; otherwise StickY keeps whatever value it had.
        if (PlayerController.Instance.actor.actorAniData.CurState == ActorState.Fly) {// 纵向
            float offsetY = eventData.position.y - orginPos.y;
            offsetY = Mathf.Clamp (offsetY, -movementRange, movementRange);
            offset.y = offsetY;
            // The knob is held inside a square of half-width movementRange around the origin,
            // while the stick value below is limited to a circle.
            point.position = new Vector3 (orginPos.x + offset.x, orginPos.y + offset.y, orginPos.z);
            // Example with movementRange 40: a drag of (60, 40) clamps to (40, 40), scales to (1,
            // 1), and since its squared length 2 exceeds 1 it is normalized to about (0.71, 0.71).
            offset /= movementRange;
            if (offset.sqrMagnitude > 1)
                offset = offset.normalized;
            PlayerController.Instance.actor.StickX = offset.x;
            PlayerController.Instance.actor.StickY = offset.y;
        } else {
            point.position = new Vector3 (orginPos.x + offsetX, orginPos.y, orginPos.z);
            // Already clamped to plus or minus movementRange, so 20 pixels right with range 40
            // gives StickX 0.5.
            offsetX /= movementRange;
            PlayerController.Instance.actor.StickX = Mathf.Clamp (offsetX, -1f, 1f);
        }
    }

    private void UpdateActorControllerPage(ControllerMode mode)
    {
        // The pointer handlers switch on this field, so changing it also changes how the next
        // press, drag and release behave.
        controllerMode = mode;
        switch (controllerMode) { 
            case ControllerMode.Default:
                background.SetActive(false);
                handleSlideArea.SetActive(false);
                controller_3.SetActive(false);
                slider.interactable = false;
            break;
            case ControllerMode.SliderStatic:
                background.SetActive(true);
                handleSlideArea.SetActive(true);
                slider.interactable = true;
                break;
            case ControllerMode.RemoteSensing:
                slider.interactable = false;
                background.SetActive(true);
                handleSlideArea.SetActive(false);
                slider.interactable = false;
                break;
        }
    }

    private bool HandleSwitchControllerPageMessage(GlobalMessage.Message msg)
    {
        GlobalMessage.ControllerPageSwitchMessage message = msg as GlobalMessage.ControllerPageSwitchMessage;
        UpdateActorControllerPage(message.controllerMode);
        return true;
    }
}
