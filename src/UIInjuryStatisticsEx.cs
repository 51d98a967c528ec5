/*
 * Shows a pooled, tabbed list of per-hero injury results, grouped by player. OnOpenUI copies the
 * incoming list. OpenUISet then buckets the entries by player index into m_PlayerData and builds
 * the SlideGUI pool once. Click_Page picks a tab, and SetShowData flattens the chosen buckets into
 * m_ShowDataList and fills the first rows. ObjUpData maps a 1-based position over all heroes in
 * m_ShowDataList to one entry and one hero, then fills one pooled row. Update refreshes a single
 * row whenever the slider's change counter moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIInjuryStatisticsEx : UIController
{
    public GameObject m_InstObj = null;
    public Transform m_Panel = null;
    private enum EHeroIndex : byte
    {
        MyHero,
        CompetitorHero,
    }
    //--------------------------------------------
    private UIGrid m_ObjGrid = null;
    private SlideGUI m_NewObj = null;
    private List<GameObject> m_ObjList = null;
    private int m_DataIndex = 0;
    int m_LoadCount = 3;
    int m_ObjInstCount = 9;
    byte m_DataCount = 251;
    private int m_SaveLastNum = 0;
    [HideInInspector]
    public List<GameObject> m_PageObjList = null;
    [HideInInspector]
    public List<GameObject> m_PageRObjList = null;
    private int m_PagePostion = -305;
    private int m_PageRotation = -180;
    //--------------------------------------------
    private int m_StatisticsIndex = -1;
    private SArenaFireHeroInfo[] m_MyHeroData = null;
    private SArenaFireHeroInfo[] m_CompetitorHeroData = null;
    private SArenaFireHeroInfo m_EmptyData;
    //--------------------------------------------
    private Vector2 m_Position = Vector2.zero;
    private Vector2 m_Offset = Vector2.zero;
	//--------------------------------------------
	private List<C_PlayerInjury> m_ShowDataList = null;
	private List<List<C_PlayerInjury>> m_PlayerData = null;
	//----------------------------------------------
	protected override void OnLoadComplete()
	{
		base.OnLoadComplete();
	}
	
	/// <summary>
	/// paramList[0] must be a List&lt;C_PlayerInjury&gt;. Each entry is copied with ShallowCopy
	/// into a new list, so the hero arrays stay shared with the caller's objects.
	/// </summary>
	protected override void OnOpenUI(bool callByPrevius, object[] paramList)
	{
		if (paramList.Length >= 1)
		{
			List<C_PlayerInjury> iList = (List<C_PlayerInjury>)paramList[0];
			m_ShowDataList = new List<C_PlayerInjury>();
			for (byte i = 0; i < iList.Count; i ++)
			{
				m_ShowDataList.Add(iList[i].ShallowCopy());
			}
			for (byte i = 0; i < m_PageObjList.Count; i ++)
			{
				// Tab i is active when the entry count is at least i, so two entries show tabs 0,
				// 1 and 2.
				m_PageObjList[i].SetActive(m_ShowDataList.Count >= i);
			}
		}
		else
		{
			D.LogWarning("就..沒資料");
			UIs.CloseUI<UIInjuryStatisticsEx>();
			return;
		}
		
		OpenUISet();
		
		base.OnOpenUI(callByPrevius, paramList);
	}
	
	/// <summary>
	/// Buckets each entry at m_PlayerData[m_PlayerIndex] and builds the slider pool on first use.
	/// It ends by selecting the first tab, which shows every player.
	/// </summary>
	private void OpenUISet()
	{
		if (m_PlayerData == null)
		{
			m_PlayerData = new List<List<C_PlayerInjury>>();
		}
		if (m_ShowDataList == null || m_ShowDataList.Count <= 0)
		{
			D.LogWarning("就..沒資料");
			UIs.CloseUI<UIInjuryStatisticsEx>();
			return;
		}
		for (byte i = 0; i < m_ShowDataList.Count; i ++)
		{
			C_PlayerInjury iData = m_ShowDataList[i];
			// The bucket list is padded with empty lists up to the needed index: one existing
			// bucket and an entry with index 3 add three more.
			if (m_PlayerData.Count < iData.m_PlayerIndex + 1)
			{
				for (int j = m_PlayerData.Count; j < iData.m_PlayerIndex + 1; j ++)
				{
					m_PlayerData.Add(new List<C_PlayerInjury>());
				}
			}
			
			m_PlayerData[iData.m_PlayerIndex].Add(iData);
		}
		if (m_NewObj == null)
		{
			m_NewObj = new SlideGUI(null, m_InstObj);
			BoxCollider tInstBox = m_InstObj.GetComponent<BoxCollider>();
			// The slider pool is built only once, taking the row template's BoxCollider width and
			// height as its slide sizes.
			m_NewObj.SetSlideXY(UIGrid.Arrangement.Vertical, tInstBox.size.x, tInstBox.size.y);	
		}
		Click_Page(m_PageObjList[0]);		
	}
	
	/// <summary>
	/// While m_Panel has no SpringPanel, this records the panel's local position and clip offset.
	/// Once a SpringPanel exists, it restores those saved values, enabling the SpringPanel before
	/// and disabling it after.
	/// </summary>
	private void IntoUISet()
	{
		if (m_Panel.GetComponent<SpringPanel>() != null)
		{
			m_Panel.GetComponent<SpringPanel>().enabled = true;			
			m_Panel.transform.localPosition = m_Position;
			m_Panel.GetComponent<UIPanel>().clipOffset = m_Offset;
			m_Panel.GetComponent<SpringPanel>().enabled = false;	
		}		
		else if (m_Panel.GetComponent<SpringPanel>() == null)
		{
			m_Position = m_Panel.transform.localPosition;
			m_Offset = m_Panel.GetComponent<UIPanel>().clipOffset;
		}
	}
	
	public void Click_Back()
	{
		ReSetUI();
		ReSetData();
		UIs.CloseUI<UIInjuryStatisticsEx>();	
		D.Log("關閉");
	}
	
	public void Click_Page(GameObject iObj)
	{
		if (m_PageObjList == null || m_PageRObjList == null)
		{
			D.LogWarning("錯誤 沒有物件");
			return;
		}
		for (byte i = 0; i < m_PageObjList.Count; i ++)
		{
			// m_PageRObjList is indexed in step with m_PageObjList, so both lists need the same
			// length. The chosen tab plays its tweens in reverse and every other tab plays them
			// forward.
			RotationPage(m_PageObjList[i], m_PageRObjList[i], m_PageObjList[i] == iObj);
			if (m_PageObjList[i] == iObj)
			{
				SetShowData(i);
			}
		}
	}

	private void RotationPage(GameObject iPostionObj, GameObject iRotationObj, bool iIsSW)
	{
		iPostionObj.GetComponent<TweenPosition>().Play(!iIsSW);
		iRotationObj.GetComponent<TweenRotation>().Play(!iIsSW);
	}
	//----------------------------------------------
	private void SetShowData(byte iIndex)
	{
		m_ShowDataList.Clear();
		switch (iIndex)
		{
			case 1:
			case 2:
			case 3:
			case 4:
				if (m_PlayerData.Count >= iIndex)
				{
					m_ShowDataList.AddRange(m_PlayerData[iIndex - 1]);
				}	
				break;
			default:
				for (byte i = 0; i < m_PlayerData.Count; i ++)
				{
					m_ShowDataList.AddRange(m_PlayerData[i]);
				}	
				break;
		}
		ReSetUI();
		IntoUISet();
		// m_DataCount is recomputed as the total number of hero rows, summed in a byte.
		m_DataCount = 0;
		for (byte i = 0; i < m_ShowDataList.Count; i ++)
		{
			m_DataCount += (byte)(m_ShowDataList[i].m_HeroInjuryData.Length);
		}
		
		m_NewObj.InPutObjData(m_Panel, m_LoadCount, m_ObjInstCount, m_DataCount);
		m_SaveLastNum = m_NewObj.m_SendChangeTimes();
		m_ObjList = m_NewObj.m_SendObjData();
		
		// Only the first min(9, total) pooled rows are filled here, with 1-based positions set
		// through m_DataIndex; Update fills rows later as the slider moves.
		for(int i = 0; i < m_ObjInstCount && i < m_DataCount; i ++)
		{
			m_DataIndex = i + 1;
			ObjUpData(i);			
		}		
	}

	private int DataSort()
	{
		return 0;
	}

	/// <summary>
	/// Adds up hero counts entry by entry until the running sum reaches m_DataIndex, then converts
	/// that to a 0-based hero index in the entry. With counts 3 and 2 and position 4, the sum hits
	/// 5 at the second entry and the index is 2 - (5 - 4) - 1 = 0.
	/// </summary>
	private void ObjUpData(int iIndex)
	{
		GameObject tObj = m_ObjList[iIndex];
		C_PlayerInjury tPInjury = new C_PlayerInjury();
		int tIIndex = 0;
		
		for (byte i = 0; i < m_ShowDataList.Count; i ++)
		{
			tIIndex += m_ShowDataList[i].m_HeroInjuryData.Length;
			if (tIIndex >= m_DataIndex)
			{
				tPInjury = m_ShowDataList[i];
				tIIndex = m_ShowDataList[i].m_HeroInjuryData.Length - (tIIndex - m_DataIndex) - 1;
				break;
			}
		}
		
		MInjury tInjury = tObj.GetComponent<MInjury>();
		if (tPInjury == null)
		{
			D.LogWarning("NoData");
			return;
		}
		tInjury.ShowHero(tPInjury.m_PlayerIndex, (byte)tPInjury.m_HeroInjuryData[tIIndex].heroID, tPInjury.m_HeroInjuryData[tIIndex].Level, tPInjury.m_playerName);
		tInjury.StarColor(tPInjury.m_HeroInjuryData[tIIndex].Class);
		tInjury.BooldBar(tPInjury.m_HeroInjuryData[tIIndex].HP_Max, tPInjury.m_HeroInjuryData[tIIndex].HP_Left);
		tInjury.InjuryOutput(tPInjury.m_HeroInjuryData[tIIndex].hurt);
	}
	
	private void ReSetUI()
	{
		if (m_NewObj != null)
		{
			m_NewObj.ResetData();
			m_NewObj.ResetUI();
		}
	}
	
	private void ReSetData()
	{
		if (m_PlayerData != null)
		{
			m_PlayerData.Clear();
		}
	}
	
	/// <summary>
	/// Polls the slider every frame and takes m_DataIndex from its current index. A rising change
	/// counter refreshes slot (count - 1) % 9 and a falling one refreshes slot count % 9, so going
	/// from 9 to 10 and from 10 to 9 both refresh slot 0.
	/// </summary>
	private void Update()
	{
		if (m_NewObj != null)
		{
			m_NewObj.ReData();
			m_DataIndex = m_NewObj.m_SendIndex();
			if (m_NewObj.m_SendChangeTimes() > m_SaveLastNum)
			{
				ObjUpData((m_NewObj.m_SendChangeTimes() - 1) % m_ObjInstCount);	
				m_SaveLastNum = m_NewObj.m_SendChangeTimes();
			}
			else if (m_NewObj.m_SendChangeTimes() < m_SaveLastNum)
			{
				ObjUpData(m_NewObj.m_SendChangeTimes() % m_ObjInstCount);	
				m_SaveLastNum = m_NewObj.m_SendChangeTimes();
			}
		}
	}
}

public class C_PlayerInjury
{
	public byte m_PlayerIndex = 0;
	public string m_playerName;
	public sHeroInjuryData[] m_HeroInjuryData = null;
	
	/// <summary>
	/// MemberwiseClone copies field values, so the copy shares the same m_HeroInjuryData array and
	/// name string.
	/// </summary>
	public C_PlayerInjury ShallowCopy()
	{
		return (C_PlayerInjury) MemberwiseClone();
	}
}
