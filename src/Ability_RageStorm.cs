/*
 * Runs a whirlwind dash for the action time. While it lasts, a linked lightning ability strikes at
 * the player's position each time the timer passes m_fLIghtningDelay, with one last strike when
 * the skill ends.
 */
using UnityEngine;


public class Ability_RageStorm : Ability_WeaponSkill
{
	/************CHARACTER SKILLS DATA*******************/
	public string m_strWhirlWindEffName;
	public float m_fLIghtningDelay = 1f;
    public float m_fLightningRange = 10.0f;
	public Ability_Lightning m_LightningAbility;



	DDEffectCaller m_WhirlWindEffCaller = new DDEffectCaller();
	float m_fLightningDTime = 0f;


	public override void InitAbility()
	{
		base.InitAbility();

		m_WhirlWindEffCaller.InitEffectCaller(m_strWhirlWindEffName,EFFECTCALLTYPE_.ATTACH_, null);


		if(m_LightningAbility != null)
		{
			// The player is assigned both before and after InitAbility, so the lightning ability
			// holds this player whatever its own init does to that field.
			m_LightningAbility.m_Player = m_Player;
			m_LightningAbility.InitAbility();
			m_LightningAbility.m_Player = m_Player;
		}
	}

	protected override void _OnBeginSkill()
	{
		if(m_LightningAbility != null)
			m_LightningAbility.m_Player = m_Player;
	}

	protected override void _OnActionSkill()
	{
        m_Player.UseSpeedItem(false); 
		m_Player.DashWhirlWind(m_WhirlWindEffCaller, null, true, m_fSkillActionTime);
	}

	protected override void UpdateSkillAction()
	{
		// Runs on scaled time and zeroes rather than subtracts, so overshoot is lost: with a delay
		// of 1 and 0.4s frames the timer reads 0.4, 0.8, 1.2, strikes, then restarts at 0. It is
		// not reset between activations.
		m_fLightningDTime += Time.deltaTime;
		if(m_fLightningDTime > m_fLIghtningDelay)
		{
			m_fLightningDTime = 0f;
			StartLightning();
		}
	}

	void StartLightning()
	{
		if(m_LightningAbility != null)
		{
			m_LightningAbility.StartLightning(m_Player.transform.position);
		}
	}

	protected override void _OnEndSkill()
	{
		if(m_LightningAbility != null)
		{
			m_LightningAbility.StartLightning(m_Player.transform.position);
		}
	}
	
	protected override void OnWeaponSkillEnd() {
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(m_WhirlWindEffCaller != null)
			m_WhirlWindEffCaller.UnloadEffect();
	}
}
