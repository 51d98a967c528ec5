// Stand-in for the Unity engine (UnityEngine): Application, Screen, SystemInfo, SleepTimeout and
// RuntimePlatform.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
	}

	public static class Application
	{
		static string s_PersistentDataPath;

		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(dataPath, "StreamingAssets"); }
		}

		// GAME_PERSISTENT_DATA_PATH when set, else GameClient under the local application data.
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					string path = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(path))
						path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameClient");
					Directory.CreateDirectory(path);
					s_PersistentDataPath = path;
				}
				return s_PersistentDataPath;
			}
			set
			{
				s_PersistentDataPath = value;
				if (value != null)
					Directory.CreateDirectory(value);
				PlayerPrefs.Reload();
			}
		}

		// The URL of a web player's page; a standalone player has none unless the start sets one.
		public static string absoluteURL { get; set; } = "";

		public static bool isPlaying
		{
			get { return true; }
		}

		public static RuntimePlatform platform
		{
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
					return RuntimePlatform.WindowsPlayer;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
					return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		public static int targetFrameRate { get; set; } = -1;

		// Set by the start for the first scene; LoadLevelAsync changes it.
		public static string loadedLevelName { get; set; } = "";

		// There are no scene files: loading a level destroys what isn't kept with DontDestroyOnLoad.
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			op.m_OnComplete = () =>
			{
				foreach (GameObject root in EngineLoop.s_Roots.ToArray())
					if (!root.m_DontDestroyOnLoad)
						EngineLoop.DestroyNow(root);
				loadedLevelName = name;
			};
			return op;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			EngineLoop.Quit();
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 576;
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class SystemInfo
	{
		public static string deviceModel
		{
			get { return Environment.MachineName; }
		}

		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription; }
		}

		// Megabytes.
		public static int systemMemorySize
		{
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / 1048576); }
		}

		public static int graphicsMemorySize
		{
			get { return 0; }
		}
	}
}
