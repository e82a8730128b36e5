/*
 * Calls a Lua function each time the NGUI toggle on this object changes, passing the GameObject
 * and then the toggle's new value.
 */
using UnityEngine;
using LuaInterface;

public class ListenerToggle : ListenerEventBase{
    public ListenerToggle()
        : base()
    {
	}
	void Start()
	{
        UIToggle uibt = base.gameObject.GetComponent<UIToggle>();
        
        if (uibt != null)
        {
            EventDelegate.Add(uibt.onChange, new EventDelegate.Callback(OnActivate));
        }
    }

	public void OnActivate()
	{
        if(!string.IsNullOrEmpty(this.LuaDoFunction)  && this.LuaState!=null)
		{
            this.LuaState.PushArg(base.gameObject, "UnityEngine.GameObject");
            // UIToggle.current is the toggle whose onChange is being dispatched, so it is only
            // meaningful inside this callback.
            UIToggle toggle = UIToggle.current;
            this.LuaState.PushArg(toggle.value);
            this.LuaState.CallFunc(this.LuaDoFunction);
		}
    }
}
