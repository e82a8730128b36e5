/*
 * Routes NGUI input events to Lua: submit calls LuaDoFunction and focus calls LuaFocusFunction,
 * each with the input's GameObject as the argument.
 */
using UnityEngine;
using LuaInterface;

public class ListenerInput : ListenerEventBase
{
    public string LuaFocusFunction = "";
    public ListenerInput() :
        base()
    {
    }

    void Start()
    {
        // Only submit is wired up here, and only when a UIInput is on the same object.
        UIInput uibt = base.gameObject.GetComponent<UIInput>();

        if (uibt != null)
        {
            EventDelegate.Add(uibt.onSubmit, new EventDelegate.Callback(Submit));
        }

    }

    /// <summary>
    /// OnFocus is not subscribed in Start; it runs only when something else invokes it.
    /// </summary>
    public void OnFocus()
    {
        if (!string.IsNullOrEmpty(this.LuaFocusFunction) && this.LuaState!=null)
        {
            this.LuaState.PushArg(base.gameObject, "UnityEngine.GameObject");
            this.LuaState.CallFunc(this.LuaFocusFunction);
        }
    }
    public void Submit()
    {

        if (!string.IsNullOrEmpty(this.LuaDoFunction) && this.LuaState != null)
        {
            this.LuaState.PushArg(base.gameObject, "UnityEngine.GameObject");
            this.LuaState.CallFunc(this.LuaDoFunction);
        }
    }
}
