/*
 * Makes the troll charge toward negative z after a wind-up. BeginState starts ReadyRush, which
 * keeps the troll attached to the hero for 0.7 s in rage or 1.5 s otherwise. It then fixes the
 * rush path, detaches the troll and disables hits. Until then State does nothing; afterwards it
 * eases the troll along the path over 1.5 s and hands over to Run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class StateTroll_FrontRush : IState<Boss_Troll, BOSSTROLLSTATE_>
{
	private float m_fRushDistance = -15f;
	private float m_fRushTime;
	private float m_fRushMaxTime = 1.5f;

	private Vector3 m_vStartPos;
	private Vector3 m_vEndPos;
	public AudioClip m_ReadySnd, m_RushSnd;
	
	private bool m_bReadyRush;
	
	public override BOSSTROLLSTATE_ StateID { get { return BOSSTROLLSTATE_.FrontRush; } }
	public override void BeginState () {
		m_Entity.CallSkillReadyEff();
		m_Entity.animation.CrossFade( "FrontRush", 0.2f );
		m_Entity.StartCoroutine( ReadyRush() );
		m_bReadyRush = true;
		m_Entity.ControlRageEff(true);
	}
	private void _SetData() {
		m_fRushTime = 0f;
		m_vStartPos = m_Entity.transform.position;
		m_vEndPos = m_vStartPos;
		m_vEndPos.z += m_fRushDistance;
		float t_fXCenterPos = DDPartySystem.system.m_State_Boss.m_fXCenterPoint;
		// The end x is moved only when the troll and the party are on opposite sides of the
		// center. It is then placed 0.5 inside the side limit on the party's side.
		if( t_fXCenterPos > m_Entity.transform.position.x ) {
			if( t_fXCenterPos < DDPartySystem.system.transform.position.x ) {
				m_vEndPos.x = t_fXCenterPos + DDPartySystem.system.m_fBossSideMaxDistance - 0.5f;
			}
		} else if( t_fXCenterPos > DDPartySystem.system.transform.position.x ) {
			m_vEndPos.x = t_fXCenterPos - DDPartySystem.system.m_fBossSideMaxDistance + 0.5f;
		}
	}
	private IEnumerator ReadyRush() {
    	SoundListener.Play2D( m_ReadySnd );
		m_Entity.AttachPositionToHero( true );
		yield return new WaitForSeconds( m_Entity.isRage ? 0.7f : 1.5f );
		SoundListener.Play2D( m_RushSnd );
		_SetData();
		m_Entity.AttachPositionToHero( false );
		m_bReadyRush = false;
		m_Entity.SetHitEnable( false );
		m_Entity.m_bAttackMonster = true;
	}
	public override void State () {
		if( m_bReadyRush ) return;
		m_fRushTime += Time.deltaTime;
		float t_fT = m_fRushTime / m_fRushMaxTime;
		if( m_fRushTime > m_fRushMaxTime ) {
			t_fT = 1f;
			m_Entity.FSM.ChangeState( BOSSTROLLSTATE_.Run );
		}
		// Raising t to 0.75 front-loads the motion: at t 0.5 the troll has covered about 59% of
		// the path.
		m_Entity.transform.position = Vector3.Lerp( m_vStartPos, m_vEndPos, Mathf.Pow( t_fT, 0.75f ) );
	}
	public override void EndState () {
		m_Entity.ControlRageEff(false);
		m_Entity.StopAllCoroutines();
		m_Entity.SetHitEnable( true );
		m_Entity.m_bAttackMonster = false;
	}
}
