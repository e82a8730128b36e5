using CodeStage.AntiCheat.ObscuredTypes;

// The game's own GachaPayData (missing from the first commit), written from its callers: the price
// of one lucky draw, paid in the currency whose CurrencyType number is payment.
public class GachaPayData
{
	public int payment = (int)CurrencyType.Gold;
	public ObscuredInt pay = 0;
}
