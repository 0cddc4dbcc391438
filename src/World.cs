/*
 * Replaces the singleton accessor: it returns the cached instance or the scene's single World.
 * With none, it adds one to /World and wires the roots from /World/Dynamic and /World/Static; with
 * several, it logs and returns null.
 */
using UnityEngine;

public class World : SingletonScript<World>
{
	public Transform dynamicRoot;
	public Transform staticRoot;
	public new static World i
	{
		get
		{
			if(instance != null)
				return instance;
			
			World[] instances = (World[]) FindObjectsOfType(typeof(World));
			if(instances.Length>1)
			{
				Debug.LogError("More than one "+typeof(World)+" is in the scene!");
				return null;
			}
			else if(instances.Length==0)
			{
				instance = GameObject.Find("/World").AddComponent<World>();
				instance.dynamicRoot = GameObject.Find("/World/Dynamic").transform;
				instance.staticRoot = GameObject.Find("/World/Static").transform;
			}
			else
			{
				instance = instances[0];
				instance.SingletonCreated();
			}
			return instance;
		}
	}
}
