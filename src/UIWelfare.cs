/*
 * UIWelfare
 */

using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;

/// <summary>
/// Runs a day-based reward panel. A column of fifteen day buttons picks the day, and a second
/// scroll view shows six reward rows for it: daily login, stage clear, power, level, pay or spend,
/// and a two-slot timed discount. OnLoadComplete builds the buttons and clones the item frames
/// once, and UpdateUI refreshes everything on each open or day change. SetScrollViewData reuses
/// shared fields (labels, m_Btn_Receive, m_Box_Recveive, m_MallEventDataData) for each row before
/// SetBtn_Receive and the AchieveTarGet helpers read them, so those calls must stay in that order.
/// Rows are then sorted so claimed ones go last, laid out top to bottom, and the view jumps to the
/// first row found by ScrollViewPos.
/// </summary>
public class UIWelfare : UIController
{
	/// <summary>
	/// Seconds OnCheckPos waits before it checks particle visibility again.
	/// </summary>
	public const float m_ParticledelayTime = 1.5f;
	/// <summary>
	/// Main page y at or above this value shows the upward particle.
	/// </summary>
	public const float m_ScrllviewObj_Y = 80;
	/// <summary>
	/// Number of day buttons, and the length of the reward window in days. Claims stay open for
	/// seven more days after it, up to start + 22 days.
	/// </summary>
	private const int m_AllDAY = 15;
	private const int m_MallKindMax = 6;
	/// <summary>
	/// Number of reward rows, named Btn_1 to Btn_6 in the scroll view. Row index 5 is the discount
	/// row.
	/// </summary>
	private const int m_ItemMax = 6;
	/// <summary>
	/// Item frames cloned per ordinary row. The discount row uses only the first two.
	/// </summary>
	private const int m_MallDataItemMax = 6; // 商城表格物件数
	/// <summary>
	/// Shown as the remaining purchase count when a discount item's tag sprite is hidden.
	/// </summary>
	private const byte m_BuyCount = 1;
	/// <summary>
	/// Shown as the remaining count when the tag sprite is active. It is also passed to
	/// UIMallItem.SetItemInfo.
	/// </summary>
	private const byte m_BuyOut = 0;
	
	// m_OpenServerUI
	public GameObject m_OpenServerUI;
	public GameObject m_BannerObj;
	public UILabel m_Lab_OpenServer;
	
	// m_MainPage
	public GameObject m_MainPage;
	public UIButton m_Btn_MainPage;
	public SpringPanel m_SpringPanel;
	
	public ParticleSystem m_Particle_Up;
	public ParticleSystem m_Particle_Down;
	
	// m_SecondSCrollView
	public UIScrollView m_ScrollView;	
	/// <summary>
	/// Day buttons in day order, filled by Init_MainBtn. Index 0 is Btn_1.
	/// </summary>
	public List<GameObject> m_DayScrollViewList = new List<GameObject>();
	/// <summary>
	/// Reward row roots. Sort_Receive reorders them on every refresh, so after the first sort an
	/// index no longer matches the Btn number.
	/// </summary>
	public List<GameObject> m_WelfareObjList = new List<GameObject>();
	public List<GameObject> m_MainPageTipList = new List<GameObject>();
	
	// ItemFrame
	private bool m_IsTipOpen;
	private bool m_IsScrollView;
	private bool m_IsSpecialInit;
	private bool m_IsSpecialScrollView;
	/// <summary>
	/// Event id of the last claim request, set by Send_Proto.
	/// </summary>
	private ushort m_CurrentWelfareID;
	/// <summary>
	/// Event id read from the last claim or discount button clicked.
	/// </summary>
	private ushort m_WelfareID;
	
	/// <summary>
	/// Holds the template frame from UIFrame at first. Init_SecScrollView then reassigns it to each
	/// new clone.
	/// </summary>
	private UIItemFrame m_ItemFrame;
	private UIMallItem m_MallItemObj;
	/// <summary>
	/// Item frames for the daily row, in slot order. SetItemFrameData indexes this list and the
	/// four below by reward slot.
	/// </summary>
	private List<UIItemFrame> m_DailyList = new List<UIItemFrame>();
	private List<UIItemFrame> m_MissionList = new List<UIItemFrame>();
	private List<UIItemFrame> m_FightUpList = new List<UIItemFrame>();
	private List<UIItemFrame> m_LevelupList = new List<UIItemFrame>();
	private List<UIItemFrame> m_ConsumeList = new List<UIItemFrame>();
	/// <summary>
	/// Holds the two Object1/Object2 containers of the discount row rather than frames. SetDiscount
	/// reads their UIMallItem.
	/// </summary>
	private List<GameObject> m_DiscountList = new List<GameObject>();
	
	/// <summary>
	/// Button of the row currently being filled. For discount rows it keeps the value from the
	/// previous row.
	/// </summary>
	private UIButton m_Btn_Receive;
	private BoxCollider m_Box_Recveive;
	
	private UILabel m_Lab_Explan;
	private UILabel m_Lab_Title;
	private UILabel m_Lab_Detal;

	public UITexture m_Drawcard_Welfare;
	
	public EWelfareType m_Currenttype;
	/// <summary>
	/// Event record of the row currently being filled. It is overwritten for each row, and
	/// SetBtn_Receive reads it.
	/// </summary>
	private MallEventData m_MallEventDataData = new MallEventData();
	/// <summary>
	/// Number of fully claimed rows in the last refresh. FinishMessage checks it.
	/// </summary>
	private byte m_GetCount;
	/// <summary>
	/// Set after the first SetDiscount pass, so UIMallItem.Init runs only once.
	/// </summary>
	private bool IsItemFrameInit;
	
