/*
 * Sets a 0.65 double-jump height on mount and zeroes it on removal.
 */
using UnityEngine;

public class Ability_DoubleJump : DDAbility
{
	public override void OnMount()
	{
		m_Player.m_CharacterInfo.doubleJumpHeight = 0.65f;
	}
	
	public override void OnRemove()
	{
		m_Player.m_CharacterInfo.doubleJumpHeight = 0.0f;
	}
}
