/*
 * Spawns one bot prefab at a random spot inside a box-shaped area and drives its rigidbody from
 * FixedUpdate. Each physics step turns currentDirection toward desiredDirection and moves the
 * bot's area-local position one step at speed. It reflects both directions when that position
 * nears a side wall, then sets the velocity and angular velocity that would reach the new position
 * and facing in exactly one fixed step. BotScript calls ReflectDirection on collisions, and
 * subclasses override speed, turnSpeed, the update methods and ReflectDirection. Start must run
 * before FixedUpdate because it creates the bot and caches its rigidbody and transform.
 */
using UnityEngine;

public class BotArea : Script {
    public bool useGravity;
    public GameObject botPrefab;
    protected GameObject bot;
    [HideInInspector]
    public BotScript botScript;
    protected Rigidbody rb;
    protected Transform trans;
    // our desired direction
    protected Vector3 desiredDirection;
    // how to get the target velocity and angular velocity
    protected Vector3 currentDirection;
	
    public float mass = 10;
    public float _speed = 1f;
    public float _turnSpeed = 10f;
	protected virtual float speed {
		get {
			return _speed;
		}
	}
	protected virtual float turnSpeed {
		get {
			return _turnSpeed;
		}
	}
	public float randomChangeDelay = 1f;
	/// <summary>
	/// Distance from a side wall, in area-local units, at which ClampMovement starts reflecting.
	/// </summary>
	const float edge = 1f;
	public float width = 5f;
	public float depth = 5f;
    public float height = 5f;
	
    /// <summary>
    /// Returns a value from 0.25 to 0.75, so Start places the bot within the middle half of the
    /// width and depth; for example 0.5 with width 5 gives x = 2.5.
    /// </summary>
    protected static float Rand() {
        return Mathf.Lerp(0.25f, 0.75f, Random.value);
    }
	
    public virtual void Start() {
        Quaternion rotation = transform.rotation;
		Vector3 localPos = new Vector3(Rand() * width, height, Rand() * depth);
		bot = Instantiate(botPrefab, transform.position + rotation * localPos, rotation) as GameObject;
		bot.transform.parent = transform;
		botPrefab = null;
		botScript = GetComponentFrom<BotScript>(bot);
		botScript.botArea = this;
        rb = bot.rigidbody;
        // Only rotation about y stays free, which keeps the bot upright.
        rb.constraints = RigidbodyConstraints.FreezeRotationX
            | RigidbodyConstraints.FreezeRotationZ;
        rb.mass = mass;
        rb.useGravity = useGravity;
        trans = transform; // for convenience
        bot.transform.rotation = Quaternion.identity;
        // currentDirection starts as the zero vector and FixedUpdate turns it toward this.
        desiredDirection = new Vector3(0, 0, 1);
    }
	
    /// <summary>
    /// Velocity that covers the gap to pos in one fixed step: 0.1 units away with a 0.02 s step
    /// gives 5 units/s.
    /// </summary>
    protected Vector3 MoveTo(Vector3 pos) {
        return (pos - rb.position) / Time.fixedDeltaTime;
    }
    protected Vector3 RotateTo(Quaternion rot) {
        Vector3 needRot = (rot * Quaternion.Inverse(rb.rotation)).eulerAngles;
        // Euler angles come back in 0 to 360, and wrapping values above 180 picks the shorter
        // turn: 350 becomes -10 degrees, about -8.7 rad/s at a 0.02 s step.
        needRot.x = needRot.x > 180 ? needRot.x - 360 : needRot.x;
        needRot.y = needRot.y > 180 ? needRot.y - 360 : needRot.y;
        needRot.z = needRot.z > 180 ? needRot.z - 360 : needRot.z;
        return needRot * (Mathf.PI / 180f) / Time.fixedDeltaTime;
    }
    /// <summary>
    /// Returns tangent with its component along axis swapped for normal's; with axis up, tangent
    /// (2,5,0) and normal (0,-3,1) give (2,-3,0); axis must be unit length.
    /// </summary>
    protected static Vector3 Mix(Vector3 axis, Vector3 tangent, Vector3 normal) {
        return tangent + Vector3.Dot(axis, normal) * axis - Vector3.Dot(axis, tangent) * axis;
    }
		
	/// <summary>
	/// Strict bounds, so a point exactly on a face counts as outside.
	/// </summary>
	protected bool IsInArea(Vector3 point) {
		Vector3 localPos = transform.InverseTransformPoint(point);
		return localPos.x > 0 && localPos.y > 0 && localPos.z > 0 &&
			localPos.x < width && localPos.y < height && localPos.z < depth;
	}

	/// <summary>
	/// A v that already points away from the wall is left alone, so repeated calls while the bot
	/// stays near an edge do not flip it back; v (1,0,0) against axis (-1,0,0) becomes (-1,0,0).
	/// </summary>
	protected static Vector3 Reflect(Vector3 v, Vector3 axis) {
		// we're hitting the inside of the wall or the top/bottom
		if (Vector3.Dot(v, axis) > 0 || Mathf.Abs(axis.y) > 0.7f) {
			return v;
		}
		// this'll be our new bounce direction
		// remove y to prevent getting stuck on corners sometimes
		axis.y = 0;
		return Vector3.Reflect(v, axis.normalized);
	}
	
	public virtual void ReflectDirection(Vector3 axis) {
		desiredDirection = Reflect(desiredDirection, axis);
		currentDirection = Reflect(currentDirection, axis);
	}

	/// <summary>
	/// Only the x and z walls bounce and height is not checked; Reflect's dot test makes each check
	/// act only while moving toward that wall.
	/// </summary>
	protected virtual void ClampMovement(Vector3 pos) {
		if (pos.x < edge) {
			ReflectDirection(Vector3.right);
		} else if (pos.x > width - edge) {
			ReflectDirection(Vector3.left);
		}
		if (pos.z < edge) {
			ReflectDirection(Vector3.forward);
		} else if (pos.z > depth - edge) {
			ReflectDirection(Vector3.back);
		}
	}
	
	protected Vector3 RobotPos() {
		Vector3 newPos = trans.InverseTransformPoint(rb.position);
		newPos += currentDirection * speed * Time.fixedDeltaTime;
		// The reflection affects later steps only; the returned position still uses this step's
		// direction.
		ClampMovement(newPos);
		return trans.TransformPoint(newPos);
	}
	
	public virtual void UpdateVelocity() {
		rb.velocity = MoveTo(RobotPos());
	}
	
	public virtual void UpdateRotation() {
        rb.angularVelocity = RotateTo(Quaternion.LookRotation(rb.velocity, Vector3.up));
	}
	
    public virtual void FixedUpdate() {
    	// Unity's bool conversion is false once the bot has been destroyed.
    	if (!bot) {
			return;
		}
		
		// don't let us fall asleep
		rb.WakeUp();
		
		if (GameManager.i.timeStopped) {
			rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
			return;
		}
        // A disabled bot keeps its linear velocity, so it coasts or falls, but stops spinning.
        if (!botScript.alive) {
            rb.angularVelocity = Vector3.zero;
            return;
        }
        currentDirection = Util.ConstantSlerp(currentDirection, desiredDirection, turnSpeed * Time.fixedDeltaTime);
		UpdateVelocity();
		UpdateRotation();
	}
	
	public void OnDrawGizmos() {
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.color = Color.yellow;
		Vector3 box = new Vector3(width, height, depth);
		// The area spans 0 to its size on each local axis, so the cube is centred at half the
		// size.
		Gizmos.DrawWireCube(box / 2, box);
		Gizmos.DrawIcon(transform.position, "Robot.psd");
	}
}
