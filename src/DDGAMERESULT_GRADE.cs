/// <summary>
/// Result grades from Grade_S_ = 0 down to Grade_C_ = 3; Grade_Max_ = 4.
/// </summary>
public enum DDGAMERESULT_GRADE : int
{
	Grade_S_ = 0,
	Grade_A_,
	Grade_B_,
	Grade_C_,
	Grade_Max_
}
