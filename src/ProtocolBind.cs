using UnityEngine;
using Game;

/// <summary>
/// A UI component (read from the UI XML) that binds a widget to a network message: UiRead registers
/// it with UIBindFetch under MSG_ID and tells Lua about it; on that message UIBindFetch calls
/// FecthBindUI in the state it was bound to.
/// </summary>
public class ProtocolBind : MonoBehaviour
{
	public uint MSG_ID = 0;
	public string EProtocolName = "";
	public string bingProKey = "";
	public string ProtocolField = "";
	public string EComponentName = "";
	public string EComponentName_Fun = "";
	public string AssignmentFun = "";
	public string ChildGameObject = "";
	public string fullName = "";

	private LuaState bindLuaState;

	public void SetBindLuaState(LuaState luaState)
	{
		bindLuaState = luaState;
	}

	public LuaState GetBindLuaState()
	{
		return bindLuaState;
	}
}
