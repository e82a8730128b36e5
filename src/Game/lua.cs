/*
 * Lua 5.1 C API calls map to native functions and thin wrappers that narrow the native sizes to
 * int, while macros and argument checks are rebuilt in C#. Any C# function pushed through
 * lua_pushcclosure (and so lua_pushcfunction) takes one path: Guard makes a delegate that catches
 * exceptions, its native pointer is pushed as a C closure, and Wrap swaps that closure for a Lua
 * closure built once per state and cached in the registry. On an exception the guard returns the
 * marker table and the message, and the Lua closure raises them as a Lua error. The userdata
 * helpers write and read a single pointer at the start of the userdata's memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Game
{
	/// <summary>
	/// The binding to native Lua 5.1 (Debian's liblua5.1-0): the C API functions the game calls,
	/// the C macros written over them, and the game's own helpers (userdata holding a GCHandle
	/// pointer, string reads, loading a script file, reading an error).
	/// Every C# function handed to Lua runs inside a guard: an exception (a bad argument from
	/// luaL_check*, or any other) must not cross the native Lua frames, so the guard returns a
	/// marker and the message, and a small Lua wrapper around the function raises it as a Lua error.
	/// </summary>
	public class lua
	{
		/// <summary>
		/// Every DllImport below loads this library file by name, and all of them use Cdecl, the
		/// calling convention of the C API.
		/// </summary>
		const string LIB = "liblua5.1.so.0";

		/// <summary>
		/// Cdecl here makes the pointer from GetFunctionPointerForDelegate use the convention Lua
		/// uses when it calls a C function.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int lua_CFunction(IntPtr L);

		public enum lua_TType
		{
			LUA_TBOOLEAN = 1,
			LUA_TNUMBER = 3,
			LUA_TSTRING = 4,
			LUA_TUSERDATA = 7,
		}

		/// <summary>The value slot of a LuaState thread.</summary>
		public class SLuaObjectValue
		{
		}

		/// <summary>
		/// lua_type returns LUA_TNONE for an index past the stack top; lua_isnoneornil relies on
		/// none and nil being the only types at or below 0.
		/// </summary>
		public const int LUA_TNONE = -1;
		public const int LUA_TNIL = 0;
		public const int LUA_TBOOLEAN = 1;
		public const int LUA_TNUMBER = 3;
		public const int LUA_TSTRING = 4;
		public const int LUA_TTABLE = 5;
		public const int LUA_TFUNCTION = 6;
		public const int LUA_TUSERDATA = 7;

		/// <summary>
		/// Lua 5.1 pseudo-indices: the registry, where Wrap keeps its marker and factory, and the
		/// globals table used by lua_getglobal and lua_setglobal.
		/// </summary>
		public const int LUA_REGISTRYINDEX = -10000;
		public const int LUA_GLOBALSINDEX = -10002;
		public const int LUA_MULTRET = -1;
		public const int LUA_ERRFILE = 6;

		// C API

		[DllImport(LIB, EntryPoint = "luaL_newstate", CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr lua_open();
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern void lua_close(IntPtr L);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern void luaL_openlibs(IntPtr L);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern int lua_gc(IntPtr L, int what, int data);

		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern int lua_gettop(IntPtr L);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern void lua_settop(IntPtr L, int idx);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern void lua_pushvalue(IntPtr L, int idx);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern void lua_insert(IntPtr L, int idx);

		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern int lua_type(IntPtr L, int idx);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr lua_typename(IntPtr L, int tp);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern int lua_isnumber(IntPtr L, int idx);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern int lua_isstring(IntPtr L, int idx);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern double lua_tonumber(IntPtr L, int idx);
		/// <summary>
		/// The native result is pointer-sized, so it is declared as IntPtr and narrowed to int in
		/// lua_tointeger.
		/// </summary>
		[DllImport(LIB, EntryPoint = "lua_tointeger", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr tointeger(IntPtr L, int idx);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern int lua_toboolean(IntPtr L, int idx);
		/// <summary>
		/// The two lua_tolstring imports differ in the length argument: one returns it, the other
		/// passes a null pointer so Lua writes no length.
		/// </summary>
		[DllImport(LIB, EntryPoint = "lua_tolstring", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr tolstring(IntPtr L, int idx, out UIntPtr len);
		[DllImport(LIB, EntryPoint = "lua_tolstring", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr tolstring(IntPtr L, int idx, IntPtr len);
		[DllImport(LIB, EntryPoint = "lua_objlen", CallingConvention = CallingConvention.Cdecl)]
		static extern UIntPtr objlen(IntPtr L, int idx);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr lua_touserdata(IntPtr L, int idx);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		static extern int lua_rawequal(IntPtr L, int idx1, int idx2);

		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern void lua_pushnil(IntPtr L);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern void lua_pushnumber(IntPtr L, double n);
		[DllImport(LIB, EntryPoint = "lua_pushinteger", CallingConvention = CallingConvention.Cdecl)]
		static extern void pushinteger(IntPtr L, IntPtr n);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern void lua_pushstring(IntPtr L, [MarshalAs(UnmanagedType.LPUTF8Str)] string s);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern void lua_pushboolean(IntPtr L, int b);
		[DllImport(LIB, EntryPoint = "lua_pushcclosure", CallingConvention = CallingConvention.Cdecl)]
		static extern void pushcclosure(IntPtr L, IntPtr fn, int n);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		static extern void lua_concat(IntPtr L, int n);

		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		static extern void lua_createtable(IntPtr L, int narr, int nrec);
		[DllImport(LIB, EntryPoint = "lua_newuserdata", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr newuserdata(IntPtr L, UIntPtr size);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern void lua_getfield(IntPtr L, int idx, [MarshalAs(UnmanagedType.LPUTF8Str)] string k);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern void lua_setfield(IntPtr L, int idx, [MarshalAs(UnmanagedType.LPUTF8Str)] string k);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern void lua_settable(IntPtr L, int idx);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern void lua_rawgeti(IntPtr L, int idx, int n);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern void lua_rawseti(IntPtr L, int idx, int n);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern int lua_next(IntPtr L, int idx);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		static extern int lua_getmetatable(IntPtr L, int idx);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern int lua_setmetatable(IntPtr L, int idx);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern int luaL_newmetatable(IntPtr L, [MarshalAs(UnmanagedType.LPUTF8Str)] string tname);

		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		public static extern int lua_pcall(IntPtr L, int nargs, int nresults, int errfunc);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		static extern int luaL_loadstring(IntPtr L, [MarshalAs(UnmanagedType.LPUTF8Str)] string s);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		static extern int luaL_loadbuffer(IntPtr L, byte[] buff, UIntPtr sz, [MarshalAs(UnmanagedType.LPUTF8Str)] string name);
		[DllImport(LIB, CallingConvention = CallingConvention.Cdecl)]
		static extern void luaL_where(IntPtr L, int lvl);

		public static int lua_tointeger(IntPtr L, int idx)
		{
			// Going through long then int keeps only the low 32 bits, so a native 4294967301 (2^32
			// + 5) comes back as 5.
			return (int)(long)tointeger(L, idx);
		}

		public static IntPtr lua_tolstring(IntPtr L, int idx, out int len)
		{
			UIntPtr n;
			IntPtr s = tolstring(L, idx, out n);
			len = (int)n;
			return s;
		}

		public static int lua_objlen(IntPtr L, int idx)
		{
			return (int)objlen(L, idx);
		}

		public static void lua_pushinteger(IntPtr L, int n)
		{
			pushinteger(L, (IntPtr)n);
		}

		public static void lua_pushcclosure(IntPtr L, lua_CFunction fn, int n)
		{
			// The native closure must be on top before Wrap runs, because Wrap replaces the top
			// value with the wrapped closure; any n upvalues are taken by pushcclosure first.
			pushcclosure(L, Marshal.GetFunctionPointerForDelegate(Guard(fn)), n);
			Wrap(L);
		}

		// Lua 5.1 macros

		public static void lua_pop(IntPtr L, int n)
		{
			// settop with a negative index drops values: n = 2 sets the top to -3, which removes
			// the two top values.
			lua_settop(L, -n - 1);
		}

		public static void lua_newtable(IntPtr L)
		{
			lua_createtable(L, 0, 0);
		}

		public static IntPtr lua_tostring(IntPtr L, int idx)
		{
			return tolstring(L, idx, IntPtr.Zero);
		}

		public static void lua_getglobal(IntPtr L, string name)
		{
			lua_getfield(L, LUA_GLOBALSINDEX, name);
		}

		public static void lua_setglobal(IntPtr L, string name)
		{
			lua_setfield(L, LUA_GLOBALSINDEX, name);
		}

		public static void lua_pushcfunction(IntPtr L, lua_CFunction fn)
		{
			lua_pushcclosure(L, fn, 0);
		}

		public static bool lua_isfunction(IntPtr L, int idx)
		{
			return lua_type(L, idx) == LUA_TFUNCTION;
		}

		public static bool lua_isboolean(IntPtr L, int idx)
		{
			return lua_type(L, idx) == LUA_TBOOLEAN;
		}

		public static bool lua_isnone(IntPtr L, int idx)
		{
			return lua_type(L, idx) == LUA_TNONE;
		}

		public static bool lua_isnoneornil(IntPtr L, int idx)
		{
			// Covers both LUA_TNONE (-1) and LUA_TNIL (0), so a missing trailing argument and an
			// explicit nil count the same.
			return lua_type(L, idx) <= 0;
		}

		public static void luaL_getmetatable(IntPtr L, string tname)
		{
			lua_getfield(L, LUA_REGISTRYINDEX, tname);
		}

		public static int luaL_dostring(IntPtr L, string s)
		{
			// On a load failure the error code is returned without calling anything, and the
			// message stays on top for geterror.
			int error = luaL_loadstring(L, s);
			if (error != 0)
			{
				return error;
			}
			return lua_pcall(L, 0, LUA_MULTRET, 0);
		}

		// Argument checks: they throw, and the guard turns that into a Lua error.

		public static double luaL_checknumber(IntPtr L, int narg)
		{
			// lua_isnumber also accepts strings that convert to numbers, so "12" passes and is
			// read as 12.
			if (lua_isnumber(L, narg) == 0)
			{
				TypeError(L, narg, "number");
			}
			return lua_tonumber(L, narg);
		}

		public static int luaL_checkinteger(IntPtr L, int narg)
		{
			if (lua_isnumber(L, narg) == 0)
			{
				TypeError(L, narg, "number");
			}
			return lua_tointeger(L, narg);
		}

		public static IntPtr luaL_checkstring(IntPtr L, int narg)
		{
			// lua_tostring returns null for anything but a string or a number, and it turns a
			// number into a string in that stack slot.
			IntPtr s = lua_tostring(L, narg);
			if (s == IntPtr.Zero)
			{
				TypeError(L, narg, "string");
			}
			return s;
		}

		/// <summary>The loader's argument check: the module name as a string.</summary>
		public static IntPtr luaL_XXCheckString(IntPtr L, int narg)
		{
			return luaL_checkstring(L, narg);
		}

		/// <summary>Reads the GCHandle pointer out of a userdata whose metatable is the one registered as tname.</summary>
		public static void luaL_checkudata_ptr(IntPtr L, int ud, string tname, ref IntPtr ptr)
		{
			// The order matters: the pointer is read only after the userdata is confirmed to carry
			// the metatable registered under tname; otherwise TypeError throws before any read.
			IntPtr p = lua_touserdata(L, ud);
			bool ok = false;
			if (p != IntPtr.Zero && lua_getmetatable(L, ud) != 0)
			{
				luaL_getmetatable(L, tname);
				// -1 is the registered metatable and -2 the userdata's own; rawequal compares
				// identity without calling __eq, and both are popped in either case.
				ok = lua_rawequal(L, -1, -2) != 0;
				lua_pop(L, 2);
			}
			if (!ok)
			{
				TypeError(L, ud, tname);
			}
			ptr = Marshal.ReadIntPtr(p);
		}

		static void TypeError(IntPtr L, int narg, string tname)
		{
			// For an argument of type nil, number, the message reads "bad argument #2 (number
			// expected, got nil)".
			string got = IntPtr2String(lua_typename(L, lua_type(L, narg)));
			throw new ArgumentException(string.Format("bad argument #{0} ({1} expected, got {2})", narg, tname, got));
		}

		// The game's helpers

		public static string IntPtr2String(IntPtr p)
		{
			return Marshal.PtrToStringUTF8(p);
		}

		/// <summary>Pops the error message that a failed load or call left on top.</summary>
		public static string geterror(IntPtr L)
		{
			// The value is popped even when it is not a string or number, and then the returned
			// string is null.
			string error = IntPtr2String(lua_tostring(L, -1));
			lua_pop(L, 1);
			return error;
		}

		/// <summary>A full userdata of size bytes holding ptr (a GCHandle pointer).</summary>
		public static void lua_newuserdata_ptr(IntPtr L, int size, ref IntPtr ptr)
		{
			// The pointer is written into the first bytes of the new userdata, so size must be at
			// least IntPtr.Size.
			Marshal.WriteIntPtr(newuserdata(L, (UIntPtr)size), ptr);
		}

		/// <summary>The pointer held by the userdata at idx; Zero when idx holds no userdata.</summary>
		public static void lua_topointer_ptr(IntPtr L, int idx, ref IntPtr ptr)
		{
			IntPtr p = lua_touserdata(L, idx);
			ptr = p == IntPtr.Zero ? IntPtr.Zero : Marshal.ReadIntPtr(p);
		}

		/// <summary>Pushes a table of key -> value.</summary>
		public static void lua_pushtable(IntPtr L, Dictionary<int, float> table)
		{
			lua_newtable(L);
			foreach (KeyValuePair<int, float> kvp in table)
			{
				// Keys are pushed as numbers, so a key of 1 is reachable in Lua as t[1]; settable
				// at -3 reaches the table beneath the pushed key and value.
				lua_pushnumber(L, kvp.Key);
				lua_pushnumber(L, kvp.Value);
				lua_settable(L, -3);
			}
		}

		/// <summary>Loads the script file at path as a chunk named chunkname; a missing file gives LUA_ERRFILE and a message.</summary>
		public static int luaL_loadbuffer_path(IntPtr L, string path, string chunkname)
		{
			if (!File.Exists(path))
			{
				// The message is pushed so that callers read a missing file through geterror, as
				// they would a load failure.
				lua_pushstring(L, "cannot open " + chunkname);
				return LUA_ERRFILE;
			}
			byte[] buff = File.ReadAllBytes(path);
			// The bytes are handed to Lua unchanged, and chunkname is the name Lua uses for the
			// chunk in its error messages.
			return luaL_loadbuffer(L, buff, (UIntPtr)buff.Length, chunkname);
		}

		/// <summary>Opens the protobuf module (a stand-in in stubs/).</summary>
		public static int libopen_pb(IntPtr L)
		{
			return LuaPb.libopen_pb(L);
		}

		// The guard and the wrapper

		const string ERROR_KEY = "lua.cs.error";
		/// <summary>
		/// Registry keys: ERROR_KEY holds an empty table whose only use is its identity as the
		/// error marker, and WRAP_KEY holds the wrapper factory.
		/// </summary>
		const string WRAP_KEY = "lua.cs.wrap";
		/// <summary>
		/// The chunk takes the marker as its argument and returns a factory. check passes normal
		/// results through, and when the first result is the marker it raises the second with level
		/// 0, so error adds no position of its own.
		/// </summary>
		const string WRAP =
			"local marker = ...\n" +
			"local function check(first, ...)\n" +
			"  if first == marker then error((...), 0) end\n" +
			"  return first, ...\n" +
			"end\n" +
			"return function(f) return function(...) return check(f(...)) end end";

		// One guard per function, kept here so its native entry point stays alive.
		static readonly Dictionary<lua_CFunction, lua_CFunction> guards = new Dictionary<lua_CFunction, lua_CFunction>();

		/// <summary>
		/// The dictionary keeps each guard delegate reachable, so the garbage collector does not
		/// free it while Lua still holds its native pointer; pushing the same delegate twice reuses
		/// one guard.
		/// </summary>
		static lua_CFunction Guard(lua_CFunction fn)
		{
			lua_CFunction guard;
			if (!guards.TryGetValue(fn, out guard))
			{
				guard = delegate(IntPtr L)
				{
					try
					{
						return fn(L);
					}
					catch (Exception e)
					{
						// Results after a failure: the marker, then the position luaL_where gives
						// for level 2 joined with the message into one string; returning 2 hands
						// both to the Lua wrapper.
						lua_getfield(L, LUA_REGISTRYINDEX, ERROR_KEY);
						luaL_where(L, 2);
						// An ArgumentException, which is what TypeError throws, gives only its
						// message; any other exception gives its full text with the stack trace.
						lua_pushstring(L, e is ArgumentException ? e.Message : e.ToString());
						lua_concat(L, 2);
						return 2;
					}
				};
				guards.Add(fn, guard);
			}
			return guard;
		}

		// Replaces the C function on top with the Lua wrapper that raises the guard's errors.
		static void Wrap(IntPtr L)
		{
			// The first Wrap on a state builds the factory; after that the cached one is used,
			// leaving the stack as the C function with the factory above it.
			lua_getfield(L, LUA_REGISTRYINDEX, WRAP_KEY);
			if (lua_type(L, -1) == LUA_TNIL)
			{
				lua_pop(L, 1);
				luaL_loadstring(L, WRAP);
				// The marker table is created here and passed to the WRAP chunk as its argument,
				// and the same table is stored under ERROR_KEY, so Guard and check compare the
				// same object.
				lua_newtable(L);
				lua_pushvalue(L, -1);
				lua_setfield(L, LUA_REGISTRYINDEX, ERROR_KEY);
				// Calling the chunk with the marker leaves the factory on top, and one copy of it
				// is stored under WRAP_KEY.
				lua_pcall(L, 1, 1, 0);
				lua_pushvalue(L, -1);
				lua_setfield(L, LUA_REGISTRYINDEX, WRAP_KEY);
			}
			// Moving the factory below the C function makes the C function its one argument, and
			// the call leaves only the wrapped closure in their place.
			lua_insert(L, -2);
			lua_pcall(L, 1, 1, 0);
		}
	}
}
