// A plain stand-in for the Unity engine: the screen's size (set by the host, 1024x768 by
// default) and the device's vibrator, which does nothing here.
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width { get; internal set; } = 1024;

		public static int height { get; internal set; } = 768;
	}

	public sealed class Handheld
	{
		/// <summary>No device: the vibration is only counted.</summary>
		public static void Vibrate ()
		{
			vibrations++;
		}

		internal static int vibrations;
	}
}
