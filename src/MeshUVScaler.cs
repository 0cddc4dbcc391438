/*
 * In Awake, multiplies every UV of this object's mesh by a size taken from two axes of its own
 * local scale, chosen by planeOrientation and scaled by multiplier, so the texture repeats with
 * the object's size. The new UVs go into a fresh Mesh that replaces the filter's mesh, and the
 * component then destroys itself, so this runs once.
 */
using UnityEngine;

// This script is to modify UV of meshes if it's got a different scale than the orignal mesh parent, otherwise they will be stretched

public class MeshUVScaler : Script
{
    public Plane planeOrientation;
    public float multiplier = 1f;
    public bool tileX = true;
    public bool tileY = true;

	public void Awake()
	{
		// Get mesh
		MeshFilter filter = GetComponent<MeshFilter>();
		Mesh mesh = filter.mesh;
		Vector2[] sts = mesh.uv;
		
		// Get desired size in world coordinates
		Vector2 desiredSize;
		Vector2 sizeMod;
		
		// Default matches the XZ case.
		switch(planeOrientation)
		{
			case Plane.XY:
				sizeMod.x = transform.localScale.x;
				sizeMod.y = transform.localScale.y;
				break;
				
			case Plane.XZ:
			
				sizeMod.x = transform.localScale.x;
				sizeMod.y = transform.localScale.z;
				break;
				
			case Plane.YZ:
				sizeMod.x = transform.localScale.z;
				sizeMod.y = transform.localScale.y;
				break;
				
			default:
			
				sizeMod.x = transform.localScale.x;
				sizeMod.y = transform.localScale.z;
				break;
		}
		
		desiredSize = (sizeMod * multiplier);
		// With scale (4, 1, 2), XZ and multiplier 1, size starts as (4, 2); tileX off gives (1, 2
		// / 4 = 0.5).
		if (!tileX)
		{
			desiredSize.x = 1 * multiplier;
			desiredSize.y = desiredSize.y / sizeMod.x;
		}
		
		if (!tileY)
		{
			desiredSize.y = 1 * multiplier;
			desiredSize.x = desiredSize.x / sizeMod.y;
		}
		
		// Adjust uv
		for(int i = 0, count = mesh.vertexCount; i < count; i++)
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
				
		filter.mesh = m;
		
		DestroyImmediate(this);
	}
	
	// Enums for plane orientation
	[System.Serializable]
	public enum Plane {XZ, XY, YZ}

}
