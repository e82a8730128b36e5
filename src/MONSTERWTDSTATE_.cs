/// <summary>
/// States of Monster_Wanted's FSM; each StateMonWtd_* class returns one as its StateID.
/// </summary>
public enum MONSTERWTDSTATE_ : int
{
	Idle = 0,
	Run,
	Attack,
	AimAttack,
	Hit,
	Grueling,
	Fall,
	Dead,
}
