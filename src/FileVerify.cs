using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 資料包檢查: 讀完資料後算出本機資料包的 MD5, 登入成功後送給伺服器比對
/// </summary>
public static class FileVerify
{
	/// <summary>
	/// 登入群組裡送出檔案雜湊的子協定 (伺服器不回應)
	/// </summary>
	public const byte SUB_FILE_HASH = 14;

	private static Dictionary<string, string> m_FileHash = new Dictionary<string, string>();

	/// <summary>
	/// 算出本機清單上每個資料包的 MD5; 已算過時只有 iReload 才重算
	/// </summary>
	public static IEnumerator LoadFileHash(bool iReload)
	{
		if (m_FileHash.Count > 0 && !iReload)
			yield break;

		m_FileHash.Clear();
		if (RMSGlobal.m_RSInfoList_Local == null)
			yield break;
		foreach (AssetsInfo info in RMSGlobal.m_RSInfoList_Local.Infos.Values)
		{
			string path = RMSGlobal.GetSaveUnity3DPath(info.Name, info.Package);
			if (File.Exists(path))
			{
				m_FileHash[info.Name] = RMSGlobal.GetFileMD5(path);
				yield return null;
			}
		}
	}

	/// <summary>
	/// 封包: ushort 筆數, 每筆 檔名 + MD5
	/// </summary>
	public static IEnumerator SendFileHash()
	{
		if (m_FileHash.Count == 0)
			yield break;

		Packet packet = new Packet();
		packet.Add((ushort)m_FileHash.Count);
		foreach (KeyValuePair<string, string> hash in m_FileHash)
		{
			packet.Add(hash.Key);
			packet.Add(hash.Value);
		}
		ClientSocket.Send((byte)EServer.Main, SUB_FILE_HASH, packet, false);
		yield return null;
	}
}
