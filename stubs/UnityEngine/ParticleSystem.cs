// A plain stand-in for the Unity engine: particle systems keep a play state in game time that runs
// for their duration (or until stopped when looping); no particles are made.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		private float m_Duration = 5f;
		private bool m_Loop = true;
		private bool m_PlayOnAwake = true;
		internal bool m_EnableEmission = true;
		internal Color m_StartColor = Color.white;
		// Touched once played, stopped or cleared; an untouched system plays on awake.
		private bool m_Touched;
		private bool m_Playing;
		private float m_StartedAt;

		public float duration { get { return m_Duration; } }

		public bool loop { get { return m_Loop; } }

		public Color startColor {
			set { m_StartColor = value; }
		}

		public bool enableEmission {
			set { m_EnableEmission = value; }
		}

		/// <summary>Sets how far into its duration the system is.</summary>
		public float time {
			set { m_StartedAt = Time.time - value; }
		}

		public bool isPlaying {
			get {
				if (!m_Touched) {
					// Play on awake, counted from the first look at it.
					m_Touched = true;
					if (m_PlayOnAwake) {
						Begin ();
					}
				}
				if (m_Playing && !m_Loop && Time.time - m_StartedAt >= m_Duration) {
					m_Playing = false;
				}
				return m_Playing;
			}
		}

		public bool isStopped { get { return !isPlaying; } }

		/// <summary>Alive while playing; with children, while any system below is too.</summary>
		public bool IsAlive (bool withChildren)
		{
			if (!withChildren) {
				return isPlaying;
			}
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem> ()) {
				if (p.isPlaying) {
					return true;
				}
			}
			return false;
		}

		private void Begin ()
		{
			m_Playing = true;
			m_StartedAt = Time.time;
		}

		public void Play ()
		{
			m_Touched = true;
			if (!isPlaying) {
				Begin ();
			}
		}

		public void Play (bool withChildren)
		{
			Play ();
			if (withChildren) {
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem> ()) {
					p.Play ();
				}
			}
		}

		public void Stop ()
		{
			m_Touched = true;
			m_Playing = false;
		}

		/// <summary>Drops the particles; the stand-in has none.</summary>
		public void Clear ()
		{
			m_Touched = true;
		}
	}
}
