/*
 * Gives Lua arithmetic and comparison on two stack operands, each turned into a double before
 * computing. An operand can be a Lua number, a numeric string parsed as Int64, or userdata whose
 * GCHandle targets an ObscuredString parsed as a float; other types count as 0. LAdd and LMorethan
 * take all three forms, the rest only numbers and strings. Arithmetic results go back as strings,
 * except LAdd with an ObscuredString operand, which returns a new ObscuredString handle.
 */
using UnityEngine;
using static Game.lua;
using System.Runtime.InteropServices;
using System;
using AOT;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Game
{
    public class Luai64   
    {
        /// <summary>
        /// Lua type tags from lua_type; 7 is the tag for full userdata in the Lua C API, which is
        /// how the GCHandle pointers pushed here appear to Lua.
        /// </summary>
        private const int LUA_TNUMBER = 3;
        private const int LUA_TSTRING = 4;
        private const int LUA_TOBJECT = 7;

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int LAdd(System.IntPtr L)
        {
            double n1 = 0;
            double n2 = 0;
            bool bObscuredString = false;

            if(lua.lua_type(L, 1) == LUA_TNUMBER)
            {
                n1 = lua.lua_tonumber(L, 1);
            }
            else if(lua.lua_type(L, 1) == LUA_TSTRING)
            {
                // Int64.Parse accepts only whole numbers, so "1.5" throws a FormatException;
                // values beyond 2^53 lose precision in the double, e.g. "9007199254740993" becomes
                // 9007199254740992.
                n1 = Int64.Parse(lua.IntPtr2String(lua.lua_tostring(L, 1)));
            }
            else if(lua.lua_type(L, 1) == LUA_TOBJECT)
            {
                IntPtr ptrRef = IntPtr.Zero;
                lua.lua_topointer_ptr(L, 1, ref ptrRef);
                GCHandle handle = GCHandle.FromIntPtr(ptrRef);
                // Here the GCHandle target is the ObscuredString itself, not a luaData as with UI
                // handles, so a View handle passed here fails this cast. Single.Parse keeps about
                // seven significant digits: "16777217" reads as 16777216.
                ObscuredString value = (ObscuredString)handle.Target;
                n1 = Single.Parse(value);
                bObscuredString = true;
            }

            if (lua.lua_type(L, 2) == LUA_TNUMBER)
            {
                n2 = lua.lua_tonumber(L, 2);
            }
            else if (lua.lua_type(L, 2) == LUA_TSTRING)
            {
                n2 = Int64.Parse(lua.IntPtr2String(lua.lua_tostring(L, 2)));
            }
            else if (lua.lua_type(L, 2) == LUA_TOBJECT)
            {
                IntPtr ptrRef = IntPtr.Zero;
                lua.lua_topointer_ptr(L, 2, ref ptrRef);
                GCHandle handle = GCHandle.FromIntPtr(ptrRef);
                ObscuredString value = (ObscuredString)handle.Target;
                n2 = Single.Parse(value);
                bObscuredString = true;
            }

            // One ObscuredString operand is enough to switch the output: 3 plus a handle holding
            // "4" returns a handle holding "7", while "5" plus 3 returns the string "8".
            if(bObscuredString)
            {
                ObscuredString jsValue = (n1 + n2).ToString();
                // Wrapped like the UI handles, as pointer-sized userdata with the "View"
                // metatable, but the handle points at the ObscuredString directly.
                GCHandle gh = GCHandle.Alloc(jsValue);
                System.IntPtr pthis = GCHandle.ToIntPtr(gh);
                lua.lua_newuserdata_ptr(L, System.IntPtr.Size, ref pthis);
                lua.luaL_getmetatable(L, "View");
                lua.lua_setmetatable(L, -2);
            }
            else
            {
                lua.lua_pushstring(L, (n1+n2).ToString());
            }

            return 1;
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int LSub(System.IntPtr L)
        {
            double n1 = 0;
            double n2 = 0;
            // Operands that are neither numbers nor strings, ObscuredString handles included,
            // count as 0 here, so LSub(handle, 5) returns "-5".
            if (lua.lua_type(L, 1) == LUA_TNUMBER)
            {
                n1 = lua.lua_tonumber(L, 1);
            }
            else if (lua.lua_type(L, 1) == LUA_TSTRING)
            {
                n1 = Int64.Parse(lua.IntPtr2String(lua.lua_tostring(L, 1)));
            }
            if (lua.lua_type(L, 2) == LUA_TNUMBER)
            {
                n2 = lua.lua_tonumber(L, 2);
            }
            else if (lua.lua_type(L, 2) == LUA_TSTRING)
            {
                n2 = Int64.Parse(lua.IntPtr2String(lua.lua_tostring(L, 2)));
            }
            lua.lua_pushstring(L, (n1 - n2).ToString());
            return 1;
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int LMul(System.IntPtr L)
        {
            double n1 = 0;
            double n2 = 0;
            if (lua.lua_type(L, 1) == LUA_TNUMBER)
            {
                n1 = lua.lua_tonumber(L, 1);
            }
            else if (lua.lua_type(L, 1) == LUA_TSTRING)
            {
                n1 = Int64.Parse(lua.IntPtr2String(lua.lua_tostring(L, 1)));
            }
            if (lua.lua_type(L, 2) == LUA_TNUMBER)
            {
                n2 = lua.lua_tonumber(L, 2);
            }
            else if (lua.lua_type(L, 2) == LUA_TSTRING)
            {
                n2 = Int64.Parse(lua.IntPtr2String(lua.lua_tostring(L, 2)));
            }
            lua.lua_pushstring(L, (n1 * n2).ToString());
            return 1;
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int LDiv(System.IntPtr L)
        {
            double n1 = 0;
            double n2 = 0;
            if (lua.lua_type(L, 1) == LUA_TNUMBER)
            {
                n1 = lua.lua_tonumber(L, 1);
            }
            else if (lua.lua_type(L, 1) == LUA_TSTRING)
            {
                n1 = Int64.Parse(lua.IntPtr2String(lua.lua_tostring(L, 1)));
            }
            if (lua.lua_type(L, 2) == LUA_TNUMBER)
            {
                n2 = lua.lua_tonumber(L, 2);
            }
            else if (lua.lua_type(L, 2) == LUA_TSTRING)
            {
                n2 = Int64.Parse(lua.IntPtr2String(lua.lua_tostring(L, 2)));
            }
            // Division is done in doubles, so 7 and 2 return 3.5 as text, and a zero divisor gives
            // infinity or NaN rather than an exception.
            lua.lua_pushstring(L, (n1 / n2).ToString());
            return 1;
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int LEqual(System.IntPtr L)
        {
            double n1 = 0;
            double n2 = 0;
            if (lua.lua_type(L, 1) == LUA_TNUMBER)
            {
                n1 = lua.lua_tonumber(L, 1);
            }
            else if (lua.lua_type(L, 1) == LUA_TSTRING)
            {
                n1 = Int64.Parse(lua.IntPtr2String(lua.lua_tostring(L, 1)));
            }
            if (lua.lua_type(L, 2) == LUA_TNUMBER)
            {
                n2 = lua.lua_tonumber(L, 2);
            }
            else if (lua.lua_type(L, 2) == LUA_TSTRING)
            {
                n2 = Int64.Parse(lua.IntPtr2String(lua.lua_tostring(L, 2)));
            }
            // Compares the two doubles exactly; "10" and 10 are equal, and two strings above 2^53
            // that round to the same double compare equal too.
            lua.lua_pushboolean(L, n1 == n2 ? 1 : 0);
            return 1;
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int LMorethan(System.IntPtr L)
        {
            double n1 = 0;
            double n2 = 0;
            if (lua.lua_type(L, 1) == LUA_TNUMBER)
            {
                n1 = lua.lua_tonumber(L, 1);
            }
            else if (lua.lua_type(L, 1) == LUA_TSTRING)
            {
                n1 = Int64.Parse(lua.IntPtr2String(lua.lua_tostring(L, 1)));
            }
            else if (lua.lua_type(L, 1) == LUA_TOBJECT)
            {
                IntPtr ptrRef = IntPtr.Zero;
                lua.lua_topointer_ptr(L, 1, ref ptrRef);
                GCHandle handle = GCHandle.FromIntPtr(ptrRef);
                ObscuredString value = (ObscuredString)handle.Target;
                n1 = Single.Parse(value);
            }
            if (lua.lua_type(L, 2) == LUA_TNUMBER)
            {
                n2 = lua.lua_tonumber(L, 2);
            }
            else if (lua.lua_type(L, 2) == LUA_TSTRING)
            {
                n2 = Int64.Parse(lua.IntPtr2String(lua.lua_tostring(L, 2)));
            }
            else if (lua.lua_type(L, 2) == LUA_TOBJECT)
            {
                IntPtr ptrRef = IntPtr.Zero;
                lua.lua_topointer_ptr(L, 2, ref ptrRef);
                GCHandle handle = GCHandle.FromIntPtr(ptrRef);
                ObscuredString value = (ObscuredString)handle.Target;
                n2 = Single.Parse(value);
            }
            // The test is >=, so equal operands return true: 5 and "5" push true. Unlike LAdd,
            // ObscuredString operands here still give a plain boolean.
            lua.lua_pushboolean(L, n1 >= n2 ? 1 : 0);

            return 1;
        }
        
        
    }
}
