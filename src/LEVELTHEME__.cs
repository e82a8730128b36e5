/// <summary>
/// Stage themes in the order of the Main table's region_id (1 Town, 2 Forest, 3 Catacomb). The
/// value indexes the theme buttons and levelThemeDataList; MAX_ is the count and also "no theme".
/// </summary>
public enum LEVELTHEME__ : int
{
	Town = 0,
	Forest,
	Catacomb,
	MAX_,
}
