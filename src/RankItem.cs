/*
 * One ranking row parsed from JSON: the base fields come first, then strings for id, icon, name,
 * score and rank, with Date taken from the "level" key.
 */
using LitJson;

public class RankItem : AbsJsonObject
{
	public string ID;
	public string Icon;
	public string Name;
	public string Score;
	public string Date;
	public string Rank;
	public int Cityid;
	public int MapLevel;
	public virtual void ReadJson(JsonData aData)
	{
		base.ReadJson(aData);
		ID = ReadString("id",aData);
		Icon = ReadString("icon",aData);
		Name = ReadString("name",aData);
		Score = ReadString("score",aData);
		Date = ReadString("level",aData);
		Rank  = ReadString("rank",aData);
		Cityid = ReadInt("cityid", aData);
		// The key is "Maplevel", with a capital M.
		MapLevel = ReadInt("Maplevel", aData);
	}
}
