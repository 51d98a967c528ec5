/*
 * Shows one player in the guild challenge list and switches which of three state markers is
 * visible. SetPlayerData stores the data first, then writes the name, the current/original combat
 * and the leader icon, and picks a state from the list state. The resurrection state also writes
 * the countdown from m_PlayerData, so that field must be set before FrameStateChange_Resurrection
 * runs. SetResurrectionCounting can also be called on its own to refresh the countdown.
 */
using UnityEngine;

/// <summary>
/// 公會戰玩家列表的一格: 玩家名、戰力、領隊頭像與狀態(參戰、可復活的倒數、陣亡).
/// </summary>
public class MGuildChallengePlayerFrame : MonoBehaviour
{
	public UILabel m_Label_Name;
	public UILabel m_Label_Combat;
	public UILabel m_Label_Resurrection;	// 復活倒數
	public UIHeroFrame m_LeaderFrame;
	public GameObject m_EngageObj;
	public GameObject m_ResurrectionObj;
	public GameObject m_DeadObj;

	public GuildChallengePlayerData m_PlayerData;

	public void SetPlayerData(EGuildChallengePlayerListState iState, GuildChallengePlayerData iData)
	{
		m_PlayerData = iData;
		m_Label_Name.text = iData.PlayerName;
		m_Label_Combat.text = string.Format("{0}/{1}", iData.CurrentCombat, iData.OriginCombat);
		m_LeaderFrame.SetOnlyHeroIcon((byte)iData.LeaderID);
		// The Main and Battle variants of Engage and of Resurrection share a handler. Only
		// Main_Dead shows the dead marker, and any state not listed leaves the three markers as
		// they were.
		switch (iState)
		{
			case EGuildChallengePlayerListState.Main_Engage:
			case EGuildChallengePlayerListState.Battle_Engage:
				FrameStateChange_Engage();
				break;
			case EGuildChallengePlayerListState.Main_Resurrection:
			case EGuildChallengePlayerListState.Battle_Resurrection:
				FrameStateChange_Resurrection();
				break;
			case EGuildChallengePlayerListState.Main_Dead:
				FrameStateChange_Dead();
				break;
		}
	}

	public void SetResurrectionCounting(GuildChallengePlayerData iData)
	{
		m_PlayerData = iData;
		// The counter is in seconds and is shown as minutes:seconds with two digits each, so 125
		// shows 02:05.
		m_Label_Resurrection.text = string.Format("{0:00}:{1:00}", iData.ResurrectionCounting / 60, iData.ResurrectionCounting % 60);
	}

	private void ShowState(GameObject iStateObj)
	{
		// Exactly one of the three objects ends up active: the one passed in.
		m_EngageObj.SetActive(iStateObj == m_EngageObj);
		m_ResurrectionObj.SetActive(iStateObj == m_ResurrectionObj);
		m_DeadObj.SetActive(iStateObj == m_DeadObj);
	}

	public void FrameStateChange_Engage()
	{
		ShowState(m_EngageObj);
	}

	public void FrameStateChange_Resurrection()
	{
		ShowState(m_ResurrectionObj);
		SetResurrectionCounting(m_PlayerData);
	}

	public void FrameStateChange_Dead()
	{
		ShowState(m_DeadObj);
	}

	/// <summary>A touch on the frame (NGUI's OnClick) offers to buy the player's resurrection (the list checks whether it may).</summary>
	public void OnClick()
	{
		UIs.GetUI<UIGuildChallengePlayerList>().CheckBox_Resurrection(m_PlayerData);
	}
}
