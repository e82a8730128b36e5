/*
 * Level layout codes in two overlapping runs: DEFAULT_ and FOWARD_ are both 0, VIEW_ and SIDE_ are
 * both 1, and MAX_ is 12.
 */
using UnityEngine;
using LitJson;

using static UI.ResourceManager;
using CodeStage.AntiCheat.ObscuredTypes;

public enum LEVEL__ : int
{
	DEFAULT_ = 0,	// 가로모드 기본
	VIEW_,			// 조각모드	(-)제한 없음
	FOWARD_ = 0, SIDE_, SIDE_BG1_, SIDE_BG2_, HELICAL_, BOSS_,
	BOSS_IN_, BOSS_OUT_, HC_IN_, HC_OUT_, BRIDGE_UP_, BRIDGE_DOWN_,
	MAX_
}
