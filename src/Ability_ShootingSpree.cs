/*
 * Fires bursts of spawned arrows at a fixed interval during the skill action, then one big arrow
 * when it ends. _OnBeginSkill saves the action and bullet-time durations, and _OnActionSkill works
 * out the volley interval and restores them. UpdateSkillAction counts unscaled time and calls
 * Fire, and each Fire starts a coroutine that spawns one burst. Screen presses during bullet time
 * can lengthen the burst in progress.
 */
using UnityEngine;
using System.Collections;

public class Ability_ShootingSpree : Ability_WeaponSkill
{
	/*****************SKILLS DATA***********************/
	public int m_iMaxGenerateBullet = 8;
	public AudioClip m_FireSnd;

	/************CHARACTER SKILLS DATA*******************/
	public string m_strFireEffName;
	DDEffectCaller m_FireEffCaller = null;
	float m_fDTime = 0f;
	float m_fFireDelay = 0f;
	float m_fSaveSkillActionTime = 0f;
	float m_fSaveBulletTimeDuration = 0f;

	public int m_iMaxPressCount = 2;
	int m_iPressCount = 0;

    [SerializeField]
    DDOBJECT_TYPE__ m_BulletType = DDOBJECT_TYPE__.BOW_ARROW_;
    [SerializeField]
    Vector3 m_vFireOffset = new Vector3(0f, 0.5f, 0.5f);
	public float m_fDamageRate = 0.4f;
    public float m_fFinalDamageRate = 1.0f;
	string m_strFireAniName = "Shot";

	int m_iNowBurstShootCount = 0;
	
	[SerializeField] float m_fBurstInterval = 0.07f;
	public int m_iBurstShootCount = 3;
	

	public override void InitAbility()
	{
		base.InitAbility();
		if(m_strFireEffName != string.Empty)
		{
			m_FireEffCaller = new DDEffectCaller();
			m_FireEffCaller.InitEffectCaller(m_strFireEffName,EFFECTCALLTYPE_.ATTACH_, null);
		}
	}

	protected override void _OnBeginSkill()
	{
		switch(ViewModeManager.GetManager().GetCurrentViewMode())
		{
			case VIEWMODE__.FOWARD_:
				m_bHoldPosition = false;
				break;
			case VIEWMODE__.SIDE_:
				break;
			case VIEWMODE__.BOSS_:
				m_bHoldPosition = false;
				break;
			case VIEWMODE__.HELICAL_:
				break;
		}

		// Saved here and written back in _OnActionSkill, so the action runs with the durations
		// present at skill start.
		m_fSaveSkillActionTime = m_fSkillActionTime;
		m_fSaveBulletTimeDuration = m_fBulletTimeDuration;
	}

	protected override void _OnActionSkill()
	{
		m_fDTime = 0f;
		float fDelayStat = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.SkillDelay);
		// A zero SkillDelay stat spreads m_iMaxGenerateBullet+1 intervals over the action, so 4.5s
		// with 8 bullets gives 0.5s. Otherwise the stat is read as milliseconds, so 250 gives
		// 0.25s.
		if(fDelayStat == 0)
			m_fFireDelay = m_fSkillActionTime / (float)(m_iMaxGenerateBullet+1);
		else
			m_fFireDelay = fDelayStat/1000.0f;

		m_fSkillActionTime = m_fSaveSkillActionTime;
		m_fBulletTimeDuration = m_fSaveBulletTimeDuration;
	}

	protected override void UpdateSkillAction()
	{
		_CheckBulletTimePressScreen();

		// Unscaled time keeps the volley rate steady when time is slowed, and nothing accumulates
		// while paused.
		if(!TimeController.isPause)
			m_fDTime += Time.unscaledDeltaTime;
	
		if(m_fFireDelay <= m_fDTime)
		{
			m_fDTime = 0f;
			Fire();
		}
	}

	protected override void _OnEndSkill()
	{
		FireFinal();
	}

	protected override void OnWeaponSkillEnd()
	{

	}

	protected override void OnBulletTimePressScreen()
	{
		if(m_iPressCount >= m_iMaxPressCount)
			return;
		
		// _StartFire rereads this field on every pass, so a press while a burst runs adds one more
		// shot to it; the next Fire sets it back to m_iBurstShootCount.
		m_iNowBurstShootCount++;
	}

	public void Fire()
	{
		m_iNowBurstShootCount = m_iBurstShootCount;
		// Volleys are not awaited, so if a burst outlasts the fire delay, two coroutines spawn
		// arrows at the same time.
		StartCoroutine(_StartFire());
	}

	IEnumerator _StartFire()
	{
		int iShootCount = 0;
		while(iShootCount < m_iNowBurstShootCount)
		{
			iShootCount++;
			_Fire();

            // WaitForSeconds follows scaled time, so slowed time stretches the gap between shots.
            // With 3 shots at 0.07s, the last leaves 0.14s after the first.
            yield return new WaitForSeconds(m_fBurstInterval);
		}
	}
	void _Fire()
	{
        DDPlayerBullet PlayerBullet = (DDPlayerBullet)DDObjectSpawner.PlaceObject(m_BulletType, m_Player.transform, m_vFireOffset, ViewModeManager.GetManager().GetCurrentViewMode());

		PlayerBullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.SkillAttack);
		PlayerBullet.m_bCharacterSkill = true;


		m_Player.animation.Play(m_strFireAniName);
		m_Player.animation.CrossFadeQueued("Foward_Run");

		if (m_FireEffCaller!=null)
			m_FireEffCaller.Play(m_Player.m_MuzzleEffectPoint);
		
		SoundListener.Play2D(m_FireSnd);

		// UpdateAttackData is called only after damage, rate and owner are all assigned on the
		// bullet.
		PlayerBullet.m_fDamageRate = m_fDamageRate;
		PlayerBullet.m_Player = m_Player;
		PlayerBullet.UpdateAttackData();

	}

	/// <summary>
	/// The big arrow uses its own rate, m_fFinalDamageRate.
	/// </summary>
	public void FireFinal()
	{
        // Always the big arrow type, whatever m_BulletType is set to.
        DDPlayerBullet PlayerBullet = (DDPlayerBullet)DDObjectSpawner.PlaceObject(DDOBJECT_TYPE__.BOW_ARROW_BIG_, m_Player.transform, m_vFireOffset, ViewModeManager.GetManager().GetCurrentViewMode());

		PlayerBullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.SkillAttack);
		PlayerBullet.m_bCharacterSkill = true;


		m_Player.animation.Play(m_strFireAniName);
		m_Player.animation.CrossFadeQueued("Foward_Run");

		if (m_FireEffCaller!=null)
			m_FireEffCaller.Play(m_Player.m_MuzzleEffectPoint);
		
		
		SoundListener.Play2D(m_FireSnd);

		PlayerBullet.m_fDamageRate = m_fFinalDamageRate;
		PlayerBullet.m_Player = m_Player;
		PlayerBullet.UpdateAttackData();
	}


	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(m_FireEffCaller != null)
			m_FireEffCaller.UnloadEffect();
	}
}
