/*
 * DDABILITYTYPE_ separates abilities from skills; DDClassAbilityInfo holds a step's level
 * requirement and its ObscuredInt coin and cash prices.
 */
using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

public enum DDABILITYTYPE_ : int
{
	Ability = 0,
	Skill,
	ABILITY_MAX_,
}

public struct DDClassAbilityInfo
{
	public int			step;
	public int			pickStep;
	public int			requireLevel;
	public ObscuredInt	buyCoin;
	public ObscuredInt	buyCash;
}
