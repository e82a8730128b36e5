/*
 * Track indices 0–9 with BGM_MAX_ = 10; BGM_MENU_1_ reuses LOBBY_'s value 4.
 */
using UnityEngine;
using static UI.ResourceManager;

public enum BGMLIST_ : int
{
	BOSS_ = 0,
	CLEAR_,
	ENCHANT_,
	GAMEOVER_,
	LOBBY_,
	INGAME_TOWN_,
	INGAME_FOREST_,
	INGAME_CATACOMB_,
	TITLE_,
	RAID_BOSS_,
	BGM_MAX_,
	BGM_MENU_1_ = LOBBY_
}
