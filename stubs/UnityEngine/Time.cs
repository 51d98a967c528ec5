// Stand-in for the Unity engine (UnityEngine): Time, advanced by EngineLoop.Step.
namespace UnityEngine
{
	public static class Time
	{
		static float s_TimeScale = 1f;
		static float s_FixedDeltaTime = 0.02f;

		// Scaled seconds since the start.
		public static float time { get; internal set; }

		public static float deltaTime { get; internal set; }

		// Unscaled seconds since the start, as stepped by the frame loop.
		public static float realtimeSinceStartup { get; internal set; }

		public static int frameCount { get; internal set; }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value; }
		}

		internal static void Reset()
		{
			time = 0f;
			deltaTime = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
		}
	}
}
