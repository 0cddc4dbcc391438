using UnityEngine;

/// <summary>
/// Bullet rigs manage all the functionality of the bullet
/// and let the Bullet class access it in a generic way,
/// for example, the bullet rig takes care of:
/// 	composing total offsets of a basic path
/// 	raycasting to simulate bullet impact
/// 	calculating ricochets
/// 	updating the appearance and position
/// 	spawning effects (but Bullet has the assets to spawn)
/// </summary>
public class BulletRig : Script{
	
	protected Weapon weapon;
	protected Bullet bullet;
	protected int ricochet;
	protected float distTraveled=0;
	protected Vector3 lastPos;
	protected float speed;
	protected Transform target;
	protected float startTime;
	protected OffsetFunc offset;
	protected float offsetSeed;
	protected bool hitAnythingEver;
	protected bool concluded;
	/// <summary>
	/// If the person gets ragdolled, this where the force is applied from.
	/// </summary>
	public static Vector3 damageOriginForRagdolls;
	
	/// <summary>
	/// How much should the bending be exagerated
	/// </summary>
	public static float drawExageration=10;
	
	protected void Start(){
		startTime=Time.time;
		// The random seed puts each bullet at a different phase of its wobble, from 0 to 10.
		offsetSeed=Random.value*10;
		
		lastPos=transform.position;
		// The first linecast starts 1.7 units behind the muzzle, so enemies already overlapping
		// the spawn point still get hit.
		Raycast(transform.position-transform.forward*1.7f,transform.position);//do a first raycast to catch close enemies
	}
	
	/// <summary>
	/// To be overridden to do custom setup based
	/// on the way the weapon is fired.
	/// </summary>
	public virtual void Setup(Weapon weapon, Transform target, Bullet bullet){
		this.weapon=weapon;
		this.target=target;
		this.bullet=bullet;
		this.ricochet=weapon.ricochet;
		this.speed=weapon.speed;
		offset=NoOffset;
	}
	
	protected delegate Vector3 OffsetFunc(float startTime,float elapsedTime, Vector3 forward);
	
	/// <summary>
	/// This reflects a point across the plane n·p = d. The two-argument overload reflects a
	/// direction through the origin.
	/// </summary>
	protected Vector3 Reflect(Vector3 v, Vector3 n, float d){
		return (v - 2 * (Vector3.Dot(v, n)-d) * n);
	}
	protected Vector3 Reflect(Vector3 v, Vector3 n){
		return (v - 2 * Vector3.Dot(v, n) * n);
	}
	
	/// <summary>
	/// Gets a hit
	/// </summary>
	/// <returns>
	/// the raycast distance traveled
	/// </returns>
	protected float Raycast(Vector3 start,Vector3 end){
		RaycastHit hit;

		if (Physics.Linecast(start,end,out hit,Weapon.layers)){
			hitAnythingEver=true;
			var hittable=GetComponentFrom<Hittable>(hit.collider.gameObject);
			// Hittables, and any surface once ricochets run out, end the bullet. Other surfaces
			// bounce it and use up one ricochet.
			if (hittable!=null || ricochet==0){			

				Hit(hit.point,hit.normal,hittable);
				return hit.distance;
			}else{
				//does the Reflect-out thing
				Vector3 normal=hit.normal;
				Vector3 dest=hit.point;
				transform.forward=Reflect(transform.forward,normal);
				ricochet--;
				// The remaining segment is mirrored across the hit plane and cast again from the
				// hit point. The returned distance adds up all the bounce legs.
				return hit.distance+Raycast(hit.point,Reflect(end,normal,Vector3.Dot(normal,dest)));
			}
		}else{
			Debug.DrawLine(start,end,Color.green);
			return (end-start).magnitude;
		}
	}
	
	protected float elapsedTime{
		get{return Time.time-startTime;}
	}
	
	protected Vector3 NoOffset(float startTime, float elapsedTime, Vector3 forward){
		return Vector3.zero;
	}
	
