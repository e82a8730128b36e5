/*
 * Knocks the troll back after a hit. BeginState plays the sound and Dead animation, flips Run's x
 * direction, and sets a z push of 25. Friction lowers the push by 15 per second, so it drops below
 * zero after about 1.67 s. The troll then goes to FrontRush with one chance in three, otherwise to
 * Run.
 */
using UnityEngine;

[System.Serializable]
public class StateTroll_Hit : IState<Boss_Troll, BOSSTROLLSTATE_>
{
	public AudioClip m_HitSnd;
	
	private float m_fZForce;
	private float m_fFrictionForce = 15.0f;

	private Vector3 t_vMoveAmount = Vector3.zero;
	
	public override BOSSTROLLSTATE_ StateID { get { return BOSSTROLLSTATE_.Hit; } }
	public override void BeginState () {
		bool t_bRd = true;
    	SoundListener.Play2D( m_HitSnd );
		m_Entity.CheckHaveThrowingGoblin();
		m_Entity.m_bAttackMonster = true;
		m_Entity.animation.Play( "Dead" );
		// XOR with true toggles the flag, so the next run starts sideways in the other direction.
		m_Entity.m_State_Run.m_bXMoveDirLeft ^= t_bRd;
		m_fZForce = 25.0f;
		m_Entity.SetHitEnable(true);
	}
	public override void State () {
		m_fZForce -= m_fFrictionForce * Time.deltaTime;
		if( m_fZForce < 0f ) {
			switch( Random.Range( 0, 3 ) ) {
			case 0: m_Entity.FSM.ChangeState( BOSSTROLLSTATE_.FrontRush ); break;
			case 1: m_Entity.FSM.ChangeState( BOSSTROLLSTATE_.Run ); break;
			case 2: m_Entity.FSM.ChangeState( BOSSTROLLSTATE_.Run ); break;
			}
		}
		t_vMoveAmount.z = m_fZForce;
		m_Entity.transform.position += t_vMoveAmount * Time.deltaTime;
	}
	public override void EndState () {
		m_Entity.m_bAttackMonster = false;
		m_Entity.SetHitEnable(true);
	}
}
