/*
 * Weapon skill that fires single hungering arrows during the action. _OnBeginSkill saves the base
 * action time and bullet-time duration, and later hooks write them back. UpdateSkillAction fires
 * on an unscaled timer. Presses during bullet time add shots up to a cap. Each shot plays the
 * animation, muzzle effect and sound, then configures a DDPlayerBullet from the skill stats.
 */
using UnityEngine;

/// <summary>
/// 레인저 + 평타5
/// </summary>
public class Ability_HungerArrow : Ability_WeaponSkill
{
	public AudioClip m_FireSnd;
	public string m_strFireEffName;
	DDEffectCaller m_FireEffCaller = null;

	public int m_iMaxGenerateBullet = 8;

	int m_iPressGenerateBulletCount = 0;	// 누른동안만 사용하는 뱡량
	public int m_iMaxPress_GenerateBullet = 7;

	float m_fDTime = 0;			// 액션 스킬이 발동됬을 때 부터 체크.
	float m_fFireDelay = 0;	// 총알 발사 딜레이.

	DDOBJECT_TYPE__ m_BulletType = DDOBJECT_TYPE__.HUNGERING_ARROW_;

	Vector3 m_vFireOffset = new Vector3(0,0.5f,0.5f);

	
	public float m_fDamageRate = 0.4f;
	public float m_fFinalDamageRate = 1.0f;

	float m_fSaveSkillActionTime = 0;
	float m_fSaveBulletTimeDuration = 0;

	string  m_strFireAniName = "Shot";

	public override void InitAbility()
	{
		base.InitAbility();

		// The fire effect caller is created only when an effect name is set; Fire and OnDestroy
		// check it for null.
		if( m_strFireEffName != string.Empty )
		{
			m_FireEffCaller = new DDEffectCaller();
			m_FireEffCaller.InitEffectCaller(m_strFireEffName, EFFECTCALLTYPE_.ATTACH_,null );
		}
	}

	protected override void _OnBeginSkill()
	{
		VIEWMODE__ view = ViewModeManager.GetManager().GetCurrentViewMode();
		
		switch( view )
		{
		case VIEWMODE__.SIDE_:
			break;
		case VIEWMODE__.FOWARD_:
			// Forward and boss views release the hold-position flag; side and helical views leave
			// it unchanged.
			m_bHoldPosition = false;
			break;
		case VIEWMODE__.BOSS_:
			m_bHoldPosition = false;
			break;
		case VIEWMODE__.HELICAL_:
			break;
		}

		m_fSaveSkillActionTime = m_fSkillActionTime;
		m_fSaveBulletTimeDuration = m_fBulletTimeDuration;
	}

	protected override void _OnActionSkill()
	{
		m_fDTime = 0;

		float fFireDelay = m_Player.m_CharacterInfo.stats.GetStat( DDSTAT_.SkillDelay);
		
		if( fFireDelay == 0 )
		{
			// Example: an action time of 1.8 s with 8 bullets gives 1.8 / 9 = 0.2 s between shots.
			m_fFireDelay = m_fSkillActionTime / (m_iMaxGenerateBullet + 1 );	// + 1은 마지막 한발까지 발사 되게 하기 위함.
		}
		else
		{
			// The SkillDelay stat is in milliseconds; for example, 400 becomes 0.4 s.
			m_fFireDelay = fFireDelay / 1000.0f ;
		}
		m_iPressGenerateBulletCount = 0;
		m_fSkillActionTime = m_fSaveSkillActionTime;
		m_fBulletTimeDuration = m_fSaveBulletTimeDuration;
	}


	protected override void UpdateSkillAction()
	{
		_CheckBulletTimePressScreen();	// 스킬 도중 버튼을 누르면 총알 발사.

		// Unscaled time keeps the shot rate independent of Time.timeScale, and the timer stops
		// while paused.
		if( !TimeController.isPause )
			m_fDTime+= Time.unscaledDeltaTime;

		if( m_fFireDelay <= m_fDTime )
		{
			// Resetting to 0 drops any overshoot, so at most one timed shot fires per frame.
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
		// Once the press count reaches m_iMaxPress_GenerateBullet, presses are ignored until
		// _OnActionSkill resets the count.
		if( m_iMaxPress_GenerateBullet <= m_iPressGenerateBulletCount)
		{
			return;
		}

		m_iPressGenerateBulletCount++;
		Fire();
	}

	public void Fire()
	{
		// The bullet is spawned first, at m_vFireOffset from the player for the current view mode,
		// and configured after the effects play. Unlike a spread volley, it gets no random
		// rotation.
		DDPlayerBullet bullet  = DDObjectSpawner.PlaceObject( m_BulletType , m_Player.transform, m_vFireOffset, ViewModeManager.GetManager().GetCurrentViewMode() ) as DDPlayerBullet;
		
		m_Player.animation.Play(m_strFireAniName);

		m_Player.animation.CrossFadeQueued("Foward_Run");

		//이펙트 재생.
		if( m_FireEffCaller != null )
		{
			m_FireEffCaller.Play( m_Player.m_MuzzleEffectPoint );
		}
		
		SoundListener.Play2D( m_FireSnd );


		// 발사.
		bullet.m_fDamageRate = m_fDamageRate;
		// The arrow does not add to the skill gauge. Its base damage comes from the SkillAttack
		// stat.
		bullet.m_bAddSkillGage = false;
		bullet.m_Player = m_Player;
		bullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.SkillAttack);
		bullet.UpdateAttackData();
		// These two calls run after UpdateAttackData. One marks the bullet as a character skill,
		// and the other passes 0.2 to DelayHungeringMode.
		bullet.m_bCharacterSkill = true;
		bullet.DelayHungeringMode( 0.2f );
	}

	override protected void OnDestroy()
	{
		base.OnDestroy();
		if( m_FireEffCaller != null )
		{
			m_FireEffCaller.UnloadEffect();
		}
	}

}
