/*
 * Keeps one shared registry that maps protocol message ids to lists of ProtocolBind entries, and
 * forwards network payloads for an id to each bound Lua state. A binding receives data only after
 * AddUIBind has registered it. OnFetchEvent pushes the protocol name, the raw bytes and a Lua
 * snippet string, then calls the Lua function FecthBindUI with those three arguments.
 */
using LuaInterface;
using System.Collections.Generic;
using System;

namespace Game
{
    public class UIBindFetch
    {
        private Dictionary<uint, List<ProtocolBind>> bindMap = new Dictionary<uint, List<ProtocolBind>>();
        private UIBindFetch() { }
        static UIBindFetch uiBindFetch = null;
        /// <summary>
        /// Creates the single instance lazily on the first call and returns that same object on
        /// every later call.
        /// </summary>
        public static UIBindFetch GetInstance()
        {
            if (uiBindFetch == null)
            {
                uiBindFetch = new UIBindFetch();
            }
            return uiBindFetch;
        }
        /// <summary>
        /// Duplicates are found by bingProKey within one message id: a later item with an equal key
        /// is dropped silently and the first one stays.
        /// </summary>
        public void AddUIBind(uint msgId, ProtocolBind item)
        {
            if (!bindMap.ContainsKey(msgId))
            {
                List<ProtocolBind> list = new List<ProtocolBind>();
                list.Add(item);
                bindMap.Add(msgId, list);
            }
            else
            {
                List<ProtocolBind> list = bindMap[msgId];
                foreach (ProtocolBind tmp in list)
                {
                    if (tmp.bingProKey == item.bingProKey)
                    {
                        return;
                    }
                }
                list.Add(item);
            }
        }
        public void OnFetchEvent(uint msgId, byte[] ba)
        {
            uint i = msgId;
            if (bindMap.ContainsKey(i))
            {
                List<ProtocolBind> list = bindMap[i];
                foreach (ProtocolBind tmp in list)
                {
                    LuaState luaState = tmp.GetBindLuaState();

                    LuaState.PushArg(tmp.EProtocolName, luaState.GetLuaState().L);
                    LuaState.PushNetData(ba, luaState.GetLuaState().L);

                    // For example, the EProtocolName "Login" gives the string " return
                    // Protocol.Login()", which is passed as the third argument.
                    String strdo = " return Protocol." + tmp.EProtocolName + "()";
                    LuaState.PushArg(strdo, luaState.GetLuaState().L);

                    LuaState.CallFunc("FecthBindUI", luaState.GetLuaState().L, 3);
                }
            }
        }
    }
}
