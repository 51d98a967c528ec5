/*
 * Shows one tag's timed activities as a scrolling list of pooled cards and keeps their open state
 * and countdowns current once per second. Opening (OnOpenUI or LoadDataOpen) reads the tag and
 * sub-page, lays out the panel, takes the server time, filters the activity table into per-tag id
 * lists, and picks and sorts the current tag's list. SaveLastTime then builds m_SaveTime in the
 * same order, and OpenUISet fills the cards from both. m_ActivityIdList and m_SaveTime are
 * parallel: index i in each refers to the same activity, so every reorder must swap both. Update
 * counts both lists down each second, re-sorts them, and refills a recycled card whenever SlideGUI
 * reports a change in its slide count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIActivity : UIController
{
	/// <summary>
	/// Default clip size of the slide panel; ActivityKindStartDefaultSet restores it or narrows it
	/// by m_AdjustRangeX.
	/// </summary>
	const int m_PanelClipX = 1026;
	const int m_PanelClipY = 472;
	const int m_AdjustRangeX = 160;

	/// <summary>
	/// Hour of day, in hours, at which Update rebuilds the list: 5 * 60 * 60 = 18000 seconds, that
	/// is 05:00:00.
	/// </summary>
	const byte m_ChangeDataTime = 5;

	/// <summary>
	/// Values of ShowInfo that pick how ObjUpData builds a card's limit text. ShowInfo values
	/// outside 1..4 reach the default case, where 551001..551100 are used as text ids.
	/// </summary>
	private enum EActivityNeed : byte
	{
		ActivityTime = 1,
		ActivityTimeAndTimes = 2,
		ActivityTimeTimesItem = 3,
		ActivityItem = 4,
	}

#region UI

	/// <summary>
	/// Update writes the running server time of day into this label as H:M:S.
	/// </summary>
	public UILabel m_Mail;

	// 物件
	public GameObject m_SlideObj;
	/// <summary>
	/// Holds the UIPanel whose clip region is reshaped per tag and the UIScrollView that OpenUISet
	/// enables only for more than 3 entries.
	/// </summary>
	public Transform m_SlidePanel;
	public UIGrid m_InstantiateParent;

	// instruction
	public GameObject m_G01Instruction;
	public UILabel m_ActivityInstruction;
	public Transform m_InstructionPanel;
	/// <summary>
	/// Placeholder sprites; OpenAvtivity puts one reward item frame at each one's parent and
	/// position.
	/// </summary>
	public List<UISprite> m_ActivityRewardItem;

	// content
	public GameObject m_Contents;
	public GameObject m_EndObj;

	public UILabel m_ActivityName;

	// FriendRank
	public GameObject m_FriendRankMask;

#endregion

#region Variables

	// 物件
	private SlideGUI m_NewObj;
	// 暫存的instantiate物件
	private List<GameObject> m_GetInstantiateObj = null;

	// 次數
	private byte m_SaveNowCount = 0;
	// 滑動後要更新的資料
	private int m_DataIndex = 0;
	// 這次滑動計數結果為何
	private bool m_SaveRightLaft = false;
	// 是否要重新更新資料
	private bool m_ResetUI = false;

	// 是否是按到活動
	private bool m_IsActivityClick = false;

	// 活動類型
	private EActivityTag m_eSaveKind = 0;
	// 子類型
	private ushort m_AvtivityKindNum = 0;

	// 這是只有活動id的集合
	private List<byte> m_ActivityIdList = null;

	// 這是各種類型的id集合
	private List<byte> m_ActivityIdListNormal = null;
	/// <summary>
	/// Per-tag id lists, rebuilt together by SetActivityData. m_ActivityIdListMAterial holds one
	/// list per sub-page, and page n sits at index n - 1.
	/// </summary>
	private List<byte> m_ActivityIdListPVP = null;
	private List<byte> m_ActivityIdListInterface = null;
	private List<byte> m_ActivityIdListGuild = null;
	private List<byte> m_ActivityIdListWar = null;
	private List<List<byte>> m_ActivityIdListMAterial = null;

	// 活動剩餘時間
	private List<ActivitySaveTime> m_SaveTime = null;

	// 儲存當等級
	private ushort m_SaveLevel = 0;

	// 秒計數
	private int TimeSecond = 0;

	// 系統時間
	private DateTime m_SystemTime;

	// 活動子類型資料容器
	public List<SActivityMAterial> m_ActivityPageKind = new List<SActivityMAterial>();

	// 暫時的讀秒資料
	private int m_TimeCountint = 0;
	/// <summary>
	/// deltaTime accumulates in the float; the int counts whole seconds already handled, so Update
	/// ticks once per elapsed second.
	/// </summary>
	private float m_TimeCountfloat = 0;
	
	// 道具主題顏色
	private UnityEngine.Color32 m_TitleBackColor = new UnityEngine.Color32(0x89,0x6D,0x4B,0xFF);

	/// <summary>
	/// Reward frames fetched once from UIFrame and reused on every OpenAvtivity call; the array
	/// gets 4 slots.
	/// </summary>
	private GameObject[] m_ItemFrameObj;		// 道具主題

	/// <summary>
	/// Server start day, compared with each activity's startDays and durationDays window in
	/// SetActivityData.
	/// </summary>
	private int m_ServerStartDay = 0;

	// 資料數量，在第一次Load和看是否要重設UI時使用
	private byte m_DataTotalCount = ( byte )33;
	// 滑動次數
	private int m_DataIndexCount = 0;
	// 按到BTN記錄的vector
	private Vector2 m_InstructionVector;
	/// <summary>
	/// Captured in OnLoadComplete, before any scrolling, so OpenAvtivity can put the instruction
	/// panel back at its starting scroll.
	/// </summary>
	private Vector2 m_InstructionOffestVector;
	// 重置用的實例化次數
	private int m_ReloadCount = 3;
	// 實例化數量
	private int m_InstantiateCount = 9;

	// 活動跨年就要要變
	private ushort m_YearAdd = 2000;
	
	// 停留秒數
	private byte m_limitTime = 60;

	// 一天幾小時
	private byte m_DayForHour = 24;
	// 一小時幾分鐘
	private byte m_HourForMinute = 60;
	// 一分鐘幾秒
	private byte m_MinuteForSecond = 60;

	// 現在的天
	public int m_NowDay = 0;

	/// <summary>
	/// While false, SetActivityData rebuilds the lists and Update may trigger UIActivityReset at
	/// 05:00. A rebuild sets it true, as do RuleSort and SaveLastTime at or after hour 5.
	/// </summary>
	public bool m_IsResetUI = false;
#endregion

	/// <summary>
	/// Records the instruction panel's resting position and clip offset before base load completes.
	/// </summary>
	protected override void OnLoadComplete()
	{
		m_InstructionVector = m_InstructionPanel.localPosition;
		m_InstructionOffestVector = m_InstructionPanel.GetComponent<UIPanel>().clipOffset;

		base.OnLoadComplete();
	}

	/*
	 * 開啟遊戲介面
	 */
	protected override void OnOpenUI( bool callByPrevius, object[] paramList )
	{
		base.OnOpenUI( callByPrevius, paramList );

		// Each parameter is unboxed with an exact cast, so paramList[0] must hold a byte and
		// paramList[1] a ushort, or the cast throws InvalidCastException.
		if( paramList.Length >= 1 )
		{
			LoadTable( ( EActivityTag ) ( byte ) paramList[0] );
			m_eSaveKind = ( EActivityTag ) ( byte ) paramList[0];
		}

		if( paramList.Length >= 2 )
		{
			m_AvtivityKindNum = ( ushort ) paramList[1];
		}

		// Both snapshots must come before TimeYMDHMS and SetActivityData, which read m_SystemTime
		// and m_ServerStartDay.
		m_ServerStartDay = Singleton<ActivityRedDot>.Inst.m_ServerStartDays;
		m_SystemTime = Singleton<Role>.Inst.serverDateTime;

		// Order matters: layout, then seconds of day, then building and sorting the list and
		// m_SaveTime, then the open-first pass, and only then filling the cards from that final
		// order.
		ActivityKindStartDefaultSet();
		TimeYMDHMS();
		SetActivityData();
		RuleSortForSecond();

		OpenUISet();
		m_IsActivityClick = false;
		// Lets the guide system react to this UI opening for the current tag.
		Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson ( ERGCheckKind.RGC_UI, 11, (byte)m_eSaveKind );
	}

	/*
	 * 是否可開啟介面
	 */
	public override bool CanOpenUI( object[] paramList )
	{
		// paramList[0] is read with no length check. Opening is refused, with a message naming the
		// required level, when the role is below the tag's open level.
		EActivityTag eTemp = ( EActivityTag ) ( byte ) paramList[0];
		if( Singleton<Role>.Inst.roleData.level < Singleton<ActivityRedDot>.Inst.ActivityTagOpenLv( eTemp ) )
		{
			UIs.AddCenterMessage( string.Format( Text.Get( 2073 ), Singleton<ActivityRedDot>.Inst.ActivityTagOpenLv( eTemp ) ), false );
			return false;
		}
		return true;
	}

	/*
	 * 關閉遊戲介面
	 */
	protected override bool OnCloseUI( params object[] paramList )
	{
		// For the sub-page UI, a copy not flagged m_IsUIReset is only hidden so it can be shown
		// again with its page; otherwise it is closed.
		switch( m_eSaveKind )
		{
		case EActivityTag.MAterial:
			if( UIs.GetUI<UIActivity_Matreial>() != null )
			{
				if( !UIs.GetUI<UIActivity_Matreial>().m_IsUIReset )
				{
					UIs.GetUI<UIActivity_Matreial>().SetActive( false );
				}
				else
				{
					UIs.CloseUI<UIActivity_Matreial>();
				}
			}
			else
			{
				UIs.CloseUI<UIActivity_Matreial>();
			}
			break;
		}
		return base.OnCloseUI( paramList );
	}

	/*
	 * 開啟資料
	 */
	public void LoadDataOpen( params object[] paramList )
	{
		// Runs the same setup as OnOpenUI but skips the base open, the click-flag reset and the
		// guide trigger.
		if( paramList.Length >= 1 )
		{
			LoadTable( ( EActivityTag ) ( byte ) paramList[0] );
			m_eSaveKind = ( EActivityTag ) ( byte )paramList[0];
		}
		
		if( paramList.Length >= 2 )
		{
			m_AvtivityKindNum = ( ushort ) paramList[1];
		}
		
		m_ServerStartDay = Singleton<ActivityRedDot>.Inst.m_ServerStartDays;
		m_SystemTime = Singleton<Role>.Inst.serverDateTime;
		
		ActivityKindStartDefaultSet();
		TimeYMDHMS();
		SetActivityData();
		RuleSortForSecond();

		OpenUISet();
	}

	/*
	 * 活動類型開始前預設值
	 */
	private void ActivityKindStartDefaultSet()
	{
		// Guild, War and sub-page tags shift the content 160 right and narrow the clip. With
		// centre -80 and width 1026 - 160 = 866, the left edge stays at -513 and the right edge
		// moves from 513 to 353.
		switch( m_eSaveKind )
		{
		case EActivityTag.Guild:
		case EActivityTag.War:
		case EActivityTag.MAterial:
			m_Contents.transform.localPosition = ( Vector3 ) new Vector2( m_AdjustRangeX, 0f );
			m_SlidePanel.GetComponent<UIPanel>().baseClipRegion = new Vector4( -80f, m_SlidePanel.GetComponent<UIPanel>().baseClipRegion.y, m_PanelClipX-m_AdjustRangeX, m_PanelClipY );
			m_EndObj.SetActive( false );
			break;
		case EActivityTag.Interface:
			// The Interface tag also asks the server for list info before using the default
			// layout.
			ClientSocket.Send( ( byte ) NetCmd.SendClientRequest, ( byte ) ClientRequest.MailListInfo );
			SetPosition();
			break;
		default:
			SetPosition();
			break;
		}
	}

	private void SetPosition()
	{
		m_Contents.transform.localPosition = ( Vector3 ) new Vector2( 0, 0 );
		m_SlidePanel.GetComponent<UIPanel>().baseClipRegion = new Vector4( 0f, m_SlidePanel.GetComponent<UIPanel>().baseClipRegion.y, m_PanelClipX, m_PanelClipY );
		m_EndObj.SetActive( true );
	}

	/*
	 * 得到秒
	 */
	private void TimeYMDHMS()
	{
		// Seconds since midnight; for example, 13:05:30 gives (13 * 60 + 5) * 60 + 30 = 47130.
		TimeSecond = ( m_SystemTime.Hour*m_HourForMinute + m_SystemTime.Minute ) * m_MinuteForSecond + m_SystemTime.Second;
	}

	/*
	 * 活動資料表讀取
	 */
	private void SetActivityData()
	{
		// Table ids are 1-based, so the loop below runs from 1 to the count inclusive.
		int iTotalCount = Singleton<Data>.Inst.m_DactivityData.Count;

		// The lists are rebuilt on first use, after ReSetListData nulled them, after a level-up,
		// or when the calendar day changes; otherwise the cached lists are reused.
		if( m_IsResetUI==false || m_ActivityIdListNormal==null || Singleton<Role>.Inst.roleData.level>m_SaveLevel || m_NowDay!=m_SystemTime.Day )
		{
			m_ActivityIdList = new List<byte>();

			m_ActivityIdListNormal = new List<byte>();
			m_ActivityIdListPVP = new List<byte>();
			m_ActivityIdListInterface = new List<byte>();
			m_ActivityIdListGuild = new List<byte>();
			m_ActivityIdListWar = new List<byte>();
			m_ActivityIdListMAterial = new List<List<byte>>();

			m_SaveLevel = Singleton<Role>.Inst.roleData.level;
			m_NowDay = m_SystemTime.Day;
			m_IsResetUI = true;

			ActivityData _ActivityData;
			
			for( byte i = 1;i <= iTotalCount; i++ )
			{
				_ActivityData = Singleton<Data>.Inst.m_DactivityData[i];

				if( _ActivityData.available == 0 )
				{
					continue;
				}

				// startDays 0 means no server-day window. Otherwise the server day must lie in
				// [startDays, startDays + durationDays] inclusive; for example, start 3 and
				// duration 7 admits days 3 to 10.
				if( (_ActivityData.startDays == 0 || ( (_ActivityData.startDays <= m_ServerStartDay) &&
				( _ActivityData.startDays+_ActivityData.durationDays >= m_ServerStartDay )) ) )
				{
					// A nonzero weekFlag also lets the entry through; the weekday itself is
					// checked later in RuleSort and SaveLastTime.
					if( _ActivityData.weekFlag.flag > 0 || (_ActivityData.startDays <= m_ServerStartDay &&
					                                        _ActivityData.startDays + _ActivityData.durationDays >= m_ServerStartDay) )
					{
						// A zero year, month or day means any; the window may span months and years.
						if( _ActivityData.InDateWindow( m_SystemTime, m_YearAdd ) )
						{
							// Kinds not listed here are dropped from every list.
							switch( _ActivityData.activityKind )
							{
							case EActivityTag.Normal:
								m_ActivityIdListNormal.Add( i );
								break;
							case EActivityTag.PVP:
								m_ActivityIdListPVP.Add( i );
								break;
							case EActivityTag.Interface:
								m_ActivityIdListInterface.Add( i );
								break;
							case EActivityTag.Guild:
								m_ActivityIdListGuild.Add( i );
								break;
							case EActivityTag.War:
								m_ActivityIdListWar.Add( i );
								break;
							case EActivityTag.MAterial:

								// Grows the page list so index parameter[0] - 1 exists before the
								// id is added to that page.
								AddNnknowListSize( _ActivityData, m_ActivityIdListMAterial );
								m_ActivityIdListMAterial[_ActivityData.parameter[0]-1].Add( i );
								break;
							}
							D.Log( "----------進來啦-------------" );
						}
					}
				}
			}
		}

		// m_ActivityPageKind is not cleared here; AddNnknowListSize adds each page only once, and
		// this keeps the pages in ascending order.
		m_ActivityPageKind.Sort( PageKindSort );

		switch( m_eSaveKind )
		{
		case EActivityTag.Normal:
			m_ActivityIdList = m_ActivityIdListNormal;
			m_ActivityName.text = Text.Get( 225 );
			break;
		case EActivityTag.PVP:
			m_ActivityIdList = m_ActivityIdListPVP;
			m_ActivityName.text = Text.Get( 226 );
			break;
		case EActivityTag.Interface:
			m_ActivityIdList = m_ActivityIdListInterface;
			m_ActivityName.text = Text.Get( 227 );
			break;
		case EActivityTag.Guild:
			m_ActivityIdList = m_ActivityIdListGuild;
			m_ActivityName.text = Text.Get( 228 );
			break;
		case EActivityTag.War:
			m_ActivityIdList = m_ActivityIdListWar;
			m_ActivityName.text = Text.Get( 510052 );
			break;
		case EActivityTag.MAterial:
			// Opens the sub-page UI if it is absent or flagged for reset. If it is only hidden, it
			// is shown again and its current page is copied back into m_AvtivityKindNum.
			if( UIs.GetUI<UIActivity_Matreial>() == null )
			{
				UIs.OpenUI<UIActivity_Matreial>( m_ActivityPageKind, m_AvtivityKindNum );
			}
			else
			{
				if( UIs.GetUI<UIActivity_Matreial>().m_IsUIReset )
				{
					UIs.OpenUI<UIActivity_Matreial>( m_ActivityPageKind, m_AvtivityKindNum );
				}
				else
				{
					if( UIs.Visible<UIActivity_Matreial>() == false && 
					   UIs.GetUI<UIActivity_Matreial>().m_IsUIReset == false )
					{
						UIs.GetUI<UIActivity_Matreial>().SetActive(true);
						m_AvtivityKindNum = UIs.GetUI<UIActivity_Matreial>().m_SetPage;
						UIs.GetUI<UIActivity_Matreial>().CheckTimesLabel();
						UIs.GetUI<UIActivity_Matreial>().PageRedDot();
					}
				}
			}
			// May change m_AvtivityKindNum to the first page that has entries.
			m_ActivityIdList = FirstHaveData( m_ActivityIdListMAterial, ref m_AvtivityKindNum );
			D.Log( "執行的地方" );
			break;
		}

		// RuleSort must run before SaveLastTime, because SaveLastTime builds m_SaveTime in
		// m_ActivityIdList's final order.
		RuleSort();
		SaveLastTime();

		m_DataTotalCount = ( byte ) m_ActivityIdList.Count;
	}	

	/*
	 * 補足子類型頁面數量，並記錄新頁面資料
	 */
	private void AddNnknowListSize( ActivityData iActivityData, List<List<byte>> iActivityIdListMAterial )
	{
		// With no page list there is nothing to pad or record.
		if( iActivityIdListMAterial == null )
		{
			return;
		}

		ushort _Page = iActivityData.parameter[0];
		ushort _StrID = iActivityData.parameter[1];
		byte _ActivityID = iActivityData.Id;
		byte _ActivityTimes = iActivityData.timesLimit;

		// Pads with empty pages; for example, count 1 and page 3 add two lists, giving count 3.
		for( ushort i = ( ushort ) iActivityIdListMAterial.Count ; i < _Page ; i++ )
		{
			iActivityIdListMAterial.Add( new List<byte>() );
		}

		// List.Find returns a default struct with m_Page 0 when nothing matches, so 0 means the
		// page is new. The first activity seen for a page supplies its text id, activity id and
		// times.
		if( m_ActivityPageKind.Find( x=>x.m_Page == _Page ).m_Page == 0)
		{
			SActivityMAterial _ActivityMAterial;

			_ActivityMAterial.m_Page = _Page;
			_ActivityMAterial.m_StrID = _StrID;
			_ActivityMAterial.m_ActivityID = _ActivityID;
			_ActivityMAterial.m_ActivityTimes = _ActivityTimes;
			m_ActivityPageKind.Add( _ActivityMAterial );
		}
	}

	/*
	 * 子頁面排序
	 */
	private int PageKindSort( SActivityMAterial iTempA, SActivityMAterial iTempB)
	{
		// Ascending by page number.
		return iTempA.m_Page.CompareTo(iTempB.m_Page);
	}

	/*
	 * 要找到第一個有可以跳的頁面
	 */
	private List<byte> FirstHaveData( List<List<byte>> iActivityIdListMAterial , ref ushort iIndeX )
	{
		// iIndeX is a 1-based page. If that page is empty, the first non-empty page is returned
		// and iIndeX is updated; for example, pages [[], [5, 7], []] with iIndeX 1 return [5, 7]
		// and set iIndeX to 2. If every page is empty, page 1's empty list is returned.
		if( iActivityIdListMAterial.Count <= 0 )
		{
			return new List<byte>();
		}

		if( iActivityIdListMAterial[iIndeX - 1].Count > 0 )
		{
			return iActivityIdListMAterial[iIndeX - 1];
		}

		for( byte i = 0 ; i < iActivityIdListMAterial.Count ; i++ )
		{
			if( iActivityIdListMAterial[i].Count > 0 )
			{
				iIndeX = ( ushort ) (i+1);
				return iActivityIdListMAterial[i];
			}
		}

		return iActivityIdListMAterial[0];
	}

	/*
	 * 實例化
	 */
	private void OpenUISet()
	{
		// Clears the slide tracking before the cards are refilled.
		ResetUIData();

		if( m_NewObj == null )
		{
			// SlideGUI is built once; its current change count becomes the baseline that Update
			// compares against.
			m_NewObj = new SlideGUI( m_InstantiateParent, m_SlideObj );
			m_DataIndexCount = m_NewObj.m_SendChangeTimes();
		}

		m_NewObj.InPutObjData( m_SlidePanel, m_ReloadCount, m_InstantiateCount, m_DataTotalCount );
		m_GetInstantiateObj = m_NewObj.m_SendObjData();

		// Fills at most 9 cards. m_DataIndex is 1-based because ObjUpData subtracts 1, so card i
		// shows entry i + 1.
		for( int i = 0 ; i < m_InstantiateCount ; i++ )
		{
			if( i >= m_DataTotalCount )
				break;

			m_DataIndex = i + 1;
			ObjUpData( i );
		}

		// With 3 or fewer entries, scrolling is turned off.
		m_SlidePanel.GetComponent<UIScrollView>().enabled = m_DataTotalCount <= 3 ? false : true;
		m_DataIndex = m_NewObj.m_SendIndex();
	}

	/*
	 * 讀資料表
	 */
	private void LoadTable( EActivityTag ieKind )
	{
		// Only logs the tag.
		D.Log( "目前類型 : " + ieKind.ToString() );
	}

	/*
	 * 跑計時器
	 */
	IEnumerator TimeManagement( UILabel iShowText ,double iLastTime )
	{
		// Shows the value, waits one second, adds 2 and restarts itself while the value is at most
		// 100; starting at 96 it shows 96, 98 and 100, then stops.
		iShowText.text = iLastTime.ToString();
		yield return new WaitForSeconds( 1f );
		iLastTime += 2;

		if( iLastTime <= 100 )
		{
			StartCoroutine( TimeManagement( iShowText, iLastTime ) );
		}
	}

	void Update()
	{
		// 可當更新時間之類的處理
		m_TimeCountfloat += Time.deltaTime;
		// Runs at most once per frame. After a long frame of 2.5 s, the counter catches up one
		// second per frame on later frames.
		if( m_TimeCountint < (int)m_TimeCountfloat )
		{
			UpTime();

			ShowObjTime();

			m_TimeCountint++;
			TimeSecond++;

			// At 18000 seconds (05:00) the list is rebuilt if no reset has happened yet. At 24 *
			// 60 * 60 = 86400 the clock wraps to 0.
			if( TimeSecond >= ( (m_ChangeDataTime*m_HourForMinute) * m_MinuteForSecond ) && m_IsResetUI == false )
			{
				UIActivityReset();
			}
			else if( TimeSecond >= ( m_DayForHour*m_HourForMinute ) * m_MinuteForSecond )
			{
				TimeSecond = 0;
			}

			// For example, 47130 shows as 13:5:30; there is no zero padding.
			int iTempHour = TimeSecond / 3600;
			int iTempMinute = ( TimeSecond % 3600 ) / 60;
			int iTempSecond = TimeSecond - ( iTempHour*3600 + iTempMinute * 60 );

			m_Mail.text = iTempHour + ":" + iTempMinute + ":" + iTempSecond;
		}

		// A rise in SlideGUI's change count refills card (count - 1) % 9, and a drop refills card
		// count % 9. For example, going from 9 to 10 refills card 0 with SlideGUI's current data
		// index.
		if( m_NewObj != null && m_ResetUI == true )
		{
			m_NewObj.ReData();
			m_DataIndex = m_NewObj.m_SendIndex();

			// 代表往右滑
			if( m_NewObj.m_SendChangeTimes() > m_DataIndexCount )
			{
				ObjUpData( ( m_NewObj.m_SendChangeTimes()-1 )%m_InstantiateCount );
				m_DataIndexCount = m_NewObj.m_SendChangeTimes();
				return;
			}
			// 代表往左滑
			if( m_NewObj.m_SendChangeTimes() < m_DataIndexCount )
			{
				ObjUpData( ( m_NewObj.m_SendChangeTimes() ) % m_InstantiateCount );
				m_DataIndexCount = m_NewObj.m_SendChangeTimes();
			}
				
			return;
		}
	}

	public void UIActivityReset()
	{
		// Nulling the lists forces SetActivityData to rebuild them; if the UI is showing, it is
		// closed and reopened on the same tag.
		ReSetListData();
		// 如果不是顯示中就算了
		if( UIs.Visible<UIActivity>() )
		{
			OnClickBack();
			UIs.OpenUI<UIActivity>( m_eSaveKind );
		}
	}

	/*
	 * 初級排序
	 */
	private void RuleSort()
	{
		// EarlySort breaks ties with LvSort, so the second sort alone yields start time, then
		// required level, then id.
		m_ActivityIdList.Sort( LvSort );
		m_ActivityIdList.Sort( EarlySort );

		ActivityData _ActivityData;
		int iTotalCount = m_ActivityIdList.Count;

		for( byte i = 0; i < iTotalCount ; i++ )
		{
			_ActivityData = Singleton<Data>.Inst.m_DactivityData[m_ActivityIdList[i]];

			int iPlus = 0;
			// Second >= 0 always holds, so the test is hour >= 5. The day rolls over at 05:00 and
			// bits 1..7 stand for Sunday..Saturday: Monday before 5 reads bit 1 (Sunday), and
			// Sunday before 5 reads bit 7 (Saturday).
			if( m_SystemTime.Hour >= 5 && m_SystemTime.Second >= 0 )
			{
				iPlus = 1;
				m_IsResetUI = true;
			}
			else if( m_SystemTime.Hour < 5 && m_SystemTime.DayOfWeek == DayOfWeek.Sunday )
			{
				iPlus = 7;
			}

			if( Function.GetFlag( _ActivityData.weekFlag.flag, (int)m_SystemTime.DayOfWeek+iPlus ) == false )
			{
				// An entry that is off today is copied to the end and its first occurrence
				// removed. i-- then recheck the entry that slid into slot i (byte 0 wraps to 255
				// and back to 0), and the lower total stops the loop before the moved tail.
				m_ActivityIdList.Add( m_ActivityIdList[i] );
				m_ActivityIdList.Remove( m_ActivityIdList[i] );
				iTotalCount--;
				i--;
				D.Log( Text.Get( _ActivityData.name )  + ": 不是今天拉" );
				continue;
			}
		}
	}

	// 級別排序
	private int LvSort( byte iTempA, byte iTempB )
	{
		// Ascending by required level, with ties broken by ascending id.
		if( Singleton<Data>.Inst.m_DactivityData[iTempA].requireLv > Singleton<Data>.Inst.m_DactivityData[iTempB].requireLv )
		{
			D.Log( "LvSort交換" );
			return 1;
		}

		if( Singleton<Data>.Inst.m_DactivityData[iTempA].requireLv == Singleton<Data>.Inst.m_DactivityData[iTempB].requireLv )
		{
			D.Log( "LvSort資料一樣" );
			return Singleton<Data>.Inst.m_DactivityData[iTempA].Id.CompareTo( Singleton<Data>.Inst.m_DactivityData[iTempB].Id );
		}

		D.Log( "LvSort沒交換" );
		return -1;
	}

	// 開始時間排序
	private int EarlySort( byte iTempA, byte iTempB )
	{
		ActivityData _TempA = Singleton<Data>.Inst.m_DactivityData[iTempA];
		ActivityData _TempB = Singleton<Data>.Inst.m_DactivityData[iTempB];

		// Ascending by start hour, then start minute.
		if( (_TempA.startHour > _TempB.startHour) || (_TempA.startHour == _TempB.startHour && _TempA.startMinute > _TempB.startMinute) )
		{
			D.Log( "EarlySortt交換" );
			return 1;
		}

		// Same start time: keep the level order (List.Sort does not keep the earlier sort).
		if( _TempA.startHour == _TempB.startHour && _TempA.startMinute == _TempB.startMinute )
		{
			return LvSort( iTempA, iTempB );
		}

		D.Log( "EarlySort沒交換" );
		return -1;
	}

	private void RuleSortForSecond()
	{
		// Both parallel lists are needed; m_SaveTime is built by SaveLastTime.
		if( m_ActivityIdList == null || m_SaveTime == null )
		{
			return;
		}

		byte iTempIndex = 0;
		ActivitySaveTime _TempSaveTime;
		bool iIsChange = false;

		// Pairwise pass: an open entry flagged m_isLimit at i stays put, one at j is swapped
		// forward, and an open j is swapped ahead of a closed i. Both lists swap together to stay
		// parallel.
		for( byte i = 0; i < m_ActivityIdList.Count-1 ; i++ )
		{
			for( int j = i+1; j < m_ActivityIdList.Count ; j++ )
			{
				if( m_SaveTime[i].m_isOnOff == true && m_SaveTime[i].m_isLimit )
				{
					continue;
				}

				if( m_SaveTime[j].m_isOnOff == true && m_SaveTime[j].m_isLimit )
				{
					_TempSaveTime = new ActivitySaveTime();
					
					iTempIndex = m_ActivityIdList[i];
					_TempSaveTime = m_SaveTime[i];

					m_ActivityIdList[i] = m_ActivityIdList[j];
					m_SaveTime[i] = m_SaveTime[j];

					m_ActivityIdList[j] = iTempIndex;
					m_SaveTime[j] = _TempSaveTime;
					iIsChange = true;
					continue;
				}

				if( m_SaveTime[i].m_isOnOff == false && m_SaveTime[j].m_isOnOff == true )
				{
					_TempSaveTime = new ActivitySaveTime();
					
					iTempIndex = m_ActivityIdList[i];
					_TempSaveTime = m_SaveTime[i];
					
					m_ActivityIdList[i] = m_ActivityIdList[j];
					m_SaveTime[i] = m_SaveTime[j];

					m_ActivityIdList[j] = iTempIndex;
					m_SaveTime[j] = _TempSaveTime;
					iIsChange = true;
					continue;
				}
			}
		}

		// After a swap, each card is redrawn from the data index it already stores, so it shows
		// whatever entry now sits at that position.
		if( iIsChange == true && m_GetInstantiateObj != null )
		{
			for( int i = 0 ; i < m_GetInstantiateObj.Count ; i++ )
			{
				if( i >= m_DataTotalCount )
					break;
				
				m_DataIndex = m_GetInstantiateObj[i].GetComponent<MActivityGUI>().m_GetDataIndex;
				ObjUpData( i );
			}
		}
	}

	/*
	 * 暫存等等
	 */
	private void SaveLastTime()
	{
		// Rebuilt on every call with exactly one entry per id, in the same order as
		// m_ActivityIdList.
		if( m_SaveTime == null )
		{
			m_SaveTime = new List<ActivitySaveTime>();
		}

		m_SaveTime.Clear();
		ActivityData _ActivityData;
		ActivitySaveTime _ActivitySaveTime;

		for( byte i = 0; i < m_ActivityIdList.Count ; i++ )
		{
			_ActivityData = Singleton<Data>.Inst.m_DactivityData[m_ActivityIdList[i]];
			_ActivitySaveTime = new ActivitySaveTime();
			_ActivitySaveTime.m_TotalActivityTimes = _ActivityData.timesLimit;

			// activityTimes is indexed by id - 1. Remaining times are the limit minus times used,
			// floored at 0.
			if( _ActivitySaveTime.m_TotalActivityTimes - Singleton<Role>.Inst.activityTimes[m_ActivityIdList[i]-1] <= 0 )
			{
				_ActivitySaveTime.m_LastActivityTimes = 0;
			}
			else
			{
				_ActivitySaveTime.m_LastActivityTimes = ( byte ) ( _ActivitySaveTime.m_TotalActivityTimes - Singleton<Role>.Inst.activityTimes[m_ActivityIdList[i]-1] );
			}

			int iPlus = 0;
			// Same 05:00 weekday rule as RuleSort.
			if( m_SystemTime.Hour >= 5 && m_SystemTime.Second >= 0 )
			{
				iPlus = 1;
				m_IsResetUI = true;
			}
			else if( m_SystemTime.Hour < 5 && m_SystemTime.DayOfWeek == DayOfWeek.Sunday )
			{
				iPlus = 7;
			}

			if( Function.GetFlag( _ActivityData.weekFlag.flag, (int)m_SystemTime.DayOfWeek+iPlus ) == false )
			{
				_ActivitySaveTime.m_isOnOff = false;
				_ActivitySaveTime.m_LastTime = 0;
				m_SaveTime.Add( _ActivitySaveTime );
				continue;
			}

			if( Singleton<Role>.Inst.roleData.level < _ActivityData.requireLv )
			{
				_ActivitySaveTime.m_isOnOff = false;
				_ActivitySaveTime.m_LastTime = 0;
				m_SaveTime.Add( _ActivitySaveTime );
				continue;
			}

			// An all-zero start and end means open all day, with no countdown.
			if( _ActivityData.startHour == 0 && _ActivityData.startMinute == 0 && _ActivityData.endHour == 0 && _ActivityData.endMinute == 0 )
			{
				_ActivitySaveTime.m_isOnOff = true;
				_ActivitySaveTime.m_LastTime = 0;
				m_SaveTime.Add( _ActivitySaveTime );
				continue;
			}

			// Times are in minutes of the day; an end of 0 is read as 1440, that is midnight.
			int iTempEnd = _ActivityData.endHour * m_HourForMinute + _ActivityData.endMinute;
			int iTempStart = _ActivityData.startHour * m_HourForMinute + _ActivityData.startMinute;

			if( iTempEnd == 0 )
			{
				iTempEnd = m_DayForHour * m_HourForMinute;
			}
			// Overnight window. For 22:00-02:00 at 01:00, the entry is open with CloseTime (120 -
			// 60) * 60 = 3600 seconds, Duration (1560 - 60) * 60 = 90000 seconds, and a negative
			// LastTime. At 10:00 it is closed, with LastTime (1320 - 600) * 60 = 43200 seconds
			// until it opens.
			if( iTempStart > iTempEnd )
			{
				if( (iTempStart >= Singleton<Role>.Inst.serverDateTime.Hour*m_HourForMinute + Singleton<Role>.Inst.serverDateTime.Minute) && 
					(iTempEnd <= Singleton<Role>.Inst.serverDateTime.Hour*m_HourForMinute + Singleton<Role>.Inst.serverDateTime.Minute) )
				{
					_ActivitySaveTime.m_isOnOff = false;
				}
				else
				{
					_ActivitySaveTime.m_isOnOff = true;
					_ActivitySaveTime.m_CloseTime = ( iTempEnd - Singleton<Role>.Inst.serverDateTime.Hour * m_HourForMinute - Singleton<Role>.Inst.serverDateTime.Minute ) * m_MinuteForSecond - Singleton<Role>.Inst.serverDateTime.Second;
				}

				iTempEnd = ( m_DayForHour + _ActivityData.endHour ) * m_HourForMinute;
				_ActivitySaveTime.m_isOverDay = true;
				_ActivitySaveTime.m_DurationTime = ( iTempEnd - Singleton<Role>.Inst.serverDateTime.Hour * m_HourForMinute - Singleton<Role>.Inst.serverDateTime.Minute ) * m_MinuteForSecond - Singleton<Role>.Inst.serverDateTime.Second;
				_ActivitySaveTime.m_LastTime = ( iTempStart - Singleton<Role>.Inst.serverDateTime.Hour * m_HourForMinute - Singleton<Role>.Inst.serverDateTime.Minute ) * m_MinuteForSecond - Singleton<Role>.Inst.serverDateTime.Second;
				m_SaveTime.Add( _ActivitySaveTime );
				continue;
			}

			// Windows of 1 to 60 minutes are flagged m_isLimit; for example, 12:00-12:30 lasts 30
			// minutes.
			if( iTempEnd - iTempStart <= m_limitTime && iTempEnd - iTempStart > 0 )
			{
				_ActivitySaveTime.m_isLimit = true;
			}

			// For 12:00-14:00 at 11:30:10, the end is 150 minutes away, so Duration = 150 * 60 -
			// 10 = 8990. The start is 30 minutes away, so the entry is closed with LastTime = 30 *
			// 60 - 10 = 1790. Past the end, it is closed.
			if( iTempEnd - Singleton<Role>.Inst.serverDateTime.Hour * m_HourForMinute - Singleton<Role>.Inst.serverDateTime.Minute > 0 )
			{
				_ActivitySaveTime.m_isOnOff = true;
				_ActivitySaveTime.m_LastTime = 0;
				_ActivitySaveTime.m_DurationTime = ( iTempEnd - Singleton<Role>.Inst.serverDateTime.Hour * m_HourForMinute - Singleton<Role>.Inst.serverDateTime.Minute ) * m_MinuteForSecond - Singleton<Role>.Inst.serverDateTime.Second;
				if( iTempStart - Singleton<Role>.Inst.serverDateTime.Hour * m_HourForMinute - Singleton<Role>.Inst.serverDateTime.Minute > 0 )
				{
					_ActivitySaveTime.m_isOnOff = false;
					_ActivitySaveTime.m_LastTime = ( iTempStart - Singleton<Role>.Inst.serverDateTime.Hour * m_HourForMinute - Singleton<Role>.Inst.serverDateTime.Minute ) * m_MinuteForSecond - Singleton<Role>.Inst.serverDateTime.Second;
				}
				m_SaveTime.Add( _ActivitySaveTime );
			}
			else
			{
				_ActivitySaveTime.m_isOnOff = false;
				m_SaveTime.Add( _ActivitySaveTime );
			}
		}
	}

	/*
	 * 資料讀取
	 */
	private void ObjUpData( int iIndex )
	{
		// m_DataIndex is the 1-based position in both parallel lists; iIndex is the card slot to
		// draw into.
		byte iByteIndex = m_ActivityIdList[m_DataIndex-1];
		ActivityData _ActivityData = Singleton<Data>.Inst.m_DactivityData[iByteIndex];

		string strActivityName = Text.Get( _ActivityData.name ); 
		string strActivityInfo = string.Format( Text.Get(550001), _ActivityData.startHour, _ActivityData.startMinute, _ActivityData.endHour, _ActivityData.endMinute );
		string strActivityTimeLimit;
		
		MActivityGUI _SetObjScript = m_GetInstantiateObj[iIndex].GetComponent<MActivityGUI>();

		// With no times limit there is no limit text. Once the times are used up and UiSellId is
		// set, the text shows remaining purchases as buyLimit minus count, out of buyLimit;
		// otherwise it shows remaining times out of the limit.
		if( _ActivityData.timesLimit == 0 )
		{
			strActivityTimeLimit = string.Empty;
		}
		else if( m_SaveTime[m_DataIndex-1].m_LastActivityTimes <= 0 && _ActivityData.UiSellId>0 )
		{
			UISellData _UISellData = Singleton<Data>.Inst.uiSellData[(EUISell)_ActivityData.UiSellId];
			Mall.UIConsumerData _UIConsumerData = Singleton<Mall>.Inst.uiConsumer[(EUISell)_ActivityData.UiSellId];

			strActivityTimeLimit = string.Format( Text.Get( 550021 ), _UISellData.buyLimit-_UIConsumerData.count, _UISellData.buyLimit );
		}
		else if( _ActivityData.timesLimit > 0 )
		{
			strActivityTimeLimit = string.Format( Text.Get( 550002 ), m_SaveTime[m_DataIndex-1].m_LastActivityTimes, _ActivityData.timesLimit );
		}
		else
		{
			strActivityTimeLimit = string.Empty;
		}

		_SetObjScript.m_ActivityName.text = strActivityName;

		EActivityNeed eTemp = ( EActivityNeed ) ( byte ) _ActivityData.ShowInfo;
		_SetObjScript.ActivityNeed( false, 0, 0 );

		// An overnight window replaces the hour range with a fixed text.
		if(_ActivityData.startHour > _ActivityData.endHour)
		{
			strActivityInfo = Text.Get(550051);
		}

		_SetObjScript.SetPractice( false );
		switch( eTemp )
		{
		case EActivityNeed.ActivityTime:
			strActivityTimeLimit = Text.Get( 550050 );
			break;
		case EActivityNeed.ActivityTimeTimesItem:
			_SetObjScript.ActivityNeed( true, _ActivityData.ActivityNeed.itemId, _ActivityData.ActivityNeed.parameters[1] );
			break;
		case EActivityNeed.ActivityItem:
			strActivityTimeLimit = Text.Get( 550116 );
			_SetObjScript.ActivityNeed( true, _ActivityData.ActivityNeed.itemId, _ActivityData.ActivityNeed.parameters[1] );
			break;
		case EActivityNeed.ActivityTimeAndTimes:
			break;
		default:
			if( _ActivityData.ShowInfo >= 551001 && _ActivityData.ShowInfo <= 551100 )
			{
				strActivityInfo = Text.Get( _ActivityData.ShowInfo );
				strActivityTimeLimit = string.Empty;
				_SetObjScript.ActivityNeed( true, 0, 0 );
			}
			else
			{
				_SetObjScript.ActivityNeed( false, 0, 0 );
			}
			break;
		}

		// The level label appears only while the role is below the required level.
		_SetObjScript.ShowLevelLabel( Singleton<Role>.Inst.roleData.level < _ActivityData.requireLv ? true : false, _ActivityData.requireLv );

		_SetObjScript.m_ActivityInfo.text = strActivityInfo + "\n" + strActivityTimeLimit;

		TextureManager.Load( _ActivityData.PicID,_SetObjScript.m_ActivePicBG, ResourceManagement.ResAllocKind.OnDemand );
		_SetObjScript.m_GetDataIndex = m_DataIndex;
		// The card keeps its data index and timer, which RuleSortForSecond and ShowTime rely on
		// later.
		_SetObjScript.m_GetDataTime = m_SaveTime[m_DataIndex-1];
		_SetObjScript.SetItemPic( iByteIndex );
		_SetObjScript.IsOpenActivity();
		_SetObjScript.ShowTime();
		_SetObjScript.ShowRedDot();

		switch( eTemp )
		{
		case EActivityNeed.ActivityTimeAndTimes:
			_SetObjScript.SetPractice( true );
			break;
		}

		_SetObjScript.Title_Back( m_TitleBackColor );

		switch( _ActivityData.activityKind )
		{
		case EActivityTag.War:
		case EActivityTag.Guild:
			_SetObjScript.m_Tip.SetActive( false );
			_SetObjScript.m_FriendRank.SetActive(false);
			break;
		case EActivityTag.Interface:
			_SetObjScript.m_Tip.SetActive( true );
			_SetObjScript.m_FriendRank.SetActive(true);
			break;
		case EActivityTag.MAterial:
			// Sub-page activities take their title colour from text parameter[3]; an unusable hex
			// value falls back to the default colour.
			_SetObjScript.Title_Back( HexColor( Text.Get( _ActivityData.parameter[3] ) ) );
			_SetObjScript.m_Tip.SetActive( false );
			_SetObjScript.m_FriendRank.SetActive(false);
			break;
		default:
			_SetObjScript.m_Tip.SetActive( true );
			_SetObjScript.m_FriendRank.SetActive(false);
			break;
		}
	}

	/*
	 * 更新時間
	 */
	private void UpTime() 
	{
		if( m_SaveTime == null )
		{
			return;
		}

		// For each live timer, both counters drop by one. LastTime reaching 0 opens the entry;
		// Duration reaching 0 then closes it, and since it is checked second it wins. CloseTime
		// closes overnight entries early.
		for( byte i = 0; i < m_SaveTime.Count ; i++ )
		{
			if( m_SaveTime[i].m_LastTime > 0 || m_SaveTime[i].m_DurationTime > 0 )
			{
				int iTempInt = 0;
				m_SaveTime[i].m_LastTime--;
				m_SaveTime[i].m_DurationTime--;

				if( m_SaveTime[i].m_LastTime <= iTempInt )
				{
					m_SaveTime[i].m_isOnOff = true;
				}

				if( m_SaveTime[i].m_DurationTime <= iTempInt )
				{
					m_SaveTime[i].m_isOnOff = false;
				}

				if( m_SaveTime[i].m_CloseTime > iTempInt )
				{
					m_SaveTime[i].m_CloseTime--;

					if( m_SaveTime[i].m_CloseTime <= iTempInt && m_SaveTime[i].m_isOverDay )
					{
						m_SaveTime[i].m_isOnOff = false;
					}
				}
			}

			// Refreshes the red dot and open state of the card in slot i.
			if( i < m_GetInstantiateObj.Count )
			{
				m_GetInstantiateObj[i].GetComponent<MActivityGUI>().ShowRedDot();
				m_GetInstantiateObj[i].GetComponent<MActivityGUI>().IsOpenActivity();
			}
		}

		// Re-sorts so that newly opened entries move forward.
		RuleSortForSecond();
	}

	/*
	 * 更新時間
	 */
	private void ShowObjTime()
	{
		if( m_GetInstantiateObj == null )
		{
			return;
		}

		for( byte i = 0 ; i < m_GetInstantiateObj.Count ; i++ )
		{
			m_GetInstantiateObj[i].GetComponent<MActivityGUI>().ShowTime();
		}
	}

	/*
	 * 發現自定義的hex有誤的時候，把顏色改回預設的主題顏色
	 */
	public UnityEngine.Color32 HexColor( string ihex )
	{
		// Strips "#". An empty value, or a length outside 6..8, returns the default colour. With 6
		// or 7 characters only RGB is parsed and alpha stays FF, so "#FF8000" gives (255, 128, 0,
		// 255). Non-hex characters make byte.Parse throw FormatException.
		ihex = ihex.Replace("#", string.Empty);
		byte[] bitArrea = new byte[]{0xFF,0xFF,0xFF,0xFF};
		int iNumStart = 0;

		if( ihex == string.Empty )
		{
			return m_TitleBackColor;
		}

		for( byte i = 0 ; i < bitArrea.Length ; i++ )
		{
			if( ihex.Length < 6 || ihex.Length > 8 )
			{
				return m_TitleBackColor;
			}

			if( ihex.Length != 8 && i == bitArrea.Length - 1 )
			{
				continue;
			}
			bitArrea[i] = byte.Parse( ihex.Substring( iNumStart, 2 ), System.Globalization.NumberStyles.HexNumber );
			iNumStart += 2;

			D.LogWarning( bitArrea[i] );
		}

		return new Color32( bitArrea[0], bitArrea[1], bitArrea[2], bitArrea[3] );
	}

