/// <summary>
/// Told by Background_Focus when the player taps the dimmed background it showed.
/// </summary>
public interface IBackgroundFocusListener
{
	void ClickBackground();
}
