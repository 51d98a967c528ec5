/*
 * Drives one row of a transport and robbery list: depending on its tab, the row shows an offered
 * mission, a team still under way, or a finished result with rewards. A caller first fetches the
 * child frames by name with GetTransportFrame, GetFinishFrame or GetFrame, then calls one
 * Set...Data method. That method picks visible groups with SetLayout, looks the transport id up in
 * the Singleton<Data> table and fills labels, hero frames and reward slots. For teams under way,
 * Update ticks a draining bar and a countdown each frame, and asks UITransport to refresh once the
 * end time passes.
 */
using UnityEngine;
using System;
using EXP = System.Linq.Expressions;

public class MTransportData : MonoBehaviourEx
{ 
	public ETansporTopTab m_CurTopTab;
	public GameObject m_HeadParent;
	public GameObject m_RewardParent;
	public GameObject m_MemberParent;
	/// <summary>
	/// Team slot index, sent with both reward claim requests in OnClick_GetReward.
	/// </summary>
	public byte m_Index;
	/// <summary>
	/// Transport id used as the key into the transport data table, and recorded as m_RecordId when
	/// a transport reward is claimed.
	/// </summary>
	public ushort m_Id;
	public UILabel m_LabMissionName;
	public UILabel m_LabTime;
	public UILabel m_LabFightPoint;
	public UIHeroFrame m_HeroFrame;
	public UILabel m_LabRandomWord;
	/// <summary>
	/// Five reward slots; the reward setters index the reward and state arrays by slot, so those
	/// arrays need at least five entries.
	/// </summary>
	public UIItemFrame[] m_ItemFrames = new UIItemFrame[5];
	/// <summary>
	/// Three member slots, filled from team entries 1 to 3, while entry 0 goes to m_HeroFrame.
	/// </summary>
	public UIHeroFrame[] m_MemberHeroFrames = new UIHeroFrame[3];
	public GameObject m_MissionInfoObj;
	public GameObject m_BarInfoObj;
	public GameObject m_FightPointObj;
	public GameObject m_ResultObj;
	public GameObject m_SuccessIconObj;
	public GameObject m_FailIconObj;
	public GameObject m_ReceiveObj;
	/// <summary>
	/// Finish time that TimeRun counts down to against server time.
	/// </summary>
	private DateTime m_EndTime;
	private bool m_IsInitBar = false;

	public RobberyMissionData m_CurRobberyMissionData;
	public byte m_RobberyIndex = 0;


	/// <summary>
	/// Fetches only the leader and reward frames; it leaves the member frames and the bar width
	/// unset.
	/// </summary>
	public void GetTransportFrame()
	{
		m_HeroFrame = m_HeadParent.FindChild("HeroIcon").GetComponent<UIHeroFrame>();
		for(int i = 0; i < m_ItemFrames.Length; ++i)
		{
			m_ItemFrames[i] = m_RewardParent.FindChild("ItemIcon" + i).GetComponent<UIItemFrame>();
		}
	}

	public void GetFinishFrame()
	{
		m_HeroFrame = m_HeadParent.FindChild("HeroIcon").GetComponent<UIHeroFrame>();
		for(int i = 0; i < m_MemberHeroFrames.Length; ++i)
		{
			m_MemberHeroFrames[i] = m_MemberParent.FindChild("MemberIcon" + i).GetComponent<UIHeroFrame>();
		}
		for(int i = 0; i < m_ItemFrames.Length; ++i)
		{
			m_ItemFrames[i] = m_RewardParent.FindChild("ItemIcon" + i).GetComponent<UIItemFrame>();
		}
		// Stores the bar's full width before any InitBar or BarRun shrinks it, since both scale
		// against this value.
		m_TimeBarLong = m_SpriteBar.width;
	}

	public void GetFrame()
	{
		m_HeroFrame = m_HeadParent.FindChild("HeroIcon").GetComponent<UIHeroFrame>();
		for(int i = 0; i < m_MemberHeroFrames.Length; ++i)
		{
			m_MemberHeroFrames[i] = m_MemberParent.FindChild("MemberIcon" + i).GetComponent<UIHeroFrame>();
		}
		for(int i = 0; i < m_ItemFrames.Length; ++i)
		{
			m_ItemFrames[i] = m_RewardParent.FindChild("ItemIcon" + i).GetComponent<UIItemFrame>();
		}
		m_TimeBarLong = m_SpriteBar.width;
	}