	protected Vector3 SinOffset(float startTime, float elapsedTime,Vector3 forward){
		Vector3 right=Vector3.Cross(forward,Vector3.up);
		float f=elapsedTime*30+offsetSeed;
		return right*(Mathf.Sin(f)*0.5f);
	}
	
	protected Vector3 CrazyOffset(float startTime, float elapsedTime,Vector3 forward){
		Vector3 right=Vector3.Cross(forward,Vector3.up);
		Vector3 up=-(Vector3.Cross(forward,right));
		float f=elapsedTime*2;
		float startTimeF=startTime*100;
		Vector3 dir=right*(Perlin.Noise(f,startTimeF+85.07f+offsetSeed))+up*(Mathf.Abs(Perlin.Noise(f,startTime+57.46f+offsetSeed)));
		float targetDist=target?Vector3.Distance(transform.position,target.position):Mathf.Infinity;
		// The bend fades in over 0.2 s and shrinks within 2 units of the target, e.g. 1 unit away
		// gives coef 0.5. Without a target, targetDist is infinite and only the ease-in applies.
		float coef=Mathf.Min(Mathf.Min(elapsedTime/0.2f,//ease in
		                               Mathf.Max(targetDist/2,0)),1);//scale it down to your distance from the target, allowing it to hit up to point blank
		return dir*(3*coef);
	}
	
	protected Vector3 ScrewOffset(float startTime, float elapsedTime,Vector3 forward){
		
		Vector3 right=Vector3.Cross(forward,Vector3.up);
		Vector3 up=-(Vector3.Cross(forward,right));
		float time=offsetSeed+elapsedTime*30;
		return (right*Mathf.Sin(time)+up*Mathf.Cos(time))*0.3f;
	}
	
	/// <summary>
	/// Builds a rotation from a toward b with the angle clamped to clampRadians. Half-angle
	/// formulas give the quaternion's w and axis parts.
	/// </summary>
	protected Quaternion RotateTowards(Vector3 a, Vector3 b,float clampRadians) {
        float cos = Vector3.Dot(a, b) / (a.magnitude * b.magnitude);
        float clampedCos = Mathf.Clamp(cos, Mathf.Cos(clampRadians), 1f);
        float w = Mathf.Sqrt((1f + clampedCos) / 2f);
        Vector3 axis = Mathf.Sqrt((1f - clampedCos) / 2f) * Vector3.Cross(a, b).normalized;
        return new Quaternion(axis.x, axis.y, axis.z, w);
    }
	
	protected void Update () {
		// When the bullet child has been destroyed, the rig is left empty and removes itself.
		if (!bullet){//we got destroyed, this is just a rig
			Destroy(gameObject);
			return;
		}
		var start=transform.position;
		///<summary> 
		///magnetism stuff, currently no magnetic weapons </summary> 
		float hitMag=0;
		if (hitMag>0 && target){
			var maxTurn = hitMag * Mathf.Deg2Rad * Time.deltaTime;
			var turn = RotateTowards(transform.forward, target.position - start, maxTurn);
			transform.rotation = turn * transform.rotation;
		}
		
		///<summary> 
		///maybe spin a little or not </summary> 
		///<remarks> 
		///this is a remnant of ye-olde machine gun </remarks> 
		Vector3 dir=transform.forward;
		
		speed+=weapon.acceleration*Time.deltaTime;
		float movementDist=speed*Time.deltaTime;
		if (movementDist==0){//this is an event bullet who isn't supposed to move
			return;
		}
		float range=weapon.range;
		///<summary> 
		///get the start and end of the total movement this frame </summary> 
		///<remarks> 
		///we're using the (roughly) linear non-bending path to determine
		///when a bullet has hit because we want to travel in predictable
		///bursts </remarks> 
		Vector3 pos=start;
		// The straight step is cut off at range, so the rig never advances past weapon.range.
		Vector3 normalPos=pos+dir*(Mathf.Min(distTraveled+movementDist,range)-distTraveled);
		
		///<summary> 
		///get the start and end of *this* movement */ </summary> 
		///<remarks> 
		///we're including the projected bend into the path before we
		///decide how much to advance the bullet
		///this means that the actual heading
		///will be more indirect, hurting performance a little
		///but look less predictable and therefore much cooler </remarks> 
		Vector3 bulletStart=lastPos;
		Vector3 bulletEnd=normalPos+offset(startTime,elapsedTime,dir);

		///<summary> 
		///do a raycast from bullet-hole to bullet-hole,
		///that way there's not missed bullets,
		///move the impact detector as high along that line as we went </summary> 
		float mult=Raycast(bulletStart,bulletEnd)/(bulletEnd-bulletStart).magnitude;
		lastPos=Vector3.Lerp(bulletStart,bulletEnd,mult);	
		
		bullet.transform.LookAt(lastPos);		
		transform.position=Vector3.Lerp(pos,normalPos,mult);
		bullet.transform.position=lastPos;
		
		///<summary> 
		///get rid of bullets that travel passed their targets </summary> 
		distTraveled+=movementDist;
		// Dispersal is checked after the step, so the last frame may show the bullet up to range.
		if (distTraveled>range && !concluded){
			Disperse();
		}
	}
	
