/*
 * Forwards NGUI button clicks to a named Lua function, passing the clicked GameObject as its only
 * argument.
 */
using UnityEngine;
using LuaInterface;


public class ListenerButton : ListenerEventBase
{

    public bool allowPress = false;

    public ListenerButton()
        : base()
	{
	}

    /// <summary>
    /// Prefers UIButton.onClick; otherwise it subscribes to the lSend event of a UIButtonMessage on
    /// the same object.
    /// </summary>
    void Start()
    {
        UIButton uibt = base.gameObject.GetComponent<UIButton>();

        if (uibt != null)
        {
            EventDelegate.Add(uibt.onClick, new EventDelegate.Callback(OnBtnClick));
        }
        else
        {
            UIButtonMessage btMsg = base.gameObject.GetComponent<UIButtonMessage>();
            btMsg.lSend += OnBtnClick;
        }

    }

    public void OnBtnClick()
    {
        // Nothing is called until SetLuaState has supplied a state and LuaDoFunction is set.
        if (!string.IsNullOrEmpty(this.LuaDoFunction) && this.LuaState!=null)
        {
            this.LuaState.PushArg(base.gameObject, "UnityEngine.GameObject");
            this.LuaState.CallFunc(this.LuaDoFunction);
        }
    }
}
