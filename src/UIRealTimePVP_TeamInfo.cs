/*
 * Shows the pre-battle lineup screen for real-time PVP and then starts the fight. On open it
 * closes chat, fills one slot per entry of the manager's injury data in list order, and starts
 * LoadingLine. LoadingLine fills the wait bar over m_LoadingWaitTime seconds. When the bar is
 * full, it closes this UI, which reopens chat through OnCloseUI. Fight then switches the stage and
 * enters the battle.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using System;

public class UIRealTimePVP_TeamInfo : UIController 
{
	#region SerializeField Field

	[SerializeField]
	private UIButton m_ButtonCloseUI;

	[SerializeField]
	private GameObject SlefUI;

	/// <summary>
	/// SlefInfo.Length sets the number of slots; TeamInfo_Slef, Background and Target are indexed
	/// by the same counter, so each must be at least as long.
	/// </summary>
	[SerializeField]
	private GameObject[] SlefInfo;

	[SerializeField]
	private UISprite[] Background;

	[SerializeField]
	private UISprite[] Target;

	[SerializeField]
	private GameObject TeamUI;

	[SerializeField]
	private GameObject[] TeamInfo;

	[SerializeField]
	private UISlider WaitLine;

	/// <summary>
	/// 自己
	/// </summary>
	[SerializeField]
	private MRealTimePVPTeamComponent[] TeamInfo_Slef;

	[SerializeField]
	private MRealTimePVPTeamComponent[] TeamInfo_left;

	[SerializeField]
	private MRealTimePVPTeamComponent[] TeamInfo_right;
	#endregion

	#region Field 

	/// <summary>
	/// Duration of the wait bar in seconds; at 3, the bar advances by about 0.067 per 0.2 s step.
	/// </summary>
	byte m_LoadingWaitTime = 3;
	#endregion

	#region Property

	MRealPVPManage m_ManageData
	{
		get{return Singleton<MRealPVPManage>.Inst;}
	}
	#endregion

	#region MonoBehaviour

	protected override void OnLoadComplete () {

		for (byte cnt = 0; cnt < TeamInfo_Slef.Length; cnt++) {
			TeamInfo_Slef[cnt].OnLoadComplete();
		}

		for (byte cnt = 0; cnt < TeamInfo_left.Length; cnt++) {
			TeamInfo_left[cnt].OnLoadComplete();
		}

		for (byte cnt = 0; cnt < TeamInfo_right.Length; cnt++) {
			TeamInfo_right[cnt].OnLoadComplete();
		}
	}

	protected override void OnOpenUI (bool callByPrevius, object[] paramList)
	{
		base.OnOpenUI (callByPrevius, paramList);

		D.Log("開啟準備進入戰鬥資訊畫面");

		// Chat stays closed while this screen is up and is reopened in OnCloseUI.
		UIs.CloseUI<UIChat>();

		SlefUI.SetActive(false);

		TeamUI.SetActive(false);

		SetUIInfo(m_ManageData.Types);
	}

	protected override bool OnCloseUI (object[] paramList)
	{
		D.Log("關閉準備進入戰鬥資訊畫面");

		UIs.OpenUI<UIChat>();

		return base.OnCloseUI (paramList);
	}
	#endregion

	#region Method

	/// <summary>
	/// 設定ＵＩ資訊
	/// </summary>
	/// <param name="iTypes">模式</param>
	void SetUIInfo(MRealPVPManage.sTypes iTypes)
	{
		switch(iTypes)
		{
		case MRealPVPManage.sTypes.Self:

			List<sPlayerInjuryData> _List = m_ManageData.PlayerInjuryData;

			// Unlike the results screen, slots here follow list order, not Ranking. Entries beyond
			// SlefInfo.Length are dropped, and unused slots are hidden.
			for (byte cnt = 0; cnt < SlefInfo.Length; cnt++) {
				
				if(cnt < _List.Count)
				{
					TeamInfo_Slef[cnt].SetHeroInfo(_List[cnt]);
					
					TeamInfo_Slef[cnt].SetActive(true);
				
					SlefInfo[cnt].SetActive(true);

					Background[cnt].color = _List[cnt].Background_Color;

					Target[cnt].color = _List[cnt].Target_Color;

					Target[cnt].spriteName = _List[cnt].Target_Pic;

				}
				else
				{
					TeamInfo_Slef[cnt].SetActive(false);

					SlefInfo[cnt].SetActive(false);
				}

				// Runs inside the loop, so if SlefInfo is empty the group stays hidden.
				SlefUI.SetActive(true);
			}
			break;
		case MRealPVPManage.sTypes.Team:

			break;
		}

		StartCoroutine(LoadingLine());
	}

	/// <summary>
	/// 點擊關閉
	/// </summary>
	void OnClickClose()
	{
		D.Log("關閉介面");
		UIs.CloseUI<UIRealTimePVP_TeamInfo>();
	}

	/// <summary>
	/// 進行戰鬥 
	/// </summary>
	void Fight()
	{
        Singleton<MRealPVPManage>.Inst.Hide_interface = false;

        // Used for both ChangeStage and EnterStage. If the stage data lacks this id, Fight returns
        // with only the flag reset and no battle starts.
        ushort testId = 0xD323;
		if(!Singleton<Data>.Inst.stageData.ContainsKey(testId)) 
			return;
		
		Singleton<Stage>.Inst.ChangeStage(testId, 0,EActivityType.None);
		
		CoroutineMgr.StartCoroutineEx(Main.ToGame(EOtherTeamIndex.Non));
		
		BattleManager.EnterStage(testId, new ProtocolIndex(16, 201), EVerifier.ClientMixed, 3);
	}

	IEnumerator LoadingLine()
	{
		float _AddTime = 0f;

		float _Cont = 0f;

		// With 3 s the bar takes the values 0, 0.067 and so on, and reaches 1 on about the 16th
		// pass. That pass still waits 0.2 s, so closing follows after roughly 3.2 s. Float
		// rounding can add one more step, and the clamp keeps the value at 1.
		while(_Cont < 1f)
		{
			_Cont = _AddTime / m_LoadingWaitTime;

			_Cont = _Cont > 1f ? 1f : _Cont;

			WaitLine.value = _Cont;

			_AddTime += 0.2f;

			yield return new WaitForSeconds(0.2f);
		}

		WaitLine.value = _Cont;

		// Closes first so that chat is reopened before the battle starts.
		OnClickClose();

		Fight();
	}
	#endregion
}
