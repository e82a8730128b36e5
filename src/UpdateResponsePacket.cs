/*
 * Response with opcode 0 that keeps the whole JSON object as tUpdateJD after the base read, so
 * fields beyond the error ones stay available.
 */
using LitJson;

public class UpdateResponsePacket : BaseServerPacket
{
	private const int opCode = 0;
	public JsonData tUpdateJD;
		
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
		tUpdateJD = aData;
	}
	
	public static BaseServerPacket CreateMe(JsonData json)
	{
		UpdateResponsePacket packet = new UpdateResponsePacket();
		packet.ReadJson(json);
		return packet;
	}

}
