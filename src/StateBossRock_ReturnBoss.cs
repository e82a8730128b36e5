/*
 * Flies a boss rock back to its boss. BeginState sets the rock's damage from the active
 * character's final melee attack stat and sets m_bStartReturnBoss. Each frame the rock moves at 36
 * units per second, scaled by speedRate, straight at the boss's current position.
 */
using UnityEngine;
using DDPartyEnum;

[System.Serializable]
public class StateBossRock_ReturnBoss : IState<BossRock, BOSSROCKSTATE_>
{		
	private Vector3 m_vLocalForce;

	public override BOSSROCKSTATE_ StateID {
		get { return BOSSROCKSTATE_.ReturnBoss; }
	}
	
	public override void BeginState()
	{
		if( m_Entity.m_bMonsterBullet == false )
		{
			m_Entity.animation.Play( "Fast" );
		}
		m_Entity.m_attData.iDamage = DDPartySystem.system.activeCharacter.GetFinalStat( EquipEnum.DDSTAT_.MeleeAttack );
		m_Entity.m_bStartReturnBoss = true;
	}

	public override void State()
	{
		m_vLocalForce = m_Entity.m_Boss.transform.position - m_Entity.transform.position;
		m_vLocalForce.Normalize();
		m_Entity.transform.position += m_vLocalForce * Time.deltaTime * 36.0f * m_Entity.speedRate;
		m_Entity.transform.forward = m_vLocalForce.normalized;

	}
	public override void EndState()
	{
	}
}
