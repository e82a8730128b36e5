/*
 * Weapon skill that fires volleys of three player bullets over and over while the skill action
 * runs. _OnBeginSkill saves the base action time and bullet-time duration, and _OnActionSkill,
 * _OnEndSkill and OnWeaponSkillEnd write those saved values back. UpdateSkillAction advances an
 * unscaled timer and calls Fire each time the timer reaches the fire delay. Screen presses during
 * bullet time also call Fire, up to a capped number per action. Each volley plays the shot
 * animation, effects and sound, and outside the helical view it gives every bullet a random tilt
 * scaled by m_fMultipleShotAngle.
 */
using UnityEngine;
using System;

/// <summary>
/// 건슬링어 + 평타1
/// </summary>
public class Ability_FireRain : Ability_WeaponSkill
{
	public AudioClip m_FireSnd;
	public string m_strFireEffName;
	DDEffectCaller m_FireEffCaller = null;

	/// <summary>
	/// Used only when the SkillDelay stat is 0, to spread timed volleys evenly over the action
	/// time.
	/// </summary>
	public int m_iMaxGenerateBullet = 8;

	/// <summary>
	/// Counts volleys fired by presses. It is reset in _OnActionSkill and capped by
	/// m_iMaxPress_GenerateBullet.
	/// </summary>
	int m_iPressGenerateBulletCount = 0;	// 누른동안만 사용하는 뱡량
	public int m_iMaxPress_GenerateBullet = 7;

	float m_fDTime = 0;			// 액션 스킬이 발동됬을 때 부터 체크.
	float m_fFireDelay = 0;	// 총알 발사 딜레이.

	DDOBJECT_TYPE__ m_BulletType = DDOBJECT_TYPE__.GRENADE_ARROW_;

	Vector3 m_vFireOffset = new Vector3(0,0.5f,0.5f);

	
	public float m_fDamageRate = 0.4f;
	public float m_fFinalDamageRate = 1.0f;

	float m_fSaveSkillActionTime = 0;
	float m_fSaveBulletTimeDuration = 0;

	string  m_strFireAniName = "Shot";

	public float m_fMultipleShotAngle = 0.0f;

	public override void InitAbility()
	{
		base.InitAbility();

		if( m_strFireEffName != string.Empty )
		{
			m_FireEffCaller = new DDEffectCaller();
			m_FireEffCaller.InitEffectCaller(m_strFireEffName, EFFECTCALLTYPE_.ATTACH_,null );
		}
	}

	protected override void _OnBeginSkill()
	{
		// In forward and boss views the player is released from holding position. Side and helical
		// views leave m_bHoldPosition as it was.
		VIEWMODE__ view = ViewModeManager.GetManager().GetCurrentViewMode();
		
		switch( view )
		{
		case VIEWMODE__.SIDE_:
			break;
		case VIEWMODE__.FOWARD_:
			m_bHoldPosition = false;
			break;
		case VIEWMODE__.BOSS_:
			m_bHoldPosition = false;
			break;
		case VIEWMODE__.HELICAL_:
			break;
		}

		// Stores the base timing so each later hook can write it back.
		m_fSaveSkillActionTime = m_fSkillActionTime;
		m_fSaveBulletTimeDuration = m_fBulletTimeDuration;
	}

	protected override void _OnActionSkill()
	{
		m_fDTime = 0;

		float fFireDelay = m_Player.m_CharacterInfo.stats.GetStat( DDSTAT_.SkillDelay);
		
		if( fFireDelay == 0 )
		{
			// Example: an action time of 3.0 s with 8 bullets gives 3.0 / 9, about 0.333 s between
			// volleys.
			m_fFireDelay = m_fSkillActionTime / (m_iMaxGenerateBullet + 1 );	// + 1은 마지막 한발까지 발사 되게 하기 위함.
		}
		else
		{
			// The SkillDelay stat is in milliseconds; for example, 250 becomes 0.25 s.
			m_fFireDelay = fFireDelay / 1000.0f ;
		}
		m_iPressGenerateBulletCount = 0;
		m_fSkillActionTime = m_fSaveSkillActionTime;
		m_fBulletTimeDuration = m_fSaveBulletTimeDuration;
	}


	protected override void UpdateSkillAction()
	{
		_CheckBulletTimePressScreen();	// 스킬 도중 버튼을 누르면 총알 발사.

		// The timer uses unscaled time, so the volley rate does not follow Time.timeScale. It does
		// not advance while paused.
		if( !TimeController.isPause  )
			m_fDTime+= Time.unscaledDeltaTime;

		// The timer is reset to 0 rather than reduced by the delay, so any overshoot is dropped
		// and at most one timed volley fires per frame.
		if( m_fFireDelay <= m_fDTime )
		{
			m_fDTime = 0; 
			Fire();
		}
	}