	protected void Ricochet(Vector3 point, Vector3 normal){
		if (bullet.ricochetEffect!=null){
			GameObject ricochetFX=(GameObject)Instantiate(bullet.ricochetEffect,point,Quaternion.LookRotation(normal,Vector3.up));
			var colorizer1=bullet.GetComponent<EffectColorizer>();
			var colorizer2=ricochetFX.GetComponent<EffectColorizer>();
			if (colorizer1 && colorizer2){
				colorizer2.Colorize(colorizer1.color);
			}
			ricochetFX.SendMessage("Conclude",SendMessageOptions.DontRequireReceiver);
		}
	}

	protected void Hit(Vector3 point, Vector3 normal,Hittable hittable){
		// Every hit overwrites this shared static, so only the most recent hit's point is kept.
		damageOriginForRagdolls=point;
		concluded=true;
		
		if (hittable){
			hittable.HitFor(weapon.damage*bullet.damageMult);
		}
			
		// Bullets past range still deal damage but spawn no hit effect.
		if (bullet.hitEffect!=null && distTraveled<=weapon.range){
			GameObject hitFX=(GameObject)Instantiate(bullet.hitEffect,point,
				bullet.hitAlongNormal?Quaternion.LookRotation(normal,Vector3.up):transform.rotation);
			var colorizer1=bullet.GetComponent<EffectColorizer>();
			var colorizer2=hitFX.GetComponent<EffectColorizer>();
			if (colorizer1 && colorizer2){
				colorizer2.Colorize(colorizer1.color);
			}
			hitFX.SendMessage("Conclude",SendMessageOptions.DontRequireReceiver);
		}
		gameObject.BroadcastMessage("Conclude",SendMessageOptions.DontRequireReceiver);
		// Children are detached before Destroy so that the bullet and its effects outlive the rig.
		transform.DetachChildren();
		Destroy(gameObject);
		
		if (bullet.audio){
			bullet.audio.Stop();
		}
		}
	
	protected void Disperse(){
		if (bullet.disperseEffect!=null){
			GameObject disperseFX=(GameObject)Instantiate(bullet.disperseEffect,bullet.transform.position,transform.rotation);
			var colorizer1=bullet.GetComponent<EffectColorizer>();
			var colorizer2=disperseFX.GetComponent<EffectColorizer>();
			if (colorizer1 && colorizer2){
				colorizer2.Colorize(colorizer1.color);
			}
			disperseFX.SendMessage("Conclude",SendMessageOptions.DontRequireReceiver);
		}
		gameObject.BroadcastMessage("Conclude",SendMessageOptions.DontRequireReceiver);
		transform.DetachChildren();
		Destroy(gameObject);
		// Resolve gets the rig's last straight-path position and whether any cast ever hit.
		bullet.Resolve(transform.position,hitAnythingEver);
		if (bullet.audio){
			bullet.audio.Stop();
		}
		
	}
	
}
