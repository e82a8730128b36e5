/*
 * Sign-in response for opcode 560. ReadJson reads the base errors and stores the "result" string
 * as NickCode, and CreateMe builds and fills the packet in one step.
 */
using LitJson;

public class NetSignInPacket : BaseServerPacket {
	private const int opCode = 560;
	public long sTime;
	public string NickCode;
	
	public override int GetOpcode()
	{
		return opCode;
	}
	
	public static int GetStaticID()
	{
		return opCode;
	}
	
	public virtual void ReadJson(JsonData aData)
	{
		base.ReadJson(aData);
		NickCode = AbsJsonObject.ReadString("result",aData);
		
	}
	
	public static BaseServerPacket CreateMe(JsonData json)
	{
		NetSignInPacket packet = new NetSignInPacket();
		packet.ReadJson(json);
		return packet;
	}
}
