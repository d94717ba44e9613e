/*
 * Resets gravity-gun state on every actor when the component starts, then applies beam changes
 * that arrive for a single actor. Awake copies the local player's actor and a snapshot of all
 * actors, and Start runs the reset over that snapshot. SyncGravityGunRaycastState switches on a
 * state code from 0 to 4. It opens or closes an actor's beam particle, links matching actors to
 * the actor passed in, or undoes such a link. When the undone link names the local player, that
 * player's gravity and action buttons are restored too.
 */
using ETModel;
using System.Collections.Generic;
using UnityEngine;

public class GravityGunSync : MonoBehaviour
{
    public Actor m_actor;
    /// <summary>
    /// Copied from allActors.Values in Awake, so actors added to that dictionary later are neither
    /// reset nor matched by id here.
    /// </summary>
    protected List<Actor> m_actors;

    protected void Awake()
    {
        m_actor = PlayerController.Instance.actor;
        m_actors = new List<Actor>(GameController.Instance.allActors.Values);
    }

    private void Start()
    {
        ResetGravityGunState();
    }

    /// <summary>
    /// 重置重力枪状态
    /// </summary>
    private void ResetGravityGunState()
    {
        // On gravity-gun maps every actor shows the gun sprite. On other maps only actors whose
        // current skill is not GravityGun are hidden, and skill holders keep their sprite as it
        // was.
        if (PlayerController.Instance.curMapconfig.MapType == MapType.GravityGun)
        {
            for (int i = 0; i < m_actors.Count; i++)
            {
                m_actors[i].gravityGunSprite.enabled = true;
            }
        }
        else
        {
            for (int i = 0; i < m_actors.Count; i++)
            {
                if (m_actors[i].actorSkill.CurSkill != SkillType.GravityGun)
                {
                    m_actors[i].gravityGunSprite.enabled = false;
                }
            }
        }

        // Clears every beam flag and link and puts gravityScale back to tempGravityScale, so no
        // actor starts still held by a beam.
        for (int i = 0; i < m_actors.Count; i++)
        {
            m_actors[i].gravityGunSprite.material.SetColor("_BodyColor", GlobalData.Instance.colorsData[m_actors[i].catColorId].bodyColor);
            m_actors[i].isOpenGun = false;
            m_actors[i].isAttack = false;
            m_actors[i].isBeAttacked = false;
            m_actors[i].attackActor = null;
            m_actors[i].beAttackedActor = null;
            m_actors[i].rigidbody2D.gravityScale = m_actors[i].tempGravityScale;
            if (m_actors[i].particle.activeSelf)
            {
                m_actors[i].particle.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 通知重力枪射线状态,是否开启
    /// </summary>
    /// <param name="actor">当前激活重力枪者</param>
    /// <param name="state">射线状态</param>
    public void SyncGravityGunRaycastState(Actor actor, int state, int attackId, int changeId)
    {
        switch (state)
        {
            case 0://激活重力射线
                actor.isOpenGun = true;
                actor.OpenParticleSystem();
                break;
            case 1://关闭重力射线
                actor.isOpenGun = false;
                actor.particle.SetActive(false);
                // The layer is 11 for the locally controlled actor and 10 for the others; case 3
                // sets it the same way.
                actor.particle.layer = actor.hasController ? 11 : 10;
                break;
            case 2:
                //广播种子射线
                for (int i = 0; i < m_actors.Count; i++)
                {
                    if (m_actors[i].id == attackId)
                    {
                        m_actors[i].isAttack = true;
                        m_actors[i].beAttackedActor = actor;
                    }
                }
                break;
            case 3://关闭并重置重力射线
                   //同步重力枪射线状态
                actor.isOpenGun = false;
                actor.particle.SetActive(false);
                actor.particle.layer = actor.hasController ? 11 : 10;
                actor.isAttack = false;
                actor.beAttackedActor = null;

                // Only when attackId is the local player's id does this client clear that player's
                // held flags, restore its gravity and swap UIGunTip for ActionButton.
                if (attackId == m_actor.id)
                {
                    m_actor.isBeAttacked = false;
                    m_actor.attackActor = null;

                    m_actor.rigidbody2D.gravityScale = m_actor.tempGravityScale;
                    UIManager.Instance.ShowUI("ActionButton", null, null, null);
                    UIManager.Instance.HideUI("UIGunTip");
                }
                break;
            // Moves the link from the actor with changeId to the actor with attackId. When both
            // ids are equal, the clear runs after the set in the same iteration, so that actor
            // ends with isAttack false and no beAttackedActor.
            case 4://无人射线到种子
                for (int i = 0; i < m_actors.Count; i++)
                {
                    if (m_actors[i].id == attackId)
                    {
                        m_actors[i].isAttack = true;
                        m_actors[i].beAttackedActor = actor;
                    }
                    if (m_actors[i].id == changeId)
                    {
                        m_actors[i].isAttack = false;
                        m_actors[i].beAttackedActor = null;
                    }
                }
                break;
        }
    }
}