	/// <summary>
	/// Shows the robber's share: it clears all slots, then fills only slots whose state is
	/// CanRewarding, so slots that cannot be robbed stay empty.
	/// </summary>
	public void SetRobberyReward(RewardData[] iRewardData, byte[] iRewardStateAry)
	{
		uint count = 0;
		for(int i = 0; i < m_ItemFrames.Length; ++i)
		{
			m_ItemFrames[i].SetEmpty();
		}
		for(int i = 0; i < m_ItemFrames.Length; ++i)
		{
			if (iRewardStateAry[i] == (byte)ERobberyMissionState.CanRewarding)
			{
				if (iRewardData[i].kind == EReward.Money)
				{
					// 17 percent, rounded down: 250 gives 42.
					count = (uint)(iRewardData[i].stackCount * 17 / 100);
				}
				else
				{
					// One sixth, rounded up: 13 gives 3.
					count = (uint)Math.Ceiling(iRewardData[i].stackCount / 6.0);
				}
				m_ItemFrames[i].SetCommonInfoItem(iRewardData[i].itemId, true, count);
			}
		}
	}

	/// <summary>
	/// Shows what the transporter keeps: every slot is filled, and robbable slots are reduced by
	/// the robbery count.
	/// </summary>
	public void SetTransportReward(RewardData[] iRewardData, byte[] iRewardStateAry, byte iRobberyCount)
	{
		uint count = 0;
		for(int i = 0; i < m_ItemFrames.Length; ++i)
		{
			m_ItemFrames[i].SetEmpty();
		}
		for(int i = 0; i < m_ItemFrames.Length; ++i)
		{
			if (iRewardStateAry[i] == (byte)ERobberyMissionState.CanRewarding)
			{
				if (iRewardData[i].kind == EReward.Money)
				{
					count = CalculateTransportRewardMoneyCount(iRewardData[i].stackCount, iRobberyCount);
				}
				else
				{
					 count = CalculateTransportRewardCount(iRewardData[i].stackCount, iRobberyCount);
				}
			}
			else
			{
				// Items that cannot be robbed keep their full amount whatever the robbery count.
				count = iRewardData[i].stackCount;
			}
			m_ItemFrames[i].SetCommonInfoItem(iRewardData[i].itemId, true, count);
		}
	}

	/// <summary>
	/// Money share by robbery count: none keeps all, one keeps 84 percent, two keep 68, three or
	/// more keep 50, with integer division rounding down.
	/// </summary>
	private uint CalculateTransportRewardMoneyCount(uint iRewardCount, byte iRobberyCount)
	{
		uint count = 0;
		switch(iRobberyCount)
		{
		case 0:
			count = (uint)(iRewardCount);
			break;
		case 1:
			// 84 percent, rounded down: 250 with one robbery gives 210.
			count = (uint)(iRewardCount * 84 / 100);
			break;
		case 2:
			// 68 percent, rounded down: 250 with two robberies gives 170.
			count = (uint)(iRewardCount * 68 / 100);
			break;
		default:
			// Half for three or more robberies: 250 gives 125.
			count = (uint)(iRewardCount * 50 / 100);
			break;
		}
		return count;
	}

	/// <summary>
	/// Item share by robbery count, in sixths rounded up: 6, 5, 4, then 3 sixths for three or more.
	/// </summary>
	private uint CalculateTransportRewardCount(uint iRewardCount, byte iRobberyCount)
	{
		uint count = 0;
		switch(iRobberyCount)
		{
		case 0:
			count = iRewardCount;
			break;
		case 1:
			// Five sixths, rounded up: 13 gives 11.
			count = (uint)Math.Ceiling(iRewardCount * 5 / 6.0);
			break;
		case 2:
			// 13 with two robberies: 52 / 6.0 is 8.67, rounded up to 9.
			count = (uint)Math.Ceiling(iRewardCount * 4 / 6.0);
			break;
		default:
			// 13 with three robberies: 39 / 6.0 is 6.5, rounded up to 7.
			count = (uint)Math.Ceiling(iRewardCount * 3 / 6.0);
			break;
		}
		return count;
	}

	/// <summary>
	/// Reads team entries 1 to 3, so the array needs at least four entries; each id is cast to
	/// byte.
	/// </summary>
	public void SetMemberData(UInt16[] iMemberAry)
	{
		for(int i = 0 ; i < m_MemberHeroFrames.Length ; ++i)
		{
			m_MemberHeroFrames[i].SetEmpty();
		}

		for(int i = 0 ; i < m_MemberHeroFrames.Length ; ++i)
		{
			m_MemberHeroFrames[i].SetTransportPointHero((byte)iMemberAry[i + 1], true);
		}
	}

