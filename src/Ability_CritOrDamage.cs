/*
 * Weapon skill that turns on the player's crit-or-damage mode when the skill action fires and
 * turns it off when the skill ends. Both calls pass the same crit rate and damage rate.
 */
using UnityEngine;


/// <summary>
/// 총검술사 위드A + 평타 3
/// </summary>
public class Ability_CritOrDamage : Ability_WeaponSkill
{
	
	public float m_fCritRate = 0.7f;
	public float m_fDamageRate = 0.12f;

	public override void InitAbility()
	{
		base.InitAbility();
	}

	protected override void _OnBeginSkill()
	{
		
	}

	protected override void _OnActionSkill()
	{
		m_Player.SetCritOrDamage( true, m_fCritRate, m_fDamageRate );	
	}


	protected override void UpdateSkillAction()
	{
		
	}



	protected override void _OnEndSkill()
	{
		m_Player.SetCritOrDamage( false, m_fCritRate, m_fDamageRate );	
	}


	protected override void OnWeaponSkillEnd()
	{
		
	}
	/// <summary>
	/// Stop requests are ignored while the skill is not active, so the base stop logic runs only
	/// for a running skill.
	/// </summary>
	public override void StopWeaponSkill()
	{
		if( m_bActivateSkill == false )
		{
			return;
		}
		base.StopWeaponSkill();
	}
}
