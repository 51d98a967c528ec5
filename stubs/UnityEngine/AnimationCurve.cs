// Stand-in for the Unity engine (UnityEngine): AnimationCurve and Keyframe; Evaluate interpolates
// between the keys with their tangents (cubic Hermite) and clamps outside them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		/// <summary>
		/// In Unity, the keys property hands out a copy of the keys; here it is the array itself,
		/// so changing an element changes the curve.
		/// </summary>
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			List<Keyframe> sorted = new List<Keyframe>(keys ?? new Keyframe[0]);
			// A stable sort by time, as Unity keeps the keys.
			for (int i = 1; i < sorted.Count; i++)
			{
				Keyframe k = sorted[i];
				int j = i - 1;
				while (j >= 0 && sorted[j].time > k.time)
				{
					sorted[j + 1] = sorted[j];
					j--;
				}
				sorted[j + 1] = k;
			}
			this.keys = sorted.ToArray();
		}

		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0)
				return 0f;
			if (time <= keys[0].time)
				return keys[0].value;
			int last = keys.Length - 1;
			if (time >= keys[last].time)
				return keys[last].value;
			int i = 0;
			while (keys[i + 1].time < time)
				i++;
			Keyframe k0 = keys[i], k1 = keys[i + 1];
			float dt = k1.time - k0.time;
			if (dt <= 0f)
				return k1.value;
			float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
				+ (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
		}
	}
}
