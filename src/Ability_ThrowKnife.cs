/*
 * Throws m_iShootCount knives spread evenly across the skill action, spawning each as a bullet at
 * the player with skill damage. In the FOWARD_ and BOSS_ view modes the knife body is turned 90
 * degrees about z.
 */
using UnityEngine;

public class Ability_ThrowKnife : Ability_WeaponSkill
{
	float m_fShootDelay;
	float m_fDTime = 0f;


	public AudioClip m_ShotAudioClip;

	public int m_iShootCount = 20;
	DDOBJECT_TYPE__ m_BulletType = DDOBJECT_TYPE__.BULLET_THIEF_NORMAL1_;
	public float m_fDamageRate = 1f;

	Quaternion m_qtFowardBulletRotate = Quaternion.Euler(0f, 0f, 90f);
	Vector3 m_vShotOffset = new Vector3(0f, 0.5f, 0f);

	public override void InitAbility()
	{
		base.InitAbility();
	}

	/// <summary>
	/// For example, 2s of action and 20 knives give one knife every 0.1s.
	/// </summary>
	protected override void _OnBeginSkill()
	{
		// Fire Delay
		m_fShootDelay = m_fSkillActionTime / m_iShootCount;
	}

	protected override void _OnActionSkill()
	{
	}

	protected override void UpdateSkillAction()
	{
		m_fDTime += Time.deltaTime;
		// The loop catches up on long frames and keeps the remainder: with a 0.1s delay, a 0.25s
		// frame throws two knives and carries 0.05s. The timer is not reset between activations.
		// The break stops an endless loop when the delay is zero or less.
		while (m_fDTime >= m_fShootDelay)
		{
			Fire();
			m_fDTime -= m_fShootDelay;
			if (m_fShootDelay <= 0f)
				break;
		}
	}

	public void Fire()
	{
		bool bRotateBullet = false;
		VIEWMODE__ InGameViewMode = ViewModeManager.GetManager().GetCurrentViewMode();
		if(InGameViewMode == VIEWMODE__.FOWARD_ || InGameViewMode ==  VIEWMODE__.BOSS_)
			bRotateBullet = true;

		DDPlayerBullet PlayerBullet = (DDPlayerBullet)DDObjectSpawner.PlaceObject(m_BulletType, m_Player.transform, m_vShotOffset, InGameViewMode);
		
		PlayerBullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.SkillAttack);
		PlayerBullet.m_fDamageRate = m_fDamageRate;
		PlayerBullet.m_bAddSkillGage = false;
		PlayerBullet.m_Player = m_Player;
		PlayerBullet.m_bCharacterSkill = true;

		PlayerBullet.UpdateAttackData();
		
		if(bRotateBullet)
			PlayerBullet.m_BodyObject.rotation = m_qtFowardBulletRotate;
		else
			PlayerBullet.m_BodyObject.rotation = Quaternion.identity;
		
		
		
		m_Player.animation.Play("Shot");
		m_Player.animation.CrossFadeQueued("Foward_Run", 0.2f);

		SoundListener.Play2D(m_ShotAudioClip);
	}
	

	protected override void _OnEndSkill()
	{
	}

	protected override void OnWeaponSkillEnd() {
	}
}
