/*
 * Mission response for opcode 544. ReadJson adds nothing to the base read, so only ErrorID and
 * ErrorInfo are filled.
 */
using LitJson;

public class NetMissionPacket : BaseServerPacket
{
	private const int opCode = 544;
	public long sTime;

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
	}

	public static BaseServerPacket CreateMe(JsonData json)
	{
		NetMissionPacket packet = new NetMissionPacket();
		packet.ReadJson(json);
		return packet;
	}
}
