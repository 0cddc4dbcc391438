/*
 * Drives the player's gun each LateUpdate. It picks the best visible target near the player's
 * facing, turns a smoothed aim vector toward it, and while fire is held spawns bullets at a
 * cooldown-limited rate. The aim vector is stored relative to the camera's input rotation, so
 * camera turns carry it along. weaponArm is rotated from the previous frame's aim, and only when a
 * target was found that frame. layers, rotate and exist are static and shared by every instance.
 */
using UnityEngine;

public class Weapon : Script
{
	public const float AimSin = 0.6f;
	
	/// <summary>
	/// This mask removes layers 2, 8 and 10 from the line-of-sight raycast.
	/// </summary>
	static public LayerMask layers = ~((1 << 2) | (1 << 8) | (1 << 10));
	static public bool rotate = false;
	static public bool exist = true;

	protected float lastFireTime;
	
	[HideInInspector] public Transform autoAim;
	
	protected Vector3 autoAimVector_relative;
	protected Vector3 autoAimVector;
	
	float autoAimSharpness = 3;
	float autoAimAngle = 50; // cos(50deg) is about 0.6
	public float range = 35;
	
	float rate = 30;
	int burst = 1;
	public float spread = 10;
	float jitter = 5;
	public float speed = 50;
	[HideInInspector] public float damage = 1;
	public float perPlayerBalancedSpeedAdjust = 1;
	public float acceleration = 0.0f;
	[HideInInspector] public int ricochet = 0;
	
	public GameObject bulletPrefab;
	
	public Transform weaponArm;
	
	public Vector3 fireEuler;
	
	public Color bulletColor;
	
	protected float autoAimForwardBias = 0.9f;
	
	void Start ()
	{
		autoAimVector_relative = Vector3.forward;
	}
	
	/// <summary>
	/// Returns true only when the first collider hit along the segment belongs to the target's own
	/// transform. A hit on anything else, or no hit at all, gives false.
	/// </summary>
	protected bool LOS (Vector3 pos, Vector3 targetPoint, Hittable hittable)
	{
		Vector3 targetVector = targetPoint - pos;
		RaycastHit hit;
		if (Physics.Raycast (pos, targetVector, out hit, targetVector.magnitude, layers))
			return (hit.transform == hittable.transform);
		else
			return false;
	}
	
	protected Transform Target (Vector3 pos, Vector3 forward)
	{
		// For 50 degrees the threshold is cos ≈ 0.643.
		float forwardAutoAimCos = Mathf.Cos (autoAimAngle * Mathf.Deg2Rad);
		float autoAimRating = float.PositiveInfinity;
		
		Hittable target = null;
		
		foreach (Hittable hittable in Hittable.hittables)
		{
			if (!hittable.targetable)
				continue;
			
			Transform aimTarget = hittable.targetPoint ? hittable.targetPoint : hittable.transform;
			
			Vector3 targetPoint = aimTarget.position;
			Vector3 targetVector = targetPoint - pos;
			float distance = targetVector.magnitude;
			
			float forwardness = Vector3.Dot (forward, targetVector / distance);
			// With range 35, targets farther than 45.5 are skipped.
			if (distance > range * 1.3f)
				continue; // Too far to really matter. Saves some time
			// This works out to distance × ((1 − forwardness)/2)^0.45, where lower is better. A
			// target dead ahead scores 0. At forwardness 0.8 and distance 10, the score is 10 ×
			// 0.1^0.45 ≈ 3.55.
			float aimScore = distance / Mathf.Pow ((1f - forwardness) * 0.5f, -0.5f * autoAimForwardBias);
			
			// The cheap checks come first, and the raycast runs only for a candidate that would
			// beat the best score so far. The vertical test rejects targets more than about 36.9
			// degrees above or below.
			if (aimScore < autoAimRating)
				if (forwardness > forwardAutoAimCos && Mathf.Abs (targetVector.y / distance) < AimSin)
					if (LOS (pos, targetPoint, hittable))
					{
						target = hittable;
						autoAimRating = aimScore;
					}
		}
		
		// Returns the target's targetPoint, or the target itself where it has none, as aimed at above.
		return target ? (target.targetPoint ? target.targetPoint : target.transform) : null;
	}
	
	float time;

	void LateUpdate ()
	{		
		PlayerController controller = SingletonScript<PlayerController>.i;
		Transform trans = controller.transform;
		Transform me = transform;
		
		if (autoAim)
		{
			weaponArm.rotation = Quaternion.LookRotation(autoAimVector) * Quaternion.Euler(fireEuler);
		}
		
		Vector3 forward = trans.forward;
		
		// While gliding, the search direction is tilted by glidingRotation about the player's
		// right axis.
		if (controller.fallingState == PlayerController.FallingState.Gliding)
			forward = Quaternion.AngleAxis (-controller.glidingRotation, trans.right) * forward;
			
		Quaternion inputRotation = SingletonScript<CameraController>.i.inputRotation;
		
		autoAim = Target (trans.position, forward);
		
			Vector3 autoAimVectorGlobal = autoAim ? (autoAim.position - me.position).normalized : forward;
		
			// RotateTowards turns the aim by at most autoAimSharpness radians per second: 3 rad/s,
			// or 0.05 rad per frame at 60 fps. The 1000 magnitude delta leaves the length
			// unconstrained.
			autoAimVector_relative = Vector3.RotateTowards (autoAimVector_relative, Quaternion.Inverse (inputRotation) * autoAimVectorGlobal, autoAimSharpness * Time.deltaTime, 1000f);
			
			autoAimVector = inputRotation * autoAimVector_relative;
		
			Debug.DrawRay (me.position, forward * 10f, Color.magenta);
			Debug.DrawRay (me.position, autoAimVector * 10f, Color.yellow);
		
		//fire these guns
		if (InputManager.Fire())
		{
			// time advances only while fire is held, so the cooldown counts held-fire time. The
			// shot interval is perPlayerBalancedSpeedAdjust / rate, for example 1/30 ≈ 0.033 s,
			// and a shot is allowed once cooldown reaches 1.
			time += Time.deltaTime;
			float cooldown = (time - lastFireTime) / (perPlayerBalancedSpeedAdjust / rate);
			if (cooldown < 1f)
				return;
			
			lastFireTime = time;
			
			Vector3 point = this.gameObject.transform.position;
			Vector3 direction = autoAimVector;
			
			Quaternion lookRot = Quaternion.LookRotation(direction);
			
			for (int i = 0; i < burst; i++)
			{
				float angle = 0;
				// Shots fan out symmetrically around the aim. For example, burst 3 with spread 10
				// gives −10, 0 and +10 degrees, each with ±jitter added.
				angle = (i - (burst - 1) / 2f) * spread + (2f * Random.value - 1f) * jitter;

				Quaternion bulletBasisAngle = Quaternion.AngleAxis (angle, Vector3.up) * lookRot;
				
				Vector3 offset = Vector3.zero;
				
				GameObject bulletShell = (GameObject) Instantiate (bulletPrefab, point + offset, bulletBasisAngle);
				Bullet bullet = GetComponentFrom<Bullet>(bulletShell);
				bullet.Setup (this, perPlayerBalancedSpeedAdjust, null);
				EffectColorizer colorizer = GetComponentFrom<EffectColorizer>(bulletShell);
				if (colorizer)
				{
					colorizer.Colorize (bulletColor);
				}
			}
		}
	}
	
	public void ForceRecharge ()
	{
		// Negative infinity makes the next cooldown infinite, so the next frame with fire held
		// shoots immediately.
		lastFireTime = Mathf.NegativeInfinity;
	}
}
