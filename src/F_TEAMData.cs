/*
 * Holds the support-player list for the team screen. The list, the friend count and the per-friend
 * help times are public fields that this class never fills. m_GetPlayerDataV2 turns them into
 * HelpData rows, and CheckHelp picks the current row and reports it through a callback. The
 * selection fields are set by CheckHelp and reset by Init, though Init leaves m_SelectPlayerName
 * and m_IsSelectPlayerFriedn as they were. Rows are rebuilt on every CheckHelp, so HelpData
 * objects do not carry state between calls.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 助戰名單 (協定 15-50): 好友在前(附助戰次數), 非好友在後; 以及目前選定的助戰者
/// </summary>
public class F_TEAMData : Singleton<F_TEAMData>
{
	/// <summary>助戰名單的一列</summary>
	public class HelpData
	{
		public FriendSaveData m_SelectPlayerData;
		/// <summary>在 m_PlayerData 中的位置</summary>
		public byte m_HelpIndex;
		public bool m_IsFriend;
		/// <summary>好友的助戰次數, 非好友為0</summary>
		public byte m_HelpTimesData;
		/// <summary>已送出好友申請</summary>
		public bool m_IsApplyBtn;
	}

	/// <summary>名單列數, 一次顯示五列</summary>
	public byte m_MostHelpMan = 20;

	public List<FriendSaveData> m_PlayerData = new List<FriendSaveData>();
	public List<byte> m_FriendHelpTimes = new List<byte>();
	public byte m_Friend = 0;
	public byte m_NotFriend = 0;

	public HelpData[] m_HelpData;
	public byte[] m_HelpIndex;

	public FriendSaveData m_MarkPlayerData;
	/// <summary>選定者的 m_HelpIndex + 1, 0 表示未選</summary>
	public byte m_SelectIndex = 0;
	/// <summary>選定的列</summary>
	public byte m_SaveSelect = 0;
	public string m_SelectPlayerName = string.Empty;
	public bool m_IsSelectPlayerFriedn = false;

	public void Init()
	{
		m_PlayerData.Clear();
		m_FriendHelpTimes.Clear();
		m_Friend = 0;
		m_NotFriend = 0;
		m_HelpData = null;
		m_MarkPlayerData = null;
		m_SelectIndex = 0;
		m_SaveSelect = 0;
	}

	/// <summary>由名單建立各列; 名單為空時傳回 null</summary>
	public HelpData[] m_GetPlayerDataV2()
	{
		if (m_PlayerData.Count == 0)
			return null;
		// The array has at least m_MostHelpMan slots. With 3 players and m_MostHelpMan 20 it has
		// 20 slots, and slots 3 to 19 stay null, so readers of the returned array must skip null
		// rows.
		m_HelpData = new HelpData[Math.Max(m_MostHelpMan, m_PlayerData.Count)];
		for (int i = 0; i < m_PlayerData.Count; i++)
		{
			HelpData data = new HelpData();
			data.m_SelectPlayerData = m_PlayerData[i];
			data.m_HelpIndex = (byte)i;
			// Friends come first in m_PlayerData, so the first m_Friend entries are friends. For
			// example, m_Friend 2 marks rows 0 and 1 as friends.
			data.m_IsFriend = i < m_Friend;
			// A row with no matching help-times entry gets 0, which covers every non-friend when
			// the times list holds one entry per friend.
			data.m_HelpTimesData = i < m_FriendHelpTimes.Count ? m_FriendHelpTimes[i] : (byte)0;
			m_HelpData[i] = data;
		}
		return m_HelpData;
	}

	/// <summary>把目前的助戰者(未選時取第一列)交給 iCallback; 沒有助戰者時給 null</summary>
	public void CheckHelp(UIF_TEAM.HelpFriendCallback iCallback)
	{
		if (m_GetPlayerDataV2() == null)
		{
			m_MarkPlayerData = null;
			m_SelectIndex = 0;
			iCallback(null, 0, false);
			return;
		}
		// A stored row past the end of the list falls back to row 0. For example, row 4 with 3
		// players becomes row 0.
		int row = m_SaveSelect < m_PlayerData.Count ? m_SaveSelect : 0;
		HelpData data = m_HelpData[row];
		m_SaveSelect = (byte)row;
		m_MarkPlayerData = data.m_SelectPlayerData;
		// Stored one higher so that 0 can mean no selection; row 0 gives 1.
		m_SelectIndex = (byte)(data.m_HelpIndex + 1);
		m_SelectPlayerName = data.m_SelectPlayerData.name;
		m_IsSelectPlayerFriedn = data.m_IsFriend;
		// The join flag is true only when the helper is not yet a friend and the friend list still
		// has room.
		bool isJoin = !Singleton<Friends>.Inst.IsFriend(data.m_SelectPlayerData.roleId)
			&& Singleton<Friends>.Inst.GetCurFriendCount() < Singleton<Friends>.Inst.GetMaxFriendCount();
		iCallback(data.m_SelectPlayerData, m_SelectIndex, isJoin);
	}
}
