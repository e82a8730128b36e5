/// <summary>
/// Pet classes by the data's names "Attacker" and "Helper"; Class_Max_ is an unknown name.
/// </summary>
public enum PETCLASS_ : int
{
	Attacker_ = 0,
	Helper_,
	Class_Max_,
}
