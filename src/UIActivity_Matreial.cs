/*
 * Lists material activities as buttons in a pooled scrolling list and shows the remaining
 * challenge count for the selected page. It also drives team selection and the challenge request.
 * OnOpenUI drops entries whose page is 0 and updates the count label. It builds the SlideGUI once
 * and fills rows only on the first open after a reset. Update polls the SlideGUI every frame and
 * refreshes whichever pooled row its change counter points to. After the server replies,
 * ProtocolBack_20_60 opens the team UI, and TeamCallback sends the team and copies its members
 * into the role's info slots.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIActivity_Matreial : UIController {
	///<summary>
	/// 欄位成員初始化
	///</summary>

	public GameObject m_InstObj;
	public Transform m_Panel;
	private SlideGUI m_NewObj;
	private List<GameObject> m_ObjList;
	private int m_DataIndex;
	private int m_SaveLastNum;
	public List<SActivityMAterial> m_ActivityPageKind = new List<SActivityMAterial>();
	public UILabel m_LastTime;
	/// <summary>
	/// A value of 0 makes m_SetPage ask ActivityRedDot for the page instead.
	/// </summary>
	public ushort m_PageIndex = 1;//實際進入頁數
	public ushort m_SetPage {
		get { 
			if (m_PageIndex == 0) {
				return Singleton<ActivityRedDot>.Inst.GetPageForMatreial();
			} else {
				return m_PageIndex;
			}
		}
		set { m_PageIndex = value; } 
	}
	int m_LoadCount = 3;
	/// <summary>
	/// Number of pooled row objects; Update maps change counts onto them with modulo 12.
	/// </summary>
	int m_ObjInstCount = 12;
	/// <summary>
	/// Overwritten in OpenUIset with the list count cast to byte, so counts above 255 wrap.
	/// </summary>
	byte m_DataCount = 251;
	private uint m_LastTimeStrID = 550002; // 還可以挑戰次數{0}/{1}
	private uint m_NoTimeStrID = 550003; //　　　　今日活動已結束
	public ushort m_StageID;
	private Vector2 m_Position;
	private Vector2 m_Offset;
	/// <summary>
	/// TeamCallback sends nothing while this is 0 or less.
	/// </summary>
	public int m_SaveActivityID  = -1;
	/// <summary>
	/// While true, the next open restores the panel position and fills the rows. It is cleared
	/// after OpenUIset and set again by Click_Back.
	/// </summary>
	public bool m_IsUIReset = true;

	protected override void OnLoadComplete () {
		base.OnLoadComplete ();
	}
	protected override void OnOpenUI (bool callByPrevius ,object[] paramList) {
		if(m_IsUIReset){IntoUISet();}
		// paramList[0] is the activity list and paramList[1] is the 1-based page.
		OpenUIset ((List<SActivityMAterial>)paramList[0],(ushort)paramList[1]);
		base.OnOpenUI (callByPrevius,paramList);
	}
	public void OpenUIset(List<SActivityMAterial> iActivityPageKind,ushort iAvtivityKindNum){
		m_ActivityPageKind = RemoveEmptyData(iActivityPageKind);
		m_SetPage = iAvtivityKindNum;
		byte iLastTimes;
		if(m_ActivityPageKind.Count>0){
			// The page is a 1-based index into the filtered list, so page 2 reads element 1.
			iLastTimes = m_ActivityPageKind[m_SetPage-1].m_LastTimes;
			CheckTimesLabel(m_ActivityPageKind[m_SetPage-1].m_ActivityID,iLastTimes);
		}else{
			iLastTimes = 0;
			// This resolves to the private overload with activity ID 0; if that key is absent, the
			// label shows the ended text.
			CheckTimesLabel(iLastTimes);
		}

		if(m_NewObj == null){
			m_NewObj = new SlideGUI(null,m_InstObj);
			BoxCollider m_ObjBoxCollder = m_InstObj.GetComponent<BoxCollider>();
			// The cell size comes from the template's BoxCollider.
			m_NewObj.SetSlideXY (UIGrid.Arrangement.Vertical, m_ObjBoxCollder.size.x, m_ObjBoxCollder.size.y);
		}
		m_DataCount = (byte)m_ActivityPageKind.Count;
		m_NewObj.InPutObjData (m_Panel, m_LoadCount, m_ObjInstCount, m_DataCount);
		// Baseline for Update, which compares later change counts against it.
		m_SaveLastNum = m_NewObj.m_SendChangeTimes ();
		m_ObjList = m_NewObj.m_SendObjData ();
		// Fills at most min(12, count) rows, and only on the first open after a reset.
		for (int i = 0; i < m_ObjInstCount; i++) {
			if(!m_IsUIReset){break;}
			if(i >= m_DataCount){break;}
			m_DataIndex = i+1;
			ObjUpData (i);
		}
		m_IsUIReset = false;
		SlideGridState (true);
	}
	private List<SActivityMAterial> RemoveEmptyData(List<SActivityMAterial> iActivityPageKind){
		List<SActivityMAterial> m_NewActivityPageKind = new List<SActivityMAterial> ();
		for(byte i = 0;i < iActivityPageKind.Count;i++){
			if(iActivityPageKind[i].m_Page>0){
				m_NewActivityPageKind.Add(iActivityPageKind[i]);
			}
		}
		return m_NewActivityPageKind;
	}
	public void Click_Back(){
		m_IsUIReset = true;
		UIs.CloseUI<UIActivity> ();
		m_SaveActivityID = -1;//回主頁面會跳回異常錯誤
		// Page 0 makes m_SetPage defer to ActivityRedDot until a page is set.
		m_SetPage = 0;
		ReSetUI ();
		D.Log ("返回");
	}
	public void SetBtnColor(GameObject iObj = null){
		for(byte i= 0;i<m_ObjList.Count;i++){
			// The label reads the current m_SetPage, not the page of the clicked object.
			m_ObjList[i].GetComponent<UIButton>().normalSprite = m_ObjList[i]==iObj? "button_001_D":"button_001_N";
			if(m_ObjList[i]==iObj){
				byte iLastTimes = m_ActivityPageKind[m_SetPage-1].m_LastTimes;
				CheckTimesLabel(m_ActivityPageKind[m_SetPage-1].m_ActivityID,iLastTimes);
			}
		}
	}
	///<summary>
	/// 檢查USetUI時期天限制是否達到請求
	///</summary>
	private void CheckTimesLabel(byte iActivityID,byte iLastTimes = 0){
		if(!Singleton<Data>.Inst.m_DactivityData.ContainsKey(iActivityID)){
			D.Log("活動ID錯誤");
			m_LastTime.text = Text.Get(m_NoTimeStrID);
			return;
		}
		ActivityData iData = Singleton<Data>.Inst.m_DactivityData[iActivityID];
		// When the activity is open, the label is formatted with the remaining tries and
		// timesLimit; otherwise it shows the ended text.
		m_LastTime.text = Singleton<ActivityRedDot>.Inst.IsActivityOpen(iData)?
			String.Format(Text.Get(m_LastTimeStrID),
			              iLastTimes,
			              iData.timesLimit):Text.Get(m_NoTimeStrID);
	}
	///<summary>
	/// Call刷新Label
	///</summary>
	public void CheckTimesLabel(){
		byte iLastTimes;
		if(m_ActivityPageKind.Count>0){
			iLastTimes = m_ActivityPageKind[m_SetPage-1].m_LastTimes;
			CheckTimesLabel(m_ActivityPageKind[m_SetPage-1].m_ActivityID,iLastTimes);
		}else{
			iLastTimes = 0;
			CheckTimesLabel(iLastTimes);
		}
	}
	///<summary>
	/// 刷新按鈕狀態
	///</summary>
	private void ObjUpData(int iIndex){
		GameObject iObj = m_ObjList [iIndex];
		iObj.FindChild ("Animation").gameObject.SetActive (true);
		MMatreialBtn iMatreialBtn = iObj.GetComponent<MMatreialBtn> ();
		iMatreialBtn.SetData (m_ActivityPageKind [m_DataIndex - 1]);
		iMatreialBtn.SetRedDot ();
		// A row is highlighted when its page matches the current page.
		iObj.GetComponent<UIButton>().normalSprite = m_SetPage == iMatreialBtn.m_GetPage? "button_001_D":"button_001_N";
	}
	///<summary>
	/// 收到後端回應後的顯示行為
	///</summary>
	public void ProtocolBack_20_60(Packet iPacket,byte iActivityID){
		// IDs 0 and 43 or above are rejected before the table lookup.
		if(iActivityID == 0 || iActivityID >= 43 ){D.Log("活動ID為0");return;}
		// parameter[4] is used as the recommended team kind, cast through byte.
		ushort iPVPKind = Singleton<Data>.Inst.m_DactivityData[iActivityID].parameter[4];
		Singleton<Team>.Inst.RecommendHero((ETeamRecommend)(byte)iPVPKind);
		byte iOpenTimes = iPacket.Get<byte>(0);
		uint[] iTeam = iPacket.Get<uint[]>(new uint[3]);
		UIs.OpenUI<UITeam> (EOtherTeamIndex.MatreialActivity, iTeam,new UITeam.TeamCallback(TeamCallback));
		// This UI is hidden while the team UI is open.
		this.SetActive (false);
	}
	private void TeamCallback(uint[] Team){
		D.Log("活動ID : "+m_SaveActivityID);
		if(m_SaveActivityID <= 0){D.LogWarning("沒有活動ID");return;}
		// parameter[2] of the activity row is stored as the stage ID.
		m_StageID = Singleton<Data>.Inst.m_DactivityData[(byte)m_SaveActivityID].parameter[2];
		
		Packet pk = new Packet();
		pk.Add((byte)m_SaveActivityID);
		// The packet holds the activity ID byte followed by each member ID.
		for (byte i = 0; i < Team.Length; i++) {
			pk.Add(Team[i]);
		}
		ClientSocket.Send((byte)20, (byte)76,pk,true,true);
		
		// Copies npc ID, level, exp and star of the first three members into the role's info
		// slots, creating any slot that is null.
		for (int i = 0; i < 3; i++) {
			if (Singleton<Role>.Inst.m_WarriorInfoAy [i] == null)
				Singleton<Role>.Inst.m_WarriorInfoAy [i] = new InfoTmpData ();
			
			WarriorSaveData data = Singleton<Warrior>.Inst.GetWarriorByID ((ushort)Team [i]);
			
			Singleton<Role>.Inst.m_WarriorInfoAy [i].SetData (data.npcId, data.level, data.exp, data.star);
		}
		
		if (Singleton<Role>.Inst.m_PlayerInfo == null) {
			Singleton<Role>.Inst.m_PlayerInfo = new InfoTmpData ();
		}
		// The player entry keeps only level and exp; the other two fields are 0.
		Singleton<Role>.Inst.m_PlayerInfo.SetData (0, Singleton<Role>.Inst.roleData.level, Singleton<Role>.Inst.roleData.exp, 0);
	}
	///<summary>
	/// 子物件呼叫重新判斷紅點
	///</summary>
	public void PageRedDot(){
		if(m_ObjList == null){return;}
		for(byte i= 0;i<m_ObjList.Count;i++){
			MMatreialBtn iMatreialBtn = m_ObjList[i].GetComponent<MMatreialBtn> ();
			iMatreialBtn.SetRedDot ();
		}
	}
	public void SlideGridState(bool iIsSlideSW = true){
		// Scrolling is enabled only with more than 6 entries.
		if(m_DataCount > 6){
			m_Panel.GetComponent<UIScrollView>().enabled = iIsSlideSW;
		}else{
			m_Panel.GetComponent<UIScrollView>().enabled = false;
		}
	}
	private void IntoUISet(){
		// If a SpringPanel exists, the saved position and clip offset are restored. Otherwise the
		// current ones are recorded as the baseline.
		if(m_Panel.GetComponent<SpringPanel>() != null){
			m_Panel.GetComponent<SpringPanel>().enabled = true;
			m_Panel.transform.localPosition = m_Position;
			m_Panel.GetComponent<UIPanel>().clipOffset = m_Offset;
			m_Panel.GetComponent<SpringPanel>().enabled = false;
		}else if(m_Panel.GetComponent<SpringPanel>() == null){
			m_Position = m_Panel.transform.localPosition;
			m_Offset = m_Panel.GetComponent<UIPanel>().clipOffset;
		}
	}
	private void ReSetUI(){
		if(m_NewObj != null){
			m_NewObj.ResetData ();
			m_NewObj.ResetUI ();
		}
	}
	void Update () {
		if (m_NewObj != null) {
			
			m_NewObj.ReData ();
			// ObjUpData reads entry m_DataIndex-1, so the index is taken from SlideGUI before any
			// refresh.
			m_DataIndex = m_NewObj.m_SendIndex ();
			if (m_NewObj.m_SendChangeTimes () > m_SaveLastNum) {
				// When the count rises, slot (n-1)%12 is refreshed, so 13 refreshes slot 0. When
				// it falls, slot n%12 is refreshed, so 12 also refreshes slot 0.
				ObjUpData ((m_NewObj.m_SendChangeTimes () - 1) % m_ObjInstCount);
				m_SaveLastNum = m_NewObj.m_SendChangeTimes ();
			} else if (m_NewObj.m_SendChangeTimes () < m_SaveLastNum) {
				ObjUpData (m_NewObj.m_SendChangeTimes () % m_ObjInstCount);
				m_SaveLastNum = m_NewObj.m_SendChangeTimes ();
			}
		} 
	}
}