	private float m_ScrollObj_Y;
	private Vector3 m_ScrollVector3;

	/// <summary>
	/// Recomputed every frame in Update: time left until start + 15 days.
	/// </summary>
	private TimeSpan m_Time;
	/// <summary>
	/// Time left until start + 22 days, when claims close.
	/// </summary>
	private TimeSpan m_EndTime;
	
	/// <summary>
	/// Builds the day buttons, the banner text and the cloned reward frames once, before any
	/// UpdateUI call.
	/// </summary>
	protected override void OnLoadComplete ()
	{
		Singleton<Welfare>.Inst.IsHowManyDays();
		m_Lab_OpenServer.text = Text.Get(611021);
		InitBanner();
		Init_MainBtn();
		Init_SecScrollView();
		
		// Day numbering starts at 1, so a value below 1 from IsHowManyDays is raised to 1.
		if(Singleton<Welfare>.Inst.m_CurrentDays < 1)
		{
			Singleton<Welfare>.Inst.m_CurrentDays = 1;
		}
	}

	/// <summary>
	/// Loads the background texture, then refreshes the whole panel.
	/// </summary>
	protected override void OnOpenUI (bool callByPrevius, object[] paramList)
	{
		base.OnOpenUI (callByPrevius, paramList);
		TextureManager.Load("BG_8008", m_Drawcard_Welfare);
		UpdateUI();
	}
	
	// 界面的更新弟子窗口用
	public void UpdateUI()
	{
		// Runs only on the first refresh. It forces day 1, loads its data, highlights Btn_1 and
		// shows a message: the current day inside the fifteen-day window, or the ended text after
		// it. This needs m_DayScrollViewList to be filled already.
		if(!Singleton<Welfare>.Inst.m_IsWelfareInit)
		{
			Singleton<Welfare>.Inst.m_CurrentDays = 1;
			Singleton<Welfare>.Inst.GetWelfareData(1);
			Singleton<Welfare>.Inst.m_IsWelfareInit = true;
			Singleton<Welfare>.Inst.Hero_Fighting();
			
			UpdateColor(m_DayScrollViewList[0].gameObject); // 進入時強制轉成第一個
			if(Singleton<Role>.Inst.serverDateTime < Singleton<Welfare>.Inst.m_ServerStartTime.AddDays(m_AllDAY))
			{
				UIs.AddCenterMessage(string.Format(Text.Get(622382),Singleton<Welfare>.Inst.m_NowDays));
			}
			else
			{
				UIs.AddCenterMessage(Text.Get(700121));
			}
		}
		
		// Every refresh reapplies the day buttons, the reward rows, the banner pay and spend
		// values and the particle state.
		SetMainPage();
		UpdateSetSecScroll();
		Update_Money();
		GetParticlePos();
		
		D.Log("m_CurrentDays = " + Singleton<Welfare>.Inst.m_CurrentDays);
	}
	
	// 初始化Banner
	private void InitBanner()
	{
		m_BannerObj.FindChild("end/Label1").GetComponent<UILabel>().text = Text.Get(611112);
		m_BannerObj.FindChild("end/Label2").GetComponent<UILabel>().text = Text.Get(611113);
		m_BannerObj.FindChild("end/Label3").GetComponent<UILabel>().text = Text.Get(611114);
		m_BannerObj.FindChild("end/Label4").GetComponent<UILabel>().text = Text.Get(611115);
		m_BannerObj.FindChild("Text/Label1").GetComponent<UILabel>().text = Text.Get(611116);
	}
	
	// 主頁面初始化
	private void Init_MainBtn()
	{
		// Children must be named Btn_1 to Btn_15 under m_MainPage. List position i then holds day
		// i + 1.
		for(int i = 0; i < m_AllDAY; i++)
		{
			m_DayScrollViewList.Add(m_MainPage.FindChild("Btn_"+ (i+1)).gameObject);
		}
		
		SetMainPage();
	}
	
	// 設定主頁面按鈕
	private void SetMainPage()
	{
		// 設定主頁的按鈕資料
		for(int i = 0; i < m_DayScrollViewList.Count; i++)
		{
			// Each button receives its zero-based position as a byte.
			m_DayScrollViewList[i].GetComponent<MWelfare_Data>().SetData((byte)i);
		}
	}
	
	// 將主頁拉回原位
	private void ReSetMainPagePOS()
	{
		m_SpringPanel.enabled = true;
		m_SpringPanel.target = new Vector3(0,0,0);
	}
	
