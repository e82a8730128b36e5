/// <summary>
/// Pet upgrade kinds by the data's names "stat", "act_cycle" and "any"; Type_Max_ is an unknown
/// name.
/// </summary>
public enum PETUPGRADETYPE_ : int
{
	Stat_ = 0,
	ActCycle_,
	Any,
	Type_Max_,
}
