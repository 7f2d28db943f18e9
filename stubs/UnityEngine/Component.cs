// A plain stand-in for the Unity engine: components and behaviours, attached to a game object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner == null ? null : owner.transform; } }

		public override string name {
			get { return owner == null ? base.name : owner.name; }
			set {
				if (owner == null) {
					base.name = value;
				} else {
					owner.name = value;
				}
			}
		}

		/// <summary>
		/// Read only in this stub, whereas Unity's Component.tag can also be set, which sets the
		/// tag of the game object.
		/// </summary>
		public string tag { get { return owner.tag; } }

		public Animation animation { get { return GetComponent<Animation> (); } }

		public AudioSource audio { get { return GetComponent<AudioSource> (); } }

		public Collider collider { get { return GetComponent<Collider> (); } }

		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem> (); } }

		public Renderer renderer { get { return GetComponent<Renderer> (); } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }

		public Component GetComponent (Type type)
		{
			return owner.GetComponent (type);
		}

		public T GetComponent<T> () where T : Component
		{
			return owner.GetComponent<T> ();
		}

		public T[] GetComponents<T> () where T : Component
		{
			return owner.GetComponents<T> ();
		}

		public T GetComponentInChildren<T> () where T : Component
		{
			T[] all = owner.GetComponentsInChildren<T> (false);
			return all.Length > 0 ? all [0] : null;
		}

		public T[] GetComponentsInChildren<T> () where T : Component
		{
			return owner.GetComponentsInChildren<T> (false);
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive) where T : Component
		{
			return owner.GetComponentsInChildren<T> (includeInactive);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled {
			get { return enabledFlag; }
			set {
				if (enabledFlag == value) {
					return;
				}
				enabledFlag = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null) {
					mb.EnabledChanged ();
				}
			}
		}
	}
}
