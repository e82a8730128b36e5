/*
 * A timed coroutine scripts two rush-and-retreat passes, while State moves the boss each frame
 * according to m_iAttackState: 1 eases toward a side target, 2 eases back, and 0 holds still. Hits
 * on the boss stay off for the whole sequence, and the attack collider is on from the first swing
 * until the sequence ends in Return.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StateSpector_MeleeRush : IState<Boss_Spector, BOSSSPECTORSTATE_> {
	public BossAttackCollider m_BossAttackCollider;
	
	public AudioClip m_CastSnd;
	public AudioClip m_SwingSnd;
	
	private float m_fReadyTime = 1f;
	private float m_fRushTime = 0.23333333f;
	private float m_fStopTime = 0.13333334f;
	private int m_iAttackState;
	private float m_fDTime = 0f;
	private bool m_bAttackTargetDirLeft = true;
	
	private Vector3						t_vStartLocalPos ;
	private Vector3						t_vTargetLocalPos;
	private Vector3						t_vBackLocalPos;
	private float t_fT;
	
	public string m_strEffectName = "Ef_DarkSlash";
	private DDEffectCaller m_EffCaller = new DDEffectCaller();
	
	public override BOSSSPECTORSTATE_ StateID { get { return BOSSSPECTORSTATE_.MeleeRush ; } }
	protected override void OnRegisterEntity()
	{
		base.OnRegisterEntity();
		
		m_EffCaller.InitEffectCaller( m_strEffectName, EFFECTCALLTYPE_.ATTACH_ );
	}
	public override void OnDestroyEntity()
	{
        base.OnDestroyEntity();

        if(m_EffCaller != null) {
			m_EffCaller.UnloadEffect();
		}
	}
	
	
	public override void BeginState() {
		m_EffCaller.Play(m_Entity.m_MeleeWarningEffPoint);
		m_Entity.animation.CrossFade("Run");
		m_Entity.SetHitEnable(false);
		m_Entity.m_bAttackMonster = true;
		
		m_Entity.StartCoroutine(MeleeAttack());
        // StartCoroutine runs up to the first wait before returning, so this zeroing happens
        // before any attack state is set.
        m_iAttackState = 0;
	}
	
	private IEnumerator MeleeAttack() {
		SoundListener.Play2D(m_CastSnd);
		// Timeline with the defaults: a 1.5 s wind-up, a 0.233 s rush, a 0.133 s stop and a 0.233
		// s move back, then a 1 s pause and the same rush, stop and move back again, about 3.7 s
		// in all.
		yield return new WaitForSeconds(m_fReadyTime * 1.5f);
		m_Entity.animation.CrossFade("Melee",0.1f);
		m_BossAttackCollider.gameObject.SetActive(true);
		SoundListener.Play2D(m_SwingSnd);
		m_iAttackState = 1;
		_OnAttackStateChange();
		yield return new WaitForSeconds(m_fRushTime);
		m_iAttackState = 0;
		_OnAttackStateChange();
		
		const bool c_NowDir = true;
		
		// The direction flag flips four times per cast, so it ends where it started. Starting from
		// true, the first rush goes to −x and the second, computed before its own flip, goes to
		// +x.
		m_bAttackTargetDirLeft ^= c_NowDir;
		
		yield return new WaitForSeconds(m_fStopTime);
		m_iAttackState = 2;
		_OnAttackStateChange();
		yield return new WaitForSeconds(m_fRushTime);
		m_iAttackState = 0;
		_OnAttackStateChange();
		
		m_Entity.animation.CrossFade("Run",0.1f);
		
		yield return new WaitForSeconds(m_fReadyTime);
		
		SoundListener.Play2D(m_SwingSnd);
		m_Entity.animation.CrossFade("Melee",0.1f);
		m_iAttackState = 1;
		_OnAttackStateChange();
		m_bAttackTargetDirLeft ^= c_NowDir;
		yield return new WaitForSeconds(m_fRushTime);
		m_iAttackState = 0;
		_OnAttackStateChange();
		
		m_bAttackTargetDirLeft ^= c_NowDir;
		
		yield return new WaitForSeconds(m_fStopTime);
		m_iAttackState = 2;
		_OnAttackStateChange();
		yield return new WaitForSeconds(m_fRushTime);
		m_iAttackState = 0;
		_OnAttackStateChange();
		
		m_bAttackTargetDirLeft ^= c_NowDir;
		
		m_BossAttackCollider.gameObject.SetActive(false);
		
		m_Entity.FSM.ChangeState( BOSSSPECTORSTATE_.Return );
	}
	
	private void _Stop() {
	}
	
	/// <summary>
	/// Snapshots the local position at every state change. A rush therefore starts where the boss
	/// stands and aims at z = 1, with x at half the party's side distance. A move back starts at
	/// the rush target and ends at the same x with z = 10.
	/// </summary>
	private void _OnAttackStateChange() {
		
		m_fDTime = 0;
		t_vStartLocalPos = m_Entity.transform.localPosition;
		
		t_vTargetLocalPos = Vector3.zero;
		t_vTargetLocalPos.z = 1;
		t_vTargetLocalPos.x = m_bAttackTargetDirLeft ? -DDPartySystem.system.m_fBossSideMaxDistance*0.5f : DDPartySystem.system.m_fBossSideMaxDistance*0.5f;
		
		t_vBackLocalPos = t_vStartLocalPos;
		t_vBackLocalPos.z = 10;
	}
	
	private void _Rush() {
		m_fDTime += Time.deltaTime ;
		if ( m_fDTime > m_fRushTime ) {
			m_fDTime = m_fRushTime;
		}
			
		t_fT = ( m_fDTime ) / m_fRushTime ;
		// Square-root easing front-loads the move: halfway through the time, sqrt(0.5) ≈ 0.71 of
		// the distance is already covered.
		t_fT = Mathf.Pow(t_fT,0.5f);
		m_Entity.transform.localPosition
			= Vector3.Lerp(t_vStartLocalPos, t_vTargetLocalPos, t_fT );
			
	}
	
	private void _Back() {
		m_fDTime += Time.deltaTime ;
		if ( m_fDTime > m_fRushTime ) {
			m_fDTime = m_fRushTime;
		}
		
		t_fT = ( m_fDTime ) / m_fRushTime ;
		t_fT = Mathf.Pow(t_fT,0.5f);
		m_Entity.transform.localPosition
			= Vector3.Lerp(t_vStartLocalPos, t_vBackLocalPos, t_fT );
	}
	
	public override void State() {
		switch(m_iAttackState) {
		case 0:
			_Stop();
			break;
		case 1:
			_Rush();
			break;
		case 2:
			_Back();
			break;
		}
	}
	
	public override void EndState() {
		m_Entity.SetHitEnable(true);
		m_Entity.m_bAttackMonster = false;
	}
}
