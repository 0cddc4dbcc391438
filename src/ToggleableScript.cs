/*
 * Base for components that react to on and off signals carrying an integer tag. The static helpers
 * send such a signal to an array of them, notifying each entry's pair before the entry itself.
 */
using UnityEngine;

public abstract class ToggleableScript : Script {
	
	[HideInInspector]
	public int guid;
	[HideInInspector]
	public ToggleableScript pair;
	

	public abstract void OnToggleOn(int tag); 
	public abstract void OnToggleOff(int tag);

	//Classes may call these functions to toggle some toggleables on or off

	public static void ToggleOn(ToggleableScript[] toggleables, int tag, bool invert)
	{
		// ToggleOn is ToggleOff with invert flipped, so ToggleOn(x, tag, false) ends up calling
		// OnToggleOn on each entry.
		ToggleOff(toggleables, tag, !invert);
	}
	
	public static void ToggleOff(ToggleableScript[] toggleables, int tag, bool invert)
	{
		foreach (ToggleableScript t in toggleables)
		{
			// Null entries are skipped with a warning instead of stopping the loop.
			if (t == null)
			{
				Debug.LogWarning("Blank toggleable entry. Did you forget to hook something up, or did Unity delete it?");
				continue;
			}
			if (invert)
			{
				if (t.pair)
				{
					t.pair.OnToggleOn(tag);
				}
				t.OnToggleOn(tag);				
			}
			else
			{
				if (t.pair)
				{
					t.pair.OnToggleOff(tag);
				}
				t.OnToggleOff(tag);				
			}
		}
	}

}
