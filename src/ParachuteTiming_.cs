/// <summary>
/// When a character's parachute shows. DelayParachute reads the value: even is bridge-down, odd
/// bridge-up, and values from DrRp_Out_ on hide the parachute, so the values below it (0 and 1)
/// make it appear.
/// </summary>
public enum ParachuteTiming_ : int
{
	DrRp_Out_ = 2,
}
