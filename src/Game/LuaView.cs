/*
 * Implements View methods that Lua calls on handles made by the UI functions: each reads the
 * pointer stored in the userdata at index 1, turns it back into its GCHandle and reads the
 * luaData, then acts on the wrapped object.
 */
using UnityEngine;
using static Game.lua;
using System.Runtime.InteropServices;
using System;
using AOT;

namespace Game
{
    /// <summary>
    /// 针对View类型的接口 供LUA调用的 在lua 中的调用方式为 view:Function  flash.function(flash，传过去valuesParse 中是view
    /// </summary>
    public class LuaView
    {
        /// <summary>
        /// 设置Flash内容是否隐藏  注意只对整个Flash有效
        /// </summary>
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int View_SetHide(System.IntPtr L)
        {
            IntPtr ptrRef = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref ptrRef);
            GCHandle handle = GCHandle.FromIntPtr(ptrRef);
            luaData dataHash = (luaData)handle.Target;

            // The test is on the stored type name text, set from GetType().ToString(), such as
            // "UnityEngine.GameObject"; other handles only log.
            if (dataHash.calssName.Contains("GameObject") == true)
            {
                // The flag is inverted before SetActive, so true hides the object and false shows
                // it.
                bool hide = (lua.lua_toboolean(L, 2) == 0 ? false : true);
                GameObject obj = (GameObject)dataHash.obj;
                obj.SetActive(!hide);
            }
            else
            {
                CLogger.Log("View_SetHide error arg !!!");
            }

            return 0;
        }
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int View_FindObject(System.IntPtr L)
        {
            IntPtr ptrRef = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref ptrRef);
            GCHandle handle = GCHandle.FromIntPtr(ptrRef);
            luaData dataHash = (luaData)handle.Target;
            if (dataHash.obj is GameObject)
            {
            }
            return 0;
        }
    }
}
