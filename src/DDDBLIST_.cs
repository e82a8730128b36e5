/*
 * Two list ids, Reference = 0 and GameVersion = 1, with DBLIST_MAX_ = 2.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public enum DDDBLIST_ : int
{
	Reference = 0,
	GameVersion,
	DBLIST_MAX_
}
