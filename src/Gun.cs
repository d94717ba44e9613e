/*
 * Drives one actor's gun each frame. When the map is a bullet map or the actor holds the BulletGun
 * skill, it shows the sprite and mirrors the actor's animation state; with no BulletManager it
 * hides the gun. Only a locally controlled gun goes further. Once in game it copies the player's
 * body color to the gun and broadcasts it. On E or the fire flag it launches the player's bullet
 * from BulletManager at the first child's position. Trigger callbacks block shots while the gun
 * overlaps something. While the local bullet is active and carries a player, its position is
 * broadcast every frame.
 */
using UnityEngine;
using ETModel;

public class Gun : MonoBehaviour
{
    [HideInInspector] public Color initialColor;
    [HideInInspector] public SpriteRenderer sprite;
    BoxCollider2D box2D;

    GameObject localBullet;
    private bool hasLocalControl;
    private int localPlayerId;
    [Range(0,10)]
    public int bulletVelocity;
    #region 动画
    /// <summary>
    /// fire requests a shot without the E key. It is cleared only when a shot actually leaves, so a
    /// request made while blocked stays pending.
    /// </summary>
    [HideInInspector]public bool initColor, fire;
    Animator anim;
    Actor actor;
    ActorAniamtionState curAnimState;
    /// <summary>
    /// Starting at None means the first EnterHatAnimator call has no previous bool to clear.
    /// </summary>
    ActorAniamtionState lastAnimState = ActorAniamtionState.None;
    #endregion
    void Start()
    {
        actor = GetComponentInParent<Actor>();
        anim = GetComponent<Animator>();
        anim.enabled = true;
        sprite = GetComponent<SpriteRenderer>();
        box2D = GetComponent<BoxCollider2D>();
        hasLocalControl = actor.hasController;
        localPlayerId = PlayerController.Instance.actor.id;
    }
    #region 玩法切换判断
    void Update()
    {
        // With a BulletManager present but neither a bullet map nor the BulletGun skill, nothing
        // here touches the sprite, so it keeps its earlier enabled state.
        if (BulletManager.instance != null)
        {
            if (PlayerController.Instance.curMapconfig.MapType == ETModel.MapType.Bullet)
            {
                UseGun();
            }
            else if (actor.actorSkill.CurSkill == SkillType.BulletGun)
            {
                UseGun();
            }
        }
        else
        {
            sprite.enabled = false;
            box2D.enabled = false;

            localBullet = null;
        }

        // localBullet is only assigned for the locally controlled actor, so remote guns stop here.
        if (localBullet == null) return;
        if (localBullet.activeSelf && localBullet.GetComponent<Bullet>().hasPlayer)
        {
            BulletManager.instance.BrocastPlayerHideOrShow(localBullet.GetComponent<Bullet>().hidePlayerId, new Vector2(localBullet.transform.position.x, localBullet.transform.position.y));
        }

    }
    #endregion
    private void UseGun()
    {
        sprite.enabled = true;
        box2D.enabled = true;
        #region 动画
        curAnimState = actor.actorAniData.CurAniState;
        SyncPropAnimator.EnterHatAnimator(anim, curAnimState, lastAnimState);
        lastAnimState = curAnimState;
        #endregion
        if (!hasLocalControl) return;
        #region 初始化颜色
        // Runs once per gun, and only after the game state reaches InGame.
        if (!initColor && GameControllerComponent.curGameState == GameState.InGame)
        {
            sprite.material.shader = GlobalData.Instance.PlayerShader;
            initialColor = PlayerController.Instance.actor.GetComponent<SpriteRenderer>().material.GetColor("_BodyColor");
            BulletManager.instance.BrocastGunColor(localPlayerId, initialColor);
            SetColor(initialColor);
            initColor = true;
        }
        #endregion
        BulletManager.instance.bullets.TryGetValue(localPlayerId, out localBullet);
        #region 由按键发射
        if (Input.GetKeyDown(KeyCode.E) || fire)
        {
            // A bullet must be registered and ready, and the gun's trigger must be clear of any
            // overlap.
            if (localBullet != null && localBullet.GetComponent<Bullet>().canShoot && canShoot)
            {
                fire = false;
                localBullet.GetComponent<CircleCollider2D>().enabled = true;
                localBullet.GetComponent<Bullet>().canShoot = false;

                localBullet.transform.position = transform.GetChild(0).position;
                localBullet.GetComponent<Bullet>().shootPoint= transform.GetChild(0).position;
                BulletManager.instance.bulletColorList[localPlayerId] = sprite.material.GetColor("_BodyColor"); 
                localBullet.gameObject.SetActive(true);

                BulletManager.instance.BrocastBulletDestoryOrCreate(localBullet.GetComponent<Bullet>().bulletId, false);
                // The parent's x scale sets the direction: with scale -1 and bulletVelocity 5 the
                // bullet moves at 5 units per second opposite transform.right.
                localBullet.GetComponent<Rigidbody2D>().velocity = transform.parent.localScale.x * transform.right * bulletVelocity;
            }
        }
        #endregion

    }
    public void SetColor(Color _color)
    {
        sprite.material.SetColor("_BodyColor", _color);
    }

    /// <summary>
    /// This is a single flag, not a count, so whichever trigger enter or exit came last decides.
    /// Only the locally controlled gun updates it.
    /// </summary>
    private bool canShoot = true;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!hasLocalControl) return;
        canShoot = false;
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (!hasLocalControl) return;
        canShoot = true;
    }
}
