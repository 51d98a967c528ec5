/*
 * Shows per-hero HP and damage for one recorded fight, with the own hero and the opponent's hero
 * side by side in each row. The fight is chosen by an Int32 index in paramList[0], kept from the
 * previous open if none is given. That index picks both sides' hero arrays from CArenaData. The
 * row count is the larger side's count, and Update refreshes recycled cells as the list scrolls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIInjury_Statistics : UIController
{
	public GameObject m_InstObj;		//實際上的物件
	public Transform m_Panel;			//容器atm
	
	UIGrid m_ObjGrid;				//格位
	SlideGUI m_NewObj;				//產生格
	List<GameObject> m_ObjList;		//抓取物件
	
	int m_DataIndex = 0;			//在哪個資料數
	int m_SaveLastNum = 0;			//操作滑動
	byte m_DataCount = 251;			//最大資料量

	SArenaFireHeroInfo[] m_MyHeroData;				//自己的全部英雄
	SArenaFireHeroInfo[] m_CompetitorHeroData;		//對手的全部英雄
	SArenaFireHeroInfo m_EmptyData;					//空值
	Vector2 m_Position;							//做位移滑動回位用
	Vector2 m_Offset;							//做回位滑動用
	
	int m_LoadCount = 3;					//格位上下加載數
	int m_ObjInstCount = 9;				//產生的格位數

	/// <summary>
	/// Starts at -1 until the first parameter arrives; a later open without parameters reuses the
	/// last index.
	/// </summary>
	Int32 m_StatisticsIndex = -1;					//點到Btn依照傳入

	protected override void OnLoadComplete()
	{
		base.OnLoadComplete();
	}
	//開啟時==
	protected override void OnOpenUI(bool callByPrevius, object[] paramList)
	{
		if(paramList.Length > 0)
		{
			// paramList[0] must be a boxed int; unboxing any other type throws.
			m_StatisticsIndex = (Int32)paramList[0];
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
		// Unlike the battle history, this screen restores the panel position on every open.
		IntoUISet();
		// MaxCount also reloads both hero arrays through CatchData, so they are current before the
		// cells are filled.
		m_DataCount = MaxCount();
		m_NewObj.InPutObjData(m_Panel, m_LoadCount, m_ObjInstCount, m_DataCount);
		m_SaveLastNum = m_NewObj.m_SendChangeTimes();
		m_ObjList = m_NewObj.m_SendObjData();
		
		for (int i = 0; (i < m_ObjInstCount) && (i < m_DataCount); i++)
		{
			m_DataIndex = i+1;
			ObjUpData(i);
		}
		base.OnOpenUI(callByPrevius, paramList);
	}
	//抓取可用資料
	void CatchData()
	{
		m_MyHeroData = Singleton<CArenaData>.Inst.m_FireInfoMyHeroData[m_StatisticsIndex];			//自己
		m_CompetitorHeroData = Singleton<CArenaData>.Inst.m_FireInfoMCompetitorHeroData[m_StatisticsIndex];//對手
		m_EmptyData = new SArenaFireHeroInfo();							//空的
		m_EmptyData.Init();

	}
	//計算出最大值
	byte MaxCount()
	{
		CatchData();
		int mMyHeroCount = m_MyHeroData.Length;							//自己的數量
		int mCompetitorCount = m_CompetitorHeroData.Length;							//對方的數量
		
		// Rows follow the longer side: 5 own heroes against 3 opponents gives 5 rows.
		byte mMaxCount = (byte)(mMyHeroCount > mCompetitorCount ? mMyHeroCount : mCompetitorCount);			//最大數量
		return mMaxCount;
	}
	//設定此UI採用的資料位置
	void IntoUISet()
	{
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
	//關閉改成重置
	public void Click_Back()
	{
		ReSetUI();
		UIs.CloseUI<UIInjury_Statistics>();
		D.Log("關閉");
	}
	//物件資料更新
	void ObjUpData(int iIndex)
	{
		GameObject mObj = m_ObjList[iIndex];						//拿到物件

		// A side with fewer heroes than the row number gets m_EmptyData: with 3 opponents, row 4
		// uses the empty entry for the opponent half.
		SArenaFireHeroInfo mMyHeroData = m_MyHeroData.Length >= m_DataIndex ? m_MyHeroData[(m_DataIndex - 1)] : m_EmptyData;							//自己
		SArenaFireHeroInfo mCompetitorHeroData = m_CompetitorHeroData.Length >= m_DataIndex ? m_CompetitorHeroData[(m_DataIndex - 1)] : m_EmptyData;		//對方
		MInjury_Statistics mInjury_Statistics = mObj.GetComponent<MInjury_Statistics>();						//物件腳本

		// A hero ID of 0 counts as absent and hides that half of the row.
		if(mMyHeroData.m_HeroID > 0)		//存在?
		{
			mInjury_Statistics.PlayerHead((byte)EHeroIndex.MyHero,(byte)mMyHeroData.m_HeroID,mMyHeroData.m_HeroLv,(EItemColor)mMyHeroData.m_HeorStar,true);	//頭像
			// Current HP is passed as the second value, which SliderBar clamps to the max before
			// computing the bar ratio.
			mInjury_Statistics.SliderBar((byte)EHeroIndex.MyHero,mMyHeroData.m_HeroMaxHP,mMyHeroData.m_HeroHP,true);	//血量
			mInjury_Statistics.InjuryValue((byte)EHeroIndex.MyHero,mMyHeroData.m_HeroGetHurt,true);	//傷害值
			mInjury_Statistics.AllObjSW((byte)EHeroIndex.MyHero,true);		//開物件群
		}
		else	//不存在
		{
			mInjury_Statistics.AllObjSW((byte)EHeroIndex.MyHero,false);		//關物件群
		}

		if(mCompetitorHeroData.m_HeroID > 0)		//存在?
		{
			mInjury_Statistics.PlayerHead((byte)EHeroIndex.CompetitorHero,(byte)mCompetitorHeroData.m_HeroID,mCompetitorHeroData.m_HeroLv,(EItemColor)mCompetitorHeroData.m_HeorStar,true);	//頭像
			mInjury_Statistics.SliderBar((byte)EHeroIndex.CompetitorHero,mCompetitorHeroData.m_HeroMaxHP,mCompetitorHeroData.m_HeroHP,true);	//血量
			mInjury_Statistics.InjuryValue((byte)EHeroIndex.CompetitorHero,mCompetitorHeroData.m_HeroGetHurt,true);	//傷害值
			mInjury_Statistics.AllObjSW((byte)EHeroIndex.CompetitorHero,true);		//開物件群
		}
		else	//不存在
		{
			mInjury_Statistics.AllObjSW((byte)EHeroIndex.CompetitorHero,false);		//關物件群
		}
	}
	//重置
	void ReSetUI()
	{
		// Only the list is reset; m_StatisticsIndex and the loaded hero arrays are kept.
		if(m_NewObj != null)
		{
			m_NewObj.ResetData();
			m_NewObj.ResetUI();
		}
	}
	//更新
	void Update()
	{
		// Same recycling rule as the other lists, with nine cells: a change count falling from 10
		// to 9 refreshes cell 0.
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
	/// <summary>我方還是敵方</summary>
	enum EHeroIndex : byte
	{
		/// <summary>我的英雄</summary>
		MyHero,	
		/// <summary>敵人打方</summary>
		CompetitorHero,
	}
}
