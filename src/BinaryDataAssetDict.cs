using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A table kept as bytes: an int count, then each key and its row as Packet reads them.
/// </summary>
public class BinaryDataAssetDict<TKey, TValue> : Dictionary<TKey, TValue>
{
	public static BinaryDataAssetDict<TKey, TValue> CreateFromTextAsset(TextAsset iAsset)
	{
		BinaryDataAssetDict<TKey, TValue> dict = new BinaryDataAssetDict<TKey, TValue>();
		byte[] bytes = iAsset.bytes;
		Packet packet = new Packet();
		packet.Add(bytes, 0, bytes.Length);
		int count = packet.Get<int>();
		for (int i = 0; i < count; i++)
		{
			TKey key = packet.Get<TKey>();
			dict[key] = packet.Get<TValue>();
		}
		return dict;
	}
}
