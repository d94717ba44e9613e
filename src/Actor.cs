/*
 * Drives one player-shaped actor in the scene: its colour and hat, its facing and scale, the line
 * linking it to the next actor, and entering or leaving a door, which swaps its body type and the
 * layers of its children. Init must run after Awake, because it uses the Rigidbody2D and
 * ActorAnimator that Awake caches. While isOpenGun is set, FixedUpdate casts a gravity gun ray
 * every physics step to grab another controlled actor. While isAttack holds and a target is set,
 * it also checks whether that target has gone through a door or ended up behind the gun, and ends
 * the lock if so. Starting a lock, taking one over and ending one each broadcast a GravityGun
 * message with a three-int payload through GameControllerComponentSystem.
 */
using UnityEngine;
using ETModel;

public class Actor : MonoBehaviour {
    public bool canControl = true;
    public int catColorId;
    public int id;

    public int voteRestartId;

    [HideInInspector]
    public bool isHide;
    [HideInInspector]
    public ActorAnimator actorAniData;
    [SerializeField]
    private SpriteRenderer catSprite;
    [SerializeField]
    private SpriteRenderer selfSprite;
    [SerializeField]
    private SpriteRenderer headSprite;

    [SerializeField]
    public Transform rightHand;
    [SerializeField]
    public Transform leftHand;

    [HideInInspector]
    public LineRenderer lineRenderer;
    [HideInInspector]
    public BoxCollider2D boxCollider2D;
    [HideInInspector]
    public Rigidbody2D rigidbody2D;
    [SerializeField]
    private TextMesh idText;
    /// <summary>
    /// The actor this one's line runs to. Update reads its rightHand every frame while the line has
    /// points, so ConnectPlayer and DisconnectPlayer set both together.
    /// </summary>
    public Actor nextActor;
    [HideInInspector]
    public ActorSkill actorSkill;

    public bool inDoor;
    public bool hasController;

    public bool faceRight;
    public LayerMask jumpLayerMask;
    public LayerMask moveLayerMask;

    /// <summary>
    /// Set by UpdateScale. While true, Update eases localScale toward size every frame.
    /// </summary>
    bool scaleChange;

    public float StickX;
    public float StickY;
    public Vector3 mPosition;

    public SpriteRenderer gravityGunSprite;
    public LayerMask gravityGunLayerMash;
    public bool isOpenGun;
    public bool isAttack;
    public bool isBeAttacked;
    public Actor attackActor;
    public Actor beAttackedActor;
    /// <summary>
    /// Length of the gravity gun ray, and also how far ahead of the gun OpenParticleSystem places
    /// the particle.
    /// </summary>
    protected float m_rayDistance = 3f;
    /// <summary>
    /// Gravity scale captured in Awake, before any lock sets a target's scale to zero.
    /// </summary>
    public float tempGravityScale;
    public GameObject particle;
    
    private ActorAniamtionState curAnimState;
    /// <summary>
    /// The previous frame's animation state, passed with the current one so the gun effect animator
    /// can react to a change.
    /// </summary>
    private ActorAniamtionState lastAnimState;
    private Animator anim;
    float size;
    void Awake() {
        lineRenderer = GetComponentInChildren<LineRenderer>();
        rigidbody2D = GetComponent<Rigidbody2D>();

        actorAniData = GetComponent<ActorAnimator>();
        actorSkill = GetComponent<ActorSkill>();
        // Facing comes from the sign of the x scale set in the scene, so an actor placed mirrored
        // starts facing left.
        faceRight = transform.localScale.x > 0;
        tempGravityScale = rigidbody2D.gravityScale;
        // The gravity gun sprite must carry an Animator, which Update drives through
        // SyncPropAnimator.
        anim = gravityGunSprite.GetComponent<Animator>();
    }

