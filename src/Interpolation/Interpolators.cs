/*
 * Two structs step a progress value from 0 toward 1 by speed times each step's dt, then map it
 * through an easing curve from Functions to a value between a start and an end. V3Interpolator
 * works on Vector3 and FInterpolator on float. Speed is progress per unit of dt, so a duration T
 * is stored as 1/T. Callers run Init or InitWithTime first, then Update or UpdateClampedPerc each
 * step, and check End or NotEnded to stop. As structs they are copied by value, so each copy
 * advances only its own progress.
 */
using UnityEngine;

namespace Interpolation
{
	public struct V3Interpolator
	{
		/// <summary>
		/// This field is public so callers can assign a custom curve directly; it is null in a
		/// default struct until an Init overload with a speed or SetEaseFunction runs.
		/// </summary>
		public Functions.EaseFunction easingFunc;

		/// <summary>
		/// This is progress as a fraction of the whole run; Update lets it pass 1, and only the
		/// Perc setter clamps it.
		/// </summary>
		float mf_currentPerc;
		float mf_speed;

		Vector3 m_from;
		Vector3 m_to;

		/// <summary>
		/// Resets only progress and endpoints; speed and easing function keep their current values,
		/// so they must already be set.
		/// </summary>
		public void Init(ref Vector3 from, ref Vector3 to)
		{
			mf_currentPerc = 0.0f;
			m_from = from;
			m_to = to;
		}

		public void Init(ref Vector3 from, ref Vector3 to, float speed, Functions.EaseType type = Functions.EaseType.LINEAR)
		{
			SetEaseFunction(type);
			mf_currentPerc = 0.0f;
			mf_speed = speed;

			m_from = from;
			m_to = to;
		}

		public void InitWithTime(ref Vector3 from, ref Vector3 to, float time, Functions.EaseType type = Functions.EaseType.LINEAR)
		{
			// Converts duration to speed; for example, time 2 gives speed 0.5, so progress reaches
			// 1 once the dt values total 2, and a time of 0 gives an infinite speed under float
			// division.
			Init(ref from, ref to, 1.0f / time, type);
		}

		public Vector3 Update(float dt)
		{
			mf_currentPerc += mf_speed * dt;
			// Vector3.Lerp clamps its t to 0..1, so eased values past either end, such as the
			// elastic overshoot, are cut off here.
			return Vector3.Lerp(m_from, m_to, easingFunc(mf_currentPerc));
		}

		public Vector3 UpdateClampedPerc(float dt) {
			mf_currentPerc += mf_speed * dt;
			return Vector3.Lerp(m_from, m_to, easingFunc(Mathf.Clamp01(mf_currentPerc)));
		}

		public void Reset()
		{
			mf_currentPerc = 0.0f;
		}

		public void SetEaseFunction(Functions.EaseType type)
		{
			easingFunc = Functions.GetEaseFunction(type);
		}

		public bool End
		{
			get { return 1.0f <= mf_currentPerc; }
		}

		public bool NotEnded
		{
			get { return mf_currentPerc < 1.0f; }
		}

		public float TimeLeft
		{
			// For example, progress 0.25 at speed 0.5 leaves 0.75 of the run and 1.5 units of
			// time; once progress passes 1, the result turns negative.
			get { return PercLeft / mf_speed; }
		}

		public float Time
		{
			get { return 1/mf_speed; }
			set { mf_speed = 1/value; }
		}

		public float PercLeft
		{
			get { return 1.0f - mf_currentPerc; }
		}

		public float Perc
		{
			get { return mf_currentPerc; }
			set { mf_currentPerc = Mathf.Clamp01(value); }
		}

		public float Speed { get { return mf_speed; } set { mf_speed = value; } }

		public Vector3 InitValue { get { return m_from; } set { m_from = value; } }
		public Vector3 EndValue { get { return m_to; } set { m_to = value; } }

		//*** Property: CurrentValue
		public Vector3 CurrentValue { 
			get {
				// The lerp is computed by hand, so an eased value beyond 0..1 is applied as is
				// rather than cut off as it is in Update.
				return InitValue + (EndValue - InitValue)*easingFunc(Mathf.Clamp01(mf_currentPerc));
		
			}
		}
	}
	
	//A structure to interpolate floats
	public struct FInterpolator
	{
		/// <summary>
		/// This field is private, so the curve can only be chosen from EaseType through
		/// SetEaseFunction.
		/// </summary>
		Functions.EaseFunction easingFunc;

		float mf_currentPerc;

		/// <summary>
		/// Always resets the curve to Linear, so SetEaseFunction must come after Init; a speed of 0
		/// keeps progress fixed until Speed is set.
		/// </summary>
		public void Init(float from, float to, float speed = 0.0f)
		{
			mf_currentPerc = 0.0f;
			Speed = speed;

			InitValue = from;
			EndValue = to;

			SetEaseFunction(Functions.EaseType.LINEAR);
		}

		public void InitWithTime(float from, float to, float time)
		{
			Init(from, to, 1.0f / time);
		}

		public float Update(float dt) {
			mf_currentPerc += Speed * dt;
			// Neither progress nor the eased value is clamped, so curves are evaluated past 1; for
			// example, Linear at progress 1.2 gives a value 20 percent beyond EndValue.
			return InitValue + (EndValue - InitValue)*easingFunc(mf_currentPerc);
		}

		public float UpdateClampedPerc(float dt) {
			mf_currentPerc += Speed * dt;
			return InitValue + (EndValue - InitValue)*easingFunc(Mathf.Clamp01(mf_currentPerc));
		}

		public void Reset()
		{
			mf_currentPerc = 0.0f;
		}

		public void SetEaseFunction(Functions.EaseType type)
		{
			easingFunc = Functions.GetEaseFunction(type);
		}

		public bool End
		{
			get { return 1.0f <= mf_currentPerc; }
		}

		public bool NotEnded
		{
			get { return mf_currentPerc < 1.0f; }
		}

		public float TimeLeft
		{
			get { return PercLeft / Speed; }
		}

		public float Time
		{
			get { return 1/Speed; }
			set { Speed = 1/value; }
		}

		public float PercLeft
		{
			get { return 1.0f - mf_currentPerc; }
		}

		public float Perc
		{
			get { return mf_currentPerc; }
			set { mf_currentPerc = Mathf.Clamp01(value); }
		}

		public float Speed { get; set;}

		public float InitValue { get; set; }
		public float EndValue { get; set; }

		//*** Property: CurrentValue
		public float CurrentValue { 
			get { 
				return InitValue + (EndValue - InitValue)*easingFunc(Mathf.Clamp01(mf_currentPerc));
			}
		}
	}
}
