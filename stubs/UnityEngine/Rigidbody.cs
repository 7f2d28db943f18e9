// A plain stand-in for the Unity engine: a rigidbody that the physics step moves by its velocity,
// forces and gravity. It does not collide; it makes its colliders count for trigger messages.
namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		private Vector3 pendingVelocity;      // velocity changes waiting for the next step
		private Vector3 pendingAcceleration;  // accelerations (m/s^2) for the next step

		public Rigidbody ()
		{
			mass = 1f;
			useGravity = true;
		}

		public Vector3 velocity { get; set; }

		/// <summary>Radians per second around each world axis.</summary>
		public Vector3 angularVelocity { get; set; }

		public float mass { get; set; }

		public float drag { get; set; }

		public bool useGravity { get; set; }

		public bool isKinematic { get; set; }

		public CollisionDetectionMode collisionDetectionMode { get; set; }

		public void AddForce (Vector3 force)
		{
			AddForce (force, ForceMode.Force);
		}

		/// <summary>Applied at the next physics step, as in Unity.</summary>
		public void AddForce (Vector3 force, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode) {
			case ForceMode.Force:
				pendingAcceleration = pendingAcceleration + force * (1f / m);
				break;
			case ForceMode.Acceleration:
				pendingAcceleration = pendingAcceleration + force;
				break;
			case ForceMode.Impulse:
				pendingVelocity = pendingVelocity + force * (1f / m);
				break;
			case ForceMode.VelocityChange:
				pendingVelocity = pendingVelocity + force;
				break;
			}
		}

		public void AddTorque (Vector3 torque)
		{
			AddTorque (torque, ForceMode.Force);
		}

		/// <summary>Spin only shows in the rotation; a unit inertia is assumed.</summary>
		public void AddTorque (Vector3 torque, ForceMode mode)
		{
			float dt = (mode == ForceMode.Force || mode == ForceMode.Acceleration) ? Time.fixedDeltaTime : 1f;
			float m = (mode == ForceMode.Force || mode == ForceMode.Impulse) && mass > 0f ? mass : 1f;
			angularVelocity = angularVelocity + torque * (dt / m);
		}

		/// <summary>An impulse away from the explosion, fading to nothing at the radius.</summary>
		public void AddExplosionForce (float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 d = transform.position - explosionPosition;
			float dist = d.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius) {
				return;
			}
			float falloff = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			Vector3 dir = dist > 1e-5f ? d * (1f / dist) : Vector3.up;
			AddForce (dir * (explosionForce * falloff), ForceMode.Impulse);
		}

		/// <summary>One physics step: forces, gravity and drag into velocity, velocity into the
		/// transform. Returns how far the body moved.</summary>
		internal Vector3 Integrate (float dt)
		{
			Vector3 before = transform.position;
			if (isKinematic) {
				pendingVelocity = Vector3.zero;
				pendingAcceleration = Vector3.zero;
				return Vector3.zero;
			}
			Vector3 v = velocity + pendingVelocity + pendingAcceleration * dt;
			if (useGravity) {
				v = v + Physics.gravity * dt;
			}
			if (drag > 0f) {
				float k = 1f - drag * dt;
				v = v * (k < 0f ? 0f : k);
			}
			pendingVelocity = Vector3.zero;
			pendingAcceleration = Vector3.zero;
			velocity = v;
			transform.position = before + v * dt;
			Vector3 w = angularVelocity;
			if (w.x != 0f || w.y != 0f || w.z != 0f) {
				const float Rad2Deg = 57.29578f;
				transform.eulerAngles = transform.eulerAngles + w * (dt * Rad2Deg);
			}
			return transform.position - before;
		}
	}
}
