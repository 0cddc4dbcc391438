/*
 * On start, sets its materials' render queue, moves zPercent of the way toward the camera, then
 * removes itself.
 */
using UnityEngine;

public class CustomRenderQueue : MonoBehaviour // destroyed on Start...
{
	public float zPercent;
	
	public int queue = 3001;

	private void Start()
	{
		foreach(Material m in renderer.materials)
			m.renderQueue = queue;
		
		if(zPercent != 0)
			transform.position += (Camera.main.transform.position - transform.position) * zPercent;
		
		Destroy(this);
	}
}
