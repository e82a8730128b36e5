// The game's own LevelThemeData (missing from the first commit), written from its callers: one row
// of the Stage_Region table, as DDGameDataParser.levelThemeDataList and GetThemeInfo hand it out to
// the theme buttons and stage lists.
public class LevelThemeData
{
	public LEVELTHEME__ theme = LEVELTHEME__.MAX_;
	public int regionID;
	public string name = string.Empty;
	public string description = string.Empty;
	// The theme is open once the player's storyLevel reaches it.
	public int activeStory;
}
