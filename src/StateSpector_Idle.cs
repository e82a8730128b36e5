/*
 * Weaves the boss from side to side while it runs ahead of the party, detached from the hero, at
 * the party's boss run speed. Each frame it lets the boss decide whether to wind up a block spawn.
 * If the boss drops behind the party, it falls back to Return.
 */
using UnityEngine;

[System.Serializable]
public class StateSpector_Idle : IState<Boss_Spector, BOSSSPECTORSTATE_> {
	public float m_fSideMoveSpeed = 2;
	private Vector3 m_vMoveAmount = Vector3.zero;
	private float m_fSideDistance;
	private float m_fSpeed;
	
	private bool m_bSpawnMonsterPhase = false;
	private float						m_fXCenter			; // 나의 XZ 이동 기준 좌표
	private int							m_iSideMoveDirCheck  ; // 양옆 방향 체크
	private bool 						m_bSideDirLeft 		; // 양옆 방향 왼쪽이면 참
	private float						t_fSideMoveCheckPoint; // 양옆 이동 체크 X축 좌표
	
	public override BOSSSPECTORSTATE_ StateID { get { return BOSSSPECTORSTATE_.Idle ; } }
	
	public override void BeginState() {
		m_Entity.AniEvent_CheckSpawnMonsterPhase();
		
		m_Entity.AttachPositionToHero(false);
		
		m_fSpeed = DDPartySystem.system.m_State_Boss.m_fRunSpeed;
		m_bSpawnMonsterPhase = false;
		
		m_fSideDistance = DDPartySystem.system.m_fBossSideMaxDistance;
		m_fXCenter = DDPartySystem.system.m_State_Boss.m_fXCenterPoint;
		m_iSideMoveDirCheck = 0;
	}
	
	public void ChangeSpawnMonsterPhase(bool bSpawnMonPhase) {
		m_bSpawnMonsterPhase = bSpawnMonPhase;
		
		if(m_bSpawnMonsterPhase) {
			m_Entity.animation.Stop();
	        m_Entity.animation.CrossFade("ReadyBlockSpawn",0.2f);
		} else {
			m_Entity.animation.CrossFade("Run",0.2f);
		}
	}
	
	/// <summary>
	/// Turn points sit at m_fXCenter plus or minus m_fSideDistance, except when the counter is 2,
	/// when the turn happens at the center itself. Example with center 0 and distance 2: turns come
	/// at +2, −2, 0, then −2, +2, 0, and so on.
	/// </summary>
	private void _CheckSideDir()
	{
	    const bool c_NowDir = true;
		if ( m_bSideDirLeft == true )
		{
			t_fSideMoveCheckPoint = m_fXCenter;
			if(m_iSideMoveDirCheck != 2) {
				t_fSideMoveCheckPoint += m_fSideDistance;
			}
			if ( m_Entity.transform.position.x > t_fSideMoveCheckPoint ) { 
				m_bSideDirLeft ^= c_NowDir;
				m_iSideMoveDirCheck++;
			}
		}
		else
		{
			t_fSideMoveCheckPoint = m_fXCenter;
			if(m_iSideMoveDirCheck != 2) {
				t_fSideMoveCheckPoint -= m_fSideDistance;
			}
			if ( m_Entity.transform.position.x < t_fSideMoveCheckPoint ) { 
				m_bSideDirLeft ^= c_NowDir;
				m_iSideMoveDirCheck++;
			}
		}
		if(m_iSideMoveDirCheck > 2) {
			m_iSideMoveDirCheck = 0;
		}
	}
	
	public override void State() {
		if(!m_bSpawnMonsterPhase) {
			m_Entity.AniEvent_CheckSpawnMonsterPhase();
		}
		
		_CheckSideDir();
		
		// While m_bSideDirLeft is true, the boss moves toward +x.
		m_vMoveAmount.x = m_bSideDirLeft ? m_fSideMoveSpeed : -m_fSideMoveSpeed;
		m_vMoveAmount.z = m_fSpeed;
		
		m_vMoveAmount *= Time.deltaTime;
		
		// Once the boss is more than m_fDistanceToHero ahead of the party, it steps back along the
		// whole move vector at half size, sideways part included.
		if(m_Entity.m_fDistanceToHero + DDPartySystem.system.transform.position.z > m_Entity.transform.position.z ) {
			m_Entity.transform.position += m_vMoveAmount;
		} else {
			m_Entity.transform.position -= m_vMoveAmount * 0.5f;
		}
		
		if(m_Entity.transform.position.z < DDPartySystem.system.transform.position.z) {
			m_Entity.FSM.ChangeState( BOSSSPECTORSTATE_.Return ) ;
		}
	}
	
	public override void EndState() {
		m_Entity.AttachPositionToHero(true);
	}
	
}
