/// <summary>
/// The two sides of a PVP match; Team_Max is the count and "no side".
/// </summary>
public enum PvPTeam : int
{
	Team_A = 0,
	Team_B,
	Team_Max,
}
