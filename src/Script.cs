using UnityEngine;

/// <summary>
/// Base of the game's behaviours, with the static helpers they share.
/// </summary>
public class Script : MonoBehaviour
{
	/// <summary>
	/// The T on go or, failing that, on the nearest parent that has one; null if none does. Callers
	/// often pass a collider's object, which may be a child of the object holding the script.
	/// </summary>
	public static T GetComponentFrom<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T found = t.GetComponent<T>();
			if (found != null) return found;
		}
		return null;
	}

	/// <summary>
	/// Every T on go and its descendants.
	/// </summary>
	public static T[] GetComponentsInChildrenFrom<T>(GameObject go) where T : Component
	{
		return go.GetComponentsInChildren<T>();
	}

	/// <summary>
	/// The first descendant named name, searched depth first; null if there is none.
	/// </summary>
	public Transform FindNameRecursive(string name)
	{
		return FindNameRecursive(transform, name);
	}

	static Transform FindNameRecursive(Transform parent, string name)
	{
		foreach (Transform child in parent)
		{
			if (child.name == name) return child;
			Transform found = FindNameRecursive(child, name);
			if (found != null) return found;
		}
		return null;
	}

	/// <summary>
	/// A looping source on this object with the crumb's clip and volume, not yet playing. A null
	/// crumb gives a source with no clip.
	/// </summary>
	public AudioSource CreateLoop(AudioCrumb crumb)
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.playOnAwake = false;
		if (crumb != null)
		{
			source.clip = crumb.clip;
			source.volume = crumb.volume;
		}
		source.loop = true;
		return source;
	}
}
