/*
 * Loads loc/strings.txt into a key-to-text map on the first lookup and answers lookups, giving an
 * empty string for a null or unknown key. Lines with no key before '=' or starting with # are
 * skipped, a repeated key keeps its last text, and a written \n becomes a line break.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class Loc {

	static Dictionary<string, string> Strings;

	// loc/strings.txt: одна строка KEY=text, "\n" в тексте - перенос строки
	public static void Init() {
		Strings = new Dictionary<string, string>();
		byte[] bytes = Reg.FileReader.ReadFileBin(Path.Combine(Application.streamingAssetsPath, "loc/strings.txt"));
		string text = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
		foreach (string line in text.Split('\n')) {
			int eq = line.IndexOf('=');
			if (eq <= 0 || line.StartsWith("#"))
				continue;
			Strings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
		}
	}

	public static string GetString(string _key) {
		if (Strings == null)
			Init();
		string s;
		return (_key != null && Strings.TryGetValue(_key, out s)) ? s : string.Empty;
	}
}
