/*
 * When _OnEvent0 runs, makes the player charge.
 */
using UnityEngine;

public class Ability_Charge : DDAbility 
{
	protected override void _OnEvent0() 
	{
		m_Player.Charge();
	}
}
