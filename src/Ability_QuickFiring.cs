/*
 * Subtracts m_fAddFireRate from the player's fireRate on mount and adds it back on removal.
 */
using UnityEngine;

public class Ability_QuickFiring : DDAbility
{
	public float m_fAddFireRate = 0.15f;

	public override void OnMount()
	{
		m_Player.fireRate -= m_fAddFireRate;
	}
	
	public override void OnRemove()
	{
		m_Player.fireRate += m_fAddFireRate;
	}
}