	/// <summary>./
	/// 初始化 - 從商品表裡呼叫物品
	/// </summary>
	private void Init_SecScrollView()
	{
		UIFrame _frame = UIs.GetUI<UIFrame>();
		GameObject _itemFrameObj = _frame.GetItemFrameObj();
		
		_itemFrameObj.transform.parent = m_ScrollView.transform;
		_itemFrameObj.transform.localScale = new Vector3(1,1,1);
		_itemFrameObj.transform.localPosition = new Vector3(0,0,0);
		_itemFrameObj.SetActive(false);
		
		m_ItemFrame = _itemFrameObj.GetComponent<UIItemFrame>();
		m_ItemFrame.SetActive(false);
		
		for(int i = 0; i < m_ItemMax; i++)
		{
			for(int j = 0; j < m_MallDataItemMax; j++)
			{
				// Row 5 is the discount row. For j from 2 to 5 nothing is created.
				if(i == 5)
				{ 
					// 限時折扣
					if(j < 2)
					{
						GameObject _itemobj = Instantiate(m_ItemFrame.gameObject) as GameObject;
						GameObject _gameObj = m_ScrollView.FindChild("Btn_" + (i+1) + "/Animation/Object" + (j+1)).gameObject;
						
						_itemobj.transform.parent = _gameObj.FindChild("Animation").transform;
						_itemobj.transform.localScale = new Vector3(1,1,1);
						_itemobj.transform.localPosition = new Vector3(-78,-8,0);
						_itemobj.name = "ItemFraem" + (j+1);
						_itemobj.SetActive(true);
						
						// Records the container, not the frame, because SetDiscount reads
						// UIMallItem from the container.
						AddList(i, null, _gameObj);
					}		
				}
				else // 其餘活動
				{
					GameObject _itemobj = Instantiate(m_ItemFrame.gameObject) as GameObject;
					
					// 背景加上克隆的物件
					_itemobj.transform.parent = m_ScrollView.FindChild("Btn_" + (i+1) + "/Animation/Object").transform;
					_itemobj.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
					_itemobj.transform.localPosition = new Vector3(5+66*j,-24,0);
					_itemobj.name = "ItemFraem" + j;
					_itemobj.SetActive(true);
						
					// From here on Instantiate copies this latest clone instead of the original
					// template.
					m_ItemFrame = _itemobj.GetComponent<UIItemFrame>();
					AddList(i, m_ItemFrame, null);	
				}
				
			}
		}
		
		for(int k = 0; k < m_ItemMax; k++)
		{
			m_WelfareObjList.Add(m_ScrollView.FindChild("Btn_" + (k+1)).gameObject);
			// Each row component receives its zero-based row index.
			m_WelfareObjList[k].GetComponent<UIWelfare_Data>().Init(k);
		}
	}
	
	/// <summary>
	/// Sends a new frame to the list for its row index, in slot order. Index 5 stores the container
	/// object instead. Any other index is ignored.
	/// </summary>
	private void AddList(int iID, UIItemFrame iItemframe, GameObject iObj)
		
	{
		switch (iID)
		{
		case 0: m_DailyList.Add(iItemframe);
				break;
		case 1: m_MissionList.Add(iItemframe);
				break;
		case 2: m_FightUpList.Add(iItemframe);
				break;
		case 3: m_LevelupList.Add(iItemframe);
				break;
		case 4: m_ConsumeList.Add(iItemframe);
				break;
		case 5: m_DiscountList.Add(iObj);
				break;
		default:break;		
		}
	}
	
	// 設定SCrollView的位置及資料內容
	private void UpdateSetSecScroll()
	{
		// Both counters are rebuilt from scratch, because SetScrollViewData, SetBtn_Receive and
		// SetDiscount increment them row by row.
		m_GetCount = 0;
		Singleton<Welfare>.Inst.m_FinishCount = 0;
		for(int i= 0; i < m_WelfareObjList.Count; i++)
		{
			SetScrollViewData(m_WelfareObjList[i]);
		}
		
		// Sorting must follow the data pass, since it reads the m_IsGetFlag values that the pass
		// just set. Layout and scroll position then use the sorted order.
		m_WelfareObjList.Sort(Sort_Receive);
		
		ReSetSecollViewSort();
		SetSecPagePos();
	}
	
