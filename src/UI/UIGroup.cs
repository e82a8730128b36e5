/*
 * Wraps one UI window: its root GameObject, its id, a Lua state and the resources it needs.
 * Setting Show loads the resources on the first show only and toggles the object. It also calls
 * Lua functions named from the id plus the suffix _onShow or _onHide.
 */
using UnityEngine;
using LuaInterface;
using System.Collections.Generic;
using System;

namespace UI
{
    public class UIGroup
    {
        public string id;
        public GameObject u3dInstance = null;
        public Game.LuaState luaState;
        public UIGroup(Game.LuaState l)
        {
            this.luaState = l;
        }
        public Game.LuaState GetGameLua()
        {
            return this.luaState;
        }
        /// <summary>
        /// Goes through GetGameLua, so it needs the luaState given to the constructor.
        /// </summary>
        public IntPtr GetLuaState()
        {
            return GetGameLua().GetLuaState().L;
        }

        private bool mIsShow = false;

        private bool isLoadRes = false;
        public List<ResourceBase> resourceData = new List<ResourceBase>();
        public bool Show
        {
            get { return mIsShow; }
            set
            {
                // Assigning the current value does nothing, so the Lua callbacks fire only on a
                // real change.
                if (mIsShow == value)
                {
                    return;
                }
                mIsShow = value;
                if (mIsShow)
                {
                    // isLoadRes stays true after the first show, so later shows skip Load.
                    if (!this.isLoadRes)
                    {
                        this.isLoadRes = true;
                        foreach (ResourceBase bundle in this.resourceData)
                        {
                            bundle.Load();
                        }
                    }
					// The object is activated before _onShow runs; on hide, _onHide runs while the
					// object is still active.
					u3dInstance.SetActive(mIsShow);
                    InvokeMethod(id + "_onShow");//激活时发送onshow 方法
                }
                else
                {
					// The true argument also reaches inactive children, so every model container
					// stops its animation before hiding.
					UIModelAutoContainer[] ary = u3dInstance.GetComponentsInChildren<UIModelAutoContainer>(true);
					foreach (UIModelAutoContainer it in ary){
						it.ClearAnimation();
					}
                    InvokeMethod(id + "_onHide");//隐藏时发送onhide 方法

					u3dInstance.SetActive(mIsShow);

                }
            }
        }
        /// <summary>
        /// For example, id "Bag" calls Bag_onShow with no arguments. A view, when given, is pushed
        /// under the type name View before param.
        /// </summary>
        public void InvokeMethod(string name, UnityEngine.Object view = null, string param = null)
        {
            if (!string.IsNullOrEmpty(name) && name.Length > 0)
            {
                if (view != null)
                {
                    luaState.PushArg(view, "View");
                }
                if (param != null)
                {
                    luaState.PushArg(param);
                }
                luaState.CallFunc(name);
            }
        }
    }
}
