/*
 * Swaps in material m when toggled on, keeping the previous material so that toggling off can put
 * it back.
 */
using UnityEngine;

public class ToggleMaterialChange : ToggleableScript {

	public Material m;

	private Material off;

	public override void OnToggleOn(int tag)
	{
		off = renderer.material;
		renderer.material = m;
	}

	public override void OnToggleOff(int tag)
	{
		renderer.material = off;
	}

}
