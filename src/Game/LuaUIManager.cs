/*
 * Exposes UI operations to Lua as static C callbacks: each reads its arguments from the Lua stack
 * by index, calls the UI resource manager, UIManager or a TweenEvent component, and returns how
 * many values it pushed back. UI objects cross into Lua as pointer-sized userdata holding a
 * GCHandle to a luaData, which records the object and its type name, with the "View" metatable
 * attached. Functions that take such a handle read it at index 1 and turn the pointer back into
 * that luaData. The tween functions share one TweenEvent per GameObject, adding it on first use
 * and queueing items on it.
 */
using UnityEngine;
using static Game.lua;
using System.Runtime.InteropServices;
using System;
using AOT;
using UI;
using EasyUIEffect;
using DG.Tweening;

namespace Game
{
    /// <summary>
    /// UI相关LUA逻辑给C#调用的接口
    /// </summary>
    public class LuaUIManager
    {
        /// <summary>
        /// Type tags compared with lua_type results; in the Lua C API 3 is a number and 4 a string,
        /// and a numeric string such as "5" still reports as a string.
        /// </summary>
        private const int LUA_TNUMBER = 3;
        private const int LUA_TSTRING = 4;

        /// <summary>
        /// Loads a UI group named by argument 1 and returns it to Lua as a View handle, or nil when
        /// the manager returns null. lua_isstring also accepts numbers, so 12 passes the check and
        /// is read as "12"; any other type logs and returns 0, leaving the Lua caller with no
        /// result.
        /// </summary>
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int UILoadXML(System.IntPtr L)
        {
            if (0 == lua.lua_isstring(L, 1))
            {
                CLogger.Log("invalid arg 1");
                return 0;
            }
            System.IntPtr pstr1 = lua.lua_tostring(L, 1);
            String text1 = lua.IntPtr2String(pstr1);
            UI.UIGroup ui = UI.ResourceManager.GetInstance().LoadXML(text1);
            if (ui != null)
            {
                luaData dataHash = new luaData();
                dataHash.obj = ui;
                dataHash.calssName = ui.GetType().ToString();

                // GCHandle.Alloc keeps dataHash reachable for the garbage collector while Lua
                // holds only the raw IntPtr; the userdata block is IntPtr.Size bytes because it
                // stores just that pointer.
                GCHandle gh = GCHandle.Alloc(dataHash);
                System.IntPtr pthis = GCHandle.ToIntPtr(gh);
                lua.lua_newuserdata_ptr(L, System.IntPtr.Size, ref pthis);
                // The userdata must be pushed before the metatable: lua_setmetatable pops the
                // metatable on top and assigns it to the value now at -2, which is the userdata.
                lua.luaL_getmetatable(L, "View");
                lua.lua_setmetatable(L, -2);
            }
            else
            {
                lua.lua_pushnil(L);
            }

            // Both branches push exactly one value, the handle or nil, matching this return count.
            return 1;
        }

        //获取界面宽度
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int UIScreenWidth(System.IntPtr L)
        {
            // The cast drops any fractional part before the value goes to Lua as an integer.
            int width = (int)UIManager.ScreenWidth;
            lua.lua_pushinteger(L, width);
            return 1;
        }

        //获取界面高度
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int UIScreenHeight(System.IntPtr L)
        {
            int height = (int)UIManager.ScreenHeight;
            lua.lua_pushinteger(L, height);
            return 1;
        }

        //查找界面
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int UIFindGroup(System.IntPtr L)
        {
            // Uses FindGroup rather than LoadXML, then wraps the result the same way UILoadXML
            // does; argument 1 is read without the string check UILoadXML makes.
            String text1 = lua.IntPtr2String(lua.lua_tostring(L, 1));
            UI.UIGroup ui = UI.ResourceManager.GetInstance().FindGroup(text1);
            if (ui != null)
            {
                luaData dataHash = new luaData();
                dataHash.obj = ui;
                dataHash.calssName = ui.GetType().ToString();

                GCHandle gh = GCHandle.Alloc(dataHash);
                System.IntPtr pthis = GCHandle.ToIntPtr(gh);
                lua.lua_newuserdata_ptr(L, System.IntPtr.Size, ref pthis);
                lua.luaL_getmetatable(L, "View");
                lua.lua_setmetatable(L, -2);
            }
            else
            {
                lua.lua_pushnil(L);
            }

            return 1;
        }

