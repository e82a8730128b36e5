/*
 * When _OnEvent0 runs during an active dash, sets smash damage to one plus the bonus, 1.5 by
 * default.
 */
using UnityEngine;

public class Ability_Backstabbing : DDAbility 
{
	public float m_fAdditionalBackkstabbingDamage = 0.50f;
	
	protected override void _OnEvent0() 
	{
		if (m_Player.isActiveDash == false)
		{
			return;
		}
		
		m_Player.SetSmashDamage(1.0f + m_fAdditionalBackkstabbingDamage, this);
	}
}
