/*
 * Keeps the client state of the guild challenge. Send methods emit fixed protocol numbers. Receive
 * methods parse the replies into fields and refresh a window if it is visible. Update counts the
 * battle timer down each frame. ReceiveGuildChallengeData sets the guild index, team data, own
 * guild and remaining-player counts together, and which window it refreshes depends on
 * m_AskDataState, the same value SendGuildChallengeDataRequest sends. ResetData restores all
 * fields except m_IsForReal and the four world rank and score values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 神將戰(公會挑戰)的狀態: 出戰名單、戰況、賽程、排行.
/// 請求與回應使用同一組協定編號 (200-102 戰況, 200-108 特優期開始時間, 200-120 賽程, 19-4 排行榜).
/// </summary>
public class GuildChallengeSingleton : Singleton<GuildChallengeSingleton>
{
	public bool m_IsActivityActive_GC = false;
	public bool m_IsActivityActive_GCPro = false;
	/// <summary>200-101 傳來的活動狀態</summary>
	public byte m_ServerReturnState = 0;
	/// <summary>目前開啟的神將戰介面: 1 神將戰, 2 特優期</summary>
	public byte m_OpenUIKind = 0;
	/// <summary>關閉時購買不送出, 只在本地模擬(測試用)</summary>
	public bool m_IsForReal = true;

	/// <summary>
	/// Sent with each 200-102 request; it also decides which window the reply refreshes.
	/// </summary>
	public EGuildChallengeAskDataState m_AskDataState = EGuildChallengeAskDataState.MainUI;
	public GuildChallengeTotalData m_PlayerListTotalData;
	public GuildChallengeTotalData m_CurrentTotalData;
	public GuildChallengeGuildData m_MyGuildData;
	/// <summary>自己公會在 TeamArray 中的位置, 從1起算</summary>
	public byte m_MyGuildIndex = 1;

	public bool m_IsCurrentActivityActive = false;
	public bool m_IsEngage = false;
	public bool m_IsGameOver = false;
	public bool m_IsBattleSceneObjInit = false;
	/// <summary>距戰鬥結束的秒數</summary>
	public float m_BattleEndCounting = 0f;
	public uint[] m_GuildScore = new uint[2];
	/// <summary>
	/// Per-side counts, recomputed from TeamArray[0] and TeamArray[1] on each successful 200-102
	/// reply.
	/// </summary>
	public int[] m_RemainPlayerAmount = new int[2];

	public GuildChallengeScheduleData[] m_Top64Data;
	/// <summary>
	/// Set to MinValue by ResetData, which GetStartTime reports as no time.
	/// </summary>
	public DateTime m_ProStartTime;
	/// <summary>屆數</summary>
	public ushort m_Session = 0;

	public List<GuildChallengeRankData> m_RankDataList = new List<GuildChallengeRankData>();
	public ushort m_MyRank = 0;

	public bool m_RankPointDataRequestResult = false;
	public uint m_ActivityWorldRank;
	public uint m_ActivityWorldScore;
	public uint m_ServerWorldRank;
	public uint m_ServerWorldScore;

	public void ResetData()
	{
		m_IsActivityActive_GC = false;
		m_IsActivityActive_GCPro = false;
		m_ServerReturnState = 0;
		m_OpenUIKind = 0;
		m_AskDataState = EGuildChallengeAskDataState.MainUI;
		m_PlayerListTotalData = new GuildChallengeTotalData();
		m_CurrentTotalData = new GuildChallengeTotalData();
		m_MyGuildData = new GuildChallengeGuildData();
		m_MyGuildIndex = 1;
		m_IsCurrentActivityActive = false;
		m_IsEngage = false;
		m_IsGameOver = false;
		m_IsBattleSceneObjInit = false;
		m_BattleEndCounting = 0f;
		m_GuildScore = new uint[2];
		m_RemainPlayerAmount = new int[2];
		m_Top64Data = null;
		m_ProStartTime = DateTime.MinValue;
		m_Session = 0;
		m_RankDataList.Clear();
		m_MyRank = 0;
		m_RankPointDataRequestResult = false;
	}

	#region Send
	public void SendGuildChallengeDataRequest()
	{
		Packet packet = new Packet();
		packet.Add((byte)m_AskDataState);
		ClientSocket.Send(200, 102, packet);
	}

	public void SendGuildChallengeProStartTime()
	{
		ClientSocket.Send(200, 108, new Packet());
	}

	public void SendGuildChallengeScheduleDataRequest()
	{
		ClientSocket.Send(200, 120, new Packet());
	}

	public void SendGuildChallengeRankTableDataRequest()
	{
		ClientSocket.Send(19, 4, new Packet());
	}
	#endregion

	#region Receive
	/// <summary>
	/// 200-102: 結果 byte(1 成功), 自己公會索引 byte, 活動中 bool, 交戰中 bool, 已結束 bool,
	/// 剩餘秒數 ushort, 兩方積分 uint×2, 兩方公會資料
	/// </summary>
	public void ReceiveGuildChallengeData(Packet iPacket)
	{
		// Any result other than 1 only clears the activity flag. The rest of the packet is not
		// read, and all other fields keep their earlier values.
		if (iPacket.Get<byte>() != 1)
		{
			m_IsCurrentActivityActive = false;
			return;
		}
		m_MyGuildIndex = iPacket.Get<byte>();
		m_IsCurrentActivityActive = iPacket.Get<bool>();
		m_IsEngage = iPacket.Get<bool>();
		m_IsGameOver = iPacket.Get<bool>();
		// The ushort seconds become the float countdown that Update decreases.
		m_BattleEndCounting = iPacket.Get<ushort>();
		m_GuildScore[0] = iPacket.Get<uint>();
		m_GuildScore[1] = iPacket.Get<uint>();

		GuildChallengeTotalData data = new GuildChallengeTotalData();
		data.Init();
		m_PlayerListTotalData = iPacket.Get<GuildChallengeTotalData>(data);
		// After this line both fields refer to the same object.
		m_CurrentTotalData = m_PlayerListTotalData;
		// An out-of-range index from the server falls back to 1. For example, 0, or 3 with two
		// teams, becomes 1, which keeps the next line in bounds.
		if (m_MyGuildIndex < 1 || m_MyGuildIndex > m_PlayerListTotalData.TeamArray.Length)
			m_MyGuildIndex = 1;
		m_MyGuildData = m_PlayerListTotalData.TeamArray[m_MyGuildIndex - 1];

		// A player counts as remaining when the id is non-zero and current combat is above zero.
		// For example, three filled slots with combat 5, 0 and 2 give a count of 2.
		for (int i = 0; i < m_RemainPlayerAmount.Length; i++)
		{
			m_RemainPlayerAmount[i] = 0;
			GuildChallengePlayerData[] players = m_PlayerListTotalData.TeamArray[i].PlayerData;
			for (int j = 0; j < players.Length; j++)
			{
				if (players[j].PlayerID != 0 && players[j].CurrentCombat > 0)
					m_RemainPlayerAmount[i]++;
			}
		}

		UIGuildChallengePlayerList ui = UIs.GetUI<UIGuildChallengePlayerList>();
		// The player-list window refreshes only in the three states that show it; MainUI and any
		// other state refresh nothing.
		switch (m_AskDataState)
		{
			case EGuildChallengeAskDataState.PlayerListUI:
			case EGuildChallengeAskDataState.Purchase:
			case EGuildChallengeAskDataState.BattleScene:
				if (ui != null && ui.isVisible)
					ui.UpdateInfomation();
				break;
		}
	}

	public void ReceiveGuildChallengeRankPointData(uint iActivityWorldRank, uint iActivityWorldScore, uint iServerWorldRank, uint iServerWorldScore)
	{
		m_ActivityWorldRank = iActivityWorldRank;
		m_ActivityWorldScore = iActivityWorldScore;
		m_ServerWorldRank = iServerWorldRank;
		m_ServerWorldScore = iServerWorldScore;
	}

	/// <summary>200-108: 年(自2000起) 月 日 時 分 秒 各 byte, 屆數 ushort</summary>
	public void ReceiveGuildChallengeProStartTime(Packet iPacket)
	{
		// The byte counts years from 2000.
		int year = 2000 + iPacket.Get<byte>();
		int month = iPacket.Get<byte>();
		int day = iPacket.Get<byte>();
		int hour = iPacket.Get<byte>();
		int minute = iPacket.Get<byte>();
		int second = iPacket.Get<byte>();
		m_Session = iPacket.Get<ushort>();
		// An impossible month or day gives 1 January of the decoded year instead of throwing.
		// Hour, minute and second are wrapped by modulo, so hour 25 becomes 1. A zero year byte
		// yields year 2000, which GetStartTime shows as empty.
		m_ProStartTime = (month >= 1 && month <= 12 && day >= 1 && day <= DateTime.DaysInMonth(year, month))
			? new DateTime(year, month, day, hour % 24, minute % 60, second % 60)
			: new DateTime(year, 1, 1);
	}

	/// <summary>200-120: 隊數 byte, 每隊依 GuildChallengeScheduleData 欄位順序</summary>
	public void ReceiveGuildChallengeScheduleData(Packet iPacket)
	{
		byte count = iPacket.Get<byte>();
		// The array is replaced on every reply and sized by the count byte, which need not be 64.
		m_Top64Data = new GuildChallengeScheduleData[count];
		for (int i = 0; i < count; i++)
			m_Top64Data[i] = iPacket.Get<GuildChallengeScheduleData>(new GuildChallengeScheduleData());

		UIGuildChallengeSchedule ui = UIs.GetUI<UIGuildChallengeSchedule>();
		if (ui != null && ui.isVisible)
		{
			// The visible schedule window receives the same array reference, not a copy.
			ui.m_Top64Data = m_Top64Data;
			ui.SetInfomation();
		}
	}

	/// <summary>19-4: 自己公會名次 ushort(0 未上榜), 筆數 byte, 每筆依 GuildChallengeRankData 欄位順序</summary>
	public void ReceiveGuildChallengeRankTableData(Packet iPacket)
	{
		m_MyRank = iPacket.Get<ushort>();
		byte count = iPacket.Get<byte>();
		// The list is cleared only after the header is read, and entries are appended in packet
		// order.
		m_RankDataList.Clear();
		for (int i = 0; i < count; i++)
			m_RankDataList.Add(iPacket.Get<GuildChallengeRankData>());

		UISociety ui = UIs.GetUI<UISociety>();
		if (ui != null && ui.isVisible)
			ui.m_GuildInfoUI.UpdateGCRankList();
	}
	#endregion

	/// <summary>神將戰或特優期的開關改變後: 兩者都關閉時結束戰況並關掉神將戰介面</summary>
	public void ActivityInactive(object iParam)
	{
		// Returns while either activity is still on. Only when both are off is the battle state
		// cleared and the two windows closed.
		if (m_IsActivityActive_GC || m_IsActivityActive_GCPro)
			return;
		m_IsCurrentActivityActive = false;
		m_IsEngage = false;
		if (UIs.Visible<UIGuildChallengeSchedule>())
			UIs.CloseUI<UIGuildChallengeSchedule>();
		if (UIs.Visible<UIGuildChallengePlayerList>())
			UIs.CloseUI<UIGuildChallengePlayerList>();
	}

	/// <summary>交戰中每格倒數戰鬥時間</summary>
	public void Update()
	{
		// Counts only while engaged and not over. At zero the timer clamps, sets game over and
		// ends engagement, so the finish runs only once.
		if (!m_IsEngage || m_IsGameOver)
			return;
		m_BattleEndCounting -= Time.deltaTime;
		if (m_BattleEndCounting <= 0f)
		{
			m_BattleEndCounting = 0f;
			m_IsGameOver = true;
			m_IsEngage = false;
		}
	}

	/// <summary>等 iDelaySeconds 秒後離開戰場回城</summary>
	public IEnumerator ExitBattleGround(int iDelaySeconds)
	{
		// State changes only after the wait. Resetting m_AskDataState to MainUI stops later data
		// replies from refreshing the player list.
		yield return new WaitForSeconds(iDelaySeconds);
		m_IsEngage = false;
		m_IsBattleSceneObjInit = false;
		m_AskDataState = EGuildChallengeAskDataState.MainUI;
		UIs.CloseUI<UIGuildChallengePlayerList>();
		yield return Singleton<Stage>.Inst.ChangeToTown();
	}

	/// <summary>特優期開始時間; 未定時為空字串</summary>
	public string GetStartTime()
	{
		// A year of 2000 or earlier counts as not set. That covers MinValue and the fallback date
		// for a zero year byte.
		if (m_ProStartTime.Year <= 2000)
			return string.Empty;
		return m_ProStartTime.ToString("MM/dd HH:mm");
	}
}
