/*
 * Runs two state machines for an actor on one Animator. The animation state sets the Run, Push,
 * Jump and Dead bools and plays action audio. The actor state sets the Normal or Fly bools,
 * toggles gravity and the ship, and links actors in Connect mode. Each setter clears the previous
 * state's effects in Leave before Enter applies the new one.
 */
using UnityEngine;

public class ActorAnimator : MonoBehaviour
{
    private ActorState curState;
    private ActorAniamtionState curAniState = ActorAniamtionState.Idle;

    [HideInInspector]
    public Animator animator;

    private Actor actor;
    private Rigidbody2D rigidbody2D;
    private BoxCollider2D collider2D;

    /// <summary>
    /// Read in Awake, before any Fly state can zero it, so leaving Fly restores the scene's own
    /// value.
    /// </summary>
    private float defaultGravityScale;

    [SerializeField]
    private GameObject ship;

    void Awake()
    {
        rigidbody2D = GetComponent<Rigidbody2D>();
        collider2D = GetComponent<BoxCollider2D>();
        animator = GetComponent<Animator>();
        defaultGravityScale = rigidbody2D.gravityScale;
    }

    void Start()
    {
        // actor is fetched only here, so entering or leaving Connect must not happen before Start.
        actor = GetComponent<Actor>();
    }

    public ActorAniamtionState CurAniState
    {
        get
        {
            return curAniState;
        }
        set
        {
            // Leaving runs only on a real change, but EnterAniState is always called. It sees the
            // old curAniState because the field is written afterwards, and it returns early when
            // the value is unchanged.
            if (curAniState != value)
            {
                LeaveAniState(curAniState);
                
            }
            EnterAniState(value);
           
            curAniState = value;
        }
    }

    public ActorState CurState
    {
        get
        {
            return curState;
        }
        set
        {
            // Unlike CurAniState, both leave and enter are skipped when the value is unchanged.
            if (curState != value)
            {
                LeaveState(curState);
                EnterState(value);
                curState = value;
            }
        }
    }

    //根据ActorAniamtionState状态变化动画播放
    private void EnterAniState(ActorAniamtionState nextstate)
    {
        if (curAniState != nextstate)
        {
            AudioManager.s_Instance.ActorActionAudio(nextstate);  //不同状态互相转换时，语音才会进行播放
        }
        else
        {
            return;
        }

        // Idle sets no bool, so entering it only clears the bool left behind by LeaveAniState.
        switch (nextstate)
        {
            case ActorAniamtionState.Run:
                animator.SetBool("Run", true);
                break;
            case ActorAniamtionState.Push:
                animator.SetBool("Push", true);
                break;
            case ActorAniamtionState.Jump:
                animator.SetBool("Jump", true);
                break;
            case ActorAniamtionState.Dead:
                // The collider stays off while dead and is turned back on when leaving Dead.
                collider2D.enabled = false;
                animator.SetBool("Dead", true);
                break;
        }
    }

    private void LeaveAniState(ActorAniamtionState laststate)
    {

        switch (laststate)
        {
            
            case ActorAniamtionState.Run:
                {
                animator.SetBool("Run", false);
                }
                break;
            case ActorAniamtionState.Push:
                {
                animator.SetBool("Push", false);
                }
                break;
            case ActorAniamtionState.Jump:
                {
                animator.SetBool("Jump", false);
                }
                break;
            case ActorAniamtionState.Dead:
                collider2D.enabled = true;
                animator.SetBool("Dead", false);
                break;
        }
    }

    //根据ActorState状态变化动画播放
    private void EnterState(ActorState state)
    {
        switch (state)
        {
            case ActorState.Normal:
                animator.SetBool("Normal", true);
                break;
            case ActorState.Fly:
                // Gravity stays zero while flying and is restored from defaultGravityScale in
                // LeaveState.
                rigidbody2D.gravityScale = 0;
                animator.SetBool("Fly", true);
                ship.SetActive(true);
                break;
            case ActorState.Connect:
                animator.SetBool("Normal", true);
                // Only an actor whose hasController is true calls ConnectAllActors; leaving
                // Connect mirrors this with DisConnectAllActors.
                if (actor.hasController)
                {
                    GameController.Instance.ConnectAllActors();
                }
                break;
        }
    }

    private void LeaveState(ActorState state)
    {
        switch (state)
        {
            case ActorState.Normal:
                animator.SetBool("Normal", false);
                break;
            case ActorState.Fly:
                rigidbody2D.gravityScale = defaultGravityScale;
                animator.SetBool("Fly", false);
                ship.SetActive(false);
                break;
            case ActorState.Connect:
                animator.SetBool("Normal", false);
                if (actor.hasController)
                {
                    GameController.Instance.DisConnectAllActors();
                }
                break;
        }
    }

}
