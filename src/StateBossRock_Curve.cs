/*
 * Flies a boss rock along a curving launch. Each frame the shot direction turns about the y axis
 * while the turn timer is under one second. Speed grows with the elapsed factor raised to 1.25.
 * BeginState resets direction, timers and the boost effect, and EndState stops that effect.
 */
using UnityEngine;
using DDPartyEnum;

[System.Serializable]
public class StateBossRock_Curve : IState<BossRock, BOSSROCKSTATE_>
{		
	private Vector3 m_vDefaultMoveSpeed = new Vector3( 0.0f, 0.0f, 0.0f );
	private float m_fShootSpeed = 15.0f;
	
	private Vector3 m_vShootDir;
	private float m_fRotateTime;
	private float m_fAddSpeed = 0.0f;

	public override BOSSROCKSTATE_ StateID {
		get { return BOSSROCKSTATE_.Curve; }
	}
	public override void BeginState()
	{
		if( m_Entity.m_bMonsterBullet == false )
		{
			m_Entity.animation.Play( "Fast" );
		}

		m_vShootDir = new Vector3( 1.0f, -0.225f, -1.0f );
		m_vShootDir.Normalize();
		
		m_fRotateTime = 0.0f;
		m_fAddSpeed = 1.0f;
		if( m_Entity.m_BoostEff != null )
		{
			m_Entity.m_BoostEff.Play();
		}
			
		m_vDefaultMoveSpeed.z = DDPartySystem.system.m_State_Boss.m_fRunSpeed;
	}
	public override void State()
	{
		m_fRotateTime += Time.deltaTime;
		m_fAddSpeed += Time.deltaTime;
		
		if( m_fRotateTime < 1.0f )
		{
			// The turn rate falls linearly to zero over the first second: at 0.5 s it is (1 - 0.5)
			// * 170 = 85 degrees per second.
			m_vShootDir = Quaternion.Euler( 0.0f, (1.0f - m_fRotateTime) * Time.deltaTime * 170.0f, 0.0f ) * m_vShootDir;
		}
		m_Entity.transform.forward = m_vShootDir;

		m_Entity.transform.position += (m_vShootDir * m_fShootSpeed * Time.deltaTime * Mathf.Pow(m_fAddSpeed,1.25f) + (m_vDefaultMoveSpeed * Time.deltaTime)) * m_Entity.speedRate;
	}
	public override void EndState()
	{
		if( m_Entity.m_BoostEff != null )
		{
			m_Entity.m_BoostEff.Stop();
		}
	}
}
