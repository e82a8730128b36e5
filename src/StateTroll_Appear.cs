/*
 * Runs the troll in with hits disabled and pins its height to the party's y each frame. It
 * switches to Run once it is less than m_fRunOutDistance ahead of the party on z. EndState opens
 * the boss HP bar and turns hits back on.
 */
using UnityEngine;

[System.Serializable]
public class StateTroll_Appear : IState<Boss_Troll, BOSSTROLLSTATE_>
{
	public float m_fRunOutDistance = 7f;
	private Vector3 t_vPos;
	
	public override BOSSTROLLSTATE_ StateID {
		get { return BOSSTROLLSTATE_.Appear; }
	}
	public override void BeginState()
	{
		m_Entity.animation.Play( "Run" );
		m_Entity.SetHitEnable(false);
	}
	public override void State()
	{
		t_vPos = m_Entity.transform.position;
		t_vPos.y = DDPartySystem.system.transform.position.y;
		m_Entity.transform.position = t_vPos;
		
		if( m_fRunOutDistance + DDPartySystem.system.transform.position.z > m_Entity.transform.position.z )
		{
			m_Entity.FSM.ChangeState( BOSSTROLLSTATE_.Run );			
		}
	}
	public override void EndState()
	{
		HUD_BossStatePanel.instance.OpenHPBar_BossMode( null, m_Entity );
		m_Entity.SetHitEnable(true);
	}
}
