/*
 * Runs a bouncing ball in a networked level. Only the host steers it: the host reflects the stored
 * velocity off hands, cats and platforms, kicks the ball when it is slow or stuck, and broadcasts
 * its position every physics step. Landing on GroundCollider kills the ball, and once as many
 * balls have died as BallManager reports, the level fails 0.75 s later. Bricks the ball hits are
 * destroyed and reported to Bricks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ETModel;
using Google.Protobuf.Collections;
using DG.Tweening;

public class Ball : MonoBehaviour
{
    //唯一id
    [HideInInspector]
    public enum ID
    {
        None = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
        Seven = 7,
        Eight = 8,
    }

    /// <summary>
    /// Shared by every ball and reset to 0 in each ball's Awake. It counts deaths against
    /// BallManager.instance.ballCount.
    /// </summary>
    private static int ballDeadNumber;
    public ID id;
    private Vector2 initialPosition;
    [HideInInspector]
    public Vector2 lastDir;
    [Range(0, 10)]
    public int Speed;

    [HideInInspector]
    public Rigidbody2D rigid;

    private CircleCollider2D circle2D;

    /// <summary>
    /// Blocks the slow-speed kick until the ball's first collision.
    /// </summary>
    private bool isBeforeFirstHit;

    private bool isDead = false;

    private bool canCollision;

    private Bricks bricks;

    private float stuckTimer = 0;

    private float slowTimer = 0;

    /// <summary>
    /// Counts repeat contacts with the same cat; see OnCollisionEnter2D.
    /// </summary>
    private float sameCatHits;

    private GamerComponent gamer;
    private int collisionObjectId;
    private int lastCollisionObjectId;

    void Awake()
    {
        circle2D = GetComponent<CircleCollider2D>();
        gamer = Game.Scene.GetComponent<GamerComponent>();
        ballDeadNumber = 0;
        // On the host, the collider starts off and WaitFiveSeconds turns it on after 5 seconds.
        if (gamer.IsHost())  //当前不是主机时，不启用碰撞体
        {
            circle2D.enabled = false;
            StartCoroutine(WaitFiveSeconds());
        }
    }

    void Start()
    {
        lastDir = Vector2.zero;
        isDead = false;
        canCollision = true;
        GetComponent<Animator>().enabled = false;
        rigid = GetComponent<Rigidbody2D>();
        rigid.velocity = Vector2.zero;
        initialPosition = transform.position;
        isBeforeFirstHit = true;
        bricks = GameObject.Find("Bricks").GetComponent<Bricks>();
    }

    void FixedUpdate()
    {
        if (gamer.IsHost())
        {
            if (isBeforeFirstHit == false)
            {
                // sqrMagnitude below 16 means a speed under 4. Slow steps add up and the timer
                // resets only when it fires. After 0.2 s, SetBallVelocity with a zero normal
                // reflects lastDir onto itself, restoring the last full-speed velocity.
                if (rigid.velocity.sqrMagnitude < 16)
                {
                    slowTimer += Time.fixedDeltaTime;
                    if (slowTimer > 0.2f)
                    {
                        SetBallVelocity(transform.position, Vector2.zero);
                        slowTimer = 0;
                    }
                }
            }

            if (isDead == false)
            {
                // Sends dead flag 0 here. The ground hit sends 1 once, and isDead stops further
                // sends.
                BrocastBallVelocity((int)BrocastType.Ball, transform.position.x, transform.position.y, 0);
            }

        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {

        isBeforeFirstHit = false;

        if (collision.transform.gameObject.layer == 11) //碰到手
        {
            collisionObjectId = -1;
            SetBallVelocity(collision.transform.position, collision.contacts[0].normal);
        }

        if (collision.transform.gameObject.layer == 10)//碰到猫
        {
            collisionObjectId = collision.transform.GetComponent<Actor>().id;
            // A different cat gets a bounce at once. For the same cat, whose id
            // lastCollisionObjectId kept on exit, the first repeat is left to the physics. The
            // second repeat forces a bounce and resets the count, so every other repeat is
            // steered.
            if (collisionObjectId != lastCollisionObjectId)
            {
                sameCatHits = 0;
                SetBallVelocity(collision.transform.position, collision.contacts[0].normal);
            }
            else
            {
                sameCatHits = sameCatHits + 1;
                if (sameCatHits > 1)
                {
                    SetBallVelocity(collision.transform.position, collision.contacts[0].normal);
                    sameCatHits = 0;
                }
            }
        }

        if (collision.transform.gameObject.layer == 8 || collision.transform.gameObject.layer == 12)//碰到平台2,3
        {
            collisionObjectId = -1;
            // Passing Vector2.zero as fromPos means that if a platform is the first steered hit,
            // lastDir stays zero, because the zero vector normalises to zero.
            SetBallVelocity(Vector2.zero, collision.contacts[0].normal);
            if (collision.gameObject.name.Equals("GroundCollider") && gamer.IsHost())
            {
                Dead();
                isDead = true;
                BrocastBallVelocity((int)BrocastType.Ball, transform.position.x, transform.position.y, 1);
                ballDeadNumber = ballDeadNumber + 1;
                // When every counted ball has died, LevelFailed is called 0.75 s later through a
                // DOTween sequence.
                if (ballDeadNumber == BallManager.instance.ballCount) //说明触手直接掉下去了
                {
                    DOTween.Sequence().AppendInterval(0.75f).OnComplete(delegate ()
                    {
                        GameControllerComponentSystem.LevelFailed(GameControllerComponent.Instance, (int)Result.Ball);
                    }).SetAutoKill();

                }
            }
            // This branch is not gated on the host, so a brick is removed on whichever client
            // reports the collision.
            if (collision.gameObject.tag.Equals("Brick"))
            {
                GameObject.Destroy(collision.gameObject);
                bricks.RemoveList();
            }
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {

        if(!gamer.IsHost())
        {
            return;
        }
        if (collision.transform.gameObject.layer == 8 || collision.transform.gameObject.layer == 12)//碰到平台2,3
        {
            stuckTimer += Time.deltaTime;
            
            // After more than 0.2 s pressed against a platform, the ball reverses its last
            // velocity; the timer resets on exit.
            if (stuckTimer > 0.2f)
            {
                lastDir = -lastDir;
                rigid.velocity = lastDir;
                stuckTimer = 0;
            }
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        // Hands and platforms set the id to -1, so touching one between two hits on the same cat
        // ends the repeat streak.
        lastCollisionObjectId = collisionObjectId;
        stuckTimer = 0;
    }

    private void SetBallVelocity(Vector2 fromPos, Vector2 normal)
    {
        if (this.gamer.IsHost())
        {

            if (lastDir.Equals(Vector2.zero))
            {
                // The first steered bounce aims from fromPos toward the world origin at Speed ×
                // 1.1; for example, Speed 5 gives a length of 5.5.
                lastDir = (Vector2.zero - fromPos).normalized * Speed * 1.1f; //氢气球飞行速度
                rigid.velocity = lastDir;
            }
            else
            {
                Vector2 afterDir = Vector2.Reflect(lastDir, normal);
                // Only the direction comes from the reflection; the length of lastDir is kept.
                lastDir = afterDir.normalized * lastDir.magnitude;
                rigid.velocity = lastDir;
            }
        }
    }

    public void Destroy()
    {
        GameObject.Destroy(this.gameObject);
    }

    public void Dead()
    {
        // The Animator was disabled in Start and is enabled only here; the body is frozen so it no
        // longer moves.
        GetComponent<Animator>().enabled = true;
        rigid.velocity = Vector2.zero;
        rigid.constraints = RigidbodyConstraints2D.FreezeAll;
    }

    //广播消息
    private void BrocastBallVelocity(int msgType,float _X,float _Y,int deadFlag)
    {
        //广播消息
        SyncObjectData syncData = new SyncObjectData() { Id = (int)id, X = _X, Y = _Y };
        // IParams carries a single value, the dead flag.
        RepeatedField<int> intparams = new RepeatedField<int>() { deadFlag };
        C2C_Actor_Brocast message = new C2C_Actor_Brocast() { Type = msgType, Data = syncData, IParams = intparams };
        SessionComponent.Instance.Session.Send(message);
    }

    //等一会才主机小球开始碰撞
    IEnumerator WaitFiveSeconds()
    {
        yield return new WaitForSeconds(5);
        circle2D.enabled = true;
    }

}
