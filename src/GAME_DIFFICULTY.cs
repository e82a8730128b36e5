/// <summary>
/// Stage difficulty: story level / stages per page, capped at Hardest. The value also indexes
/// the three difficulty colours and buttons of UI_ScrollStage.
/// </summary>
public enum GAME_DIFFICULTY : int
{
	Normal = 0,
	Hard,
	Hardest,
}
