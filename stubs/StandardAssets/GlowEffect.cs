// Stands in for the engine's standard assets (the glow image effect), written from the game's calls.
using UnityEngine;

/// <summary>
/// A camera glow effect's settings. The stand-in keeps them but draws nothing.
/// </summary>
public class GlowEffect : MonoBehaviour
{
	public float glowIntensity = 1.5f;
	public int blurIterations = 3;
	public float blurSpread = 0.7f;
	public Color glowTint = new Color(1, 1, 1, 0);
}
