/// <summary>
/// Mission of one stage section, from the stage table's text. TYPE_MAX_ is an unknown text; MAX_
/// is the same value, checked as "no mission target".
/// </summary>
public enum DD_Stage_Mission_Type_ : int
{
	Wanted_ = 0,
	Boss_,
	Hunt_,
	Collect_,
	Resque_,
	TYPE_MAX_,

	MAX_ = TYPE_MAX_,
}
