/*
 * Sets the player's additional damage to m_fAddDamagePercentage on mount and again on _OnEvent0,
 * and resets it to zero on removal.
 */
using UnityEngine;

public class Ability_KickOff : DDAbility
{
	public float m_fAddDamagePercentage = 0.5f;
	
	public override void OnMount()
	{
		m_Player.SetAdditionalDamage(m_fAddDamagePercentage);
	}
	
	public override void OnRemove()
	{
		m_Player.SetAdditionalDamage(0.0f);
	}
	
	protected override void _OnEvent0()
	{
		m_Player.SetAdditionalDamage(m_fAddDamagePercentage);
	}
}
