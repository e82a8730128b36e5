/*
 * Summons and then fires a volley of ice missiles from preset points. A coroutine places and
 * activates one bullet per point every m_fDelay, then fires them in the same order, while State
 * plays the summon effect on successive points at the same pace. The two arrays are indexed
 * together, so m_MissileBulletList needs at least as many entries as m_MissilePointList, and
 * m_MissilePointList must not be empty.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StateSpector_IceMissile : IState<Boss_Spector, BOSSSPECTORSTATE_> {
	public Transform[] m_MissilePointList;
	public MonsterBullet[] m_MissileBulletList;
	
	private int m_iRegenCount;
	private IEnumerator m_ShootRoutine;
	private DDEffectCaller m_EffCaller = new DDEffectCaller();
	public float m_fDelay = 0.2f;
	
	public AudioClip m_CastSnd;
	public AudioClip m_FireSnd;
	
	public override BOSSSPECTORSTATE_ StateID { get { return BOSSSPECTORSTATE_.IceMissile ; } }
	
	/// <summary>
	/// Example with four points and a 0.2 s delay: 0.8 s to summon, a 0.2 s pause, 0.8 s to fire
	/// and 0.2 s more, about 2 s in total.
	/// </summary>
	private IEnumerator ShootIceMissile() {
		while(m_iRegenCount < m_MissilePointList.Length) {
			m_MissileBulletList[m_iRegenCount].transform.position = m_MissilePointList[m_iRegenCount].transform.position;
			m_MissileBulletList[m_iRegenCount].transform.rotation = m_MissilePointList[m_iRegenCount].transform.rotation;
			m_MissileBulletList[m_iRegenCount].gameObject.SetActive(true);
			m_iRegenCount++;
			yield return new WaitForSeconds(m_fDelay);
		}
		// The counter is reused for the firing pass.
		m_iRegenCount = 0;
		yield return new WaitForSeconds(m_fDelay);
		m_Entity.animation.CrossFade("Shoot",0.1f);
		while(m_iRegenCount < m_MissilePointList.Length) {
			SoundListener.Play2D(m_FireSnd);
			m_MissileBulletList[m_iRegenCount].Shoot(0.75f, m_MissileBulletList[m_iRegenCount].transform.position, m_Entity);
			m_MissileBulletList[m_iRegenCount].m_fAcceleration = 0.75f;
			m_MissileBulletList[m_iRegenCount].m_AttData.iDamage = (int)(m_Entity.m_fIceMissileDamageRate * m_Entity.m_MonsterInfo.stats.GetStat(DDMONSTERSTAT_.Attack));
			m_iRegenCount++;
			yield return new WaitForSeconds(m_fDelay);
		}
		
		yield return new WaitForSeconds(m_fDelay);
		
		// In phase 3 the volley ends through Return, so Return's rotation continues. Other phases
		// go straight back to Idle.
		if(m_Entity.iPhase == 3) {
			m_Entity.FSM.ChangeState( BOSSSPECTORSTATE_.Return ) ;
		} else {
			m_Entity.FSM.ChangeState( BOSSSPECTORSTATE_.Idle ) ;
		}
	}
	protected override void OnRegisterEntity()
	{
		base.OnRegisterEntity();
		
		m_EffCaller.InitEffectCaller( "Ef_IceSummon", EFFECTCALLTYPE_.ATTACH_ );
	}
	public override void OnDestroyEntity()
	{
        base.OnDestroyEntity();

        if(m_EffCaller != null) {
			m_EffCaller.UnloadEffect();
		}
	}
	
	public override void BeginState() {
		SoundListener.Play2D(m_CastSnd);
		m_Entity.animation.CrossFade("Run",0.2f);
		m_iRegenCount = 0;
		m_ShootRoutine = ShootIceMissile();
		m_Entity.StartCoroutine(m_ShootRoutine);
		m_EffCaller.Play(m_MissilePointList[0].transform);
		
		fDTime = 0;
		m_iEffCount = 0;
	}
	
	private int m_iEffCount;
	private float fDTime=0;
	public override void State() {
		if(m_iEffCount >= m_MissilePointList.Length) {
			return;
		}
		
		fDTime += Time.deltaTime ;
		if(fDTime > m_fDelay) {
			fDTime = 0;
			m_EffCaller.Play(m_MissilePointList[m_iEffCount++].transform);
		}
	}
	
	/// <summary>
	/// Stops the volley if the state is left early, for example by a knockback into Hit.
	/// </summary>
	public override void EndState() {
		if(m_ShootRoutine != null) {
			m_Entity.StopCoroutine(m_ShootRoutine);
			m_ShootRoutine = null;
		}
	}
}
