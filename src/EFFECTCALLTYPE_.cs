/// <summary>
/// How DDEffectCaller.Play() places its effect. ATTACH_ and FOLLOW_ are one value: the effect is
/// attached to the caller's target. ROOT_ plays it at the target position plus the offset.
/// </summary>
public enum EFFECTCALLTYPE_ : int
{
	ATTACH_ = 0,
	ROOT_,

	FOLLOW_ = ATTACH_,
}
