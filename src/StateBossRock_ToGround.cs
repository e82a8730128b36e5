/*
 * Moves a shot rock from where it starts to its landing point over m_fLerpTime, scaled by
 * speedRate, then hands over to GroundReady.
 */
using System;
using UnityEngine;

[Serializable]
public class StateBossRock_ToGround : IState<BossRock, BOSSROCKSTATE_>
{
    public override BOSSROCKSTATE_ StateID { get { return BOSSROCKSTATE_.ToGround; } }
    private Vector3 m_vWorldTargetPos;
    private Vector3 m_vWorldStartPos;
    private float m_fLerpDTime;
    private float t_fT;
    public float m_fLerpTime = 0.2f; //어느 속도로 이동할 것인지

    public void SetTarget(Vector3 vWorldPos) {
        m_vWorldTargetPos = vWorldPos;
        // Moves the target ahead by the party's travel during the move: at a run speed of 10 and
        // 0.2 s, z moves 2 units ahead.
        m_vWorldTargetPos.z += DDPartySystem.system.m_State_Boss.m_fRunSpeed * m_fLerpTime;
    }

    public override void BeginState()
    {
        m_vWorldStartPos = m_Entity.transform.position;

        if (!m_Entity.m_bMonsterBullet)
        {
            m_Entity.animation.Play("Fast");
        }
        m_fLerpDTime = 0f;
    }

    public override void State()
    {
        m_fLerpDTime += Time.deltaTime * m_Entity.speedRate;
        t_fT = m_fLerpDTime / m_fLerpTime;
        // At speedRate 2 this passes after 0.1 s. t is clamped to 1 so the rock lands on the
        // target.
        if (m_fLerpDTime > m_fLerpTime)
        {
            t_fT = 1f;
            m_Entity.FSM.ChangeState(BOSSROCKSTATE_.GroundReady);
        }

        m_Entity.transform.localPosition = Vector3.Lerp(m_vWorldStartPos, m_vWorldTargetPos, t_fT);
    }

    public override void EndState()
    {
        
    }
}
