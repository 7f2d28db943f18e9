// A plain stand-in for the Unity engine: the time of the frames the host runs.
namespace UnityEngine
{
	public sealed class Time
	{
		private static float frameDelta;
		internal static bool inFixedStep;

		/// <summary>The scaled time of this frame; the fixed step inside FixedUpdate.</summary>
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }

		public static float fixedDeltaTime { get; internal set; } = 0.02f;

		public static float time { get; private set; }

		public static float timeScale { get; set; } = 1f;

		/// <summary>The unscaled time of the frames run since the start.</summary>
		public static float realtimeSinceStartup { get; private set; }

		public static float timeSinceLevelLoad { get; internal set; }

		public static int frameCount { get; private set; }

		internal static void BeginFrame (float dt)
		{
			frameDelta = dt * timeScale;
			time += frameDelta;
			timeSinceLevelLoad += frameDelta;
			realtimeSinceStartup += dt;
			frameCount++;
		}

		internal static void Reset ()
		{
			frameDelta = 0f;
			inFixedStep = false;
			fixedDeltaTime = 0.02f;
			time = 0f;
			timeScale = 1f;
			realtimeSinceStartup = 0f;
			timeSinceLevelLoad = 0f;
			frameCount = 0;
		}
	}
}
