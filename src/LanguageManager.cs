// The game's own LanguageManager (missing from the first commit), written from its callers:
// LanguageController loads the texts of a language at start, and the Lua UI asks for a text by
// its key (LuaGame.GetText). The texts are Resources/Language/<language>.txt, one "key=value" a
// line; "\n" in a value is a line break, and lines starting with "#" are comments.
using System.Collections.Generic;
using UnityEngine;

public static class LanguageManager
{
	static Dictionary<string, string> st_Texts = new Dictionary<string, string>();

	public static void LoadLanguageFile(Language language)
	{
		st_Texts.Clear();

		TextAsset file = Resources.Load<TextAsset>("Language/" + language.ToString());
		if( file == null )
		{
			CLogger.Log("LanguageManager: no text file for " + language.ToString());
			return;
		}

		string[] lines = file.text.Split('\n');
		for( int i = 0; i < lines.Length; i++ )
		{
			string line = lines[i].TrimEnd('\r');
			int iSplit = line.IndexOf('=');
			if( line.StartsWith("#") || iSplit <= 0 )
				continue;

			st_Texts[line.Substring(0, iSplit).Trim()] = line.Substring(iSplit + 1).Replace("\\n", "\n");
		}
	}

	/// <summary>
	/// A key with no text in the loaded language comes back as itself, so a missing text shows its
	/// key instead of nothing.
	/// </summary>
	public static string GetText(string key)
	{
		string text;
		if( key != null && st_Texts.TryGetValue(key, out text) )
			return text;
		return key;
	}
}