	protected override void _OnEndSkill()
	{
		m_fSkillActionTime = m_fSaveSkillActionTime;
		m_fBulletTimeDuration = m_fSaveBulletTimeDuration;
	}
	protected override void OnWeaponSkillEnd()
	{
		m_fSkillActionTime = m_fSaveSkillActionTime;
		m_fBulletTimeDuration = m_fSaveBulletTimeDuration;
	}

	protected override void OnBulletTimePressScreen()
	{
		// With the default cap of 7, the eighth and later presses do nothing until the next action
		// resets the counter.
		if( m_iMaxPress_GenerateBullet <= m_iPressGenerateBulletCount)
		{
			return;
		}

		m_iPressGenerateBulletCount++;
		Fire();
	}

	public void Fire()
	{
		m_Player.animation.Play(m_strFireAniName);

		// The run animation is queued to resume after the shot animation.
		m_Player.animation.CrossFadeQueued("Foward_Run");

		//이펙트 재생.
		if( m_FireEffCaller != null )
		{
			m_FireEffCaller.Play( m_Player.m_MuzzleEffectPoint );
			m_FireEffCaller.Play(m_Player.m_WingPivot);
		}
		SoundListener.Play2D( m_FireSnd );


		// This is the first of three bullets spawned per volley, all from the player's transform
		// at m_vFireOffset and placed for the current view mode.
		DDPlayerBullet bullet  = DDObjectSpawner.PlaceObject( m_BulletType , m_Player.transform, m_vFireOffset, ViewModeManager.GetManager().GetCurrentViewMode() ) as DDPlayerBullet;
		bullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.SkillAttack);

		
		bool bSide = false , bHelical = false;
		// Side view zeroes the pitch tilt, helical view skips rotation entirely, and forward and
		// boss views randomise both pitch and yaw.
		switch( ViewModeManager.GetManager().GetCurrentViewMode() )
		{
		case VIEWMODE__.FOWARD_:
			break;
		case VIEWMODE__.SIDE_:
			bSide = true;
			break;
		case VIEWMODE__.BOSS_:
			break;
		case VIEWMODE__.HELICAL_:
			bHelical = true;
			break;
		}
		
		// Example: with m_fMultipleShotAngle 10, pitch falls between 0 and 7 degrees and yaw
		// between -3 and 3 degrees.
		if( !bHelical )
		bullet.RotateDir(Quaternion.Euler( bSide ? 0 : UnityEngine.Random.Range( m_fMultipleShotAngle *0.7f, 0 ) ,UnityEngine.Random.Range( m_fMultipleShotAngle*0.3f, -m_fMultipleShotAngle * 0.3f ), 0));
		bullet.m_fDamageRate = m_fDamageRate;
		// Bullets from this skill do not add to the skill gauge.
		bullet.m_bAddSkillGage = false;
		bullet.m_Player = m_Player;
		bullet.UpdateAttackData();

		

		// 발사.
		bullet  = DDObjectSpawner.PlaceObject( m_BulletType , m_Player.transform, m_vFireOffset, ViewModeManager.GetManager().GetCurrentViewMode() ) as DDPlayerBullet;

		

		// The second and third bullets get their own random tilt, so the three spread apart.
		if( !bHelical )
			bullet.RotateDir(Quaternion.Euler( bSide ? 0 : UnityEngine.Random.Range( m_fMultipleShotAngle *0.7f, 0 ), UnityEngine.Random.Range( m_fMultipleShotAngle*0.3f, -m_fMultipleShotAngle * 0.3f ), 0));
		bullet.m_fDamageRate = m_fDamageRate;
		bullet.m_bAddSkillGage = false;
		bullet.m_Player = m_Player;
		bullet.UpdateAttackData();

		

		// 발사.
		bullet  = DDObjectSpawner.PlaceObject( m_BulletType , m_Player.transform, m_vFireOffset, ViewModeManager.GetManager().GetCurrentViewMode() ) as DDPlayerBullet;
	
	

		if( !bHelical )
			bullet.RotateDir(Quaternion.Euler( bSide ? 0 : UnityEngine.Random.Range( m_fMultipleShotAngle *0.7f, 0 ), UnityEngine.Random.Range( m_fMultipleShotAngle*0.3f, -m_fMultipleShotAngle * 0.3f ), 0));
		bullet.m_fDamageRate = m_fDamageRate;
		bullet.m_bAddSkillGage = false;
		bullet.m_Player = m_Player;
		bullet.UpdateAttackData();		
	}

	/// <summary>
	/// The fire effect is unloaded after the base cleanup, and only if one was created in
	/// InitAbility.
	/// </summary>
	override protected void OnDestroy()
	{
		base.OnDestroy();
		if( m_FireEffCaller != null )
		{
			m_FireEffCaller.UnloadEffect();
		}
	}

}
