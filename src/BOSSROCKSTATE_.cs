/*
 * State codes 0–7 in declaration order; State_Max_ = 8 gives their count.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public enum BOSSROCKSTATE_ : int
{
	ToGround = 0,
	GroundReady,
	Slider,
	SpeedBall,
	Curve,
	HitBat,
	ReturnBoss,
	Fly,
	State_Max_,
}
