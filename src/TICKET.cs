/// <summary>
/// Play-ticket recharge state that DDGame.UpdateKeyChargeTime fills: the ticket count as text,
/// the time left as "mm:ss", and the same time in milliseconds.
/// </summary>
public class TICKET
{
	public string Count;
	public string Time;
	public double TotalMilliSecond;
}
