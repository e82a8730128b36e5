/// <summary>
/// Items bought before a run. DDGame walks them as 0, 1, 2 and UI_BuffIcon from HEALTH_UP_ up to
/// TOTAL, the count.
/// </summary>
public enum DD_INGAME_CONSUME_ITEM : int
{
	HEALTH_UP_ = 0,
	ATTACK_UP_,
	COOLDOWN_,
	TOTAL,
}
