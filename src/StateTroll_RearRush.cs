/*
 * Makes the troll dash along positive z from behind the party. BeginState starts ReadyRush, which
 * attaches the troll to the hero and raises a dash warning at its position. After 0.5 s in rage or
 * 1 s otherwise, it fixes the dash speed at 35 / 2 = 17.5 units per second and disables hits.
 * State then moves the troll, clears the warning, and switches to Run once the troll is
 * m_fHeroToDistance ahead of the party.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class StateTroll_RearRush : IState<Boss_Troll, BOSSTROLLSTATE_>
{			
	private float m_fRushDistance = 35f;
	private float m_fRushMaxTime = 2f;
	private float m_fSpeed;
	private float m_fHeroToDistance = 10.0f;

	private Vector3 m_vStartPos;
	private Vector3 m_vEndPos;
	private Vector3 m_vMoveAmount;
	public AudioClip m_ReadySnd, m_RushSnd;
	
	private bool m_bReadyRush;
	private bool m_bDashWarningOff;

	public override BOSSTROLLSTATE_ StateID { get { return BOSSTROLLSTATE_.RearRush; } }
	public override void BeginState () {
		m_Entity.CallSkillReadyEff();
		m_Entity.animation.Play( "RearRush" );
		m_Entity.StartCoroutine( ReadyRush() );
		m_bReadyRush = true;
		m_Entity.ControlRageEff(true);
	}
	private void _SetData() {
		m_Entity.AttachPositionToHero( false );
		m_vStartPos = m_Entity.transform.position;
		m_vEndPos = m_vStartPos;
		m_vEndPos.z += m_fRushDistance;
		m_fSpeed = m_fRushDistance / m_fRushMaxTime;
	}
	private IEnumerator ReadyRush() {
    	SoundListener.Play2D( m_ReadySnd );
		m_Entity.AttachPositionToHero( true );
		ChaseXZNode.GetChaseNode().DashWarning( true, m_Entity.transform.position );
		m_bDashWarningOff = false;
		yield return new WaitForSeconds( m_Entity.isRage ? 0.5f : 1.0f );
		SoundListener.Play2D( m_RushSnd );
		_SetData();
		m_Entity.AttachPositionToHero( false );
		m_bReadyRush = false;
		m_Entity.SetHitEnable( false );
		m_Entity.m_bAttackMonster = true;
	}
	public override void State () {
		if( m_bReadyRush ) return;
		m_vMoveAmount.z = m_fSpeed * Time.deltaTime;
		m_Entity.transform.position += m_vMoveAmount;
		
		if( !m_bDashWarningOff ) {
			// With the default m_fHeroToDistance of 10, the warning goes off when the troll is
			// within 5 units behind the party on z.
			if( m_Entity.transform.position.z > DDPartySystem.system.transform.position.z - (m_fHeroToDistance * 0.5f) ) {
				ChaseXZNode.GetChaseNode().DashWarning( false, m_Entity.transform.position );
				m_bDashWarningOff = true;
			}
		}
		
		if( m_Entity.transform.position.z > DDPartySystem.system.transform.position.z + m_fHeroToDistance ) {
			m_Entity.FSM.ChangeState( BOSSTROLLSTATE_.Run );
		}
	}
	public override void EndState () {
		m_Entity.ControlRageEff(false);
		m_Entity.StopAllCoroutines();
		// If the state ends during the wind-up, the coroutine never detached the troll, so it is
		// detached here.
		if( m_bReadyRush ) {
			m_Entity.AttachPositionToHero( false );
			m_bReadyRush = false;
		}
		// This clears the warning if State never reached the point where it turns off.
		if( !m_bDashWarningOff ) {
			ChaseXZNode.GetChaseNode().DashWarning( false, m_Entity.transform.position );
			m_bDashWarningOff = true;
		}
		m_Entity.SetHitEnable( true );
		m_Entity.m_bAttackMonster = false;
	}
}
