namespace Game
{
	/// <summary>
	/// The Lua binding under the second name the files use (LuaDLL.lua_pushnumber ...): the static
	/// members of lua are reached through it; there is one implementation, in lua.
	/// </summary>
	public class LuaDLL : lua
	{
	}
}
