/*
 * Lists the arena fight records in Singleton<CArenaData>.Inst.m_FireInfoData as a recycling scroll
 * list built with SlideGUI. m_IsUIReset is true at start and after Click_Back, and decides whether
 * an open restores the scroll position and refills the cells; otherwise the previous list is kept.
 * Update refreshes recycled cells while the list scrolls.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIBattle_History : UIController {
	
	public GameObject m_InstObj;		//實際上的物件
	public Transform m_Panel;			//容器atm

	UIGrid m_ObjGrid;				//格位
	SlideGUI m_NewObj;				//產生格
	List<GameObject> m_ObjList;		//抓取物件
	
	int m_DataIndex = 0;			//在哪個資料數
	int m_SaveLastNum = 0;			//操作滑動
	byte m_DataCount = 251;			//最大資料量
	
	public bool m_IsUIReset = true;			//UI是否有重置
	
	Vector2 m_Position;							//做位移滑動回位用
	Vector2 m_Offset;							//做回位滑動用

    int m_LoadCount = 3;					//格位上下加載數
    int m_ObjInstCount = 3 * 3;				//產生的格位數

	protected override void OnLoadComplete()
	{
		base.OnLoadComplete();
	}
	//開啟時==
	protected override void OnOpenUI(bool callByPrevius, object[] paramList)
	{
		// Only a reset list restores its saved scroll position; a plain reopen leaves the panel
		// where it was.
		if (m_IsUIReset)
		{
			IntoUISet();			//設定採用的位置以便歸位
		}
		//產生格式陣列
		if (m_NewObj == null)
		{
			m_NewObj = new SlideGUI(null, m_InstObj);
			BoxCollider mSourceInstBox = m_InstObj.GetComponent<BoxCollider>();

			m_NewObj.SetSlideXY(UIGrid.Arrangement.Vertical,
				                mSourceInstBox.size.x,
				                mSourceInstBox.size.y);

		}
		// A missing record array counts as zero rows.
		if(Singleton<CArenaData>.Inst.m_FireInfoData != null)
		{
			m_DataCount = (byte)Singleton<CArenaData>.Inst.m_FireInfoData.Length;
		}
		else
		{
			m_DataCount = 0;
		}
		m_NewObj.InPutObjData(m_Panel, m_LoadCount, m_ObjInstCount, m_DataCount);
		// Baseline change count, so Update reacts only to scrolling after this open.
		m_SaveLastNum = m_NewObj.m_SendChangeTimes();
		m_ObjList = m_NewObj.m_SendObjData();

		// Cells are filled only when m_IsUIReset is set, and at most the first nine.
		for (int i = 0; (i < m_ObjInstCount) && (i < m_DataCount) && m_IsUIReset; i++)
		{
			m_DataIndex = i+1;
			ObjUpData(i);
		}
		m_IsUIReset = false;
		base.OnOpenUI(callByPrevius, paramList);
	}
	//關閉改成重置
	public void Click_Back()
	{
		ReSetUI();
		UIs.CloseUI<UIBattle_History>();
		D.Log("關閉");
	}
	//物件資料更新
	void ObjUpData(int iIndex)
	{
		GameObject mObj                             = m_ObjList[iIndex];						//拿到物件
		mObj.FindChild ("Animation").gameObject.SetActive(true);
		mObj.FindChild ("Animation/Btn_1/Animation").gameObject.SetActive(true);
		SArenaFireData mFireData                    = Singleton<CArenaData>.Inst.m_FireInfoData[(m_DataIndex - 1)];
		// Records are shown in reverse: with 5 records, data index 1 reads element 4 and data
		// index 5 reads element 0.
		int mRealIndex                              = Singleton<CArenaData>.Inst.m_FireInfoData.Length - m_DataIndex;
		mFireData                                   = Singleton<CArenaData>.Inst.m_FireInfoData[mRealIndex];
		MBattle_History mBattle_History             = mObj.GetComponent<MBattle_History>();						//物件腳本
		
		// The real array index is passed on with the competitor ID and arena kind.
		mBattle_History.SaveIndex(mRealIndex,mFireData.m_CompetitorID, mFireData.m_ArenaKind);
		mBattle_History.PlayerHead(mFireData.m_CompetitorHeadNum, mFireData.m_CompetitorLv, mFireData.m_CompetitorHeadBoxNum, true);
		mBattle_History.ArenaKindPic(mFireData.m_ArenaKind, true);
		byte mResultIndex						    = mFireData.m_FireResult;		//抓對戰結果
		uint mMsgTextID                             = 0;							//留言文字
		// The fight picture flag is set only for results 1 and 3.
		mBattle_History.FirePic(mResultIndex == 1 || mResultIndex == 3, true);
		mBattle_History.ShowTime(true);

		// Each result code from 0 to 3 picks a summary text and a message text; code 3 gives the
		// summary only the competitor name. Any other code leaves the summary unset and the
		// message text ID at 0.
		switch (mResultIndex)
		{
		case 0:
			mBattle_History.SetRecount(80083u, new string[] { mFireData.m_CompetitorName, mFireData.m_VaryRank.ToString() }, true);
			mMsgTextID = 80094u;
			break;
		case 1:
			mBattle_History.SetRecount(80082u, new string[] { mFireData.m_CompetitorName, mFireData.m_VaryRank.ToString() }, true);
			mMsgTextID = 80094u;
			break;
		case 2:
			mBattle_History.SetRecount(80093u, new string[] { mFireData.m_CompetitorName, mFireData.m_VaryRank.ToString() }, true);
			mMsgTextID = 80085u;
			break;
		case 3:
			mBattle_History.SetRecount(80092u, new string[] { mFireData.m_CompetitorName }, true);
			mMsgTextID = 80085u;
			break;
		default :
			break;
		}
		mBattle_History.SetMsg(mMsgTextID, new string[] { mFireData.m_CompetitorName, mFireData.m_LeaveMsg }, true);
	}
	//重置
	void ReSetUI()
	{
		if(m_NewObj != null)
		{
			m_NewObj.ResetData();
			m_NewObj.ResetUI();
		}
		// Makes the next OnOpenUI restore the scroll position and refill the cells.
		m_IsUIReset = true;
	}
	//設定此UI採用的資料位置
	void IntoUISet()
	{
		// The first open records the panel position and clip offset; once a SpringPanel exists,
		// later resets restore them and leave it disabled.
		if (m_Panel.GetComponent<SpringPanel>() != null)
		{
			//先重新置靜再歷位
			m_Panel.GetComponent<SpringPanel>().enabled = true;
			m_Panel.transform.localPosition = m_Position;
			m_Panel.GetComponent<UIPanel>().clipOffset = m_Offset;
			m_Panel.GetComponent<SpringPanel>().enabled = false;
		}
		else if (m_Panel.GetComponent<SpringPanel>() == null)
		{
			//只取位置
			m_Position = m_Panel.transform.localPosition;
			m_Offset = m_Panel.GetComponent<UIPanel>().clipOffset;
		}
	}
	//更新
	void Update()
	{
		// Same recycling rule as the arena pool, with nine cells: a change count rising from 9 to
		// 10 refreshes cell 0.
		if(m_NewObj != null)
		{
			m_NewObj.ReData();
			m_DataIndex = m_NewObj.m_SendIndex();
			if(m_NewObj.m_SendChangeTimes() > m_SaveLastNum)
			{
				ObjUpData((m_NewObj.m_SendChangeTimes()-1) % m_ObjInstCount);
				m_SaveLastNum = m_NewObj.m_SendChangeTimes();
			}
			else if(m_NewObj.m_SendChangeTimes() < m_SaveLastNum)
			{
				ObjUpData((m_NewObj.m_SendChangeTimes()) % m_ObjInstCount);
				m_SaveLastNum = m_NewObj.m_SendChangeTimes();
			}
		}
	}
}
