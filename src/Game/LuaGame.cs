/*
 * Exposes Unity scene, tween, storage, network, event and in-memory database operations to Lua as
 * static lua_CFunction callbacks. Each callback reads its arguments from the Lua stack and returns
 * the number of values Lua takes as results. Managed objects cross into Lua as userdata of
 * IntPtr.Size bytes holding a GCHandle pointer; callbacks read that pointer back with
 * lua_topointer_ptr and resolve it through GCHandle.FromIntPtr. Most such results carry the View
 * metatable, while byte readers and writers carry their own. Scene nodes usually travel as luaData
 * records whose underscore-joined fullName strings key the shared UiRead.ObjectPool dictionary.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;
using DG.Tweening;
using AOT;
using UI;
using CodeStage.AntiCheat.ObscuredTypes;
using ThinNet;
using Lua;
using LuaInterface;
using MMDB;
using NewUI;
namespace Game
{
    /// <summary>
    /// Holds only static callbacks and helpers and declares no fields. The state it touches lives
    /// elsewhere: UiRead.ObjectPool, GameManager, DatabaseManager.Current, PlayerPrefs, EventFetch
    /// and the DDPlayer singleton.
    /// </summary>
    public class LuaGame
    {
        /// <summary>
        /// Argument 1 must be userdata wrapping a bare GameObject handle, not a luaData record.
        /// Argument 2 is a component type name and argument 3 a public method name, both resolved
        /// through reflection. Two View userdata are returned: the component first, then the
        /// MethodInfo. GetMethod throws AmbiguousMatchException when the name is overloaded. A
        /// GameObject without that component makes com null, so GetType throws.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int getComponentMethod(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            // lua_topointer_ptr copies the pointer stored inside the userdata into userData, and
            // FromIntPtr turns it back into the handle that the creating callback allocated with
            // GCHandle.Alloc.
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle handle   = GCHandle.FromIntPtr(userData);
            GameObject  go = (GameObject)handle.Target;
            string classname = lua.IntPtr2String(lua.lua_tostring(L, 2));
            string methodname = lua.IntPtr2String(lua.lua_tostring(L, 3));
            Component com = go.GetComponent(classname);
            MethodInfo method = com.GetType().GetMethod(methodname);
            // Every returned object gets a fresh handle. The handle keeps the object reachable
            // while Lua holds its pointer, until code frees it the way ReadByteArray_Release does.
            GCHandle comhandle = GCHandle.Alloc(com);
            IntPtr comIntPtr   = GCHandle.ToIntPtr(comhandle);
            // The userdata block is exactly IntPtr.Size bytes and holds only the handle pointer.
            // luaL_getmetatable pushes the View table on top, so index -2 is the new userdata that
            // lua_setmetatable attaches it to.
            lua.lua_newuserdata_ptr(L, IntPtr.Size,ref comIntPtr);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            GCHandle methodhandle = GCHandle.Alloc(method);
            IntPtr methodIntPtr = GCHandle.ToIntPtr(methodhandle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref methodIntPtr);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 2;
        }
        /// <summary>
        /// Arg 1 is a name and arg 2 an integer, both handed to AMTweenExtend.GameObjectFind. Its
        /// result is wrapped without a null test. GCHandle.Alloc accepts null, so Lua still
        /// receives one userdata, whose handle target may be null.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int GameObjectFind(IntPtr L)
        {
            string   name = lua.IntPtr2String(lua.lua_tostring(L, 1));
            int  max = lua.lua_tointeger(L, 2);
            var  go =  AMTweenExtend.GameObjectFind(name, max);
            GCHandle handle = GCHandle.Alloc(go);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size,ref userSpacePointer);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 1;
        }
        /// <summary>
        /// The argument order here is offset first and path second, the reverse of
        /// AWTweenSetInitPos. The Vector3 result is boxed into the handle, so Lua holds its own
        /// copy and later changes to a vector in C# do not reach it.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int AWTweenGetVector3(IntPtr L)
        {
            int offsetY = lua.lua_tointeger(L, 1);
            string path = lua.IntPtr2String(lua.lua_tostring(L, 2));
            Vector3  v =  AMTweenExtend.AWTweenGetVector3(path,offsetY);
            GCHandle handle = GCHandle.Alloc(v);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 1;
        }
        /// <summary>
        /// Arg 1 is a bare GameObject handle. Args 2 to 4 are the tween type, the vertical offset
        /// and the path. Arg 5 is an optional boxed Vector3, such as one produced by v3 or
        /// AWTweenGetVector3.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        //设置初始化位置
        public static int AWTweenSetInitPos(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle handle = GCHandle.FromIntPtr(userData);
            GameObject go = (GameObject)handle.Target;
            int  tweenType = lua.lua_tointeger (L, 2);
            int  offsetY = lua.lua_tointeger(L, 3);
            string path = lua.IntPtr2String(lua.lua_tostring(L, 4));
            Vector3  targetPos =  Vector3.zero;
            // lua_isnoneornil covers both an absent argument and an explicit nil. In both cases
            // the target stays Vector3.zero.
            if (!lua.lua_isnoneornil(L,5))
            {
                IntPtr targetPos_p = IntPtr.Zero;
                lua.lua_topointer_ptr(L, 5, ref targetPos_p);
                // Unboxing needs the handle target to be exactly a Vector3; a boxed Vector2 or
                // Color here throws InvalidCastException.
                targetPos = (Vector3)GCHandle.FromIntPtr(targetPos_p).Target;
            }
            AMTweenExtend.AWTweenSetInitPos(go, tweenType, offsetY, path, targetPos);
            return 0;
        }
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int ShowNextDialog(IntPtr L)
        {
            // Reads no arguments and always forwards a fixed 0 to CGAnimationEvent.ShowNextDialog.
            CGAnimationEvent.ShowNextDialog(0);
            return 1;
        }

        /// <summary>
        /// Looks up the object by name (arg 1) and sets its camera depth to 0. An unknown name, or
        /// an inactive object that GameObject.Find cannot see, does nothing. An object without a
        /// Camera component makes the depth write throw.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        //相机深度置零
        public static int AMTSetTopCameraZero(IntPtr L)
        {
            string camera = lua.IntPtr2String(lua.lua_tostring(L, 1));
            GameObject cameraObj = GameObject.Find(camera);
            if (cameraObj != null)
            {
                Camera c = cameraObj.GetComponent<Camera>();
                c.depth = 0;
            }
            return 0;
        }
        /// <summary>
        /// Arg 1 is the camera to raise and arg 2 may be a table of other cameras. Every Camera
        /// userdata value in that table is reset to depth 0 first, and only afterwards is arg 1 set
        /// to 1. Because of this order, arg 1 ends at depth 1 even if the table lists it too.
        /// Non-userdata values and nil entries in the table are skipped.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        //设置相机顶层
        public static int AMTSetTopCamera(IntPtr L)
        {
            Camera c = (Camera)LuaFFILib.getIntPtrType(L, 1);
            int type = lua.lua_type(L, 2);
            if (type == lua.LUA_TTABLE)
            {
                List<Vector3> list = new List<Vector3>();
                int indexPos = 2;
                lua.lua_pushnil(L);
                // Standard lua_next walk. pushnil seeds the traversal, and each step pushes a key
                // and then its value. The absolute index 2 keeps addressing the table while the
                // stack grows.
                while (lua.lua_next(L, indexPos) == 1)
                {
                    // Pushing a copy of the key moves the value to -2, which is why the type test
                    // and the read both use -2. Popping two then leaves the original key on top
                    // for the next lua_next.
                    lua.lua_pushvalue(L, -2);
                    int Itype = lua.lua_type(L, -2);
                    switch (Itype)
                    {
                        case lua.LUA_TUSERDATA:
                            {
                                Camera v = (Camera)LuaFFILib.getIntPtrType(L, -2);
                                if (v != null)
                                {
                                    v.depth = 0;
                                }
                                break;
                            }
                    }
                    lua.lua_pop(L, 2);

                }
            }
            c.depth = 1;
            return 0;
        }
        /// <summary>
        /// Wraps the texture that AMTween.LoadTexture2D returns for the name in arg 1. No null test
        /// is made on it before it is handed to Lua.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int LoadTexture2D(IntPtr L)
        {
            string name = lua.IntPtr2String(lua.lua_tostring(L, 1));
            Texture2D v = AMTween.LoadTexture2D(name);
            GCHandle handle = GCHandle.Alloc(v);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size,ref userSpacePointer);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 1;
        }
        /// <summary>
        /// GameObject.Find only sees active objects. A name that matches nothing leaves go null,
        /// and the camera property access then throws. The legacy camera property returns the
        /// object's Camera component or null.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int GameObjectFindCamera(IntPtr L)
        {
            string camera = lua.IntPtr2String(lua.lua_tostring(L, 1));
            GameObject go = GameObject.Find(camera);
            Camera c = go.camera;
            GCHandle handle = GCHandle.Alloc(c);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 1;
        }
        /// <summary>
        /// Same lookup as GameObjectFindCamera but returns the Transform, which every GameObject
        /// has. So only a failed Find can make this throw.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        //获取节点的Transform
        public static int GameObjectFindTransform(IntPtr L)
        {
            string camera = lua.IntPtr2String(lua.lua_tostring(L, 1));
            GameObject go = GameObject.Find(camera);
            Transform c = go.transform;
            GCHandle handle = GCHandle.Alloc(c);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 1;
        }
        /// <summary>
        /// Sets Unity's global Time.timeScale from arg 1. For example, 1 is normal speed, 0.5
        /// halves time-scaled updates and 0 freezes them. The change affects the whole game, not
        /// one object.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SetGameTime(IntPtr L)
        {
            float time = (float)lua.lua_tonumber(L, 1);
            Time.timeScale = time;
            return 0;
        }
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int GetGameTime(IntPtr L)
        {

            // Pushes the current global scale, so a script can read it before SetGameTime and put
            // it back afterwards.
            lua.lua_pushnumber(L, Time.timeScale);
            return 1;
        }

        /// <summary>
        /// Builds a Vector3 from args 1 to 3 and returns it boxed in View userdata. lua_tonumber
        /// yields 0 for an absent or non-numeric argument, so v3(1, 2) gives (1, 2, 0). ToList,
        /// ToHash and AddTableRow recognise this boxed Vector3 at the top level and inside nested
        /// tables.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int v3(IntPtr L)
        {
            float x = (float)lua.lua_tonumber(L, 1);
            float y = (float)lua.lua_tonumber(L, 2);
            float z = (float)lua.lua_tonumber(L, 3);
            Vector3 v = new Vector3(x, y, z);
            GCHandle handle = GCHandle.Alloc(v);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 1;
        }
        /// <summary>
        /// Colour from r, g, b, a in Unity's 0 to 1 range; unlike CreateColor, nothing is divided
        /// by 255. So VC(1, 0, 0, 1) is opaque red, while VC(255, 0, 0, 1) stores 255 in the red
        /// channel. ToList, ToHash and AddTableRow accept a Color only inside a nested table.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int VC(IntPtr L)
        {
            float r = (float)lua.lua_tonumber(L, 1);
            float g = (float)lua.lua_tonumber(L, 2);
            float b = (float)lua.lua_tonumber(L, 3);
            float a = (float)lua.lua_tonumber(L, 4);
            Color v = new Color(r, g, b, a);
            GCHandle handle = GCHandle.Alloc(v);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 1;
        }
        /// <summary>
        /// Rect from x, y, width and height. Like VC, it is only picked up inside nested tables by
        /// ToList, ToHash and AddTableRow.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int VR(IntPtr L)
        {
            float x = (float)lua.lua_tonumber(L, 1);
            float y = (float)lua.lua_tonumber(L, 2);
            float width = (float)lua.lua_tonumber(L, 3);
            float height = (float)lua.lua_tonumber(L, 4);
            Rect v = new Rect(x, y, width, height);
            GCHandle handle = GCHandle.Alloc(v);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 1;
        }
        /// <summary>
        /// Vector2 from args 1 and 2. Like VR, ToList, ToHash and AddTableRow accept it only inside
        /// nested tables.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int V2(IntPtr L)
        {
            float x = (float)lua.lua_tonumber(L, 1);
            float y = (float)lua.lua_tonumber(L, 2);
            Vector2 v = new Vector2(x, y);
            GCHandle handle = GCHandle.Alloc(v);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 1;
        }
        /// <summary>
        /// Converts every argument into one ArrayList, returned as View userdata. Top-level numbers
        /// become float, strings stay strings and booleans become bool. Userdata is kept only as
        /// Vector3, Transform, Camera, MethodInfo, Component or Texture2D, so a Color, Rect or
        /// Vector2 passed directly is dropped. Nil and unhandled types add nothing, so list
        /// positions can shift: ToList(1, nil, "a") gives [1f, "a"].
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int ToList(IntPtr L)
        {
            ArrayList list = new ArrayList();
            // LUA_TNONE marks the first index past the top of the stack. A nil in the middle of
            // the arguments is therefore visited and skipped rather than ending the loop.
            for (int i = 1; lua.lua_type(L, i) != lua.LUA_TNONE; i++)
            {
                int _type = lua.lua_type(L, i);
                switch(_type)
                {
                    case lua.LUA_TNUMBER:
                        {
                            float value = (float)lua.lua_tonumber(L, i);
                            list.Add(value);
                        }
                        break;
                    case lua.LUA_TSTRING:
                        {
                            string value = lua.IntPtr2String(lua.lua_tostring(L, i));
                            list.Add(value);
                        }
                        break;
                    case lua.LUA_TBOOLEAN:
                        {
                            bool value = (lua.lua_toboolean(L, i) == 1) ? true : false;
                            list.Add(value);
                        }
                        break;
                    case lua.LUA_TUSERDATA:
                        {
                            object v = LuaFFILib.getIntPtrType(L, i);
                            // Userdata whose object matches none of these types is skipped without
                            // an error.
                            if (v is Vector3)
                            {
                                list.Add((Vector3)v);
                            }
                            else if (v is Transform)
                            {
                                list.Add((Transform)v);
                            }
                            else if (v is Camera)
                            {
                                list.Add((Camera)v);
                            }
                            else if (v is MethodInfo)
                            {
                                list.Add((MethodInfo)v);
                            }
                            else if (v is Component)
                            {
                                list.Add((Component)v);
                            }
                            else if (v is Texture2D)
                            {
                                list.Add((Texture2D)v);
                            }
                        }
                        break;
                    case lua.LUA_TTABLE:
                        {
                            // A table argument becomes a single object[] element. Numbers inside
                            // it are truncated to int, unlike the float used at the top level: 2.7
                            // inside a table becomes 2, while 2.7 passed directly stays 2.7f.
                            List<object> list_sub = new List<object>();
                            // i is an absolute positive index, so it still addresses the table
                            // after the walk pushes keys and values above it.
                            int indexPos = i ;
                            lua.lua_pushnil(L);
                            // Values are collected in lua_next order, which Lua does not promise
                            // to follow numeric index order. Keys are discarded, so only the
                            // values survive.
                            while (lua.lua_next(L, indexPos) == 1)
                            {
                                lua.lua_pushvalue(L, -2);
                                int Itype = lua.lua_type(L, -2);
                                switch(Itype)
                                {
                                    case lua.LUA_TUSERDATA:
                                        {
                                            object v = LuaFFILib.getIntPtrType(L, -2);
                                            if(v is Vector3)
                                            {
                                                list_sub.Add((Vector3)v);
                                            }
                                            else if (v is Rect)
                                            {
                                                list_sub.Add((Rect)v);
                                            }
                                            else if (v is Color)
                                            {
                                                list_sub.Add((Color)v);
                                            }
                                            else if (v is Vector2)
                                            {
                                                list_sub.Add((Vector2)v);
                                            }
                                        }
                                        break;
                                    case lua.LUA_TBOOLEAN:
                                        {
                                            bool v = (lua.lua_toboolean(L, -2) == 1) ? true : false;
                                            list_sub.Add((bool)v);
                                        }
                                        break;
                                    case lua.LUA_TNUMBER:
                                        {
                                            int v = (int)lua.lua_tonumber(L, -2);
                                            list_sub.Add((int)v);
                                        }
                                        break;
                                    case lua.LUA_TSTRING:
                                        {
                                            string v = lua.IntPtr2String(lua.lua_tostring(L, -2));
                                            list_sub.Add((string)v);
                                        }
                                        break;
                                }
                                lua.lua_pop(L, 2);

                            }
                            // The whole nested table counts as one element. ToList(1, {2, 3})
                            // yields two elements: 1f and an object[] holding two ints.
                            list.Add((object)list_sub.ToArray());
                        }
                        break;
                }
            }
            GCHandle handle = GCHandle.Alloc(list);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 1;
        }
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int ToGenerateCurve(IntPtr L)
        {
            // Arg 1 must be the ArrayList userdata that ToList returns; any other object makes
            // this cast throw. The resulting AnimationCurve can then be stored under a key with
            // ToHash.
            ArrayList list = (ArrayList)LuaFFILib.getIntPtrType(L, 1);
            AnimationCurve curve = AMTween.GenerateCurve(list);
            GCHandle handle = GCHandle.Alloc(curve);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 1;
        }
        /// <summary>
        /// Builds a Hashtable from alternating key and value arguments: odd positions are string
        /// keys and the next position is the value. For example, ToHash("time", 1, "loop", true)
        /// gives {time: 1f, loop: true}. A value of an unhandled type, or a trailing key with no
        /// value after it, adds nothing. Hashtable.Add throws ArgumentException on a repeated key,
        /// so each key may appear only once.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int ToHash(IntPtr L)
        {
            Hashtable hash = new Hashtable();
            // The index steps by two per pair. The loop ends once the key position is past the top
            // of the stack.
            for(int i = 1; lua.lua_type(L, i) != lua.LUA_TNONE; i +=2)
            {
                string key = lua.IntPtr2String(lua.lua_tostring(L, i));
                int _type = lua.lua_type(L, i + 1);
                switch (_type)
                {
                    case lua.LUA_TNUMBER:
                        {
                            float value = (float)lua.lua_tonumber(L, i + 1);
                            // Only the exact, case-sensitive key wrapmode is stored as an int,
                            // truncated toward zero: 2.9 there becomes 2. Every other numeric
                            // value stays a float.
                            if(key == "wrapmode")
                            {
                                hash.Add(key, (int)value);
                            }
                            else
                            {
                                hash.Add(key, value);
                            }
                        }
                        break;
                    case lua.LUA_TSTRING:
                        {
                            string value = lua.IntPtr2String(lua.lua_tostring(L, i + 1));
                            hash.Add(key, value);
                        }   
                        break;
                    case lua.LUA_TBOOLEAN:
                        {
                            bool value = (lua.lua_toboolean(L, i + 1) == 1) ? true : false;
                            hash.Add(key, value);
                        }
                        break;
                    case lua.LUA_TUSERDATA:
                        {
                            // Top-level userdata accepted here includes AnimationCurve, ArrayList
                            // and GameObject besides the types ToList takes. This lets results of
                            // ToGenerateCurve and ToList be nested into the hash. Color, Rect and
                            // Vector2 are still accepted only inside a table value.
                            object v = LuaFFILib.getIntPtrType(L, i + 1);
                            if (v is Vector3)
                            {
                                hash.Add(key, (Vector3)v);
                            }
                            else if (v is Transform)
                            {
                                hash.Add(key, (Transform)v);
                            }
                            else if (v is Camera)
                            {
                                hash.Add(key,(Camera)v);
                            }
                            else if (v is MethodInfo)
                            {
                                hash.Add(key, (MethodInfo)v);
                            }
                            else if (v is Component)
                            {
                                hash.Add(key, (Component)v);
                            }
                            else if(v is Texture2D)
                            {
                                hash.Add(key, (Texture2D)v);
                            }else if (v is AnimationCurve)
                            {
                                hash.Add(key, (AnimationCurve)v);
                            }
                            else if (v is ArrayList)
                            {
                                hash.Add(key, (ArrayList)v);
                            }
                            else if(v is GameObject)
                            {
                                hash.Add(key, (GameObject)v);
                            }
                        }
                        break;
                    case lua.LUA_TTABLE:
                        {
                            // A table value becomes object[]. Unlike in ToList, nested numbers
                            // keep their float value, and Camera and Texture2D userdata are
                            // accepted besides Vector3, Rect, Color and Vector2.
                            List<object> list = new List<object>();
                            int indexPos = i + 1;
                            lua.lua_pushnil(L);
                            while (lua.lua_next(L, indexPos) == 1)
                            {
                                lua.lua_pushvalue(L, -2);
                                int Itype = lua.lua_type(L, -2);
                                switch (Itype)
                                {
                                    case lua.LUA_TUSERDATA:
                                        {
                                            object v = LuaFFILib.getIntPtrType(L, -2);
                                            if (v is Vector3)
                                            {
                                                Vector3 value = (Vector3)v;
                                                list.Add(new Vector3(value.x, value.y, value.z));
                                            }
                                            else if (v is Rect)
                                            {
                                                list.Add((Rect)v);
                                            }
                                            else if (v is Color)
                                            {
                                                list.Add((Color)v);
                                            }
                                            else if (v is Vector2)
                                            {
                                                list.Add((Vector2)v);
                                            }
                                            else if (v is Camera)
                                            {
                                                list.Add((Camera)v);
                                            }else if (v is Texture2D)
                                            {
                                                list.Add((Texture2D)v);
                                            }
                                        }
                                        break;
                                    case lua.LUA_TBOOLEAN:
                                        {
                                            bool v = (lua.lua_toboolean(L, -2) == 1) ? true : false;
                                            list.Add((bool)v);
                                        }
                                        break;
                                    case lua.LUA_TNUMBER:
                                        {
                                            float v = (float)lua.lua_tonumber(L, -2);
                                            list.Add((float)v);
                                        }
                                        break;
                                    case lua.LUA_TSTRING:
                                        {
                                            string v = lua.IntPtr2String(lua.lua_tostring(L, -2));
                                            list.Add((string)v);
                                        }
                                        break;
                                }
                                lua.lua_pop(L, 2);

                            }
                            hash.Add(key, (object)list.ToArray());
                        }
                        break;
                }
            }
            GCHandle handle = GCHandle.Alloc(hash);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 1;
        }
        /// <summary>
        /// 编译语言设置的本地化Text
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int GetText(IntPtr L)
        {
            // Arg 1 is the lookup key. The text LanguageManager returns for it is pushed as a Lua
            // string.
            string subText = lua.IntPtr2String(lua.lua_tostring(L, 1));
            lua.lua_pushstring(L, LanguageManager.GetText(subText));
            return 1;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int lua_Log(IntPtr L)
        {
            string subText = lua.IntPtr2String(lua.lua_tostring(L, 1));
            return 0;
        }

        /// <summary>
        /// Parses the decimal string in arg 1 as a long and pushes how many bytes it needs when
        /// written 7 bits per byte, as the branch comments show. Examples: 0 and 127 give 1, 128
        /// gives 2, 16383 gives 2 and 16384 gives 3. long.Parse throws FormatException for text
        /// that is not an integer and OverflowException beyond the long range.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int CheckLongSize(IntPtr L)
        {
            int size = 0;
		    string val = lua.IntPtr2String(lua.lua_tostring(L, 1));
            long number = long.Parse(val);
            int countSize = 0;
            // Negative values take the largest size, 10, before any of the range tests run.
            if (number < 0)
            {
                countSize = 10;
            }
            else if (number <= 0x7fL)
            { // 7 bits
                countSize = 1;
            }
            else if (number <= 0x3fffL)
            { // 14 bits
                countSize = 2;
            }
            else if (number <= 0x1fffffL)
            { // 21 bits
                countSize = 3;
            }
            else if (number <= 0xfffffffL)
            { // 28 bits
                countSize = 4;
            }
            else if (number <= 0x7ffffffffL)
            { // 35 bits
                countSize = 5;
            }
            else if (number <= 0x3ffffffffffL)
            { // 42 bits
                countSize = 6;
            }
            else if (number <= 0x1ffffffffffffL)
            { // 49 bits
                countSize = 7;
            }
            else if (number <= 0xffffffffffffffL)
            { // 56 bits
                countSize = 8;
            }
            else if (number <= long.MaxValue)
            { // 63 bits
                // Every non-negative value above the 56-bit limit falls into this branch and gets
                // 9.
                countSize = 9;
            }
            lua.lua_pushinteger(L, countSize);
            return 1;
        }

        /// <summary>
        /// Clones the object behind a luaData record (arg 1) under the name in arg 2. GameObject
        /// clones are also placed at local x = arg 3 and y = arg 4. The clone is registered in the
        /// UI pool under its parent path, and the pool entry is returned or nil.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int Instance(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            luaData data = (luaData)dataHandle.Target;


            // Type.GetType with a bare name only searches the calling assembly and mscorlib. A
            // UnityEngine type name therefore first returns null and is retried with the assembly
            // name appended.
            Type type = System.Type.GetType(data.calssName);
            if (type == null)
            {
                string calssName = data.calssName + ", UnityEngine";
                type = System.Type.GetType(calssName);
            }

            // The name is checked only after the type lookup. A non-string name logs and returns
            // no values. lua_isstring is also true for numbers, so a numeric name is accepted and
            // converted.
            if (lua.lua_isstring(L, 2) == 0)
            {
                CLogger.Log("invalid arg 1");
                return 0;
            }
            string instanceName = lua.IntPtr2String(lua.lua_tostring(L, 2));
            // luaL_checknumber raises a Lua error when x or y is absent or not a number, so both
            // are required.
            float x = (float)lua.luaL_checknumber(L, 3);
            float y = (float)lua.luaL_checknumber(L, 4);

            // data.obj must be a UnityEngine.Object. The clone takes the name from arg 2, which
            // the pool key built further down relies on.
            UnityEngine.Object instanceObject = UnityEngine.Object.Instantiate((UnityEngine.Object)data.obj);
            instanceObject.name = instanceName;

            // Only GameObject clones are placed. Instantiate without a parent leaves the copy at
            // the scene root, so the parent, layer and local scale are copied from the source. The
            // clone's own z is kept while x and y are written in parent space.
            if (type == typeof(GameObject))
            {
                GameObject go = (GameObject)instanceObject;
                GameObject target = (GameObject)data.obj;

                // Assigning transform.parent keeps the world transform, which is why localScale
                // and localPosition are written after the reparent rather than before.
                go.transform.parent = target.transform.parent;
                go.layer = target.layer;
                go.transform.localScale = target.transform.localScale;

                Vector3 pos = new Vector3(x, y, go.transform.localPosition.z);
                go.transform.localPosition = pos;
            }


            // The last underscore segment of the source's fullName is dropped to get its parent
            // path: for Root_Panel_Item the clone is registered under Root_Panel. fullName must
            // contain an underscore, or Substring(0, -1) throws.
            int lastIndex = data.fullName.LastIndexOf('_');
            string fullName = data.fullName.Substring(0, lastIndex);

			// The static UiRead slots are filled from the resource manager for this call just
			// before the two register calls and set back to null right after them. They are
			// therefore only populated while registration runs.
			LuaState theState=ResourceManager.GetInstance().FromIntptrGetLuaState(L);
			UiRead.currLoadUIGroup=ResourceManager.GetInstance().FromIntptrGetGroup(L);
			UiRead.currLoadGameLua=theState;

            UiRead.RegisterObject((GameObject)instanceObject, fullName);
            UiRead.RegisterResourceItem((GameObject)instanceObject);
			UiRead.currLoadGameLua =null;//Return to null
			UiRead.currLoadUIGroup =null;

            // The pool key is the parent path, an underscore and the clone's name, for example
            // Root_Panel_Item2. Dictionary indexing throws KeyNotFoundException for an absent key,
            // and a stored null entry reaches Lua as nil.
            string key = fullName + "_" + instanceObject.name;
            luaData returnData = UiRead.ObjectPool[key];
            if (returnData != null)
            {
                GCHandle handle = GCHandle.Alloc(returnData);
                IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
                lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
                lua.luaL_getmetatable(L, "View");
                lua.lua_setmetatable(L, -2);
            }
            else
            {
                lua.lua_pushnil(L);
            }
            return 1;
        }


        /// <summary>
        /// 字符串拆分
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SplitString(IntPtr L)
        {
            // Both arguments must be strings or numbers; otherwise the call logs and returns no
            // value.
            if (lua.lua_isstring(L, 1) == 0 || lua.lua_isstring(L, 2) == 0)
            {
                CLogger.Log("invalid arg SplitString");
                return 0;
            }
            string srcStr = lua.IntPtr2String(lua.luaL_checkstring(L, 1));
            string splitStr = lua.IntPtr2String(lua.luaL_checkstring(L, 2));

            // The result table is pushed before the empty check, so an empty or null source
            // returns an empty table rather than nothing.
            lua.lua_newtable(L);

            if (string.IsNullOrEmpty(srcStr))
                return 1;

            // Each character of the separator string is its own delimiter, and empty pieces are
            // kept. For example, "a,b;;c" split by ",;" gives {"a", "b", "", "c"}.
            string[] ss = srcStr.Split(splitStr.ToCharArray());
            for (int i = 0; i < ss.Length; ++i)
            {
                // Keys start at 1 so the result is a Lua sequence. lua_settable at -3 targets the
                // table that sits below the pushed key and value.
                lua.lua_pushinteger(L, i + 1);
                lua.lua_pushstring(L, ss[i]);
                lua.lua_settable(L, -3);
            }
            return 1;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int GOSetActive(IntPtr L)
        {
            // Arg 1 is a luaData record. Only when it wraps a GameObject is the truthiness of arg
            // 2 forwarded to DataCentre.DeactivateChildren; nil and false give false, anything
            // else gives true. Component records are ignored.
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            luaData data = (luaData)dataHandle.Target;
            if (data.obj is GameObject)
            {
                GameObject go = (GameObject)data.obj;

                bool value = (lua.lua_toboolean(L, 2) != 0) ? true : false;
                Lua.DataCentre.DeactivateChildren(go, value);
            }
            return 0;
        }
        /// <summary>
        /// 清除该结构下的所有物体
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int DeleteAllSubGameObject(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            luaData data = (luaData)dataHandle.Target;
            // Arg 2 is read as the immediately flag for DataCentre.DestroyChildren; the
            // UIScrollView path below does not use it.
            bool immediately = (lua.lua_toboolean(L, 2) != 0) ? true : false;
            GameObject go = (GameObject)data.obj;
            if (go != null)
            {
                // for UIScrollView, call ReleaseAllObject() instead
                UIScrollView sv = go.GetComponent<UIScrollView>();
                if (sv != null)
                    sv.ReleaseAllObject();
                else
                {
                    GameObject target = (GameObject)data.obj;
                    Lua.DataCentre.DestroyChildren(target, immediately);
                }
            }
            return 0;
        }
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int DeleteGameObject(IntPtr L)
        {
            // Acts only on records that wrap a GameObject. When arg 2 is absent, nil, empty or
            // equal to the object's own name, the object itself goes to DataCentre.ChildDestroy.
            // Any other name is passed to DataCentre.removeChildName together with the object.
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            luaData data = (luaData)dataHandle.Target;
            if (data.obj is GameObject)
            {
                GameObject go = (GameObject)data.obj;
                string name = String.Empty;
                if (!lua.lua_isnoneornil(L, 2))
                {
                    name = lua.IntPtr2String(lua.lua_tostring(L, 2));
                }
                if (string.IsNullOrEmpty(name) || go.name == name)
                {
                    Lua.DataCentre.ChildDestroy(go);
                }
                else
                {
                    Lua.DataCentre.removeChildName(go, name);
                }

            }
            return 0;
        }
        /// <summary>
        /// Depth-first search under obj for a child named name, building each child's pool key as
        /// parent key, underscore, child name. For Find(root, "Btn", "UI") with a child Panel
        /// holding Btn, it tests UI_Panel, descends, and returns the pool entry for UI_Panel_Btn. A
        /// matching child without a pool entry is neither returned nor searched below, and the
        /// search moves on to its siblings. A null object, an empty name or no hit gives null.
        /// </summary>
        public static luaData Find(GameObject obj, string name, string fullName)
        {
            if (obj == null || string.IsNullOrEmpty(name))
            {
                return null;
            }
            int count = obj.transform.childCount;
            for(int i = 0; i < count; ++i)
            {
                GameObject go = obj.transform.GetChild(i).gameObject;
                string fullname = fullName + "_" + go.name;
                if (go.name == name)
                {
                    if (UiRead.ObjectPool.ContainsKey(fullname))
                    {
                        return (luaData)UiRead.ObjectPool[fullname];
                    }
                }
                else
                {
                    luaData data = Find(go, name, fullname);
                    if (data != null)
                    {
                        return data;
                    }
                }
            }
            return null;
        }

        /**
         *     发送http请求get
         */
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SendHttpByGet(IntPtr L)
        {
            // Both arguments are read as strings. The request, and whatever it later does with the
            // reply, is left to HttpClient, which also receives the same IntPtr this callback was
            // called with.
            string url = lua.IntPtr2String(lua.lua_tostring(L, 1));
            string param = lua.IntPtr2String(lua.lua_tostring(L, 2));
            HttpClient.GetInstance().SendHttpByGet(url, param, L);
            return 0;
        }
        /**
         *     发送http请求post
         */
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SendHttpByPost(IntPtr L)
        {
            // Arg 2 is a numeric command converted to uint and arg 3 is the body. lua_tolstring
            // reports the exact byte length and Marshal.Copy copies that many bytes, so zero bytes
            // inside the body are kept.
            string url = lua.IntPtr2String(lua.lua_tostring(L, 1));
            uint cmd = (uint)lua.lua_tonumber(L, 2);
            int aLen = 0;
            IntPtr aString = lua.lua_tolstring(L, 3, out aLen);
            Byte[] data = new Byte[aLen];
            CLogger.Log("Send pData length ---> " + aLen);
            Marshal.Copy(aString, data, 0, aLen);
            HttpClient.GetInstance().SendHttpByPost(cmd, url, data, L);
            return 0;
        }


        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int getDeviceID(IntPtr L)
        {
            // Pushes Unity's SystemInfo.deviceUniqueIdentifier unchanged as a Lua string.
            string deviceID = UnityEngine.SystemInfo.deviceUniqueIdentifier;
            lua.lua_pushstring(L,deviceID);
            return 1;
        }

        /// <summary>
        /// Looks up a pool entry for a component type name. It first returns fullName_name when obj
        /// itself has such a component. Then for each child it tries fullName_child_name, returned
        /// on the pool key alone without checking the child for the component, and otherwise
        /// recurses with fullName_child as the base. For FindComponent(root, "UILabel", "UI") with
        /// child Title, it tries UI_UILabel (only if root has one), then UI_Title_UILabel.
        /// </summary>
        public static luaData FindComponent(GameObject obj, string name, string fullName)
        {
            if (obj == null || string.IsNullOrEmpty(name))
            {
                return null;
            }
            string fullname = fullName + "_" + name;
            Component com = obj.GetComponent(name);
            if (com != null)
            {
                if (UiRead.ObjectPool.ContainsKey(fullname))
                {
                    return (luaData)UiRead.ObjectPool[fullname];
                }
            }
            int count = obj.transform.childCount;
            for (int i = 0; i < count; ++i)
            {
                GameObject go = obj.transform.GetChild(i).gameObject;
                fullname = fullName + "_" + go.name + "_" + name;
                if (UiRead.ObjectPool.ContainsKey(fullname))
                {
                    return (luaData)UiRead.ObjectPool[fullname];
                }
                luaData data = FindComponent(go, name, fullName + "_" + go.name);
                if (data != null)
                {
                    return data;
                }
            }
            return null;
        }
        /// <summary>
        /// 查找对象luaData
        /// </summary>
        /// <param name="L"></param>
        /// <param name="obj"></param>
        /// <param name="findType">fingType==0查找本身节点，==1查找组件节点</param>
        /// <returns></returns>
        public static int FindObject(IntPtr L , luaData obj , int findType)
        {
            // The search root comes from the record: a GameObject directly, or the owner of a
            // Component. For a Component, the last fullName segment is cut so it names the
            // GameObject path, e.g. UI_Title_UILabel becomes UI_Title.
            GameObject go = null;
            luaData data = null;
            string fullname = obj.fullName;
            if (obj.obj is GameObject)
            {
                go = obj.obj as GameObject;


            }else  if (obj.obj is Component)
            {
                Component component = obj.obj as Component;
                if (component != null)
                {
                    go = component.gameObject;

                    int index = fullname.LastIndexOf('_');
                    fullname = fullname.Substring(0, index);
                }
            }

            // findType 0 reads a child name from arg 2 and asks DataCentre.GetChildByName for it.
            // The new record keeps the searched object's fullName rather than appending the
            // child's name. Its calssName is the full type name UnityEngine.GameObject.
            if (findType == 0)//查找GameObject时
            {
                string name = lua.IntPtr2String(lua.lua_tostring(L, 2));

                GameObject tem = DataCentre.GetChildByName(go, name, true);
                data = new luaData();
                data.obj = tem;

                data.fullName = fullname;
                data.calssName = typeof(GameObject).ToString();
            }
            else if (findType == 1)//查找组件节点时
            {
                // findType 1 reads a component type name. GetComponent returns null when the
                // object has no such component, and the record is still returned to Lua with a
                // null obj. Callers must therefore test the wrapped obj, not just the result.
                string name = lua.IntPtr2String(lua.lua_tostring(L, 2));

                data = new luaData();
                data.obj = go.GetComponent(name);
                data.fullName = fullname;
                data.calssName = name;
            }

            // Both handled findType values create a record, so only another findType reaches the
            // nil branch.
            if (data == null)
                lua.lua_pushnil(L);
            else
            {
                GCHandle handle = GCHandle.Alloc(data);
                IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
                lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
                lua.luaL_getmetatable(L, "View");
                lua.lua_setmetatable(L, -2);
                return 1;

            }
            return 0;
        }

        /// <summary>
        /// 寻找组件
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int FindGameComponent(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            luaData data = (luaData)dataHandle.Target;

            // Components are searched for only on a GameObject record; a Component record returns
            // no values.
            if (data.obj is GameObject)
            {
                return FindObject(L, data, 1);
            }
            return 0;
        }



        /// <summary>
        /// 获取父节点并返回数据
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int GetParent(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            luaData data = (luaData)dataHandle.Target;
            GameObject go = null;
            GameObject tem = null;
            // The root of a hierarchy yields nil. Otherwise the parent record's fullName is just
            // the parent's own name, not the underscore-joined path the pool uses, and its
            // calssName is UnityEngine.GameObject.
            if (data.obj is GameObject)
            {
                go = (GameObject)data.obj;
                if (go.transform.parent == null)
                {
                    lua.lua_pushnil(L);
                    return 1;
                }
                else
                {
                    tem = go.transform.parent.gameObject;
                    luaData childrenObj = new luaData();
                    childrenObj.obj = tem;
                    childrenObj.fullName = tem.name;
                    childrenObj.calssName = typeof(GameObject).ToString();
                    GCHandle handle = GCHandle.Alloc(childrenObj);
                    IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
                    lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
                    lua.luaL_getmetatable(L, "View");
                    lua.lua_setmetatable(L, -2);
                    return 1;
                }

            }
            return 1;
        }

        /// <summary>
        /// Reparents the GameObject in the arg 2 record under the one in the arg 1 record, when
        /// both wrap GameObjects. With arg 4 present, the old layer is pushed as the single result.
        /// Then arg 4 becomes the layer of the object and, through SetLayerChildren, of its
        /// children, and local scale is reset to one. Without arg 4 nothing is returned.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int AddGameObjectLayer(IntPtr L)
        {
            GameObject source = null;
            GameObject goobj = null;

            IntPtr sourceuserData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref sourceuserData);
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 2, ref userData);
            int type = (int)lua.lua_tonumber(L, 3);
            GCHandle sourced = GCHandle.FromIntPtr(sourceuserData);
            luaData sourceData = (luaData)sourced.Target;
            if (sourceData.obj is GameObject)
            {
                source = (GameObject)sourceData.obj;
            }
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            luaData data = (luaData)dataHandle.Target;
            if (data.obj is GameObject)
            {
                goobj = (GameObject)data.obj;
            }

            if (source != null && goobj !=null)
            {
                // Assigning transform.parent keeps world position, rotation and scale, so local
                // values change to compensate. The later localScale reset puts scale back to one
                // in the new parent's space.
                goobj.transform.parent = source.transform;
            }
            if (!lua.lua_isnone(L, 4))
            {
                int depth = (int)lua.lua_tonumber(L, 4);
                // The previous layer is pushed before it is overwritten, so Lua receives the old
                // value and can restore it later.
                lua.lua_pushnumber(L, goobj.layer);
                goobj.layer = depth;
                Lua.DataCentre.SetLayerChildren(goobj, depth);
                goobj.transform.localScale = Vector3.one;

                return 1;
            }

            return 0;
        }
        /// <summary>
        /// Arg 3 chooses how arg 1 is read: 0 means a luaData record, any other value a bare
        /// GameObject handle. When args 4 to 6 are all present, three results are pushed first: old
        /// world x, old world y and old layer. Then the new local x, y (z 0) and layer are applied.
        /// Only then is the object reparented; since reparenting keeps the world position, those x
        /// and y were applied in the previous parent's space. Returns 3 or 0.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int AddGameObjectXYLayer(IntPtr L)
        {
            GameObject source = null;
            GameObject goobj = null;

            IntPtr sourceuserData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref sourceuserData);
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 2, ref userData);
            int sourceType = (int)lua.lua_tonumber(L, 3);
            GCHandle sourced = GCHandle.FromIntPtr(sourceuserData);
            if (sourceType == 0)
            {
                luaData sourceData = (luaData)sourced.Target;
                if (sourceData.obj is GameObject)
                {
                    source = (GameObject)sourceData.obj;
                }
            }
            else
            {
                source = (GameObject)sourced.Target;
            }
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            luaData data = (luaData)dataHandle.Target;
            if (data.obj is GameObject)
            {
                goobj = (GameObject)data.obj;
            }
            int v = 0;

            if (!lua.lua_isnone(L, 4) && !lua.lua_isnone(L, 5) && !lua.lua_isnone(L, 6))
            {
                float x = (float)lua.lua_tonumber(L, 4);
                float y = (float)lua.lua_tonumber(L, 5);
                int depth = (int)lua.lua_tonumber(L, 6);
                // The old values come from world position, while the new ones are written to
                // localPosition.
                lua.lua_pushnumber(L, goobj.transform.position.x);
                lua.lua_pushnumber(L, goobj.transform.position.y);
                lua.lua_pushnumber(L, goobj.layer);
                v = 3;
                goobj.transform.localPosition = new Vector3(x, y, 0f);
               
                goobj.layer = depth;
                Lua.DataCentre.SetLayerChildren(goobj, depth);
            }
            if (source != null && goobj != null)
            {
                goobj.transform.parent = source.transform;
            }
            // Arg 7, if present, sets a uniform local scale after the reparent, so it is measured
            // in the new parent's space.
            if (!lua.lua_isnone(L, 7))
            {
                float scale = (float)lua.lua_tonumber(L, 7);
                goobj.transform.localScale = new Vector3(scale, scale, scale);
            }

            return v;
        }
        /// <summary>
        /// Same source handling as AddGameObjectXYLayer: arg 3 equal to 0 means a luaData source,
        /// otherwise a bare GameObject. It only reparents, keeping world position, and returns
        /// nothing.
        /// </summary>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int AddGameObject(IntPtr L)
        {
            GameObject source = null;
            GameObject goobj = null;

            IntPtr sourceuserData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref sourceuserData);
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 2, ref userData);
            int sourceType = (int)lua.lua_tonumber(L, 3);
            GCHandle sourced = GCHandle.FromIntPtr(sourceuserData);
            if (sourceType == 0)
            {
                luaData sourceData = (luaData)sourced.Target;
                if (sourceData.obj is GameObject)
                {
                    source = (GameObject)sourceData.obj;
                }
            }
            else
            {
                source = (GameObject)sourced.Target;
            }
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            luaData data = (luaData)dataHandle.Target;
            if (data.obj is GameObject)
            {
                goobj = (GameObject)data.obj;
            }
            if (source != null && goobj != null)
            {
                goobj.transform.parent = source.transform;
            }

            return 0;
        }

        /// <summary>
        /// 查询节点
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int FindGameObject(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            luaData data = (luaData)dataHandle.Target;

            if (data.obj is GameObject || data.obj is Component)
            {
                return FindObject(L, data, 0);
            }
            return 0;
        }

        /// <summary>
        /// 根据名字寻找luaData
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int FindObject(IntPtr L)
        {
            // Arg 1 must be an exact pool key such as UI_Panel_Btn. The call always returns one
            // value: the pooled record or nil.
            string findName = lua.IntPtr2String(lua.lua_tostring(L, 1));

            Dictionary<string, luaData> list = UiRead.ObjectPool;
            if (list.ContainsKey(findName))
            {
                luaData returnData = list[findName];
                GCHandle handle = GCHandle.Alloc(returnData);
                IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
                lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
                lua.luaL_getmetatable(L, "View");
                lua.lua_setmetatable(L, -2);
            }
            else
            {
                lua.lua_pushnil(L);
            }
            return 1;
        }
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int DeleteObject(IntPtr L)
        {
            // The pooled object is destroyed through DataCentre.ChildDestroy and then its key is
            // removed, so a later FindObject for that key returns nil. An unknown key is ignored.
            string deleteName = lua.IntPtr2String(lua.lua_tostring(L, 1));
            Dictionary<string, luaData> list = UiRead.ObjectPool;
            if (list.ContainsKey(deleteName))
            {
                object data = list[deleteName].obj;
                Lua.DataCentre.ChildDestroy((UnityEngine.Object)data);
                list.Remove(deleteName);
            }
            return 0;
        }

        // 设置目标
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SetGameObjectChildValue(IntPtr L)
        {

            // Points the UIPlayTween on arg 1's GameObject at arg 2's object. The as-cast yields
            // null when arg 2 wraps a Component, so tweenTarget is then set to null.
            IntPtr userData = IntPtr.Zero;
            IntPtr targetuserData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            lua.lua_topointer_ptr(L, 2, ref targetuserData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            GCHandle targetHandle = GCHandle.FromIntPtr(targetuserData);
            luaData data = (luaData)dataHandle.Target;
            luaData target = (luaData)targetHandle.Target;
            (data.obj as GameObject).GetComponent<UIPlayTween>().tweenTarget = target.obj as GameObject;
            return 0;
        }

        // 设置目标
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SetGameObjectChildsValue(IntPtr L)
        {

            IntPtr userData1111 = IntPtr.Zero;
            IntPtr targetuserData1111 = IntPtr.Zero;
            IntPtr targetuserData1112 = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData1111);
            lua.lua_topointer_ptr(L, 2, ref targetuserData1111);
            lua.lua_topointer_ptr(L, 3, ref targetuserData1112);

            GCHandle dataHandle = GCHandle.FromIntPtr(userData1111);
            GCHandle targetHandle = GCHandle.FromIntPtr(targetuserData1111);
            GCHandle targetHandle2 = GCHandle.FromIntPtr(targetuserData1112);

            luaData data = (luaData)dataHandle.Target;
            luaData target = (luaData)targetHandle.Target;
            luaData target2 = (luaData)targetHandle2.Target;

            // Every UIPlayTween on the object is visited. Those in tweenGroup 10 get arg 2's
            // object and those in group 11 get arg 3's; other groups are left as they are.
            UIPlayTween[] sss = (data.obj as GameObject).GetComponents<UIPlayTween>();
            for (int i = 0; i < sss.Length; i++)
            {
                if (sss[i].tweenGroup == 10)
                {
                    sss[i].tweenTarget = target.obj as GameObject;
                }
                else if (sss[i].tweenGroup == 11)
                {
                    sss[i].tweenTarget = target2.obj as GameObject;
                }
            }

            return 0;
        }
        //设置主角基础技能按钮的UIPlayTween参数
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SetPlayTweenValue_MainRoleBtn(IntPtr L)
        {
            IntPtr userData1111 = IntPtr.Zero;
            IntPtr targetuserData1111 = IntPtr.Zero;
            IntPtr targetuserData1112 = IntPtr.Zero;
            IntPtr targetuserData1113 = IntPtr.Zero;

            lua.lua_topointer_ptr(L, 1, ref userData1111);
            lua.lua_topointer_ptr(L, 2, ref targetuserData1111);
            lua.lua_topointer_ptr(L, 3, ref targetuserData1112);
            lua.lua_topointer_ptr(L, 4, ref targetuserData1113);

            GCHandle dataHandle = GCHandle.FromIntPtr(userData1111);
            GCHandle targetHandle = GCHandle.FromIntPtr(targetuserData1111);
            GCHandle targetHandle2 = GCHandle.FromIntPtr(targetuserData1112);
            GCHandle targetHandle3 = GCHandle.FromIntPtr(targetuserData1113);

            luaData data = (luaData)dataHandle.Target;
            luaData target = (luaData)targetHandle.Target;
            luaData target2 = (luaData)targetHandle2.Target;
            luaData targetHandle3Ld = (luaData)targetHandle3.Target;

            // Same pattern with three targets: tweenGroup 5 takes arg 2's object, 6 takes arg 3's
            // and 0 takes arg 4's. Other groups are untouched.
            UIPlayTween[] sss = (data.obj as GameObject).GetComponents<UIPlayTween>();
            for (int i = 0; i < sss.Length; i++)
            {
                if (sss[i].tweenGroup == 5)
                {
                    sss[i].tweenTarget = target.obj as GameObject;
                }
                else if (sss[i].tweenGroup == 6)
                {
                    sss[i].tweenTarget = target2.obj as GameObject;
                }
                else if (sss[i].tweenGroup == 0)
                {
                    sss[i].tweenTarget = targetHandle3Ld.obj as GameObject;
                }
            }

            return 0;
        }
        // 设置3D旋转组件参数
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SetGameObject3DRotate(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            luaData data = (luaData)dataHandle.Target;

            // Arg 2 is converted to uint and must be a key of DDPlayer's m_HoldsCharacterListAll,
            // since it is indexed directly. That character's transform becomes the target of the
            // SpinWithMouse on arg 1's GameObject.
            uint value = (uint)lua.lua_tonumber(L, 2);
            GameObject  target = MonoSingleton<DDPlayer>.instance.m_HoldsCharacterListAll[value].gameObject;
            (data.obj as GameObject).GetComponent<SpinWithMouse>().target = target.transform;

            return 0;
        }
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SetCurrentPlayerCharacterPassiveSkill(IntPtr L)
        {
            uint characterID = (uint)lua.lua_tonumber(L, 1);
            int skillID = (int)lua.lua_tonumber(L, 2);
            // Sets PassiveSkill1 of the held character with id arg 1 to arg 2. An id not in the
            // collection is ignored.
            if (MonoSingleton<DDPlayer>.instance.m_HoldsCharacterListAll.ContainsKey(characterID))
            {
                DDPlayerCharacter playerCharacter = MonoSingleton<DDPlayer>.instance.m_HoldsCharacterListAll[characterID];
                playerCharacter.PassiveSkill1 = skillID;
            }


            return 0;
        }
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SetCurrentPlayerCharacterPassiveSkillRemove(IntPtr L)
        {
            uint characterID = (uint)lua.lua_tonumber(L, 1);
            // Resets PassiveSkill1 to 0. Unlike the setter above, the id is indexed directly, so
            // it must be present.
            DDPlayerCharacter playerCharacter = MonoSingleton<DDPlayer>.instance.m_HoldsCharacterListAll[characterID];
            playerCharacter.PassiveSkill1 = 0;
            return 0;
        }
        /// <summary>
        //   为UI添加动画
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int AddAnimitorControllerToUI(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            // Arg 2 is a Resources path. The loaded asset is instantiated and assigned to the
            // Animator on arg 1's GameObject. The as-cast yields null when the asset is not a
            // RuntimeAnimatorController.
            string animationName = lua.IntPtr2String(lua.lua_tostring(L, 2));
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            luaData data = (luaData)dataHandle.Target;
            Animator animator = (data.obj as GameObject).GetComponent<Animator>();
            var effectAnimation =UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(animationName)) as RuntimeAnimatorController;
            animator.runtimeAnimatorController = effectAnimation;
            return 0;
        }

        /// <summary>
        /// 为UI添加特效
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int AddEffectToUI(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            // Instantiates the Resources prefab UIEffect/ plus arg 2, names it after arg 2, and
            // places it under arg 1's GameObject. It is made active only when arg 3 is truthy,
            // then stored in GameManager's uiEffectDic under the same name.
            string efffectName = lua.IntPtr2String(lua.lua_tostring(L, 2));
            bool distable = (lua.lua_toboolean(L, 3) > 0) ? true : false;
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            luaData data = (luaData)dataHandle.Target;
            GameObject effect =UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("UIEffect/" + efffectName)) as GameObject;
            GameObject uiObj = data.obj as GameObject;
            effect.name = efffectName;
            // Local position and scale are written after the parent assignment, because assigning
            // transform.parent keeps the world transform.
            effect.transform.parent = uiObj.transform;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localScale = Vector3.one;
            effect.SetActive(distable);

            GameManager.getInstance().uiEffectDic.Add(efffectName, effect);
            return 0;
        }
        ///<summary>
        /// 为UI添加特效
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int AddEffectToUI02(IntPtr L)
        {
            string efffectName = lua.IntPtr2String(lua.lua_tostring(L, 1));

            // The caller is set up with the name, the ATTACH_ type and no parent transform, then
            // stored in uiEffectDictionary under that name. It is played later through
            // PlayUIEffect.
            DDEffectCaller effCaller = new DDEffectCaller();
            effCaller.InitEffectCaller(efffectName, EFFECTCALLTYPE_.ATTACH_, (Transform)null);
            GameManager.getInstance().uiEffectDictionary.Add(efffectName, effCaller);
            return 0;
        }
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int PlayUIEffect(IntPtr L)
        {
            string efffectName = lua.IntPtr2String(lua.lua_tostring(L, 1));

            // A name never registered by AddEffectToUI02 is ignored silently.
            if (GameManager.getInstance().uiEffectDictionary.ContainsKey(efffectName))
            {
                DDEffectCaller eff = GameManager.getInstance().uiEffectDictionary[efffectName];
                eff.Play();
            }

            return 0;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SetInt(IntPtr L)
        {
            string key = lua.IntPtr2String(lua.lua_tostring(L, 1));
            // luaL_checknumber raises a Lua error on a non-number. The cast truncates toward zero,
            // so 3.9 is stored as 3.
            int val = (int)lua.luaL_checknumber (L,2);
            PlayerPrefs.SetInt(key, val);
            return 0;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int GetInt(IntPtr L)
        {
            string key = lua.IntPtr2String(lua.lua_tostring(L, 1));
            // PlayerPrefs.GetInt returns 0 for an absent key, so a stored 0 and an absent key look
            // alike; HasKey tells them apart.
            int defaultValue = PlayerPrefs.GetInt(key);
            lua.lua_pushnumber(L, defaultValue);
            return 1;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SetFloat(IntPtr L)
        {
            string key = lua.IntPtr2String(lua.lua_tostring(L, 1));
            // Stored in single precision, so a Lua 0.1 is read back by GetFloat as about
            // 0.10000000149.
            float val = (float)lua.luaL_checknumber(L, 2);
            PlayerPrefs.SetFloat(key, val);
            return 0;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int GetFloat(IntPtr L)
        {
            string key = lua.IntPtr2String(lua.lua_tostring(L, 1));
            // An absent key reads as 0, the same as a stored 0.
            float defaultValue = PlayerPrefs.GetFloat(key);
            lua.lua_pushnumber(L, defaultValue);
            return 1;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SetString(IntPtr L)
        {
            string key = lua.IntPtr2String(lua.lua_tostring(L, 1));
            string val = lua.IntPtr2String(lua.lua_tostring(L, 2));
            PlayerPrefs.SetString(key, val);
            return 0;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int GetString(IntPtr L)
        {
            string key = lua.IntPtr2String(lua.lua_tostring(L, 1));
            string defaultValue = PlayerPrefs.GetString (key);
            lua.lua_pushstring (L, defaultValue);
            return 1;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int HasKey(IntPtr L)
        {
            string key = lua.IntPtr2String(lua.lua_tostring(L, 1));
            lua.lua_pushboolean (L, (PlayerPrefs.HasKey(key) ? 1 : 0));
            return 1;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int DeleteKey(IntPtr L)
        {
            string key = lua.IntPtr2String(lua.lua_tostring(L, 1));
            PlayerPrefs.DeleteKey (key);
            return 0;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int DeleteAll (IntPtr L)
        {
            string key = lua.IntPtr2String(lua.lua_tostring(L, 1));
            // Removes every stored PlayerPrefs key and value for the game, not only one.
            PlayerPrefs.DeleteAll ();
            return 0;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int Save (IntPtr L)
        {
            string key = lua.IntPtr2String(lua.lua_tostring(L, 1));
            // Forces pending PlayerPrefs changes to be written to storage now.
            PlayerPrefs.Save ();
            return 0;
        }
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int LoadLocalData(IntPtr L)
        {
            // Always returns two values. The first is a boolean telling whether
            // DataCentre.GetFilePath resolved a path. The second is either the file's bytes,
            // pushed with the name ReadByteArray, or nil.
            string fileName = lua.IntPtr2String(lua.lua_tostring(L, 1));
            // A slash is prefixed before the lookup, so the file name is given without a leading
            // slash.
            string filePath = DataCentre.GetFilePath("/" + fileName);
            bool isLoad = !string.IsNullOrEmpty(filePath);
            
            lua.lua_pushboolean(L,isLoad ? 1 : 0);
            if(isLoad)
            {
                //读取本地数据
                Debug.Log(File.ReadAllText(filePath, Encoding.UTF8));
                // The whole file is read once as UTF-8 text for the log line and then again as
                // bytes for the result.
                ByteArray data = new ByteArray(File.ReadAllBytes(filePath));
                
                LuaState.pushArg_obj(data, "ReadByteArray",L);
            }
            else
            {
                lua.lua_pushnil(L);
            }

            
            return 2;
        }


        //开始新手的游戏逻辑
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int ResumeGameByNewTask(IntPtr L)
        {
            // Only clears TimeController's isStop flag; nothing else is resumed here.
            TimeController.GetController().isStop = false;
            return 0;
        }

        //清除战斗
        public static int Clear_BattlePlay(IntPtr L)
        {
            // GameObject.Destroy is deferred to the end of the current frame, so the object still
            // exists until then.
            GameObject sceneBattleObj = GameObject.Find("MainBattleObject");
            GameObject.Destroy(sceneBattleObj);
            return 0;
        }

        //获取新手BOSS头像位置
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int GetGameBossHeadTask(IntPtr L)
        {
            GameObject newTaskUI_BossHead = MonoSingleton<NewDDGameManager>.instance.NewTaskUI_BossHead;

            return 1;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SaveLocalData(IntPtr L)
        {
            // Arg 2 must be the WriteByteArray userdata from WriteByteArray_Constructor. When
            // GameInit.IsDetected is set, the call returns before anything is written.
            string fileName = lua.IntPtr2String(lua.lua_tostring(L, 1));
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 2, ref userData);
            if (GameInit.IsDetected)
                return 0;

            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            WriteByteArray writeByteArray = (WriteByteArray)dataHandle.Target;
            // Only the first Length bytes of Buffer are copied and written.
            byte[] tempBytes = new byte[writeByteArray.Length];
            Array.Copy(writeByteArray.Buffer, 0, tempBytes, 0, writeByteArray.Length);

            string filePath = DataCentre.GetUpdatePath("/" + fileName);
            // An existing file is removed first. File.Delete does not throw when the file is
            // absent, and WriteAllBytes then creates the file.
            if(!string.IsNullOrEmpty(filePath))
                File.Delete(filePath);

            CLogger.Log("本地数据路径==>" + filePath);
            //写入数据
            File.WriteAllBytes(filePath, tempBytes);

            return 0;
        }

        #region Event System
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int AddEvent(IntPtr L)
        {
            // Registers key under the numeric command with EventFetch, passing along the same
            // IntPtr this callback received. Arg 3 is an optional integer level that is 0 when
            // absent or nil.
            uint cmd = (uint)lua.luaL_checknumber(L, 1);
            string key = lua.IntPtr2String(lua.lua_tostring(L, 2));
            int level = 0;
            if(lua.lua_isnoneornil(L, 3))
            {
                level = 0;
            }
            else
            {
                level = (int)lua.luaL_checknumber(L, 3);
            }
            EventFetch.GetInstance().AddEvent(cmd, key, L,level);
            return 0;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int DeleteEvent(IntPtr L)
        {
            uint cmd = (uint)lua.luaL_checknumber(L, 1);
            string key = lua.IntPtr2String(lua.lua_tostring(L, 2));
            EventFetch.GetInstance().DeleteEvent(cmd, key);
            return 0;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SendEvent(IntPtr L)
        {
            // Arg 2 is either nil, which sends the command with a null ByteArray, or ByteArray
            // userdata. Any other object logs an error and sends nothing. In both sending cases
            // the third argument passed on is false.
            uint cmd = (uint)lua.luaL_checknumber(L, 1);
            string key = lua.IntPtr2String(lua.lua_tostring(L,2));
            if (lua.lua_isnoneornil(L, 2))
            {
                ByteArray pByteArray = null;
                EventFetch.GetInstance().SendEvent(cmd, pByteArray, false);
            }
            else
            {
                IntPtr userData = IntPtr.Zero;
                lua.lua_topointer_ptr(L, 2, ref userData);
                GCHandle dataHandle = GCHandle.FromIntPtr(userData);
                object data = (object)dataHandle.Target;
                if (data is ByteArray)
                {
                    ByteArray pByteArray = (ByteArray)data;
                    EventFetch.GetInstance().SendEvent(cmd, pByteArray, false);
                }
                else
                {
                    CLogger.LogError("SendEvent parameter error ");
                }
            }

            return 0;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SendNetEvent(IntPtr L)
        {
            // Arg 2 is taken as raw bytes with their exact length, so embedded zero bytes are
            // kept, and sent with the flag true. Compare SendEvent, which passes a ByteArray and
            // false.
            uint cmd = (uint)lua.luaL_checknumber(L, 1);
            int aLen = 0;
            IntPtr aString = lua.lua_tolstring(L, 2, out aLen);
            byte[] data = new byte[aLen];
            Marshal.Copy(aString, data, 0, aLen);
            EventFetch.GetInstance().SendNetEvent(cmd, data, true);
            return 0;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int TcpConnect(IntPtr L)
        {
            // Host and port both arrive as strings, and int.Parse throws FormatException when the
            // port is not digits. luaL_checknumber makes arg 3 a required number.
            string server = lua.IntPtr2String(lua.lua_tostring(L, 1));
            string port = lua.IntPtr2String(lua.lua_tostring(L, 2));
            int bBDHash = (int)lua.luaL_checknumber(L, 3);
            UI.TcpLcClient.GetInstance().login(server, int.Parse(port));
            return 0;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SendMessage(IntPtr L)
        {
            uint cmd = (uint)lua.lua_tonumber(L, 1);
            int aLen = 0;
            IntPtr aString = lua.lua_tolstring(L, 2, out aLen);
            Byte[] data = new Byte[aLen];
            CLogger.Log("Send pData length ---> " + aLen);
            // The length comes from lua_tolstring, so a payload with zero bytes is copied whole
            // before it is handed to the TcpLcClient send queue.
            Marshal.Copy(aString, data, 0, aLen);
            UI.TcpLcClient.GetInstance().writeSendMsgQueue(cmd, data);
            return 0;
        }
        #endregion

        #region

        /// <summary>
        /// Lua构造函数，用来对象ByteArray
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int ReadByteArray_Constructor(IntPtr L)
        {
            // Arg 1 must be ByteArray userdata. It is wrapped in a new ReadByteArray with its own
            // handle and the ReadByteArray metatable, and any other object yields no result. The
            // reader gets a separate handle from the ByteArray it wraps.
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            if (data is ByteArray)
            {
                ByteArray byteArray = (ByteArray)data;
                ReadByteArray readByteArray = new ReadByteArray(byteArray);
                GCHandle handle = GCHandle.Alloc(readByteArray);
                IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
                lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
                lua.luaL_getmetatable(L, "ReadByteArray");
                lua.lua_setmetatable(L, -2);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 释放
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int ReadByteArray_Release(IntPtr L)
        {
            // Frees the handle whose pointer is stored in arg 1's userdata. After this, any
            // FromIntPtr on that pointer is invalid, including a second Release, so this must be
            // the last call made with that userdata.
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle gch = GCHandle.FromIntPtr(userData);
            gch.Target = null;
            gch.Free();
            return 0;
        }
        /// <summary>
        /// 读取位置
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int Position(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            // Acts only on a ByteArray, not on the ReadByteArray wrapper, so passing a reader here
            // does nothing.
            if (data is ByteArray)
            {
                ByteArray byteArray = (ByteArray)data;
                byteArray.Position = (int)lua.luaL_checknumber(L, 2);
            }
            return 0;
        }
        /// <summary>
        /// 获取长度
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int Length(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            // Also only for a ByteArray; a reader or writer gets no value back, which Lua sees as
            // nil.
            if (data is ByteArray)
            {
                ByteArray byteArray = (ByteArray)data;
                lua.lua_pushnumber(L, byteArray.Length);
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// 读取字符串
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int ReadUTF(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            // This and the Read methods that follow accept only a ReadByteArray. For any other
            // object they return no value.
            if (data is ReadByteArray)
            {
                ReadByteArray byteArray = (ReadByteArray)data;
                string Str = byteArray.ReadUTF();
                lua.lua_pushstring(L, Str);
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// 读取boolean
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int ReadBoolean(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            if (data is ReadByteArray)
            {
                ReadByteArray byteArray = (ReadByteArray)data;
                bool ret = byteArray.ReadBoolean();
                lua.lua_pushboolean(L, (ret) ? 1 : 0);
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// 读取byte
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int ReadByte(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            if (data is ReadByteArray)
            {
                ReadByteArray byteArray = (ReadByteArray)data;
                byte ret = byteArray.ReadByte();
                // A byte reaches Lua as a number from 0 to 255.
                lua.lua_pushnumber(L, ret);
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// 读取double
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int ReadDouble(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            if (data is ReadByteArray)
            {
                ReadByteArray byteArray = (ReadByteArray)data;
                double ret = byteArray.ReadDouble();
                lua.lua_pushnumber(L, ret);
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// 读取浮点型
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int ReadFloat(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            if (data is ReadByteArray)
            {
                ReadByteArray byteArray = (ReadByteArray)data;
                float ret = byteArray.ReadFloat();
                // The float is widened when pushed, so a stored 0.1f is seen in Lua as about
                // 0.10000000149.
                lua.lua_pushnumber(L, ret);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 读取整形
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int ReadInt(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            if (data is ReadByteArray)
            {
                ReadByteArray byteArray = (ReadByteArray)data;
                int ret = byteArray.ReadInt();
                lua.lua_pushnumber(L, ret);
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// long 
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int ReadLong(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            if (data is ReadByteArray)
            {
                ReadByteArray byteArray = (ReadByteArray)data;
                long ret = byteArray.ReadLong();
                lua.lua_pushnumber(L, ret);
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// short 
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int ReadShort(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            if (data is ReadByteArray)
            {
                ReadByteArray byteArray = (ReadByteArray)data;
                // A short is signed, so values range from -32768 to 32767.
                Int16 ret = byteArray.ReadShort();
                lua.lua_pushnumber(L, ret);
                return 1;
            }
            return 0;
        }


        /// <summary>
        /// Lua构造函数，用来对象ByteArray
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int WriteByteArray_Constructor(IntPtr L)
        {
            int capacity = 0;
            // The optional arg 1 is the initial capacity handed to WriteByteArray, and nil or
            // absent gives 0. SaveLocalData later copies out only the first Length bytes of the
            // writer.
            if (!lua.lua_isnoneornil(L, 1))
            {
                capacity = lua.luaL_checkinteger(L, 1);
            }
            WriteByteArray writeByteArray = new WriteByteArray(capacity);
            GCHandle handle = GCHandle.Alloc(writeByteArray);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
            lua.luaL_getmetatable(L, "WriteByteArray");
            lua.lua_setmetatable(L, -2);
            return 1;
        }

        /// <summary>
        /// 写入字符串
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int WriteUTF(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            if (data is WriteByteArray)
            {
                WriteByteArray byteArray = (WriteByteArray)data;
                // luaL_checkstring raises a Lua error unless arg 2 is a string or a number; a
                // number is written as its text.
                string str = lua.IntPtr2String(lua.luaL_checkstring(L, 2));
                byteArray.WriteUTF(str);
            }
            return 0;
        }
        /// <summary>
        /// 写入boolean
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int WriteBoolean(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            if (data is WriteByteArray)
            {
                WriteByteArray byteArray = (WriteByteArray)data;
                // Lua truthiness applies: nil and false write false, and anything else, including
                // 0, writes true.
                int anBool = lua.lua_toboolean(L, 2);
                bool bo = (anBool != 0) ? true : false;
                byteArray.WriteBoolean(bo);
            }
            return 0;
        }
        /// <summary>
        /// 写入byte
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int WriteByte(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            if (data is WriteByteArray)
            {
                WriteByteArray byteArray = (WriteByteArray)data;
                // The number is cast to byte, so values are meant to stay within 0 to 255.
                byte bt = (byte)lua.luaL_checknumber(L, 2);
                byteArray.WriteByte(bt);
            }
            return 0;
        }
        /// <summary>
        /// 写入double
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int WriteDouble(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            if (data is WriteByteArray)
            {
                WriteByteArray byteArray = (WriteByteArray)data;
                double d = lua.luaL_checknumber(L, 2);
                byteArray.WriteDouble(d);
            }
            return 0;
        }
        /// <summary>
        /// 写入浮点型
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int WriteFloat(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            if (data is WriteByteArray)
            {
                WriteByteArray byteArray = (WriteByteArray)data;
                float fl = (float)lua.luaL_checknumber(L, 2);
                byteArray.WriteFloat(fl);
            }
            return 0;
        }

        /// <summary>
        /// 写入整形
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int WriteInt(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            if (data is WriteByteArray)
            {
                WriteByteArray byteArray = (WriteByteArray)data;
                // The cast truncates toward zero: 7.8 writes 7 and -7.8 writes -7.
                int n = (int)lua.luaL_checknumber(L, 2);
                byteArray.WriteInt(n);
            }
            return 0;
        }
        /// <summary>
        /// long 
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int WriteLong(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            if (data is WriteByteArray)
            {
                WriteByteArray byteArray = (WriteByteArray)data;
                long n = (long)lua.luaL_checknumber(L, 2);
                byteArray.WriteLong(n);
            }
            return 0;
        }
        /// <summary>
        /// short 
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int WriteShort(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            object data = dataHandle.Target;
            if (data is WriteByteArray)
            {
                WriteByteArray byteArray = (WriteByteArray)data;
                // A short holds -32768 to 32767, so values are meant to stay in that range.
                Int16 n = (Int16)lua.luaL_checknumber(L, 2);
                byteArray.WriteShort(n);
            }
            return 0;
        }
        #endregion

        #region val
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int CreateColor(IntPtr L)
        {
            // One argument is a hex string or an integer in ARGB order, with each channel divided
            // by 255. Four arguments are a, r, g, b in that order, used directly in the 0 to 1
            // range. Any other count logs an error and returns nothing. A single argument of
            // another type returns white.
            int count = lua.lua_gettop(L);
            Color clr = Color.white;
            if (count == 1)
            {
            int _type= lua.lua_type(L, 1);
                // 4 and 3 are Lua's type codes for string and number, compared here as literals.
                if (_type == 4)
                {
                    string num = lua.IntPtr2String(lua.lua_tostring(L, 1));
                    
                    //如果是0xff00FF04之类的
                    num = num.Replace("0x", string.Empty);
                    // 0x is stripped because HexNumber parsing rejects the prefix. Eight digits
                    // with the top bit set, such as 80FF0000, parse to a negative int. The mask
                    // 0xff000000L widens the value to long, so after the shift alpha is still 128.
                    // 80FF0000 therefore gives red 255/255, green 0, blue 0 and alpha 128/255.
                    int newColor = int.Parse(num, System.Globalization.NumberStyles.HexNumber);
                    float a = ((newColor & 0xff000000L) >> 24);
                    float r= ((newColor & 0x00ff0000) >> 16);
                    float g = ((newColor & 0x0000ff00) >> 8);
                    float b = ((newColor & 0x000000ff));
                    clr = new Color(r/255f, g/255f, b/255f, a/255f);
                }
                else
                    if (_type == 3)
                    {
                        // The integer is split into channels exactly as in the string case.
                        int newColor = lua.lua_tointeger(L, 1);

                        float a = ((newColor & 0xff000000L) >> 24);
                        float r = ((newColor & 0x00ff0000) >> 16);
                        float g = ((newColor & 0x0000ff00) >> 8);
                        float b = ((newColor & 0x000000ff));
                        clr = new Color(r / 255f, g / 255f, b / 255f, a / 255f);
                    }
            }else
                if (count == 4)
                    {
                    // Arguments come in the order a, r, g, b, while the Color constructor takes r,
                    // g, b, a.
                    float a = (float)lua.lua_tonumber(L, 1);
                        float r = (float)lua.lua_tonumber(L, 2);
                        float g = (float)lua.lua_tonumber(L, 3);
                        float b = (float)lua.lua_tonumber(L, 4);
                        clr = new Color(r,g,b,a);
                    }
                    else
                    {
                        CLogger.LogError("CreateColor Error");
                        return 0;
                    }
            GCHandle colorHandle = GCHandle.Alloc(clr);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(colorHandle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 1;
        }
        #endregion

        #region Database
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int CreateDatabase(IntPtr L)
        {
            // The database is created on DatabaseManager.Current under the name in arg 1. It is
            // returned as userdata, which CreateTable accepts as its first argument.
            string name = lua.IntPtr2String(lua.lua_tostring(L, 1));
            DatabaseManager manager = DatabaseManager.Current;
            Database db = manager.CreateDatabase(name);
            GCHandle colorHandle = GCHandle.Alloc(db);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(colorHandle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 1;
        }

        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        //增加表
        public static int CreateTable(IntPtr L)
        {
            Database db = null;
            // lua_isstring is also true for numbers, so a numeric arg 1 is used as a name. A
            // database with that name is fetched, or created when absent. Otherwise arg 1 must be
            // Database userdata such as CreateDatabase returns.
            if (lua.lua_isstring(L, 1) == 1)
            {
                string tableName = lua.IntPtr2String(lua.lua_tostring(L, 1));
                DatabaseManager manager = DatabaseManager.Current;
                db = manager.GetDatabase(tableName);
                if(db == null)
                {
                    db = manager.CreateDatabase(tableName);
                }
            }
            else
            {
                IntPtr userData = IntPtr.Zero;
                lua.lua_topointer_ptr(L, 1, ref userData);
                GCHandle dataHandle = GCHandle.FromIntPtr(userData);
                db = (Database)dataHandle.Target;
            }
         
            string name = lua.IntPtr2String(lua.lua_tostring(L, 2));

            // The table takes the name in arg 2. Each string from arg 3 on becomes a column in
            // argument order, and other types are skipped.
            Table table = db.CreateTable(name);
            for (int i = 3; lua.lua_type(L, i) != lua.LUA_TNONE; i++)
            {
                int _type = lua.lua_type(L, i);
                switch (_type)
                {
                    case lua.LUA_TSTRING:
                        string columnName = lua.IntPtr2String(lua.lua_tostring(L, i));
                        table.AddColumn(new Column(columnName));
                        break;

                }
            }
            return 0;
        }
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        //添加表的一行数据
        public static int AddTableRow(IntPtr L)
        {
            // Values from arg 3 on form one row, converted as in ToList. Top-level numbers become
            // float and nested tables become object[] with int numbers. Skipped types shift later
            // values into earlier columns. An absent database or table logs an error and returns
            // nothing.
            string databaseName = lua.IntPtr2String(lua.lua_tostring(L, 1));
            string tableName = lua.IntPtr2String(lua.lua_tostring(L, 2));
            DatabaseManager manager = DatabaseManager.Current;
            Database database = manager.GetDatabase(databaseName);
            if(database == null)
            {
                CLogger.LogError("database  is null===>");
                return 0;
            }
            Table table = database.GetTable(tableName);
            if(table == null)
            {
                CLogger.LogError("table  is null===>");
                return 0;
            }
            List<object> list = new List<object>();
            for (int i = 3; lua.lua_type(L, i) != lua.LUA_TNONE; i++)
            {
                int _type = lua.lua_type(L, i);
                switch (_type)
                {
                    case lua.LUA_TNUMBER:
                        {
                            float value = (float)lua.lua_tonumber(L, i);
                            list.Add(value);
                        }
                        break;
                    case lua.LUA_TSTRING:
                        {
                            string value = lua.IntPtr2String(lua.lua_tostring(L, i));
                            list.Add(value);
                        }
                        break;
                    case lua.LUA_TBOOLEAN:
                        {
                            bool value = (lua.lua_toboolean(L, i) == 1) ? true : false;
                            list.Add(value);
                        }
                        break;
                    case lua.LUA_TUSERDATA:
                        {
                            object v = LuaFFILib.getIntPtrType(L, i);
                            if (v is Vector3)
                            {
                                list.Add((Vector3)v);
                            }
                            else if (v is Transform)
                            {
                                list.Add((Transform)v);
                            }
                            else if (v is Camera)
                            {
                                list.Add((Camera)v);
                            }
                            else if (v is MethodInfo)
                            {
                                list.Add((MethodInfo)v);
                            }
                            else if (v is Component)
                            {
                                list.Add((Component)v);
                            }
                            else if (v is Texture2D)
                            {
                                list.Add((Texture2D)v);
                            }
                        }
                        break;
                    case lua.LUA_TTABLE:
                        {
                            List<object> list_sub = new List<object>();
                            int indexPos = i;
                            lua.lua_pushnil(L);
                            while (lua.lua_next(L, indexPos) == 1)
                            {
                                lua.lua_pushvalue(L, -2);
                                int Itype = lua.lua_type(L, -2);
                                switch (Itype)
                                {
                                    case lua.LUA_TUSERDATA:
                                        {
                                            object v = LuaFFILib.getIntPtrType(L, -2);
                                            if (v is Vector3)
                                            {
                                                list_sub.Add((Vector3)v);
                                            }
                                            else if (v is Rect)
                                            {
                                                list_sub.Add((Rect)v);
                                            }
                                            else if (v is Color)
                                            {
                                                list_sub.Add((Color)v);
                                            }
                                            else if (v is Vector2)
                                            {
                                                list_sub.Add((Vector2)v);
                                            }
                                        }
                                        break;
                                    case lua.LUA_TBOOLEAN:
                                        {
                                            bool v = (lua.lua_toboolean(L, -2) == 1) ? true : false;
                                            list_sub.Add((bool)v);
                                        }
                                        break;
                                    case lua.LUA_TNUMBER:
                                        {
                                            int v = (int)lua.lua_tonumber(L, -2);
                                            list_sub.Add((int)v);
                                        }
                                        break;
                                    case lua.LUA_TSTRING:
                                        {
                                            string v = lua.IntPtr2String(lua.lua_tostring(L, -2));
                                            list_sub.Add((string)v);
                                        }
                                        break;
                                }
                                lua.lua_pop(L, 2);

                            }
                            list.Add((object)list_sub.ToArray());
                        }
                        break;
                }
            }
            table.AddRow( list.ToArray());
            return 0;
        }
        //表的行数
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int TableRowCount(IntPtr L)
        {
            string databaseName = lua.IntPtr2String(lua.lua_tostring(L, 1));
            string tableName = lua.IntPtr2String(lua.lua_tostring(L, 2));
            DatabaseManager manager = DatabaseManager.Current;
            Database database = manager.GetDatabase(databaseName);
            if (database == null)
            {
                CLogger.LogError("database  is null===>");
                return 0;
            }
            Table table = database.GetTable(tableName);
            if (table == null)
            {
                CLogger.LogError("table  is null===>");
                return 0;
            }
            // Like the other table accessors here, an absent database or table logs an error and
            // returns no value.
            lua.lua_pushnumber(L, table.RowCount);
            return 1;
        }
        //获取一行数据
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int GetTableRowIndex(IntPtr L)
        {
            string databaseName = lua.IntPtr2String(lua.lua_tostring(L, 1));
            string tableName = lua.IntPtr2String(lua.lua_tostring(L, 2));
            int rowIndex = lua.lua_tointeger(L, 3);
            DatabaseManager manager = DatabaseManager.Current;
            Database database = manager.GetDatabase(databaseName);
            if (database == null)
            {
                CLogger.LogError("database  is null===>");
                return 0;
            }
            Table table = database.GetTable(tableName);
            if (table == null)
            {
                CLogger.LogError("table  is null===>");
                return 0;
            }
            // Row arg 3 becomes a Lua table keyed by column name. Only float, bool and string
            // cells are converted. Others, such as the object[] from nested tables, are pushed as
            // nil, and setting nil leaves that key out of the Lua table.
            Row row = table.GetRow(rowIndex);
            lua.lua_newtable(L);
            for (int j = 0; j < row.ColumnCount; j++)
            {
                Column column = row.GetColumn(j);
                string name = column.Name;
                object value = row[j];
                lua.lua_pushstring(L, name);
                if (value is float)
                {
                    lua.lua_pushnumber(L, (float)value);
                }
                else if (value is bool)
                {
                    lua.lua_pushboolean(L, (bool)value ? 1 : 0);
                }
                else if (value is string)
                {
                    lua.lua_pushstring(L, value.ToString());
                }
                else
                {
                    lua.lua_pushnil(L);
                }
                lua.lua_settable(L, -3);

            }
            return 1;
        }
        //查找某些行的数据
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int FindTableData(IntPtr L)
        {
            string databaseName = lua.IntPtr2String(lua.lua_tostring(L, 1));
            string tableName = lua.IntPtr2String(lua.lua_tostring(L, 2));
            string columnName = lua.IntPtr2String(lua.lua_tostring(L, 3));
            // The match value goes through getLuaIndexObject, so numbers are compared as float.
            // This is the same type AddTableRow stores for top-level numbers.
            object indexValue = getLuaIndexObject(L, 4);
            DatabaseManager manager = DatabaseManager.Current;
            Database database = manager.GetDatabase(databaseName);
            if (database == null)
            {
                CLogger.LogError("database  is null===>");
                return 0;
            }
            Table table = database.GetTable(tableName);
            if (table == null)
            {
                CLogger.LogError("table  is null===>");
                return 0;
            }
            IRowFilter filter = new AreEqualsFilter(table.GetColumnPosition(columnName), indexValue);

            RowList list = table.ApplyFilter(filter);
            CLogger.Log("findPath count ==>" + list.Count);
            // Every matching row is returned in one array table built by PushRows; no match gives
            // an empty table.
            PushRows(L, list);

            return 1;
        }
        //获取某个表的全部数据
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int GetTableData(IntPtr L)
        {
            string databaseName = lua.IntPtr2String(lua.lua_tostring(L, 1));
            string tableName = lua.IntPtr2String(lua.lua_tostring(L, 2));
            DatabaseManager manager = DatabaseManager.Current;
            Database database = manager.GetDatabase(databaseName);
            if (database == null)
            {
                CLogger.LogError("database  is null===>");
                return 0;
            }
            Table table = database.GetTable(tableName);
            if (table == null)
            {
                CLogger.LogError("table  is null===>");
                return 0;
            }
            PushRows(L, table.GetRows());
         
            return 1;
        }

        /// <summary>
        /// Pushes one table holding rows at keys 1, 2 and so on. Each row is a table of column name
        /// to value, and only float, bool and string cells carry values. The inner settable at -3
        /// fills the row table. The outer one at -3 stores the finished row into the result under
        /// the index pushed before it.
        /// </summary>
        private static void PushRows(IntPtr L, List<Row> rows)
        {
            lua.lua_newtable(L);
            for (int i = 0; i < rows.Count; i++)
            {
                lua.lua_pushinteger(L, i + 1);
                lua.lua_newtable(L);

                Row row = rows[i];
                for (int j = 0; j < row.ColumnCount; j++)
                {
                    Column column = row.GetColumn(j);
                    string name = column.Name;
                    object value = row[j];
                    lua.lua_pushstring(L, name);
                    if (value is float)
                    {
                        lua.lua_pushnumber(L, (float)value);
                    }
                    else if (value is bool)
                    {
                        lua.lua_pushboolean(L, (bool)value ? 1 : 0);
                    }
                    else if (value is string)
                    {
                        lua.lua_pushstring(L, value.ToString());
                    }
                    else
                    {
                        lua.lua_pushnil(L);
                    }
                    lua.lua_settable(L, -3);

                }
                lua.lua_settable(L, -3);
            }
        }
        //在某行指定列设置值
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SetRowDataOfIndex(IntPtr L)
        {
            string databaseName = lua.IntPtr2String(lua.lua_tostring(L, 1));
            string tableName = lua.IntPtr2String(lua.lua_tostring(L, 2));
            int rowIndex = lua.lua_tointeger(L, 3);
            string columnName = lua.IntPtr2String(lua.lua_tostring(L, 4));
            object value = getLuaIndexObject(L, 5);

            DatabaseManager manager = DatabaseManager.Current;
            Database database = manager.GetDatabase(databaseName);
            if (database == null)
            {
                CLogger.LogError("database  is null===>");
                return 0;
            }
            Table table = database.GetTable(tableName);
            if (table == null)
            {
                CLogger.LogError("table  is null===>");
                return 0;
            }
            // After the cell is set, the Row itself is returned as userdata. That handle can be
            // passed to RemoveTableRow as its third argument.
            Row row = table.GetRow(rowIndex);
            row[columnName] = value;
            GCHandle handle = GCHandle.Alloc(row);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size,ref userSpacePointer);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 1;
        }

        //获取指定类型
        private static object getLuaIndexObject(IntPtr L, int index)
        {
            // Converts one argument for cell values and filter keys. lua_isnumber is tested first
            // and is true for numeric strings too, so "12" becomes 12f rather than a string.
            // Booleans become bool and other strings stay strings. Anything else gives null.
            object obj = null;
            if (lua.lua_isnumber(L, index) != 0)
            {
                obj = (float)lua.lua_tonumber(L, index);
            }
            else if (lua.lua_isboolean(L, index))
            {
                obj = (lua.lua_toboolean(L, index) == 0) ? false : true;
            }
            else if (lua.lua_isstring(L, index) != 0)
            {
                obj = lua.IntPtr2String(lua.lua_tostring(L, index));
            }
            return obj;
        }

        //更改指定数据
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SetRowDataOfFind(IntPtr L)
        {
            string databaseName = lua.IntPtr2String(lua.lua_tostring(L, 1));
            string tableName = lua.IntPtr2String(lua.lua_tostring(L, 2));
            string columnName = lua.IntPtr2String(lua.lua_tostring(L, 3));
            object indexValue = getLuaIndexObject(L, 4);
            string setColumn = lua.IntPtr2String(lua.lua_tostring(L, 5));
            object value = getLuaIndexObject(L, 6);
            DatabaseManager manager = DatabaseManager.Current;
            Database database = manager.GetDatabase(databaseName);
            if (database == null)
            {
                CLogger.LogError("database  is null===>");
                return 0;
            }
            Table table = database.GetTable(tableName);
            if (table == null)
            {
                CLogger.LogError("table  is null===>");
                return 0;
            }
            // Every row whose column arg 3 equals arg 4 gets column arg 5 set to arg 6; no match
            // changes nothing.
            IRowFilter filter = new AreEqualsFilter(table.GetColumnPosition(columnName), indexValue);

            RowList list = table.ApplyFilter(filter);
          
            foreach (Row row in list)
            {
                row[setColumn] = value;
            }

            return 0;
        }


        //移除一行数据
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int RemoveTableRow(IntPtr L)
        {
            string databaseName = lua.IntPtr2String(lua.lua_tostring(L, 1));
            string tableName = lua.IntPtr2String(lua.lua_tostring(L, 2));
            DatabaseManager manager = DatabaseManager.Current;
            Database database = manager.GetDatabase(databaseName);
            if (database == null)
            {
                CLogger.LogError("database  is null===>");
                return 0;
            }
            Table table = database.GetTable(tableName);
            if (table == null)
            {
                CLogger.LogError("table  is null===>");
                return 0;
            }
            // A number in arg 3, or a numeric string, removes by index. Otherwise arg 3 must be a
            // Row handle such as SetRowDataOfIndex returns.
            if (lua.lua_isnumber(L, 3) != 0)
            {
                int index = lua.lua_tointeger(L, 3);
                table.RemoveRow(index);
            }
            else
            {
                IntPtr userData = IntPtr.Zero;
                lua.lua_topointer_ptr(L, 3, ref userData);
                GCHandle dataHandle = GCHandle.FromIntPtr(userData);
                Row row = (Row)dataHandle.Target;
                table.RemoveRow(row);
            }
            return 0;
        }
        //查找某些行的数据
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int RemoveTableRowOfFind(IntPtr L)
        {
            string databaseName = lua.IntPtr2String(lua.lua_tostring(L, 1));
            string tableName = lua.IntPtr2String(lua.lua_tostring(L, 2));
            string columnName = lua.IntPtr2String(lua.lua_tostring(L, 3));
            object value = getLuaIndexObject(L, 4);
            DatabaseManager manager = DatabaseManager.Current;
            Database database = manager.GetDatabase(databaseName);
            if (database == null)
            {
                CLogger.LogError("database  is null===>");
                return 0;
            }
            Table table = database.GetTable(tableName);
            if (table == null)
            {
                CLogger.LogError("table  is null===>");
                return 0;
            }
            // Rows are matched by column arg 3 equal to arg 4, with the value converted by
            // getLuaIndexObject. The removals walk the filtered RowList.
            IRowFilter filter = new AreEqualsFilter(table.GetColumnPosition(columnName), value);

            RowList list = table.ApplyFilter(filter);

            foreach (Row row in list)
            {
                table.RemoveRow(row);
            }
            
            return 0;
        }
        //移除表
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int RemoveTable(IntPtr L)
        {
            string databaseName = lua.IntPtr2String(lua.lua_tostring(L, 1));
            string tableName = lua.IntPtr2String(lua.lua_tostring(L, 2));
            DatabaseManager manager = DatabaseManager.Current;
            Database database = manager.GetDatabase(databaseName);
            if (database == null)
            {
                CLogger.LogError("database  is null===>");
                return 0;
            }
            // Only an absent database is reported; the table name is passed to RemoveTable as
            // given.
            database.RemoveTable(tableName);
            return 0;
        }
        #endregion
        #region
        /// <summary>
        /// 整型数据加密
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int IntEncrypt(IntPtr L)
        {
            // Arg 1 is truncated to int and stored in an ObscuredInt, which keeps the value
            // obscured in memory, then boxed into View userdata. Each Encrypt result must go back
            // through the matching Decrypt call, since unboxing to another type throws
            // InvalidCastException.
            ObscuredInt f = (int)lua.lua_tonumber(L,1);
            GCHandle handle = GCHandle.Alloc(f);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 1;
        }
        /// <summary>
        /// 浮点数据加密
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int FloatEncrypt(IntPtr L)
        {
            // Same as IntEncrypt but the value is a float in an ObscuredFloat; FloatDecrypt
            // reverses it.
            ObscuredFloat f = (float)lua.lua_tonumber(L,1);
            GCHandle handle = GCHandle.Alloc(f);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 1;
        }

        /// <summary>
        /// 字符串加密
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int StringEncrypt(IntPtr L)
        {
            // Same pattern for strings in an ObscuredString; StringDecrypt reverses it.
            ObscuredString f = lua.IntPtr2String(lua.lua_tostring(L,1));
            GCHandle handle = GCHandle.Alloc(f);
            IntPtr userSpacePointer = GCHandle.ToIntPtr(handle);
            lua.lua_newuserdata_ptr(L, IntPtr.Size, ref userSpacePointer);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);
            return 1;
        }
        /// <summary>
        /// 整型数据解密
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int IntDecrypt(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            // Unboxes the ObscuredInt and converts it back to a plain int before pushing.
            ObscuredInt value =(ObscuredInt)dataHandle.Target;
            lua.lua_pushnumber(L, (int)value);
            return 1;
        }
        /// <summary>
        /// 浮点数据解密
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int FloatDecrypt(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            ObscuredFloat value =(ObscuredFloat)dataHandle.Target;
            lua.lua_pushnumber(L, (float)value);
            return 1;
        }

        /// <summary>
        /// 字符串解密
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int StringDecrypt(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            ObscuredString value =(ObscuredString)dataHandle.Target;
            lua.lua_pushstring(L, (string)value);
            return 1;
        }

        /// <summary>
        /// 缩放
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int DoScaleTo(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);

            // Arg 1 may wrap a GameObject or a Component; for a Component the tween runs on its
            // GameObject. Any other object logs an error and returns.
            luaData data = (luaData)dataHandle.Target;
            
            GameObject go = null;
            if (data.obj is GameObject)
            {
                go = (GameObject)data.obj;
            }
            else if (data.obj is Component)
            {
                Component com = (Component)data.obj;
                go = com.gameObject;
            }

            if (go == null)
            {
                CLogger.LogError("Parameter error");
                return 0;
            }

            // Start and end scale are read as integers and applied uniformly on all three axes.
            // Arg 4 is the duration in seconds and arg 5 the delay.
            int scaleFrom = lua.luaL_checkinteger(L,2);
            int scaleTo = lua.luaL_checkinteger(L,3);
            float during = (float)lua.luaL_checknumber(L,4);
            float delay = (float)lua.luaL_checknumber(L,5);
            int loops = (int)lua.luaL_checknumber(L,6);
            // The start scale is applied at once, before the delay, so the object shows the start
            // value while it waits.
            go.transform.localScale=new Vector3(scaleFrom,scaleFrom,scaleFrom);
            var tween=go.transform.DOScale( new Vector3(scaleTo,scaleTo,scaleTo),during);
            tween.SetDelay(delay);
            // 0 loops leaves DOTween's single play. Any other count yoyos, so 2 grows and then
            // shrinks back, and -1 repeats forever.
            if(loops!=0)
                tween.SetLoops(loops,LoopType.Yoyo);


            // A string in arg 7 names a Lua function that ResourceManager.MainUIState.CallFunc
            // runs with 0 when the tween completes. With infinite loops the tween never completes.
            if (lua.lua_type(L, 7) == lua.LUA_TSTRING)
            {
                string callLuaFun = lua.IntPtr2String(lua.lua_tostring(L, 7));
                tween.OnComplete(()=> {
                    ResourceManager.MainUIState.CallFunc(callLuaFun, 0);
                });
            }

            return 0;
        }


        /// <summary>
        /// 旋转
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int DoRotationTo(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            luaData data = (luaData)dataHandle.Target;

            GameObject go = null;
            if (data.obj is GameObject)
            {
                go = (GameObject)data.obj;
            }
            else if (data.obj is Component)
            {
                Component com = (Component)data.obj;
                go = com.gameObject;
            }

            if (go == null)
            {
                CLogger.LogError("Parameter error");
                return 0;
            }

            // Same argument layout as DoScaleTo, but args 2 and 3 are local z angles in degrees
            // and the x and y angles are forced to 0.
            int angleFrom = lua.luaL_checkinteger(L,2);
            int angleTo = lua.luaL_checkinteger(L,3);
            float during = (float)lua.luaL_checknumber(L,4);
            float delay = (float)lua.luaL_checknumber(L,5);
            int loops = (int)lua.luaL_checknumber(L,6);
            go.transform.localEulerAngles = new Vector3(0, 0, angleFrom);
            // RotateMode.Fast takes the shortest way round, so a turn from 0 to 270 goes 90
            // degrees the other way.
            Tween tween= go.transform.DOLocalRotate(new Vector3(0, 0, angleTo), during, RotateMode.Fast);
            tween.SetDelay(delay);
            if(loops!=0)
                tween.SetLoops(loops,LoopType.Yoyo);

            if (lua.lua_type(L, 7) == lua.LUA_TSTRING)
            {
                string callLuaFun = lua.IntPtr2String(lua.lua_tostring(L, 7));
                tween.OnComplete(() => {
                    ResourceManager.MainUIState.CallFunc(callLuaFun, 0);
                });
            }

            return 0;
        }

        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int DoMoveTo(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            luaData data = (luaData)dataHandle.Target;

            GameObject go = null;
            if (data.obj is GameObject)
            {
                go = (GameObject)data.obj;
            }
            else if (data.obj is Component)
            {
                Component com = (Component)data.obj;
                go = com.gameObject;
            }

            if (go == null)
            {
                CLogger.LogError("Parameter error");
                return 0;
            }

            // Moves in local space from (arg 2, arg 3) to (arg 4, arg 5) with z forced to 0. Arg 6
            // is the duration and arg 7 the delay, arg 8 is the loop count, and arg 9 is an
            // optional completion function name.
            int moveFromX = lua.luaL_checkinteger(L,2);
            int moveFromY = lua.luaL_checkinteger(L,3);
            int moveToX = lua.luaL_checkinteger(L,4);
            int moveToY = lua.luaL_checkinteger(L,5);
            float during = (float)lua.luaL_checknumber(L,6);
            float delay = (float)lua.luaL_checknumber(L,7);
            int loops = (int) lua.luaL_checknumber(L,8);
            go.transform.localPosition = new Vector3(moveFromX, moveFromY, 0f);
            // Snapping is off, so positions are not rounded to whole units along the way.
            var tween= go.transform.DOLocalMove(new Vector3(moveToX, moveToY, 0), during,false);
            tween.SetDelay(delay);
            if(loops!=0)
                tween.SetLoops(loops,LoopType.Yoyo);

            if (lua.lua_type(L, 9) == lua.LUA_TSTRING)
            {
                string callLuaFun = lua.IntPtr2String(lua.lua_tostring(L, 9));
                tween.OnComplete(() => {
                    ResourceManager.MainUIState.CallFunc(callLuaFun, 0);
                });
            }

            return 0;
        }

        /// <summary>
        /// 路径移动
        /// </summary>
        /// <param name="L"></param>
        /// <returns></returns>
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int DoPathMoveTo(IntPtr L)
        {
            IntPtr userData = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref userData);
            GCHandle dataHandle = GCHandle.FromIntPtr(userData);
            luaData data = (luaData)dataHandle.Target;

            GameObject go = null;
            if (data.obj is GameObject)
            {
                go = (GameObject)data.obj;
            }
            else if (data.obj is Component)
            {
                Component com = (Component)data.obj;
                go = com.gameObject;
            }

            if (go == null)
            {
                CLogger.LogError("Parameter error");
                return 0;
            }

            int startX = lua.luaL_checkinteger(L, 2);
            int startY = lua.luaL_checkinteger(L, 3);
            float during = (float)lua.luaL_checknumber(L, 4);

            float delay = (float)lua.luaL_checknumber(L, 5);
            int loops = (int)lua.luaL_checknumber(L, 6);
            // Arg 7 is cast straight to DOTween's PathType. Arg 8 is an optional completion
            // function name, and arg 9 is a flat table of numbers read in pairs as waypoints.
            int pathType = (int)lua.luaL_checknumber(L, 7);

            string callLuaFun = null;

            Vector3[] paths = null;
            if (lua.lua_type (L, 8) == lua.LUA_TSTRING) {
                callLuaFun = lua.IntPtr2String (lua.lua_tostring (L, 8));
            }
            if (lua.lua_type(L, 9) == lua.LUA_TTABLE)
            {
                int tableIndex = 9;

                List<float> list = new List<float>();
                lua.lua_pushnil(L);
                while (lua.lua_next(L, tableIndex) == 1)
                {
                    lua.lua_pushvalue(L, -2);
                    int indexType = lua.lua_type(L, -2);
                    // Only numeric values are collected, in lua_next order. The list must hold an
                    // even count of x, y values: {10, 20, 30, 40} yields (10, 20, 0) and (30, 40,
                    // 0).
                    if (indexType == lua.LUA_TNUMBER)
                    {
                        float temp = (float)lua.luaL_checknumber(L, -2);
                        list.Add(temp);
                    }

                    lua.lua_pop(L, 2);
                }

                paths = new Vector3[list.Count/2];
                int index = 0;
                for (int i = 0; i < list.Count; )
                {
                    paths[index] = new Vector3(list[i], list[i + 1], 0);
                    i += 2;
                    index++;
                }
            }

            // The object first jumps to (startX, startY, 0); the waypoints are the path taken from
            // there.
            go.transform.localPosition = new Vector3(startX, startY, 0);
            var tween = go.transform.DOLocalPath(paths, during, (PathType)pathType, PathMode.Full3D);
            tween.SetDelay(delay);
            if (loops != 0)
                tween.SetLoops(loops, LoopType.Yoyo);

            if (!string.IsNullOrEmpty(callLuaFun))
            {
                tween.OnComplete(() =>
                {
                    ResourceManager.MainUIState.CallFunc(callLuaFun, 0);
                });
            }

            return 0;
        }
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]

        public  static int DeleteBattle(IntPtr L)
        {
            // Same effect as Clear_BattlePlay: the object named MainBattleObject is destroyed at
            // the end of the current frame.
            GameObject obj = GameObject.Find("MainBattleObject");
            GameObject.Destroy(obj);
            return 0;
        }
        [AOT.MonoPInvokeCallbackAttribute(typeof(lua.lua_CFunction))]
        public static int SetRoleEffect(IntPtr L)
        {
            return 0;
        }
        #endregion
    }
}
