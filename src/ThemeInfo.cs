// The game's own ThemeInfo (missing from the first commit), written from its callers: the theme of
// the stage being played. DDGameManager sets it from the Main table's region_id when a run starts;
// the level spawner, skyboxes, bosses and the result screen (in the scene after the run) read it.
public class ThemeInfo : MonoSingleton<ThemeInfo>
{
	public LEVELTHEME__ m_Theme = LEVELTHEME__.MAX_;

	public LEVELTHEME__ theme
	{
		get { return m_Theme; }
	}

	// Kept across level loads, as DDGame is: the result scene after a run reads the theme of the
	// stage just played.
	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(this);
	}
}
