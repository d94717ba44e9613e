/*
 * Keeps the moving walls, which are this object's direct children, in hierarchy order. On clients
 * that are not the host, it moves a wall to the position carried by a broadcast message, using the
 * message's Id as a 0-based index into that list.
 */
using GlobalMessage;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 管理双人模式的上和下能移动的墙
/// </summary>
public class BaseMoveWall : Singleton<BaseMoveWall>
{
    protected List<Transform> m_moveWall;

    protected ETModel.GamerComponent m_gamer;

    protected override void Awake()
    {
        base.Awake();

        m_gamer = ETModel.Game.Scene.GetComponent<ETModel.GamerComponent>();

        m_moveWall = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            var child = transform.GetChild(i);
            m_moveWall.Add(child);
        }
    }

    public void SyncMoveWallPos(ETModel.C2C_Actor_Brocast message)
    {
        if (message.Data == null)
        {
            return;
        }

        if (!m_gamer.IsHost())
        {
            // Id 0 is the first child; an Id at or past the child count throws.
            Transform moveWall = m_moveWall[message.Data.Id];
            if (moveWall)
            {
                moveWall.position = new Vector3(message.Data.X, message.Data.Y);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
