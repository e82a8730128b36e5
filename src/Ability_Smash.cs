/*
 * Passive ability that grants a smash damage bonus at most once per m_fSmashTime seconds. Event 0
 * applies the bonus once the cooldown is full and resets the timer. Event 1 fills the timer with
 * scaled time, stopping at full.
 */
using UnityEngine;

public class Ability_Smash : DDAbility
{
	float		m_fDTime;
	public float m_fSmashTime = 3.0f;
	public float m_fIncreateDamagePercentage = 1.5f;

	public override void OnMount()
	{
		m_fDTime = m_fSmashTime;  // 생기자마자 발동하게.
	}
	public override void OnRemove()
	{

	}

	// 대쉬 끝났을 때 실행됌.
	protected override void _OnEvent0()
	{
		if( m_fDTime >= m_fSmashTime )//쿨타임이 지났을때.
		{
			m_Player.SetSmashDamage(m_fIncreateDamagePercentage, this);
			m_fDTime = 0;
		}
	}
	protected override void _OnEvent1()
	{
		if( m_fDTime >= m_fSmashTime )
		{
			return;
		}
		m_fDTime += Time.deltaTime;
	}
	/// <summary>
	/// The button receives the total cooldown and the elapsed time.
	/// </summary>
	public override void SetCoolDown ( Button_IngameSkill button )
	{
		button.SetCoolDown(m_fSmashTime,m_fDTime);
	}
}
