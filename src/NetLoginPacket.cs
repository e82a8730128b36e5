/*
 * Login response for opcode 512. CreateMe runs ReadJson, which reads the base error fields first
 * and then the service time, the user id and the nickname.
 */
using LitJson;

public class NetLoginPacket : BaseServerPacket
{
	private const int opCode = 512;
	public long sTime;
	public int ID;
	public string NickName;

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
		// 0L is passed as the fallback for serviceTime.
		sTime = AbsJsonObject.ReadLong("serviceTime",aData,0L);
		ID = AbsJsonObject.ReadInt("user",aData);
		NickName = AbsJsonObject.ReadString("nickName",aData);

	}

	public static BaseServerPacket CreateMe(JsonData json)
	{
		NetLoginPacket packet = new NetLoginPacket();
		packet.ReadJson(json);
		return packet;
	}
}
