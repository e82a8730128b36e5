using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Game
{
	/// <summary>
	/// The "cs" library LuaState opens on each state, and the read of the C# object behind a
	/// userdata argument.
	/// </summary>
	public class LuaFFILib
	{
		/// <summary>The functions of the "cs" table; the game's scripts call none, so it is empty.</summary>
		public static Dictionary<string, lua.lua_CFunction> OpenFFILib()
		{
			return new Dictionary<string, lua.lua_CFunction>();
		}

		/// <summary>The object whose GCHandle the userdata at idx holds; null when idx holds no userdata.</summary>
		public static object getIntPtrType(IntPtr L, int idx)
		{
			IntPtr ptr = IntPtr.Zero;
			lua.lua_topointer_ptr(L, idx, ref ptr);
			if (ptr == IntPtr.Zero)
			{
				return null;
			}
			return GCHandle.FromIntPtr(ptr).Target;
		}
	}
}
