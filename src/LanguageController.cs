/*
 * Loads the language file chosen in currentLanguage once, at Start.
 */
using UnityEngine;

public class LanguageController : MonoBehaviour
{
	public Language currentLanguage = Language.English;

	void Start ()
	{
		LanguageManager.LoadLanguageFile(currentLanguage);
	}


}
