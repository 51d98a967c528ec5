// Stand-in for the Unity engine (UnityEngine): Profiler, and Debug, writing to standard error (standard output
// is kept for what the screens show).
using System;

namespace UnityEngine
{
	public static class Profiler
	{
		// Bytes held by the managed heap.
		public static uint GetTotalReservedMemory()
		{
			return (uint)Math.Min(GC.GetGCMemoryInfo().HeapSizeBytes, uint.MaxValue);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine("Exception: " + exception);
		}

		// Pauses the editor; the player has none.
		public static void Break()
		{
		}
	}
}
