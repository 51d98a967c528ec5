/*
 * Holds the number-merging mini game's state and sends its requests. InitCubePicData fills the
 * table of reachable numbers once. Each Send method builds a packet whose first byte picks the
 * request kind. The record and count fields are not changed here.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 百煉成鋼(合成數字的小遊戲)的狀態. 協定 22-31: 種類 1 開遊戲, 2 領獎, 5 扣百煉;
/// 今日成績由 20-60 (EActivityType.Steel) 回應
/// </summary>
public class Twenty : Singleton<Twenty>
{
	/// <summary>方塊能合成到的數字, 由小到大; 合到第 i 個即得第 i+1 個稱號</summary>
	public uint[] CubeReachArray;

	/// <summary>本局合成到的最大數字</summary>
	public uint m_RecordMaxNum = 0;
	/// <summary>本局分數</summary>
	public uint m_RecordGameScore = 0;
	public uint m_TodayHighScore = 0;
	public uint m_CurMaxCount = 0;
	public int m_TitleIndex = 0;
	/// <summary>null 表示今日不能再領獎</summary>
	public RewardData[] m_CurRewards;

	public byte m_PlayCount = 0;
	public byte m_ResetCount = 0;

	public bool m_IsTodayFirstOpen = false;
	public bool m_IsLifeFirstOpen = false;

	private const int CUBE_KINDS = 11;

	/// <summary>2, 4, 8 … 2048</summary>
	public void InitCubePicData()
	{
		// A filled table is kept as is.
		if (CubeReachArray != null)
			return;
		CubeReachArray = new uint[CUBE_KINDS];
		// Shifting 2 left by i gives 2 to the power i + 1; for example, i = 3 gives 16.
		for (int i = 0; i < CUBE_KINDS; i++)
			CubeReachArray[i] = 2u << i;
	}

	public void SendSteelOpenUI()
	{
		Packet packet = new Packet();
		packet.Add((byte)1);
		ClientSocket.Send(22, 31, packet);
	}

	/// <summary>扣百煉(進入遊戲的消耗), 附帶今日 / 生涯第一次開啟</summary>
	public void SendSteelDeduct()
	{
		Packet packet = new Packet();
		packet.Add((byte)5);
		// The today and lifetime first-open flags follow the kind byte, in that order.
		packet.Add(m_IsTodayFirstOpen);
		packet.Add(m_IsLifeFirstOpen);
		ClientSocket.Send(22, 31, packet);
	}

	public void SendSteelTodayScore()
	{
		Packet packet = new Packet();
		// On 20-60, the kind byte tells the server which activity's score to return.
		packet.Add((byte)EActivityType.Steel);
		ClientSocket.Send(20, 60, packet);
	}
}
