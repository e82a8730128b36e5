/*
 * Moves the troll to a set local z offset over 1.5 s, with local x and y going to zero, while it
 * is attached to the hero with super armor. It then enters the stored next state. BeginState
 * defaults the target to m_fHitBallDistance and the next state to Run. SetNextState must be called
 * after BeginState to change them, because BeginState overwrites both.
 */
using UnityEngine;

[System.Serializable]
public class StateTroll_Return : IState<Boss_Troll, BOSSTROLLSTATE_>
{
	private float m_fReturnTime = 1.5f;
	
	private float m_fDTime;
	private Vector3 t_vStartLocalPos;
	private Vector3 t_vTargetLocalPos = Vector3.zero;
	private float t_fT;
	BOSSTROLLSTATE_ m_NextState;
	
	public override BOSSTROLLSTATE_ StateID { get { return BOSSTROLLSTATE_.Return; } }
	public void SetNextState( BOSSTROLLSTATE_ state ) {
		m_NextState = state;
		// For any other state only m_NextState changes, and the target z keeps its current value.
		switch( m_NextState ) {
		case BOSSTROLLSTATE_.HitBall:
			m_Entity.CallSkillReadyEff();
			t_vTargetLocalPos.z = m_Entity.m_fHitBallDistance;
			break;
		case BOSSTROLLSTATE_.MeleeAttack:
			m_Entity.CallSkillReadyEff();
			t_vTargetLocalPos.z = m_Entity.m_fMeleeDistance;
			break;
		case BOSSTROLLSTATE_.Throw:
			m_Entity.CallSkillReadyEff();
			t_vTargetLocalPos.z = m_Entity.m_fThrowDistance;
			break;
		}
	}
	public override void BeginState () {
		m_Entity.animation.Stop();
		m_Entity.animation.Play( "Run" );
		m_NextState = BOSSTROLLSTATE_.Run;
		m_Entity.AttachPositionToHero( true );
		m_Entity.m_bAttackMonster = true;
		t_vTargetLocalPos.z = m_Entity.m_fHitBallDistance;
		t_vStartLocalPos = m_Entity.transform.localPosition;
		m_fDTime = 0f;
		m_Entity.superArmor = true;
	}
	private void _MoveReturn() {
		m_fDTime += Time.deltaTime;
		if( m_fDTime > m_fReturnTime ) {
			m_fDTime = m_fReturnTime;
			m_Entity.transform.localPosition = t_vTargetLocalPos;
			m_Entity.FSM.ChangeState( m_NextState );
			return;
		}
		t_fT = m_fDTime / m_fReturnTime;
		// The square root eases out: at t 0.25 the troll has already covered half the distance.
		m_Entity.transform.localPosition = Vector3.Lerp( t_vStartLocalPos, t_vTargetLocalPos, Mathf.Pow( t_fT, 0.5f ) );
	}
	public override void State () {
		_MoveReturn();
	}
	public override void EndState () {
		m_Entity.m_bAttackMonster = false;
		m_Entity.AttachPositionToHero( false );
		m_Entity.superArmor = false;
	}
}
