/*
 * A bullet that carries a player, handled only on the client whose player id equals bulletId. When
 * it hits anything other than the Gun and is already carrying a player, it releases that player
 * next to the hit point. Otherwise, if the hit object is on layer 10, it picks up that actor.
 * Every handled hit stops the bullet and broadcasts its destruction. The gun's color and the
 * carried player's hidden or shown state are set locally or broadcast through BulletManager.
 * Destroy, in the animation-referenced region, deactivates the bullet and restores it to its
 * starting state.
 */
using UnityEngine;

/// <summary>
/// 子弹
/// </summary>
public class Bullet : MonoBehaviour
{
    //子弹的操作相关
    private CircleCollider2D circle2D;
    private Rigidbody2D rigid;
    private SpriteRenderer sprite;
    private Animator anim;
    private Color initColor, hitColor;
    private Vector3 scale;
    private int localPlayerId;
    private Gun gun;

    [HideInInspector]
    public Color bulletColor;
    [HideInInspector]
    public int hidePlayerId = -1;
    [HideInInspector]
    public bool hasPlayer;
    public bool canShoot = true;
    [HideInInspector]
    public int bulletId;
    [HideInInspector]
    public Vector3 shootPoint;

    private void Awake()
    {
        circle2D = GetComponent<CircleCollider2D>();
        rigid = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
        sprite = GetComponent<SpriteRenderer>();

        initColor = sprite.color;
        scale = transform.localScale;
        // Captured once in Awake; each hit compares it with bulletId.
        localPlayerId = PlayerController.Instance.actor.id;
        gun = PlayerController.Instance.actor.transform.Find("Gun").GetComponent<Gun>();
    }

    #region 同步方法2.0

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.name == "Gun") return;
        // Only the owner's client handles the hit; the copies on other clients ignore the trigger.
        if (localPlayerId != bulletId) return;

        // Stops the bullet and turns off its collider first, so it cannot trigger again.
        SetDead();//本地是发射者时执行
        BulletManager.instance.BrocastBulletDestoryOrCreate(bulletId, true);

        if (hasPlayer)
        {
            hasPlayer = false;
            gun.SetColor(gun.initialColor);
            BulletManager.instance.BrocastGunColor(localPlayerId, gun.initialColor);

            // The released player appears at the x offset from BornPointCalculate and 0.25 above
            // the hit point.
            BulletManager.instance.BrocastPlayerHideOrShow(hidePlayerId, false, new Vector2(BornPointCalculate(transform.position), transform.position.y + 0.25f));
            // -1 marks that no player is carried.
            hidePlayerId = -1;
        }
        else
        {
            if (collider.gameObject.layer == 10)
            {
                // Reads the carried player's color from the hit object's material; the gun is then
                // tinted with it locally and through the broadcast.
                hitColor = collider.GetComponent<SpriteRenderer>().material.GetColor("_BodyColor");

                //角色身上的相关修改，变色、隐藏和显示
                gun.SetColor(hitColor);
                BulletManager.instance.BrocastGunColor(localPlayerId, hitColor);
                hasPlayer = true;
                hidePlayerId = collider.transform.GetComponent<Actor>().id;
                BulletManager.instance.BrocastPlayerHideOrShow(hidePlayerId, true);
            }
        }

    }
    #endregion

    void OnEnable()
    {
        // bulletId indexes BulletManager's color list, so it must be in range whenever the bullet
        // is enabled.
        SetColor(BulletManager.instance.bulletColorList[bulletId]);
    }

    public void SetDead()
    {
        rigid.velocity = Vector2.zero;
        anim.enabled = true;
        circle2D.enabled = false;
    }

    public void SetColor(Color _color)
    {
        sprite.material.SetColor("_BodyColor", _color);
        sprite.material.SetColor("_HandColor", _color);
    }

    //生成点计算方法
    private float BornPointCalculate(Vector3 pos)
    {
        // Offsets x by 0.25 toward the shoot point: with shootPoint.x 1 and pos.x 3, toShootPoint is -2, so
        // the result is 2.75. When toShootPoint is 0, the offset is positive.
        float toShootPoint = shootPoint.x - pos.x;
        float bornX = 0;
        if (toShootPoint >= 0)
        {
            bornX = pos.x + 0.25f;
        }
        else
        {
            bornX = pos.x - 0.25f;
        }
        return bornX;
    }

    #region  动画引用方法
    public void Destroy()
    {
        // Deactivated rather than destroyed, then given back the color and scale saved in Awake,
        // with canShoot set back to true.
        gameObject.SetActive(false);
        sprite.color = initColor;
        transform.localScale = scale;
        anim.enabled = false;
        canShoot = true;
    }
    #endregion
}
