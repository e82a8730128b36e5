/*
 * Moves the troll between attacks. Each frame State measures the z distance to the party and
 * starts FrontRush when the troll is more than m_fFrontRushDistance ahead, or RearRush when it is
 * below m_fRearRushDistance. Otherwise it moves sideways between the side limits and forward at an
 * adjusted z speed. That speed drifts toward 0.8 to 1.2 times the run speed, with stronger
 * corrections when the troll is far ahead or close behind.
 */
using UnityEngine;

[System.Serializable]
public class StateTroll_Run : IState<Boss_Troll, BOSSTROLLSTATE_>
{
	/// <summary>
	/// The Hit state toggles this flag, and BeginState does not reset it.
	/// </summary>
	[HideInInspector] public bool m_bXMoveDirLeft = true;
	private float m_fXMoveSpeed = 1.2f;

	public float m_fFrontRushDistance = 20;
	public float m_fEndSpeedDownDistance = 13;
	public float m_fEndSpeedUpDistance = 5;
	public float m_fRearRushDistance = -5;
	private float m_fXCenter;
	private float m_fXMaxDistance;
	private float m_fZMoveSpeed;
	private float m_fZModifiedMoveSpeed;
	private float t_fZMoveScale;
	
	public float m_fSpeedDownScale = 1f;
	public float m_fSpeedUpScale = 1f;

	private float m_fDistanceToHero;
	private Vector3 t_vHeroPos;
	private Vector3 t_vMoveAmount = Vector3.zero;
	private bool m_bDirChangeIgnore;
	private float m_fDirChangeIgnoreTime;
	
	public override BOSSTROLLSTATE_ StateID { get { return BOSSTROLLSTATE_.Run; } }
	public override void BeginState () {
		m_fXCenter = DDPartySystem.system.m_State_Boss.m_fXCenterPoint;
		m_fXMaxDistance = DDPartySystem.system.m_fBossSideMaxDistance;
		m_fZMoveSpeed = DDPartySystem.system.m_State_Boss.m_fRunSpeed;
		// The starting z speed is the run speed times 0.6 to 1.4.
		// Below the 0.8x band it is raised by the band logic.
		m_fZModifiedMoveSpeed = m_fZMoveSpeed * Random.Range(0.6f, 1.4f);
		m_Entity.animation.Stop();
		m_Entity.animation.CrossFade( "Run", 0.2f );
		m_Entity.m_bAttackMonster = true;
	}
	public override void State () {
		m_fDistanceToHero = m_Entity.transform.position.z -  DDPartySystem.system.transform.position.z;
		if( _CheckBeginRush() ) return;
		t_vMoveAmount.x = _GetXMoveSpeed();
		t_vMoveAmount.z = _GetZMoveSpeed();
		// Sideways speed is scaled by run speed over the current z speed, capped at 1, and a
		// negative ratio becomes 0.2. For example, run 6 and current 8 give 0.75, so the sideways
		// 1.2 becomes 0.9.
		t_fZMoveScale = m_fZMoveSpeed / m_fZModifiedMoveSpeed;
		if( t_fZMoveScale > 1f ) {
			t_fZMoveScale = 1f;
		} else if( t_fZMoveScale < 0f ) {
			t_fZMoveScale = 0.2f;
		}
		t_vMoveAmount.x *= t_fZMoveScale;
		m_Entity.transform.position += t_vMoveAmount * Time.deltaTime;
	}
	private bool _CheckBeginRush() {
		if( m_fFrontRushDistance < m_fDistanceToHero ) {
			m_Entity.FSM.ChangeState( BOSSTROLLSTATE_.FrontRush );
			return true;
		} else if( m_fRearRushDistance > m_fDistanceToHero ) {
			m_Entity.FSM.ChangeState( BOSSTROLLSTATE_.RearRush );
			return true;
		}
		
		return false;
	}
	private float _GetXMoveSpeed() {
		// After turning near the hero, further hero-based turns are suppressed for 2 s, but the
		// side limits below still apply.
		if( m_bDirChangeIgnore ) {
			m_fDirChangeIgnoreTime += Time.deltaTime;
			if( 2 < m_fDirChangeIgnoreTime ) {
				m_bDirChangeIgnore = false;
			}
		} else {
			t_vHeroPos = DDPartySystem.system.transform.position;
			// Within 1 unit of the hero's x, the troll turns away from the hero: a hero on its
			// left sends it right.
			if( Mathf.Abs(t_vHeroPos.x - m_Entity.transform.position.x) < 1f ) {
				m_bDirChangeIgnore = true;
				m_fDirChangeIgnoreTime = 0f;
				if( t_vHeroPos.x < m_Entity.transform.position.x ) {
					m_bXMoveDirLeft = false;
				} else {
					m_bXMoveDirLeft = true;
				}
			}
		}
		
		if( m_bXMoveDirLeft ) {
			if( m_fXCenter - m_fXMaxDistance > m_Entity.transform.position.x ) {
				m_bXMoveDirLeft = false;
			}
		} else {
			if( m_fXCenter + m_fXMaxDistance < m_Entity.transform.position.x ) {
				m_bXMoveDirLeft = true;
			}
		}

		return (m_bXMoveDirLeft)? -m_fXMoveSpeed : m_fXMoveSpeed;
	}
	private float _GetZMoveSpeed() {
		if( m_fDistanceToHero > m_fEndSpeedDownDistance ) {
			m_fZModifiedMoveSpeed -= m_fZMoveSpeed * Time.deltaTime * m_fSpeedDownScale;
		} else if( m_fDistanceToHero < m_fEndSpeedUpDistance ) {
			// The speed-up weakens toward the end of the zone. The ratio is 1 at distance -5, 0.65
			// at 0, and 0.3 at 5 with the default distances.
			float t_fRatio = 1.0f - ((m_fDistanceToHero - m_fRearRushDistance) / (m_fEndSpeedUpDistance - m_fRearRushDistance) * 0.7f);
			m_fZModifiedMoveSpeed += m_fZMoveSpeed * Time.deltaTime * m_fSpeedUpScale * t_fRatio;
		} else if( m_fZModifiedMoveSpeed > m_fZMoveSpeed * 1.2f ) {
			m_fZModifiedMoveSpeed -= m_fZMoveSpeed * Time.deltaTime * m_fSpeedDownScale * 0.3f;
		} else if( m_fZModifiedMoveSpeed < m_fZMoveSpeed * 0.8f ) {
			m_fZModifiedMoveSpeed += m_fZMoveSpeed * Time.deltaTime * m_fSpeedUpScale * 0.6f;
		}

		// While jumping the troll moves at plain run speed, but the modified speed above still
		// keeps adjusting.
		if( m_Entity.IsJumping ) return m_fZMoveSpeed;

		return m_fZModifiedMoveSpeed;
	}
	
	public float GetSpeedScale() {
		return m_fZModifiedMoveSpeed / m_fZMoveSpeed;
	}
	
	public override void EndState () {
		m_Entity.m_bAttackMonster = false;
	}
}
