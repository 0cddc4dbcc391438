using UnityEngine;

/// <summary>
/// This is a base class that does basic bullet
/// functionality; derived classes can override
/// the functions below.
/// </summary>
public class Bullet : Script {
	
	public bool hitAlongNormal;
	public GameObject hitEffect;
	public GameObject ricochetEffect;
	public GameObject disperseEffect;
	protected Vector3 origin;
	public float damageMult=1;
	
	public virtual void Setup(Weapon weapon,float dm, Transform target){
		GameObject go=new GameObject("bullet rig");

		damageMult=dm;
		go.AddComponent<BulletRig>().Setup(weapon,target,this);
		// The rig is placed at the bullet's spawn pose before the bullet is parented to it, so the
		// bullet keeps its world position under the rig. origin records that spawn point.
		go.transform.position=origin=transform.position;
		go.transform.rotation=transform.rotation;
		transform.parent=go.transform;
	}
	
	/// <summary>
	/// Base resolution only stops any playing sound; derived bullets add their own handling.
	/// </summary>
	public virtual void Resolve(Vector3 hitPos,bool hitObject){
		if (audio){
			audio.Stop();
		}
	}
}
