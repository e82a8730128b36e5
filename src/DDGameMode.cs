/*
 * Modes 0–3 are counted by MODE_MAX_ = 4; TIMEATTACK_ follows it as 5, and DEFAULT_ equals STAGE_.
 */
using UnityEngine;

public enum DDGAMEMODE : int
{
	STAGE_ 		= 0,
    BOSS_		,
    INFINITE_	,
    PVP_		,
    MODE_MAX_	,
    TIMEATTACK_	,
    DEFAULT_ = STAGE_,
}
