/*
 * Polls the server for the ranking board and shows it in a pooled scroll list. Init must run
 * first: it builds the row pool and registers SetSingleRankingObj as the per-row callback.
 * UpdateSystem then requests data right away and again every 15 seconds until CloseSystem. Each
 * reply replaces m_RankingDataList and the player's own rank and score. UpdateRankingDisplay then
 * re-initialises the scroll view, which calls back once per pooled row to bind or hide it.
 */
using UnityEngine;
using System.Collections.Generic;
using static BloodyOctagonSetting;

public class MBloody_RankingSystem : MonoBehaviour
{
	#region Struct
	/// <summary>
	/// One entry from the server's ranking reply; MarkKind is cast to MarkType for the sprite name,
	/// and 0 means no mark.
	/// </summary>
	public struct RankingData
	{
		public string Name;
		public uint BattleScore;
		public byte MarkKind;
	}
	#endregion
	
	#region Public - Const
	private const int Ranking_ScrollView_DisplayMax = 8; // 排名顯示上限
	private const int Ranking_ScrollViewEx_RowObjNum = 1;
	private const int Ranking_ScrollViewEx_ColObjNum = 8;
	private const int Ranking_ScrollViewEX_InitNum = 12;
	/// <summary>
	/// InvokeRepeating finds the method by this string, so renaming Repeat_RefreshRanking silently
	/// stops the polling.
	/// </summary>
	private const string InvokeNameStr_RefreshRanking = "Repeat_RefreshRanking";
	#endregion
	
	#region Public - Editor Referance
	public GameObject m_RankingSampleObj;
	public UIScrollView m_RankingScrollView;
	public UIScrollViewEx m_RankingScrollViewEx;
	public UILabel m_LabelPlayerRank;
	public UILabel m_LabelPlayerBattleScore;
	#endregion
	
	#region Private - Normal Variable
	private float Invoke_RepeatRateSec = 15f;
	private ushort m_PlayerRank;
	public uint m_PlayerBattleScore;
	List<RankingData> m_RankingDataList = new List<RankingData>();
	List<MBloody_RankingComponent> m_ShowRankingList;
	#endregion
	
	#region Public Function
	public void Init()
	{
		InitRankingScrollView();
	}
	
	/// <summary>
	/// The zero delay sends the first request immediately; after that it repeats every
	/// Invoke_RepeatRateSec seconds.
	/// </summary>
	public void UpdateSystem()
	{
		CancelInvoke(InvokeNameStr_RefreshRanking); /* HINT: 避免重複觸發 Invoke. */
		InvokeRepeating(InvokeNameStr_RefreshRanking, 0f, Invoke_RepeatRateSec);
	}
	
	public void CloseSystem()
	{
		CancelInvoke(InvokeNameStr_RefreshRanking); /* HINT: 避免重複觸發 Invoke. */
	}

	public void Repeat_RefreshRanking()
	{
		D.LogWarning("※ Repeat_RefreshRanking");
		SendProtocol_RequestRankingData();
	}
	
	/// <summary>
	/// A zero rank or score means the player is unranked and shows dashes; otherwise the value is
	/// zero-padded, e.g. rank 7 gives "007" and score 1234 gives "00001234".
	/// </summary>
	void UpdateRankingDisplay()
	{
		/* ScrollViewEx. */
		m_RankingScrollViewEx.RsInit(m_RankingDataList.Count);

		/* 個人數值 */
		m_LabelPlayerRank.text = (m_PlayerRank == 0) ?
			"---" : string.Format("{0:000}", m_PlayerRank);
		m_LabelPlayerBattleScore.text = (m_PlayerBattleScore == 0) ?
			"--------" : string.Format("{0:00000000}", m_PlayerBattleScore);

		/* 功能開關 */
		bool isExceedDisplayMax = m_RankingDataList.Count > Ranking_ScrollView_DisplayMax;
		// Scrolling is enabled only when there are more than 8 entries, so a list of 8 or fewer
		// stays fixed.
		m_RankingScrollView.enabled = isExceedDisplayMax;
	}

