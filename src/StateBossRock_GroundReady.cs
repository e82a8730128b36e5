/*
 * Rolling pause after a rock lands. The rock faces backwards, plays its roll effect and drifts
 * along z at the party's boss-run speed. After m_fGroundTime divided by speedRate it switches to
 * the stored ball type; 1 s at rate 2 gives a 0.5 s pause.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class StateBossRock_GroundReady : IState<BossRock, BOSSROCKSTATE_>
{
    public override BOSSROCKSTATE_ StateID { get { return BOSSROCKSTATE_.GroundReady; } }

    private Vector3 m_vMoveSpeed;

    public float m_fGroundTime = 1f;

    public override void BeginState()
    {
        if (m_Entity.m_RollEff != null)
        {
            m_Entity.m_RollEff.Play();
        }
        m_Entity.StartCoroutine(EndGroundReady());
        m_Entity.transform.forward = Vector3.back;
        // Matching the party's run speed keeps the rock at the same distance from the hero while
        // it waits.
        m_vMoveSpeed.z = DDPartySystem.system.m_State_Boss.m_fRunSpeed;
    }

    private IEnumerator EndGroundReady()
    {
        yield return new WaitForSeconds(m_fGroundTime / m_Entity.speedRate);
        m_Entity.FSM.ChangeState(m_Entity.m_BallType);
    }

    public override void State()
    { 
        m_Entity.transform.position += m_vMoveSpeed * Time.deltaTime;
    }

    public override void EndState()
    {
        if (m_Entity.m_RollEff != null)
        {
            m_Entity.m_RollEff.Stop();
        }
    }
}
