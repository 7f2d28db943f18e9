// A plain stand-in for the Unity engine: audio sources keep their settings and a play state that
// runs out after the clip's length; no sound is played.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal float m_Length = 1f;

		// Made by the stand-in's Resources: a blank clip of one second unless it sets the length.
		private AudioClip ()
		{
		}

		/// <summary>The length in seconds.</summary>
		public float length { get { return m_Length; } }
	}

	public sealed class AudioSource : Behaviour
	{
		private AudioClip m_Clip;
		private float m_Volume = 1f;
		internal float m_Pitch = 1f;
		private bool m_Loop;
		internal bool m_PlayOnAwake = true;
		private bool m_Playing;
		// Seconds of the clip already heard, and the real time at which playing last (re)started.
		private float m_Position;
		private float m_StartedAt;

		public AudioClip clip {
			get { return m_Clip; }
			set { m_Clip = value; }
		}

		public float volume {
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01 (value); }
		}

		public float pitch {
			set { m_Pitch = value; }
		}

		public bool loop {
			get { return m_Loop; }
			set { m_Loop = value; }
		}

		public bool playOnAwake {
			set { m_PlayOnAwake = value; }
		}

		/// <summary>Playing until stopped, or until the clip (if it has a length) has run out unless looping.</summary>
		public bool isPlaying {
			get {
				if (m_Playing && !m_Loop && m_Clip != null && m_Clip.length > 0f
				    && Elapsed () >= m_Clip.length) {
					m_Playing = false;
					m_Position = 0f;
				}
				return m_Playing;
			}
		}

		private float Elapsed ()
		{
			return m_Position + (Time.realtimeSinceStartup - m_StartedAt) * Mathf.Abs (m_Pitch);
		}

		/// <summary>Plays the clip from where a Pause left it, else from its start; without a clip nothing plays.</summary>
		public void Play ()
		{
			if (m_Clip == null) {
				return;
			}
			if (m_Playing) {
				m_Position = 0f;
			}
			m_Playing = true;
			m_StartedAt = Time.realtimeSinceStartup;
		}

		public void Pause ()
		{
			if (isPlaying) {
				m_Position = Elapsed ();
				m_Playing = false;
			}
		}

		public void Stop ()
		{
			m_Playing = false;
			m_Position = 0f;
		}
	}

	public sealed class AudioListener : Behaviour
	{
		internal static float s_Volume = 1f;

		public static float volume {
			set { s_Volume = value; }
		}
	}
}
