using UnityEngine;
using LitJson;

using UI.ResourceManager;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// MAX_ is the count of level modes.
/// </summary>
public enum LEVEL__ : int
{
	DEFAULT_ = 0,	// 가로모드 기본
	VIEW_,			// 조각모드	(-)제한 없음
	MAX_
}
