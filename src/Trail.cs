/*
 * Keeps a fixed ring of trail points and redraws them as one mesh of quads. Callers add points
 * with AddSegment and keep the returned index in their own variable, so several separate strands
 * can share one buffer. Each point is linked to the point before it, and -1 starts a new strand.
 * AddSegment only marks the mesh dirty. LateUpdate rebuilds it at most once per frame, with one
 * quad for each linked point that is still in the buffer.
 */
using UnityEngine;

[RequireComponent (typeof (MeshFilter))]
public class Trail : MonoBehaviour
{
	[System.Serializable]
	private class Segment {
		// Segment state
		public Vector3 position;
		public Vector3 normal;
		public float alpha;

		// Mesh
		public Vector3 leftEdge;
		public Vector3 rightEdge;

		// Segments indices
		public int previous;
	}

	// Public parameters
	public int maxNumberOfSegments= 500;
	/// <summary>
	/// Distance along the normal that each point is lifted, so the ribbon sits slightly off the
	/// surface it follows.
	/// </summary>
	public float graphicalOffset= 0.02f;

	// Segments
	private Segment[] segments;
	private int segmentCount;

	// Mesh components
	private MeshFilter meshFilter;
	private Mesh mesh;

	private bool dirty;

	void Awake() {
		meshFilter= GetComponent (typeof(MeshFilter)) as MeshFilter;
		// The shared mesh asset is cleared and written directly, so any other filter using the
		// same mesh shows this trail too.
		mesh= meshFilter.sharedMesh;
		mesh.Clear ();
		
		// The ring size is fixed here and every Segment is created up front, so AddSegment only
		// overwrites existing objects.
		segments= new Segment[maxNumberOfSegments];
		for (int i= 0; i < maxNumberOfSegments; i++) {
			segments[i]= new Segment();
		}
	}

	void OnDisable() {
		mesh.Clear ();
	}
	
	// Adds a new segment linked to the previous one
	public void AddSegment(Vector3 position, Vector3 normal, float width, float alpha, ref int previous) {
		// Minimum segments
		if (maxNumberOfSegments < 8) {
			return ;
		}
		
		// Once the ring is full, the oldest slot is reused.
		Segment next= segments[segmentCount % maxNumberOfSegments];
		
		next.position= position + normal * graphicalOffset;
		next.normal= normal;
		next.alpha= alpha;
			
		next.previous= previous;
		if (previous != -1) {
			Segment prev= segments[previous % maxNumberOfSegments];
			// The cross product of the travel direction and the normal points sideways along the
			// surface; half the width on each side gives the edges, so a width of 0.2 puts each
			// edge 0.1 from the centre.
			Vector3 off= Vector3.Cross (next.position - prev.position, normal).normalized;
			Vector3 skew= off * width * 0.5f;
			
			next.rightEdge= next.position + skew;
			next.leftEdge= next.position - skew;
			
			// Update link
			if (prev.previous == -1) {
				prev.rightEdge= next.rightEdge;
				prev.leftEdge= next.leftEdge;
			}
		}
		
		// The caller's variable now holds this point's running index, which links the next point
		// added to it.
		previous= segmentCount;
		
		segmentCount++;
		dirty= true;
	}

	void LateUpdate() {
		// Batches every AddSegment call made this frame into a single rebuild.
		if (dirty) {
			Rebuild ();
		}
		dirty= false;
	}

	/// <summary>
	/// Rebuild the mesh.
	/// </summary>
	private void Rebuild() {
		int instanceCount= 0;
		// The first pass counts the quads so the arrays can be sized exactly. It must use the same
		// test as the fill loop below. A link counts only while its target is newer than the
		// overwritten range: with 500 slots and 600 added, previous must exceed 100.
		for (int i = 0; i < segmentCount && i < maxNumberOfSegments; i++) {
			if (segments[i].previous != -1 && segments[i].previous > segmentCount - maxNumberOfSegments) instanceCount++;
		}
		
		Vector3[] vertices= new Vector3[instanceCount * 4];
		Vector3[] normals= new Vector3[instanceCount * 4];
		Color[] colors= new Color[instanceCount * 4];
		Vector2[] uvs= new Vector2[instanceCount * 4];
		int[] triangles= new int[instanceCount * 6];
		
		// Build geometry
		int instance= 0;
		for (int i = 0; i < segmentCount && i < maxNumberOfSegments; i++) {
			if (segments[i].previous != -1 && segments[i].previous > segmentCount - maxNumberOfSegments) {
				Segment next= segments[i];
				Segment prev= segments[next.previous % maxNumberOfSegments];
				
				// Prepend data
				vertices[instance * 4 + 0]= prev.leftEdge;
				vertices[instance * 4 + 1]= prev.rightEdge;
				vertices[instance * 4 + 2]= next.leftEdge;
				vertices[instance * 4 + 3]= next.rightEdge;
				
				normals[instance * 4 + 0]= prev.normal;
				normals[instance * 4 + 1]= prev.normal;
				normals[instance * 4 + 2]= next.normal;
				normals[instance * 4 + 3]= next.normal;
				
				colors[instance * 4 + 0]= new Color(1, 1, 1, prev.alpha);
				colors[instance * 4 + 1]= new Color(1, 1, 1, prev.alpha);
				colors[instance * 4 + 2]= new Color(1, 1, 1, next.alpha);
				colors[instance * 4 + 3]= new Color(1, 1, 1, next.alpha);
				
				uvs[instance * 4 + 0]= new Vector2(0, 0);
				uvs[instance * 4 + 1]= new Vector2(1, 0);
				uvs[instance * 4 + 2]= new Vector2(0, 0);
				uvs[instance * 4 + 3]= new Vector2(1, 0);
				
				// Two triangles per quad, (0,1,2) and (2,1,3), across the previous point's edges
				// and this point's edges.
				triangles[instance * 6 + 0]= instance * 4 + 0;
				triangles[instance * 6 + 1]= instance * 4 + 1;
				triangles[instance * 6 + 2]= instance * 4 + 2;
				triangles[instance * 6 + 3]= instance * 4 + 2;
				triangles[instance * 6 + 4]= instance * 4 + 1;
				triangles[instance * 6 + 5]= instance * 4 + 3;
				
				instance++;
			}
		}
		
		// Update mesh
		mesh.Clear ();
		mesh.vertices= vertices;
		mesh.normals= normals;
		mesh.colors= colors;
		mesh.uv= uvs;
		mesh.triangles= triangles;
	}
}
