/// <summary>
/// Unlock conditions: None = 0 and PlayerLevel = 1, with LOCKCODE_MAX_ = 2.
/// </summary>
public enum DDLOCKCODE_ : int
{
	None = 0,
	PlayerLevel,
	LOCKCODE_MAX_,
}
