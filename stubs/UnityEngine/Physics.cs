// A plain stand-in for the Unity engine: the physics step (rigidbodies moved, trigger messages
// sent), raycasts and sphere overlaps against box and sphere colliders. No contacts or solver.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public enum CollisionDetectionMode
	{
		Discrete = 0,
		Continuous = 1,
		ContinuousDynamic = 2
	}

	public class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static Vector3 gravity = new Vector3 (0f, -9.81f, 0f);

		private static readonly HashSet<ColliderPair> touching = new HashSet<ColliderPair> ();
		private static readonly HashSet<ColliderPair> ignoredPairs = new HashSet<ColliderPair> ();
		private static readonly bool[,] ignoredLayers = new bool[32, 32];

		/// <summary>Forgets the contacts and ignore rules (a new run).</summary>
		internal static void Reset ()
		{
			touching.Clear ();
			ignoredPairs.Clear ();
			Array.Clear (ignoredLayers, 0, ignoredLayers.Length);
			gravity = new Vector3 (0f, -9.81f, 0f);
		}

		/// <summary>
		/// This stub has no solid contacts, so ignoring a pair only stops its trigger messages,
		/// while raycasts and overlaps still find both colliders, as in Unity.
		/// </summary>
		public static void IgnoreCollision (Collider collider1, Collider collider2, bool ignore = true)
		{
			ColliderPair p = new ColliderPair (collider1, collider2);
			if (ignore) {
				ignoredPairs.Add (p);
			} else {
				ignoredPairs.Remove (p);
			}
		}

		public static void IgnoreLayerCollision (int layer1, int layer2, bool ignore = true)
		{
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) {
				return;
			}
			ignoredLayers [layer1, layer2] = ignore;
			ignoredLayers [layer2, layer1] = ignore;
		}

		// ---------------------------------------------------------------- queries

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast (ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Cast (origin, direction, distance, layerMask);
			if (hits.Count == 0) {
				hitInfo = new RaycastHit ();
				return false;
			}
			hitInfo = hits [0];
			return true;
		}

		public static RaycastHit[] RaycastAll (Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast (ray.origin, ray.direction, distance, layerMask).ToArray ();
		}

		public static RaycastHit[] RaycastAll (Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast (origin, direction, distance, layerMask).ToArray ();
		}

		/// <summary>Live colliders in the mask whose shape touches the sphere.</summary>
		public static Collider[] OverlapSphere (Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> result = new List<Collider> ();
			PhysicsShape probe = PhysicsShape.Sphere (position, radius);
			foreach (Collider c in LiveColliders ()) {
				if (InMask (c, layerMask) && PhysicsShape.Overlap (probe, c.WorldShape ())) {
					result.Add (c);
				}
			}
			return result.ToArray ();
		}

		// Hits nearest first; a collider that holds the origin is not hit, as in Unity.
		private static List<RaycastHit> Cast (Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit> ();
			float len = (float)Math.Sqrt (direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
			if (len <= 0f || distance < 0f) {
				return hits;
			}
			Vector3 dir = new Vector3 (direction.x / len, direction.y / len, direction.z / len);
			foreach (Collider c in LiveColliders ()) {
				if (!InMask (c, layerMask)) {
					continue;
				}
				float t;
				Vector3 normal;
				if (c.WorldShape ().Raycast (origin, dir, out t, out normal) && t <= distance) {
					Vector3 point = new Vector3 (origin.x + dir.x * t, origin.y + dir.y * t, origin.z + dir.z * t);
					hits.Add (new RaycastHit (c, point, normal, t));
				}
			}
			// RaycastAll comes back sorted nearest first here, whereas Unity promises no order for
			// RaycastAll.
			hits.Sort ((a, b) => a.distance.CompareTo (b.distance));
			return hits;
		}

		private static bool InMask (Collider c, int layerMask)
		{
			int layer = c.gameObject.layer;
			return layer >= 0 && layer < 32 && (layerMask & (1 << layer)) != 0;
		}

		// The enabled colliders on the scene's active objects.
		private static List<Collider> LiveColliders ()
		{
			List<Collider> live = new List<Collider> ();
			foreach (GameObject go in EngineHost.SceneObjects ()) {
				if (!go.activeInHierarchy) {
					continue;
				}
				foreach (Collider c in go.GetComponents<Collider> ()) {
					if (c.enabled) {
						live.Add (c);
					}
				}
			}
			return live;
		}

		// ---------------------------------------------------------------- the fixed step

		/// <summary>
		/// One physics step, after the behaviours' FixedUpdate: moves the rigidbodies, then sends
		/// OnTriggerEnter / OnTriggerExit for the pairs that started or stopped overlapping.
		/// </summary>
		internal static void Step (float fixedDt)
		{
			Dictionary<Rigidbody, Vector3> moved = new Dictionary<Rigidbody, Vector3> ();
			List<Rigidbody> bodies = new List<Rigidbody> ();
			foreach (GameObject go in EngineHost.SceneObjects ()) {
				if (go.activeInHierarchy) {
					bodies.AddRange (go.GetComponents<Rigidbody> ());
				}
			}
			foreach (Rigidbody b in bodies) {
				if ((Object)b != null && b.gameObject.activeInHierarchy) {
					Vector3 d = b.Integrate (fixedDt);
					if (b.collisionDetectionMode != CollisionDetectionMode.Discrete) {
						moved [b] = d;
					}
				}
			}

			List<Collider> live = LiveColliders ();
			int n = live.Count;
			PhysicsShape[] shapes = new PhysicsShape[n];
			Rigidbody[] owners = new Rigidbody[n];
			for (int i = 0; i < n; i++) {
				owners [i] = live [i].attachedRigidbody;
				shapes [i] = live [i].WorldShape ();
				Vector3 d;
				// A fast continuous body is tested along the way it went this step.
				if (owners [i] != null && moved.TryGetValue (owners [i], out d)) {
					shapes [i] = shapes [i].SweptBack (d);
				}
			}

			HashSet<ColliderPair> now = new HashSet<ColliderPair> ();
			for (int i = 0; i < n; i++) {
				for (int j = i + 1; j < n; j++) {
					Collider a = live [i], b = live [j];
					// Two solid colliders get nothing here, no contact, no push apart and no
					// OnCollisionEnter, unlike Unity; only pairs with a trigger on either side are
					// tracked.
					if (!a.isTrigger && !b.isTrigger) {
						continue;
					}
					if (owners [i] == null && owners [j] == null) {
						continue;
					}
					if (owners [i] != null && ReferenceEquals (owners [i], owners [j])) {
						continue;
					}
					int la = a.gameObject.layer, lb = b.gameObject.layer;
					if (la >= 0 && la < 32 && lb >= 0 && lb < 32 && ignoredLayers [la, lb]) {
						continue;
					}
					ColliderPair p = new ColliderPair (a, b);
					if (ignoredPairs.Contains (p)) {
						continue;
					}
					if (PhysicsShape.Overlap (shapes [i], shapes [j])) {
						now.Add (p);
					}
				}
			}

			// Only entering and leaving are reported; no OnTriggerStay is sent for pairs that keep
			// overlapping, unlike Unity, which sends it every physics step.
			List<ColliderPair> entered = new List<ColliderPair> ();
			List<ColliderPair> exited = new List<ColliderPair> ();
			foreach (ColliderPair p in now) {
				if (!touching.Contains (p)) {
					entered.Add (p);
				}
			}
			foreach (ColliderPair p in touching) {
				// A pair that stopped because one side was disabled, deactivated or destroyed is
				// dropped without a message, as Unity does.
				if (!now.Contains (p) && p.a.IsLive && p.b.IsLive) {
					exited.Add (p);
				}
			}
			touching.Clear ();
			touching.UnionWith (now);

			foreach (ColliderPair p in exited) {
				SendTrigger ("OnTriggerExit", p.a, p.b);
			}
			foreach (ColliderPair p in entered) {
				SendTrigger ("OnTriggerEnter", p.a, p.b);
			}
		}

		// Both sides hear of the other; a body's object also hears of its children's colliders.
		private static void SendTrigger (string message, Collider a, Collider b)
		{
			if (!a.IsLive || !b.IsLive) {
				return;
			}
			SendToCollider (message, a, b);
			if ((Object)a != null && (Object)b != null) {
				SendToCollider (message, b, a);
			}
		}

		private static void SendToCollider (string message, Collider self, Collider other)
		{
			GameObject go = self.gameObject;
			Rigidbody body = self.attachedRigidbody;
			PhysicsMessages.Send (go, message, other);
			if (body != null && (Object)body != null && body.gameObject != go) {
				PhysicsMessages.Send (body.gameObject, message, other);
			}
		}

		private struct ColliderPair
		{
			public readonly Collider a;
			public readonly Collider b;

			public ColliderPair (Collider a, Collider b)
			{
				this.a = a;
				this.b = b;
			}

			public override bool Equals (object obj)
			{
				if (!(obj is ColliderPair)) {
					return false;
				}
				ColliderPair o = (ColliderPair)obj;
				return (ReferenceEquals (a, o.a) && ReferenceEquals (b, o.b)) || (ReferenceEquals (a, o.b) && ReferenceEquals (b, o.a));
			}

			public override int GetHashCode ()
			{
				return RuntimeHelpers.GetHashCode (a) ^ RuntimeHelpers.GetHashCode (b);
			}
		}
	}

	/// <summary>Calls a message method by name on every MonoBehaviour of an object, as Unity does
	/// (private methods too, and on disabled behaviours); what a script throws is logged.</summary>
	internal static class PhysicsMessages
	{
		/// <summary>Calls name(arg) or name() on each MonoBehaviour of go.</summary>
		internal static void Send (GameObject go, string name, object arg)
		{
			Send (go, name, t => t.IsInstanceOfType (arg) ? arg : null);
		}

		/// <summary>Calls name(x) or name() on each MonoBehaviour of go; argFor gives x for the
		/// parameter's type.</summary>
		internal static void Send (GameObject go, string name, Func<Type, object> argFor)
		{
			if ((Object)go == null) {
				return;
			}
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour> ()) {
				if ((Object)mb == null) {
					continue;
				}
				MethodInfo m = MonoBehaviour.FindMethod (mb.GetType (), name, 1);
				object[] args = null;
				if (m != null) {
					Type p = m.GetParameters () [0].ParameterType;
					object a = argFor (p);
					// A method whose parameter type cannot take arg is still called, with null or
					// the type's default value, whereas Unity refuses such a signature for a
					// physics message and logs an error.
					args = new object[] { a == null && p.IsValueType ? Activator.CreateInstance (p) : a };
				} else {
					m = MonoBehaviour.FindMethod (mb.GetType (), name, 0);
				}
				if (m == null) {
					continue;
				}
				try {
					m.Invoke (mb, args);
				} catch (TargetInvocationException e) {
					EngineHost.LogException (e.InnerException ?? e);
				}
			}
		}
	}

	/// <summary>A collider's world shape: an axis-aligned box or a sphere.</summary>
	internal struct PhysicsShape
	{
		internal enum Kind { None, Box, Sphere }

		/// <summary>
		/// A box here is axis-aligned in world space and has no rotation, while Unity's box
		/// colliders turn with their transform.
		/// </summary>
		internal Kind kind;
		internal Vector3 min, max;     // box
		internal Vector3 center;       // sphere
		internal float radius;

		internal static readonly PhysicsShape None = new PhysicsShape ();

		internal static PhysicsShape Box (Vector3 min, Vector3 max)
		{
			PhysicsShape s = new PhysicsShape ();
			s.kind = Kind.Box;
			s.min = min;
			s.max = max;
			return s;
		}

		internal static PhysicsShape Sphere (Vector3 center, float radius)
		{
			PhysicsShape s = new PhysicsShape ();
			s.kind = Kind.Sphere;
			s.center = center;
			s.radius = radius;
			return s;
		}

		/// <summary>The box that holds this shape here and where it was before moving by d.</summary>
		internal PhysicsShape SweptBack (Vector3 d)
		{
			if (kind == Kind.None) {
				return this;
			}
			Vector3 lo = kind == Kind.Box ? min : new Vector3 (center.x - radius, center.y - radius, center.z - radius);
			Vector3 hi = kind == Kind.Box ? max : new Vector3 (center.x + radius, center.y + radius, center.z + radius);
			return Box (new Vector3 (Math.Min (lo.x, lo.x - d.x), Math.Min (lo.y, lo.y - d.y), Math.Min (lo.z, lo.z - d.z)),
			            new Vector3 (Math.Max (hi.x, hi.x - d.x), Math.Max (hi.y, hi.y - d.y), Math.Max (hi.z, hi.z - d.z)));
		}

		internal static bool Overlap (PhysicsShape a, PhysicsShape b)
		{
			if (a.kind == Kind.None || b.kind == Kind.None) {
				return false;
			}
			if (a.kind == Kind.Box && b.kind == Kind.Box) {
				return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y && a.min.z <= b.max.z && a.max.z >= b.min.z;
			}
			if (a.kind == Kind.Sphere && b.kind == Kind.Sphere) {
				float r = a.radius + b.radius;
				return Sq (a.center.x - b.center.x) + Sq (a.center.y - b.center.y) + Sq (a.center.z - b.center.z) <= r * r;
			}
			PhysicsShape box = a.kind == Kind.Box ? a : b;
			PhysicsShape sphere = a.kind == Kind.Box ? b : a;
			float dx = sphere.center.x - Clamp (sphere.center.x, box.min.x, box.max.x);
			float dy = sphere.center.y - Clamp (sphere.center.y, box.min.y, box.max.y);
			float dz = sphere.center.z - Clamp (sphere.center.z, box.min.z, box.max.z);
			return dx * dx + dy * dy + dz * dz <= sphere.radius * sphere.radius;
		}

		/// <summary>Where a ray (unit direction) enters this shape; false if it starts inside or misses.</summary>
		internal bool Raycast (Vector3 o, Vector3 d, out float t, out Vector3 normal)
		{
			t = 0f;
			normal = new Vector3 (0f, 0f, 0f);
			if (kind == Kind.Sphere) {
				float ox = o.x - center.x, oy = o.y - center.y, oz = o.z - center.z;
				float c = ox * ox + oy * oy + oz * oz - radius * radius;
				if (c <= 0f) {
					return false;
				}
				float bb = ox * d.x + oy * d.y + oz * d.z;
				float disc = bb * bb - c;
				if (disc < 0f) {
					return false;
				}
				t = -bb - (float)Math.Sqrt (disc);
				if (t < 0f) {
					return false;
				}
				normal = new Vector3 ((ox + d.x * t) / radius, (oy + d.y * t) / radius, (oz + d.z * t) / radius);
				return true;
			}
			if (kind != Kind.Box) {
				return false;
			}
			if (o.x > min.x && o.x < max.x && o.y > min.y && o.y < max.y && o.z > min.z && o.z < max.z) {
				return false;
			}
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs (ds [i]) < 1e-8f) {
					if (os [i] < mins [i] || os [i] > maxs [i]) {
						return false;
					}
					continue;
				}
				float t1 = (mins [i] - os [i]) / ds [i], t2 = (maxs [i] - os [i]) / ds [i];
				if (t1 > t2) {
					float k = t1;
					t1 = t2;
					t2 = k;
				}
				if (t1 > tmin) {
					tmin = t1;
					axis = i;
				}
				tmax = Math.Min (tmax, t2);
			}
			if (tmin > tmax || tmax < 0f || tmin < 0f) {
				return false;
			}
			t = tmin;
			float sign = ds [axis] > 0 ? -1f : 1f;
			normal = new Vector3 (axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
			return true;
		}

		/// <summary>A local point of t in world space, through every parent's position, rotation and scale.</summary>
		internal static Vector3 ToWorld (Transform t, Vector3 p)
		{
			for (Transform x = t; x != null; x = x.parent) {
				Vector3 s = x.localScale;
				p = x.localRotation * new Vector3 (p.x * s.x, p.y * s.y, p.z * s.z);
				Vector3 lp = x.localPosition;
				p = new Vector3 (p.x + lp.x, p.y + lp.y, p.z + lp.z);
			}
			return p;
		}

		internal static Vector3 WorldScale (Transform t)
		{
			Vector3 r = new Vector3 (1f, 1f, 1f);
			for (Transform x = t; x != null; x = x.parent) {
				Vector3 s = x.localScale;
				r = new Vector3 (r.x * s.x, r.y * s.y, r.z * s.z);
			}
			return r;
		}

		private static float Sq (float v)
		{
			return v * v;
		}

		private static float Clamp (float v, float lo, float hi)
		{
			return v < lo ? lo : (v > hi ? hi : v);
		}
	}
}
