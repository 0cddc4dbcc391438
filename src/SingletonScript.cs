using UnityEngine;

/// <summary>
/// A behaviour of which a scene holds one. i finds it on first use and keeps it in instance.
/// </summary>
public class SingletonScript<T> : Script where T : SingletonScript<T>
{
	protected static T instance;

	public static T i
	{
		get
		{
			// A destroyed instance compares equal to null, so it is looked up again.
			if(instance != null)
				return instance;

			T[] instances = (T[]) FindObjectsOfType(typeof(T));
			if(instances.Length>1)
			{
				Debug.LogError("More than one "+typeof(T)+" is in the scene!");
				return null;
			}
			else if(instances.Length==0)
			{
				return null;
			}
			instance = instances[0];
			instance.SingletonCreated();
			return instance;
		}
	}

	protected virtual void SingletonCreated()
	{
	}

	public static bool Exists_VERY_EXPENSIVE()
	{
		return FindObjectsOfType(typeof(T)).Length > 0;
	}

	public void OnLevelWasLoaded()
	{
	}
}
