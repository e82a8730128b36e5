/// <summary>
/// Where collect-mission objects come from; TYPE_MAX_ is none or an unknown name.
/// </summary>
public enum DD_Collect_Allocate_Type_ : int
{
	LvDesign_ = 0,
	Prop_,
	Monster_,
	TYPE_MAX_,
}
