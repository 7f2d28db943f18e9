// A plain stand-in for the Unity engine: the base of every engine object. A destroyed object
// compares equal to null, as in the engine; Instantiate deep-copies an object's tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		DontSave = 4,
		HideAndDontSave = 13
	}

	public class Object
	{
		private static int lastId;
		private int id;
		private string objectName = "";
		internal bool destroyed;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID ()
		{
			if (id == 0) {
				id = Interlocked.Increment (ref lastId);
			}
			return id;
		}

		public override string ToString ()
		{
			return name + " (" + GetType ().FullName + ")";
		}

		private static bool IsNull (Object o)
		{
			return ReferenceEquals (o, null) || o.destroyed;
		}

		public static bool operator == (Object a, Object b)
		{
			bool an = IsNull (a), bn = IsNull (b);
			if (an || bn) {
				return an && bn;
			}
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool (Object o)
		{
			return !IsNull (o);
		}

		public static void Destroy (Object obj)
		{
			if (!IsNull (obj)) {
				EngineHost.DestroyLater (obj);
			}
		}

		public static void DestroyImmediate (Object obj)
		{
			if (!IsNull (obj)) {
				EngineHost.DestroyNow (obj);
			}
		}

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject;
			if (target is Component) {
				go = ((Component)target).gameObject;
			}
			if (!IsNull (go)) {
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		public static Object FindObjectOfType (Type type)
		{
			Object[] all = FindObjectsOfType (type);
			return all.Length > 0 ? all [0] : null;
		}

		/// <summary>The components (or objects) of that type on the active objects of the scene.</summary>
		public static Object[] FindObjectsOfType (Type type)
		{
			List<Object> found = new List<Object> ();
			foreach (GameObject go in EngineHost.SceneObjects ()) {
				if (!go.activeInHierarchy) {
					continue;
				}
				if (type.IsInstanceOfType (go)) {
					found.Add (go);
				}
				foreach (Component c in go.components) {
					if (type.IsInstanceOfType (c)) {
						found.Add (c);
					}
				}
			}
			return found.ToArray ();
		}

		public static Object Instantiate (Object original)
		{
			return Clone (original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			return Clone (original, true, position, rotation);
		}

		// Copies the object's tree: objects, transforms and components with their field values;
		// references into the tree point into the copy. Awake/OnEnable run on the copy.
		private static Object Clone (Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (IsNull (original)) {
				throw new ArgumentException ("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			if (original is Component) {
				source = ((Component)original).gameObject;
			}
			if (source == null) {
				// Anything that is neither a GameObject nor a Component is copied field by field,
				// so reference fields such as a material's property tables stay shared with the
				// original, unlike Unity, which gives the copy its own data.
				Object copy = (Object)original.MemberwiseClone ();
				copy.id = 0;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object> (ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject> ();
			GameObject root = CopyTree (source, map, made);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = place ? position : source.transform.position;
			root.transform.localRotation = place ? rotation : source.transform.rotation;
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>> (map)) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					CopyFields ((Component)pair.Key, (Component)pair.Value, map);
				}
			}
			EngineHost.AddToScene (made);
			return (Object)map [original];
		}

		private static GameObject CopyTree (GameObject source, Dictionary<object, object> map, List<GameObject> made)
		{
			GameObject go = new GameObject (source.name, false);
			made.Add (go);
			map [source] = go;
			go.activeSelfFlag = source.activeSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			go.isStatic = source.isStatic;
			go.hideFlags = source.hideFlags;
			Transform t = go.transform, st = source.transform;
			map [st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) {
					continue;
				}
				Component copy = go.AttachNew (c.GetType ());
				map [c] = copy;
			}
			foreach (Transform child in st.children) {
				GameObject cc = CopyTree (child.gameObject, map, made);
				cc.transform.AttachTo (t);
			}
			return go;
		}

		private static void CopyFields (Component source, Component copy, Dictionary<object, object> map)
		{
			if (source is Behaviour) {
				((Behaviour)copy).enabledFlag = ((Behaviour)source).enabledFlag;
			}
			Assembly engine = typeof(Object).Assembly;
			for (Type t = source.GetType (); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined (typeof(NonSerializedAttribute), false)) {
						continue;
					}
					if (t.Assembly == engine) {
						// Engine components keep their own state: a plain copy.
						f.SetValue (copy, f.GetValue (source));
					} else if (Copyable (f.FieldType)) {
						// Script fields are copied even when private without SerializeField, or
						// readonly, whereas Unity's Instantiate carries over only the fields it
						// serializes and leaves the rest at the new component's defaults.
						f.SetValue (copy, CopyValue (f.GetValue (source), map));
					}
				}
			}
		}

		// What the engine would serialize: values, strings, engine objects, arrays and lists of
		// those, and [Serializable] classes. Other fields keep the fresh component's value.
		private static bool Copyable (Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom (t)) {
				return true;
			}
			if (t.IsArray) {
				return t.GetArrayRank () == 1 && Copyable (t.GetElementType ());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition () == typeof(List<>)) {
				return Copyable (t.GetGenericArguments () [0]);
			}
			return t.IsClass && t.IsDefined (typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom (t) && !(t.Namespace ?? "").StartsWith ("System");
		}

		private static object CopyValue (object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType ().IsValueType) {
				return value;
			}
			object known;
			// The map keeps one copy per source object, so two fields holding the same
			// [Serializable] object still share a single copy, while Unity's serializer gives each
			// field its own copy.
			if (map.TryGetValue (value, out known)) {
				return known;
			}
			if (value is Object) {
				return value;
			}
			Type t = value.GetType ();
			if (t.IsArray) {
				Array src = (Array)value;
				Array arr = Array.CreateInstance (t.GetElementType (), src.Length);
				map [value] = arr;
				for (int i = 0; i < src.Length; i++) {
					arr.SetValue (CopyValue (src.GetValue (i), map), i);
				}
				return arr;
			}
			if (value is IList) {
				IList list = (IList)Activator.CreateInstance (t);
				map [value] = list;
				foreach (object item in (IList)value) {
					list.Add (CopyValue (item, map));
				}
				return list;
			}
			object copy = t.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance (t, true) : RuntimeHelpers.GetUninitializedObject (t);
			map [value] = copy;
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType) {
				foreach (FieldInfo f in bt.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (Copyable (f.FieldType) && !f.IsDefined (typeof(NonSerializedAttribute), false)) {
						f.SetValue (copy, CopyValue (f.GetValue (value), map));
					}
				}
			}
			return copy;
		}
	}
}
