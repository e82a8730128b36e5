/// <summary>
/// Two timing choices for a state change: NEXTFRAME_ = 0 and NOW_ = 1.
/// </summary>
public enum CHANGESTATEMODE_ : int
{
	NEXTFRAME_ = 0,
	NOW_,
}
