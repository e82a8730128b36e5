/// <summary>
/// How a familiar summoned by a DarkMage moves: stays put, orbits its master, or runs in from a
/// spawn point.
/// </summary>
public enum FAMILIAR_ACT_TYPE_ : int
{
	IDLE_ = 0,
	ORBIT_,
	SPAWN_,
}
