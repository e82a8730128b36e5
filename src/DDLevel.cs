/*
 * Bundles a level's GameObject, its LevelData, its Animation component and its LEVEL__ type.
 */
using UnityEngine;

using LitJson;

internal struct DDLevel
{
	public GameObject		Obj;
	public LevelData		LvData;
	public Animation		Animation;
	public LEVEL__			LevelType;
}
