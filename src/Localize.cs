using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The interface texts of the current language, read from the language files shipped with the game
/// (Resources/Languages/&lt;Language&gt;.txt: one KEY=text a line, \n for a line break, # for a
/// comment). A key the language lacks reads as English; a key English lacks reads as itself.
/// </summary>
public static class Localize
{
	private const string Folder = "Languages/";

	private static Dictionary<string, string> s_English;
	private static Dictionary<string, string> s_Current;

	public static Languages CurrentLanguage { get; private set; }

	public static void LoadLanguageFile(Languages lang)
	{
		if (s_English == null)
		{
			s_English = Read(Languages.English);
		}
		s_Current = lang == Languages.English ? s_English : Read(lang);
		CurrentLanguage = lang;
	}

	public static string GetText(string key)
	{
		if (key == null)
		{
			return null;
		}
		if (s_Current == null)
		{
			LoadLanguageFile(CurrentLanguage);
		}
		string text;
		if (s_Current.TryGetValue(key, out text) || s_English.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}

	private static Dictionary<string, string> Read(Languages lang)
	{
		Dictionary<string, string> texts = new Dictionary<string, string>();
		TextAsset file = Resources.Load(Folder + lang) as TextAsset;
		if (file == null)
		{
			Debug.LogWarning("No language file for " + lang);
			return texts;
		}
		foreach (string line in file.text.Split('\n'))
		{
			string entry = line.TrimEnd('\r');
			int split = entry.IndexOf('=');
			if (entry.StartsWith("#") || split <= 0)
			{
				continue;
			}
			texts[entry.Substring(0, split).Trim()] = entry.Substring(split + 1).Replace("\\n", "\n");
		}
		return texts;
	}
}
