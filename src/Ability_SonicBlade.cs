/*
 * Fires slash projectiles on a timer through the skill action, adds extra slashes on bullet-time
 * screen presses, and fires one final centered slash when the skill ends. Each slash is an effect
 * whose spawned object carries a DDPlayerBullet. _OnBeginSkill records which party state the view
 * mode uses, and that later decides the slash's side offset, its effect and whether a melee swing
 * plays on presses. _OnActionSkill sets the interval and clears the press count, and both
 * UpdateSkillAction and OnBulletTimePressScreen call Fire.
 */
using UnityEngine;

public class Ability_SonicBlade : Ability_WeaponSkill
{
	/*****************SKILLS DATA***********************/
	public int m_iMaxGenerateBullet = 8;
	public int m_iMaxPress_GenerateBullet = 7;

	/************CHARACTER SKILLS DATA*******************/
	public string m_strLeftBulletEffName = "Ef_Slash1Skill";
	public string m_strRightBulletEffName = "Ef_Slash2Skill";

	DDEffectCaller m_LeftBulletEffCaller = new DDEffectCaller();
	DDEffectCaller m_RightBulletEffCaller = new DDEffectCaller();

	public string m_strBulletEffName = "Ef_Slash3Skill";
	DDEffectCaller m_BulletEffCaller = new DDEffectCaller();

	public string m_strFinalBulletEffName = "Ef_Slash3Skill_Final";
	DDEffectCaller m_FinalBulletEffCaller = new DDEffectCaller();

	int m_iPressGenerateBulletCount = 0;

	float m_fDTime = 0f;
	float m_fFireDelay = 0f;

	/// <summary>
	/// Non-null only in the FOWARD_ and BOSS_ view modes; Fire and the press handler use it as the
	/// test for those modes.
	/// </summary>
	StatePC_Foward m_StateForward = null;
	[SerializeField] Vector3 m_vFireOffset = new Vector3(0f, 0.5f, 0f);

	public float m_fDamageRate = 0.4f;
    public float m_fFinalDamageRate = 1.0f;

	float m_fSaveSkillActionTime = 0f;
	float m_fSaveBulletTimeDuration = 0f;
	bool m_bLeftFire = false;
	

	public override void InitAbility()
	{
		base.InitAbility();

		m_BulletEffCaller.InitEffectCaller(m_strBulletEffName,EFFECTCALLTYPE_.ROOT_, null);
		m_FinalBulletEffCaller.InitEffectCaller(m_strFinalBulletEffName,EFFECTCALLTYPE_.ROOT_, null);

		m_LeftBulletEffCaller.InitEffectCaller(m_strLeftBulletEffName,EFFECTCALLTYPE_.ROOT_, null);
		m_RightBulletEffCaller.InitEffectCaller(m_strRightBulletEffName,EFFECTCALLTYPE_.ROOT_, null);
	}

	protected override void _OnBeginSkill()
	{
		switch(ViewModeManager.GetManager().GetCurrentViewMode())
		{
			case VIEWMODE__.FOWARD_:
				m_StateForward = DDPartySystem.system.m_State_Foward;
				m_bHoldPosition = false;
				break;
			case VIEWMODE__.SIDE_:
				m_StateForward = null;
				break;
			case VIEWMODE__.BOSS_:
				m_bHoldPosition = false;
				m_StateForward = DDPartySystem.system.m_State_Boss;
				break;
			case VIEWMODE__.HELICAL_:
				m_StateForward = null;
				break;
		}

		m_fSaveSkillActionTime = m_fSkillActionTime;
		m_fSaveBulletTimeDuration = m_fBulletTimeDuration;
	}

	protected override void _OnActionSkill()
	{
		m_fDTime = 0f;
		float fDelayStat = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.SkillDelay);
		// Same interval rule as the timed volleys elsewhere: a zero stat gives action time over
		// m_iMaxGenerateBullet+1 (4.5s and 8 give 0.5s), otherwise the stat is read in
		// milliseconds.
		if(fDelayStat == 0)
			m_fFireDelay = m_fSkillActionTime / (float)(m_iMaxGenerateBullet+1);
		else
			m_fFireDelay = fDelayStat/1000.0f;

