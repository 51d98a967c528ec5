// Stand-in for the Unity engine (UnityEngine): AssetBundle. A bundle here is a zip archive whose
// entries are assets in the same forms as under Resources (see Resources.cs), named by their path
// without the extension; data that is no zip archive gives no bundle (null).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		internal static AssetBundle FromBytes(byte[] data)
		{
			if (data == null || data.Length < 4 || data[0] != 'P' || data[1] != 'K')
				return null;
			AssetBundle bundle = new AssetBundle();
			using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
			{
				foreach (ZipArchiveEntry entry in zip.Entries)
				{
					if (entry.Name.Length == 0)
						continue;
					MemoryStream content = new MemoryStream();
					using (Stream s = entry.Open())
						s.CopyTo(content);
					string name = Path.ChangeExtension(entry.FullName, null);
					Object asset = Resources.Decode(Path.GetFileName(name), Path.GetExtension(entry.FullName), content.ToArray(), false);
					if (asset != null)
						bundle.m_Assets[name] = asset;
				}
			}
			return bundle;
		}

		// By the path in the bundle, or by the name alone.
		public Object Load(string name, Type type)
		{
			foreach (KeyValuePair<string, Object> pair in m_Assets)
			{
				if (pair.Key.Equals(name, StringComparison.OrdinalIgnoreCase) || Path.GetFileName(pair.Key).Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					Object asset = Resources.OfType(pair.Value, type);
					if (asset != null)
						return asset;
				}
			}
			return null;
		}

		public Object Load(string name)
		{
			return Load(name, typeof(Object));
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			AssetBundleRequest request = new AssetBundleRequest();
			request.m_Asset = Load(name, type);
			return request;
		}

		public Object[] LoadAll()
		{
			return new List<Object>(m_Assets.Values).ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object asset in m_Assets.Values)
					EngineLoop.DestroyNow(asset);
			m_Assets.Clear();
			OnEngineDestroy();
		}
	}
}
