/*
 * Monster stat indices Hp to SkillRegist (0–3); STATS_MAX_ = 4.
 */
using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;
using kino;

public enum DDMONSTERSTAT_ : int
{
	Hp = 0,
	Attack,
	Defence,
	SkillRegist,
	STATS_MAX_,
}
