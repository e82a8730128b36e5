/// <summary>
/// States of Familiar's FSM; each StateFamiliar_* class returns one as its StateID.
/// </summary>
public enum FAMILIARSTATE_ : int
{
	APPEAR_ = 0,
	IDLE_,
	READY_ATTACK_,
	ATTACK_ORBIT_,
	HITTED_,
	DODGESTONE_,
	DEAD_,
}
