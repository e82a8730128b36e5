// The game's own StageData (missing from the first commit), written from its callers: one row of
// the Main table as DDGameDataParser hands it out to the stage select, the mission text at the
// start of a run and the result screen.
public class StageData
{
	public int stageID;
	// The stage's number within its theme, counted from 1.
	public int stageNumber;
	public LEVELTHEME__ theme = LEVELTHEME__.MAX_;
	public string name = string.Empty;
	// The stage is open once the player's storyLevel reaches it.
	public int activeStory;
	public string targetDesc = string.Empty;

	// The two star conditions of the stage and their texts.
	public int s_cond1;
	public int s_cond2;
	public string s_desc1 = string.Empty;
	public string s_desc2 = string.Empty;

	// Seconds the stage gives before time runs out.
	public int clearTime;
}
