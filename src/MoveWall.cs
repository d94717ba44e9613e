/*
 * Moves a kinematic wall back and forth between marker positions, along x for MoveHl or along y
 * for MoveVl. Awake caches the marker coordinates and destroys all four marker objects. Only the
 * host runs the movement. Each FixedUpdate it sets the body's velocity for the current direction,
 * flips direction past a limit, and broadcasts the wall's position with its id. On other clients
 * this component moves nothing.
 */
using ETModel;
using System;
using UnityEngine;

public class MoveWall : MonoBehaviour
{
    [SerializeField]
    protected Transform m_left;
    [SerializeField]
    protected Transform m_right;
    [SerializeField]
    protected Transform m_top;
    [SerializeField]
    protected Transform m_bottom;
    [Space]
    public MoveType moveType;
    /// <summary>
    /// Sent as Data.Id so a receiver can tell the walls apart.
    /// </summary>
    public ID id;

    public float wallSpeed = 1;

    private bool isLeft;
    private float leftx;
    private float rightx;

    private bool isTop;
    private float topy;
    private float bottomy;
    /// <summary>
    /// Set only for MoveVl; VlMove restores wallSpeed to it after the slowdown near either end.
    /// </summary>
    protected float m_baseSpeed;

    protected Rigidbody2D m_rb;

    protected GamerComponent m_gamer;
    private void Awake()
    {
        m_rb = GetComponent<Rigidbody2D>();
        // Kinematic, so the set velocity alone moves the wall. Full kinematic contacts let it
        // report contacts with other kinematic and static bodies.
        m_rb.bodyType = RigidbodyType2D.Kinematic;
        m_rb.useFullKinematicContacts = true;
        m_gamer = Game.Scene.GetComponent<GamerComponent>();
        switch (moveType)
        {
            case MoveType.MoveHl:
                isLeft = true;
                leftx = m_left.position.x;
                rightx = m_right.position.x;
                break;
            case MoveType.MoveVl:
                isTop = true;
                topy = m_top.position.y;
                bottomy = m_bottom.position.y;
                m_baseSpeed = wallSpeed;
                break;
        }

        // All four markers must be assigned whatever the move type, since .gameObject is read on
        // each of them. Only the floats cached above are kept.
        Destroy(m_left.gameObject);
        Destroy(m_right.gameObject);
        Destroy(m_top.gameObject);
        Destroy(m_bottom.gameObject);
    }

    private void FixedUpdate()
    {
        if (!m_gamer.IsHost()) return;
        switch (moveType)
        {
            case MoveType.MoveHl:
                HlMove();
                break;
            case MoveType.MoveVl:
                VlMove();
                break;
            default:
                break;
        }
        BrocastMoveWallPos((int)BrocastType.MoveWall, transform.position.x, transform.position.y);
    }



    private void BrocastMoveWallPos(int msgType, float x, float y)
    {
        SyncObjectData data = new SyncObjectData()
        {
            Id = (int)id,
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

    private void HlMove()
    {
        if (isLeft)
        {
            m_rb.velocity = new Vector2(-wallSpeed, m_rb.velocity.y);
            // The x scale is negated on each turn, mirroring the wall as it reverses.
            if (transform.position.x < leftx)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                isLeft = false;
            }
        }
        else
        {
            m_rb.velocity = new Vector2(wallSpeed, m_rb.velocity.y);
            if (transform.position.x > rightx)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                isLeft = true;
            }
        }
    }
    private void VlMove()
    {
        if (isTop)
        {
            m_rb.velocity = new Vector2(m_rb.velocity.x, wallSpeed);
            if (transform.position.y > topy)
            {
                transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
                isTop = false;
            }
        }
        else
        {
            m_rb.velocity = new Vector2(m_rb.velocity.x, -wallSpeed);
            if (transform.position.y < bottomy)
            {
                transform.localScale = new Vector3(transform.localScale.x, -transform.localScale.y, transform.localScale.z);
                isTop = true;
            }

        }

        // Within 0.1 of either limit the speed drops to 0.1. With topy 5, y 4.95 moves at 0.1 and
        // y 4.5 moves at m_baseSpeed.
        if (transform.position.y>(topy-0.1)|| transform.position.y < (bottomy + 0.1))
        {
            wallSpeed = 0.1f;
        }
        else
        {
            wallSpeed = m_baseSpeed;
        }

    }
    public enum MoveType
    {
        MoveHl,
        MoveVl
    }
    public enum ID
    {
        One,
        Two,
        Three,
        Four,
        Five,
        Six
    }
}
