/*
 * Runs the boss forward with hits disabled until it is within 10 units ahead of the party, then
 * attaches it and hands over to Idle.
 */
using UnityEngine;

[System.Serializable]
public class StateSpector_Appear : IState<Boss_Spector,BOSSSPECTORSTATE_> {
	
	public float m_fAppearSpeed = 1.5f;
	
	public override BOSSSPECTORSTATE_ StateID { get { return BOSSSPECTORSTATE_.Appear ; } }
	
	public override void BeginState() {
		m_Entity.animation.CrossFade("Run");
		m_Entity.SetHitEnable(false);
	}
	
	public override void State() {
		if((m_Entity.transform.position.z - DDPartySystem.system.transform.position.z) < 10) {
			m_Entity.AttachPositionToHero(true);
			m_Entity.FSM.ChangeState( BOSSSPECTORSTATE_.Idle ) ;
		}
	}
	
	/// <summary>
	/// Leaving Appear opens the boss HP bar and turns hit detection back on.
	/// </summary>
	public override void EndState() {
		HUD_BossStatePanel.instance.OpenHPBar_BossMode(null, m_Entity) ;
		m_Entity.SetHitEnable(true);
	}
}
