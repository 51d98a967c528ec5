// Stand-in for the Unity engine (UnityEngine): Resources, TextAsset and ScriptableObject.
// Resources.Load(path) reads the file <RootPath>/<path>.<extension> (RootPath is the Resources
// folder beside the program; tests may change it) and gives null when nothing ships, as Unity
// does. What a file becomes depends on its extension:
//   .json                  a GameObject (a prefab, see PrefabLoader.cs); a TextAsset when one is asked for
//   .txt .bytes .xml .csv  a TextAsset (text and bytes)
//   .png .jpg .jpeg        a Texture2D (the size is read from a PNG header)
//   .wav .ogg .mp3         an AudioClip (the length is read from a WAV header)
//   .ttf .otf              a Font
//   .controller            a RuntimeAnimatorController (its states as JSON, see Animation.cs)
// Paths match without regard to case, as in Unity. A loaded asset is kept and given again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];

		public byte[] bytes
		{
			get { return m_Bytes; }
		}

		public string text
		{
			get
			{
				using (StreamReader reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
					return reader.ReadToEnd();
			}
		}

		public override string ToString()
		{
			return text;
		}
	}

	public class ScriptableObject : Object
	{
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		public static string RootPath = Path.Combine(Application.dataPath, "Resources");

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = FindDirectory(RootPath, Path.GetDirectoryName(path.Replace('\\', '/')));
			if (dir == null)
				return null;
			string fileName = Path.GetFileName(path);
			bool asText = systemTypeInstance == typeof(TextAsset);
			foreach (string file in Directory.GetFiles(dir))
			{
				string name = Path.GetFileNameWithoutExtension(file);
				if (!name.Equals(fileName, StringComparison.OrdinalIgnoreCase))
					continue;
				string key = asText ? file + "|text" : file;
				Object asset;
				if (!s_Cache.TryGetValue(key, out asset) || asset == null)
				{
					asset = Decode(name, Path.GetExtension(file), File.ReadAllBytes(file), asText);
					s_Cache[key] = asset;
				}
				asset = OfType(asset, systemTypeInstance);
				if (asset != null)
					return asset;
			}
			return null;
		}

		// The asset, or its component of that type for a prefab; null when it is of another type.
		internal static Object OfType(Object asset, Type type)
		{
			if (asset is GameObject && typeof(Component).IsAssignableFrom(type))
				return ((GameObject)asset).GetComponent(type);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			ResourceRequest request = new ResourceRequest();
			request.m_Asset = Load(path, typeof(T));
			return request;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		internal static void ClearCache()
		{
			s_Cache.Clear();
		}

		static string FindDirectory(string root, string relative)
		{
			string dir = root;
			if (!Directory.Exists(dir))
				return null;
			if (string.IsNullOrEmpty(relative))
				return dir;
			foreach (string part in relative.Split('/'))
			{
				if (part.Length == 0)
					continue;
				string next = null;
				foreach (string d in Directory.GetDirectories(dir))
				{
					if (Path.GetFileName(d).Equals(part, StringComparison.OrdinalIgnoreCase))
					{
						next = d;
						break;
					}
				}
				if (next == null)
					return null;
				dir = next;
			}
			return dir;
		}

		// Makes the asset that the file's bytes hold (null for an extension that holds none).
		internal static Object Decode(string name, string extension, byte[] data, bool asText)
		{
			Object asset = null;
			switch (extension.ToLowerInvariant())
			{
				case ".json":
					if (asText)
						asset = new TextAsset { m_Bytes = data };
					else
						asset = PrefabLoader.Load(name, data);
					break;
				case ".txt":
				case ".bytes":
				case ".xml":
				case ".csv":
					asset = new TextAsset { m_Bytes = data };
					break;
				case ".png":
				case ".jpg":
				case ".jpeg":
					bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
					asset = new Texture2D(png ? ReadBigEndian(data, 16) : 0, png ? ReadBigEndian(data, 20) : 0);
					break;
				case ".wav":
				case ".ogg":
				case ".mp3":
					AudioClip clip = new AudioClip();
					if (data.Length >= 44 && Encoding.ASCII.GetString(data, 8, 4) == "WAVE")
					{
						int byteRate = BitConverter.ToInt32(data, 28);
						if (byteRate > 0)
							clip.length = (float)(data.Length - 44) / byteRate;
					}
					asset = clip;
					break;
				case ".ttf":
				case ".otf":
					asset = new Font();
					break;
				case ".controller":
					asset = data.Length > 0 ? PrefabLoader.LoadObject<RuntimeAnimatorController>(data) : new RuntimeAnimatorController();
					break;
			}
			if (asset != null && !(asset is GameObject))
				asset.name = name;
			return asset;
		}

		static int ReadBigEndian(byte[] data, int offset)
		{
			return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
		}
	}
}
