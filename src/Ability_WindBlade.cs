/*
 * A weapon skill that, all through its action phase, makes a melee attack and spawns a tornado
 * bullet at a set interval; an optional lightning ability shares the same player and strikes when
 * OnSpecialAttack is called.
 */
using UnityEngine;









public class Ability_WindBlade : Ability_WeaponSkill
{
	public int m_iMaxGenerateBullet = 3;

	public string m_strBulletEffName = "Ef_Tonado";
	
	private DDEffectCaller m_BulletEffCaller = new DDEffectCaller();

	private float m_fDTime;

	private float m_fFireDelay;

	public float m_fDamageRate = 0.4f;

	public float m_fBulletHoldTime = 2f;

    public Ability_Lightning m_LightningAbility = null;
	
	public override void InitAbility ()
	{
		base.InitAbility ();

		m_BulletEffCaller.InitEffectCaller(m_strBulletEffName, EFFECTCALLTYPE_.ROOT_, null);

        if (m_LightningAbility != null)
        {
            m_LightningAbility.m_Player = m_Player;
            m_LightningAbility.InitAbility();
        }
	}

	protected override void _OnBeginSkill()
	{
		m_Player.animation.Play("Side_Jump");
	}

	protected override void _OnActionSkill()
	{
		m_fDTime = 0f;
		// SkillDelay is read in milliseconds, so 250 gives 0.25 s between shots; when it is 0 the
		// action time is split instead, e.g. 2 s and 3 bullets give 2/(3+1) = 0.5 s.
		float BulletdelayTime = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.SkillDelay);
		if (BulletdelayTime == 0)
			m_fFireDelay = m_fSkillActionTime / ((float)m_iMaxGenerateBullet + 1f);
		else
			m_fFireDelay = BulletdelayTime / 1000;
	}

	protected override void UpdateSkillAction ()
	{
		// Counts scaled time, so bullet time also slows the firing; the counter goes back to 0,
		// dropping any overshoot.
		m_fDTime += Time.deltaTime;

		if(m_fDTime >= m_fFireDelay)
		{
			m_fDTime = 0f;

			m_Player.m_EquipSystem.m_Weapon.OnMeleeAttack(true, true, true);
			Fire();
		}
	}

	protected override void _OnEndSkill()
	{
		// Sets the fall clip's speed so it lasts m_fEndHoldDuration, e.g. a 0.6 s clip with 0.3
		// gives speed 2.
		m_Player.animation["Side_Fall"].speed = m_Player.animation["Side_Fall"].length / m_fEndHoldDuration;
		m_Player.animation.Play("Side_Fall");

		m_Player.animation.CrossFadeQueued("Foward_Run", 0.2f);
	}

	protected override void OnWeaponSkillEnd()
	{
		//no action..
	}

	public void Fire()
	{
		//여기서는 ability 를 활성화하지 않는다..
		//활성화하면 여러 에리어에서 한번만 다시 바르는 문제가 있기 때문에..

		Vector3 vFirePos = DDPartySystem.system.transform.position;

		// While holding in side or helical view the bullet spawns at ground height rather than at
		// the party's current y.
		if(m_bHoldPosition)
		{
			switch(ViewModeManager.GetManager().GetCurrentViewMode())
			{
			case VIEWMODE__.SIDE_:
				vFirePos.y = DDPartySystem.system.m_State_Side.m_fGroundHeight;
				break;
			case VIEWMODE__.HELICAL_:
				vFirePos.y = DDPartySystem.system.m_State_Helical.m_fGroundHeight;
				break;
			}
		}

        if (m_LightningAbility != null)
        {
            m_LightningAbility.m_Player = m_Player;
        }

		m_BulletEffCaller.Play(vFirePos);

		DDPlayerBullet bullet = m_BulletEffCaller.GetEffect().GetComponent<DDPlayerBullet>();

		// The bullet adds no skill gauge and is flagged as a character skill; UpdateAttackData is
		// called only after all these fields are set.
		bullet.DBDamage = m_Player.m_CharacterInfo.stats.GetStat(DDSTAT_.SkillAttack);

		bullet.m_fDamageRate = m_fDamageRate;

		bullet.m_bAddSkillGage = false;

		bullet.m_Player = m_Player;

		bullet.m_bCharacterSkill = true;

		bullet.UpdateAttackData();

		bullet.ReadyTurnBack(m_fBulletHoldTime, 3f);

		DDBulletRangeDamage rangeDamage = bullet.GetComponent<DDBulletRangeDamage>();

		// Gives the range-damage component a reference back to this ability.
		rangeDamage.m_WeaponSkill = this;
	}

	public override void OnSpecialAttack(Transform trTarget)
	{
        if (m_LightningAbility == null)
            return;
        
        // Lightning strikes at the target's x and z at a fixed height of 1.
        Vector3 fRotPos = trTarget.transform.position;
        fRotPos.y = 1.0f;

        m_LightningAbility.StartLightning(fRotPos);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if(m_BulletEffCaller != null)
		{
			m_BulletEffCaller.UnloadEffect();
		}
        
    }
}
