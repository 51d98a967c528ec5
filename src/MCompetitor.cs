/*
 * Shows one arena opponent (name, fire, rank and head icon) and sends the challenge request for
 * it. SetArenaIndex must run before the others. It sets the team kind and caches the activity
 * table row that IsOpenTime reads for the daily window. SetEnemyData fills the labels, stores the
 * enemy slot and role ID, and places a shared head frame over the placeholder. Click_Challenge
 * runs its checks in order: open time, full bag, enemy slot, team size, then cooldown or remaining
 * tries. Only after all of them pass does it record the last enemy and send the request.
 */
using System;
using UnityEngine;

public class MCompetitor :  MonoBehaviour{
	
	/// <summary>
	/// IsMemberEnough multiplies this by the arena index, so arena 2 requires the first 6 team
	/// slots to be non-zero.
	/// </summary>
	private const byte m_ArenaMemberCount = 3; //競技場每個隊伍的上場成員數

	public GameObject m_PicObj;
	public UILabel m_EnemyName;
	public UILabel m_EnemyFire;
	public UILabel m_EnemyRank;
	public GameObject m_InfoObj;
	private GameObject m_SaveHeadPic;
	
	private byte m_ArenaIndex; //競技場的分類類別
	/// <summary>
	/// Stays -1 until SetEnemyData runs; Click_Challenge refuses to send while it is negative.
	/// </summary>
	private int  m_EnemyIndex = -1;
	private ActivityData m_TableData;
	private uint m_PlayerID;
	private ETeamKind m_eKind;

	/// <summary>
	/// Minutes since midnight, filled lazily by SetActivityTime; a value of 0 or less means not yet
	/// computed.
	/// </summary>
	int StartTime;
	int StopTime;
	void SetEnemyIndex(byte iIndex){
		m_EnemyIndex = iIndex;
	}
	/// <summary>
	/// 設定Rank 第幾場
	/// </summary>
	public void SetArenaIndex(byte iIndex){
		m_ArenaIndex = iIndex;
		SetInfoKind (iIndex);
		
		// The table lookup is zero-based, so arena index 1 reads row 0.
		m_TableData = Singleton<CArenaData>.Inst.CatchTableData (m_ArenaIndex-1);
	}
	void SetInfoKind(byte iIndex){
		switch(iIndex){
		case 1:
			m_eKind = ETeamKind.PVPpThree;
			break;
		case 2:
			m_eKind = ETeamKind.PVPSix;
			break;
		case 3:
			m_eKind = ETeamKind.PVPNine; 
			break;
		default:
			D.LogError("沒有顯示資訊競技場類型");
			m_eKind = ETeamKind.Non;
			break;
		}
	}
	void SetActivityTime(){
		// An Id of 0 is treated as a row not yet loaded, so it is fetched again before use.
		if (m_TableData.Id == 0) {
			m_TableData = Singleton<CArenaData>.Inst.CatchTableData (m_ArenaIndex - 1);
		}
		// For example, a start of 9:30 gives 9*60+30 = 570. A start of 00:00 gives 0, so it is
		// recomputed on every call.
		if(StartTime<=0)StartTime = m_TableData.startHour*60+m_TableData.startMinute;
		if(StopTime <= 0)StopTime = m_TableData.endHour*60+m_TableData.endMinute;
	}