    void Update() {
        // A positionCount above zero means ConnectPlayer has linked a next actor. Point 0 follows
        // this actor's left hand and point 1 follows the next actor's right hand.
        if (lineRenderer.positionCount > 0)
        {
            lineRenderer.SetPosition(0, leftHand.position);
            lineRenderer.SetPosition(1, nextActor.rightHand.position);
        }


        if(scaleChange)
        {
            // Using Time.deltaTime as the Lerp factor covers only a fraction of the gap each
            // frame, so the scale closes in on the target gradually. The sign of x follows
            // faceRight: with size 2 and facing left, the target is (-2, 2, 1).
            transform.localScale = Vector3.Lerp(transform.localScale,new Vector3(faceRight ? size :-size, size, 1),
            Time.deltaTime);
        }

        if(gravityGunSprite.enabled)
        {
            //特效控制
            curAnimState = actorAniData.CurAniState;
            // lastAnimState only updates while the gun sprite is shown. After the sprite is hidden
            // and shown again, the first comparison uses the state from before it was hidden.
            SyncPropAnimator.EnterHatAnimator(anim, curAnimState, lastAnimState);
            lastAnimState = curAnimState;
        }
    }

    public void SwtitchDoor(bool isComeIn) {
        inDoor = isComeIn;
        if (inDoor) {
            // Inside a door, the body stops and becomes Static, so physics no longer moves it.
            rigidbody2D.velocity = Vector2.zero;
            rigidbody2D.bodyType = RigidbodyType2D.Static;

            Transform[] allChildren = GetComponentsInChildren<Transform>();
            foreach (Transform child in allChildren) {
                // Every child, the root included, goes to layer 13. An attacking actor's
                // FixedUpdate treats a target on that layer as out of reach.
                child.gameObject.layer = 13;
            }

            //后面的球不在屋里
            if (nextActor && nextActor.gameObject.layer != 13) {
                // If the next actor is not on layer 13, the line object goes to layer 11 or 10
                // according to hasController, the same pair of layers the leaving branch uses,
                // instead of layer 13.
                lineRenderer.gameObject.layer = hasController ? 11 : 10; //让线断开
            }
        }
        else {
            // On leaving, a controlled actor gets a Dynamic body again and layer 11. Other actors
            // keep their body type and get layer 10. Passing true also reaches inactive children,
            // and in both cases any child named Gun goes to layer 0.
            if (hasController) {
                rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
                Transform[] allChildren = GetComponentsInChildren<Transform>(true);
                foreach (Transform child in allChildren) {
                    if (child.gameObject.name == "Gun") {
                        child.gameObject.layer = 0;
                    }
                    else {
                        child.gameObject.layer = 11;
                    }
                }
            }
            else {
                Transform[] allChildren = GetComponentsInChildren<Transform>(true);
                foreach (Transform child in allChildren) {
                    if (child.gameObject.name == "Gun") {
                        child.gameObject.layer = 0;
                    }
                    else {
                        child.gameObject.layer = 10;
                    }
                }
            }
        }
    }

    /// <summary>
    /// data is comma-separated, and a first field of 1 gives the actor a hat. An empty string
    /// yields one empty field and no hat. SetColor uses the id as the colour index, so colorsData
    /// needs an entry for every id.
    /// </summary>
    public void Init(int _id, bool _hascontrol, string data) {
        id = _id;
        SetColor(_id);
        actorAniData.CurState = ActorState.Normal;
        hasController = _hascontrol;
        // z is fixed at -0.5, so the actor draws at a set depth whatever z it spawned with.
        transform.position = new Vector3(transform.position.x, transform.position.y, -0.5f);
        // The label is one-based: id 0 shows 1.
        idText.text = (id + 1).ToString();
        if (hasController)
        {

            rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
            // catColorId was just set to the id by SetColor.
            selfSprite.color = GlobalData.Instance.colorsData[catColorId].bodyColor;
        }
        else
        {
            selfSprite.color = new Color(255, 255, 255, 0);
        }
        
      
        if (data.Split(new char[] { ',' })[0] == "1") {
            SetHead();
        }
      
    }

    /// <summary>
    /// Passing null behaves like DisconnectPlayer. Two points make Update start repositioning the
    /// line.
    /// </summary>
    public void ConnectPlayer(Actor _nextActor) {
        if (_nextActor == null)
        {
            nextActor = null;
            lineRenderer.positionCount = 0;
            return;
        }
        lineRenderer.positionCount = 2;
        nextActor = _nextActor;
    }

