// Stand-in for the game server: the tables the client ships (Resources/Table beside the program),
// read with the game's own readers: Packet for the rows that Data.cs reads field by field, DataReader
// for the others.
using System;
using System.Collections.Generic;
using System.IO;

public static class Tables
{
	public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources", "Table");
	private static readonly Dictionary<string, object> s_Cache = new Dictionary<string, object>();

	public static byte[] Bytes(string name)
	{
		string path = Path.Combine(Folder, name + ".bytes");
		return File.Exists(path) ? File.ReadAllBytes(path) : new byte[4];
	}

	/// <summary>
	/// A table read by Packet: an i32 count, then the rows.
	/// </summary>
	public static T[] Rows<T>(string name)
	{
		return Read(name, bytes =>
		{
			Packet packet = new Packet();
			packet.Add(bytes, 0, bytes.Length);
			T[] rows = new T[packet.Get<int>()];
			for (int i = 0; i < rows.Length; i++)
				rows[i] = packet.Get<T>();
			return rows;
		});
	}

	/// <summary>
	/// A table read by one of DataReader's readers, e.g. Read("HeroData", DataReader.ReadHeroDataArray).
	/// </summary>
	public static T Read<T>(string name, Func<byte[], T> reader)
	{
		lock (s_Cache)
		{
			object rows;
			if (!s_Cache.TryGetValue(name, out rows))
			{
				rows = reader(Bytes(name));
				s_Cache[name] = rows;
			}
			return (T)rows;
		}
	}
}
