/*
 * Teleports a player-tagged actor that enters this trigger to a point offset from the main camera,
 * except on Connect maps.
 */
using UnityEngine;
using ETModel;

public class RespawnLine : MonoBehaviour
{
    [SerializeField]
    protected float pointX;
    [SerializeField]
    protected float pointY;

    Vector3 respawnPos = Vector3.zero;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            Actor actor;
            if (collision.TryGetComponent(out actor))
            {
                var cameraX = GameObject.FindGameObjectWithTag("MainCamera").transform.position.x;
                var cameraY = GameObject.FindGameObjectWithTag("MainCamera").transform.position.y;
                if (PlayerController.Instance.curMapconfig.MapType != MapType.Connect)
                {
                    // Example: a camera at (10, 2) with pointX -3 and pointY 4 puts the actor at
                    // (7, 6), keeping its z.
                    respawnPos.x = cameraX + pointX;
                    respawnPos.y = cameraY + pointY;
                    respawnPos.z = collision.transform.position.z;
                    collision.transform.position = respawnPos;
                }
            }
        }



    }
}
