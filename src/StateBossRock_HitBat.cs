/*
 * Sends a struck boss rock back toward the party system's position. The start step keeps the
 * rock's own x and aims half a unit above the party. Each frame the rock moves by that fixed
 * offset times 2.5 and m_fSpeed, plus the boss run speed on z.
 */
using UnityEngine;

[System.Serializable]
public class StateBossRock_HitBat : IState<BossRock, BOSSROCKSTATE_>
{		
	private Vector3 m_vMoveSpeed = new Vector3( 0.0f, 0.0f, 0.0f );
	private Vector3 m_vMoveDir;
	[System.NonSerialized]
	public float	m_fSpeed = 1.0f;

	public override BOSSROCKSTATE_ StateID {
		get { return BOSSROCKSTATE_.HitBat; }
	}
	
	public override void BeginState()
	{
		if( m_Entity.m_bMonsterBullet == false )
		{
			m_Entity.animation.Play( "Slow" );
		}
	
		_StartMove2();
	}
	public override void State()
	{
		_UpdateMove2();
	}
	
	void _StartMove2()
	{
		Vector3 t_vTargetPos = DDPartySystem.system.transform.position;
		t_vTargetPos.y += 0.5f;
		t_vTargetPos.x = m_Entity.transform.position.x;
		// The offset is taken once at begin, so with m_fSpeed 1 this term alone covers it in 0.4
		// s.
		m_vMoveDir = (t_vTargetPos - m_Entity.transform.position) * 2.5f;
		m_vMoveSpeed.z = DDPartySystem.system.m_State_Boss.m_fRunSpeed;
	}
	void _UpdateMove2()
	{
		m_Entity.transform.position += ( m_vMoveSpeed + m_vMoveDir * m_fSpeed ) * Time.deltaTime * m_Entity.speedRate;

	}
	public override void EndState()
	{
	}
}
