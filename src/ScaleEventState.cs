/// <summary>
/// Steps of FloatingUI_ScaleEvent's pop: grow, shrink back, rest, or switched off.
/// </summary>
public enum ScaleEventState : int
{
	Normal_ = 0,
	On_BigScale_,
	On_ReturnNormal_,
	Off_,
}