	/// <summary>
	/// Callback from UIScrollViewEx: binds pooled row iObjIndex to data entry iDataIndex. Pool
	/// slots beyond the data count are hidden, so a short list leaves the extra rows invisible.
	/// </summary>
	void SetSingleRankingObj(int iDataIndex, int iObjIndex)
	{
		MBloody_RankingComponent rankingObj = m_ShowRankingList[iObjIndex];

		if(iDataIndex < m_RankingDataList.Count)
		{
			RankingData rankingData = m_RankingDataList[iDataIndex];

			// The displayed rank comes from list position, not from the packet: entry 0 shows
			// "001".
			rankingObj.m_PlayerRanking.text = string.Format("{0:000}", iDataIndex + 1);
			rankingObj.m_PlayerName.text = rankingData.Name;
			rankingObj.m_PlayerBattleScore.text = string.Format("{0:00000000}", rankingData.BattleScore);
			rankingObj.m_SpritePlayerMark.spriteName = ((MarkType)rankingData.MarkKind).ToString();
			// The sprite name is still set when MarkKind is 0, but the sprite is then hidden.
			rankingObj.m_SpritePlayerMark.SetActive(rankingData.MarkKind > 0);

			rankingObj.SetActive(true);

		} else {
			rankingObj.SetActive(false);
		}
	}
	#endregion
	
	#region Modular_Function
	#region ScrollView
	void InitRankingScrollView()
	{
		D.LogWarning("InitRankingScrollView Test.");

		// The sample row's BoxCollider size gives the cell size used for spacing the pooled rows.
		Vector3 objCollider = m_RankingSampleObj.GetComponent<BoxCollider>().size;
		Vector2 objSize = new Vector2(objCollider.x, objCollider.y);
		m_ShowRankingList = new List<MBloody_RankingComponent>();
		
		// Passes 1 and 8 as the row and column counts and 12 as the initial object count, cloned
		// from the sample transform. m_ShowRankingList is filled by reference, and
		// SetSingleRankingObj indexes into it.
		m_RankingScrollViewEx.InitGetComponent(Ranking_ScrollViewEx_RowObjNum, 
		                                       Ranking_ScrollViewEx_ColObjNum,
		                                       objSize,
		                                       m_RankingSampleObj.transform.localPosition, 
		                                       Ranking_ScrollViewEX_InitNum,
		                                       m_RankingSampleObj.transform,
		                                       SetSingleRankingObj,
		                                       ref m_ShowRankingList);
	}
	#endregion
	#endregion

	#region Receive_Protocol
	void SendProtocol_RequestRankingData()
	{
		Packet packet = Packet.GetTemp();
		ClientSocket.Send((byte)EIndex.BattleSystem, (byte)BattleIndex.RequestRankingData, packet);
	}

	/// <summary>
	/// Read order must match the server exactly: ushort rank, uint score, byte count, then per
	/// entry a string, uint and byte. The count byte caps the list at 255 entries. The list is
	/// cleared first, so each reply fully replaces the previous one.
	/// </summary>
	public void ReceiveProtocol_RankingData(Packet iPacket)
	{
		m_PlayerRank = iPacket.Get<ushort>();
		m_PlayerBattleScore = iPacket.Get<uint>();
		byte rankingDataNum = iPacket.Get<byte>();

		m_RankingDataList.Clear();
		for(int i = 0; i < rankingDataNum; i++)
		{
			RankingData rankingData = new RankingData();
			rankingData.Name = iPacket.Get<string>();
			rankingData.BattleScore = iPacket.Get<uint>();
			rankingData.MarkKind = iPacket.Get<byte>();
			m_RankingDataList.Add(rankingData);
		}

		UpdateRankingDisplay();
	}
	#endregion
} // Class_End
