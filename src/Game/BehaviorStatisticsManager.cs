namespace Game
{
	/// <summary>
	/// The name the Lua bindings (UIGame) use for the global analytics wrapper; GetInstance is the
	/// global one's, so both names reach the same instance.
	/// </summary>
	public class BehaviorStatisticsManager : global::BehaviorStatisticsManager
	{
	}
}
