// The project's Lua stack helper (missing from the first commit), written from UiLogic.lua_Method.
using System;
using System.Runtime.InteropServices;
using Game;

/// <summary>Pushes a C# method's return value onto the Lua stack.</summary>
public class LuaStackUtil
{
	/// <summary>
	/// Numbers, booleans, strings and enums go over as Lua values and null as nil. Any other value
	/// is wrapped as a "View" userdata of its own type when asView, else pushed as its text.
	/// Returns the number of values pushed.
	/// </summary>
	public static int PushRawValue(IntPtr L, object value, Type type, bool asView)
	{
		if (value == null)
		{
			lua.lua_pushnil(L);
		}
		else if (value is bool)
		{
			lua.lua_pushboolean(L, (bool)value ? 1 : 0);
		}
		else if (value is string)
		{
			lua.lua_pushstring(L, (string)value);
		}
		else if (value is Enum)
		{
			lua.lua_pushnumber(L, Convert.ToInt32(value));
		}
		else if (value is int || value is float || value is double || value is short || value is long || value is uint || value is byte)
		{
			lua.lua_pushnumber(L, Convert.ToDouble(value));
		}
		else if (!asView)
		{
			lua.lua_pushstring(L, value.ToString());
		}
		else
		{
			luaData data = new luaData();
			data.obj = value;
			data.calssName = value.GetType().ToString();
			IntPtr ptr = GCHandle.ToIntPtr(GCHandle.Alloc(data));
			lua.lua_newuserdata_ptr(L, IntPtr.Size, ref ptr);
			lua.luaL_getmetatable(L, "View");
			lua.lua_setmetatable(L, -2);
		}
		return 1;
	}
}