		// Resetting here gives each activation its own allowance of m_iMaxPress_GenerateBullet
		// extra slashes.
		m_iPressGenerateBulletCount = 0;
		m_fSkillActionTime = m_fSaveSkillActionTime;
		m_fBulletTimeDuration = m_fSaveBulletTimeDuration;
	}

	protected override void UpdateSkillAction()
	{
		_CheckBulletTimePressScreen();

		if(!TimeController.isPause)
			m_fDTime += Time.unscaledDeltaTime;
	
		if(m_fFireDelay <= m_fDTime)
		{
			m_fDTime = 0f;
			// Timed slashes play the melee swing in every view mode; pressed slashes play it only
			// when m_StateForward is set.
			m_Player.m_EquipSystem.m_Weapon.OnMeleeAttack(true, true, true);
			Fire();
		}
	}

	protected override void _OnEndSkill()
	{
		m_fSkillActionTime = m_fSaveSkillActionTime;
		m_fBulletTimeDuration = m_fSaveBulletTimeDuration;

		FireFinal();
	}

	protected override void OnWeaponSkillEnd()
	{
		m_fSkillActionTime = m_fSaveSkillActionTime;
		m_fBulletTimeDuration = m_fSaveBulletTimeDuration;
	}

	protected override void OnBulletTimePressScreen()
	{
		// With the default of 7, the eighth press in one activation returns without firing.
		if(m_iMaxPress_GenerateBullet <= m_iPressGenerateBulletCount)
				return;
			
			m_iPressGenerateBulletCount ++;
			
			if(m_StateForward != null)
				m_Player.m_EquipSystem.m_Weapon.OnMeleeAttack(true,true,true);
			Fire();
	}

	public void Fire()
	{
		if(m_StateForward != null)
		{
			// Writes into the serialized offset itself, so the value persists until the next Fire
			// or FireFinal. A right-facing party gives +0.5, a left-facing one -0.5, and other
			// modes 0.
			m_vFireOffset.x = (DDPartySystem.system.bIsSideDirRight)? 0.5f : -0.5f;
		}
		else
		{
			m_vFireOffset.x = 0f;
		}

		DDPlayerBullet LastBullet = null;

		DDEffectCaller BulletEffCaller = null;

		

		// Without a party state the right-hand effect is always used and m_bLeftFire flips;
		// otherwise the effect follows the party's side direction.
		if(m_StateForward == null)
		{
			BulletEffCaller = m_RightBulletEffCaller;
			m_bLeftFire = !m_bLeftFire;
		}
		else
		{
			BulletEffCaller = (DDPartySystem.system.bIsSideDirRight) ? m_RightBulletEffCaller : m_LeftBulletEffCaller;
		}
			
		
		BulletEffCaller.Play(m_vFireOffset + m_Player.transform.position);
		// Play must run first, because the bullet is taken from the effect object it placed.
		LastBullet = BulletEffCaller.GetEffect().GetComponent<DDPlayerBullet>();

		LastBullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.SkillAttack);
		LastBullet.m_fDamageRate = m_fDamageRate;
		LastBullet.m_bAddSkillGage = false;
		LastBullet.m_Player = m_Player;
		LastBullet.m_bCharacterSkill = true;
		LastBullet.UpdateAttackData();
	}

	public void FireFinal()
	{
		m_Player.m_EquipSystem.m_Weapon.OnMeleeAttack();
		m_vFireOffset.x = 0f;
		
		DDPlayerBullet LastBullet = null;

		// Centered: x was zeroed above, so only the y and z of the offset apply.
		m_FinalBulletEffCaller.Play(m_vFireOffset + m_Player.transform.position);
		LastBullet = m_FinalBulletEffCaller.GetEffect().GetComponent<DDPlayerBullet>();


		LastBullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.SkillAttack);
		LastBullet.m_fDamageRate = m_fFinalDamageRate;
		LastBullet.m_bAddSkillGage = false;
		LastBullet.m_Player = m_Player;
		LastBullet.m_bCharacterSkill = true;
		LastBullet.UpdateAttackData();

		// Set after UpdateAttackData, on the attack data the bullet now holds.
		LastBullet.m_attData.bMeleeAttack = true;

		CameraControll.GetCamControl().StartYShake(0.13f, 0.3f, 3);
	}


	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(m_BulletEffCaller != null)
			m_BulletEffCaller.UnloadEffect();

		if(m_FinalBulletEffCaller != null)
			m_FinalBulletEffCaller.UnloadEffect();

		if(m_LeftBulletEffCaller != null)
			m_LeftBulletEffCaller.UnloadEffect();

		if(m_RightBulletEffCaller != null)
			m_RightBulletEffCaller.UnloadEffect();
	}
}
