/*
 * Formats a time in seconds for the clocks and records.
 */
using UnityEngine;

public class Utility {

	/// <summary>
	/// "MM:SS", e.g. 75.4 gives "01:15".
	/// </summary>
	public static string toMinuteSeconds(float time)
	{
		int whole = Mathf.FloorToInt(time);
		return string.Format("{0:00}:{1:00}", whole / 60, whole % 60);
	}

	/// <summary>
	/// "MM:SS:hh" with hundredths, e.g. 75.4 gives "01:15:40".
	/// </summary>
	public static string toMinuteSubSeconds(float time)
	{
		int hundredths = Mathf.RoundToInt(time * 100);
		int whole = hundredths / 100;
		return string.Format("{0:00}:{1:00}:{2:00}", whole / 60, whole % 60, hundredths % 100);
	}
}
