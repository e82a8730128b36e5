/*
 * Pushes the boss forward in world space after a knockback, detached and knocking monsters aside,
 * then lets CheckActionToPhase choose Idle or Return.
 */
using UnityEngine;

[System.Serializable]
public class StateSpector_Hit : IState<Boss_Spector, BOSSSPECTORSTATE_> {
	public AudioClip m_HitSnd;
	private Vector3 m_vForce = Vector3.zero;
	
	public override BOSSSPECTORSTATE_ StateID { get { return BOSSSPECTORSTATE_.Hit ; } }
	
    public override void BeginState() {
		SoundListener.Play2D(m_HitSnd);
        m_Entity.animation.Stop();
        m_Entity.animation.Play("Dead");
		
		m_Entity.AttachPositionToHero(false);
		m_Entity.m_bAttackMonster = true;
		
		m_vForce.z = 40;
	}
	
	public override void State() {
		m_Entity.transform.position += m_vForce * Time.deltaTime;
		// The force starts at 40 and loses 40 per second, so it reaches zero after about 1 s and
		// covers roughly 20 units.
		m_vForce.z -= Time.deltaTime * 40;
		if(m_vForce.z < 0) {
			m_Entity.CheckActionToPhase();
		}
	}
	
    public override void EndState() {
		m_Entity.AttachPositionToHero(true);
		m_Entity.m_bAttackMonster = false;
	}
}
