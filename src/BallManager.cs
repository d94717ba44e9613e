/*
 * Tracks the balls that are this object's children and ends a round. Awake caches the scene's
 * ground collider, the Bricks component and the starting player count. GameOver kills every ball,
 * destroys the bricks, spawns a Key if none exists and then destroys the manager itself. On the
 * host, Bricks calls GameOver once its list empties. On other clients, SyncGameOver runs the same
 * GameOver, and SyncBallVelocity places balls at broadcast positions.
 */
using ETModel;
using System.Collections.Generic;
using UnityEngine;

public class BallManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the first instance to wake, and cleared in OnDestroy only by that same instance,
    /// so a second manager never takes it over or clears it.
    /// </summary>
    public static BallManager instance;

    private List<Transform> ballList;
    public GameObject Key;
    GamerComponent gamerCom;
    /// <summary>
    /// Number of gamers when Awake ran; RestartLevel compares the live count against it.
    /// </summary>
    int playerCount;
    Bricks bricks;
    [HideInInspector]
    public int ballCount;
    GameObject groundCollider;
    public RuntimeAnimatorController[] anim;
    List<Actor> actors;

    void Awake()
    {
        groundCollider = GameObject.Find("GroundCollider").gameObject;
        bricks = GameObject.Find("Bricks").GetComponent<Bricks>();

        gamerCom = Game.Scene.GetComponent<GamerComponent>();
        playerCount = gamerCom.idGamers.Count;
        
        if (instance == null)
        {
            instance = this;
        }

        ballList = new List<Transform>();
        // Direct children only, in hierarchy order; SyncBallVelocity depends on this order, since
        // a ball's broadcast Id selects its position in this list.
        for (int i = 0; i < transform.childCount; ++i)
        {
            ballList.Add(transform.GetChild(i));
        }

        ballCount = ballList.Count;
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame against the local player's current skill, so the ground object is named
        // "Ground" exactly while that skill is Invincible and goes back to "GroundCollider" as
        // soon as it changes.
        if (PlayerController.Instance.actor.actorSkill.CurSkill == SkillType.Invincible)
        {
            groundCollider.gameObject.name = "Ground";
        }
        else
        {
            groundCollider.gameObject.name = "GroundCollider";
        }
    }

    void ChangeAnimtorControllerForANDROID()
    {
        foreach (var item in actors)
        {
            item.GetComponent<Animator>().runtimeAnimatorController = anim[0];
            if (item.hasController)
            {
                PlayerController.Instance.actor.actorAniData.animator = item.GetComponent<Animator>();
            }
        }
    }

    void ChangeAnimtorControllerForIOS()
    {
        foreach (var item in actors)
        {
            item.GetComponent<Animator>().runtimeAnimatorController = anim[1];
            if (item.hasController)
            {
                PlayerController.Instance.actor.actorAniData.animator = item.GetComponent<Animator>();
            }
        }
    }

    void OnDestroy()
    {
        ballList.Clear();
        if (instance == this)
        {
            instance = null;
        }
    }

    public void GameOver()
    {
        for (int i = 0; i < ballList.Count; ++i)
        {
            // Entries can already be destroyed; Unity's overloaded null check skips those, so Dead
            // is called only on live balls.
            if (ballList[i] != null)
            {
                ballList[i].GetComponent<Ball>().Dead();
            }
        }
        bricks.DestroyBrick();

        // Spawns at most one Key: if any object tagged Key is already in the scene, none is added.
        if (GameObject.FindGameObjectWithTag("Key") == null)
        {
            Instantiate(Key, new Vector3(0, -2.35f, 0), Quaternion.identity);
        }

        // Runs after the balls and bricks are handled; OnDestroy then clears the list and the
        // static instance.
        Destroy(this.gameObject);
    }

    public void RestartLevel() //重开本局
    {
        // Only the host checks, and only a change in gamer count matters: with 2 players at Awake
        // and 1 now, 1 != 2, so the level fails with OtherQuit.
        if (gamerCom.IsHost() && gamerCom.idGamers.Count != playerCount)
        {
            GameControllerComponentSystem.LevelFailed(GameControllerComponent.Instance, (int)Result.OtherQuit);
            return;
        }
    }

    #region 同步

    /// <summary>
    /// 同步球的速度
    /// </summary>
    /// <param name="message"></param>
    public void SyncBallVelocity(C2C_Actor_Brocast message)
    {
        if (message.Data == null)
        {
            return;
        }

        GamerComponent gamerComponent = Game.Scene.GetComponent<GamerComponent>();
        if (!gamerComponent.IsHost())
        {
            // Ids are 1-based: Id 1 selects ballList[0]. An Id of 0 or above the ball count
            // throws.
            Transform ball = ballList[message.Data.Id - 1];
            // The Transform may already be destroyed; this Unity check skips it then.
            if (ball)
            {
                ball.position = new Vector3(message.Data.X, message.Data.Y);
                // A first integer parameter of 1 also kills the ball after moving it.
                if (message.IParams[0] == 1)
                {
                    ball.GetComponent<Ball>().Dead();
                }
            }
        }
    }

    /// <summary>
    /// 同步GameOver
    /// </summary>
    public void SyncGameOver()
    {
        // Only non-host clients run GameOver here; on the host, Bricks calls it directly after
        // broadcasting.
        if (!gamerCom.IsHost())
        {
            GameOver();
        }
    }

    #endregion
}
