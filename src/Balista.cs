/*
 * A ballista that fires a spear at a target. InitObject sets up the hit and shoot effect callers
 * and builds the spear's bullet ahead of time. PlaceObj then resets the ballista to idle, with the
 * spear hidden and both effects stopped. Shoot aims at the first side-view attack target, or at
 * the DarkMage instance when there is none. It then plays the shot animation, effects and sounds,
 * and sets m_bShot.
 */
using UnityEngine;

public class Balista : DDObject {

	public BalistaSpear	m_Spear;
	
	public Transform	m_ShootStartPos;
	
	// 보통은 기본 히트 이펙트를 쓰지만 경우에 따라서는 풀나이트와 같이 다른 이펙트를 쓸 수 있기 때문에 설정합니다.
	public string			m_strHitEffect="Ef_BasicHit";
	// 이펙트가 붙을 결사자 위치 , 직렬화
	public Transform		m_HitEffPos;
	
	DDEffectCaller			m_HitEffCaller=new DDEffectCaller();
	
	// 보통은 기본 히트 이펙트를 쓰지만 경우에 따라서는 풀나이트와 같이 다른 이펙트를 쓸 수 있기 때문에 설정합니다.
	public string			m_strShootEffect="Ef_ShotArow";
	// 이펙트가 붙을 결사자 위치 , 직렬화
	public Transform		m_ShootEffPos;
	
	DDEffectCaller			m_ShootEffCaller=new DDEffectCaller();
	
	public AudioClip	m_ShootSnd;
	public AudioClip	m_FlySnd;
	
	public GameObject	m_AnimationTarget;
	Vector3 			m_vFireDir;

	[HideInInspector]
	public bool m_bShot;

#region Virtual functions..
	public override void InitObject () {

		base.InitObject();

		m_HitEffCaller.InitEffectCaller(m_strHitEffect, EFFECTCALLTYPE_.ATTACH_, m_HitEffPos);
		m_ShootEffCaller.InitEffectCaller(m_strShootEffect, EFFECTCALLTYPE_.ROOT_, m_ShootEffPos);

		m_ShootEffCaller.SetRotate(true);

		// 탄환을 표시한다.
		this.gameObject.SetActive(true);
		// 미리 만들어 둠
		m_Spear.InitBullet();

		// 원상 복구
		this.gameObject.SetActive(false);
	}

	public Animation animation
	{
		get{ 

			// With no separate animation target set, the object's own Animation is used.
			if( m_AnimationTarget == null ) return this.gameObject.animation;

			return m_AnimationTarget.animation;
		}
	}

#endregion

#region Inherited functions...

	void _Reset()
	{
		animation.Play("Idle");
		m_bShot = false;
		m_Spear.gameObject.SetActive(false);
		m_HitEffCaller.Stop();
		m_ShootEffCaller.Stop();
	}

	void _Shoot(Transform Target)
	{
		animation.Play("Shot");
		m_Spear.gameObject.SetActive(true);
		// 목표지점 까지 활을 쏜다.
		if( ViewModeManager.GetManager().GetCurrentViewMode() == VIEWMODE__.SIDE_ )
		{
			// In side view the spear flies to a point half a unit above the target's position.
			m_Spear.Fire(m_ShootStartPos.position,Target.position+new Vector3( 0f, 0.5f, 0f));
		}
		else
		{
			m_vFireDir = transform.forward;
			// Zeroing y and normalizing keeps the shot level, e.g. forward (0.6, 0.8, 0) becomes
			// (1, 0, 0).
			m_vFireDir.y = 0f;
			m_vFireDir.Normalize();
			
			m_Spear.Fire_DirVer(m_ShootStartPos.position, m_vFireDir);
		}

		m_HitEffCaller.Play();
		m_ShootEffCaller.Play();
		
		if (m_ShootSnd)
			SoundListener.Play2D(m_ShootSnd);
		if (m_FlySnd)
			SoundListener.Play2D(m_FlySnd);
	}

	void _FakeShoot()
	{
		animation.Play("Shot");
		m_Spear.gameObject.SetActive(true);

		m_HitEffCaller.Play();
		m_ShootEffCaller.Play();
		
		if (m_ShootSnd)
			SoundListener.Play2D(m_ShootSnd);
		if (m_FlySnd)
			SoundListener.Play2D(m_FlySnd);
	}
#endregion

	public void Shoot()
	{
		Monster targetMonster = ViewModeManager.GetManager().m_State_Side.GetFirstAttackTarget();
	
		if( targetMonster == null )
		{
			// With no attack target, the shot is aimed at DarkMage.st_darkmage instead.
			_Shoot(DarkMage.st_darkmage.transform);
			
			m_bShot = true;

			return;
		}

		_Shoot(targetMonster.transform);

		m_bShot = true;
	}

	public override void PlaceObj (Transform refTransform, Vector3 vOffset, VIEWMODE__ deactiveMode)
	{
		base.PlaceObj (refTransform, vOffset, deactiveMode);

		_Reset();
	}

	void OnDestroy()
	{
		if( m_HitEffCaller != null )
		{
			m_HitEffCaller.UnloadEffect();
		}

		if( m_ShootEffCaller != null )
		{
			m_ShootEffCaller.UnloadEffect();
		}
	}
}
