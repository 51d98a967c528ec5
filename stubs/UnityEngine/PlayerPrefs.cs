// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in PlayerPrefs.json under
// Application.persistentDataPath and written through on every change, so the next start sees them.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, int> s_Ints;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		static Dictionary<string, int> Ints
		{
			get
			{
				if (s_Ints == null)
				{
					s_Ints = new Dictionary<string, int>();
					if (File.Exists(FilePath))
						s_Ints = JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) ?? s_Ints;
				}
				return s_Ints;
			}
		}

		// Reads the file again (after persistentDataPath changed).
		internal static void Reload()
		{
			s_Ints = null;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Ints[key] = value;
			Save();
		}

		public static bool HasKey(string key)
		{
			return Ints.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Ints.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Ints.Clear();
			Save();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Ints));
		}
	}
}
