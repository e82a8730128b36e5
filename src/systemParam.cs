// The game's own systemParam (missing from the first commit), written from its callers: the four
// text columns of one System_Parameter row, which DDGame reads as strings or numbers.
public class systemParam
{
	public string param1 = string.Empty;
	public string param2 = string.Empty;
	public string param3 = string.Empty;
	public string param4 = string.Empty;
}
