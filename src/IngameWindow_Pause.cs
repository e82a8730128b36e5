using System;
using UnityEngine;

// IngameWindow_Pause: the pause window of a run. Pausing stops the
// game through TimeController; returning to the lobby (from the pause window, or when a revive
// cannot be paid) gives the battle up. Lua reads the run's progress for the window through
// PauseLuaData.
public class IngameWindow_Pause : MonoSingleton<IngameWindow_Pause>
{
	public GameObject m_WindowPivot;

	// Set once the player chose to go back to the lobby; the game-over countdown stops on it.
	[NonSerialized] public bool m_bReturnSelect = false;

	public void Pause()
	{
		m_WindowPivot.SetActive(true);
		TimeController.GetController().isStop = true;
	}

	public void Resume()
	{
		m_WindowPivot.SetActive(false);
		TimeController.GetController().isStop = false;
	}

	public void ReturnLobby()
	{
		m_bReturnSelect = true;
		m_WindowPivot.SetActive(false);
		TimeController.GetController().isStop = false;
		GameManager.getInstance().BattleOver();
	}

	// Pushes the stage id, the mission progress in percent and the play time in seconds.
	[AOT.MonoPInvokeCallback(typeof(Game.lua.lua_CFunction))]
	public static int PauseLuaData(IntPtr L)
	{
		DDGameManager manager = MonoSingleton<DDGameManager>.instance;
		Game.lua.lua_pushnumber(L, MonoSingleton<DDGame>.instance.m_iStageID);
		Game.lua.lua_pushnumber(L, manager.GetFinalMissionRate());
		Game.lua.lua_pushnumber(L, manager.gamePlayTime);
		return 3;
	}
}