        //获取界面
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int GetUIGroup(System.IntPtr L)
        {
            String text1 = lua.IntPtr2String(lua.lua_tostring(L, 1));
            UI.UIGroup ui = UI.ResourceManager.GetInstance().FindGroup(text1);

            // The handle wraps a luaData, in the same form that UIFindGroup pushes, and a null
            // group pushes nil.
            if (ui == null)
            {
                lua.lua_pushnil(L);
                return 1;
            }
            luaData dataHash = new luaData();
            dataHash.obj = ui;
            dataHash.calssName = ui.GetType().ToString();
            GCHandle gh = GCHandle.Alloc(dataHash);
            System.IntPtr pthis = GCHandle.ToIntPtr(gh);
            lua.lua_newuserdata_ptr(L, System.IntPtr.Size, ref pthis);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);

            return 1;
        }

        /// <summary>
        /// 获取图集
        /// </summary>
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int GetUIAtlas(System.IntPtr L)
        {
            String text1 = lua.IntPtr2String(lua.lua_tostring(L, 1));
            // Precondition: the manager must return a RefUIAtlas with an atlas for this name, as
            // component and item are used without a null check. The luaData holds the UIAtlas
            // itself, not the RefUIAtlas around it.
            UI.ResourceManager.RefUIAtlas component = UI.ResourceManager.GetInstance().GetUIAtlas(text1);
            UIAtlas item = component.atlas;

            luaData dataHash = new luaData();
            dataHash.calssName = item.GetType().ToString();
            dataHash.obj = item;

            GCHandle gh = GCHandle.Alloc(dataHash);
            System.IntPtr pthis = GCHandle.ToIntPtr(gh);
            lua.lua_newuserdata_ptr(L, System.IntPtr.Size, ref pthis);
            lua.luaL_getmetatable(L, "View");
            lua.lua_setmetatable(L, -2);

            return 1;
        }

        //移动
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int MoveTo(System.IntPtr L)
        {
            // Queues a move tween. Stack layout: 1 handle, 2 to 5 from x, from y, to x, to y as
            // integers, 6 duration, 7 delay, 8 method as a UITweener.Method value, 9 optional run
            // delay, 10 optional callback name or style number. Nothing is returned to Lua.
            IntPtr ptrRef = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref ptrRef);
            // The pointer read from the userdata is the one stored when the object was wrapped;
            // FromIntPtr gives back that GCHandle, whose Target is the luaData.
            GCHandle handle = GCHandle.FromIntPtr(ptrRef);
            luaData dataHash = (luaData)handle.Target;

            GameObject obj = null;
            // Unlike the other tween functions, MoveTo also accepts a Component handle and tweens
            // that component's GameObject; any other object logs an error and returns without
            // touching the stack.
            if(dataHash.obj is GameObject)
            {
                obj = (GameObject)(dataHash.obj);
            }
            else if (dataHash.obj is Component)
            {
                Component item = (Component)(dataHash.obj);
                obj = item.gameObject;
            }

            if (obj == null)
            {
                CLogger.LogError("Parameter error");
                return 0;
            }

            // luaL_checkinteger and luaL_checknumber raise a Lua error when an argument is missing
            // or not a number, so arguments 2 to 8 are all required.
            int from_x = lua.luaL_checkinteger(L, 2);
            int from_y = lua.luaL_checkinteger(L, 3);
            int to_x = lua.luaL_checkinteger(L, 4);
            int to_y = lua.luaL_checkinteger(L, 5);

            float duration = (float)lua.luaL_checknumber(L, 6);
            float delay = (float)lua.luaL_checknumber(L, 7);
            int method = lua.luaL_checkinteger(L, 8);

