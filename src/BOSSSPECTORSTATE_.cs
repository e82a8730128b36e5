/*
 * State codes 0–8 in declaration order; State_Max = 9 gives their count.
 */
using UnityEngine;

public enum BOSSSPECTORSTATE_ : int
{
	Appear = 0,
	Idle,
	Hit,
	Return,
	IceBurst,
	IceMissile,
	MeleeRush,
	Whirlwind,
	Clear,
	State_Max,
}
