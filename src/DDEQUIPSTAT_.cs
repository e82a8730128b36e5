/// <summary>
/// Equipment stat indices 0–2, with STATS_MAX_ = 3 as their count.
/// </summary>
public enum DDEQUIPSTAT_ : int
{
	Hp = 0,
	MeleeAttack,
	SkillAttack,
	STATS_MAX_,
}
