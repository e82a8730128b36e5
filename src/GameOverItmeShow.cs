using System;
using UnityEngine;

// GameOverItmeShow: on a game over it has the Lua UI offer the
// revive ("GameOver_ShowReviveItem"); Lua reads the offer through FailLuaData.
public class GameOverItmeShow : MonoSingleton<GameOverItmeShow>
{
	public void callfunlua()
	{
		UI.ResourceManager.MainUIState.CallFunc("GameOver_ShowReviveItem", 0);
	}

	// A revive costs (5 - CaseNum) * 20, the price DDGameManager.Regame charges.
	public static int RevivePrice
	{
		get { return (5 - GameManager.getInstance().CaseNum) * 20; }
	}

	// Pushes the revive price and the revives left.
	[AOT.MonoPInvokeCallback(typeof(Game.lua.lua_CFunction))]
	public static int FailLuaData(IntPtr L)
	{
		Game.lua.lua_pushnumber(L, RevivePrice);
		Game.lua.lua_pushnumber(L, GameManager.getInstance().CaseNum);
		return 2;
	}
}
