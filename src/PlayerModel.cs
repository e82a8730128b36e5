// The game's own PlayerModel (missing from the first commit), written from its callers: one
// character as the server hands it to the lobby (UIGame.InitGamePlayerData): its id, prefab name,
// level and worn parts. strAnotherEquipPrefab holds the weapon, head and body prefab paths, in that
// order.
public class PlayerModel
{
	public uint PID;
	public string prefab = string.Empty;
	public int Level = 1;

	public int WeaponID;
	public int HeadID;
	public int BodyID;
	public string[] strAnotherEquipPrefab = new string[3];
}
