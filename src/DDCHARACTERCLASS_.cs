/*
 * Class codes 0–5 ending with COMMON_; CLASS_MAX_ and MAX_ both equal 6.
 */
using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

public enum DDCHARACTERCLASS_ : int
{
	FIGHTER_	= 0,
	ELF_,
	THIEF_,
	DWARF_,
	MAGE_,
	COMMON_,
	CLASS_MAX_,
	MAX_ = CLASS_MAX_
}
