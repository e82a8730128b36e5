using UnityEngine;
using LuaInterface;
using UI;
using Game;

/// <summary>
/// Serialized binding fields only, with no behaviour of its own.
/// </summary>
public class UIBindProtocol : MonoBehaviour
{

    public int msg_id = 0; //协议号
    public string ui_fullName = "";

    private bool isInit = false;
    public string bindUI = "";
    public string bindValue = "";
    public string ProtocolName = "";

	// Use this for initialization
	void Start () 
    {
	   
	}
	
	// Update is called once per frame
	void Update () 
    {
	    
	}
}
