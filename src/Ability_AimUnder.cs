/*
 * When _OnEvent0 runs, sets the player's added critical range to m_fAddCriticalRangePercentage.
 */
using UnityEngine;

public class Ability_AimUnder : DDAbility 
{
	public float m_fAddCriticalRangePercentage = 0.10f;

	protected override void _OnEvent0() 
	{
		m_Player.SetAddCriticalRange(m_fAddCriticalRangePercentage);
	}
}
