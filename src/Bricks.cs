/*
 * Keeps a list of the bricks, which are the grandchildren of this object, and counts them down as
 * they are removed. On the host, once none are left, it broadcasts BricksCleared and ends the
 * round through BallManager. DestroyBrick removes every brick still in the hierarchy.
 */
using ETModel;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 方块的管理
/// </summary>
public class Bricks : MonoBehaviour
{
    List<GameObject> list = new List<GameObject>();
    int index;
    GamerComponent gameCom;

    void Start()
    {
        gameCom = Game.Scene.GetComponent<GamerComponent>();
        AddList();
        // index points at the last entry; each RemoveList drops that entry and moves down, so the
        // list shrinks from the end whichever brick was hit.
        index = list.Count - 1;
    }

    void AddList()
    {
        for (var i = 0; i < transform.childCount; ++i)
        {
            for (var j = 0; j < transform.GetChild(i).childCount; ++j)
            {
                list.Add(transform.GetChild(i).GetChild(j).gameObject);
            }
        }
    }

    public void RemoveList()
    {
        list.RemoveAt(index--);
        // Only the host checks for the empty list, so only the host sends the broadcast and calls
        // GameOver.
        if (gameCom.IsHost())
        {
            RefreshListCount();
        }
    }

    public void DestroyBrick()
    {
        // Rebuilt from the hierarchy rather than taken from the shrunk list, so every brick object
        // still present is destroyed.
        list.Clear();
        AddList();
        foreach (var item in list)
        {
            Destroy(item);
        }
    }

    void RefreshListCount()
    {
        if (list.Count == 0)
        {
            BrocastGameOver((int)BrocastType.BricksCleared);
            BallManager.instance.GameOver();
        }
    }

    void BrocastGameOver(int _type)
    {
        C2C_Actor_Brocast message = new C2C_Actor_Brocast
        {
            Type = _type,
        };
        SessionComponent.Instance.Session.Send(message);
    }
}
