using UnityEngine;

// Attach to objects that are visible in both dimensions.
public class Dimensionable : Script
{
	/// <summary>
	/// Flags for each of the two dimensions this object can appear in.
	/// </summary>
	public bool existsNormally = true;
	public bool existsAltDimension = true;

}
