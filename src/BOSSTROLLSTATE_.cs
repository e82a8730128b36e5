/*
 * State codes 0–9 in declaration order; State_Max = 10 gives their count.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public enum BOSSTROLLSTATE_ : int
{
	Appear,
	Run,
	Hit,
	Return,
	FrontRush,
	RearRush,
	MeleeAttack,
	Throw,
	HitBall,
	Clear,
	State_Max,
}