	/// <summary>
	/// Picks the row's category from m_ScrollViewKind and takes the first record of that target
	/// kind from m_WelfareList for the current day. It fills the title and explanation labels and
	/// the reward slots, then sets the claim button state. Rows of kind 5 have no Btn lookup, so
	/// the shared button fields keep their previous values.
	/// </summary>
	private void SetScrollViewData(GameObject iObj)
	{
		UIWelfare_Data _welfareData = iObj.GetComponent<UIWelfare_Data>();
		
		m_Lab_Title = iObj.FindChild("Animation/Label_1").GetComponent<UILabel>();
		m_Lab_Explan = iObj.FindChild("Animation/Label_2").GetComponent<UILabel>();	
		
		if(_welfareData.m_ScrollViewKind != 5)
		{
			m_Box_Recveive = iObj.FindChild("Animation/Btn").GetComponent<BoxCollider>();
			m_Btn_Receive = iObj.FindChild("Animation/Btn").GetComponent<UIButton>();
		}
		
		// 每日登入
		if(_welfareData.m_ScrollViewKind == (int)WelfareKind.Daily)
		{
			m_MallEventDataData = Singleton<Welfare>.Inst.m_WelfareList.Find(iData => iData.TargetKind == (int)WelfareKind.Daily);
			
			m_Lab_Title.text = Text.Get(611022);
			// The explanation text id is offset by the event day. For example, Days 3 gives id
			// 611121.
			m_Lab_Explan.text = Text.Get(611118u + m_MallEventDataData.Days);
			
			SetItemFrameData(m_MallEventDataData, m_DailyList);
			SetBtn_Receive(m_MallEventDataData, iObj, (uint)WelfareKind.Daily);	
		}
		else if(_welfareData.m_ScrollViewKind == (int)WelfareKind.MapID) // 通過關卡
		{
			m_MallEventDataData = Singleton<Welfare>.Inst.m_WelfareList.Find(iData => iData.TargetKind == (int)WelfareKind.MapID);
			
			m_Lab_Title.text = Text.Get(611023);
			
			StageData data;
			// TargetNum holds the stage id. The explanation joins a prefix, the area, a difficulty
			// text with id 611142 + HardLevel (HardLevel 2 gives 611144), a newline and the stage
			// name.
			if(Singleton<Data>.Inst.stageData.TryGetValue((ushort)m_MallEventDataData.TargetNum, out data))
			{
				string dataName = Text.Get(data.m_Name);
				string areaName = string.Format(Text.Get(611142),data.m_Area);
				string hardName = string.Format(Text.Get(611142u + data.m_HardLevel));
				m_Lab_Explan.text = Text.Get(611047) + areaName + hardName + "\n" + dataName;
			}

			SetItemFrameData(m_MallEventDataData, m_MissionList);
			// The stage sign becomes the flag index that SetBtn_Receive tests in m_RDBFlagS to
			// judge the stage cleared.
			SetBtn_Receive(m_MallEventDataData, iObj, data.m_StageSign);
		}
		else if(_welfareData.m_ScrollViewKind == (int)WelfareKind.HeroFighting) // 戰力提升
		{
			m_MallEventDataData = Singleton<Welfare>.Inst.m_WelfareList.Find(iData => iData.TargetKind == (int)WelfareKind.HeroFighting);
			
			m_Lab_Title.text = Text.Get(611024);
			m_Lab_Explan.text = String.Format(Text.Get(611046),m_MallEventDataData.TargetNum);
			
			SetItemFrameData(m_MallEventDataData, m_FightUpList);
			SetBtn_Receive(m_MallEventDataData, iObj, (uint)Singleton<Welfare>.Inst.m_HeroFighting);	
		}
		else if(_welfareData.m_ScrollViewKind == (int)WelfareKind.RoleLevel) // 成長等級
		{
			m_MallEventDataData = Singleton<Welfare>.Inst.m_WelfareList.Find(iData => iData.TargetKind == (int)WelfareKind.RoleLevel);
			
			m_Lab_Explan.text = String.Format(Text.Get(611045),m_MallEventDataData.TargetNum);
			m_Lab_Title.text = Text.Get(611025);
			
			SetItemFrameData(m_MallEventDataData, m_LevelupList);
			SetBtn_Receive(m_MallEventDataData, iObj, m_MallEventDataData.TargetNum);	
		}
		else if(_welfareData.m_ScrollViewKind == (int)WelfareKind.Pay || _welfareData.m_ScrollViewKind == (int)WelfareKind.Spend)  //消費類型
		{	
			// A Pay record takes precedence. The Spend record is used only when the day has no Pay
			// record.
			bool ret = Singleton<Welfare>.Inst.m_WelfareList.Exists(iData => iData.TargetKind == (int)WelfareKind.Pay);
			m_Lab_Title.text = Text.Get(611026);
			if(ret)
			{
				m_MallEventDataData = Singleton<Welfare>.Inst.m_WelfareList.Find(iData => iData.TargetKind == (int)WelfareKind.Pay);
				m_Lab_Explan.text = string.Format(Text.Get(611043),m_MallEventDataData.TargetNum);
			}
			else
			{
				m_MallEventDataData = Singleton<Welfare>.Inst.m_WelfareList.Find(iData => iData.TargetKind == (int)WelfareKind.Spend);
				m_Lab_Explan.text = string.Format(Text.Get(611044),m_MallEventDataData.TargetNum);
			}
			
			SetItemFrameData(m_MallEventDataData, m_ConsumeList);
			// Passes the accumulated action value stored under the record's TagKind, which
			// SetBtn_Receive compares with TargetNum.
			SetBtn_Receive(m_MallEventDataData, iObj, Function.GetFlag(Singleton<Role>.Inst.m_DicActionFlag, m_MallEventDataData.TagKind));
		}
		else if(_welfareData.m_ScrollViewKind == (int)WelfareKind.TakeOver) // 限時折扣
		{
			// Stores every discount record for the day in the singleton. ScrollViewPos reads the
			// same list later.
			Singleton<Welfare>.Inst.m_DiscountList = Singleton<Welfare>.Inst.m_WelfareList.FindAll(iData => iData.TargetKind == (int)WelfareKind.TakeOver);
			// 項目名稱
			m_Lab_Title.text = Text.Get(611027);

			SetDiscount(Singleton<Welfare>.Inst.m_DiscountList,m_DiscountList, iObj);
			
			// Renames each container to its event id. This indexes the singleton list by container
			// index, so it needs at least as many records as containers.
			for(int i = 0 ; i < m_DiscountList.Count; i++)
			{
				GameObject _obj = m_DiscountList[i];
				MallEventData _data = Singleton<Welfare>.Inst.m_DiscountList[i];

				_obj.name = _data.Id.ToString();
			}
			
			if(Singleton<Welfare>.Inst.m_DiscountList.Count > 0)
			{
				m_Lab_Explan.text = Text.Get(Singleton<Welfare>.Inst.m_DiscountList[0].TitleID_Str1);
			}
		}
		
		// Only non-discount rows carry a single event id, which WelfareReceive_OnClick reads back.
		// The button tint is reset to white.
		if(iObj.GetComponent<UIWelfare_Data>().m_ScrollViewKind != (int)WelfareKind.TakeOver)
		{
			_welfareData.m_welfareID = m_MallEventDataData.Id;
	
			m_Btn_Receive.defaultColor = new Color(1,1,1,1);
			m_Btn_Receive.disabledColor = new Color(1,1,1,1);
		}
	}
	
	// 一般項目 設定
	private void SetItemFrameData(MallEventData iData, List<UIItemFrame> iList)
	{
		// Slot i drives frame i: an Item_ID above zero shows the item and its count, otherwise the
		// frame is hidden. At most six reward slots fit the six frames.
		for(int i = 0; i < iData.welfaredata.Length; i++)
		{
			if(iData.welfaredata[i].Item_ID > 0)
			{
				iList[i].SetActive(true);
				iList[i].SetWelfare(iData.welfaredata[i].Item_ID,iData.welfaredata[i].Item_Count);
			}
			else
			{
				iList[i].SetActive(false);
			}
		}	
	}
	