    public void DisconnectPlayer() {
        lineRenderer.positionCount = 0;
        nextActor = null;
    }

    public void SetColor(int _colorIndex) {
        catColorId = _colorIndex;
        // A new Material built from the shared shader gives this renderer its own colours, so
        // other actors' SetColor calls do not change it.
        catSprite.material = new Material(GlobalData.Instance.PlayerShader);
        catSprite.material.SetColor("_BodyColor", GlobalData.Instance.colorsData[catColorId].bodyColor);
        catSprite.material.SetColor("_HandColor", GlobalData.Instance.colorsData[catColorId].handColor);
    }

    /// <summary>
    /// Only the body colour changes, on the material made by SetColor, so SetColor must have run
    /// first.
    /// </summary>
    public void UpdateColor(Color color) {
        catSprite.material.SetColor("_BodyColor", color);
    }

    void SetHead(string _hat = "") {
        headSprite.sprite = LoadHatSprite("huangguan");
    }

    public void UpdateFacing(bool _faceRight)
    {
        // Nothing changes when the actor already faces the requested way.
        if (faceRight == _faceRight) return;

        faceRight = _faceRight;
        float scaleX = transform.localScale.x;
        // The root keeps its scale magnitude and only its sign changes, so the size from
        // UpdateScale survives. selfSprite's local x takes the same sign as the root, which keeps
        // its world x scale positive. The particle mirrors the opposite way to the facing,
        // matching OpenParticleSystem.
        if(_faceRight)
        {
            selfSprite.transform.localScale = new Vector3(0.6f, 0.6f, 1);
            transform.localScale = new Vector3(scaleX > 0 ? scaleX : -scaleX, transform.localScale.y, 1);
            UpdateParticleScale(-1);

        }
        else
        {
            selfSprite.transform.localScale = new Vector3(-0.6f, 0.6f, 1);
            transform.localScale = new Vector3(scaleX < 0 ? scaleX : -scaleX, transform.localScale.y, 1);
            UpdateParticleScale(1);
        }
    }

    /// <summary>
    /// Turning change off leaves the scale wherever the easing stopped. value is only the target
    /// Update eases toward.
    /// </summary>
    public void UpdateScale(bool change, float value = 1)
    {
        scaleChange = change;
        size = value;
    }

    public void SetState(ActorAniamtionState state)
    {
        actorAniData.CurAniState = state;
    }

    public void ShiftShapes(ActorState state) {
        actorAniData.CurState = state;
    }


    public Sprite LoadHatSprite(string _hatname) {
        return Resources.Load<Sprite>("Hat/" + _hatname);
    }


    public void OpenGravityGunRaycast()
    {
        // The ray starts at the gun and runs toward the facing side for m_rayDistance, on
        // gravityGunLayerMash. Nothing happens while this actor holds a lock, or when the hit is
        // not a Player-tagged Actor.
        Vector2 rayPos = gravityGunSprite.transform.position;
        Vector2 dir = faceRight ? Vector2.right : Vector2.left;

        RaycastHit2D raycastHit2D = Physics2D.Raycast(rayPos, dir, m_rayDistance, gravityGunLayerMash);
        if(raycastHit2D && !isAttack && raycastHit2D.collider.CompareTag("Player") && raycastHit2D.collider.TryGetComponent<Actor>(out Actor actor))
        {
            if(actor.hasController) // 攻击对象是玩家
            {
                // Two controlled actors with guns open and opposite facing leave each other alone.
                if(isOpenGun && actor.isOpenGun && faceRight != actor.faceRight)
                {
                    return;
                }

                // A free target is grabbed here: its gravity is zeroed and its motion stopped,
                // this actor's UI swaps ActionButton for UIGunTip, and a message led by 2 with
                // this id is broadcast.
                if(actor.attackActor == null) //对方没被攻击
                {
                    isAttack = true;
                    actor.isBeAttacked = true;
                    actor.attackActor = this;
                    actor.rigidbody2D.gravityScale = 0;
                    actor.rigidbody2D.velocity = Vector2.zero;

                    //显示ui指向
                    UIManager.Instance.HideUI("ActionButton");
                    UIManager.Instance.ShowUI("UIGunTip");

                    var list = new Google.Protobuf.Collections.RepeatedField<int>() { 
                        2,id,0
                    };
                    GameControllerComponentSystem.BrocastActorMessage(GameControllerComponent.Instance, 
                        BrocastType.GravityGun, list, null, null);
                }
                else
                {
                    if(actor.attackActor != this)
                    {
                        Actor curActor = actor.attackActor;
                        // A target already held by another actor passes only to the one with the
                        // higher id. For example, if actor 1 holds it, actor 3 takes it and
                        // broadcasts 4 with ids 3 and 1, while actor 0 hitting it does nothing.
                        if(curActor.id < id)
                        {
                            var list = new Google.Protobuf.Collections.RepeatedField<int>() { 
                                4,id,curActor.id
                            };
                            GameControllerComponentSystem.BrocastActorMessage(GameControllerComponent.Instance, 
                                BrocastType.GravityGun, list, null, null);
                            
                                actor.attackActor = this;                 
                        }
                    }
                }
            }
        }
    }

