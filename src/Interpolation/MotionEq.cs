/*
 * Static helpers relating distance, speed and time under uniform motion and constant acceleration.
 */
using UnityEngine;

namespace Interpolation
{
	public class MotionEq
	{
		public static float Speed(float space, float time)
		{
			return space / time;
		}
		
		public static float Time(float space, float speed)
		{
			return space / speed;
		}
		
		public static float Space(float speed, float time)
		{
			return speed * time;
		}
		
		public static float ConstantLinearAccel(float speed, float acceleration, float time)
		{
			// Distance is v t plus a t squared over 2; for example, speed 2, acceleration 4 and
			// time 3 give 6 + 18 = 24.
			return speed * time + acceleration * (time * time) * 0.5f;
		}
	}
}
