/*
 * Shows a hat on an actor only in the scenes named M_8_2 and M_9_3, and keeps its sprite and
 * collider off elsewhere. Each frame it copies the parent actor's animation state into its own
 * Animator, clearing the bool of the state it showed last before setting the new one. The hat
 * takes the actor's material the first time it is shown. Its edge collider is turned on only when
 * the gamer component reports IsHost.
 */
using ETModel;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 帽子的动作
/// </summary>
public class Hat : MonoBehaviour
{
    private SpriteRenderer sprite;
    private EdgeCollider2D edgeColl;
    private GamerComponent gamerCom;
    private Gamer gamer;
    private Actor actor;
    /// <summary>
    /// Read from the actor every frame. lastAnimState is the state whose bool is set now; it starts
    /// at None, so the first leave clears nothing.
    /// </summary>
    private ActorAniamtionState curAnimState = ActorAniamtionState.None;
    private ActorAniamtionState lastAnimState = ActorAniamtionState.None;
    private Animator anim;
    private bool isFirstTime = true;
    void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
        edgeColl = GetComponent<EdgeCollider2D>();
        gamerCom = Game.Scene.GetComponent<GamerComponent>();
        anim = GetComponent<Animator>();
        actor = GetComponentInParent<Actor>();  //根据最新版本的设定，帽子和猫对应

        if (SceneManager.GetActiveScene().name.Equals("M_8_2") || SceneManager.GetActiveScene().name.Equals("M_9_3"))
        {
            anim.enabled = true;
            sprite.enabled = true;
            if (gamerCom.IsHost())  //当前不是主机时，不启用碰撞体
            {
                edgeColl.enabled = true;
            }
        }
    }


    void Update()
    {
        if(transform.parent.gameObject.layer == 13)  //在传送门中时，围栏隐藏
        {
            sprite.enabled = false;
            edgeColl.enabled = false;
        }
        else
        {
            if (SceneManager.GetActiveScene().name.Equals("M_8_2") || SceneManager.GetActiveScene().name.Equals("M_9_3"))
            {
                anim.enabled = true;
                if (isFirstTime)
                {
                    // Taken only on the first frame the hat is shown; isFirstTime blocks later
                    // copies.
                    sprite.material = actor.GetComponent<SpriteRenderer>().material;
                    isFirstTime = false;
                }
                curAnimState = actor.actorAniData.CurAniState;
                
                // Called every frame even when the state is unchanged. The same bool is then
                // cleared and set again, leaving the Animator as it was.
                EnterHatAnimator(curAnimState);
                sprite.enabled = true;
                if (gamerCom.IsHost())  //当前不是主机时，不启用碰撞体
                {
                    edgeColl.enabled = true;
                }
            }
            else
            {
                sprite.enabled = false;
                edgeColl.enabled = false;
            }
        }
       
    }


    /// <summary>
    /// 根据ActorAniamtionState状态变化动画播放
    /// </summary>
    /// <param name="state"></param>
    private void EnterHatAnimator(ActorAniamtionState state)
    {
        LeaveHatAnimator(lastAnimState);
        switch (state)
        {
            case ActorAniamtionState.Idle:
                // Idle maps to the Normal bool, unlike ActorAnimator, which sets no bool for Idle.
                anim.SetBool("Normal", true);
                break;
            case ActorAniamtionState.Jump:
                anim.SetBool("Jump", true);
                break;
            case ActorAniamtionState.Push:
                anim.SetBool("Push", true);
                break;
            case ActorAniamtionState.Run:
                anim.SetBool("Run", true);
                break;
            case ActorAniamtionState.Dead:
                anim.SetBool("Dead", true);
                break;
        }
        lastAnimState = state;
    }

    /// <summary>
    /// 离开之前的动画状态
    /// </summary>
    /// <param name="state"></param>
    private void LeaveHatAnimator(ActorAniamtionState state)
    {
        switch (state)
        {
            case ActorAniamtionState.None:
                break;
            case ActorAniamtionState.Idle:
                anim.SetBool("Normal", false);
                break;
            case ActorAniamtionState.Jump:
                anim.SetBool("Jump", false);
                break;
            case ActorAniamtionState.Push:
                anim.SetBool("Push", false);
                break;
            case ActorAniamtionState.Run:
                anim.SetBool("Run", false);
                break;
            case ActorAniamtionState.Dead:
                anim.SetBool("Dead", false);
                break;
        }
    }
}
