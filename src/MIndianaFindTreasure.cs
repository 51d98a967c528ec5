/*
 * Runs one treasure find with a chosen helper. SetGameDisplay stores the data and shows the
 * helper's name, the chance and the target shard. OnClick_Start needs that stored data; it saves
 * the player info and sends the start request. The reply goes to
 * ReceiveProtocol_FindTreasureResult, which reads the result, hides this panel and opens the
 * single-run reward view. RestartGame_Rush repeats both steps with the stored data.
 */
using System;
using UnityEngine;

/// <summary>
/// 尋寶一次: 顯示選好的幫手, 開始後送 6-57, 結果交給 UIIndianaSingleRunReward.
/// </summary>
public class MIndianaFindTreasure : MonoBehaviour
{
	public UILabel m_LabelPlayerName;
	public UILabel m_LabelChance;
	public UILabel m_LabelShardName;

	private IndianaFindTreasureData m_Data;

	public void Init()
	{
		gameObject.SetActive(false);
	}

	public void SetGameDisplay(IndianaFindTreasureData iData)
	{
		m_Data = iData;
		gameObject.SetActive(true);
		m_LabelPlayerName.text = iData.PlayerName;
		m_LabelChance.text = Text.Get((uint)iData.Chance);
		m_LabelShardName.text = Text.Get(Singleton<Data>.Inst.itemData[iData.TargetShardID].name);
	}

	/// <summary>6-57: 幫手 Index, 幫手 ID, 1(尋一次).</summary>
	public void OnClick_Start()
	{
		UIIndiana.SavePlayerInfo();
		Packet packet = new Packet();
		packet.Add(m_Data.PlayerIndex);
		packet.Add(m_Data.PlayerID);
		packet.Add((byte)EProtocol_Indiana.Play_Once);
		ClientSocket.Send((byte)Protocol.Type.Main, (byte)Protocol.ToMain.IndianaFindStart, packet, true);
	}

	/// <summary>同一個幫手再尋一次.</summary>
	public void RestartGame_Rush()
	{
		SetGameDisplay(m_Data);
		OnClick_Start();
	}

	/// <summary>尋一次的結果: byte 成功, byte 得到碎片, ushort 碎片 ID, byte 獎勵組數(自己、幫手).</summary>
	public void ReceiveProtocol_FindTreasureResult(byte iResult, byte iFindType, Packet iPacket)
	{
		// Any result other than 1 returns before the packet is read, leaving the panel as it is.
		if (iResult != 1)
		{
			return;
		}
		IndianaSingleRewardInfo info = new IndianaSingleRewardInfo();
		info.IndianaType = EIndianaType.Find;
		info.FightResultType = Convert.ToBoolean(iPacket.Get<byte>()) ? EFightResult.Success : EFightResult.Failure;
		info.IsGetShard = Convert.ToBoolean(iPacket.Get<byte>());
		info.TargetShardID = iPacket.Get<ushort>();
		IndianaRewardDataBar player = new IndianaRewardDataBar(0);
		IndianaRewardDataBar companion = new IndianaRewardDataBar(0);
		// The first bar read is the player's; each later one replaces the helper's. With a count
		// of 0, both keep their empty defaults.
		byte barCount = iPacket.Get<byte>();
		for (int i = 0; i < barCount; i++)
		{
			if (i == 0)
				player = MIndianaReward.GetRewardDataBar(ref iPacket);
			else
				companion = MIndianaReward.GetRewardDataBar(ref iPacket);
		}
		gameObject.SetActive(false);
		UIs.OpenUI<UIIndianaSingleRunReward>(iResult, (int)EIndianaType.Find, info, player, companion);
	}

	public void OnClick_Close()
	{
		UIs.GetUI<UIIndiana>().SwitchToMainUI(false);
	}
}
