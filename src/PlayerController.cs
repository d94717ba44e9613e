/*
 * Moves the local player's 2D rigidbody each physics step from the actor's stick input, in one of
 * three modes chosen by the actor's state: ground running, flying, or rope-linked movement.
 * FixedUpdate calls Move, then runs the checks for the current state, then refreshes isGround and
 * canForward from overlap boxes placed by DetectionFaceCollider, so Move and Jump always read
 * flags from the previous step. Other code requests a jump by setting needJump, and Update
 * consumes it. Tagged contacts, box pushing found by raycasts, skill changes and level reloads are
 * reported as C2C_Actor_Brocast messages over the session or through
 * GameControllerComponentSystem. A map switch queues an UpdateActorStateMessage, and its handler
 * reshapes every actor according to the map type.
 */
using DG.Tweening;
using ETModel;
using GlobalMessage;
using Google.Protobuf.Collections;
using UnityEngine;

/// <summary>
/// Actor 移动控制器
/// </summary>
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so if several controllers wake, the last one to do so is kept.
    /// </summary>
    public static PlayerController Instance;

    /// <summary>
    /// Width of the forward overlap box; it is also subtracted from the box height, which keeps the
    /// box shorter than the body.
    /// </summary>
    private const float forwardCheckWidth = 0.2f;

    #region 成员变量
    [Header("移速")]
    public float hlSpeed = 2.5f;

    [Header("跳跃力")]
    public float vlForce = 13f;
    /// <summary>
    /// Spring forces are vertical velocities set directly in OnCollisionEnter2D for objects tagged
    /// Spring through Spring5; they replace the current y velocity rather than add to it.
    /// </summary>
    [Header("Spring")]
    public float springForce = 25f;
    [Header("Sping1")]
    public float springForce1 = 34f;
    [Header("Sping2")]
    public float springForce2 = 28;
    [Header("Sping3")]
    public float springForce3 = 14;
    [Header("Sping4")]
    public float springForce4 = 16;
    [Header("Sping5")]
    public float springForce5 = 18;

    /// <summary>
    /// Recomputed at the end of each FixedUpdate, so a Jump triggered from Update sees the value
    /// from the last physics step.
    /// </summary>
    [SerializeField]
    private bool isGround = false;
    [SerializeField]
    private bool canForward = false;
    /// <summary>
    /// Set on every step where canForward holds; cleared after the single airborne velocity write
    /// in Move.
    /// </summary>
    [SerializeField]
    private bool jumpRun = false;
    /// <summary>
    /// Consumed once by Update, which calls Jump and then clears it.
    /// </summary>
    public bool needJump = false;
    /// <summary>
    /// Backing field for IsInvincible; change it through the property so that the speeds are
    /// rescaled.
    /// </summary>
    private bool isInvincible = false;

    /// <summary>
    /// Cleared only by ResetPlayer.
    /// </summary>
    public bool canEnterDoor = false;

    [Header("飞行速度")]
    public float flySpeedX = 4f;
    [Header("飞行速度")]
    public float flySpeedY = 4f;

    private bool isDead = false;

    //向X轴移动的外力
    [HideInInspector]
    public float velocity_X = 0;

    /// <summary>
    /// Length of the side and foot raycasts.
    /// </summary>
    private float rayLength = 0.1f;
    /// <summary>
    /// Number of jumps refilled when Jump is called on the ground; ActorSkillSwitch raises it to 2
    /// for DoubleJump.
    /// </summary>
    private int maxJumpcount = 1;
    /// <summary>
    /// Multiplied by deltaTime to get the lerp fraction in OnGravityGunAttacked; with a 0.02 s
    /// step, the player covers 0.16 of the remaining gap per step.
    /// </summary>
    private float lerpSpeed = 8f;

    // 地图配置
    public MapConfig curMapconfig;

    /// <summary>
    /// Setting it to true multiplies both speeds by 1.2, for example 13 to 15.6 and 2.5 to 3.0.
    /// Setting the current value again returns early, so the boost never compounds. Clearing it
    /// restores jumpSpeed to vlForce, which also drops any SuperJump boost.
    /// </summary>
    public bool IsInvincible
    {
        get => isInvincible; set
        {
            if (value == isInvincible)
            {
                return;
            }
            if (value)
            {
                jumpSpeed = vlForce * 1.2f;
                runSpeed = hlSpeed * 1.2f;
            }
            else
            {
                jumpSpeed = vlForce;
                runSpeed = hlSpeed;
            }
            isInvincible = value;
        }
    }



    protected Rigidbody2D rb;
    protected Collider2D coll;

    /// <summary>
    /// 角色控制器
    /// </summary>
    public Actor actor;
    public Actor lastActor;
    //角色碰撞体积
    private float widthoffset;

    private float heightoffset;
    /// <summary>
    /// Squared rest length of the rope, 2.5 units; below it, UpdateSpringLength applies no force.
    /// </summary>
    private const float springDistancSqr = 6.25f;
    /// <summary>
    /// Set in Start so that the spring force equals springK times the squared length plus springA,
    /// which is zero at the rest length.
    /// </summary>
    private float springK;
    private float springA;
    /// <summary>
    /// Magnitude of the body's weight: mass times gravityScale times the absolute gravity.
    /// </summary>
    private float gravitForce;
    /// <summary>
    /// Jumps left before landing; it starts at 0 and is refilled only inside Jump while grounded.
    /// </summary>
    private int jumpCount;
    private float jumpSpeed;
    private float runSpeed;

    //对象先关变量
    private float lerpDistance;
    private Transform selfTrans;
    /// <summary>
    /// Child probes created in Start. DetectionFaceCollider moves them each step to the feet and to
    /// the facing side.
    /// </summary>
    private Transform groundCheck;
    private Transform forwardCheck;
    /// <summary>
    /// Collider found by the most recent foot ray hit; the right ray takes priority.
    /// </summary>
    private Collider2D boxVlCollider;
    #endregion

    #region 生命周期方法

    /// <summary>
    /// Caches components and subscribes HandleActorUpdate, which OnDestroy detaches again. Speeds
    /// start at their base values.
    /// </summary>
    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        coll = GetComponent<Collider2D>();
        actor = GetComponent<Actor>();
        Instance = this;
        gameObject.layer = 11;
        name = "最帅的男人";

        MessagingSystem.Instance.AttachListener(typeof(GlobalMessage.UpdateActorStateMessage), HandleActorUpdate);
        jumpSpeed = vlForce;
        runSpeed = hlSpeed;

        // Half the BoxCollider2D width, used as the side offset of the gravity-gun target;
        // requires a BoxCollider2D on this object.
        lerpDistance = transform.GetComponent<BoxCollider2D>().size.x / 2f;
        selfTrans = transform;
    }

    private void Start()
    {
        AudioManager.s_Instance.GameVoiceOpen = true;
        // Example with mass 1, gravityScale 1 and gravity 9.81: the weight is 9.81, springK is
        // 9.81 / 15.75 ≈ 0.623 and springA ≈ -3.89. At a length of 3 (squared 9), the force is ≈
        // 1.71.
        gravitForce = rb.mass * rb.gravityScale * Mathf.Abs(Physics2D.gravity.y);
        springK = gravitForce / (2.5f * 6.3f);
        springA = -springDistancSqr * springK;

        // The probes are parented to the player. In Fly state they are not repositioned, so they
        // follow the player at their last offset.
        groundCheck = new GameObject("GroundCheck").transform;
        forwardCheck = new GameObject("ForwardCheck").transform;

        groundCheck.SetParent(transform);
        forwardCheck.SetParent(transform);
    }

    private void FixedUpdate()
    {
        // An object on layer 13 skips all movement, detection and gravity-gun handling.
        if (gameObject.layer == 13)
        {
            return;
        }

        // Runs before detection, so it uses the contact flags from the previous step.
        Move();
        switch (actor.actorAniData.CurState)
        {
            //自士兵
            case ActorState.Normal:
                DetectionFaceCollider();
                DetectionFootCollider();
                break;
            //鸟
            case ActorState.Fly:
                Fly();
                break;
            //灯泡
            case ActorState.Connect:
                UpdateSpringLength();
                DetectionFaceCollider();
                DetectionFootCollider();
                break;
        }

        // The ground box is 0.05 narrower than the body and 0.1 tall, at the feet. canForward also
        // holds when grounded, so on the ground Move always writes the run velocity.
        isGround = Physics2D.OverlapBox(groundCheck.position, new Vector2(widthoffset * 2 - 0.05f, .1f), 0f, actor.jumpLayerMask);
        canForward = Physics2D.OverlapBox(forwardCheck.position, new Vector2(forwardCheckWidth, heightoffset * 2 - forwardCheckWidth), 0f, actor.jumpLayerMask) || isGround;

        //被重力枪击中
        if (actor.isBeAttacked)
        {
            // Repeats each step while the flag stays set, pulling the player toward the attacker.
            OnGravityGunAttacked();
        }
    }

    /// <summary>
    /// Ignored while invincible or already dead. It plays the death animation and tweens the player
    /// 2 units up over 1.3 s, while Move keeps the velocity at zero. ResetPlayer clears isDead.
    /// </summary>
    public void SetDead()
    {
        if (IsInvincible || isDead)
        {
            return;
        }

        isDead = true;
        actor.SetState(ActorAniamtionState.Dead);
        Vector3 targetPos = transform.position;
        targetPos = new Vector3(targetPos.x, targetPos.y + 2, targetPos.z);
        transform.DOMove(targetPos, 1.3f).SetEase(Ease.OutExpo);
    }

    /// <summary>
    /// Jumps are applied in the frame update, not the physics step. ResetPlayer is polled every
    /// frame.
    /// </summary>
    private void Update()
    {
        if (needJump)
        {
            Jump();
            needJump = false;
        }

        ResetPlayer();
    }

    private void OnDestroy()
    {
        // Only detaches while the messaging system still exists.
        if (MessagingSystem.IsAlive)
        {
            MessagingSystem.Instance.DetachListener(typeof(GlobalMessage.UpdateActorStateMessage), HandleActorUpdate);
        }
    }
    #endregion

    #region 移动逻辑
    /// <summary>
    /// Sets the animation from input and airborne state, turns the existing horizontal velocity to
    /// match the stick, and then writes the horizontal velocity. velocity_X is subtracted in every
    /// branch as an external push.
    /// </summary>
    public void Move()
    {
        if (isDead)
        {
            // Zeroed every step so that only the death tween moves the player.
            rb.velocity = Vector2.zero;
            return;
        }
        var value = actor.StickX;
        var state = actor.actorAniData.CurState;

        //处于飞行状态
        if (state == ActorState.Fly)
        {
            // Vertical speed is left to Fly, which the state switch calls afterward.
            rb.velocity = new Vector2(value * flySpeedX - velocity_X, rb.velocity.y);
            return;
        }

        if (value == 0)
        {
            // Also true after walking off a ledge without jumping, because jumpCount stays below
            // maxJumpcount until a grounded Jump refills it.
            if (jumpCount != maxJumpcount && !isGround)
            {
                actor.SetState(ActorAniamtionState.Jump);
            }
            else
            {
                actor.SetState(ActorAniamtionState.Idle);
            }
        }
        else
        {
            // Reverses the current x speed when it points against the stick, keeping its
            // magnitude, unless the actor is attacking.
            if ((actor.actorAniData.CurState != ActorState.Fly) && !actor.isAttack)
            {
                if (value > 0)
                {
                    actor.UpdateFacing(true);
                    if (rb.velocity.x < 0)
                    {
                        rb.velocity = new Vector2(-rb.velocity.x, rb.velocity.y);
                    }
                }
                else
                {
                    actor.UpdateFacing(false);
                    if (rb.velocity.x > 0)
                    {
                        rb.velocity = new Vector2(-rb.velocity.x, rb.velocity.y);
                    }
                }
            }

            if (jumpCount != maxJumpcount && !isGround)
            {
                actor.SetState(ActorAniamtionState.Jump);
            }
            else
            {
                actor.SetState(ActorAniamtionState.Run);
            }

            // On the first step after losing front and ground contact, the run speed is applied
            // once in the stick's direction. jumpRun then blocks it until contact returns.
            if (jumpRun && !canForward)
            {
                // Example: stick -1, runSpeed 2.5, velocity_X 0 gives -2.5.
                rb.velocity = new Vector2(value * runSpeed - velocity_X, rb.velocity.y);
                jumpRun = false;
            }
        }

        // With front or ground contact, the speed comes straight from the stick; for example,
        // stick 1, runSpeed 2.5 and velocity_X 0.5 give 2.0. In the air, velocity_X is subtracted
        // from the current speed again on every step.
        if (canForward)
        {
            rb.velocity = new Vector2(value * runSpeed - velocity_X, rb.velocity.y);
            jumpRun = true;
        }
        else
        {
            rb.velocity = new Vector2(rb.velocity.x - velocity_X, rb.velocity.y);
        }

    }

    /// <summary>
    /// Refills the jump count when grounded, then spends one jump. Horizontal speed is multiplied
    /// by 2.5, so 2.0 becomes 5.0, and vertical speed becomes jumpSpeed. With DoubleJump, a ground
    /// jump leaves 1 and an air jump leaves 0.
    /// </summary>
    public void Jump()
    {
        if (isGround)
        {
            jumpCount = maxJumpcount;
        }
        if (jumpCount > 0)
        {
            rb.velocity = new Vector2(rb.velocity.x * 2.5f - velocity_X, jumpSpeed);
            jumpCount--;
        }

        else if (jumpCount == 0 && isGround)
        {
            // Reached only when grounded with maxJumpcount at zero, because otherwise the refill
            // above makes jumpCount positive.
            rb.velocity = new Vector2(rb.velocity.x * 2.5f - velocity_X, jumpSpeed);
        }
    }

    /// <summary>
    /// Vertical speed is taken directly from StickY; with no input it is forced to zero each step,
    /// so the player holds altitude against gravity.
    /// </summary>
    public void Fly()
    {
        if (actor.StickY != 0)
        {
            rb.velocity = new Vector2(rb.velocity.x, actor.StickY * flySpeedY);
        }
        else
        {
            rb.velocity = new Vector2(rb.velocity.x, 0);
        }
    }

    #endregion

    #region 外部可用方法

    /// <summary>
    /// 移除技能
    /// </summary>
    /// <param name="skillType">技能类型</param>
    private void LeaveSkill(SkillType skillType)
    {
        // Reverts the outgoing skill's effect. Aircraft and None have nothing to undo.
        switch (skillType)
        {
            case SkillType.Invincible:
                IsInvincible = false;
                break;
            case SkillType.DoubleJump:
                maxJumpcount = 1;
                break;
            case SkillType.SuperJump:
                jumpSpeed = vlForce;
                break;
            case SkillType.BulletGun:
                if (BulletManager.instance != null)
                {
                    Destroy(BulletManager.instance.gameObject);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 切换技能
    /// </summary>
    /// <param name="skillType">技能的类型</param>
    public void ActorSkillSwitch(SkillType skillType)
    {
        // Selecting the current skill does nothing. Otherwise the old skill is removed before the
        // new one is stored, applied and broadcast.
        if (skillType == actor.actorSkill.CurSkill)
        {
            return;
        }

        LeaveSkill(actor.actorSkill.CurSkill);

        actor.actorSkill.CurSkill = skillType;
        switch (skillType)
        {
            case SkillType.None:
                // None clears the skill of every actor in allActors, including this one.
                foreach (var item in GameController.Instance.allActors.Values)
                {
                    item.actorSkill.CurSkill = SkillType.None;
                }
                break;
            case SkillType.Invincible:
                IsInvincible = true;
                break;
            case SkillType.Aircraft:
                actor.UpdateFacing(true);
                break;
            case SkillType.DoubleJump:
                maxJumpcount = 2;
                break;
            case SkillType.SuperJump:
                jumpSpeed = vlForce * 1.5f;
                break;
            case SkillType.BulletGun:
                // Loads the prefab from Resources only when no BulletManager instance exists yet.
                if (BulletManager.instance == null)
                {
                    var createObj = Instantiate(Resources.Load("CommonPrefabs/BulletManager"), Vector2.zero, Quaternion.identity);
                }
                break;
        }

        // The UseSkill broadcast carries one integer: the new skill's enum value.
        RepeatedField<int> skillParms = new RepeatedField<int>();
        skillParms.Add((int)skillType);
        GameControllerComponentSystem.BrocastActorMessage(GameControllerComponent.Instance, BrocastType.UseSkill, skillParms);
    }

    #endregion

    #region 消息监听


    /// <summary>
    /// Maps curMapconfig.MapType to an actor state and reshapes every actor. Ready, None and Tetris
    /// leave shapes unchanged. SwitchLevel sets curMapconfig before it queues the message this
    /// handles.
    /// </summary>
    private bool HandleActorUpdate(GlobalMessage.Message msg)
    {
        switch (curMapconfig.MapType)
        {
            case MapType.Common:
                SwitchState(ActorState.Normal);
                break;
            case MapType.CountDown:
                SwitchState(ActorState.Normal);
                break;
            case MapType.Connect:
                SwitchState(ActorState.Connect);
                break;
            case MapType.ForestFlight:
                SwitchState(ActorState.Fly);
                break;
            case MapType.Ready:
                break;
            case MapType.None:
                break;
            case MapType.Tetris:
                break;
        }


        return true;
    }

    /// <summary>
    /// Applies to every actor in allActors, not only this one.
    /// </summary>
    void SwitchState(ActorState state)
    {
        foreach (var item in GameController.Instance.allActors.Values)
        {
            item.ShiftShapes(state);
        }
    }

    /// <summary>
    /// Polled every frame. While a load is pending, isDead is cleared each frame. Once it
    /// completes, the player is reset once at its spawn point for actor.id, and async is nulled so
    /// the reset does not repeat.
    /// </summary>
    private void ResetPlayer()
    {
        if (GameController.Instance.async == null)
        {
            return;
        }
        isDead = false;
        if (GameController.Instance.async.isDone)
        {
            // Kills every active tween without completing it, including a running death tween.
            DOTween.KillAll(false);
            actor.StickX = 0;
            actor.StickY = 0;
            transform.position = BornPoint.s_Instance.GetPosion(actor.id);
            canEnterDoor = false;
            actor.UpdateFacing(true);
            foreach (var item in GameController.Instance.allActors.Values)
            {
                item.transform.localScale = Vector3.one;
            }
            // Called by name, so renaming GoOutDoor silently stops this call.
            Invoke("GoOutDoor", 3f);
            GameController.Instance.async = null;
        }
    }

    /// <summary>
    /// Sends door state 0, then makes the body dynamic and enables the collider again, undoing what
    /// SwitchLevel froze.
    /// </summary>
    private void GoOutDoor()
    {
        ETModel.C2C_Actor_SwitchDoor switchDoor = new ETModel.C2C_Actor_SwitchDoor();
        switchDoor.State = 0;
        SessionComponent.Instance.Session.Send(switchDoor);

        actor.rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
        actor.boxCollider2D.enabled = true;
    }

    #region 重力枪
    private Vector3 targetPos;
    private Vector3 selfPos;
    /// <summary>
    /// Targets a point 0.5 beyond half the player width on the side the attacker faces, judged by
    /// the sign of its scale. For example, an attacker at x 10 facing right with lerpDistance 0.25
    /// gives a target at x 10.75. The transform is moved directly, bypassing the rigidbody.
    /// </summary>
    void OnGravityGunAttacked()
    {
        targetPos = actor.attackActor.transform.position;

        targetPos = actor.attackActor.transform.localScale.x > 0 ? new Vector3(targetPos.x + lerpDistance + 0.5f, targetPos.y, targetPos.z) : new Vector3(targetPos.x - lerpDistance - 0.5f, targetPos.y, targetPos.z);

        selfPos = transform.position;

        selfTrans.position = Vector3.Lerp(selfPos, targetPos, lerpSpeed * UnityEngine.Time.deltaTime);
    }
    #endregion

    #region 绳子
    /// <summary>
    /// For each rope neighbour, the previous one through lastActor's line and the next one through
    /// this actor's own line, a force is applied once the rope is longer than 2.5. The force is
    /// multiplied by the unnormalised vector, so at length 3 a force of 1.71 becomes a push of
    /// about 5.1.
    /// </summary>
    private void UpdateSpringLength()
    {
        if (lastActor)
        {
            Vector2 dir = lastActor.lineRenderer.GetPosition(0) - lastActor.lineRenderer.GetPosition(1);
            var sqrLength = dir.sqrMagnitude;
            if (sqrLength > springDistancSqr)
            {
                var force = sqrLength * springK + springA;
                rb.AddForce(force * dir);

                // Damps velocity only while the spring force is below the weight. Since the weight
                // divided by springK is always 15.75, that holds up to a squared length of 22,
                // about 4.69 units.
                if (force < gravitForce)
                {
                    rb.velocity = Vector2.Lerp(rb.velocity, Vector2.zero, 6f * Time.deltaTime);
                }
            }
        }

        if (actor.nextActor)
        {
            Vector2 dir = actor.lineRenderer.GetPosition(1) - actor.lineRenderer.GetPosition(0);
            var sqrLength = dir.sqrMagnitude;
            if (sqrLength > springDistancSqr)
            {
                var force = sqrLength * springK + springA;
                rb.AddForce(force * dir);

                if (force < gravitForce)
                {
                    rb.velocity = Vector2.Lerp(rb.velocity, Vector2.zero, 6f * Time.deltaTime);
                }
            }
        }
    }
    #endregion


    #region 场景切换
    //场景切换
    public void SwitchLevel(MapConfig map, bool isreset = false)
    {
        // Freezes the body as kinematic with its collider off until GoOutDoor runs. When isreset
        // is true, the state message is skipped, so actor shapes stay as they are.
        curMapconfig = map;
        actor.rigidbody2D.bodyType = RigidbodyType2D.Kinematic;
        actor.boxCollider2D.enabled = false;
        actor.SetState(ActorAniamtionState.Idle);
        if (!isreset)
        {
            MessagingSystem.Instance.QueueMessage(new GlobalMessage.UpdateActorStateMessage());
        }
    }
    #endregion

    #region 碰撞体检测
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Spring tags overwrite the vertical speed. FallGround sends CollapseGround with the index
        // that FallGround gives the touched body's Rigidbody2D.
        switch (collision.gameObject.tag)
        {
            //弹簧
            case "Spring":
                rb.velocity = new Vector2(rb.velocity.x, springForce);
                break;
            case "Spring1":
                rb.velocity = new Vector2(rb.velocity.x, springForce1);
                break;
            case "Spring2":
                rb.velocity = new Vector2(rb.velocity.x, springForce2);
                break;
            case "Spring3":
                rb.velocity = new Vector2(rb.velocity.x, springForce3);
                break;
            case "Spring4":
                rb.velocity = new Vector2(rb.velocity.x, springForce4);
                break;
            case "Spring5":
                rb.velocity = new Vector2(rb.velocity.x, springForce5);
                break;
            //会坍塌的石块
            case "FallGround":
                {
                    //服务器广播的消息
                    var brocast = new C2C_Actor_Brocast();
                    brocast.Type = (int)BrocastType.CollapseGround;

                    //Other messages.
                    RepeatedField<int> stateParms = new RepeatedField<int>();
                    stateParms.Add(FallGround.s_Instance.GetFallGroundIndex(collision.gameObject.GetComponent<Rigidbody2D>()));
                    brocast.IParams = stateParms;
                    SessionComponent.Instance.Session.Send(brocast);
                }
                break;
        }
    }

    /// <summary>
    /// The broadcast object is shared by Collection and CountDown. Canno and Monster report through
    /// GameControllerComponentSystem, and any other tag sends nothing.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        var brocast = new C2C_Actor_Brocast();
        switch (collision.tag)
        {
            //收集的物品
            case "Collection":
                {
                    brocast.Type = (int)BrocastType.CollectionItem;
                    //Other messages.

                    RepeatedField<int> stateParms = new RepeatedField<int>();
                    stateParms.Add(CollectionGold.s_Instance.GetCollectionSpriteIndex(collision.gameObject.GetComponent<SpriteRenderer>()));
                    brocast.IParams = stateParms;
                    SessionComponent.Instance.Session.Send(brocast);
                }
                break;
            case "CountDown":
                {
                    brocast.Type = (int)BrocastType.AuditingCountDown;
                    //Other messages.

                    RepeatedField<int> stateParms = new RepeatedField<int>();
                    stateParms.Add(BtnCountDown.s_Instance.GetColliderIndex(collision.gameObject.GetComponent<BoxCollider2D>()));
                    brocast.IParams = stateParms;
                    SessionComponent.Instance.Session.Send(brocast);
                }
                break;
            case "Canno":
                {
                    // No cannon broadcast is sent while the actor's object is on layer 13.
                    if (actor.gameObject.layer != 13)
                    {
                        GameControllerComponentSystem.BrocastActorMessage(GameControllerComponent.Instance, BrocastType.CannoCreate);
                    }
                }
                break;
            case "Monster":
                {
                    // Reports level failure as soon as a Monster trigger is entered.
                    GameControllerComponentSystem.LevelFailed(GameControllerComponent.Instance, (int)Result.Monster);
                }
                break;
        }
    }
    #endregion

    #region 障碍物检测
    private void DetectionFaceCollider()
    {
        // The width uses the absolute x scale because facing flips its sign; the height uses the
        // raw y scale.
        widthoffset = actor.boxCollider2D.size.x * Mathf.Abs(actor.transform.localScale.x) / 2f;
        heightoffset = actor.boxCollider2D.size.y * actor.transform.localScale.y / 2f;

        groundCheck.position = new Vector3(transform.position.x, transform.position.y - heightoffset, -0.5f);
        forwardCheck.position = new Vector3(actor.faceRight ? transform.position.x + widthoffset : transform.position.x - widthoffset, transform.position.y, -0.5f);


        RaycastHit2D hit;
        if (actor.faceRight)
        {
            // Only the result of the mid-height ray is kept; the upper ray's hit is discarded.
            Raycast(new Vector2(widthoffset, heightoffset), Vector2.right, .1f, actor.moveLayerMask);
            hit = Raycast(new Vector2(widthoffset, 0f), Vector2.right, rayLength, actor.moveLayerMask);
        }
        else
        {
            Raycast(new Vector2(-widthoffset, heightoffset), Vector2.left, .1f, actor.moveLayerMask);
            hit = Raycast(new Vector2(-widthoffset, 0f), Vector2.left, rayLength, actor.moveLayerMask);
        }

        // Pushing requires both a blocking hit and stick input.
        if (hit && actor.StickX != 0f)
        {
            if (BaseBox.s_Instance != null)
            {
                // A BoxHl box while not yet registered with BaseBox sends Push2Actor, then 1 or 0
                // for facing right, then the box index.
                if (hit.collider.CompareTag("BoxHl") && BaseBox.s_Instance.ContainActor(actor) == -1)
                {
                    C2C_Actor_Brocast brocast = new C2C_Actor_Brocast();
                    brocast.Type = (int)BrocastType.BoxHorizontal;

                    //Other messages.
                    RepeatedField<int> stateParms = new RepeatedField<int>();
                    stateParms.Add((int)BoxAction.Push2Actor);
                    stateParms.Add(actor.faceRight ? 1 : 0);
                    stateParms.Add(BaseBox.s_Instance.GetNumberBoxHlIndex(hit.collider.GetComponent<NumberBoxHl>()));
                    brocast.IParams = stateParms;
                    SessionComponent.Instance.Session.Send(brocast);
                }
                else if (hit.collider.TryGetComponent(out Actor actor))
                {
                    // In this branch, actor is the hit actor declared by TryGetComponent, not the
                    // field, which is why the facing is read from this.actor.
                    int index = BaseBox.s_Instance.ContainActor(actor);
                    if (index != -1)
                    {
                        C2C_Actor_Brocast brocast = new C2C_Actor_Brocast();
                        brocast.Type = (int)BrocastType.BoxHorizontal;

                        //Other messages.
                        RepeatedField<int> stateParms = new RepeatedField<int>();
                        stateParms.Add((int)BoxAction.Push2Actor);
                        stateParms.Add(this.actor.faceRight ? 1 : 0);
                        stateParms.Add(index);
                        brocast.IParams = stateParms;
                        SessionComponent.Instance.Session.Send(brocast);
                    }
                }

            }

            // Here actor is the field again. The Push animation is skipped while dead or mid-jump.
            if (!isDead && actor.actorAniData.CurAniState != ActorAniamtionState.Jump)
            {
                actor.SetState(ActorAniamtionState.Push);
            }
        }
        else
        {
            // With no push, a player still registered with a horizontal box group sends Stop2Pull
            // on each physics step.
            if (BaseBox.s_Instance == null || BaseBox.s_Instance.ContainActor(actor) == -1)
            {
                return;
            }
            C2C_Actor_Brocast brocast = new C2C_Actor_Brocast();
            brocast.Type = (int)BrocastType.BoxHorizontal;

            //Other messages.
            RepeatedField<int> stateParms = new RepeatedField<int>();
            stateParms.Add((int)BoxAction.Stop2Pull);
            brocast.IParams = stateParms;
            SessionComponent.Instance.Session.Send(brocast);
        }
    }

    /// <summary>
    /// Casts down from both bottom corners and mirrors the horizontal logic, sending BoxVertical
    /// messages without a facing parameter.
    /// </summary>
    private void DetectionFootCollider()
    {
        widthoffset = actor.boxCollider2D.size.x * Mathf.Abs(actor.transform.localScale.x) / 2f;
        heightoffset = actor.boxCollider2D.size.y * actor.transform.localScale.y / 2f;

        RaycastHit2D hitRight = Raycast(new Vector2(widthoffset, -heightoffset), Vector2.down, rayLength, actor.moveLayerMask);
        RaycastHit2D hitLeft = Raycast(new Vector2(-widthoffset, -heightoffset), Vector2.down, rayLength, actor.moveLayerMask);
        bool footHit = hitRight || hitLeft;
        if (hitRight)
        {
            boxVlCollider = hitRight.collider;
        }
        else if (hitLeft)
        {
            boxVlCollider = hitLeft.collider;
        }

        if (footHit)
        {
            if (BaseBox.s_Instance != null)
            {
                // A BoxVl box under the feet, while not registered vertically, sends Push2Actor
                // with that box's index.
                if (boxVlCollider.CompareTag("BoxVl") && BaseBox.s_Instance.ContainAcotrVl(actor) == -1)
                {
                    C2C_Actor_Brocast brocast = new C2C_Actor_Brocast();
                    brocast.Type = (int)BrocastType.BoxVertical;

                    //Other messages.
                    RepeatedField<int> stateParms = new RepeatedField<int>();
                    stateParms.Add((int)BoxAction.Push2Actor);
                    stateParms.Add(BaseBox.s_Instance.GetNumberBoxVlIndex(boxVlCollider.GetComponent<NumberBoxVl>()));
                    brocast.IParams = stateParms;
                    SessionComponent.Instance.Session.Send(brocast);
                }
                else if (boxVlCollider.TryGetComponent(out Actor actor))
                {
                    // Standing on another actor that is registered vertically sends Push2Actor
                    // with that actor's index.
                    int index = BaseBox.s_Instance.ContainAcotrVl(actor);
                    if (index != -1)
                    {
                        C2C_Actor_Brocast brocast = new C2C_Actor_Brocast();
                        brocast.Type = (int)BrocastType.BoxVertical;

                        //Other messages.
                        RepeatedField<int> stateParms = new RepeatedField<int>();
                        stateParms.Add((int)BoxAction.Push2Actor);
                        stateParms.Add(index);
                        brocast.IParams = stateParms;
                        SessionComponent.Instance.Session.Send(brocast);
                    }
                }
            }
        }
        else
        {
            // Stop2Pull is sent on each step while registered but not standing on anything.
            if (BaseBox.s_Instance == null || BaseBox.s_Instance.ContainAcotrVl(actor) == -1)
            {
                return;
            }
            C2C_Actor_Brocast brocast = new C2C_Actor_Brocast();
            brocast.Type = (int)BrocastType.BoxVertical;

            //Other messages.
            RepeatedField<int> stateParms = new RepeatedField<int>();
            stateParms.Add((int)BoxAction.Stop2Pull);
            brocast.IParams = stateParms;
            SessionComponent.Instance.Session.Send(brocast);
        }
    }

    /// <summary>
    /// The offset is added in world units to the transform position, without rotation.
    /// </summary>
    private RaycastHit2D Raycast(Vector2 offset, Vector2 rayDiraction, float length, LayerMask layer)
    {
        Vector2 pos = transform.position;

        return Physics2D.Raycast(pos + offset, rayDiraction, length, layer);
    }
    #endregion
    #endregion
}
