using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Timers that call global Lua functions by name. Lua starts one with
	/// TimeManager.UpdateFunction(name [, seconds]) (no seconds: every frame) and ends it with
	/// TimeManager.StopFunction(name); GameInit.Update drives them through Updates. The timers
	/// belong to the last manager made (GameInit.TimerManager).
	/// </summary>
	public class DHTimerManager
	{
		class Timer
		{
			public IntPtr L;
			public string func;
			public float interval;
			public float elapsed;
		}

		private static DHTimerManager current;

		private List<Timer> timers = new List<Timer>();

		public DHTimerManager()
		{
			current = this;
		}

		/// <summary>Advances every timer by deltaTime; each one due calls its function once.</summary>
		public void Updates(float deltaTime)
		{
			foreach (Timer t in timers.ToArray())
			{
				if (!timers.Contains(t))
				{
					continue;
				}
				t.elapsed += deltaTime;
				if (t.elapsed >= t.interval)
				{
					t.elapsed -= t.interval;
					lua.lua_getglobal(t.L, t.func);
					if (lua.lua_pcall(t.L, 0, 0, 0) != 0)
					{
						CLogger.LogError(lua.geterror(t.L));
					}
				}
			}
		}

		/// <summary>Starts (or restarts) the timer of a function name.</summary>
		[AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
		public static int UpdateFunction(IntPtr L)
		{
			string func = lua.IntPtr2String(lua.luaL_checkstring(L, 1));
			float interval = lua.lua_isnoneornil(L, 2) ? 0f : (float)lua.luaL_checknumber(L, 2);
			current.timers.RemoveAll(t => t.func == func);
			Timer timer = new Timer();
			timer.L = L;
			timer.func = func;
			timer.interval = interval;
			current.timers.Add(timer);
			return 0;
		}

		[AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
		public static int StopFunction(IntPtr L)
		{
			string func = lua.IntPtr2String(lua.luaL_checkstring(L, 1));
			current.timers.RemoveAll(t => t.func == func);
			return 0;
		}
	}
}
