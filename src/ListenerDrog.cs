/*
 * Logs each NGUI drag delta on this object and, when a Lua function and state are set, calls that
 * function with the dragged GameObject.
 */
using UnityEngine;
using LuaInterface;

public class ListenerDrog : ListenerEventBase
{
    public ListenerDrog()
        : base()
    {

    }
    void OnDrag(Vector2 delta)
    {
        CLogger.Log("OnDrag  --> " + delta);
        if (!string.IsNullOrEmpty(base.LuaDoFunction) && base.LuaState != null)
        {
            base.LuaState.PushArg(base.gameObject, "UnityEngine.GameObject");
            base.LuaState.CallFunc(base.LuaDoFunction);
        }
    }

}
