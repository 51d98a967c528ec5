/*
 * Shows the end-of-match results screen for real-time PVP. On open, the panel and both result
 * groups are hidden and both button colliders are turned off. SetUIInfo then fills one slot per
 * ranking from the manager's injury data. WaitTime reveals the panel and the mode's group in timed
 * stages, opens the reward window for the local player's ranking, and only then makes the buttons
 * clickable. Compute opens damage statistics. Close starts the town change, clears the UI stack
 * down to the battle screen and hides this UI; it is static, so it reaches this instance through
 * the UI registry.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class UIRealTimePVP_End : UIController 
{


	#region SerializeField Field

	[SerializeField]
	private UILabel m_Titel;

	[SerializeField]
	private GameObject m_UISelf;

	[SerializeField]
	private GameObject m_Team;

	[SerializeField]
	private MRealTimePVPTeamComponent[] m_Self;

	[SerializeField]
	private MRealTimePVPTeamComponent[] m_Victory;

	[SerializeField]
	private MRealTimePVPTeamComponent[] m_Lose;

	[SerializeField]
	private UIButton[] m_Button;
	#endregion

	#region Field

	/// <summary>
	/// Lists the two button actions in the same order OnLoadComplete wires them: index 0 is Compute
	/// and index 1 is Close.
	/// </summary>
	EventDelegate.Callback[] m_MainCallback = new EventDelegate.Callback[]{
		Compute,
		Close
	};

	/// <summary>
	/// Indexed in step with m_Self, so slot cnt colours the row for the player ranked cnt + 1; it
	/// must be at least as long as m_Self.
	/// </summary>
	[SerializeField]
	private UISprite[] SelfBackground;

	[SerializeField]
	private UISprite[] SelfTarget;
	#endregion

	#region Propertu

	/// <summary>
	/// Static so that the static handlers Compute and Close can use it without an instance.
	/// </summary>
	private static MRealPVPManage m_ManageData
	{
		get{return Singleton<MRealPVPManage>.Inst;}
	}

	/// <summary>
	/// Close is static and has no this, so it fetches the live screen through the UI registry.
	/// </summary>
	private static UIRealTimePVP_End m_UIRealTimePVP_End
	{
		get{return UIs.GetUI<UIRealTimePVP_End>();}
	}
	#endregion

	#region Mono Method

	/// <summary>
	/// Initialises every team component once; the panel then stays disabled until WaitTime turns it
	/// on.
	/// </summary>
	protected override void OnLoadComplete () {
		for (byte cnt = 0; cnt < m_Self.Length; cnt++) {
			m_Self[cnt].OnLoadComplete();
		}

		for (byte cnt = 0; cnt < m_Victory.Length; cnt++) {
			m_Victory[cnt].OnLoadComplete();
		}

		for (byte cnt = 0; cnt < m_Lose.Length; cnt++) {
			m_Lose[cnt].OnLoadComplete();
		}

		GetComponent<UIPanel>().enabled = false;

		m_UISelf.SetActive(false);

		m_Team.SetActive(false);

		// Button 0 opens damage statistics and button 1 closes the screen; the delegates are added
		// here once, not on each open.
		EventDelegate.Add(m_Button[0].onClick,Compute);

		EventDelegate.Add(m_Button[1].onClick,Close);

	}

	protected override void OnOpenUI (bool callByPrevius, object[] paramList)
	{
		base.OnOpenUI (callByPrevius, paramList);

		D.Log("開啟結算介面");

		// Repeats the hidden state so that each opening starts the reveal from the same point. The
		// colliders stay off until WaitTime ends, so neither button can be pressed during the
		// reveal.
		GetComponent<UIPanel>().enabled = false;

		m_UISelf.SetActive(false);

		m_Team.SetActive(false);

		m_Button[0].GetComponent<BoxCollider>().enabled = false;
		m_Button[1].GetComponent<BoxCollider>().enabled = false;

		SetUIInfo(m_ManageData.Types);
	}

	protected override bool OnCloseUI (object[] paramList)
	{
		D.Log("關閉結算介面");

		return base.OnCloseUI (paramList);
	}
	#endregion

	#region mono Method

	/// <summary>
	/// 設定介面資訊
	/// </summary>
	/// <param name="iTypes">模式</param>
	private void SetUIInfo(MRealPVPManage.sTypes iTypes)
	{
		// Stays 0 in Team mode or when the local player is not in any shown slot, and that 0 is
		// what GetRewardText receives.
		byte _Ranking = 0;

		switch(iTypes)
		{
		case MRealPVPManage.sTypes.Self:

			sPlayerInjuryData _Injury;

			List<sPlayerInjuryData> _List = m_ManageData.PlayerInjuryData;

			// Keyed by Ranking; Dictionary.Add throws if two entries share a ranking.
			Dictionary<byte,sPlayerInjuryData> _Temp = new Dictionary<byte, sPlayerInjuryData>(_List.Count);

			for (byte cnt = 0; cnt < _List.Count; cnt++) {
				_Temp.Add(_List[cnt].Ranking,_List[cnt]);
			}


			// Slot cnt shows ranking cnt + 1, so rankings are expected to start at 1. For example,
			// with entries ranked 1 and 3 and three slots, slots 0 and 2 fill and slot 1 is
			// hidden. Entries ranked above m_Self.Length are never shown.
			for (byte cnt = 0; cnt < m_Self.Length; cnt++) {

				if(_Temp.ContainsKey((byte) (cnt + 1)))
				{
					_Temp.TryGetValue((byte) (cnt + 1),out _Injury);

					m_Self[cnt].SetHeroInfo(_Injury);

					SelfBackground[cnt].color = _Injury.Background_Color;

					SelfTarget[cnt].color = _Injury.Target_Color;

					SelfTarget[cnt].spriteName = _Injury.Target_Pic;

					m_Self[cnt].SetActive(true);
				
					// Remembers the local player's ranking for the reward lookup in WaitTime.
					if(_Injury.PlayID == Singleton<Role>.Inst.roleId)
						_Ranking = _Injury.Ranking;
				}
				else
				{
					m_Self[cnt].SetActive(false);
				}

			}

			break;
		// Team mode fills nothing here, but WaitTime still reveals m_Team.
		case MRealPVPManage.sTypes.Team:

			break;
		}

		StartCoroutine(WaitTime(_Ranking));

	}

	/// <summary>
	/// Timeline counted from opening: the panel appears at 4 s, the mode's group at 6 s, and the
	/// reward window and clickable buttons at 7 s.
	/// </summary>
	IEnumerator WaitTime(byte iRanking)
	{
		yield return new WaitForSeconds(4f);

		GetComponent<UIPanel>().enabled = true;

		yield return new WaitForSeconds(2f);

		switch(m_ManageData.Types)
		{
		case MRealPVPManage.sTypes.Self:
			
			m_UISelf.SetActive(true);

			break;
		case MRealPVPManage.sTypes.Team:

			m_Team.SetActive(true);

			break;
		}

		yield return new WaitForSeconds(1f);

		UIs.OpenUI<UIObtain>(m_ManageData.GetRewardText(iRanking,m_ManageData.PVPRecord.Score));

        m_Button[0].GetComponent<BoxCollider>().enabled = true;
        m_Button[1].GetComponent<BoxCollider>().enabled = true;
        // Once Close becomes clickable, its background tint is also reset to white.
        m_Button[1].FindChild("Background").GetComponent<UISprite>().color = Color.white;
	}

    #endregion

	#region Action Method

	/// <summary>
	/// 傷害統計
	/// </summary>
	private static void Compute()
	{
		D.Log("開啟傷害統計");
        // Passes the manager's PlayerInjury to the statistics UI as its open parameter.
        UIs.OpenUI<UIInjuryStatisticsEx>(Singleton<MRealPVPManage>.Inst.PlayerInjury);
    }

	/// <summary>
	/// 關閉
	/// </summary>
	private static void Close()
	{
		D.Log("按下確認，做關閉動作");
		// Fight in UIRealTimePVP_TeamInfo sets this flag back to false when the next match starts.
		Singleton<MRealPVPManage>.Inst.Hide_interface = true;
		// Back to the town the fight was entered from: the lobby here, the city through the server.
		CoroutineMgr.StartCoroutineEx(m_UIRealTimePVP_End.CallBack());

        // The town change runs as a coroutine, so the stack is cleared and this screen is hidden
        // before the change finishes.
        UIs.ClearUIStack(typeof(UIBattle).ToString());

        m_UIRealTimePVP_End.m_UISelf.SetActive(false);

		m_UIRealTimePVP_End.m_Team.SetActive(false);

		m_UIRealTimePVP_End.GetComponent<UIPanel>().enabled = false;

		UIs.CloseUI<UIRealTimePVP_End>();
	}

	IEnumerator CallBack()
	{
		// Waits on the town change; when it finishes, MainFinishCallBack closes the stage award
		// UI.
		yield return CoroutineMgr
			.StartCoroutineEx(Singleton<Stage>.Inst.ChangeToTown(
				new Main.FinishCallBack(UIs.GetUI<UIRealTimePVP_End>().MainFinishCallBack))).coroutine;
	}

	void MainFinishCallBack(){UIs.CloseUI<UIStageAward>();}
	#endregion
}
