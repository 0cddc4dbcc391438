using UnityEngine;
using System.Collections;

[RequireComponent (typeof (MeshRenderer), typeof (MeshFilter))]
public class DecalSplat : MonoBehaviour
{
	public LayerMask collideLayers;
	public float waitFor;
	public float fadeIn = .3f;
	public Rangef amount = new Rangef(10, 1000);
	public Rangef size = new Rangef(.5f, 1.0f);
	public Rangef energy = new Rangef(8f, 9f);
	public float fadePoint = .2f;
	public string materialProperty;
	public Vector3 splatDirection = Vector3.down;
	public Rangef splatAngle = new Rangef(50, 60);
	public float splatDistance = 5.0f;
	public float zOffset = .01f;
	public float zOffsetPerTile = .0001f;
	public int tilesX = 2;
	public int tilesY = 2;

	private float currentEnergy;
	private float timer; // How long have we existed
	private float maxEnergy;
	private Color startColor;
	private Renderer myRenderer;
	private Transform myTransform;
	private Mesh mesh; // This splat's own, with the material instance below; destroyed with it
	private Material material;
	
	IEnumerator Start()
	{
		//Perform the wait
		if(waitFor != 0)
		{
			enabled = false;
			yield return new WaitForSeconds(waitFor);
			enabled = true;
			// Update was off during the wait, so the timer is brought up to it here.
			timer = waitFor;
		}
		
		myRenderer = renderer;
		myTransform = transform;
		material = myRenderer.material;
		
		// Create the mesh and a mesh filter component to hold it, then customize it:
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		mesh = new Mesh();
		meshFilter.mesh = mesh;

		// Overwrites the inspector value: the direction mixes straight down with backwards from
		// this object's facing.
		splatDirection = (Vector3.down - transform.forward).normalized;

		//Grab values that will not change during execution of the algorithm, but are dependent on selectors.
		int chosenAmount = (int) amount.random;
		float angle = splatAngle.random;
		
		//First stage is to build a splat via raycast
		//Number of rays that hit a surface
		int splatCount = 0; 
		
		//Temporary placeholders until we know how to build the decal mesh in the next stage
		System.Collections.Generic.List<Vector3> positionsList = new System.Collections.Generic.List<Vector3>();
		System.Collections.Generic.List<Vector3> normalsList = new System.Collections.Generic.List<Vector3>();
		
		for(int i = 0; i < chosenAmount; ++i)
		{
			// Pick a random vector in the cone, chosen by splatDirection and angle,
			// using rotations of vectors on the unit sphere.
			Vector3 direction = Quaternion.AngleAxis(angle, Random.onUnitSphere) * splatDirection;
			RaycastHit hit;
			
			//Move the origin point of the raycast slightly "back" for more random splats.  Hacking a notion of 3D here.			
			if(Physics.Raycast(myTransform.position - splatDirection * splatDistance * .35f, direction, out hit, splatDistance, 
				(int) collideLayers))
			{
				//Point will hit a surface, place it within path
				splatCount++;
				Debug.DrawRay(myTransform.position -  splatDirection * splatDistance * .35f, direction * splatDistance, Color.green);
	
				// Points and normals are stored in local space because the mesh belongs to this
				// transform.
				positionsList.Add(myTransform.InverseTransformPoint(hit.point));
					
				//Align normal of position with normal of surface to make striking decal on each vertex next
				normalsList.Add(myTransform.InverseTransformDirection(hit.normal));
			}
			else
			{
				//Point will miss, none generated
				Debug.DrawRay(myTransform.position -  splatDirection * splatDistance * .35f, direction * splatDistance, Color.red);
			}
		}
		
		//Build the decal mesh, one quad per hit
		
		Vector3[] vertices = new Vector3[splatCount * 4];
		Vector3[] normals = new Vector3[splatCount * 4];
		int[] triangles = new int[splatCount * 6];
		Vector2[] uvs = new Vector2[splatCount * 4];
		Vector4[] tangents = new Vector4[splatCount * 4];
		
		// With 2 tiles each tile spans half of the UV range.
		float tileSizeX = 1f / tilesX;
		float tileSizeY = 1f / tilesY;
		
		int vertexIndex = 0;
		int triangleIndex = 0;
		
		float currentOffset = zOffset;

		//Build the mesh one quad at a time
		for(int i = 0; i < splatCount; ++i)
		{			
			Quaternion rotation = Quaternion.FromToRotation(Vector3.forward, normalsList[i]);
			// Each quad is pushed off the surface a little more than the one before, to avoid
			// z-fighting between overlapping quads.
			Vector3 position = positionsList[i] + normalsList[i] * currentOffset;
			float chosenSize = size.random;

			//Adjust vertices to reflect normal and position
			vertices[vertexIndex] = position + rotation * new Vector3(-.5f, .5f, 0f) * chosenSize;
			vertices[vertexIndex + 1] = position + rotation * new Vector3(-.5f, -.5f, 0f) * chosenSize;
			vertices[vertexIndex + 2] = position + rotation * new Vector3(.5f, -.5f, 0f) * chosenSize;
			vertices[vertexIndex + 3] = position + rotation * new Vector3(.5f, .5f, 0f) * chosenSize;
			
			//Pick a random texture tile
			int x = Random.Range(0, tilesX);
			int y = Random.Range(0, tilesY);
			
			//Memoize texture coordinates
			uvs[vertexIndex] = new Vector2(x * tileSizeX, y * tileSizeY);
			uvs[vertexIndex + 1]= new Vector2(x * tileSizeX, (y + 1) * tileSizeY);
			uvs[vertexIndex + 2]= new Vector2((x + 1) * tileSizeX, (y + 1) * tileSizeY);
			uvs[vertexIndex + 3]= new Vector2((x + 1) * tileSizeX, y * tileSizeY);

			normals[vertexIndex] = normals[vertexIndex + 1] = normals[vertexIndex + 2] = normals[vertexIndex + 3] = normalsList[i];
			tangents[vertexIndex] = tangents[vertexIndex + 1] = tangents[vertexIndex + 2] = tangents[vertexIndex + 3] = new Vector4(1, 0, 0, 1);
			
			//Build off the triangles
			triangles[triangleIndex] = vertexIndex;
			triangles[triangleIndex + 1] = vertexIndex + 1;
			triangles[triangleIndex + 2] = vertexIndex + 3;
			triangles[triangleIndex + 3] = vertexIndex + 3;
			triangles[triangleIndex + 4] = vertexIndex + 1;
			triangles[triangleIndex + 5] = vertexIndex + 2;

			//Update for next iteration
			vertexIndex += 4;
			triangleIndex += 6;
			
			// The offset grows by zOffsetPerTile per quad, e.g. 0.01 then 0.0101.
			currentOffset += zOffsetPerTile;
		}
		
		// Assign our new mesh to the MeshFilter:
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.tangents = tangents;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
		
		//Pick a random energy value in our selection, and freeze in the shader
		maxEnergy = currentEnergy = energy.random;
		// The shader property must exist on the material; its starting colour is captured here.
		startColor = myRenderer.material.GetColor(materialProperty);
		
		UpdateColor();
	}
	
	private void UpdateColor()
	{
		//Make explosion as a whole appear after waitFor by fading it in
		float fadeBasedOffWaitFor = Mathf.Clamp01((timer - waitFor) / fadeIn);
		
		//Make explosion look more 'burned' the more time has passed.
		float fadeBasedOffEnergy = Mathf.Clamp01(currentEnergy / (maxEnergy * fadePoint));
		
		myRenderer.material.SetColor(materialProperty, 
			//Lerp works on the alpha channel of colors too.
			new Color(startColor.r, startColor.g, startColor.b, 
				Mathf.Lerp(0f, startColor.a, fadeBasedOffEnergy * fadeBasedOffWaitFor)));
	}
	
	private void Update()
	{
		timer += Time.deltaTime;
		currentEnergy -= Time.deltaTime;
		UpdateColor();
		
		//Destroy when energy is depleted, leaving nothing
		if(currentEnergy < 0f)
			Destroy(gameObject);
	}
	
	private void OnDestroy()
	{
		if(mesh)
		{
			Destroy(mesh);
			Destroy(material);
		}
	}
}