	public void SetEnemyData(byte iIndex,SArenaPlayerData iEnemyData){
		SetEnemyIndex(iIndex);
		m_EnemyName.text = iEnemyData.m_PlayerName;
		m_EnemyFire.text = iEnemyData.m_TotalFire.ToString();
		m_EnemyRank.text = iEnemyData.m_Rank.ToString();

		UInt16  m_EnemyLv = iEnemyData.m_RoleLv;
		byte	m_EnemyHeadPhotoIndex = iEnemyData.m_RoleHeadId;
		UInt16  m_EnemyNPCRoleIconID = iEnemyData.m_NPCRoleHeadId;
		m_PlayerID = iEnemyData.m_RoleID;
		// A role ID of 0 is treated as no real player, so the info button is hidden; ClickHeroHead
		// also ignores it.
		m_InfoObj.SetActive ((m_PlayerID!=0));
		
		SetHaedPic(m_PicObj,ref m_SaveHeadPic,m_EnemyHeadPhotoIndex,m_EnemyNPCRoleIconID,m_EnemyLv);
	}
	/// <summary>
	/// 設定頭像
	/// </summary>
	void SetHaedPic(GameObject iObj,ref GameObject iSavePicObj,byte iICONID, UInt16 iNPCICON,UInt16 iLV =0){
		// The frame object is created on the first call and kept through the ref field, so later
		// calls reuse the same frame.
		if(iSavePicObj == null){iSavePicObj = UIs.GetUI<UIFrame>().GetHeroFrameObj();}
		// Handlers are attached only while onClick is still empty, so repeated calls do not stack
		// listeners.
		if(UIEventListener.Get(m_SaveHeadPic).onClick==null){
			UIEventListener.Get(m_SaveHeadPic).onClick = ClickHeroHead;
			UIEventListener.Get(m_InfoObj).onClick = ClickHeroHead;
		}
		// The frame copies the placeholder's parent and position, and the placeholder is hidden at
		// the end.
		iSavePicObj.transform.parent = iObj.transform.parent;
		iSavePicObj.transform.localScale = Vector3.one;
		iSavePicObj.transform.localPosition = iObj.transform.localPosition;
		UIHeroFrame iHeroFrame =iSavePicObj.GetComponent<UIHeroFrame>();
		// A player head ID wins over an NPC icon; the NPC icon's sprite name is its number as
		// text.
		if(iICONID>0){
			iHeroFrame.SetFriendIcon(iLV,iICONID,1);
		}else if(iNPCICON>0){
			iHeroFrame.m_LVLabel.text = iLV.ToString();
			iHeroFrame.m_LVObj.SetActive(iLV>0);
			iHeroFrame.m_IconSprite.spriteName = iNPCICON.ToString ();
		}
		iHeroFrame.m_IconSprite.SetActive (iICONID > 0 || iNPCICON > 0);
		iSavePicObj.SetActive (true);
		iObj.SetActive (false);
	}
	///<summary>
	/// 檢查是否我方人數是否有足的請求
	///</summary>
	///<return>
	/// 足夠的人數
	///</return>
	bool IsMemberEnough(){
		if(m_ArenaIndex <=0 ){D.LogError("競技場索引錯誤");}
		// For example, arena index 3 checks 9 slots of m_RankData[2].m_ArenaTeam; any 0 slot
		// counts as empty.
		int iArenaIndex = MCompetitor.m_ArenaMemberCount * m_ArenaIndex;
		UInt16[] iArenaTeam = Singleton<CArenaData>.Inst.m_RankData[m_ArenaIndex-1].m_ArenaTeam;
		for(byte i = 0;i<iArenaIndex;i++){
			if(iArenaTeam[i] == 0){return false;}
		}
		return true;
	}
	///<summary>
	/// 填入隊伍
	///</summary>
	private void TeamCheckBox (UICheckBox.ECheckResult result, object param, bool extraCheck) {
		// The box closes first; only True goes on to open team setup through UIArena.
		UIs.CloseUI<UICheckBox>();
		switch (result) {
		case UICheckBox.ECheckResult.True:
			UIs.GetUI<UIArena>().Click_PVP_Team();
			D.Log ("確定");
			break;
		case UICheckBox.ECheckResult.False:
			D.Log ("取消");
			break;
		}
	}
	public void Click_Challenge(){
		if (!IsOpenTime()) {
			UIs.AddCenterMessage (Text.Get (80008),false);
			return;
		}
		if(Singleton<Bag>.Inst.IsBagFull()){
			Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
			return;
		}
		if (m_EnemyIndex < 0) {
			D.Log("索引不正確 : " + m_EnemyIndex);
			return;
		}
		if(!IsMemberEnough()){
			UIs.OpenUI<UICheckBox>(Text.Get(80003),Text.Get(80004),Text.Get(640005),Text.Get(640014),string.Empty,new UICheckBox.CheckCallback(TeamCheckBox));
			D.Log("隊伍人數不足");
			return;
		}
		// While in cooldown or with no tries left, the add-times dialog opens instead of sending.
		if (UIs.GetUI<UIArena> ().IsCheckChallengeCD () || UIs.GetUI<UIArena> ().m_CheckLastTimes <=0) {
			D.Log ("挑戰CD中");
			UIs.GetUI<UIArena>().Click_AddTime();
			return;
		}
		Singleton<CArenaData>.Inst.m_LastEnemyInfo = Singleton<CArenaData>.Inst.m_EnemyData [m_ArenaIndex - 1].m_EnemyInfo [m_EnemyIndex];
		D.Log("挑戰");
		Packet pk = new Packet();
		pk.Add(m_ArenaIndex);
		// The server receives the enemy slot 1-based, so slot 0 is sent as 1.
		pk.Add((byte)(m_EnemyIndex+1));
		ClientSocket.Send ((byte)31, (byte)1, pk,true,true);
	}
	void ClickHeroHead(GameObject iObj){
		if(m_PlayerID<=0){D.Log("NPC卡洗0");return;}
		//硬塞進去
		Singleton<Friends>.Inst.SendGetDetailInfo(m_PlayerID,EOpeningUI.DaDoo,m_eKind,true);
	}
	bool IsOpenTime(){
		SetActivityTime ();
		int timeNow = Singleton<Role>.Inst.serverDateTime.Hour*60+Singleton<Role>.Inst.serverDateTime.Minute;
		// A same-day window is half-open [start, stop). Otherwise the window wraps midnight: with
		// start 22:00 (1320) and stop 02:00 (120), 23:00 and 01:00 pass, but 12:00 fails.
		if (StartTime <= StopTime) {
			return timeNow >= StartTime && timeNow < StopTime;
		}
		if (timeNow >= StartTime||timeNow < StopTime) {
			return true;
		}
		return false;
	}
}
