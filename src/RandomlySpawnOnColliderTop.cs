/*
 * Every spawnEverySec seconds, creates an unrotated prefab at a random point on the top face of
 * collider c's bounding box.
 */
using UnityEngine;

/// <summary>
/// Randomly spawn on collider top.
/// </summary>
public class RandomlySpawnOnColliderTop : Script {

	public GameObject prefab;
	public Collider c;
	public float spawnEverySec = 0.5f;
	
	float lastSpawn;
	
	public void Update () {
		if(Time.time > lastSpawn + spawnEverySec) {
			
			lastSpawn = Time.time;
			
			Vector3 size = c.bounds.size;
			// Adding the full size.y puts the point at the top of the bounds; x and z are random
			// fractions across it.
			Vector3 pos = c.bounds.min + new Vector3(size.x * Random.value, size.y, size.z * Random.value);
			Instantiate(prefab, pos, Quaternion.identity);
		}
	}
	
	void Start () {
		lastSpawn = Time.time;
	}
}
