/*
 * Holds the Lua function name and the Lua state that the listener components share; subclasses
 * read them when an event fires.
 */
using UnityEngine;
using LuaInterface;
using Game;

public class ListenerEventBase : MonoBehaviour
{
    private WriteByteArray m_dataStream;
    public string Id = "";
    public string LuaDoFunction = "";
	protected Game.LuaState LuaState;
    /// <summary>
    /// The getter creates an empty WriteByteArray on first read, even after null was assigned, so
    /// it never returns null.
    /// </summary>
    public WriteByteArray dataStream
    {
        get
        {
            if (this.m_dataStream == null)
            {
                this.m_dataStream = new WriteByteArray();
            }
            return this.m_dataStream;
        }
        set
        {
            this.m_dataStream = value;
        }
    }

	/// <summary>
	/// Until this is called, subclasses skip their Lua calls.
	/// </summary>
	public void SetLuaState(Game.LuaState luaState)
	{
		LuaState = luaState;
	}
    void Start()
    {
    }

}