	// 限時折扣
	private void SetDiscount(List<MallEventData> iData,List<GameObject> iItemList, GameObject iObj)
	{
		// Each container is matched to the discount record at the same index. Its goods come from
		// mallData under TargetNum, and a missing entry leaves the container unchanged. The goods
		// id and the event id are stored on the UIMallItem for Discount_OnClick.
		for(int i = 0; i < iItemList.Count; i++)
		{
			MallData data;
			if(Singleton<Data>.Inst.mallData.TryGetValue((ushort)iData[i].TargetNum, out data))
			{
				m_MallItemObj = iItemList[i].GetComponent<UIMallItem>();
				if(!IsItemFrameInit)
				{
					m_MallItemObj.Init();
				}
				
				m_MallItemObj.SetItemInfo(data,m_BuyOut);
				
				m_MallItemObj.m_WelfareID = iData[i].TargetNum;
				m_MallItemObj.m_MallEventID = iData[i].Id; 
				
				// After SetItemInfo, a hidden tag sprite shows a remaining count of 1. A visible
				// one shows 0.
				if(!m_MallItemObj.m_TagSprite.gameObject.activeSelf)
				{
					m_MallItemObj.m_ItemRemainNumLabel.gameObject.SetActive(true);
					m_MallItemObj.m_ItemRemainNumLabel.text = string.Format(Text.Get(610016),m_BuyCount);
				}
				else
				{
					m_MallItemObj.m_ItemRemainNumLabel.gameObject.SetActive(true);
					m_MallItemObj.m_ItemRemainNumLabel.text = string.Format(Text.Get(610016),m_BuyOut);
				}
			}
		}
		
		// Both discount event ids are stored on the row only when there are at least two records.
		if(iData.Count > 1)
		{
			iObj.GetComponent<UIWelfare_Data>().m_MallwelfareID1 = iData[0].Id;
			iObj.GetComponent<UIWelfare_Data>().m_MallwelfareID2 = iData[1].Id;
		}
		
		IsItemFrameInit = true;
		
		byte _isGetAll = 0;
		
		for(int i = 0; i < iData.Count; i++)
		{
			if(Singleton<Welfare>.Inst.IsGetFlag(iData[i].TagID))
				_isGetAll++;
		}
		
		// The row counts as claimed only when exactly two records have their flag set. With one of
		// two claimed, it stays unclaimed. m_FinishCount is not increased here.
		if(_isGetAll == 2)
		{
			iObj.GetComponent<UIWelfare_Data>().m_IsGetFlag = 1;
			iObj.GetComponent<UIWelfare_Data>().m_Sprite.SetActive(true);
			m_GetCount++;
		}
		else
		{
			iObj.GetComponent<UIWelfare_Data>().m_IsGetFlag = 0;
			iObj.GetComponent<UIWelfare_Data>().m_Sprite.SetActive(false);
		}
	}
	