            // One TweenEvent per GameObject is reused: it is added only on the first tween, so
            // later MoveTo, RotationTo, ScaleTo and AlphaTo calls queue onto the same component.
            TweenEvent event1 = obj.GetComponent<TweenEvent>();
            if (event1 == null)
            {
                event1 = obj.AddComponent<TweenEvent>();
            }
            TweenEvent.TweenItem parmas = new TweenEvent.TweenItem();
            TweenEvent.MoveAction action = new TweenEvent.MoveAction();
            // Positions use z = 0; for example arguments 0, 0, 100, -50 move from (0,0,0) to
            // (100,-50,0).
            action.from = new Vector3((float)from_x, (float)from_y, 0);
            action.to = new Vector3((float)to_x, (float)to_y, 0);
            parmas.duration = duration;
            parmas.delay = delay;
            // The integer is cast straight to the enum with no range check, so it must match a
            // UITweener.Method value.
            parmas.method = (UITweener.Method)method;
            parmas.action = action;
            parmas.type = TweenEvent.ActonType.Action_Move;

            //启动前的延迟
            if (!lua.lua_isnoneornil(L, 9))
            {
                parmas.runDelay = (float)lua.luaL_checknumber(L, 9);
            }

            //回调
            if (!lua.lua_isnoneornil(L, 10))
            {
                // Argument 10 is used by its type: a string is stored as the Lua function name to
                // call, together with the state L, and a number is cast to UITweener.Style. A
                // numeric string such as "2" is typed as a string and becomes a callback name;
                // other types are ignored.
                if (lua.lua_type(L, 10) == LUA_TSTRING)
                {
                    //回调函数 
                    parmas.callLuaFun = lua.IntPtr2String(lua.lua_tostring(L, 10));
                    parmas.LuaState = L;
                }
                else if (lua.lua_type(L, 10) == LUA_TNUMBER)
                {
                    parmas.style = (UITweener.Style)((int)lua.luaL_checknumber(L, 10));
                }
            }
            event1.AddAction(parmas);
            // Returns no values: the tween runs later through the TweenEvent component rather than
            // as a result given back to Lua.
            return 0;
        }

        //旋转
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int RotationTo(System.IntPtr L)
        {
            IntPtr ptrRef = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref ptrRef);
            GCHandle handle = GCHandle.FromIntPtr(ptrRef);
            luaData dataHash = (luaData)handle.Target;
            // Only a GameObject handle is accepted here; a Component handle, which MoveTo would
            // take, makes the call return without queueing anything. Layout: 2 from angle and 3 to
            // angle as integers, 4 duration, 5 delay, 6 method, 7 optional run delay, 8 optional
            // callback name or style.
            if (dataHash.obj is GameObject)
            {
                GameObject obj = (GameObject)dataHash.obj;

                int from_x = lua.luaL_checkinteger(L, 2);
                int to_x = lua.luaL_checkinteger(L, 3);

                float duration = (float)lua.luaL_checknumber(L, 4);
                float delay = (float)lua.luaL_checknumber(L, 5);
                int method = lua.luaL_checkinteger(L, 6);

                TweenEvent event1 = obj.GetComponent<TweenEvent>();
                if (event1 == null)
                {
                    event1 = obj.AddComponent<TweenEvent>();
                }
                TweenEvent.TweenItem parmas = new TweenEvent.TweenItem();
                TweenEvent.RotationAction action = new TweenEvent.RotationAction();
                // The angles act on the z axis only: 0 and 90 give (0,0,0) to (0,0,90).
                action.from = new Vector3(0, 0, (float)from_x);
                action.to = new Vector3(0, 0, (float)to_x);
                parmas.duration = duration;
                parmas.delay = delay;
                parmas.method = (UITweener.Method)method;
                parmas.action = action;
                parmas.type = TweenEvent.ActonType.Action_Rotation;

                //启动前的延迟
                if (!lua.lua_isnoneornil(L, 7))
                {
                    parmas.runDelay = (float)lua.luaL_checknumber(L, 7);
                }
                //回调
                if (!lua.lua_isnoneornil(L, 8))
                {
                    if (lua.lua_type(L, 8) == LUA_TSTRING)
                    {
                        //回调函数 
                        parmas.callLuaFun = lua.IntPtr2String(lua.lua_tostring(L, 8));
                        parmas.LuaState = L;
                    }
                    else if (lua.lua_type(L, 8) == LUA_TNUMBER)
                    {
                        parmas.style = (UITweener.Style)((int)lua.luaL_checknumber(L, 8));
                    }
                }

                event1.AddAction(parmas);
            }
            return 0;
        }

        //缩放
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int ScaleTo(System.IntPtr L)
        {
            IntPtr ptrRef = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref ptrRef);
            GCHandle handle = GCHandle.FromIntPtr(ptrRef);
            luaData dataHash = (luaData)handle.Target;
            // Scale values are read with luaL_checknumber, so 0.5 is kept as given rather than
            // needing an integer; argument positions match MoveTo, 2 to 5 for from and to x and y
            // through 10 for the callback or style.
            if (dataHash.obj is GameObject)
            {
                GameObject obj = (GameObject)dataHash.obj;

                float from_x = (float)lua.luaL_checknumber(L, 2);
                float from_y = (float)lua.luaL_checknumber(L, 3);
                float to_x = (float)lua.luaL_checknumber(L, 4);
                float to_y = (float)lua.luaL_checknumber(L, 5);

                float duration = (float)lua.luaL_checknumber(L, 6);
                float delay = (float)lua.luaL_checknumber(L, 7);
                int method = lua.luaL_checkinteger(L, 8);

                TweenEvent event1 = obj.GetComponent<TweenEvent>();
                if (event1 == null)
                {
                    event1 = obj.AddComponent<TweenEvent>();
                }
                TweenEvent.TweenItem parmas = new TweenEvent.TweenItem();
                TweenEvent.ScaleAction action = new TweenEvent.ScaleAction();
                // Both ends reuse the object's current local z scale, so only x and y change: with
                // z = 1, arguments 1, 1, 2, 2 give (1,1,1) to (2,2,1).
                action.from = new Vector3(from_x, from_y, obj.transform.localScale.z);
                action.to = new Vector3(to_x, to_y, obj.transform.localScale.z);
                parmas.duration = duration;
                parmas.delay = delay;
                parmas.method = (UITweener.Method)method;
                parmas.action = action;
                parmas.type = TweenEvent.ActonType.Action_Scale;

                //启动前的延迟
                if (!lua.lua_isnoneornil(L, 9))
                {
                    parmas.runDelay = (float)lua.luaL_checknumber(L, 9);
                }

                if (!lua.lua_isnoneornil(L, 10))
                {
                    if (lua.lua_type(L, 10) == LUA_TSTRING)
                    {
                        //回调函数 
                        parmas.callLuaFun = lua.IntPtr2String(lua.lua_tostring(L, 10));
                        parmas.LuaState = L;
                    }
                    else if (lua.lua_type(L, 10) == LUA_TNUMBER)
                    {
                        parmas.style = (UITweener.Style)((int)lua.luaL_checknumber(L, 10));
                    }
                }

                event1.AddAction(parmas);
            }
            return 0;
        }

        //添加子节点
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int UIAddChildren(System.IntPtr L)
        {
            // Both arguments must be handles wrapping GameObjects; the object at index 1 goes
            // first and the one at index 2 second to DataCentre.AddChild, and if either is not a
            // GameObject nothing is added.
            IntPtr ptrRef1 = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref ptrRef1);
            GCHandle handle1 = GCHandle.FromIntPtr(ptrRef1);
            luaData dataHash1 = (luaData)handle1.Target;
            if (dataHash1.obj is GameObject)
            {
                GameObject obj = (GameObject)dataHash1.obj;

                IntPtr base_ptrRef = IntPtr.Zero;
                lua.lua_topointer_ptr(L, 2, ref base_ptrRef);
                GCHandle base_handle = GCHandle.FromIntPtr(base_ptrRef);
                luaData dataHash = (luaData)base_handle.Target;

                if(dataHash.obj is GameObject)
                {
                    Lua.DataCentre.AddChild((GameObject)dataHash1.obj, (GameObject)dataHash.obj);
                }
            }

            return 1;
        }

        //透明变化
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int AlphaTo(System.IntPtr L)
        {
            // Layout follows RotationTo: 2 and 3 are start and end alpha as floats, 4 duration, 5
            // delay, 6 method, 7 optional run delay, 8 optional callback name or style;
            // non-GameObject handles are ignored.
            IntPtr ptrRef = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref ptrRef);
            GCHandle handle = GCHandle.FromIntPtr(ptrRef);
            luaData dataHash = (luaData)handle.Target;
            if (dataHash.obj is GameObject)
            {
                GameObject obj = (GameObject)dataHash.obj;

                float from_alpha = (float)lua.luaL_checknumber(L, 2);
                float to_alpha = (float)lua.luaL_checknumber(L, 3);

                float duration = (float)lua.luaL_checknumber(L, 4);
                float delay = (float)lua.luaL_checknumber(L, 5);
                int method = lua.luaL_checkinteger(L, 6);

                TweenEvent event1 = obj.GetComponent<TweenEvent>();
                if (event1 == null)
                {
                    event1 = obj.AddComponent<TweenEvent>();
                }
                TweenEvent.TweenItem parmas = new TweenEvent.TweenItem();
                TweenEvent.AlphaAction action = new TweenEvent.AlphaAction();
                action.from = from_alpha;
                action.to = to_alpha;
                parmas.duration = duration;
                parmas.delay = delay;
                parmas.method = (UITweener.Method)method;
                parmas.action = action;
				parmas.type = TweenEvent.ActonType.Action_Alpha;
				
                //启动前的延迟
                if (!lua.lua_isnoneornil(L, 7))
                {
                    parmas.runDelay = (float)lua.luaL_checknumber(L, 7);
                }

                if (!lua.lua_isnoneornil(L, 8))
                {
                    if (lua.lua_type(L, 8) == LUA_TSTRING)
                    {
                        //回调函数 
                        parmas.callLuaFun = lua.IntPtr2String(lua.lua_tostring(L, 8));
                        parmas.LuaState = L;
                    }
                    else if (lua.lua_type(L, 8) == LUA_TNUMBER)
                    {
                        parmas.style = (UITweener.Style)((int)lua.luaL_checknumber(L, 8));
                    }
                }

                event1.AddAction(parmas);
            }

            return 0;
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int ClearAction(System.IntPtr L)
        {
            // Clears what the tween functions queued on the object's TweenEvent; if no tween was
            // ever added there is no component and the call does nothing.
            IntPtr ptrRef = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref ptrRef);
            GCHandle handle = GCHandle.FromIntPtr(ptrRef);
            luaData dataHash = (luaData)handle.Target;
            if (dataHash.obj is GameObject)
            {
                GameObject obj = (GameObject)dataHash.obj;
                TweenEvent event1 = obj.GetComponent<TweenEvent>();
                if (event1 != null)
                {
                    event1.ClearAction();
                }
            }
            return 0;
        }

        //获取widget的信息
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int GetWidgetInfo(System.IntPtr L)
        {

            IntPtr ptrRef = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref ptrRef);
            GCHandle handle = GCHandle.FromIntPtr(ptrRef);
            luaData dataHash = (luaData)handle.Target;

            // Argument 2 follows Lua truthiness through lua_toboolean: only nil and false give
            // false, so 0 turns includeChild on; omitting it leaves false.
            bool includeChild = false;
            //是否包含孩子节点
            if (!lua.lua_isnoneornil(L, 2))
            {
                includeChild = ((lua.lua_toboolean(L, 2) == 0) ? false : true);
            }

            if (dataHash.obj is GameObject)
            {
                GameObject obj = (GameObject)dataHash.obj;
                Rect rect = new Rect(0, 0, 0, 0);
                
                // The rect starts zeroed and is filled by UIManager.GetWidgetInfo; only its size
                // is returned, with position taken from the transform.
                UIManager.GetWidgetInfo(obj, ref rect, includeChild);

                // Four results in order: local x, local y, width and height; for example a rect
                // from xMin -50 to xMax 50 and yMin -20 to yMax 20 gives width 100 and height 40.
                // A non-GameObject handle returns none.
                lua.lua_pushnumber(L, obj.transform.localPosition.x);
                lua.lua_pushnumber(L, obj.transform.localPosition.y);
                lua.lua_pushnumber(L, rect.xMax - rect.xMin);
                lua.lua_pushnumber(L, rect.yMax - rect.yMin);

                return 4;
            }

            return 0;
        }

        //UIAnchor 位置修正
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        static void UIAnchorUpdate(GameObject obj)
        {
            // Walks the child hierarchy depth first, calling itself for each child of each visited
            // object.
            int count = obj.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                GameObject o = obj.transform.GetChild(i).gameObject;
                UIAnchorUpdate(o);
            }
        }

        //UIAnchor 位置修正
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int UpdateUIAnchorTranform(System.IntPtr L)
        {
            // Starts the recursive walk from the GameObject behind the handle; other object types
            // are skipped.
            IntPtr ptrRef = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref ptrRef);
            GCHandle handle = GCHandle.FromIntPtr(ptrRef);
            luaData dataHash = (luaData)handle.Target;
            if (dataHash.obj is GameObject)
            {
                GameObject obj = (GameObject)dataHash.obj;
                UIAnchorUpdate(obj);
            }

            return 0;
        }

        //延迟关卡的异步加载[显示资源加载进度界面]
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int ShowLoading(System.IntPtr L)
        {
            String text = lua.IntPtr2String(lua.lua_tostring(L, 1));
            //超时时间

            int loadtime = 30;
            // Argument 2 is an optional timeout replacing the default 30; the int cast truncates,
            // so 12.9 becomes 12, and a non-number gives 0 under lua_tonumber. The state L is
            // handed to the manager with the text.
            if (!lua.lua_isnoneornil(L, 2))
            {
                loadtime = (int)lua.lua_tonumber(L, 2);
            }

            UI.ResourceManager.GetInstance().ShowLoading(text, loadtime, L);

            return 0;
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int HideLoading(System.IntPtr L)
        {

            // Takes no Lua arguments and returns none; it only forwards to the resource manager.
            UI.ResourceManager.GetInstance().HideLoading();
            return 0;
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int LoadingTimeOut(System.IntPtr L)
        {
            UI.ResourceManager.GetInstance().LoadingTimeOut();
            return 0;
        }

        //弹出标准消息框
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int ShowMessageBox(System.IntPtr L)
        {
            // Arguments 1 to 3 are positional: text, caption and id. 4 and 5 are optional texts
            // defaulting to String.Empty and 6 an optional timeout defaulting to 0; L is passed on
            // to the manager with them.
            String text = lua.IntPtr2String(lua.lua_tostring(L, 1));
            String caption = lua.IntPtr2String(lua.lua_tostring(L, 2));
            int id = lua.lua_tointeger(L, 3);

            string noConfirmText = String.Empty;
            string noCancleText = String.Empty;
            int timeout = 0;

            if (!lua.lua_isnoneornil(L, 4))
            {
                noConfirmText = lua.IntPtr2String(lua.lua_tostring(L, 4));
            }

            if (!lua.lua_isnoneornil(L, 5))
            {
                noCancleText = lua.IntPtr2String(lua.lua_tostring(L, 5));
            }

            if (!lua.lua_isnoneornil(L, 6))
            {
                timeout = lua.lua_tointeger(L, 6);
            }

            UI.ResourceManager.GetInstance().ShowMessageBox(L, text, caption, id, noConfirmText, noCancleText, timeout);
            return 0;
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int OnMessageBox(System.IntPtr L)
        {
            // Stack order is command id, optional timeout, resource id, but the manager takes them
            // as resource id, command id, timeout. Positions are fixed, so argument 2 must be
            // given, even as nil, whenever argument 3 is used.
            int cmdID = lua.lua_tointeger(L, 1);
            int outoTime = 0;
            if (!lua.lua_isnoneornil(L, 2))
            {
                outoTime = lua.lua_tointeger(L, 2);
            }
            string resId = lua.IntPtr2String(lua.lua_tostring(L, 3));
            UI.ResourceManager.GetInstance().OnMessageBox(resId, cmdID, outoTime);

            return 0;
        }

        /// <summary>
        /// 显示Tip
        /// </summary>
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int OnShowTip(System.IntPtr L)
        {
            // Shows argument 1 as a tip through UIManager and returns no values.
            string msg = lua.IntPtr2String(lua.lua_tostring(L, 1));
            UIManager.ShowTipMessage(msg);
            return 0;
        }

        ///<summary>
        ///获取widget高度
        ///</summary>
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int GetWidgetHeight(System.IntPtr L)
        {
            IntPtr ptrRef = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref ptrRef);
            GCHandle handle = GCHandle.FromIntPtr(ptrRef);
            luaData dataHash = (luaData)handle.Target;
            // Expects a handle wrapping a UIWidget, not a GameObject as the tween functions do; a
            // UIWidget pushes its integer height as a Lua number and any other object pushes nil.
            if (dataHash.obj is UIWidget)
            {
                UIWidget obj = dataHash.obj as UIWidget;
                if (obj != null)
                {
                    int height = obj.height;
                    lua.lua_pushnumber(L, height);
                }
            }
            else
            {
                lua.lua_pushnil(L);
            }

            return 1;
        }

        ///<summary>
        ///获取widget宽度
        ///</summary>
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int GetWidgetWidth(System.IntPtr L)
        {
            IntPtr ptrRef = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref ptrRef);
            GCHandle handle = GCHandle.FromIntPtr(ptrRef);
            luaData dataHash = (luaData)handle.Target;
            // Same pattern as GetWidgetHeight, pushing the width instead.
            if (dataHash.obj is UIWidget)
            {
                UIWidget obj = dataHash.obj as UIWidget;
                if (obj != null)
                {
                    int width = obj.width;
                    lua.lua_pushnumber(L, width);
                }
            }
            else
            {
                lua.lua_pushnil(L);
            }

            return 1;
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int SetWidgetHeight(System.IntPtr L)
        {
            IntPtr ptrRef = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref ptrRef);
            GCHandle handle = GCHandle.FromIntPtr(ptrRef);
            luaData dataHash = (luaData)handle.Target;
            if (dataHash.obj is UIWidget)
            {
                UIWidget obj = dataHash.obj as UIWidget;
                if (obj != null)
                {
                    // The int cast truncates, so 120.7 sets 120, and a non-number argument 2 reads
                    // as 0 under lua_tonumber. Handles not wrapping a UIWidget are ignored.
                    int height = (int)lua.lua_tonumber(L, 2);
                    obj.height = height;
                }
            }
            return 0;
        }

        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int SetWidgetWidth(System.IntPtr L)
        {
            IntPtr ptrRef = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref ptrRef);
            GCHandle handle = GCHandle.FromIntPtr(ptrRef);
            luaData dataHash = (luaData)handle.Target;
            if (dataHash.obj is UIWidget)
            {
                UIWidget obj = dataHash.obj as UIWidget;
                if (obj != null)
                {
                    // Truncated the same way as SetWidgetHeight: 64.9 sets 64.
                    int width = (int)lua.lua_tonumber(L, 2);
                    obj.width = width;
                }
            }
            return 0;
        }

        ///<summary>
        ///Lua起协程
        ///</summary>
        [MonoPInvokeCallback(typeof(lua_CFunction))]
        public static int Ixvanor_StartCoroutine(System.IntPtr L)
        {
            // luaL_checknumber raises a Lua error unless arguments 2 and 3 are numbers, so both
            // timing values are required.
            IntPtr strRef = IntPtr.Zero;
            lua.lua_topointer_ptr(L, 1, ref strRef);
            //开始延迟
            float timedelay = (float)lua.luaL_checknumber(L, 2);
            //总时长
            float timecount = (float)lua.luaL_checknumber(L, 3);
            return 0;
        }
    }
}
