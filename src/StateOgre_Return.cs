/*
 * Moves the boss in local space from where it stands to (0, 0, m_fTargetLocalDistance) over
 * m_fReturnTime seconds with super armor on, then changes to m_NextOgreState. EndState sets that
 * field for the next entry: SPAWNBLOCK_ when the pattern number is 3 and IDLE_ otherwise. The
 * serialized value therefore drives only the first return.
 */
using UnityEngine;
using System;

[Serializable]
public class StateOgre_Return : IState<Boss_Ogre, BOSSOGRESTATE_>
{
    Vector3 m_vStartLocalPos;
    Vector3 m_vTargetLocalPos = Vector3.zero;
    [NonSerialized]
    public float m_fTargetLocalDistance = 10f;

    float m_fDTime;
    public float m_fReturnTime = 1.5f;

    public BOSSOGRESTATE_ m_NextOgreState = BOSSOGRESTATE_.IDLE_;

    public override BOSSOGRESTATE_ StateID
    {
        get
        {
            return BOSSOGRESTATE_.RETURN_;
        }
    }

    public override void BeginState()
    {
        m_Entity.animation.Stop();
        m_Entity.animation.Play("RearRush");

        m_Entity.m_MoveState = BOSSMOVESTATE_.Local_;

        m_vTargetLocalPos.z = m_fTargetLocalDistance;

        m_vStartLocalPos = m_Entity.transform.localPosition;


        m_Entity.superArmor = true;
    }
    public override void State()
    {
        m_fDTime += Time.deltaTime;

        float f = m_fDTime / m_fReturnTime;

        if (m_fDTime > m_fReturnTime)
        {
            f = 1f;

            // The timer is cleared here rather than in BeginState, and that is what lets the next
            // entry start from zero.
            m_fDTime = 0f;


            m_Entity.m_FSM.ChangeState(m_NextOgreState);
        }


        // This line still runs after ChangeState with f = 1, so the boss ends exactly on the
        // target; halfway through the default 1.5 seconds, f is 0.5.
        m_Entity.transform.localPosition = Vector3.Lerp(m_vStartLocalPos, m_vTargetLocalPos, f);
    }
    public override void EndState()
    {
        m_NextOgreState = m_Entity.m_iPatternNumber == 3 ? BOSSOGRESTATE_.SPAWNBLOCK_ : BOSSOGRESTATE_.IDLE_;


        m_Entity.m_MoveState = BOSSMOVESTATE_.World_;

        m_Entity.m_bAttackMonster = false;

        m_Entity.superArmor = false;
    }


}
