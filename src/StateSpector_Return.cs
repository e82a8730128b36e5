/*
 * Eases the boss over 1.5 s to the point m_fDistanceToHero ahead on the chase node's local z, then
 * starts the next state. In phase 3 it follows its own rotation. Otherwise it uses the m_NextState
 * written by the boss; when none was written, phase 4 falls back to MeleeRush and other phases ask
 * CheckActionToPhase.
 */
using UnityEngine;

[System.Serializable]
public class StateSpector_Return : IState<Boss_Spector, BOSSSPECTORSTATE_> {
	/// <summary>
	/// Phase 3 rotation index from 0 to 3: IceBurst, IceMissile, MeleeRush, Idle, then back to 0.
	/// The boss resets it on placement.
	/// </summary>
	public int m_iPhase3Action;
	
	[HideInInspector]
	public BOSSSPECTORSTATE_ m_NextState ;
	
	private Vector3 					t_vTargetLocalPos = Vector3.zero ;
	private Vector3						t_vStartLocalPos ;
	private float						t_fT ;
	
	private float						m_fReturnTime = 1.5f ;
	private float 						m_fDTime ;
	
	public override BOSSSPECTORSTATE_ StateID { get { return BOSSSPECTORSTATE_.Return ; } }
	
	public override void BeginState() {
		m_Entity.animation.Stop();
	    m_Entity.animation.Play("Run");
		
		// State_Max marks that no next state has been chosen yet.
		m_NextState = BOSSSPECTORSTATE_.State_Max;
		
		m_Entity.m_bAttackMonster = true;
		
		t_vTargetLocalPos.z = m_Entity.m_fDistanceToHero;
		t_vStartLocalPos = m_Entity.transform.localPosition;
		
		m_fDTime = 0;
	}
	
	private void _MoveReturn() {
		m_fDTime += Time.deltaTime ;
			
		if ( m_fDTime > m_fReturnTime ) {
			m_fDTime = m_fReturnTime;
			_NextAction();
		}
			
		t_fT = ( m_fDTime ) / m_fReturnTime ;
		m_Entity.transform.localPosition = Vector3.Lerp(t_vStartLocalPos, t_vTargetLocalPos, Mathf.Pow(t_fT,0.5f) );
	
	}

	public override void State() {
		_MoveReturn();
	}
	
	private void _NextAction() {
		// In phase 4 the next state is chosen here and no further change follows.
		if(m_Entity.iPhase == 4) {
			if(m_NextState == BOSSSPECTORSTATE_.State_Max) {
				m_Entity.FSM.ChangeState( BOSSSPECTORSTATE_.MeleeRush );
			} else {
				m_Entity.FSM.ChangeState( m_NextState );
			}
			return;
		}
		if(m_Entity.iPhase == 3) {
			switch(m_iPhase3Action) {
			case 0: m_NextState = BOSSSPECTORSTATE_.IceBurst;	break;
			case 1: m_NextState = BOSSSPECTORSTATE_.IceMissile;	break;
			case 2: m_NextState = BOSSSPECTORSTATE_.MeleeRush;	break;
			case 3: m_NextState = BOSSSPECTORSTATE_.Idle;		break;
			}
			m_iPhase3Action++;
			if(m_iPhase3Action > 3) {
				m_iPhase3Action = 0;
			}
		}
		if(m_NextState == BOSSSPECTORSTATE_.State_Max) {
			m_Entity.CheckActionToPhase();
		} else {
			m_Entity.FSM.ChangeState( m_NextState );
		}
	}
	
    public override void EndState() {
		m_Entity.m_bAttackMonster = false;
	}
}
