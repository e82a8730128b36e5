/// <summary>
/// Languages that LanguageManager can load.
/// </summary>
public enum Language : int
{
	English = 0,
}
