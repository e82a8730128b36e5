/*
 * Abstract base for decoded server responses: subclasses supply an opcode, and ReadJson calls
 * BaseInfo, which fills ErrorID from "errorId" with NetworkSetting.NET_ERROR_NO as the fallback
 * and ErrorInfo from "errorMessage".
 */
using UnityEngine;
using LitJson;

public abstract class BaseServerPacket : BasePacket
{
	public int ErrorID;
	public string ErrorInfo;
	public string[] ShowInfo;

	public abstract int GetOpcode();

	protected BaseServerPacket()
	{
	}

	public virtual void ReadJson(JsonData aData)
	{
		BaseInfo(aData);
	}

	public void BaseInfo(JsonData json)
	{
		if(json == null)
		{
			ErrorID = -1;
		}
		ErrorID = AbsJsonObject.ReadInt("errorId",json,NetworkSetting.NET_ERROR_NO);
		ErrorInfo = AbsJsonObject.ReadString("errorMessage", json, null);
	}
}
