/*
 * Fires a boss rock along negative z, starting at 22 units per second. That speed is multiplied by
 * a factor that starts at 1 and grows by one per second, raised to 1.25, so after 1 s it is about
 * 52. The boss run speed is added on z, and the boost effect plays between BeginState and
 * EndState.
 */
using UnityEngine;

[System.Serializable]
public class StateBossRock_SpeedBall : IState<BossRock, BOSSROCKSTATE_>
{			
	private Vector3 m_vDefaultMoveSpeed = new Vector3( 0.0f, 0.0f, 0.0f );

	private float m_fAddSpeed = 1.0f;
	private Vector3 m_vSpeed = new Vector3(0.0f, 0.0f, -22.0f);

	public override BOSSROCKSTATE_ StateID {
		get { return BOSSROCKSTATE_.SpeedBall; }
	}
	public override void BeginState()
	{
		m_Entity.transform.forward = Vector3.back;
		m_fAddSpeed = 1.0f;
		
		if( m_Entity.m_BoostEff != null )
		{
			m_Entity.m_BoostEff.Play();
		}
		
		m_vDefaultMoveSpeed.z = DDPartySystem.system.m_State_Boss.m_fRunSpeed;
	}
	public override void State()
	{
		m_fAddSpeed += Time.deltaTime;
	
		m_Entity.transform.position += (m_vSpeed * Time.deltaTime * Mathf.Pow(m_fAddSpeed,1.25f) + (m_vDefaultMoveSpeed * Time.deltaTime)) * m_Entity.speedRate;
	}
	public override void EndState()
	{
		if( m_Entity.m_BoostEff != null )
		{
			m_Entity.m_BoostEff.Stop();
		}
	}
}
