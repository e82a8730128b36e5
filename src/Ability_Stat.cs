/*
 * Applies the ability's stat bonus to the whole party or to its own player, depending on
 * bPartyStat. It does nothing if that target is null.
 */
using UnityEngine;

public class Ability_Stat : DDAbility
{
	
	public override void ApplyAbilityStat()
	{
		if( m_AbilityInfo.bPartyStat )
		{
			if( DDPartySystem.system != null )
			{
				DDPartySystem.system.AddPartyBuffStat(m_AbilityInfo.statType,m_AbilityInfo.statValue);	
			}
		}
		else
		{
			if( m_Player!=null )
			{
				m_Player.AddBuffStat(m_AbilityInfo.statType,m_AbilityInfo.statValue);
			}
		}

	}
}
