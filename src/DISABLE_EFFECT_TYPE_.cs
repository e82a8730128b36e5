namespace DEFINE
{
	/// <summary>
	/// How a pooled DDEffect is turned off. MANUAL_ keeps the disable time set on the effect; any
	/// other value (0, an effect left unset) takes the longest duration of its particle systems.
	/// </summary>
	public enum DISABLE_EFFECT_TYPE_ : int
	{
		MANUAL_ = 1,
	}
}
