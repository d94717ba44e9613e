/*
 * Runs a pot that must be hit by three launched shots before a key appears. The host launches each
 * shot with a leftward force and broadcasts its position every physics step, and other clients
 * copy that position. When a shot enters the trigger, the host broadcasts CannoDestory.
 * SyncCannoDestory then raises the hit count and force and replaces the shot after 0.5 s; after
 * the third hit it disables the collider instead. FixedUpdate shows the pot sprite for the current
 * count and spawns the key once the count reaches three.
 */
using UnityEngine;
using DG.Tweening;

public class CannonPot : Singleton<CannonPot>
{
    [SerializeField]
    protected GameObject m_canno;

    [SerializeField]
    protected GameObject m_key;

    [SerializeField]
    protected Vector2 m_cannoPos;

    [SerializeField]
    protected Vector2 m_keyPos;

    [SerializeField]
    protected SpriteRenderer m_pot;

    protected BoxCollider2D m_bcoll;

    protected GameObject m_tempCanno;

    protected ETModel.GamerComponent m_gamer;

    /// <summary>
    /// Launch force grows by m_potForceAdd per hit, so the three shots get 40, 50 and 60.
    /// </summary>
    protected int m_potForce = 40;
    protected int m_potForceAdd = 10;
    /// <summary>
    /// Hits counted so far; FixedUpdate uses it for the sprite name and to decide when to spawn the
    /// key.
    /// </summary>
    protected int m_potCount;
    /// <summary>
    /// Once true, FixedUpdate returns at once, so the key is spawned only once.
    /// </summary>
    protected bool isKeyInstantiate;

    protected int m_startForce;

    protected override void Awake()
    {
        base.Awake();
        m_bcoll = GetComponent<BoxCollider2D>();
        m_gamer = ETModel.Game.Scene.GetComponent<ETModel.GamerComponent>();
        // Captured before any hit changes m_potForce, so SyncCannoCreate can restore it.
        m_startForce = m_potForce;
    }
    // Start is called before the first frame update
    void Start()
    {
        // The first shot appears 5 s after Start.
        Invoke(nameof(InstantiateCanno), 5f);
    }

    private void FixedUpdate()
    {
        if(isKeyInstantiate)
        {
            return;
        }
        if (m_potCount < 3)
        {
            // Loads "guanzi0" to "guanzi2" from Resources every physics step, following the hit
            // count.
            m_pot.sprite = Resources.Load<Sprite>("guanzi" + m_potCount);
            if (m_gamer.IsHost())
            {
                if (m_tempCanno != null)
                    BrocastCannoPos((int)ETModel.BrocastType.CannoPos, m_tempCanno.transform.position.x, m_tempCanno.transform.position.y);
            }
        }else
        {
            // Reached only when m_potCount is 3 or more; the flag set inside stops any further
            // spawns.
            InstantiateKey();
        }
    }

    void InstantiateCanno()
    {
        m_tempCanno = Instantiate(m_canno,m_cannoPos,Quaternion.identity);
        m_tempCanno.transform.parent = transform;

        if (m_gamer.IsHost())
        {
            // Only the host applies force; on other clients the shot moves through SyncCannoPos.
            m_tempCanno.GetComponent<Rigidbody2D>().AddForce(new Vector2(-m_potForce, 0));
        }
    }
    /// <summary>
    /// 实例化钥匙
    /// </summary>
    void InstantiateKey()
    {
        m_pot.sprite = null;
        isKeyInstantiate = true;
        Instantiate(m_key, m_keyPos, Quaternion.identity);
    }
    //创建码子
    public void SyncCannoCreate()
    {
        // Resets the hit count and the force (back to 40 via m_startForce), then replaces the
        // current shot.
        m_potCount = 0;
        m_potForce = m_startForce;
        // Switching on the animator and freezing the body leaves the shot in place during the 0.5
        // s before it is replaced.
        m_tempCanno.GetComponent<Animator>().enabled = true;
        m_tempCanno.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        DOTween.Sequence().AppendInterval(0.5f).OnComplete(() =>
        {
            Destroy(m_tempCanno);
            InstantiateCanno();
        }).SetAutoKill(true);
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.CompareTag("Canno"))
        {
            if (m_gamer.IsHost())
            {
                // The host only announces the hit; the count and force change only when
                // SyncCannoDestory runs.
                ETModel.GameControllerComponentSystem.BrocastActorMessage(ETModel.GameControllerComponent.Instance, ETModel.BrocastType.CannoDestory, null, null, null);
            }
        }
    }

    void BrocastCannoPos(int msgType,float x, float y)
    {
        ETModel.SyncObjectData data = new ETModel.SyncObjectData()
        {
            X = x,
            Y = y
        };
        var message = new ETModel.C2C_Actor_Brocast()
        {
            Type = msgType,
            Data = data
        };
        ETModel.SessionComponent.Instance.Session.Send(message);
    }

    public void SyncCannoPos(ETModel.C2C_Actor_Brocast message)
    {
        if (message.Data == null)
        {
            return;
        }
        // The host is the source of positions, so it ignores them; z is set to 0.
        if (m_gamer.IsHost() == false)
        {
            if (m_tempCanno != null)
                m_tempCanno.transform.position = new Vector3(message.Data.X, message.Data.Y, 0);
        }
    }
    //销毁码子一次
    public void SyncCannoDestory()
    {
        // For example, after the third hit m_potCount is 3, no new shot is made, and the pot
        // collider is turned off.
        m_potCount++;
        m_potForce += m_potForceAdd;
        m_tempCanno.GetComponent<Animator>().enabled = true;
        m_tempCanno.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        DOTween.Sequence().AppendInterval(0.5f).OnComplete(() =>
        {
            Destroy(m_tempCanno);
            if (m_potCount < 3)
            {
                InstantiateCanno();
            }
            else
            {
                m_bcoll.enabled = false;
            }
        }).SetAutoKill(true);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

}
