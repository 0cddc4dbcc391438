/*
 * The string table. It is read from Localize.txt in Application.dataPath on first use, as entries
 * written key::value and ended by @@ (the form of InputManager's key files). Get gives a key's text,
 * or the key itself where the table has none, since most keys are readable English already.
 * GetURL gives a URL entry, with {dataPath} replaced by Application.dataPath, or empty where none is
 * set. The callbacks in list run once the table has loaded: a hidden object runs each newly
 * registered callback once, in its Update, which comes after the starting scene's screens have
 * registered in OnEnable.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Localize : Script
{
	public delegate void Loaded();

	static List<Loaded> callbacks = new List<Loaded>();
	static Dictionary<string, string> table;
	static string tablePath;
	static Localize runner;

	// The callbacks this runner has already run.
	List<Loaded> done = new List<Loaded>();

	/// <summary>
	/// Callbacks run once each after the table has loaded; remove them on disable.
	/// </summary>
	public static List<Loaded> list
	{
		get
		{
			if (runner == null)
			{
				GameObject go = new GameObject("Localize");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<Localize>();
			}
			return callbacks;
		}
	}

	public static string Get(string key)
	{
		if (key == null) return string.Empty;
		string text;
		return Table().TryGetValue(key, out text) ? text : key;
	}

	public static string GetURL(string key)
	{
		string url;
		if (key == null || !Table().TryGetValue(key, out url)) return string.Empty;
		return url.Replace("{dataPath}", Application.dataPath);
	}

	static Dictionary<string, string> Table()
	{
		// Read again if the host moves dataPath after the first use.
		if (table == null || tablePath != Application.dataPath)
		{
			table = new Dictionary<string, string>();
			tablePath = Application.dataPath;
			string path = Path.Combine(tablePath ?? string.Empty, "Localize.txt");
			if (File.Exists(path))
			{
				Read(File.ReadAllText(path));
			}
			else
			{
				Debug.LogWarning("No string table at " + path + "; keys are shown as they are.");
			}
		}
		return table;
	}

	/// <summary>
	/// Key and value are trimmed; text without "::" (such as a note at the top) is skipped.
	/// </summary>
	static void Read(string text)
	{
		foreach (string entry in text.Split(new string[] { "@@" }, System.StringSplitOptions.None))
		{
			int separator = entry.IndexOf("::");
			if (separator < 0) continue;
			string key = entry.Substring(0, separator).Trim();
			if (key.Length > 0)
			{
				table[key] = entry.Substring(separator + 2).Trim();
			}
		}
	}

	void Update()
	{
		Table();
		// Callbacks of destroyed objects are dropped.
		callbacks.RemoveAll(callback => callback.Target is Object && (Object)callback.Target == null);
		// A callback removed and added again (disabled and enabled) runs again.
		done.RemoveAll(callback => !callbacks.Contains(callback));
		// A copy, since a callback may add or remove callbacks.
		foreach (Loaded callback in callbacks.ToArray())
		{
			if (done.Contains(callback)) continue;
			done.Add(callback);
			callback();
		}
	}
}
