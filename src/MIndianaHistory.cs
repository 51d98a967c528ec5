/*
 * Shows the hunt and find history. ShowHistory opens the panel, clears the text and sends the
 * request. The reply reaches ReceiveProtocol_HistoryPack, which reads every entry, builds one line
 * for each from the text ID that Query_HistoryType chooses, and clears the history marker on
 * UIIndiana.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// 奪寶紀錄: 6-50 要紀錄, 回應的每一筆顯示成一行.
/// </summary>
public class MIndianaHistory : MonoBehaviour
{
	/// <summary>紀錄的種類; 數值是它的文字 ID ({0} 對方名字, {1} 碎片名).</summary>
	public enum EHistoryType : uint
	{
		SelfHuntGetShard = 2340,
		SelfHuntNoShard,
		SelfHuntFail,
		SelfFindGetShard,
		SelfFindNoShard,
		OtherHuntGetShard,
		OtherHuntNoShard,
		OtherHuntFail,
	}

	public UILabel m_LabelHistory;

	public void Init()
	{
		gameObject.SetActive(false);
	}

	/// <summary>iIsSelf: 自己去奪寶/尋寶; 否則是別人來奪自己的.</summary>
	public static EHistoryType Query_HistoryType(bool iIsSelf, EIndianaType iType, bool iIsSuccess, bool iIsGetShard)
	{
		// Only the player's own finds use the find rows; every other case uses the hunt rows.
		if (iIsSelf && iType == EIndianaType.Find)
		{
			return iIsGetShard ? EHistoryType.SelfFindGetShard : EHistoryType.SelfFindNoShard;
		}
		EHistoryType type = !iIsSuccess ? EHistoryType.SelfHuntFail : iIsGetShard ? EHistoryType.SelfHuntGetShard : EHistoryType.SelfHuntNoShard;
		// Another player's entries shift the hunt row by OtherHuntGetShard minus SelfHuntGetShard,
		// which is 5. For example, another player's success without a shard is SelfHuntNoShard
		// 2341 plus 5, giving OtherHuntNoShard 2346.
		return iIsSelf ? type : type + (EHistoryType.OtherHuntGetShard - EHistoryType.SelfHuntGetShard);
	}

	public void ShowHistory()
	{
		gameObject.SetActive(true);
		m_LabelHistory.text = string.Empty;
		ClientSocket.Send(6, 50, new Packet(), true);
	}

	/// <summary>byte 筆數; 每筆: byte 自己發起, int EIndianaType, byte 成功, byte 得到碎片, string 對方名字, ushort 碎片 ID.</summary>
	public void ReceiveProtocol_HistoryPack(Packet iPacket)
	{
		StringBuilder lines = new StringBuilder();
		byte count = iPacket.Get<byte>();
		for (int i = 0; i < count; i++)
		{
			// The fields must be read in exactly this order, because each Get advances through the
			// packet.
			bool isSelf = Convert.ToBoolean(iPacket.Get<byte>());
			EIndianaType type = (EIndianaType)iPacket.Get<int>();
			bool isSuccess = Convert.ToBoolean(iPacket.Get<byte>());
			bool isGetShard = Convert.ToBoolean(iPacket.Get<byte>());
			string playerName = iPacket.Get<string>(string.Empty);
			ushort shardID = iPacket.Get<ushort>();
			ItemData shard;
			// A shard ID missing from the item table gives an empty shard name instead of an
			// error.
			string shardName = Singleton<Data>.Inst.itemData.TryGetValue(shardID, out shard) ? Text.Get(shard.name) : string.Empty;
			lines.AppendLine(string.Format(Text.Get((uint)Query_HistoryType(isSelf, type, isSuccess, isGetShard)), playerName, shardName));
		}
		m_LabelHistory.text = lines.ToString();
		UIs.GetUI<UIIndiana>().SetHasHistoryLog(false);
	}

	public void OnClick_Close()
	{
		UIs.GetUI<UIIndiana>().SwitchToMainUI(false);
	}
}
