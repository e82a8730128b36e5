using static UI.ResourceManager;

using Map;

using static Boss;

using DDGAMEMODEInterface;

/// <summary>
/// Max_ is the count.
/// </summary>
public enum BOSSMOVESTATE_ : int
{
	World_ = 0,		// ==> 월드맵 이동
	Local_,			// ==> 로컬맵 이동
	Max_,
}
