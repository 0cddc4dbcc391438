/*
 * Holds static key bindings with defaults and answers input queries, returning false or zero while
 * input is blocked. Awake overrides the bindings from a text asset of entries separated by "@@",
 * each written as "name::value". UseLocalizedKeys can apply another such file later, fetched
 * relative to the data path. Axis values come from summing the pressed keys of two key sets per
 * direction.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text.RegularExpressions;

public class InputManager : SingletonScript<InputManager>
{
    // Bool used to indicate whether input is being accepted.
    public static bool _blocked = false;
    public static bool blocked 
    {
        get { return _blocked; }
        set { _blocked = value; }
    }
    public TextAsset defaultKeyFile;

    private static string entrySeperator = "@@";
    private static string keyValueSeparator = "::";
    public static string primaryKey1 = "space";
    public static string primaryKey2 = "return";
    public static string shoot1 = "z", shoot2 = "x", shoot3 = "c", shoot4 = "v", shoot5 = "b", shoot6 = "n", shoot7 = "m";
    public static string plusX = "d", minusX = "a", plusY = "w", minusY = "s";
    public static string plusX2 = "right", minusX2 = "left", plusY2 = "up", minusY2 = "down";

    /// <summary>
    /// A pressed key counts 1, and the result is clamped to -1..1. Holding w and up gives 2,
    /// clamped to 1; holding w and s gives 0.
    /// </summary>
    private static float Y(){ return Mathf.Clamp(
		Convert.ToInt16(Input.GetKey(plusY)) + 
		Convert.ToInt16(Input.GetKey(minusY)) * -1 +
		Convert.ToInt16(Input.GetKey(plusY2)) +
		Convert.ToInt16(Input.GetKey(minusY2)) * -1,
		-1, 1
	);}

    private static float X(){ return Mathf.Clamp(
		Convert.ToInt16(Input.GetKey(plusX)) + 			
		Convert.ToInt16(Input.GetKey(minusX)) * -1 +
		Convert.ToInt16(Input.GetKey(plusX2)) + 			
		Convert.ToInt16(Input.GetKey(minusX2)) * -1,
		-1, 1
	);}

    public static Vector3 inputVector
    {
        // Only the forward axis is mapped, onto z.
        get { return blocked ? Vector3.zero : new Vector3(0, 0, Y()); }
    }
		
	public static Vector3 inputVectorBothAxis
	{
		get { return blocked ? Vector3.zero : new Vector3(X(), 0, Y()); }
	}

	public static bool Primary()
    {
        return blocked ? false :Input.GetKeyDown(primaryKey1) || Input.GetKeyDown(primaryKey2);
    }
	
	/// <summary>
	/// Passing true reads the primary press even while input is blocked.
	/// </summary>
	public static bool Primary(bool ignore)
	{
		return (!blocked || ignore) && (Input.GetKeyDown(primaryKey1) || Input.GetKeyDown(primaryKey2));
	}

	/// <summary>
	/// True while any of the seven shoot keys is held.
	/// </summary>
	public static bool Fire()
	{
        return blocked ? false :(Input.GetKey(shoot1) || Input.GetKey(shoot2)
			|| Input.GetKey(shoot3) || Input.GetKey(shoot4)
			|| Input.GetKey(shoot5) || Input.GetKey(shoot6)
			|| Input.GetKey(shoot7)
		);
	}

    public static bool Jump()
    {
        return blocked ? false :Input.GetKey(primaryKey1) || Input.GetKey(primaryKey2);
    }

    /// <summary>
    /// Gives the same result as Primary().
    /// </summary>
    public static bool JumpDown()
    {
        return blocked ? false :Input.GetKeyDown(primaryKey1) || Input.GetKeyDown(primaryKey2);
    }

    void Awake()
    {
        // defaultKeyFile must be assigned, since its text is read here.
        LoadKeyConfig(defaultKeyFile.text);
    }
	
	public void UseLocalizedKeys(string url)
	{
		StartCoroutine("UseLocalizedKeysHelper",url);
	}	
	
	/// <summary>
	/// Polls once per frame for up to 60 seconds. The timer uses scaled deltaTime, so it does not
	/// advance while timeScale is 0. An error or timeout ends the load without changing bindings.
	/// Blank text is only logged and then parsed, which changes nothing.
	/// </summary>
	public IEnumerator UseLocalizedKeysHelper(string url)
	{
		Debug.Log("Loading URL "+url);
        WWW www = new WWW(GetBaseURL() + url);
        float timeout = 60;
        float timer = 0;
        while (timer < timeout && !www.isDone && string.IsNullOrEmpty(www.error))
        {
            timer += Time.deltaTime;
            yield return 0;
        }
        Debug.Log("Reading key config information from " + url + " is complete = " + www.isDone);
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError(string.Format("There was the following error loading the localized key configs at url \"{0}\": {1}", url, www.error));
            yield break;
        }
        if (timer >= timeout)
        {
            Debug.LogError(string.Format("The loading of the localized key configs url \"{0}\" failed because it timed out at {1} seconds", url, timeout));
            yield break;
        }

        if (www.text.Length < 1)
        {
            Debug.LogError("Localized key configs at URL " + url + " is blank.  Check to make sure the text format is in UTF-8.");
        }

        LoadKeyConfig(www.text);
	}

	public void LoadKeyConfig(String languageData)
	{
		Debug.Log("Loading key config....");
		string[] entries = Regex.Split(languageData, entrySeperator);
		foreach (string entry in entries)
		{
			// The key is the text before the first "::" and the value is everything after it,
			// untrimmed, so "shoot1:: q" sets shoot1 to " q". An entry without "::" uses the whole
			// entry as both key and value.
			string key = Regex.Split(entry, keyValueSeparator)[0];
            int at = entry.IndexOf(keyValueSeparator);
            string value = at < 0 ? entry : entry.Substring(at + keyValueSeparator.Length);
			key = key.Trim();
            // Unknown names are ignored; a later duplicate overwrites an earlier one.
            if (key.Length > 0)
            {
				if (key == "primaryKey1") { primaryKey1 = value;}
				if (key == "primaryKey2") { primaryKey2 = value;}
				if (key == "shoot1") { shoot1 = value;}
				if (key == "shoot2") { shoot2 = value;}
				if (key == "shoot3") { shoot3 = value;}
				if (key == "shoot4") { shoot4 = value;}
				if (key == "shoot5") { shoot5 = value;}
				if (key == "shoot6") { shoot6 = value;}
				if (key == "shoot7") { shoot7 = value;}
				if (key == "plusX") { plusX = value;}
				if (key == "minusX") { minusX = value;}
				if (key == "plusY") { plusY = value;}
				if (key == "minusY") { minusY = value;}
				if (key == "plusX2") { plusX2 = value;}
				if (key == "minusX2") { minusX2 = value;}
				if (key == "plusY2") { plusY2 = value;}
				if (key == "minusY2") { minusY2 = value;}
            }
		}
	}	
		
	public static string GetBaseURL()
	{
		string dataPath = Application.dataPath;
		return (Regex.IsMatch(dataPath,"^\\w*://")?string.Empty:"file://")+dataPath+"/";
	}
}
