/// <summary>
/// Item pictures the tutorial NPC can show, in the order the item tutorials teach them (TS_05
/// to TS_08); None (0) hides the picture.
/// </summary>
public enum Tutorial_Item_List : int
{
	None = 0,
	Heal,
	Shield,
	Dash,
	Magnet,
}
