/// <summary>
/// Tutorial NPCs that the dialog can switch to.
/// </summary>
public enum NPC_NAME : int
{
	NPC_rex = 0,
	NPC_lucy,
}
