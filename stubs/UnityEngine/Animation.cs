// A plain stand-in for the Unity engine: legacy Animation as clocks. A clip poses nothing; it has a
// length, a wrap mode and events. A clip the assets would hold is a blank placeholder, made on first
// use by its name (one second long unless set), shared by every Animation, as an asset is.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public sealed class AnimationEvent
	{
		public AnimationEvent ()
		{
			functionName = string.Empty;
			stringParameter = string.Empty;
		}

		public float time { get; set; }

		public string functionName { get; set; }

		public string stringParameter { get; set; }

		public float floatParameter { get; set; }

		public int intParameter { get; set; }

		public Object objectReferenceParameter { get; set; }
	}

	public sealed class AnimationClip : Object
	{
		/// <summary>Clips by name, as the assets would hold them.</summary>
		private static readonly Dictionary<string, AnimationClip> assets = new Dictionary<string, AnimationClip> ();

		internal readonly List<AnimationEvent> eventList = new List<AnimationEvent> ();
		private float _length = 1f;
		private bool lengthSet;

		/// <summary>Seconds. A placeholder lasts one second unless set, or as long as its last
		/// event, so that every event the code adds can fire.</summary>
		public float length {
			get { return _length; }
			set {
				_length = value;
				lengthSet = true;
			}
		}

		public WrapMode wrapMode { get; set; }

		public AnimationEvent[] events {
			get { return eventList.ToArray (); }
		}

		public void AddEvent (AnimationEvent evt)
		{
			eventList.Add (evt);
			if (!lengthSet && evt.time > _length) {
				_length = evt.time;
			}
		}

		/// <summary>The asset clip of that name, made blank the first time it is asked for.</summary>
		internal static AnimationClip Asset (string name)
		{
			AnimationClip c;
			if (!assets.TryGetValue (name, out c)) {
				c = new AnimationClip ();
				c.name = name;
				assets [name] = c;
			}
			return c;
		}
	}

	public sealed class AnimationState
	{
		internal Animation owner;
		internal int playId;          // changes each time the state is started or stopped
		internal bool fadingOut;
		internal float fadeTarget = 1f;
		internal float fadeSpeed;     // weight per second; 0 = at once
		internal bool fromStart;      // started at 0: an event at time 0 is still due

		private WrapMode _wrapMode;

		internal AnimationState (Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			this.clip = clip;
			this.name = name;
			speed = 1f;
			_wrapMode = clip.wrapMode;
		}

		internal AnimationState CopyFor (Animation newOwner)
		{
			AnimationState s = new AnimationState (newOwner, clip, name);
			s.speed = speed;
			s.layer = layer;
			s._wrapMode = _wrapMode;
			return s;
		}

		public AnimationClip clip { get; private set; }

		public string name { get; set; }

		public bool enabled { get; set; }

		public float weight { get; set; }

		public float time { get; set; }

		public float speed { get; set; }

		public int layer { get; set; }

		public float length {
			get { return clip.length; }
		}

		public float normalizedTime {
			get { return clip.length > 0f ? time / clip.length : 0f; }
			set { time = value * clip.length; }
		}

		public WrapMode wrapMode {
			get { return _wrapMode; }
			set { _wrapMode = value; }
		}

		internal WrapMode EffectiveWrap {
			get {
				WrapMode w = _wrapMode != WrapMode.Default ? _wrapMode : owner.wrapMode;
				return w == WrapMode.Default ? WrapMode.Once : w;
			}
		}

		internal void Start ()
		{
			if (!enabled) {
				time = 0f;
				fromStart = true;
			}
			enabled = true;
			fadingOut = false;
			playId++;
		}

		internal void Halt ()
		{
			enabled = false;
			fadingOut = false;
			fromStart = false;
			weight = 0f;
			time = 0f;
			playId++;
		}

		/// <summary>
		/// Moves the clock by dt, firing the events whose time it passes; a clip that does not loop
		/// stops at its end.
		/// </summary>
		internal void Advance (float dt)
		{
			if (fadeSpeed > 0f || fadingOut) {
				float step = fadeSpeed > 0f ? fadeSpeed * dt : 1f;
				weight = weight < fadeTarget ? Math.Min (fadeTarget, weight + step) : Math.Max (fadeTarget, weight - step);
				if (fadingOut && weight <= 0f) {
					Halt ();
					return;
				}
				if (weight == fadeTarget) {
					fadeSpeed = 0f;
				}
			}
			if (fadingOut) {
				// A clip fading out still moves but no longer sends its events.
				time += dt * speed;
				return;
			}
			float len = clip.length;
			float t0 = fromStart && time <= 0f ? -1f : time;
			fromStart = false;
			float t1 = time + dt * speed;
			int id = playId;
			WrapMode wrap = EffectiveWrap;
			if (speed >= 0f) {
				if (len <= 0f || t1 < len) {
					time = t1;
					Fire (t0, t1, id);
					return;
				}
				if (wrap == WrapMode.Loop || wrap == WrapMode.PingPong) {
					while (t1 >= len) {
						if (!Fire (t0, len, id)) {
							return;
						}
						t0 = 0f;
						t1 -= len;
						// The start of the next loop is passed again (an event at 0 fires each loop).
						if (!Fire (-1f, 0f, id)) {
							return;
						}
					}
					time = t1;
					Fire (t0, t1, id);
				} else if (wrap == WrapMode.ClampForever) {
					time = len;
					Fire (t0, len, id);
				} else {
					time = len;
					if (Fire (t0, len, id)) {
						Halt ();
					}
				}
			} else {
				time = t1;
				if (t1 <= 0f && wrap != WrapMode.Loop && wrap != WrapMode.PingPong && wrap != WrapMode.ClampForever) {
					Halt ();
				} else if (t1 < 0f && len > 0f) {
					time = t1 + len;
				}
			}
		}

		// Events in (from, to]; false when a callback stopped or restarted this state.
		private bool Fire (float from, float to, int id)
		{
			if (clip.eventList.Count == 0) {
				return true;
			}
			List<AnimationEvent> due = new List<AnimationEvent> ();
			foreach (AnimationEvent e in clip.eventList) {
				if (e.time > from && e.time <= to) {
					due.Add (e);
				}
			}
			due.Sort ((a, b) => a.time.CompareTo (b.time));
			foreach (AnimationEvent e in due) {
				owner.SendEvent (e);
				if (playId != id || !enabled || (Object)owner == null || !owner.gameObject.activeInHierarchy) {
					return false;
				}
			}
			return true;
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> states = new List<AnimationState> ();
		private Animation statesOwner;

		public Animation ()
		{
			statesOwner = this;
		}

		public WrapMode wrapMode { get; set; }

		// A copy made by Instantiate gets its own states (same clips, none playing).
		private List<AnimationState> States {
			get {
				if (!ReferenceEquals (statesOwner, this)) {
					List<AnimationState> own = new List<AnimationState> ();
					foreach (AnimationState s in states) {
						own.Add (s.CopyFor (this));
					}
					states = own;
					statesOwner = this;
				}
				return states;
			}
		}

		private AnimationState Find (string name)
		{
			foreach (AnimationState s in States) {
				if (s.name == name) {
					return s;
				}
			}
			return null;
		}

		/// <summary>The state of that name; a clip not added yet is the asset clip of that name.</summary>
		public AnimationState this [string name] {
			get {
				AnimationState s = Find (name);
				if (s == null) {
					s = new AnimationState (this, AnimationClip.Asset (name), name);
					States.Add (s);
				}
				return s;
			}
		}

		public void AddClip (AnimationClip clip, string newName)
		{
			AnimationState old = Find (newName);
			if (old != null) {
				States.Remove (old);
			}
			States.Add (new AnimationState (this, clip, newName));
		}

		public AnimationClip GetClip (string name)
		{
			AnimationState s = Find (name);
			return s != null ? s.clip : null;
		}

		public int GetClipCount ()
		{
			return States.Count;
		}

		public bool isPlaying {
			get {
				foreach (AnimationState s in States) {
					if (s.enabled) {
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying (string name)
		{
			AnimationState s = Find (name);
			return s != null && s.enabled;
		}

		/// <summary>Starts the clip at once, stopping the others of its layer (or all).</summary>
		public bool Play (string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState target = this [animation];
			foreach (AnimationState s in States.ToArray ()) {
				if (s != target && s.enabled && (mode == PlayMode.StopAll || s.layer == target.layer)) {
					s.Halt ();
				}
			}
			target.Start ();
			target.weight = 1f;
			target.fadeTarget = 1f;
			target.fadeSpeed = 0f;
			return true;
		}

		/// <summary>Fades the clip in over fadeLength seconds and the others of its layer (or all) out.</summary>
		public void CrossFade (string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState target = this [animation];
			float speedOfFade = fadeLength > 0f ? 1f / fadeLength : 0f;
			foreach (AnimationState s in States.ToArray ()) {
				if (s != target && s.enabled && (mode == PlayMode.StopAll || s.layer == target.layer)) {
					if (speedOfFade <= 0f) {
						s.Halt ();
					} else {
						s.fadingOut = true;
						s.fadeTarget = 0f;
						s.fadeSpeed = speedOfFade;
					}
				}
			}
			bool wasPlaying = target.enabled && !target.fadingOut;
			target.Start ();
			if (!wasPlaying && speedOfFade <= 0f) {
				target.weight = 1f;
			}
			target.fadeTarget = 1f;
			target.fadeSpeed = speedOfFade;
			if (speedOfFade <= 0f) {
				target.weight = 1f;
			}
		}

		public void Stop ()
		{
			foreach (AnimationState s in States) {
				s.Halt ();
			}
		}

		public void Stop (string name)
		{
			AnimationState s = Find (name);
			if (s != null) {
				s.Halt ();
			}
		}

		public IEnumerator GetEnumerator ()
		{
			return States.ToArray ().GetEnumerator ();
		}

		// Unity sends an event to the components of the Animation's own object.
		internal void SendEvent (AnimationEvent e)
		{
			if (string.IsNullOrEmpty (e.functionName)) {
				return;
			}
			PhysicsMessages.Send (gameObject, e.functionName, t => {
				if (t == typeof(AnimationEvent)) {
					return e;
				}
				if (t == typeof(string)) {
					return e.stringParameter;
				}
				if (t == typeof(float)) {
					return e.floatParameter;
				}
				if (t == typeof(int)) {
					return e.intParameter;
				}
				if (typeof(Object).IsAssignableFrom (t)) {
					return t.IsInstanceOfType (e.objectReferenceParameter) ? e.objectReferenceParameter : null;
				}
				return null;
			});
		}

		/// <summary>Advances every enabled Animation on an active object by dt (after Update).</summary>
		internal static void Step (float dt)
		{
			List<Animation> live = new List<Animation> ();
			foreach (GameObject go in EngineHost.SceneObjects ()) {
				if (go.activeInHierarchy) {
					live.AddRange (go.GetComponents<Animation> ());
				}
			}
			foreach (Animation a in live) {
				if ((Object)a == null || !a.enabled || !a.gameObject.activeInHierarchy) {
					continue;
				}
				foreach (AnimationState s in a.States.ToArray ()) {
					if (s.enabled && (Object)a != null) {
						s.Advance (dt);
					}
				}
			}
		}

		/// <summary>A new run. The clips stay, as assets do (the game's static lists remember
		/// the events it added to them).</summary>
		internal static void Reset ()
		{
		}
	}
}
