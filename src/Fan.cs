/*
 * After the page-close message, pushes anything on layer 11, the local player's layer, by setting
 * the player's velocity_X to speed. It clears velocity_X on exit and on destroy so the push does
 * not persist.
 */
using UnityEngine;
using GlobalMessage;

public class Fan : MonoBehaviour
{
    [Range(0, 5)]
    public float speed;
    private Vector2 velocity;
    private bool start;
    // Start is called before the first frame update
    void Start()
    {
        MessagingSystem.Instance.AttachListener(typeof(SwitchLevelPageCloseMessage), HandlSwitchPageCloseMessage);
    }
    void OnDestroy()
    {
        if (SingletonComponent<MessagingSystem>.IsAlive)
            MessagingSystem.Instance.DetachListener(typeof(SwitchLevelPageCloseMessage), HandlSwitchPageCloseMessage);

        if (PlayerController.Instance != null)
            PlayerController.Instance.velocity_X = 0;
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (start == false)
        {
            return;
        }
        if (collision.gameObject.layer == 11)
        {
            // For example, with speed 3, velocity_X is set to 3 on every stay callback.
            PlayerController.Instance.velocity_X = 1 * speed;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.gameObject.layer == 11 && PlayerController.Instance != null)
        {
            PlayerController.Instance.velocity_X = 0;
        }
    }

    private bool HandlSwitchPageCloseMessage(Message msg)
    {
        start = true;
        return false;
    }
}
