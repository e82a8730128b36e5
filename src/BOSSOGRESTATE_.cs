/*
 * State codes 0–11 in declaration order; STATE_MAX_ = 12 gives their count.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public enum BOSSOGRESTATE_ : int
{
	APPEAR_,
	IDLE_,
	SPAWNBLOCK_,
	HIT_,
	RETURN_,
	RANGEATT_,
	MELEEATT_,
	FRONTRUSH_,
	REARRUSH_,
	FRONT_HIDE_,
	CLEAR_,
	ESCAPE_,
	STATE_MAX_,
}
