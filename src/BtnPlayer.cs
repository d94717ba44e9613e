/*
 * A button that changes the size of actors standing on it. Trigger enter and exit only broadcast a
 * PlayerButton message with 1 or 0 and the button's index from BasePlayer, and only for the
 * locally controlled actor's BoxCollider2D. PlayerScale applies the change to a given actor and
 * keeps the set of actors currently on the button, so btn_On reappears only when the last one
 * leaves.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 控制玩家的移动速度，大小
/// </summary>
public class BtnPlayer : MonoBehaviour
{
    [SerializeField]
    protected GameObject btn_On;

    /// <summary>
    /// Each actor appears at most once; PlayerScale adds it on entry and removes it on exit.
    /// </summary>
    List<Actor> actors = new List<Actor>();

    [Header("时间")]
    public float scaleTime = 1f;

    [Header("大小")]
    public float playerSize = 1f;
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.TryGetComponent(out Actor actor))
        {
            // The exact-type check ignores the actor's other collider kinds, including subclasses
            // of BoxCollider2D.
            if (actor.hasController && collider.GetType() == typeof(BoxCollider2D))
            {
                ETModel.C2C_Actor_Brocast message = new ETModel.C2C_Actor_Brocast
                {
                    Type = (int)ETModel.BrocastType.PlayerButton,
                    IParams = { 1, BasePlayer.s_Instance.GetBtnPlayerListIndex(this) }
                };
                ETModel.SessionComponent.Instance.Session.Send(message);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.TryGetComponent(out Actor actor))
        {
            if (actor.hasController && collider.GetType() == typeof(BoxCollider2D))
            {
                // The exit message also carries the local player's current x scale.
                ETModel.C2C_Actor_Brocast message = new ETModel.C2C_Actor_Brocast
                {
                    Type = (int)ETModel.BrocastType.PlayerButton,
                    IParams = { 0, BasePlayer.s_Instance.GetBtnPlayerListIndex(this) },
                    FParams = { PlayerController.Instance.transform.localScale.x }
                };
                ETModel.SessionComponent.Instance.Session.Send(message);
            }
        }
    }

    public void PlayerScale(bool isExit, Actor _actor)
    {
        if (isExit)
        {
            // An actor not in the list keeps its scale, but btn_On is still refreshed.
            if (actors.Contains(_actor))
            {
                actors.Remove(_actor);
                _actor.UpdateScale(false, 1f);
            }
            btn_On.SetActive(actors.Count == 0);
        }
        else
        {
            btn_On.SetActive(false);
            if (!actors.Contains(_actor))
            {
                actors.Add(_actor);
            }
            // Scales even when the actor was already listed, so a repeat entry applies playerSize
            // again.
            _actor.UpdateScale(true, playerSize);
        }
    }
}
