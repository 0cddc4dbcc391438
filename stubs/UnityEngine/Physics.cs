// Stand-in for the Unity 3.x engine (UnityEngine): only the members the game calls, written from its calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// Plain physics: every collider is its world axis-aligned box (AABB), bodies integrate their
	// velocities, overlapping boxes send trigger and collision messages, and a moving body is
	// pushed out of what it hits along the axis of least penetration.

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	/// <summary>
	/// A bit per layer. Layer names: 0 Default, 1 TransparentFX, 2 Ignore Raycast, 4 Water; the host
	/// names the others with SetLayerName.
	/// </summary>
	public struct LayerMask
	{
		int mask;

		static string[] names = NewNames();

		static string[] NewNames()
		{
			string[] n = new string[32];
			n[0] = "Default";
			n[1] = "TransparentFX";
			n[2] = "Ignore Raycast";
			n[4] = "Water";
			return n;
		}

		public static implicit operator int(LayerMask m)
		{
			return m.mask;
		}

		public static implicit operator LayerMask(int bits)
		{
			LayerMask m;
			m.mask = bits;
			return m;
		}

		/// The layer's number, or -1 for a name no layer has.
		public static int NameToLayer(string layerName)
		{
			for(int i = 0; i < 32; i++)
				if(names[i] != null && names[i] == layerName)
					return i;
			return -1;
		}

		/// For the host: names a layer (null or "" leaves it unnamed).
		public static void SetLayerName(int layer, string layerName)
		{
			if(layer < 0 || layer > 31)
				throw new ArgumentOutOfRangeException("layer");
			names[layer] = string.IsNullOrEmpty(layerName) ? null : layerName;
		}

		public override string ToString()
		{
			return mask.ToString();
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
		/// Points from the other collider toward this one.
		public Vector3 normal;
	}

	/// <summary>
	/// What an OnCollision message receives: the other collider, its object, and the contacts.
	/// </summary>
	public class Collision
	{
		public Rigidbody rigidbody;
		public Collider collider;
		public ContactPoint[] contacts = new ContactPoint[0];

		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
	}

	// ---- colliders ----

	/// World box of a collider, as the physics uses it.
	internal struct Box
	{
		public Vector3 min;
		public Vector3 max;

		public Box(Vector3 min, Vector3 max)
		{
			this.min = min;
			this.max = max;
		}

		public Vector3 center { get { return (min + max) * 0.5f; } }

		public void Shift(Vector3 d)
		{
			min += d;
			max += d;
		}

		public Box Grown(float r)
		{
			Vector3 e = new Vector3(r, r, r);
			return new Box(min - e, max + e);
		}

		/// Overlap of the two boxes along one axis (negative when apart).
		public static float Overlap(Box a, Box b, int axis)
		{
			return Math.Min(Physics.Axis(a.max, axis), Physics.Axis(b.max, axis))
				- Math.Max(Physics.Axis(a.min, axis), Physics.Axis(b.min, axis));
		}
	}

	public class Collider : Component
	{
		bool isEnabled = true;
		public bool isTrigger;

		public bool enabled
		{
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		/// The rigidbody on this object or the nearest one above it.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for(Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
					if(r != null)
						return r;
				}
				return null;
			}
		}

		/// The world axis-aligned box.
		public Bounds bounds
		{
			get
			{
				Box b = WorldBox();
				return new Bounds(b.center, b.max - b.min);
			}
		}

		internal bool takesPart
		{
			get { return isEnabled && !destroyed && owner != null && owner.activeInHierarchy; }
		}

		internal virtual Box WorldBox()
		{
			Vector3 p = transform.position;
			return new Box(p, p);
		}

		/// The box of a local box (centre, half size) turned and scaled by the transform.
		internal Box OrientedBox(Vector3 localCenter, Vector3 half)
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			Quaternion r = t.rotation;
			Vector3 c = t.TransformPoint(localCenter);
			Vector3 ax = r * new Vector3(half.x * s.x, 0, 0);
			Vector3 ay = r * new Vector3(0, half.y * s.y, 0);
			Vector3 az = r * new Vector3(0, 0, half.z * s.z);
			Vector3 e = new Vector3(
				Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
				Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return new Box(c - e, c + e);
		}

		/// The box of a capsule along local axis direction (0 x, 1 y, 2 z).
		internal Box CapsuleBox(Vector3 localCenter, float radius, float height, int direction)
		{
			Transform t = transform;
			Vector3 s = t.lossyScale;
			float sa = Math.Abs(Physics.Axis(s, direction));
			float so = 0;
			for(int i = 0; i < 3; i++)
				if(i != direction)
					so = Math.Max(so, Math.Abs(Physics.Axis(s, i)));
			float r = Math.Abs(radius) * so;
			float half = Math.Max(Math.Abs(height) * sa * 0.5f, r) - r;
			Vector3 axis = t.rotation * Physics.Unit(direction, half);
			Vector3 c = t.TransformPoint(localCenter);
			Vector3 e = new Vector3(Math.Abs(axis.x) + r, Math.Abs(axis.y) + r, Math.Abs(axis.z) + r);
			return new Box(c - e, c + e);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		internal override Box WorldBox()
		{
			return OrientedBox(center, size * 0.5f);
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Box WorldBox()
		{
			Vector3 s = transform.lossyScale;
			float r = Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 c = transform.TransformPoint(center);
			Vector3 e = new Vector3(r, r, r);
			return new Box(c - e, c + e);
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2;
		/// The capsule's axis: 0 x, 1 y, 2 z.
		public int direction = 1;

		internal override Box WorldBox()
		{
			return CapsuleBox(center, radius, height, direction);
		}
	}

	// ---- rigidbody ----

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		/// Radians per second, in world axes.
		public Vector3 angularVelocity;
		public float mass = 1;
		public float drag;
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		/// Relative to the transform's origin, in its rotated (unscaled) frame; the body turns about it.
		public Vector3 centerOfMass;
		public Vector3 inertiaTensor = new Vector3(1, 1, 1);
		public Quaternion inertiaTensorRotation = Quaternion.identity;
		public bool useConeFriction;

		// how far its velocity carried the body in the last step
		internal Vector3 stepMove;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set
			{
				if(value)
					constraints |= RigidbodyConstraints.FreezeRotation;
				else
					constraints &= ~RigidbodyConstraints.FreezeRotation;
			}
		}

		internal Vector3 worldCenterOfMass
		{
			get { return transform.position + transform.rotation * centerOfMass; }
		}

		/// The world velocity of a world point moving with the body.
		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass);
		}

		/// Bodies here never fall asleep, so there is nothing to wake.
		public void WakeUp()
		{
		}

		internal float InverseMass()
		{
			if(isKinematic || float.IsPositiveInfinity(mass) || float.IsNaN(mass))
				return 0;
			return mass > 0 ? 1 / mass : 1;
		}

		internal Vector3 FreezePosition(Vector3 v)
		{
			if((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
			if((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
			if((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
			return v;
		}

		/// One physics step of motion.
		internal void Integrate(float dt)
		{
			Transform t = transform;
			if(isKinematic)
			{
				stepMove = Vector3.zero;
				return;
			}

			Vector3 v = velocity;
			if(useGravity)
				v += Physics.gravity * dt;
			if(drag > 0)
				v *= Math.Max(0, 1 - drag * dt);
			v = FreezePosition(v);
			velocity = v;

			Vector3 w = angularVelocity;
			if((constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
			if((constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
			if((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
			angularVelocity = w;

			Vector3 start = t.position;
			float turn = w.magnitude * dt;
			if(turn > 0)
			{
				// turns about the centre of mass, which keeps its place
				Quaternion dq = Quaternion.AngleAxis(turn * Mathf.Rad2Deg, w / w.magnitude);
				Vector3 c = worldCenterOfMass;
				Vector3 p = c + dq * (t.position - c);
				t.rotation = dq * t.rotation;
				t.position = p + v * dt;
			}
			else if(v.sqrMagnitude > 0)
				t.position = t.position + v * dt;
			stepMove = t.position - start;
		}
	}

	// ---- the simulation and the queries ----

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		/// Every layer but Ignore Raycast.
		public const int kDefaultRaycastLayers = ~(1 << 2);
		public const int kAllLayers = ~0;

		/// Whether raycasts and sphere casts hit trigger colliders (the engine's project setting, on).
		public static bool raycastsHitTriggers = true;

		// touching within this distance keeps a contact alive between steps
		const float ContactSkin = 0.025f;

		static HashSet<long> ignoredPairs = new HashSet<long>();
		static uint[] ignoredLayers = new uint[32];

		// state kept from one step to the next
		static List<Pair> lastPairs = new List<Pair>();
		static Dictionary<long, Pair> lastPairByKey = new Dictionary<long, Pair>();
		static Dictionary<Collider, Box> lastBoxes = new Dictionary<Collider, Box>(ReferenceEqualityComparer.Instance);

		class Pair
		{
			public long key;
			public int a, b;                    // indexes into this step's collider list
			public Collider ca, cb;
			public bool trigger;
			public int axis;                    // contact normal axis
			public float sign;                  // normal for a is sign along axis (from b toward a)
			public Vector3 point;
			public float volume;                // of the overlap when found
		}

		// ---- small vector helpers ----

		internal static float Axis(Vector3 v, int axis)
		{
			return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
		}

		internal static Vector3 Unit(int axis, float length)
		{
			return axis == 0 ? new Vector3(length, 0, 0) : axis == 1 ? new Vector3(0, length, 0) : new Vector3(0, 0, length);
		}

		static Vector3 WithAxis(Vector3 v, int axis, float value)
		{
			if(axis == 0) v.x = value;
			else if(axis == 1) v.y = value;
			else v.z = value;
			return v;
		}

		static long PairKey(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			if(x > y)
			{
				int t = x;
				x = y;
				y = t;
			}
			return ((long) x << 32) | (uint) y;
		}

		/// Forgets the contacts of the last step and the ignored collider pairs (for Engine.Reset).
		internal static void Reset()
		{
			lastPairs = new List<Pair>();
			lastPairByKey = new Dictionary<long, Pair>();
			lastBoxes = new Dictionary<Collider, Box>(ReferenceEqualityComparer.Instance);
			ignoredPairs.Clear();
		}

		// ---- settings ----

		/// The layer collision matrix: stops (or restarts) contacts between two layers.
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if(layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
				return;
			if(ignore)
			{
				ignoredLayers[layer1] |= 1u << layer2;
				ignoredLayers[layer2] |= 1u << layer1;
			}
			else
			{
				ignoredLayers[layer1] &= ~(1u << layer2);
				ignoredLayers[layer2] &= ~(1u << layer1);
			}
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			if(layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
				return false;
			return (ignoredLayers[layer1] & (1u << layer2)) != 0;
		}

		// ---- the colliders taking part ----

		/// Enabled colliders of active, living objects, in scene order.
		static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach(GameObject go in Engine.Objects())
			{
				if(go.destroyed || !go.activeInHierarchy)
					continue;
				foreach(Component c in go.components)
				{
					Collider col = c as Collider;
					if(col != null && col.takesPart)
						list.Add(col);
				}
			}
			return list;
		}

		static bool InMask(Collider c, int layerMask)
		{
			int layer = c.gameObject.layer;
			return layer >= 0 && layer < 32 && (layerMask & (1 << layer)) != 0;
		}

		// ---- raycasts ----

		/// Slab test. A ray starting inside the box does not hit it, as with the engine.
		static bool RayBox(Vector3 o, Vector3 d, Box b, out float hitT, out int hitAxis, out float hitSign)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			hitT = 0;
			hitAxis = 1;
			hitSign = 1;
			for(int i = 0; i < 3; i++)
			{
				float oi = Axis(o, i), di = Axis(d, i), lo = Axis(b.min, i), hi = Axis(b.max, i);
				if(Math.Abs(di) < 1e-12f)
				{
					if(oi < lo || oi > hi)
						return false;
					continue;
				}
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
				if(near > tmin)
				{
					tmin = near;
					hitAxis = i;
					hitSign = di > 0 ? -1 : 1;
				}
				tmax = Math.Min(tmax, far);
				if(tmin > tmax)
					return false;
			}
			if(tmin < 0)
				return false;
			hitT = tmin;
			return true;
		}

		/// All hits of a ray (or of a sphere of radius swept along it) within distance, unsorted.
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if(direction.sqrMagnitude <= 0 || float.IsNaN(distance) || distance < 0)
				return hits;
			Vector3 d = direction.normalized;
			foreach(Collider c in LiveColliders())
			{
				if(!InMask(c, layerMask) || (c.isTrigger && !raycastsHitTriggers))
					continue;
				Box b = c.WorldBox();
				Box grown = radius > 0 ? b.Grown(radius) : b;
				float t, sign;
				int axis;
				if(!RayBox(origin, d, grown, out t, out axis, out sign) || t > distance)
					continue;
				RaycastHit h = new RaycastHit();
				h.distance = t;
				h.normal = Unit(axis, sign);
				Vector3 p = origin + d * t;
				if(radius > 0)
					p = Vector3.Max(b.min, Vector3.Min(b.max, p));
				h.point = p;
				h.collider = c;
				hits.Add(h);
			}
			return hits;
		}

		static bool Nearest(List<RaycastHit> hits, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			if(hits.Count == 0)
				return false;
			hitInfo = hits[0];
			foreach(RaycastHit h in hits)
				if(h.distance < hitInfo.distance)
					hitInfo = h;
			return true;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = kDefaultRaycastLayers)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = kDefaultRaycastLayers)
		{
			return Nearest(Cast(origin, direction, 0, distance, layerMask), out hitInfo);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = kDefaultRaycastLayers)
		{
			Vector3 d = end - start;
			return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
		}

		static bool SphereTouches(Box b, Vector3 p, float radius)
		{
			Vector3 q = Vector3.Max(b.min, Vector3.Min(b.max, p));
			return (q - p).sqrMagnitude <= radius * radius;
		}

		/// Every collider whose box the sphere touches, triggers too.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = kAllLayers)
		{
			List<Collider> found = new List<Collider>();
			foreach(Collider c in LiveColliders())
				if(InMask(c, layerMask) && SphereTouches(c.WorldBox(), position, radius))
					found.Add(c);
			return found.ToArray();
		}

		// ---- the step ----

		/// One physics step, run by the player loop after each FixedUpdate: bodies move, overlaps
		/// are found and pushed apart, and the trigger and collision messages are sent.
		internal static void Simulate(float dt)
		{
			// 1. motion
			foreach(GameObject go in Engine.Objects().ToArray())
			{
				if(go.destroyed || !go.activeInHierarchy)
					continue;
				foreach(Component c in go.components.ToArray())
				{
					Rigidbody r = c as Rigidbody;
					if(r != null && !r.destroyed)
						r.Integrate(dt);
				}
			}

			// 2. the colliders, their boxes and bodies
			List<Collider> cols = LiveColliders();
			int n = cols.Count;
			Box[] boxes = new Box[n];
			Rigidbody[] bodies = new Rigidbody[n];
			Dictionary<Rigidbody, List<int>> colsOfBody = new Dictionary<Rigidbody, List<int>>(ReferenceEqualityComparer.Instance);
			for(int i = 0; i < n; i++)
			{
				boxes[i] = cols[i].WorldBox();
				Rigidbody r = cols[i].attachedRigidbody;
				if(r != null && !r.isLive)
					r = null;
				bodies[i] = r;
				if(r != null)
				{
					List<int> l;
					if(!colsOfBody.TryGetValue(r, out l))
						colsOfBody[r] = l = new List<int>();
					l.Add(i);
				}
			}

			// a box that a script moved (a teleport, a respawn) is judged where it is now, not where it was
			for(int i = 0; i < n; i++)
			{
				Box last;
				if(!lastBoxes.TryGetValue(cols[i], out last))
					continue;
				Rigidbody r = bodies[i];
				Vector3 moved = r == null ? Vector3.zero : r.stepMove;
				if((last.min + moved - boxes[i].min).sqrMagnitude > 1e-4f || (last.max + moved - boxes[i].max).sqrMagnitude > 1e-4f)
					lastBoxes.Remove(cols[i]);
			}

			// a fast body is stopped where it meets a thin collider it would otherwise pass through
			foreach(KeyValuePair<Rigidbody, List<int>> e in colsOfBody)
				StopAtFirstHit(e.Key, e.Value, cols, boxes, bodies, colsOfBody);

			// 3. overlapping pairs (sorted along x, then swept)
			int[] order = new int[n];
			for(int i = 0; i < n; i++)
				order[i] = i;
			Array.Sort(order, (x, y) => boxes[x].min.x != boxes[y].min.x ? boxes[x].min.x.CompareTo(boxes[y].min.x) : x.CompareTo(y));
			List<Pair> pairs = new List<Pair>();
			for(int oi = 0; oi < n; oi++)
			{
				int i = order[oi];
				for(int oj = oi + 1; oj < n; oj++)
				{
					int j = order[oj];
					if(boxes[j].min.x > boxes[i].max.x + ContactSkin)
						break;
					int a = Math.Min(i, j), b = Math.Max(i, j);
					Pair p = Touch(cols, boxes, bodies, a, b);
					if(p != null)
						pairs.Add(p);
				}
			}
			pairs.Sort((x, y) => x.a != y.a ? x.a.CompareTo(y.a) : x.b.CompareTo(y.b));

			// 4. push bodies out of what they hit, the biggest overlaps first, each contact's normal
			// chosen when it is first reached (a box a body was just pushed off of by its neighbour,
			// as at a seam between two floor boxes, then only touches it from above)
			List<Pair> solid = new List<Pair>();
			foreach(Pair p in pairs)
				if(!p.trigger)
				{
					p.volume = 1;
					for(int i = 0; i < 3; i++)
						p.volume *= Math.Max(0, Box.Overlap(boxes[p.a], boxes[p.b], i));
					solid.Add(p);
				}
			solid.Sort((x, y) => x.volume != y.volume ? y.volume.CompareTo(x.volume) : x.a != y.a ? x.a.CompareTo(y.a) : x.b.CompareTo(y.b));
			foreach(Pair p in solid)
			{
				ChooseNormal(p, boxes[p.a], boxes[p.b]);
				Separate(p, boxes, bodies, colsOfBody);
			}
			for(int pass = 1; pass < 3; pass++)
				foreach(Pair p in solid)
					Separate(p, boxes, bodies, colsOfBody);

			// 5. contact points, and the velocities into each other taken away
			foreach(Pair p in pairs)
			{
				if(p.trigger)
					continue;
				Box A = boxes[p.a], B = boxes[p.b];
				Vector3 point = (Vector3.Max(A.min, B.min) + Vector3.Min(A.max, B.max)) * 0.5f;
				p.point = WithAxis(point, p.axis, p.sign > 0 ? Axis(B.max, p.axis) : Axis(B.min, p.axis));
				Vector3 normal = Unit(p.axis, p.sign);
				Rigidbody ra = bodies[p.a], rb = bodies[p.b];
				Vector3 va = VelocityAt(ra, p.point), vb = VelocityAt(rb, p.point);
				float approach = Vector3.Dot(va - vb, normal);
				float wa, wb;
				Weights(ra, rb, out wa, out wb);
				if(approach >= 0 || wa + wb <= 0)
					continue;
				float j = -approach / (wa + wb);
				if(wa > 0)
					ra.velocity = ra.FreezePosition(ra.velocity + normal * (j * wa));
				if(wb > 0)
					rb.velocity = rb.FreezePosition(rb.velocity - normal * (j * wb));
			}

			// 6. remember this step, then send the messages
			List<Pair> previous = lastPairs;
			Dictionary<long, Pair> previousByKey = lastPairByKey;
			lastPairs = pairs;
			lastPairByKey = new Dictionary<long, Pair>();
			foreach(Pair p in pairs)
				lastPairByKey[p.key] = p;
			lastBoxes = new Dictionary<Collider, Box>(ReferenceEqualityComparer.Instance);
			for(int i = 0; i < n; i++)
				lastBoxes[cols[i]] = boxes[i];

			foreach(Pair p in pairs)
			{
				Pair old;
				bool stays = previousByKey.TryGetValue(p.key, out old);
				if(stays && old.trigger != p.trigger)
				{
					SendExit(old);
					stays = false;
				}
				string suffix = stays ? "Stay" : "Enter";
				if(p.trigger)
					SendTrigger(p, "OnTrigger" + suffix);
				else
					SendCollision(p, "OnCollision" + suffix, true);
			}
			foreach(Pair old in previous)
				if(!lastPairByKey.ContainsKey(old.key))
					SendExit(old);
		}

		/// The pair's contact, or null when the two do not touch or may not meet.
		static Pair Touch(List<Collider> cols, Box[] boxes, Rigidbody[] bodies, int a, int b)
		{
			Collider ca = cols[a], cb = cols[b];
			Rigidbody ra = bodies[a], rb = bodies[b];
			if(ra != null && ReferenceEquals(ra, rb))
				return null;
			bool trigger = ca.isTrigger || cb.isTrigger;
			// triggers need a body on either side; contacts need a body the physics moves
			if(trigger ? (ra == null && rb == null) : !(Dynamic(ra) || Dynamic(rb)))
				return null;
			float least = trigger ? 0 : -ContactSkin;
			Box A = boxes[a], B = boxes[b];
			for(int i = 0; i < 3; i++)
				if(Box.Overlap(A, B, i) <= least)
					return null;
			long key = PairKey(ca, cb);
			if(ignoredPairs.Contains(key) || GetIgnoreLayerCollision(ca.gameObject.layer, cb.gameObject.layer))
				return null;

			Pair p = new Pair();
			p.key = key;
			p.a = a;
			p.b = b;
			p.ca = ca;
			p.cb = cb;
			p.trigger = trigger;
			return p;
		}

		static bool Dynamic(Rigidbody r)
		{
			return r != null && !r.isKinematic;
		}

		/// The normal's axis is the one of least penetration, among the axes on which the two boxes
		/// were still apart at the end of the last step when there are such. Overlaps within the
		/// contact skin of the least count as equal and then y goes first, so a body sliding over
		/// the seam between two floor boxes touches the second one from above, not on its side.
		static void ChooseNormal(Pair p, Box A, Box B)
		{
			Box lastA, lastB;
			bool known = lastBoxes.TryGetValue(p.ca, out lastA) & lastBoxes.TryGetValue(p.cb, out lastB);
			bool[] candidate = new bool[3];
			bool any = false;
			for(int i = 0; i < 3; i++)
				if(known && Box.Overlap(lastA, lastB, i) <= ContactSkin)
					any = candidate[i] = true;
			float least = float.PositiveInfinity;
			for(int i = 0; i < 3; i++)
				if(candidate[i] || !any)
					least = Math.Min(least, Box.Overlap(A, B, i));
			int best = 1;
			foreach(int i in new int[] { 1, 0, 2 })
				if((candidate[i] || !any) && Box.Overlap(A, B, i) <= least + ContactSkin)
				{
					best = i;
					break;
				}
			p.axis = best;

			// the side a was on: where it was last step if the boxes were apart, else by the centres
			float sign = 0;
			if(known)
			{
				if(Axis(lastA.min, best) >= Axis(lastB.max, best) - ContactSkin)
					sign = 1;
				else if(Axis(lastA.max, best) <= Axis(lastB.min, best) + ContactSkin)
					sign = -1;
			}
			if(sign == 0)
				sign = Axis(A.center, best) >= Axis(B.center, best) ? 1 : -1;
			p.sign = sign;
		}

		static bool Touching(Box a, Box b, float skin)
		{
			for(int i = 0; i < 3; i++)
				if(Box.Overlap(a, b, i) <= -skin)
					return false;
			return true;
		}

		/// Sweeps the body's colliders back along the step's motion, when that motion is more than
		/// half their size, and moves the body back to the first solid collider it passed through.
		static void StopAtFirstHit(Rigidbody r, List<int> own, List<Collider> cols, Box[] boxes, Rigidbody[] bodies, Dictionary<Rigidbody, List<int>> colsOfBody)
		{
			Vector3 move = r.stepMove;
			if(r.isKinematic || r.InverseMass() <= 0 || move.sqrMagnitude <= 0)
				return;
			float first = 1;
			foreach(int i in own)
			{
				if(cols[i].isTrigger)
					continue;
				Vector3 half = (boxes[i].max - boxes[i].min) * 0.5f;
				if(Math.Abs(move.x) <= half.x && Math.Abs(move.y) <= half.y && Math.Abs(move.z) <= half.z)
					continue;
				Box start = boxes[i];
				start.Shift(-move);
				for(int j = 0; j < cols.Count; j++)
				{
					if(cols[j].isTrigger || (bodies[j] != null && ReferenceEquals(bodies[j], r)))
						continue;
					// only what it was clear of before and is clear of after, i.e. passed through;
					// the rest is for the overlap pass
					if(Touching(start, boxes[j], ContactSkin) || Touching(boxes[i], boxes[j], 0))
						continue;
					if(ignoredPairs.Contains(PairKey(cols[i], cols[j])) || GetIgnoreLayerCollision(cols[i].gameObject.layer, cols[j].gameObject.layer))
						continue;
					Box grown = new Box(boxes[j].min - half, boxes[j].max + half);
					float t, sign;
					int axis;
					if(RayBox(start.center, move, grown, out t, out axis, out sign) && t < first)
						first = t;
				}
			}
			if(first < 1)
			{
				Shift(r, move * (first - 1), boxes, colsOfBody);
				r.stepMove = move * first;
			}
		}

		static void Separate(Pair p, Box[] boxes, Rigidbody[] bodies, Dictionary<Rigidbody, List<int>> colsOfBody)
		{
			Rigidbody ra = bodies[p.a], rb = bodies[p.b];
			float wa, wb;
			Weights(ra, rb, out wa, out wb);
			if(wa + wb <= 0)
				return;
			Box A = boxes[p.a], B = boxes[p.b];
			for(int i = 0; i < 3; i++)
				if(i != p.axis && Box.Overlap(A, B, i) <= 0)
					return;
			float depth = p.sign > 0 ? Axis(B.max, p.axis) - Axis(A.min, p.axis) : Axis(A.max, p.axis) - Axis(B.min, p.axis);
			if(depth <= 0)
				return;
			Vector3 push = Unit(p.axis, p.sign * depth);
			if(wa > 0)
				Shift(ra, push * (wa / (wa + wb)), boxes, colsOfBody);
			if(wb > 0)
				Shift(rb, push * (-wb / (wa + wb)), boxes, colsOfBody);
		}

		/// How much of a push or of an impulse each side takes: by inverse mass, except that a
		/// static collider stops any non-kinematic body, whatever its mass.
		static void Weights(Rigidbody ra, Rigidbody rb, out float wa, out float wb)
		{
			wa = ra == null ? 0 : ra.InverseMass();
			wb = rb == null ? 0 : rb.InverseMass();
			if(wa + wb > 0)
				return;
			if(rb == null && Dynamic(ra))
				wa = 1;
			if(ra == null && Dynamic(rb))
				wb = 1;
		}

		static void Shift(Rigidbody r, Vector3 delta, Box[] boxes, Dictionary<Rigidbody, List<int>> colsOfBody)
		{
			delta = r.FreezePosition(delta);
			if(delta.sqrMagnitude <= 0)
				return;
			Transform t = r.transform;
			t.position = t.position + delta;
			List<int> l;
			if(colsOfBody.TryGetValue(r, out l))
				foreach(int i in l)
					boxes[i].Shift(delta);
		}

		static Vector3 VelocityAt(Rigidbody r, Vector3 point)
		{
			if(r == null)
				return Vector3.zero;
			if(r.isKinematic)
				return Vector3.zero;
			return r.GetPointVelocity(point);
		}

		// ---- messages ----

		static void Send(Collider c, string message, object arg)
		{
			if(c == null)
				return;
			GameObject go = c.gameObject;
			if(go != null && go.activeInHierarchy)
				go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody r = c.attachedRigidbody;
			if(r != null && !ReferenceEquals(r.gameObject, go) && r.gameObject.activeInHierarchy)
				r.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		static void SendTrigger(Pair p, string message)
		{
			Send(p.ca, message, p.cb);
			Send(p.cb, message, p.ca);
		}

		static void SendCollision(Pair p, string message, bool withContacts)
		{
			Vector3 normal = Unit(p.axis, p.sign);
			Collision toA = new Collision();
			toA.collider = p.cb;
			toA.rigidbody = p.cb.attachedRigidbody;
			Collision toB = new Collision();
			toB.collider = p.ca;
			toB.rigidbody = p.ca.attachedRigidbody;
			if(withContacts)
			{
				ContactPoint ka = new ContactPoint();
				ka.point = p.point;
				ka.normal = normal;
				ContactPoint kb = ka;
				kb.normal = -normal;
				toA.contacts = new ContactPoint[] { ka };
				toB.contacts = new ContactPoint[] { kb };
			}
			Send(p.ca, message, toA);
			Send(p.cb, message, toB);
		}

		/// Exit goes out while both colliders still exist; a destroyed one sends nothing.
		static void SendExit(Pair old)
		{
			if(!old.ca || !old.cb)
				return;
			if(old.trigger)
				SendTrigger(old, "OnTriggerExit");
			else
				SendCollision(old, "OnCollisionExit", false);
		}
	}
}
