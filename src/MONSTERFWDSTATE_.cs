/// <summary>
/// States of Monster_Normal's FSM; each StateMonFwd_* class returns one as its StateID.
/// </summary>
public enum MONSTERFWDSTATE_ : int
{
	IDLE_ = 0,
	MOVE_,
	READY_ATTACK_,
	MELEE_ATTACK_,
	SHOOT_,
	RUNAWAY_,
	HITTED_,
	DODGESTONE_,
	FALL_,
	RETURN_JUMP_,
	DEAD_,
}
