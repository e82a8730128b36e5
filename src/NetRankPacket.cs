/*
 * Rank response for opcode 528. ReadJson reads the base errors, then turns weekRanks into My and
 * nearRanks into rank, parsing each element with RankItem.ReadJson, and stores myOffset in
 * MyOffset.
 */
using LitJson;

public class NetRankPacket : BaseServerPacket
{
	private const int opCode = 528;
	public long sTime;
	public RankItem[] rank;
	public RankItem[] My;
	public int MyOffset;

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

		// A null list yields an empty array rather than null; for example, three weekRanks entries
		// give My.Length 3.
		if (aData["weekRanks"]!=null)
		{
			My = new RankItem[aData["weekRanks"].Count];
			for (int i = 0; i < aData["weekRanks"].Count; i++)
			{
				My[i] = new RankItem();
				My[i].ReadJson(aData["weekRanks"][i]);
			}
		}
		else
		{
			My = new RankItem[0];
		}
		if (aData["nearRanks"]!=null)
		{
			rank = new RankItem[aData["nearRanks"].Count];
			for (int i = 0; i < aData["nearRanks"].Count; i++)
			{
				rank[i] = new RankItem();
				rank[i].ReadJson(aData["nearRanks"][i]);
			}
		}
		else
		{
			rank = new RankItem[0];
		}
		// 0 is passed as the fallback for myOffset.
		MyOffset = AbsJsonObject.ReadInt("myOffset",aData,0);
	}

	public static BaseServerPacket CreateMe(JsonData json)
	{
		NetRankPacket packet = new NetRankPacket();
		packet.ReadJson(json);
		return packet;
	}
}
