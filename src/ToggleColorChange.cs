/*
 * After a toggle on, fades the renderer's colour from its starting colour to c over fadeDuration
 * seconds; a toggle off snaps it back.
 */
using UnityEngine;

public class ToggleColorChange : ToggleableScript {

	public Color c;
	public float fadeDuration = 1.0f;
	private float fadeTime;

	private Color baseColor;

	public override void OnToggleOn(int tag)
	{
		fadeTime = Time.time;
	}

	public override void OnToggleOff(int tag)
	{
		fadeTime = float.PositiveInfinity;
	}

	void Start(){
		baseColor = renderer.material.color;
		fadeTime = float.PositiveInfinity;
	}

	void Update(){
		// With fadeTime at infinity the blend factor clamps to 1, giving baseColor; half a second
		// into a one-second fade the factor is 0.5.
		renderer.material.color = Color.Lerp(c, baseColor, Mathf.Clamp01(1.0f - (Time.time - fadeTime) / fadeDuration));
	}

}
