/*
 * Reuses the Return state class but overrides its entry, update and exit without calling the base
 * versions, so Return's lerp and next-state choice never run here. Instead the boss slides forward
 * at 17 units per second in local space, with super armor on, until it is far enough ahead of the
 * party. It then switches to FRONTRUSH_.
 */
using UnityEngine;
using System;

[Serializable]
public class StateOgre_Front_Hide : StateOgre_Return
{
    float m_fHideDistanceOffet = 40f;

    float m_fSpeed = 17f;
    Vector3 m_vSpeed = Vector3.zero;

    public override BOSSOGRESTATE_ StateID
    {
        get
        {
            return BOSSOGRESTATE_.FRONT_HIDE_;
        }
    }

    public override void BeginState()
    {
        m_Entity.m_MoveState = BOSSMOVESTATE_.Local_;

        m_Entity.animation.CrossFade("RearRush");

        m_vSpeed.z = m_fSpeed;

        m_Entity.m_bAttackMonster = true;
        m_Entity.superArmor = true;
    }

    public override void State()
    {
        m_Entity.transform.localPosition += m_vSpeed * Time.deltaTime;




        if (m_Entity.transform.position.z > (DDPartySystem.system.transform.position.z + m_Entity.m_fDistanceToHero + m_fHideDistanceOffet))
        {
            m_Entity.m_FSM.ChangeState(BOSSOGRESTATE_.FRONTRUSH_);
        }
    }
    public override void EndState()
    {
        m_Entity.m_MoveState = BOSSMOVESTATE_.World_;
        m_Entity.superArmor = false;
        m_Entity.m_bAttackMonster = false;
    }
}
