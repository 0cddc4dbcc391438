/*
 * Like the plain UV scaler, but the tiling size comes from the parent's local scale, using the
 * axes picked by orientationRelativeToParent. The three tile-flag cases are exclusive, the new
 * mesh is named after its factors, and the component destroys itself once done.
 */
using UnityEngine;

public class SpecialMeshUVScaler : Script
{
	/// <summary>
	/// Set on the first Awake; a later call logs an error and returns before touching the mesh.
	/// </summary>
	private bool multipleAwakes = false;

	public Plane orientationRelativeToParent;
    public bool tileX = true;
    public bool tileY = true;
    public float multiplier = 1f;
	
    public void Awake()
	{
		if (multipleAwakes) {
			Debug.LogError("Unity called awake more than once on this object!!");
			return;
		}
		
		multipleAwakes = true;
		
		// Get mesh
		MeshFilter filter = GetComponent<MeshFilter>();
		Mesh mesh = filter.mesh;
		Vector2[] sts = mesh.uv;
		
		// Get scale of parent
		Vector2 desiredSize;
		// Needs a parent; with none, reading parent.transform throws.
		Vector3 parentScale = transform.parent.transform.localScale;
		
		Vector2 sizeMod;
				
		switch(orientationRelativeToParent)
		{
			case Plane.XY:
				
				sizeMod.x = parentScale.x;
				sizeMod.y = parentScale.y;
				break;
				
			case Plane.XZ:
			
				sizeMod.x = parentScale.x;
				sizeMod.y = parentScale.z;
				break;
				
			case Plane.YZ:
				sizeMod.x = parentScale.z;
				sizeMod.y = parentScale.y;
				break;
				
			default:
			
				sizeMod.x = parentScale.x;
				sizeMod.y = parentScale.z;
				break;
		}
		
		desiredSize = (sizeMod * multiplier);
		
		// Parent scale (3, 1, 6), XZ, multiplier 2 gives (6, 12); tileX off with tileY on gives
		// (2, 12 / 3 = 4).
		if (!tileX && tileY)
		{
			desiredSize.x = 1 * multiplier;
			desiredSize.y = desiredSize.y / sizeMod.x;
		}
		
		if (!tileY && tileX)
		{
			desiredSize.y = 1 * multiplier;
			desiredSize.x = desiredSize.x / sizeMod.y;
		}
		
		// Both off gives (multiplier, multiplier), independent of the parent's scale.
		if (!tileY && !tileX)
		{
			desiredSize.y = 1 * multiplier;
			desiredSize.x = 1 * multiplier;
		}
		
		// Adjust uv
		for(int i = 0; i < sts.Length; i++)
		{
			sts[i] = Vector2.Scale(sts[i], desiredSize);
		}
		
		// Reassign to mesh
		Mesh m = new Mesh();
		
		m.vertices = mesh.vertices;
		m.normals = mesh.normals;
		m.tangents = mesh.tangents;
		
		m.uv = sts;
		m.uv2 = mesh.uv2;
		
		m.colors = mesh.colors;
		m.triangles = mesh.triangles;
		// Records the applied factors, e.g. "Rescaled to 2, 4".
		m.name = "Rescaled to " + desiredSize.x + ", " + desiredSize.y;
		
		filter.mesh = m;
		
		DestroyImmediate(this);
	}
	
	// Enums for plane orientation
	[System.Serializable]
	public enum Plane {XZ, XY, YZ}
	

}
