/*
 * Saves each level's best results in PlayerPrefs and ranks them as trophies. Each key is the level
 * name plus a fixed suffix. GetForLevel returns null until that level's "_beaten" key exists.
 * SetForLevel merges new results with any stored record, keeping the best of each.
 * SetJustMusicForLevel touches only the music flag.
 */
using UnityEngine;
using System;

public class PersistentData
{
	/// <summary>
	/// The values run from best to worst.
	/// </summary>
	public enum Trophy
	{
		Gold = 0,
		Silver = 1,
		None = 2
	}
	
	public string levelName;
	public bool gotMusic;

	public float time;
	public float silverTime;
	public float goldTime;

	public int orbs;
	public int totalOrbs;

	public int score;
	
	public PersistentData (string levelName, bool gotMusic, float time, float silverTime, float goldTime, int orbs, int totalOrbs, int score)
	{
		this.levelName = levelName;
		
		this.gotMusic = gotMusic;
		
		this.time = time;
		this.silverTime = silverTime;
		this.goldTime = goldTime;
		
		this.orbs = orbs;
		this.totalOrbs = totalOrbs;

		this.score = score;
	}

	public override string ToString ()
	{
		return "(music:" + (gotMusic ? "yes" : "no") + " time:" + time + "(" + timeTrophy + ") orbs:" + orbs + "(" + orbTrophy + ") score:" + score + ")";
	}
	
	public Trophy timeTrophy
	{
		get
		{
			// There is a one-second grace period. With goldTime 60, a time of 60.9 is Gold; 61.5
			// is Silver if silverTime is at least 60.5.
			if (time <= goldTime + 1f) return Trophy.Gold;
			if (time <= silverTime + 1f) return Trophy.Silver;
			return Trophy.None;
		}
	}
	
	public Trophy orbTrophy
	{
		get
		{
			// Collecting every orb earns Gold; otherwise StarManager.Is80Percent decides Silver.
			if (orbs == totalOrbs) return Trophy.Gold;
			else if (StarManager.Is80Percent (orbs, totalOrbs)) return Trophy.Silver;
			return Trophy.None;
		}
	}
	
	public bool allTrophies
	{
		get
		{
			return (orbTrophy == Trophy.Gold && timeTrophy == Trophy.Gold && gotMusic == true);
		}	
	}
	private static string _beaten = "_beaten";
	private static string _gotMusic = "_gotMusic";
	private static string _time = "_time";
	private static string _silverTime = "_silverTime";
	private static string _goldTime = "_goldTime";
	private static string _orbs = "_orbs";
	private static string _totalOrbs = "_totalOrbs";
	private static string _score = "_score";
	/// <summary>
	/// This returns the name unchanged, and every key lookup passes through it.
	/// </summary>
	private static string StripName (string name)
	{
		return name;
	}
	
	public static PersistentData GetForLevel (string name)
	{
		name = StripName (name);
		// A level counts as having a record only once its "_beaten" key is written.
		if (!PlayerPrefs.HasKey (name + _beaten)) return null;
		return new PersistentData (name, PlayerPrefs.GetInt (name + _gotMusic) == 1, PlayerPrefs.GetFloat (name + _time), PlayerPrefs.GetFloat (name + _silverTime), PlayerPrefs.GetFloat (name + _goldTime), PlayerPrefs.GetInt (name + _orbs), PlayerPrefs.GetInt (name + _totalOrbs), PlayerPrefs.GetInt (name + _score));
	}

	public static void SetForLevel (string name, bool gotMusic, float time, float silverTime, float goldTime, int orbs, int totalOrbs, int score)
	{
		PersistentData data = GetForLevel (name);
		// With no stored record, data is built from the incoming values, so the Min and Max calls
		// below compare the new result with itself and save it as given. The music flag comes from
		// any stored "_gotMusic" key.
		if (data == null)
			data = new PersistentData (name = StripName (name), MusicForLevel (name), time, silverTime, goldTime, orbs, totalOrbs, score);
		Debug.Log ("Saving data for level: " + name);
		PlayerPrefs.SetInt (name + _beaten, 1);
		// Keep previous values if they were better, unless the level just got beaten for the first time
		PlayerPrefs.SetInt (name + _gotMusic, (gotMusic || data.gotMusic) ? 1 : 0);
		// Time keeps the lower value, and orbs and score keep the higher. silverTime, goldTime and
		// totalOrbs are always overwritten with the latest values.
		PlayerPrefs.SetFloat (name + _time, Mathf.Min (time, data.time));
		PlayerPrefs.SetFloat (name + _silverTime, silverTime);
		PlayerPrefs.SetFloat (name + _goldTime, goldTime);
		PlayerPrefs.SetInt (name + _orbs, Math.Max (orbs, data.orbs));
		PlayerPrefs.SetInt (name + _totalOrbs, totalOrbs);
		PlayerPrefs.SetInt (name + _score, Math.Max (score, data.score));
	}
	
	public static void SetJustMusicForLevel (string name, bool gotMusic)
	{
		name = StripName (name);
		PersistentData data = GetForLevel (name);
		// The flag is OR-ed with the stored one, so a saved true is never cleared. Without a
		// record it writes the given flag but not "_beaten", so GetForLevel still returns null.
		PlayerPrefs.SetInt (name + _gotMusic, (data != null ? gotMusic || data.gotMusic : gotMusic) ? 1 : 0);
	}
	
	public static bool MusicForLevel (string name)
	{
		name = StripName (name);
		// A missing key reads as 0, so a level never saved reports false.
		return (PlayerPrefs.GetInt (name + _gotMusic) == 1);
	}
}
