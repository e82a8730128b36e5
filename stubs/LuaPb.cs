// Stand-in for the protobuf module for Lua that the game's native library opened on each state
// (libopen_pb): no such module is served, so opening it registers an empty `pb` table as a global
// and as package.loaded.pb, and opening a state goes on as before.
using System;
using System.Runtime.InteropServices;

public static class LuaPb
{
    const string LIB = "liblua5.1.so.0";
    const int LUA_GLOBALSINDEX = -10002;

    [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
    static extern void lua_createtable(IntPtr L, int narr, int nrec);
    [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
    static extern void lua_pushvalue(IntPtr L, int idx);
    [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
    static extern void lua_getfield(IntPtr L, int idx, string k);
    [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
    static extern void lua_setfield(IntPtr L, int idx, string k);
    [DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
    static extern void lua_settop(IntPtr L, int idx);

    /// <summary>Registers the empty `pb` table; leaves the stack as it was.</summary>
    public static int libopen_pb(IntPtr L)
    {
        lua_createtable(L, 0, 0);
        lua_pushvalue(L, -1);
        lua_setfield(L, LUA_GLOBALSINDEX, "pb");
        lua_getfield(L, LUA_GLOBALSINDEX, "package");
        lua_getfield(L, -1, "loaded");
        lua_pushvalue(L, -3);
        lua_setfield(L, -2, "pb");
        lua_settop(L, -4);
        return 0;
    }
}
