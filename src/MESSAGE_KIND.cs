/// <summary>
/// Kinds of message box that MessageBoxController shows.
/// </summary>
public enum MESSAGE_KIND : int
{
	CASH_CHARGE = 0,
}
