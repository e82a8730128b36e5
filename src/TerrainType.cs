/// <summary>
/// Terrain of the map being edited: forward, side, helical (luoxuan) or bridge (qiao).
/// </summary>
public enum TerrainType : int
{
	Terrain_Foward = 0,
	Terrain_Side,
	Terrain_luoxuan,
	Terrain_Qiao,
}