#region 按紐

	/*
	 * 回上頁
	 */
	public void OnClickBack()
	{
		// Resets the slide state before closing, so a reopen starts from the first card.
		ResetUIData();
		m_IsActivityClick = false;

		UIs.CloseUI<UIActivity>();
	}

	/*
	 * 關閉Instruction
	 */
	public void OnClickInstructionBg()
	{
		m_G01Instruction.SetActive( false );
	}

	/*
	 * 關閉英雄排名
	 */
	public void OnClickCloseFriendRank()
	{
		UIs.CloseUI<UIActivitiesRanking>();
		m_FriendRankMask.SetActive( false );
	}

#endregion

	/*
	 * 重設UI巡覽資料
	 */
	public void ResetUIData()
	{
		// m_ResetUI ends true whether or not SlideGUI exists, which lets Update track slides once
		// m_NewObj is set.
		m_DataIndex = 0;
		m_DataIndexCount = 0;

		if( m_NewObj != null )
		{
			m_ResetUI = false;
			m_NewObj.ResetData();
			m_NewObj.ResetUI();
		}

		m_ResetUI = true;
	}

	/*
	 * 點中活動Instruction
	 */
	public void OpenAvtivity( int iIndex )
	{
		// iIndex is 0-based into m_ActivityIdList.
		m_ActivityInstruction.text = Text.Get( Singleton<Data>.Inst.m_DactivityData[m_ActivityIdList[iIndex]].descriptionText );

		if( m_ItemFrameObj == null )
		{
			m_ItemFrameObj = new GameObject[4];
		}

		for( byte i = 0 ; i < m_ActivityRewardItem.Count ; i++ )
		{
			// Frames are created on first use and then moved to each placeholder and filled with
			// reward i's item.
			if( m_ItemFrameObj[i] == null )
			{
				m_ItemFrameObj[i] = UIs.GetUI<UIFrame>().GetItemFrameObj();
			}
			m_ItemFrameObj[i].transform.parent = m_ActivityRewardItem[i].transform.parent;
			m_ItemFrameObj[i].transform.localScale = Vector3.one;
			m_ItemFrameObj[i].transform.localPosition = m_ActivityRewardItem[i].transform.localPosition;

			m_ItemFrameObj[i].GetComponent<UIItemFrame>().SetCommonInfoItem( Singleton<Data>.Inst.m_DactivityData[m_ActivityIdList[iIndex]].rewards[i].itemId );
			m_ItemFrameObj[i].SetActive( true );
		}

		m_G01Instruction.SetActive( true );

		// The SpringPanel is enabled only while the saved position and clip offset are restored,
		// then disabled again.
		if( m_InstructionPanel.GetComponent<SpringPanel>() != null )
		{
			m_InstructionPanel.GetComponent<SpringPanel>().enabled = true;
			m_InstructionPanel.localPosition = ( Vector3 ) m_InstructionVector;
			m_InstructionPanel.GetComponent<UIPanel>().clipOffset = m_InstructionOffestVector;
			m_InstructionPanel.GetComponent<SpringPanel>().enabled = false;
		}
	}

	/*
	 * 開啟排名
	 */
	public void FriendRankOpen()
	{
		m_FriendRankMask.SetActive( true );
	}

	/*
	 * 重置清空資料
	 */
	private void ReSetListData()
	{
		// A null m_ActivityIdListNormal makes the next SetActivityData rebuild every list.
		m_ActivityIdList = null;

		// 這是各種類型的id集合
		m_ActivityIdListNormal = null;
		m_ActivityIdListPVP = null;
		m_ActivityIdListInterface = null;
		m_ActivityIdListGuild = null;
		m_ActivityIdListWar = null;
		m_ActivityIdListMAterial = null;
	}

	/*
	 * 判斷是否有點過活動
	 */
	public bool m_IsActivityStop
	{
		// StartCoroutine runs WaitActivityClick up to its first yield, so the flag is already true
		// when this returns. The first read returns true and starts a 1.5 s window, and reads
		// within that window return false.
		get
		{
			if( m_IsActivityClick != true )
			{
				StartCoroutine( WaitActivityClick() );
				return m_IsActivityClick;
			}
			return m_IsActivityClick != true;
		}
	}

	IEnumerator WaitActivityClick()
	{
		m_IsActivityClick = true;
		yield return new WaitForSeconds(1.5f);
		m_IsActivityClick = false;
	}

#region 新手嚮導功能

	/*
	 * 點第一個活動
	 */
	public void IndianaGuide()
	{
		// Simulates a click on the first card.
		m_GetInstantiateObj[0].GetComponent<MActivityGUI>().OnClickBtn();
	}
	
	/*
	 * 假按鈕按下去
	 */
	public void ActivityGuide( EActivityType ieKind = EActivityType.None )
	{
		if( ( byte ) ieKind == 0 )
		{
			D.LogWarning( "沒有活動類型" );
			return;
		}
		
		byte ActivityIndex = ( byte ) ieKind;

		// Matches a card by the activity index it stores; an activity not on any card only logs a
		// warning.
		GameObject TempObj = m_GetInstantiateObj.Find( x=> x.GetComponent<MActivityGUI>().m_GetActivityIndex == ActivityIndex );

		if( TempObj == null )
		{
			D.LogWarning( "這活動不在當前介面" );
			return;
		}

		TempObj.GetComponent<MActivityGUI>().OnClickBtn();
	}

#endregion

}

