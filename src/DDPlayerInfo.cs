using CodeStage.AntiCheat.ObscuredTypes;

// The game's own DDPlayerInfo (missing from the first commit), written from its callers: the
// player's account values that DDPlayer holds (level and exp, currencies, play tokens, story
// progress and name).
public class DDPlayerInfo
{
	public ObscuredInt level = 1;
	public ObscuredInt exp = 0;
	// Exp at which the current level started and at which the next one starts.
	public ObscuredInt lastReqExp = 0;
	public ObscuredInt reqExp = 0;

	public long coin = 0L;
	public long cash = 0L;
	public ObscuredInt friendShip = 0;

	public ObscuredInt playToken = 0;
	// UTC ticks of the last token charge.
	public long tokenSpawnTime = 0;

	// The last stage cleared in story order.
	public ObscuredInt storyLevel = 0;
	public string socialName = string.Empty;
}
