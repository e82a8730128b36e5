/*
 * State codes 0–5 in declaration order; STATE_MAX_ = 6 gives their count.
 */
using UnityEngine;

public enum BURGLARSTATE : int
{
	IDLE_ = 0,
	RUN_,
	HIT_,
	JUMP_,
	DEAD_,
	INSTALL_BOOBYTRAP_,
	STATE_MAX_,
}
