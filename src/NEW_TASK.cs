namespace PROTOCOL.GAME
{
	/// <summary>
	/// New-feature tutorial task IDs: the value is the task's "NewTaskStep_" key and the ID passed
	/// to the UI script. USER_SKILL_USE_ is the skill prompt of stage 1, P_USER_SKILL_USE_ that of
	/// stage 2.
	/// </summary>
	public enum NEW_TASK : int
	{
		USER_SKILL_USE_ = 0,
		P_USER_SKILL_USE_,
	}
}
