/*
 * Melee attack state. Entry plays the attack clip, sets a charge velocity, plays the slash effect
 * and tells that effect's attack collider to attack for m_fAttackColliderTime. State then counts
 * elapsed time, clears m_bAttackEnable once that window passes and returns to READY_ATTACK_ once
 * the clip length has passed.
 */
using UnityEngine;

[System.Serializable]
public class StateMonFwd_MeleeAttack : IState<Monster_Normal, MONSTERFWDSTATE_>
{
    public override MONSTERFWDSTATE_ StateID
    {
        get { return MONSTERFWDSTATE_.MELEE_ATTACK_; }
    }

    private float m_fMaxTime = 0f;
    private float m_fDTime = 0f;
    [System.NonSerialized]
    public Vector3 m_vChargeVelo = new Vector3(0f, 0f, -6f);
    [System.NonSerialized]
    private float m_fAttackColliderTime = 0.3f;

    public override void BeginState()
    {                       
        m_Entity.animation.Play("Common_Attack");
        m_Entity.rigidbody.velocity = m_vChargeVelo;
        // animation길이 가져오기 
        m_fMaxTime = m_Entity.animation["Common_Attack"].length;
        m_fDTime = 0f;
        
        m_Entity.m_SlashEffCaller.Play(m_Entity.transform);
        m_Entity.m_SlashEffCaller.GetEffect().GetComponent<MonsterAttackCollider>().Attack(m_Entity, m_fAttackColliderTime);
    }

    public override void EndState()
    {
        // Collider 끄기
        m_Entity.m_bAttackEnable = false;

    }

    public override void State()
    {
        m_fDTime += Time.deltaTime;

        // Both checks run in the same frame, so the collider check below still executes after
        // ChangeState.
        if (m_fDTime > m_fMaxTime)
        {
            m_Entity.GetFSM().ChangeState(MONSTERFWDSTATE_.READY_ATTACK_);
        }

        if ( m_fDTime > m_fAttackColliderTime )
        {
             m_Entity.m_bAttackEnable = false;
        }
    }
}
