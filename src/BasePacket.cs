/*
 * Base packet types. BasePacket carries an id, an opCode and raw JSON text, and BaseClientPacket
 * adds the device id and a request URL that subclasses compute.
 */
using UnityEngine;

/**
 * @class BasePacket
 * @brief basePacket class.
 *
 * BasePacket class.
 */
public abstract class BasePacket {
	protected int id;
	public int opCode;
	protected string mJsonString;

	public string GetJsonString(){
		return mJsonString;
	}
	
	public void SetJsonString(string aJson){
		mJsonString = aJson;
	}
};

/**
 * @class BaseClientPacket
 * @brief 客户端基础数据句柄.
 *
 * BaseClientPacket class.
 */
public abstract class BaseClientPacket : BasePacket {
	protected string method;
	protected string iUrl;
	public string imei;
	
	public BaseClientPacket(string deviceID){
		imei = deviceID;
	}
	
	protected virtual void InvokeMethod(params object[] a_params){
		
	}
	
	/// <summary>
	/// Passes this packet to InvokeMethod so that an override can fill iUrl first. With the base
	/// method, which does nothing, iUrl is returned as it already was.
	/// </summary>
	public string GetUrl(){
		InvokeMethod(this);
		return iUrl;
	}
};
