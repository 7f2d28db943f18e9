// A plain stand-in for the Unity engine: the base of the game's scripts. The engine's messages
// (Awake, OnEnable, Start, Update...) are found by name, private ones too, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();
		internal bool awoken;
		internal bool started;
		internal bool onEnableCalled;

		public bool useGUILayout { get; set; } = true;

		// Enabled and on an active object: the behaviours that get Update and the other calls.
		internal bool IsLive {
			get { return onEnableCalled && !destroyed && owner != null && owner.activeInHierarchy; }
		}

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			return StartCoroutine (routine, null);
		}

		public Coroutine StartCoroutine (string methodName)
		{
			MethodInfo m = FindMethod (GetType (), methodName, 0);
			if (m == null) {
				Debug.LogError ("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine ((IEnumerator)m.Invoke (this, null), methodName);
		}

		private Coroutine StartCoroutine (IEnumerator routine, string methodName)
		{
			if (owner == null || !owner.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start (this, routine, methodName);
		}

		public void StopAllCoroutines ()
		{
			Coroutines.StopAll (this);
		}

		public void Invoke (string methodName, float time)
		{
			Coroutines.Invoke (this, methodName, time);
		}

		public void CancelInvoke ()
		{
			Coroutines.CancelInvokes (this, null);
		}

		public void CancelInvoke (string methodName)
		{
			Coroutines.CancelInvokes (this, methodName);
		}

		// Awake once, then OnEnable, when the object is active (as AddComponent and SetActive do).
		internal void Activate ()
		{
			if (destroyed || !owner.activeInHierarchy) {
				return;
			}
			if (!awoken) {
				awoken = true;
				Call ("Awake");
				if (destroyed || !owner.activeInHierarchy) {
					return;
				}
			}
			if (enabledFlag && !onEnableCalled) {
				onEnableCalled = true;
				Call ("OnEnable");
			}
		}

		internal void Deactivate ()
		{
			if (onEnableCalled) {
				onEnableCalled = false;
				Call ("OnDisable");
			}
		}

		internal void EnabledChanged ()
		{
			if (enabledFlag) {
				Activate ();
			} else {
				Deactivate ();
			}
		}

		// Start (void or IEnumerator) once, before the first Update.
		internal void CallStart ()
		{
			if (started || !IsLive) {
				return;
			}
			started = true;
			IEnumerator routine = Call ("Start") as IEnumerator;
			if (routine != null && IsLive) {
				StartCoroutine (routine, null);
			}
		}

		/// <summary>Calls a message method by name with no argument, if the script has one.</summary>
		internal object Call (string methodName)
		{
			return CallWith (FindMethod (GetType (), methodName, 0), null);
		}

		internal object Call (string methodName, object arg)
		{
			return CallWith (FindMethod (GetType (), methodName, 1), new object[] { arg });
		}

		private object CallWith (MethodInfo m, object[] args)
		{
			if (m == null) {
				return null;
			}
			try {
				return m.Invoke (this, args);
			} catch (TargetInvocationException e) {
				EngineHost.LogException (e.InnerException ?? e);
			}
			return null;
		}

		// The most derived method of that name and parameter count, public or not.
		internal static MethodInfo FindMethod (Type type, string methodName, int parameters)
		{
			string key = type.AssemblyQualifiedName + "|" + methodName + "|" + parameters;
			MethodInfo found;
			lock (methods) {
				if (methods.TryGetValue (key, out found)) {
					return found;
				}
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == methodName && m.GetParameters ().Length == parameters && !m.ContainsGenericParameters) {
						found = m;
						break;
					}
				}
			}
			lock (methods) {
				methods [key] = found;
			}
			return found;
		}
	}
}
