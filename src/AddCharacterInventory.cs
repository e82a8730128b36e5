/*
 * COIN_TYPE numbers coins 0–3 with Type_Max = 4; CUSTOM_HUNT_INFO pairs an npc id with a kill
 * count.
 */
using System;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;
using static UI.ResourceManager;

public enum COIN_TYPE : int
{
	Bronze = 0,
	Silver,
	Gold,
	Pouch,
	Type_Max
}


[System.Serializable]
public struct CUSTOM_HUNT_INFO
{
	public uint		npc_id;	
	public short 	npc_kill; 
}
