// A plain stand-in for the Unity engine: a game object with its components, name, tag, layer
// and active state. Objects made with new are in the scene; prefab templates are not.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool activeSelfFlag = true;
		internal bool inScene;
		internal bool keepOnLoad;
		private readonly Transform ownTransform;

		public GameObject (string name) : this (name, true)
		{
		}

		internal GameObject (string name, bool inScene)
		{
			this.name = name;
			ownTransform = new Transform ();
			ownTransform.owner = this;
			components.Add (ownTransform);
			if (inScene) {
				EngineHost.AddToScene (new List<GameObject> { this });
			}
		}

		/// <summary>
		/// Any string is taken here, whereas Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		/// <summary>
		/// Any int is kept here, whereas Unity rejects a layer outside 0 to 31 with an error.
		/// </summary>
		public int layer { get; set; }

		public bool isStatic { get; set; }

		public GameObject gameObject { get { return this; } }

		public Transform transform { get { return ownTransform; } }

		public Animation animation { get { return GetComponent<Animation> (); } }

		public Collider collider { get { return GetComponent<Collider> (); } }

		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem> (); } }

		public Renderer renderer { get { return GetComponent<Renderer> (); } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy {
			get {
				if (!inScene || destroyed || !activeSelfFlag) {
					return false;
				}
				Transform p = ownTransform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive (bool value)
		{
			if (activeSelfFlag == value) {
				return;
			}
			bool before = activeInHierarchy;
			activeSelfFlag = value;
			if (before != activeInHierarchy) {
				EngineHost.ActivationChanged (this, !before);
			}
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof(T));
		}

		// Adds a component (and the ones it requires); Awake and OnEnable run at once when active.
		internal Component AddComponent (Type type)
		{
			Component c = AttachNew (type);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && inScene) {
				EngineHost.behaviours.Add (mb);
				mb.Activate ();
			}
			return c;
		}

		// A new component on this object, with no life-cycle call.
		internal Component AttachNew (Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes (typeof(RequireComponent), true)) {
				foreach (Type needed in rc.types) {
					if (needed != null && GetComponent (needed) == null) {
						AddComponent (needed);
					}
				}
			}
			Component c;
			try {
				c = (Component)Activator.CreateInstance (type, true);
			} catch (TargetInvocationException e) {
				throw e.InnerException ?? e;
			}
			c.owner = this;
			components.Add (c);
			return c;
		}

		internal Component GetComponent (Type type)
		{
			foreach (Component c in components) {
				if (!c.destroyed && type.IsInstanceOfType (c)) {
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T> () where T : Component
		{
			return (T)GetComponent (typeof(T));
		}

		public T[] GetComponents<T> () where T : Component
		{
			List<T> found = new List<T> ();
			foreach (Component c in components) {
				if (!c.destroyed && c is T) {
					found.Add ((T)c);
				}
			}
			return found.ToArray ();
		}

		public T[] GetComponentsInChildren<T> () where T : Component
		{
			return GetComponentsInChildren<T> (false);
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive) where T : Component
		{
			List<T> found = new List<T> ();
			Collect (this, includeInactive, found);
			return found.ToArray ();
		}

		// Depth first, the object before its children, as the engine orders them.
		internal static void Collect<T> (GameObject go, bool includeInactive, List<T> found) where T : Component
		{
			if (!includeInactive && !go.activeInHierarchy) {
				return;
			}
			found.AddRange (go.GetComponents<T> ());
			foreach (Transform child in go.transform.children) {
				Collect (child.gameObject, includeInactive, found);
			}
		}

		/// <summary>An active object by name, or by a path of names ("a/b"; "/a/b" from a root).</summary>
		public static GameObject Find (string name)
		{
			if (name.Contains ("/")) {
				bool fromRoot = name.StartsWith ("/");
				string[] parts = name.TrimStart ('/').Split (new char[] { '/' }, 2);
				foreach (GameObject go in EngineHost.SceneObjects ()) {
					if (go.name == parts [0] && go.activeInHierarchy && (!fromRoot || go.transform.parent == null)) {
						Transform t = parts.Length > 1 ? go.transform.Find (parts [1]) : go.transform;
						if (t != null && t.gameObject.activeInHierarchy) {
							return t.gameObject;
						}
					}
				}
				return null;
			}
			foreach (GameObject go in EngineHost.SceneObjects ()) {
				if (go.name == name && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		public static GameObject FindWithTag (string tag)
		{
			GameObject[] all = FindGameObjectsWithTag (tag);
			return all.Length > 0 ? all [0] : null;
		}

		public static GameObject FindGameObjectWithTag (string tag)
		{
			return FindWithTag (tag);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			// A tag that is not defined gives an empty array here, and null from FindWithTag and
			// FindGameObjectWithTag, unlike Unity, which throws for a tag that is not defined.
			List<GameObject> found = new List<GameObject> ();
			foreach (GameObject go in EngineHost.SceneObjects ()) {
				if (go.tag == tag && go.activeInHierarchy) {
					found.Add (go);
				}
			}
			return found.ToArray ();
		}
	}
}