	/// <summary>
	/// If the id is not in the table, only the tab and layout change. Under way, it fills leader,
	/// members, bar and end time; finished, it shows the robbery count, the rewards left after
	/// robberies and the result icon.
	/// </summary>
	public void SetTransportTeamData(ETansporTopTab iTopTab, TransportTeamData iTeamData)
	{
		m_CurTopTab = iTopTab;
		SetLayout(iTopTab);
		TransportData eTransportData;
		if (Singleton<Data>.Inst.m_TansportData.TryGetValue(iTeamData.TransportId, out eTransportData))
		{
			m_Index = iTeamData.Index;
			m_Id = iTeamData.TransportId;
			m_LabMissionName.text = Text.Get(eTransportData.MissionSrtId);
			switch (iTopTab)
			{
			case ETansporTopTab.Tansporting:
				m_HeroFrame.SetEmpty();
				m_HeroFrame.SetTransportPointHero((byte)iTeamData.TeamAry[0], true);
				SetMemberData(iTeamData.TeamAry);
				InitBar(iTopTab);
				m_EndTime = iTeamData.FinishTime;
				m_LabTime.SetActive(true);
				break;
			case ETansporTopTab.TansportFinish:
				// The time label is reused here to show how many times the team was robbed, and it
				// is hidden when that count is zero.
				m_LabTime.text = string.Format(Text.Get(550095), iTeamData.IsRobberyCount);
				SetTransportReward(eTransportData.RewardDataAry, eTransportData.RobberyStateAry, iTeamData.IsRobberyCount);
				SetResultBtnState(iTeamData.eState);
				// Finished layouts put the reward row at x -150, while the mission layouts use 5.
				m_RewardParent.transform.localPosition = new Vector3(-150, m_RewardParent.transform.localPosition.y, m_RewardParent.transform.localPosition.z);
				if (iTeamData.IsRobberyCount == 0)
				{
					m_LabTime.SetActive(false);
				}
				else
				{
					m_LabTime.SetActive(true);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Robbery counterpart of SetTransportTeamData; the row title comes from the team's Name rather
	/// than the text table.
	/// </summary>
	public void SetRobberyTeamData(ETansporTopTab iTopTab, RobberyTeamData iRobberyTeamData)
	{
		m_CurTopTab = iTopTab;
		SetLayout(iTopTab);
		TransportData eTransportData;
		if (Singleton<Data>.Inst.m_TansportData.TryGetValue(iRobberyTeamData.TransportId, out eTransportData))
		{
			m_Index = iRobberyTeamData.Index;
			m_Id = iRobberyTeamData.TransportId;
			m_LabMissionName.text = iRobberyTeamData.Name;
			switch (iTopTab)
			{
			case ETansporTopTab.Robberying:
				m_HeroFrame.SetEmpty();
				m_HeroFrame.SetTransportPointHero((byte)iRobberyTeamData.TeamAry[0], true);
				SetMemberData(iRobberyTeamData.TeamAry);
				InitBar(iTopTab);
				m_EndTime = iRobberyTeamData.FinishTime;
				m_LabTime.SetActive(true);
				break;
			case ETansporTopTab.RobberyFinish:
				// A finished robbery shows the robber's share, not what the transporter keeps.
				SetRobberyReward(eTransportData.RewardDataAry, eTransportData.RobberyStateAry);
				SetResultBtnState(iRobberyTeamData.eState);
				m_RewardParent.transform.localPosition = new Vector3(-150, m_RewardParent.transform.localPosition.y, m_RewardParent.transform.localPosition.z);
				m_LabTime.SetActive(false);
				break;
			}
		}
	}

	/// <summary>
	/// Unlike the other setters, the layout changes only when the id is found; otherwise it logs a
	/// warning and the old contents stay.
	/// </summary>
	public void SetTransportMissionData(ETansporTopTab iTopTab, UInt16 iTansportId)
	{
		m_CurTopTab = iTopTab;
		TransportData data;
		if(Singleton<Data>.Inst.m_TansportData.TryGetValue(iTansportId, out data))
		{
			SetLayout(iTopTab);
			m_Id = iTansportId;
			m_LabMissionName.text = Text.Get(data.MissionSrtId);
			m_LabTime.text = string.Format(Text.Get(550117), data.TansportHour.ToString(), data.TansportMin.ToString());
			m_HeroFrame.SetTransportPointHero((byte)data.PointHeroId, true);
			m_LabFightPoint.text = data.NpcTotalFP.ToString();

			// A robbery count of 0 shows the full reward amounts.
			SetTransportReward(data.RewardDataAry, data.RobberyStateAry, 0);
			m_RewardParent.transform.localPosition = new Vector3(5, m_RewardParent.transform.localPosition.y, m_RewardParent.transform.localPosition.z);
		}
		else
		{
			D.LogWarning("查無運標串檔資料 id = " + iTansportId);
		}
	}

	/// <summary>
	/// Name, id and the stored mission data are set even if the lookup fails; time, leader icon and
	/// rewards need the table entry, while fight point and reward position are always set.
	/// </summary>
	public void SetRobberyMissionData(ETansporTopTab iTopTab, RobberyMissionData iRobberyData)
	{
		m_CurTopTab = iTopTab;
		SetLayout(iTopTab);
		m_Id = iRobberyData.TransportId;
		m_LabMissionName.text = iRobberyData.Name;
		m_CurRobberyMissionData = iRobberyData;
		TransportData data;
		if(Singleton<Data>.Inst.m_TansportData.TryGetValue(iRobberyData.TransportId, out data))
		{
			m_LabTime.text = string.Format(Text.Get(550117), data.RobberyHour.ToString(), data.RobberyMin.ToString());
			m_HeroFrame.SetOnlyHeroIcon((byte)iRobberyData.TeamAry[0]);
			SetRobberyReward(data.RewardDataAry, data.RobberyStateAry);
		}
		else
		{
			D.LogWarning("查無運標串檔資料 id = " + iRobberyData.TransportId);
		}
		m_LabFightPoint.text = iRobberyData.TotalFightPoint.ToString();
		m_RewardParent.transform.localPosition = new Vector3(5, m_RewardParent.transform.localPosition.y, m_RewardParent.transform.localPosition.z);
	}

	/// <summary>
	/// Hides all three result objects, then shows at most one; other states leave all three hidden.
	/// </summary>
	public void SetResultBtnState(ETransportState iState)
	{
		m_SuccessIconObj.SetActive(false);
		m_FailIconObj.SetActive(false);
		m_ReceiveObj.SetActive(false);
		
		switch(iState)
		{
		case ETransportState.SuccessNotGain:
			m_ReceiveObj.SetActive(true);
			break;
		case ETransportState.Fail:
			m_FailIconObj.SetActive(true);
			break;
		case ETransportState.GainEnd:
			m_SuccessIconObj.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Restarts a bar cycle: full width, timer at zero, and a random line whose seconds set how
	/// long the bar takes to drain. Any tab other than Tansporting draws a robbery line.
	/// </summary>
	public void InitBar(ETansporTopTab iTopTab)
	{
		m_SpriteBar.width = (int)m_TimeBarLong;
		m_TimeCount = 0;
		RandomWordData randomWord;
		if(iTopTab == ETansporTopTab.Tansporting)
		{
			randomWord = Singleton<Transport>.Inst.GetRandomTransportWord();
		}
		else
		{
			randomWord = Singleton<Transport>.Inst.GetRandomRobberyWord();
		}
		
		m_LabRandomWord.text = Text.Get(randomWord.m_StrId);
		m_NextTime = randomWord.m_Sec;
	}

	/// <summary>
	/// Repeats InitBar's steps for the given tab.
	/// </summary>
	public void SetBarData(ETansporTopTab iTopTab)
	{
		m_SpriteBar.width = (int)m_TimeBarLong;
		m_TimeCount = 0;
		RandomWordData randomWord;
		if(iTopTab == ETansporTopTab.Tansporting)
		{
			randomWord = Singleton<Transport>.Inst.GetRandomTransportWord();
		}
		else
		{
			randomWord = Singleton<Transport>.Inst.GetRandomRobberyWord();
		}
		
		m_LabRandomWord.text = Text.Get(randomWord.m_StrId);
		m_NextTime = randomWord.m_Sec;
	}

	/// <summary>
	/// Remaining time is end time minus server time, shown as hours, minutes and seconds; ts.Hours
	/// leaves out whole days. Each call made after the end time asks UITransport to refresh the tab
	/// and red dot.
	/// </summary>
	private void TimeRun()
	{
		TimeSpan ts = m_EndTime.Subtract(Singleton<Role>.Inst.serverDateTime);
		m_LabTime.text = string.Format(Text.Get(550123), ts.Hours.ToString("00"), ts.Minutes.ToString("00"), ts.Seconds.ToString("00"));
		if(ts.TotalSeconds <= 0)
		{
			UIs.GetUI<UITransport>().UpdateLoop(m_CurTopTab);
			UIs.GetUI<UITransport>().UpdateRedDot();
		}
	}
		
	/// <summary>
	/// Width is the remaining share of the cycle times the full width: next 10, count 4, width 300
	/// gives 0.6 × 300 = 180. A zero or past cycle restarts instead.
	/// </summary>
	public void BarRun(float iTimeCount, float iNextTime)
	{
		if(iTimeCount >= iNextTime)
		{
			InitBar(m_CurTopTab);
		}
		else
		{
			m_SpriteBar.width = (int)(((iNextTime - iTimeCount) / (float)iNextTime) * m_TimeBarLong);
		}
	}

	/// <summary>
	/// Adds frame time to m_TimeCount; when it reaches m_NextTime, InitBar picks a new line and
	/// refills the bar, so the bar drains over and over.
	/// </summary>
	private void BarRun()
	{
		m_TimeCount += Time.deltaTime;
		if(m_TimeCount >= m_NextTime)
		{
			InitBar(m_CurTopTab);
		}
		else
		{
			m_SpriteBar.width = (int)(((m_NextTime - m_TimeCount) / (float)m_NextTime) * m_TimeBarLong);
		}
	}

	public UISprite m_SpriteBar;
	/// <summary>
	/// Full bar width, set by GetFinishFrame and GetFrame.
	/// </summary>
	private float m_TimeBarLong;
	/// <summary>
	/// Seconds since the current bar cycle began.
	/// </summary>
	private float m_TimeCount;
	/// <summary>
	/// Length of the current bar cycle in seconds, taken from the random line.
	/// </summary>
	private float m_NextTime;

	/// <summary>
	/// Switches among three groups of objects: offered, under way and finished. Other tab values
	/// change nothing, and m_MissionInfoObj is not touched here.
	/// </summary>
	public void SetLayout(ETansporTopTab iTopTab)
	{
		bool active = true;
		switch(iTopTab)
		{
		case ETansporTopTab.CanAccept:
		case ETansporTopTab.CanRobbery:
        case ETansporTopTab.CanRevenge:
			m_HeadParent.SetActive(active);
			m_FightPointObj.SetActive(active);
			m_RewardParent.SetActive(active);
			m_BarInfoObj.SetActive(!active);
			m_ResultObj.SetActive(!active);
			m_MemberParent.SetActive(!active);
			m_ReceiveObj.SetActive(!active);
			break;
		case ETansporTopTab.Tansporting:
		case ETansporTopTab.Robberying:
			m_HeadParent.SetActive(active);
			m_MemberParent.SetActive(active);
			m_BarInfoObj.SetActive(active);
			m_FightPointObj.SetActive(!active);
			m_RewardParent.SetActive(!active);
			m_ResultObj.SetActive(!active);
			m_ReceiveObj.SetActive(!active);
			break;
		case ETansporTopTab.TansportFinish:
		case ETansporTopTab.RobberyFinish:
			m_RewardParent.SetActive(active);
			m_ResultObj.SetActive(active);
			m_ReceiveObj.SetActive(active);
			m_HeadParent.SetActive(!active);
			m_MemberParent.SetActive(!active);
			m_BarInfoObj.SetActive(!active);
			m_FightPointObj.SetActive(!active);
			break;
		}
	}

	/// <summary>
	/// A finished transport is claimed only if the bag has room, and its id is recorded; any other
	/// tab sends the robbery claim without a bag check.
	/// </summary>
	public void OnClick_GetReward()
	{
		if(m_CurTopTab == ETansporTopTab.TansportFinish)
		{
			// 運送任務時,背包要檢查  沒搶劫  -> 格數不足 不能收獎勵
			if(Singleton<Bag>.Inst.IsBagFull())
			{
				Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
				return;
			}
			Singleton<Transport>.Inst.Send_GetTransportReward(m_Index);
			Singleton<Transport>.Inst.m_RecordId = m_Id;
		}
		else
		{
			Singleton<Transport>.Inst.Send_GetRobberyReward(m_Index);
		}
	}

	/// <summary>
	/// A row ticks only when its own tab equals the tab the Transport singleton marks as clicked,
	/// and only for the two under-way tabs.
	/// </summary>
	void Update()
	{
		if(Singleton<Transport>.Inst.m_CurClickTopTab == ETansporTopTab.Tansporting)
		{
			if(m_CurTopTab == ETansporTopTab.Tansporting)
			{
				BarRun();
				TimeRun();
			}
		}
		else if(Singleton<Transport>.Inst.m_CurClickTopTab == ETansporTopTab.Robberying)
		{
			if(m_CurTopTab == ETansporTopTab.Robberying)
			{
				BarRun();
				TimeRun();
			}
		}
	}
}

/// <summary>
/// A random line shown on the bar: text id and how many seconds one bar cycle lasts.
/// </summary>
public class RandomWordData
{
	public UInt32 m_StrId;
	public float m_Sec;
}
