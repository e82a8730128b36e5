/// <summary>
/// Whether DDGame tracks ticket recharge for notifications; it starts DISABLE.
/// </summary>
public enum PUSH_STATUS : int
{
	DISABLE = 0,
	ENABLE,
}
