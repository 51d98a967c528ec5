// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in PlayerPrefs.json under
// Application.persistentDataPath and written through on every change, so the next start sees them.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// A key holds one value: an int or a string.
		sealed class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Store s_Store;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		static Store Prefs
		{
			get
			{
				if (s_Store == null)
					s_Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
				return s_Store;
			}
		}

		// Reads the file again (after persistentDataPath changed).
		internal static void Reload()
		{
			s_Store = null;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Prefs.Ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Prefs.Strings.Remove(key);
			Prefs.Ints[key] = value;
			Save();
		}

		public static string GetString(string key)
		{
			string value;
			return Prefs.Strings.TryGetValue(key, out value) ? value : "";
		}

		public static void SetString(string key, string value)
		{
			Prefs.Ints.Remove(key);
			Prefs.Strings[key] = value;
			Save();
		}

		public static bool HasKey(string key)
		{
			return Prefs.Ints.ContainsKey(key) || Prefs.Strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			if (Prefs.Ints.Remove(key) | Prefs.Strings.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Prefs.Ints.Clear();
			Prefs.Strings.Clear();
			Save();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
		}
	}
}
