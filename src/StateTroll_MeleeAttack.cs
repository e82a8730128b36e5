/*
 * Runs the troll's hammer attack as a coroutine while State sways it sideways. BeginState reads
 * the arena center and side limit and attaches the troll to the hero. It sets the swing count and
 * cycle time from rage mode and m_fAttackSpeedRate, then starts Attack. Each cycle winds up,
 * flashes the eye effect, swings, damages every party member in range and plays the impact effect.
 * After the last cycle the state changes to Run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DDPartyEnum;

[System.Serializable]
public class StateTroll_MeleeAttack : IState<Boss_Troll, BOSSTROLLSTATE_>
{
	public string m_strHammerEffectName = "Ef_HammerImpact";
	public string m_strEyeShineEffName = "Ef_EyeShine";
	
	/// <summary>
	/// Both callers are initialized with their effect names in OnRegisterEntity and unloaded in
	/// OnDestroyEntity.
	/// </summary>
	private DDEffectCaller m_HammerEffCaller = new DDEffectCaller();
	private DDEffectCaller m_ShineEffCaller = new DDEffectCaller();

	public AudioClip m_SwingSnd, m_SwingImpactSnd, m_CastSnd;

	
	[System.NonSerialized]	public int m_iNormalShootCount = 2;
	[System.NonSerialized]	public int m_iRageShootCount = 3;
	private int m_iShootCount;
	private int m_iShootMaxCount;
	
	public float m_fAttackSpeedRate = 1.0f;
	
	private float m_fXCenter;
	private float m_fXMaxDistance;
	private float m_fSwingReadyTime = 1.0f;
	private float t_fSwingReadyTime;
	private float m_fShootTime = 0.0f;
	private float m_fBulletTime = 7.0f/30.0f;
	private float t_fEyeShineTime = 0.5f;

	private Vector3 m_vAttackOffset = new Vector3( 0.0f, 0.0f, -2.0f );
	
	public float m_fAttackRange = 1.0f;

	private Vector3 m_vLocalForce = new Vector3( 1.0f, 0.0f, 0.0f );
	private bool m_bLeftDir;
	
	public override BOSSTROLLSTATE_ StateID {
		get { return BOSSTROLLSTATE_.MeleeAttack; }
	}
	
	protected override void OnRegisterEntity()
	{
		base.OnRegisterEntity();
		m_HammerEffCaller.InitEffectCaller( m_strHammerEffectName, EFFECTCALLTYPE_.ROOT_, (Transform)null );
		m_ShineEffCaller.InitEffectCaller( m_strEyeShineEffName, EFFECTCALLTYPE_.ATTACH_, (Transform)null );
	}
	
	public override void OnDestroyEntity()
	{
		base.OnDestroyEntity();
		if( m_HammerEffCaller != null ) m_HammerEffCaller.UnloadEffect();
		if( m_ShineEffCaller != null ) m_ShineEffCaller.UnloadEffect();
	}
	
	public override void BeginState()
	{
		m_fXCenter = DDPartySystem.system.m_State_Boss.m_fXCenterPoint;
		m_fXMaxDistance = DDPartySystem.system.m_fBossSideMaxDistance;
		m_Entity.AttachPositionToHero( true );
		m_iShootCount = 0;
		m_iShootMaxCount = ( m_Entity.isRage )? m_iRageShootCount : m_iNormalShootCount;
		m_fShootTime = (m_Entity.isRage) ? 1.0f : 1.5f;
		m_fShootTime *= m_fAttackSpeedRate;
		// This is set before the coroutine starts, as the coroutine runs on to its first yield
		// at once and reads it there.
		m_fSwingReadyTime = (m_Entity.isRage) ? 1.0f : 2.0f;
		m_Entity.StartCoroutine( Attack() );
		m_Entity.superArmor = true;
	}
	private IEnumerator Attack() {
		while( m_iShootCount < m_iShootMaxCount ) {
			// Each wind-up is randomized to 80 to 120 percent of m_fSwingReadyTime. With the
			// normal 2 s that gives 1.6 to 2.4 s, and the eye shine fills the last 0.5 s of it.
			t_fSwingReadyTime = m_fSwingReadyTime * Random.Range( 0.8f, 1.2f );
			m_Entity.animation.Stop();
			m_Entity.animation.CrossFade( "SwingReady", 0.2f );
    		MonoSingleton<SoundListener>.instance.PlayLoop( m_Entity.audio, m_SwingSnd );
			yield return new WaitForSeconds( t_fSwingReadyTime - t_fEyeShineTime );
			m_ShineEffCaller.Play( m_Entity.m_EyeShineEffPoint );
    		SoundListener.Play2D( m_CastSnd );
			yield return new WaitForSeconds( t_fEyeShineTime );
			m_Entity.animation.CrossFade( "Swing", 0.1f );
			m_Entity.animation.CrossFadeQueued( "Run", 0.2f );
			yield return new WaitForSeconds( m_fBulletTime );
    		MonoSingleton<SoundListener>.instance.StopLoop( m_Entity.audio );
    		SoundListener.Play2D( m_SwingImpactSnd );
			_Attack();
			yield return new WaitForSeconds( 0.3f );
			// From the Swing crossfade the waits add up to m_fShootTime: for 1.5 that is 0.233 +
			// 0.3 + 0.967.
			yield return new WaitForSeconds( m_fShootTime - m_fBulletTime - 0.3f );
			++m_iShootCount;
		}
		m_Entity.FSM.ChangeState( BOSSTROLLSTATE_.Run );
	}
	
	void _CheckMeleeAttack( DDPlayerCharacter character )
	{
		// The hit point is the troll position shifted 2 units toward negative z. A character is
		// hit when closer than m_fAttackRange plus 0.1, which is 1.1 units with the default range.
		Vector3 t_vDistancePos = m_Entity.transform.position + m_vAttackOffset;
		t_vDistancePos -= character.transform.position;
		float t_fDistance = t_vDistancePos.magnitude;
		if( t_fDistance < m_fAttackRange + 0.1f )
		{
			// Damage is the monster Attack stat times m_fMeleeAttackDamageRate, truncated toward
			// zero: for a stat of 40 and a rate of 1.5 it is 60.
			character.Hitted( (int)(m_Entity.m_fMeleeAttackDamageRate * m_Entity.m_MonsterInfo.stats.GetStat( DDMONSTERSTAT_.Attack )) );

		}		
	}
	
	private void _Attack()
	{

		_CheckMeleeAttack( DDPartySystem.system.activeCharacter );

		
		System.Collections.Generic.List<DDPlayerCharacter> t_FellowList = DDPartySystem.system.fellowCharacterList;
		int t_iCount = t_FellowList.Count;
		
		
		for( int i = 0; i < t_iCount; ++i )
		{
			_CheckMeleeAttack( t_FellowList[i] );
		}	
		Vector3 t_vEffPos = m_Entity.transform.position + m_vAttackOffset;
		m_HammerEffCaller.Play( t_vEffPos );
	}

	public override void State () {
		// The sway moves the local position 1 unit per second on x. It reverses once the world x
		// passes the center plus or minus the side limit. m_bLeftDir is not reset in BeginState,
		// so each attack starts in the direction the last one ended.
		if( m_bLeftDir ) m_Entity.transform.localPosition -= m_vLocalForce * Time.deltaTime;
		else m_Entity.transform.localPosition += m_vLocalForce * Time.deltaTime;
		
		if( m_bLeftDir ) {
			if( m_Entity.transform.position.x < m_fXCenter - m_fXMaxDistance ) {
				m_bLeftDir = false;
			}
		} else {
			if( m_Entity.transform.position.x > m_fXCenter + m_fXMaxDistance ) {
				m_bLeftDir = true;
			}
		}
	}

	public override void EndState () {
		m_Entity.StopAllCoroutines();
		m_Entity.AttachPositionToHero( false );
		m_Entity.superArmor = false;
		m_Entity.CheckRageMode();
	}
}
