// A plain stand-in for the Unity engine: position, rotation and scale of an object, in a
// hierarchy of parents and children.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public sealed class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform> ();
		private Transform parentTransform;

		internal Transform ()
		{
			localRotation = Quaternion.identity;
			localScale = Vector3.one;
		}

		public Vector3 localPosition { get; set; }

		public Quaternion localRotation { get; set; }

		public Vector3 localScale { get; set; }

		public Transform parent {
			get { return parentTransform; }
			set {
				if (value == parentTransform) {
					return;
				}
				// The world position, rotation and scale stay, as in the engine.
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				bool before = gameObject.activeInHierarchy;
				AttachTo (value);
				localPosition = value == null ? pos : value.InverseTransformPoint (pos);
				localRotation = value == null ? rot : Quaternion.Inverse (value.rotation) * rot;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3 (Div (scale.x, ps.x), Div (scale.y, ps.y), Div (scale.z, ps.z));
				if (before != gameObject.activeInHierarchy) {
					EngineHost.ActivationChanged (gameObject, !before);
				}
			}
		}

		private static float Div (float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		// Moves this transform under another one, with no change to its local values.
		internal void AttachTo (Transform p)
		{
			if (parentTransform != null) {
				parentTransform.children.Remove (this);
			}
			parentTransform = p;
			if (p != null) {
				p.children.Add (this);
			}
		}

		public Transform root {
			get {
				Transform t = this;
				while (t.parentTransform != null) {
					t = t.parentTransform;
				}
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint (localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value; }
		}

		/// <summary>
		/// Internal in this stub, as is TransformPoint below, whereas Unity makes both public.
		/// </summary>
		internal Vector3 lossyScale {
			get {
				Vector3 s = localScale;
				return parentTransform == null ? s : Vector3.Scale (parentTransform.lossyScale, s);
			}
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler (value); }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler (value); }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation (value, Vector3.up); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 up { get { return rotation * Vector3.up; } }

		public Matrix4x4 localToWorldMatrix {
			get {
				Matrix4x4 local = Matrix4x4.TRS (localPosition, localRotation, localScale);
				return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
			}
		}

		internal Vector3 TransformPoint (Vector3 p)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale (localScale, p);
			return parentTransform == null ? local : parentTransform.TransformPoint (local);
		}

		public Vector3 InverseTransformPoint (Vector3 p)
		{
			Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint (p);
			Vector3 v = Quaternion.Inverse (localRotation) * (inParent - localPosition);
			Vector3 s = localScale;
			return new Vector3 (Div (v.x, s.x), Div (v.y, s.y), Div (v.z, s.z));
		}

		public void LookAt (Transform target)
		{
			LookAt (target.position, Vector3.up);
		}

		public void LookAt (Transform target, Vector3 worldUp)
		{
			LookAt (target.position, worldUp);
		}

		public void LookAt (Vector3 worldPosition)
		{
			LookAt (worldPosition, Vector3.up);
		}

		public void LookAt (Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) {
				rotation = Quaternion.LookRotation (d, worldUp);
			}
		}

		public void Rotate (Vector3 eulerAngles)
		{
			localRotation = localRotation * Quaternion.Euler (eulerAngles);
		}

		public void Rotate (float xAngle, float yAngle, float zAngle)
		{
			Rotate (new Vector3 (xAngle, yAngle, zAngle));
		}

		public void Rotate (Vector3 axis, float angle)
		{
			Rotate (axis, angle, Space.Self);
		}

		public void Rotate (Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self) {
				localRotation = localRotation * Quaternion.AngleAxis (angle, axis);
			} else {
				rotation = Quaternion.AngleAxis (angle, axis) * rotation;
			}
		}

		public void RotateAround (Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis (angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void Translate (Vector3 translation)
		{
			Translate (translation, Space.Self);
		}

		public void Translate (Vector3 translation, Space relativeTo)
		{
			position = position + (relativeTo == Space.Self ? rotation * translation : translation);
		}

		public void Translate (float x, float y, float z)
		{
			Translate (new Vector3 (x, y, z), Space.Self);
		}

		/// <summary>A descendant by a path of child names ("a/b").</summary>
		public Transform Find (string name)
		{
			Transform t = this;
			foreach (string part in name.Split ('/')) {
				Transform next = null;
				foreach (Transform c in t.children) {
					if (c.name == part) {
						next = c;
						break;
					}
				}
				if (next == null) {
					return null;
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild (string name)
		{
			return Find (name);
		}

		/// <summary>
		/// An index outside the children throws the list's ArgumentOutOfRangeException in this
		/// stub, whereas Unity throws a UnityException.
		/// </summary>
		public Transform GetChild (int index)
		{
			return children [index];
		}

		/// <summary>
		/// Walks a copy of the children taken when the loop starts, so children added or reparented
		/// during the loop do not change what is visited. Unity's enumerator instead reads the live
		/// children by index.
		/// </summary>
		public IEnumerator GetEnumerator ()
		{
			return children.ToArray ().GetEnumerator ();
		}
	}
}
