// A plain stand-in for the Unity engine: colliders as world boxes and spheres, for triggers,
// raycasts and overlap tests (see Physics.cs). No meshes, no contacts.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		private bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set { _enabled = value; }
		}

		public bool isTrigger { get; set; }

		public PhysicMaterial material { get; set; }

		/// <summary>The Rigidbody on this object or the nearest parent, as Unity attaches it.</summary>
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody r = t.GetComponent<Rigidbody> ();
					if (r != null) {
						return r;
					}
				}
				return null;
			}
		}

		/// <summary>Enabled and on an active object: the only colliders physics sees.</summary>
		internal bool IsLive {
			get {
				if ((Object)this == null || gameObject == null) {
					return false;
				}
				return _enabled && gameObject.activeInHierarchy;
			}
		}

		// World-space shape; the base collider has none.
		internal virtual PhysicsShape WorldShape ()
		{
			return PhysicsShape.None;
		}
	}

	public sealed class BoxCollider : Collider
	{
		private Vector3 _size = new Vector3 (1f, 1f, 1f);

		public Vector3 center { get; set; }

		public Vector3 size {
			get { return _size; }
			set { _size = value; }
		}

		internal override PhysicsShape WorldShape ()
		{
			// The eight corners in world space, boxed: a rotated box is taken by its world bounds.
			Vector3 h = new Vector3 (_size.x * 0.5f, _size.y * 0.5f, _size.z * 0.5f);
			Vector3 min = new Vector3 (float.MaxValue, float.MaxValue, float.MaxValue);
			Vector3 max = new Vector3 (float.MinValue, float.MinValue, float.MinValue);
			for (int i = 0; i < 8; i++) {
				Vector3 local = new Vector3 (center.x + ((i & 1) == 0 ? -h.x : h.x),
				                             center.y + ((i & 2) == 0 ? -h.y : h.y),
				                             center.z + ((i & 4) == 0 ? -h.z : h.z));
				Vector3 w = PhysicsShape.ToWorld (transform, local);
				min = new Vector3 (Math.Min (min.x, w.x), Math.Min (min.y, w.y), Math.Min (min.z, w.z));
				max = new Vector3 (Math.Max (max.x, w.x), Math.Max (max.y, w.y), Math.Max (max.z, w.z));
			}
			return PhysicsShape.Box (min, max);
		}
	}

	public sealed class SphereCollider : Collider
	{
		private float _radius = 0.5f;

		public Vector3 center { get; set; }

		public float radius {
			get { return _radius; }
			set { _radius = value; }
		}

		internal override PhysicsShape WorldShape ()
		{
			Vector3 c = PhysicsShape.ToWorld (transform, center);
			Vector3 s = PhysicsShape.WorldScale (transform);
			float k = Math.Max (Math.Abs (s.x), Math.Max (Math.Abs (s.y), Math.Abs (s.z)));
			return PhysicsShape.Sphere (c, _radius * k);
		}
	}

	public sealed class PhysicMaterial : Object
	{
	}
}
