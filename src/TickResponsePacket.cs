/*
 * Tick response for opcode 10496. ReadJson reads the base errors, then "sTime" with -1 as the
 * fallback, and stores the "user" value in Role.
 */
using LitJson;

public class TickResponsePacket:BaseServerPacket {
	private const int opCode = 10496;
	public long sTime;
	public int Role;
	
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
		// The -1 fallback differs from the 0 that NetLoginPacket uses for its service time.
		sTime = AbsJsonObject.ReadLong("sTime",aData,-1L);
		Role = AbsJsonObject.ReadInt("user",aData);
		
	}
	
	public static BaseServerPacket CreateMe(JsonData json)
	{
		TickResponsePacket packet = new TickResponsePacket();
		packet.ReadJson(json);
		return packet;
	}
}
