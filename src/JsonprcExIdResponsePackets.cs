/*
 * Response for opcode 241 carrying sign, sid, cVer, uid and upRq. CreateMe builds it straight from
 * the JSON, and GetOpcode and the static GetStaticID return the same constant.
 */
using LitJson;

public class JsonprcExIdResponsePackets : BaseServerPacket {
	private const int opCode = 241;
	public string sign;
	public int uid;
	public string sid;
	public string cVer;
	public int upRq;
	
	public override int GetOpcode()
	{
		return opCode;
	}

	public static int GetStaticID()
	{
		return opCode;
	}
	
	public static BaseServerPacket CreateMe(JsonData json)
	{
		// CreateMe reads the fields here without calling ReadJson, so ErrorID and ErrorInfo stay
		// at 0 and null.
		JsonprcExIdResponsePackets packet = new JsonprcExIdResponsePackets();
		packet.sign = AbsJsonObject.ReadString("sign", json);
		packet.sid = AbsJsonObject.ReadString("sid", json);
		packet.cVer = AbsJsonObject.ReadString("cVer", json);
		packet.uid = AbsJsonObject.ReadInt("uid", json);
		packet.upRq = AbsJsonObject.ReadInt("upRq", json);
		return packet;
	}
	
}
