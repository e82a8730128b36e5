// The game's own CAccountInfo (missing from the first commit), written from its callers: the
// account summary DDPlayer keeps in PlayerPrefs (through DDUtility) per account GUID.
[System.Serializable]
public class CAccountInfo
{
	public long coin;
	public int level;
	public long cash;
	public uint leader_id;
	public int leader_level;
}