    public void CloseGravityGunRaycast()
    {
        // The lock ends once the target is behind the gun for the current facing: facing right,
        // that means a target x below the gun's. FixedUpdate calls this only while beAttackedActor
        // is set, which these comparisons need.
        if(faceRight)
        {
             // 射线射到的点与自己隔着
            if(beAttackedActor.transform.position.x < gravityGunSprite.transform.position.x)
            {
                isAttack = false;
                // The payload is led by 3 and carries the target's id, not this actor's.
                var list = new Google.Protobuf.Collections.RepeatedField<int>() { 
                    3,beAttackedActor.id,0
                };
                GameControllerComponentSystem.BrocastActorMessage(GameControllerComponent.Instance, 
                    BrocastType.GravityGun, list, null, null);
            }
        }
        else
        {
            // 射线射到的点与自己隔着
            if(beAttackedActor.transform.position.x > gravityGunSprite.transform.position.x)
            {
                isAttack = false;
                var list = new Google.Protobuf.Collections.RepeatedField<int>() { 
                    3,beAttackedActor.id,0
                };
                GameControllerComponentSystem.BrocastActorMessage(GameControllerComponent.Instance, 
                    BrocastType.GravityGun, list, null, null);
            }
        }
    }

    public void OpenParticleSystem()
    {
        // The particle sits m_rayDistance ahead of the gun at the gun's height, at the far end of
        // the ray. With the gun at x 1 facing left, it goes to x -2.
        Vector2 particlePos = faceRight ? 
            new Vector2(gravityGunSprite.transform.position.x + m_rayDistance, gravityGunSprite.transform.position.y):  
            new Vector2(gravityGunSprite.transform.position.x - m_rayDistance, gravityGunSprite.transform.position.y);

        int scale = faceRight ? -1 : 1;
        // The particle takes the layer matching hasController and this actor's body colour.
        particle.layer = hasController ? 11 : 10;
        particle.SetActive(true);
        particle.transform.position = particlePos;
        particle.GetComponent<ParticleSystem>().startColor = GlobalData.Instance.colorsData[catColorId].bodyColor;
        UpdateParticleScale(scale);
        
    }

    public void UpdateParticleScale(int scale)
    {
        // A uniform scale of -1 mirrors the effect on both x and y, and 1 restores it.
        particle.transform.localScale = new Vector3(scale, scale, 1);
    }

    void FixedUpdate()
    {
        if(isOpenGun)
        {
            // While the gun is open, the ray is cast every physics step.
            OpenGravityGunRaycast();
        }

        if(isAttack && beAttackedActor != null)
        {
            // A target that has entered a door, on layer 13, ends the lock at once with the same
            // message CloseGravityGunRaycast sends, and the behind-the-gun test is skipped.
            if(beAttackedActor.gameObject.layer == 13)
            {
                isAttack = false;
                var list = new Google.Protobuf.Collections.RepeatedField<int>() { 
                    3,beAttackedActor.id,0
                };

                GameControllerComponentSystem.BrocastActorMessage(GameControllerComponent.Instance, 
                    BrocastType.GravityGun, list, null, null);
                return;
            }

            CloseGravityGunRaycast();
        }
    }
}
