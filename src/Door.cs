/*
 * Opens when an object tagged Key enters the trigger: the key is destroyed and the open and tip
 * objects replace the closed one. While the door is open, it shows every frame how many actors are
 * on layer 13, which is the layer BulletManager gives hidden players. It also allows the
 * controlled player to enter while that player stays inside the trigger.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    [SerializeField]
    protected GameObject door_Close;

    [SerializeField]
    protected GameObject door_Open;

    [SerializeField]
    protected GameObject door_Tip;

    [SerializeField]
    protected SpriteRenderer m_current;

    protected bool isOpen;

    private void Update()
    {
        if (isOpen == false)
        {
            return;
        }
        // The count indexes the sprites loaded from "Num" every frame, so there must be one sprite
        // for each possible count, starting at zero.
        m_current.sprite = Resources.LoadAll<Sprite>("Num")[CurrentInDoorPlayer()];
    }
    //查询当前门内玩家个数
    int CurrentInDoorPlayer()
    {
        int playerCount = 0;
        foreach (Actor item in GameController.Instance.allActors.Values)
        {
            if (item.gameObject.layer.Equals(13))
            {
                playerCount++;
            }
        }
        return playerCount;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Key"))
        {
            Destroy(collision.gameObject);
            door_Close.gameObject.SetActive(false);
            door_Open.gameObject.SetActive(true);
            door_Tip.gameObject.SetActive(true);
            isOpen = true;
        }
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (isOpen == false)
        {
            return;
        }
        // Only the locally controlled actor changes canEnterDoor; the exit handler clears it
        // whether the door is open or not.
        if (collision.TryGetComponent<Actor>(out var actor))
        {
            if(actor.hasController)
                PlayerController.Instance.canEnterDoor = true;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.TryGetComponent<Actor>(out var actor))
        {
            if (actor.hasController)
                PlayerController.Instance.canEnterDoor = false;
        }
    }
}
