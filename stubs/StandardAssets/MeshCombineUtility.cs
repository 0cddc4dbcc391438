// Stands in for the engine's standard assets (mesh combining), written from the game's calls.
using UnityEngine;

/// <summary>
/// Merges meshes into one: each instance's vertices moved by its matrix, with its uv, uv2, normals
/// and the triangles of one submesh.
/// </summary>
public class MeshCombineUtility
{
	// A struct, since callers fill one and add copies of it with different submesh indices.
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	/// <summary>
	/// One mesh from all instances with a mesh. generateStrips is ignored: the stand-in always
	/// builds a plain triangle list.
	/// </summary>
	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		int vertexCount = 0;
		int triangleCount = 0;
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh == null) continue;
			vertexCount += combine.mesh.vertices.Length;
			triangleCount += combine.mesh.GetTriangles(combine.subMeshIndex).Length;
		}

		Vector3[] vertices = new Vector3[vertexCount];
		Vector3[] normals = new Vector3[vertexCount];
		Vector2[] uv = new Vector2[vertexCount];
		Vector2[] uv2 = new Vector2[vertexCount];
		int[] triangles = new int[triangleCount];

		int vertexOffset = 0;
		int triangleOffset = 0;
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh == null) continue;
			Mesh mesh = combine.mesh;
			Vector3[] meshVertices = mesh.vertices;
			Vector3[] meshNormals = mesh.normals;
			Vector2[] meshUV = mesh.uv;
			Vector2[] meshUV2 = mesh.uv2;
			int count = meshVertices.Length;
			for (int i = 0; i < count; i++)
			{
				vertices[vertexOffset + i] = combine.transform.MultiplyPoint(meshVertices[i]);
				// Arrays a mesh lacks are left zero.
				if (i < meshNormals.Length) normals[vertexOffset + i] = combine.transform.MultiplyVector(meshNormals[i]).normalized;
				if (i < meshUV.Length) uv[vertexOffset + i] = meshUV[i];
				if (i < meshUV2.Length) uv2[vertexOffset + i] = meshUV2[i];
			}
			foreach (int index in mesh.GetTriangles(combine.subMeshIndex))
			{
				triangles[triangleOffset++] = index + vertexOffset;
			}
			vertexOffset += count;
		}

		Mesh combined = new Mesh();
		combined.name = "Combined Mesh";
		combined.vertices = vertices;
		combined.normals = normals;
		combined.uv = uv;
		combined.uv2 = uv2;
		combined.triangles = triangles;
		return combined;
	}
}
