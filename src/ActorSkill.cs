/*
 * Holds an actor's active skill and applies its side effects. Setting CurSkill enters the new
 * skill (flight shape, a shared BulletManager, the gravity gun sprite) and then undoes the
 * previous one in LeaveSkill. While Invincible is active, Update flashes the actor between orange
 * and green about every 0.3 s. Leaving Invincible restores the actor's colour from catColorId.
 */
using ETModel;
using UnityEngine;

public class ActorSkill : MonoBehaviour
{
    private SkillType curSkill;
    private Actor actor;
    /// <summary>
    /// Seconds since the last colour swap; advanced only while Invincible is active.
    /// </summary>
    float flashTimer = 0;
    bool showOrange = false;
    private Color orange = new Color32(255, 102, 0, 255);
    private Color green = new Color32(0, 255, 51, 255);

    public SkillType CurSkill
    {
        get
        {
            return curSkill;
        }
        set
        {
            if (curSkill != value)
            {
                SkillType lastSkill = curSkill;
                curSkill = value;
                // The new skill is entered before the old one is left, so LeaveSkill's effects
                // land last. For example, going from Aircraft to Invincible on a Common map shifts
                // the actor back to Normal after Invincible is entered.
                switch (curSkill)
                {
                    case SkillType.Aircraft:
                        {
                            actor.ShiftShapes(ActorState.Fly);
                            break;
                        }
                    case SkillType.BulletGun:
                        if (BulletManager.instance == null)
                        {
                            // The next line reads BulletManager.instance at once, so the prefab
                            // must set it while it is instantiated. The manager then survives
                            // scene loads until BulletGun is left.
                            Instantiate(Resources.Load("CommonPrefabs/BulletManager"), Vector3.zero, Quaternion.identity, null);
                            DontDestroyOnLoad(BulletManager.instance.transform.gameObject);
                        }
                        break;
                    case SkillType.GravityGun:
                        actor.gravityGunSprite.enabled = true;
                        break;
                    case SkillType.None:
                        break;
                    case SkillType.Invincible:
                        break;

                }
                LeaveSkill(lastSkill);
            }
        }
    }

    void LeaveSkill(SkillType skillType)
    {
        switch (skillType)
        {
            case SkillType.Invincible:
                actor.SetColor(actor.catColorId);
                break;
            case SkillType.Aircraft:
                // Leaving Aircraft returns the actor to the map's usual shape: Normal on Common
                // and CountDown, Connect on Connect, and Fly on ForestFlight. Ready, None and
                // Tetris keep the current shape.
                switch (PlayerController.Instance.curMapconfig.MapType)
                {
                    case MapType.Ready:
                    case MapType.None:
                    case MapType.Tetris:
                        break;
                    case MapType.Common:
                        actor.ShiftShapes(ActorState.Normal);
                        break;
                    case MapType.CountDown:
                        actor.ShiftShapes(ActorState.Normal);
                        break;
                    case MapType.Connect:
                        actor.ShiftShapes(ActorState.Connect);
                        break;
                    case MapType.ForestFlight:
                        actor.ShiftShapes(ActorState.Fly);
                        break;
                }
                break;
            case SkillType.BulletGun:
                {
                    if (BulletManager.instance != null)
                    {
                        Destroy(BulletManager.instance.gameObject);
                    }
                }
                break;
            case SkillType.GravityGun:
                {
                    actor.gravityGunSprite.enabled = false;
                }
                break;
            case SkillType.DoubleJump:
                break;
            case SkillType.SuperJump:
                break;
            default:
               
                break;
        }
    }

    void Start()
    {
        // The CurSkill setter and LeaveSkill use actor, so CurSkill may change only after this has
        // run.
        actor = GetComponent<Actor>();
    }

    void Update()
    {
       
        switch (CurSkill)
        {
            case SkillType.Invincible:
                {
                    UpdateActorColor();
                }
                break;
        }
    }

    void UpdateActorColor()
    {
        // Time builds up until it passes 0.3 s, then resets and the colour swaps, so each swap
        // lands one frame after 0.3 s. Since showOrange starts false, green is applied first.
        if (flashTimer > 0.3f)
        {
            flashTimer = 0;
            actor.UpdateColor(showOrange ? orange : green);
            showOrange = !showOrange;
        }
        else
        {
            flashTimer += Time.deltaTime;
        }
    }
}
