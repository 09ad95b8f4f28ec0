using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Sits on the object tagged "Language" and hands out the game's texts by number. Each language
/// has a table Texts/&lt;language&gt;.txt beside the game, one line per number: "N&lt;TAB&gt;text".
/// A language without a table uses the English one; a number without a line gives an empty string.
/// </summary>
public class SelectLanguage : MonoBehaviour {

	public enum LANGUAGES {
		English,
		German
	}

	public LANGUAGES language;

	Dictionary<int, string> texts;
	LANGUAGES textsLanguage;

	public string GetText(int number) {
		// The table is read once, and again only when the language changes.
		if (texts == null || textsLanguage != language) {
			texts = ReadTable(language);
			textsLanguage = language;
		}

		string text;
		if (texts.TryGetValue(number, out text)) {
			return text;
		}
		return string.Empty;
	}

	static Dictionary<int, string> ReadTable(LANGUAGES language) {
		Dictionary<int, string> table = new Dictionary<int, string>();

		string path = Path.Combine(AppContext.BaseDirectory, "Texts", language + ".txt");
		if (!File.Exists(path)) {
			path = Path.Combine(AppContext.BaseDirectory, "Texts", LANGUAGES.English + ".txt");
		}
		if (!File.Exists(path)) {
			return table;
		}

		// Lines that do not start with a number and a tab are skipped.
		foreach (string line in File.ReadAllLines(path)) {
			int tab = line.IndexOf('\t');
			int number;
			if (tab > 0 && int.TryParse(line.Substring(0, tab), out number)) {
				table[number] = line.Substring(tab + 1);
			}
		}
		return table;
	}
}
