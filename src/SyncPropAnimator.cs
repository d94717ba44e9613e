/*
 * Translates actor animation states into animator bool parameters, one bool per state and none for
 * None. EnterHatAnimator clears the previous state's bool before setting the new one. When callers
 * pass the true previous state, only one of these bools stays set.
 */
using UnityEngine;

public static class SyncPropAnimator
{


    public static void EnterHatAnimator(Animator anim, ActorAniamtionState state, ActorAniamtionState lastAnimState)
    {
        // Clearing must come first. For Run to Run, Run is cleared and then set again, so it stays
        // true; the reverse order would leave it false.
        LeaveHatAnimator(anim, lastAnimState);
        switch (state)
        {
            case ActorAniamtionState.None:
                break;
            case ActorAniamtionState.Idle:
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
    }
    public static void LeaveHatAnimator(Animator anim, ActorAniamtionState state)
    {
        // None has no bool, so there is nothing to clear.
        if(state == ActorAniamtionState.None)
        {
            return;
        }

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
