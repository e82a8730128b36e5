/*
 * Launches a boss rock in an arc. BeginState picks a start velocity whose x sign points away from
 * the hit target. Each frame that velocity moves the rock and loses 3 units per second of upward
 * speed.
 */
using UnityEngine;

[System.Serializable]
public class StateBossRock_Fly : IState<BossRock, BOSSROCKSTATE_>
{
	private Vector3 m_vSpeed;
	private Vector3 m_vLeftStartSpeed = new Vector3(-7.0f,5.0f,10.0f );
	private Vector3 m_vRightStartSpeed = new Vector3(7.0f,5.0f,10.0f );

	public override BOSSROCKSTATE_ StateID {
		get { return BOSSROCKSTATE_.Fly; }
	}
	public override void BeginState()
	{		
		if( m_Entity.m_HitTarget.position.x > m_Entity.transform.position.x )
		{
			m_vSpeed = m_vLeftStartSpeed;
		}else
		{
			m_vSpeed = m_vRightStartSpeed;
		}	
		
		m_Entity.transform.forward = m_vSpeed.normalized;
		if( m_Entity.m_bMonsterBullet == false )
		{
			m_Entity.animation.CrossFade( "Slow", 0.1f );
		}
	}
	public override void State()
	{
		m_Entity.transform.position += Time.deltaTime * m_vSpeed * m_Entity.speedRate;
		m_vSpeed.y -= Time.deltaTime * 3.0f;
	}
	public override void EndState()
	{
	}
}
