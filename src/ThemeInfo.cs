// The game's own ThemeInfo (missing from the first commit), written from its callers: the theme of
// the stage being played. DDGameManager sets it from the Main table's region_id when a run starts;
// the level spawner, skyboxes, bosses and the result screen read it.
public class ThemeInfo : MonoSingleton<ThemeInfo>
{
	public LEVELTHEME__ m_Theme = LEVELTHEME__.MAX_;

	public LEVELTHEME__ theme
	{
		get { return m_Theme; }
	}
}