	/// <summary>
	/// Puts the row in the claimed state if the record's TagID flag is set, and counts it in both
	/// counters. Otherwise it tests the goal by kind and shows a claimable or locked button. It
	/// reads m_MallEventDataData as well as iData; both are the same record in every call from
	/// SetScrollViewData.
	/// </summary>
	private void SetBtn_Receive(MallEventData iData, GameObject iObj, uint iUint)
	{
		bool _isOK = false;
		
		UIWelfare_Data _welfareData = iObj.GetComponent<UIWelfare_Data>();

		if(Singleton<Welfare>.Inst.IsGetFlag(m_MallEventDataData.TagID))
		{
			_welfareData.m_Sprite.SetActive(true);
			AchieveTarGet_Over(m_Btn_Receive, m_Box_Recveive);
			_welfareData.m_IsGetFlag = 1;
			
			m_GetCount++;
			Singleton<Welfare>.Inst.m_FinishCount++; // 已領取獎項數
		}
		else
		{	
			// Goal tests: the daily row needs m_NowDays >= Days, and the stage row needs the flag
			// at iUint. The power row needs TargetNum <= m_HeroFighting, the level row level >=
			// TargetNum, and pay and spend need iUint >= TargetNum. For example, TargetNum 30 with
			// level 28 stays locked. An unknown kind also stays locked.
			switch (iData.TargetKind)
			{
			case (int)WelfareKind.Daily:
			{
				if(Singleton<Welfare>.Inst.m_NowDays >= m_MallEventDataData.Days)
				{
					_isOK = true; 		
				}
				break;
			}
			case (int)WelfareKind.MapID:
			{	
				if(Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, (ushort)iUint))
				{
					_isOK = true; 		
				}
				break;
			}
			case (int)WelfareKind.HeroFighting:
			{
				if(iData.TargetNum <= Singleton<Welfare>.Inst.m_HeroFighting)
				{
					_isOK = true; 		
				}
				break;
			}
			case (int)WelfareKind.RoleLevel:
			{
				if(Singleton<Role>.Inst.roleData.level >= m_MallEventDataData.TargetNum)
				{
					_isOK = true; 		
				}
				break;
			}
			case (int)WelfareKind.Pay:
			{
				if(iUint >= m_MallEventDataData.TargetNum)
				{
					_isOK = true; 		
				}
				break;
			}
			case (int)WelfareKind.Spend:
			{
				if(iUint >= m_MallEventDataData.TargetNum)
				{
					_isOK = true; 		
				}
				break;
			}
			default:break; 
			}
		
			if(_isOK)
			{
				AchieveTarGet_Success(m_Btn_Receive, m_Box_Recveive);
			}
			else
			{
				AchieveTarGet_Defeated(m_Btn_Receive, m_Box_Recveive);
			}
			
			_welfareData.m_Sprite.SetActive(false);
			_welfareData.m_IsGetFlag = 0;
		}
	}
	
	// 領取狀態排序
	public int Sort_Receive(GameObject iObjX, GameObject iObjY)
	{
		if(iObjX.GetComponent<UIWelfare_Data>().m_IsGetFlag > iObjY.GetComponent<UIWelfare_Data>().m_IsGetFlag)
		{
			return 1;
		}
		else if(iObjX.GetComponent<UIWelfare_Data>().m_IsGetFlag == iObjY.GetComponent<UIWelfare_Data>().m_IsGetFlag)
		{
			if(iObjX.GetComponent<UIWelfare_Data>().m_ScrollViewSort > iObjY.GetComponent<UIWelfare_Data>().m_ScrollViewSort)
			{
				return 1;
			}
			else if(iObjX.GetComponent<UIWelfare_Data>().m_ScrollViewSort < iObjY.GetComponent<UIWelfare_Data>().m_ScrollViewSort)
			{
				return -1;
			}
			else
			{
				return 0;
			}
		}
		else
		{
			return -1;		
		}
	}
	
	/// <summary>
	/// Orders only by m_ScrollViewSort ascending.
	/// </summary>
	public int Sort_Kind(GameObject iObjX, GameObject iObjY)
	{
		if(iObjX.GetComponent<UIWelfare_Data>().m_ScrollViewSort > iObjY.GetComponent<UIWelfare_Data>().m_ScrollViewSort)
		{
			return 1;
		}
		else if(iObjX.GetComponent<UIWelfare_Data>().m_ScrollViewSort == iObjY.GetComponent<UIWelfare_Data>().m_ScrollViewSort)
		{
			return 0;
		}
		else
		{
			return -1;		
		}	
	}

	/// <summary>
	/// Stacks rows in list order. The first sits at (-5, -24), and each next row sits below the
	/// previous one by that row's Back sprite height plus 8. For example, y -24 with height 120
	/// places the next row at -152.
	/// </summary>
	private void ReSetSecollViewSort()
	{
		for(int i = 0; i < m_WelfareObjList.Count; i++)
		{
			if(i == 0)
			{
				m_WelfareObjList[i].transform.localPosition = new Vector3(-5,-24,0);
			}
			else
			{
				m_ScrollVector3 = m_WelfareObjList[i-1].transform.localPosition;
				m_ScrollObj_Y = m_WelfareObjList[i-1].FindChild("Animation/Back").GetComponent<UISprite>().height + 8;
				m_WelfareObjList[i].transform.localPosition = new Vector3(-5, m_ScrollVector3.y - m_ScrollObj_Y, 0);
			}
		}
	}
	
	// 可達成
	public void AchieveTarGet_Success(UIButton iBtn, BoxCollider iBoxCollider)
	{
		m_Box_Recveive.enabled = true;
		iBtn.normalSprite = "button_002_N"; 
		iBtn.hoverSprite = "button_002_N";
		iBtn.pressedSprite = "button_002_D";
		iBtn.disabledSprite = "button_002_N";
		m_Btn_Receive.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(113);
		m_Btn_Receive.FindChild("Animation/Label").GetComponent<UILabel>().color = Singleton<Welfare>.Inst.m_ReceiveColor;
	}
	
	// 不可達成
	public void AchieveTarGet_Defeated(UIButton iBtn, BoxCollider iBoxCollider)
	{
		m_Box_Recveive.enabled = false;
		iBtn.normalSprite = "button_002_D"; 
		iBtn.hoverSprite = "button_002_D";
		iBtn.disabledSprite = "button_002_D";
		m_Btn_Receive.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(113);
		m_Btn_Receive.FindChild("Animation/Label").GetComponent<UILabel>().color = Singleton<Welfare>.Inst.m_NotReceiveColor;
	}
	
	// 已領取
	public void AchieveTarGet_Over(UIButton iBtn, BoxCollider iBoxCollider)
	{
		m_Box_Recveive.enabled = false;
		iBtn.normalSprite = "button_002_D"; 
		iBtn.hoverSprite = "button_002_D";
		iBtn.disabledSprite = "button_002_D";
		m_Btn_Receive.FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(114);
		m_Btn_Receive.FindChild("Animation/Label").GetComponent<UILabel>().color = Singleton<Welfare>.Inst.m_NotReceiveColor; 
	}

	// 銜接動畫用
	public void SetParticle()
	{
		// Rechecks the particles after the delay, so the check sees the main page where it stops.
		StartCoroutine(OnCheckPos());
	}
	public IEnumerator OnCheckPos()
    {
        yield return new WaitForSeconds(m_ParticledelayTime);
        GetParticlePos();
    }
	// 粒子效果
	private void GetParticlePos()
	{
		if(m_MainPage.transform.localPosition.y < m_ScrllviewObj_Y)
		{
			m_Particle_Up.gameObject.SetActive(false);
		}
		else
		{
			m_Particle_Up.gameObject.SetActive(true);
		}
		
		if(m_MainPage.transform.localPosition.y < 640)
		{
			m_Particle_Down.gameObject.SetActive(true);
		}
		else
		{
			m_Particle_Down.gameObject.SetActive(false);
		}
	}
	
	// 領取按紐
	public void WelfareReceive_OnClick(GameObject iObj)
	{
		DateTime _dateTime = new DateTime(Singleton<Role>.Inst.serverStartTime.Year, Singleton<Role>.Inst.serverStartTime.Month, 
		                                  Singleton<Role>.Inst.serverStartTime.Day, Consts.DAILY_REFRESH_HOUR, 0, 0);

		// 活動結束
		if(Singleton<Role>.Inst.serverDateTime > Singleton<Role>.Inst.serverStartTime.AddDays(m_AllDAY+7))
		{
			UIs.AddCenterMessage(Text.Get(700121));
			return;
		}
		
		// 取得按鈕ID
		m_WelfareID = iObj.GetComponent<UIWelfare_Data>().m_welfareID;
		MallEventData _data;
		Singleton<Data>.Inst.malleventData.TryGetValue(m_WelfareID,out _data);
		
		// Allows a claim from start + (Days - 1) days. For example, Days 3 opens two days after
		// start.
		if(Singleton<Role>.Inst.serverDateTime >= Singleton<Welfare>.Inst.m_ServerStartTime.AddDays(_data.Days - 1))		
		{
			Send_Proto(m_WelfareID);
		}
		else
		{
			UIs.AddCenterMessage(Text.Get(611058));
		}
	}

	// 送出領取訊息
	private void Send_Proto(ushort iID)
	{
		// The id is looked up in m_WelfareAllList, not the per-day list. A set TagID flag means it
		// is already claimed, and no packet is sent.
		MallEventData _mData = Singleton<Welfare>.Inst.m_WelfareAllList.Find(Item => Item.Id == iID);

		if(Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, _mData.TagID))
		{
			UIs.AddCenterMessage(Text.Get(611060));
			return;
		}
		
		// Keeps the id and kind so Receive_SystemMessage can find the rewards once the server
		// answers.
		m_CurrentWelfareID = iID;
		m_Currenttype = (EWelfareType)_mData.TargetKind;
		
		D.Log("WelfareID = " + m_CurrentWelfareID + "  m_Currenttype = " + m_Currenttype);

		Packet pkt = Packet.GetTemp();
		pkt.Add(iID);
		ClientSocket.Send((byte)SystemMessage.Welfare, (byte)ToGW.WelfareReq, pkt);
	}
	
	// 全部完成時有提示
	public void FinishMessage()
	{
		// The message shows only when exactly five rows were counted as claimed in the last
		// refresh.
		if(m_GetCount == 5)
		{
			UIs.AddCenterMessage(string.Format(Text.Get(622384),Singleton<Welfare>.Inst.m_NowDays));
		}
	}
	
	// 主頁按鈕事件
	public void MainPage_OnClick(GameObject iObj)
	{
		// Clicking the day already shown only scrolls back to the first row found by
		// ScrollViewPos. It does not reload the data.
		if(Singleton<Welfare>.Inst.m_CurrentDays == iObj.GetComponent<MWelfare_Data>().m_Days)
		{
			SetSecPagePos();
			return;
		}
		
		// 取得按下時的日期
		Singleton<Welfare>.Inst.m_CurrentDays = iObj.GetComponent<MWelfare_Data>().m_Days;
		// Loads the new day's records and recomputes power before the rows read them.
		Singleton<Welfare>.Inst.GetWelfareData(Singleton<Welfare>.Inst.m_CurrentDays);
		Singleton<Welfare>.Inst.Hero_Fighting();
		
		UpdateColor(iObj);
		UpdateSetSecScroll();
	}
	
	// 設定副頁位置
	private void SetSecPagePos()
	{	
		// The row index found by ScrollViewPos is scaled by 130 units. Index 5 is mapped back to
		// 0. For example, index 2 moves the panel to y 260 with clipOffset -260, so the clip
		// window stays aligned with the moved transform.
		int _y = ScrollViewPos() ;
		
		if(_y == 5) // 如果全部領完，則假如回到第一個
			_y = 0;
		
		m_ScrollView.gameObject.transform.localPosition = new Vector3(0, _y * 130, 0);
		m_ScrollView.gameObject.GetComponent<UIPanel>().clipOffset = new Vector2(0, _y * -130);
	}
	
	// 捲動條的位置
	private int ScrollViewPos()
	{
		// Returns the first row in sorted order for which ReturnList accepts its record, or a
		// discount row with exactly two claimed flags. Returns 0 when none match.
		for(int i = 0; i < m_WelfareObjList.Count; i ++)
		{
			if(m_WelfareObjList[i].GetComponent<UIWelfare_Data>().m_ScrollViewKind != (int)WelfareKind.TakeOver)
			{
				MallEventData _data = Singleton<Welfare>.Inst.m_WelfareList.Find(iData => iData.Id == m_WelfareObjList[i].GetComponent<UIWelfare_Data>().m_welfareID);
				
				if(Singleton<Welfare>.Inst.ReturnList(_data))
				{
					return i; 
				}
			}
			else
			{
				byte _iGetAll = 0 ; // 判斷是否領完的變數
				
				for(int j = 0; j < Singleton<Welfare>.Inst.m_DiscountList.Count; j++)
				{
					if(Singleton<Welfare>.Inst.IsGetFlag(Singleton<Welfare>.Inst.m_DiscountList[j].TagID))
						_iGetAll++;
				}
				
				if(_iGetAll == 2)
				{
					return i;
				}
			}
		}
		return 0;
	}
	
	// 設定主頁按鈕選取後更新顏色
	public void UpdateColor(GameObject iObj)
	{
		// 把按下的變色 
		for(int i = 0; i < m_DayScrollViewList.Count; i++)
		{
			// Buttons are matched by name. The selected one gets the _D sprite. The others get _N
			// when IsInTime accepts their day, and _H otherwise.
			if(m_DayScrollViewList[i].name == iObj.name)
			{
				UIButton _button = m_DayScrollViewList[i].GetComponent<UIButton>();
				_button.normalSprite = "button_001_D"; 
				_button.hoverSprite = "button_001_D";
			}
			else
			{
				GameObject _gameObj = m_DayScrollViewList[i].gameObject;
				UIButton _button = _gameObj.GetComponent<UIButton>();
				
				if(Singleton<Welfare>.Inst.IsInTime(_gameObj.GetComponent<MWelfare_Data>().m_Days))
				{
					_button.normalSprite = "button_001_N"; 
					_button.hoverSprite = "button_001_N";
				}
				else
				{
					_button.normalSprite = "button_001_H"; 
					_button.hoverSprite = "button_001_H";
				}
			}
		}
	}
	
	private void Update_Money()
	{
		uint iPayable = Function.GetFlag(Singleton<Role>.Inst.m_DicActionFlag, Singleton<Welfare>.Inst.m_TagPay);
		uint iSpend = Function.GetFlag(Singleton<Role>.Inst.m_DicActionFlag, Singleton<Welfare>.Inst.m_TagSpend);
		
		// Shows the accumulated pay and spend values stored under the tags m_TagPay and
		// m_TagSpend.
		m_BannerObj.FindChild("Text/Label4").GetComponent<UILabel>().text = string.Format(Text.Get(611075), Function.GetFlag(Singleton<Role>.Inst.m_DicActionFlag, Singleton<Welfare>.Inst.m_TagPay));
		m_BannerObj.FindChild("Text/Label5").GetComponent<UILabel>().text = string.Format(Text.Get(611081), Function.GetFlag(Singleton<Role>.Inst.m_DicActionFlag, Singleton<Welfare>.Inst.m_TagSpend));
	}
	
	public void Receive_SystemMessage()
	{
		// Posts one chat line, with item name, color and count, for each non-empty reward slot of
		// every current-day record whose kind matches m_Currenttype, set by the last Send_Proto.
		for(int i = 0; i < Singleton<Welfare>.Inst.m_WelfareList.Count; i++)
		{
			if(Singleton<Welfare>.Inst.m_WelfareList[i].TargetKind == (byte)m_Currenttype)
			{				
				for(int j = 0; j < Singleton<Welfare>.Inst.m_WelfareList[i].welfaredata.Length; j++)
				{
					string _str = string.Empty;
					
					if(Singleton<Welfare>.Inst.m_WelfareList[i].welfaredata[j].Item_ID > 0)
					{
						_str = string.Format(Text.Get(550025),
						                     ItemUtil.SetItemNameAndColor(Singleton<Welfare>.Inst.m_WelfareList[i].welfaredata[j].Item_ID),
						                     Singleton<Welfare>.Inst.m_WelfareList[i].welfaredata[j].Item_Count);
						Singleton<Chat>.Inst.Chat_SystemMsg(_str);
					}	
				}		
			}
		}
	}
	
	public void Discount_OnClick(GameObject iObj)
	{
		// Uses the event id stored by SetDiscount. A set TagID flag means it was already bought
		// (611148).
		m_WelfareID = iObj.GetComponent<UIMallItem>().m_MallEventID;
		MallEventData _data;
		Singleton<Data>.Inst.malleventData.TryGetValue(m_WelfareID,out _data);	
		
		if(Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, _data.TagID))
		{
			UIs.AddCenterMessage(Text.Get(611148));
			return;
		}
		
		TimeSpan _date = Singleton<Role>.Inst.serverDateTime - Singleton<Welfare>.Inst.m_ServerStartTime ;

		// TimeSpan.Days truncates, so 1 day 23 hours counts as 1. A record with Days 2 is then
		// allowed. The buy frame opens with the goods id from TargetNum.
		if(_date.Days >= _data.Days - 1)
		{
			uint iGoodsID = iObj.GetComponent<UIMallItem>().m_WelfareID;
			UIs.OpenUI<UIBuyFrame>((ushort)iGoodsID);
		}
		else
		{
			UIs.AddCenterMessage(Text.Get(611058));
		}
	}
	
	public void DiscountSoldOut()
	{
		// A full refresh reruns the flag checks, so a bought discount counts toward the claimed
		// state.
		UpdateSetSecScroll();
	}
	
	// 關閉
	public void Close_OnClick()
	{
		UIs.CloseUI<UIWelfare>();
	}
	
	private void Update()
	{
		//折扣內更新 && 結束
		if(Singleton<Role>.Inst.serverDateTime.Second == 0 && Singleton<Role>.Inst.serverDateTime.Minute == 0)
		{
			if(Singleton<Role>.Inst.serverDateTime.Hour == Consts.DAILY_REFRESH_HOUR )
			{
				SetMainPage();
			}
		}
		
		m_Time = Singleton<Welfare>.Inst.m_ServerStartTime.AddDays(m_AllDAY) - Singleton<Role>.Inst.serverDateTime;
		m_EndTime = Singleton<Welfare>.Inst.m_ServerStartTime.AddDays(m_AllDAY+7) - Singleton<Role>.Inst.serverDateTime;

		// 時間沒到
		if(Singleton<Role>.Inst.serverDateTime <= Singleton<Welfare>.Inst.m_ServerStartTime.AddDays(m_AllDAY))
		{
			//活動倒數時間
			m_BannerObj.FindChild("Text/Label2").GetComponent<UILabel>().text = string.Format(Text.Get(611117), m_Time.Days, m_Time.Hours, m_Time.Minutes);
		}
		else if(Singleton<Role>.Inst.serverDateTime <= Singleton<Welfare>.Inst.m_ServerStartTime.AddDays(m_AllDAY+7)) 
		{
			//活動倒數時間
			m_BannerObj.FindChild("Text/Label2").GetComponent<UILabel>().text = Text.Get(611147);
		}
		
		// Shows the time left until claims close. After start + 22 days these values turn
		// negative.
		m_BannerObj.FindChild("Text/Label3").GetComponent<UILabel>().text = string.Format(Text.Get(611118), m_EndTime.Days, m_EndTime.Hours, m_EndTime.Minutes);
	}
}
