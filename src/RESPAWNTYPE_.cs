/// <summary>
/// Where a trap trigger places what it spawns: relative to the party or to the trigger.
/// </summary>
public enum RESPAWNTYPE_ : int
{
	CHASE_X_HERO_ = 0,
	TRIGGERPOS_,
}
