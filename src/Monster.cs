/*
 * Singleton enemy that chases the nearest actor, with the host deciding its position. Awake
 * snapshots all actors and, on the host, broadcasts the starting position. Each FixedUpdate it
 * faces scale 1 only if every actor is to its right, otherwise -1. It then lerps toward the
 * nearest actor when all actors share its x scale. The host broadcasts the position after each
 * move, and SyncMonsterPos applies received positions on the other clients.
 */
using ETModel;
using System.Collections.Generic;
using UnityEngine;

public class Monster : Singleton<Monster>
{

    protected float lerpSpeed = 0.5f;
    protected float lerpDistance = 0.5f;
    protected Transform selfTrans;
    protected Vector3 targetPos;
    protected Vector3 selfPos;
    protected List<Actor> m_actor;
    protected GamerComponent m_gamer;

    protected override void Awake()
    {
        base.Awake();
        selfTrans = this.transform;
        m_actor = new List<Actor>(GameController.Instance.allActors.Values);
        m_gamer = Game.Scene.GetComponent<GamerComponent>();


        if (m_gamer.IsHost())
        {
            BrocastMonsterPos((int)BrocastType.Monster, transform.position.x, transform.position.y);
        }
    }

    private void FixedUpdate()
    {
        // With an empty list IsTurn returns true, so the monster faces scale 1.
        if(IsTurn())
        {
            transform.localScale = new Vector3(1, transform.localScale.y, transform.localScale.z);
        }
        else
        {
            transform.localScale = new Vector3(-1, transform.localScale.y, transform.localScale.z);
        }
        // Moves only when there are actors and every actor's x scale equals the monster's.
        if (m_actor.Count > 0 && IsChase())
        {
            MoveToTarget();

            // Only the host broadcasts, and only on steps where the monster moved.
            if (m_gamer.IsHost())
            {
                BrocastMonsterPos((int)BrocastType.Monster, transform.position.x, transform.position.y);
            }
        }
    }

    private bool IsChase()
    {
        for (int i = 0; i < m_actor.Count; i++)
        {
            if (m_actor[i].transform.localScale.x != transform.localScale.x)
            {
                return false;
            }
        }
        return true;
    }

    private bool IsTurn()
    {
        for (int i = 0; i < m_actor.Count; i++)
        {
            // An actor at exactly the monster's x counts as not to the right.
            if (m_actor[i].transform.position.x <= transform.position.x)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 获取靠近怪物的id
    /// </summary>
    private int GetTarget()
    {
        // Keeps the list index of the actor with the smallest squared distance; on a tie the
        // earlier actor wins. Returns 0 when the list is empty.
        int targetIndex=0;
        float min = 0;
        bool hasMin = false;
        foreach (var actor in m_actor)
        {
            if (hasMin)
            {
                if (Vector3.SqrMagnitude(transform.position - actor.transform.position) < min)
                {
                    min = Vector3.SqrMagnitude(transform.position - actor.transform.position);
                    targetIndex = m_actor.IndexOf(actor);
                }
            }
            else
            {
                min = Vector3.SqrMagnitude(transform.position - actor.transform.position);
                targetIndex = m_actor.IndexOf(actor);
                hasMin = true;
            }
        }
        return targetIndex;
    }
    private void MoveToTarget()
    {
        int targetIndex = GetTarget();
        // GetTarget returns 0 for an empty list, so this relies on the Count > 0 check in
        // FixedUpdate.
        targetPos = m_actor[targetIndex].transform.position;
        targetPos = m_actor[targetIndex].transform.localScale.x > 0 ?
            new Vector3(targetPos.x - lerpDistance, targetPos.y + lerpDistance, targetPos.z) :
            new Vector3(targetPos.x + lerpDistance, targetPos.y + lerpDistance, targetPos.z);
        selfPos = selfTrans.position;
        // At lerpSpeed 0.5 and a 0.02 s step, the monster closes 1% of the gap per step.
        selfTrans.position = Vector3.Lerp(selfPos, targetPos, lerpSpeed * Time.deltaTime);
    }
    private void BrocastMonsterPos(int msgType, float x, float y)
    {
        SyncObjectData data = new SyncObjectData()
        {
            X = x,
            Y = y
        };

        C2C_Actor_Brocast msg = new C2C_Actor_Brocast()
        {
            Type = msgType,
            Data = data,
        };

        SessionComponent.Instance.Session.Send(msg);
    }

    public void SyncMonsterPos(C2C_Actor_Brocast message)
    {
        // Messages without Data are dropped.
        if (message.Data == null)
        {
            return;
        }

        // The host is the source of these positions and ignores them; other clients take X and Y
        // with z forced to 0.
        if (!m_gamer.IsHost())
        {
            transform.position = new Vector3(message.Data.X, message.Data.Y, 0);
        }


    }



    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
