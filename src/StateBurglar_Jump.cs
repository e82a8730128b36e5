/*
 * Burglar jump state that tracks a height above m_vOriginPos with simple gravity. On landing it
 * goes to HIT_ if m_bHit was set during the jump, and to RUN_ otherwise. A melee hit flagged
 * through StartCoinDrop starts the entity's coin drop once the jump begins to fall.
 */
using UnityEngine;

[System.Serializable]
public class StateBurglar_Jump : IState<Burglar, BURGLARSTATE>
{
    private float				m_fJumpHeight;
    private float				m_fNowJumpForce = 0f;
    public float				m_fGravityForce	= 60.0f;
    public float				m_fJumpForce	= 45.0f;

    public bool					m_bHit;
    bool						m_bMeleeHit;

    public StateBurglar_Jump()
    {
    }

    public override BURGLARSTATE	StateID
    {
        get
        {
            return BURGLARSTATE.JUMP_;
        }
    }
    public override void BeginState()
    {
        m_Entity.SpeedDownAtJump();
        m_Entity.animation.Play("Jump");
        // A starting force of 0, as after a landing, gives (45 − 0) × 0.5 + 22.5 = 45. Re-entering
        // while still falling (negative force) gives only 45 × 0.65 = 29.25.
        if (m_fNowJumpForce >= 0)
        {
            m_fNowJumpForce = (m_fJumpForce - m_fNowJumpForce) * 0.5f + m_fJumpForce * 0.5f;
        }
        else
        {
            m_fNowJumpForce = m_fJumpForce * 0.65f;
        }

        m_bHit			= false;
    }

    public void        StartCoinDrop()
    {
        m_bMeleeHit = true;
    }

    public override void State()                
    {
        m_fJumpHeight += m_fNowJumpForce * Time.deltaTime;
        m_fNowJumpForce -= m_fGravityForce * Time.deltaTime;

        // A negative height means the burglar has landed; the height is clamped to the origin
        // height before the state changes.
        if (m_fJumpHeight < 0)
        {
            m_fJumpHeight = 0;
            
            if (!m_bHit)
            {
                m_Entity.FSM.ChangeState(BURGLARSTATE.RUN_);
            }
            else
            {
                m_Entity.FSM.ChangeState(BURGLARSTATE.HIT_);
            }

            // Zeroing the force lets the next jump start at full strength.
            m_fNowJumpForce = 0.0f;
        }

        Vector3 v = m_Entity.m_vOriginPos;
        v.y     += m_fJumpHeight;
        
        m_Entity.transform.position = v;


        // 동전 분수 이펙트
        if (m_bMeleeHit && m_fNowJumpForce < 0)
        {
            m_bMeleeHit = false;
            m_Entity.StartCoinDrop();
        }
    }
    public override void EndState()
    {
        if (m_Entity.FSM.GetNewState() != null && m_Entity.FSM.GetNewStateFlag() != BURGLARSTATE.JUMP_)
        {
        }
    }
}
