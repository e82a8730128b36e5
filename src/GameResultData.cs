// The game's own GameResultData (missing from the first commit), written from its callers: the
// outcome of the last run that the result screen shows.
public class GameResultData
{
	public bool gameClear = false;
	// Percent of the stage's missions done; DDGame.GetGrade turns it into a grade.
	public int clearRate = 0;
	// Seconds the run took.
	public int playTime = 0;
	public int addExp = 0;
	// One flag per party slot.
	public bool[] isCharacterLevelup = new bool[3];
	public int stageRewardCoin = 0;
	public int ingameRewardCoin = 0;
}
