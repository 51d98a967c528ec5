// Stand-in for NGUI's RealTime: frame time that ignores Time.timeScale, taken from the frame
// loop's unscaled clock between the frames on which it is read.
using UnityEngine;

public static class RealTime
{
	static int s_Frame = -1;
	static float s_Time;
	static float s_DeltaTime;

	public static float deltaTime
	{
		get
		{
			if (s_Frame != Time.frameCount)
			{
				s_DeltaTime = s_Frame == Time.frameCount - 1 ? Time.realtimeSinceStartup - s_Time : 0f;
				s_Frame = Time.frameCount;
				s_Time = Time.realtimeSinceStartup;
			}
			return s_DeltaTime;
		}
	}
}
