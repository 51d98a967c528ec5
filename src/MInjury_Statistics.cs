/*
 * Fills one row of the damage statistics list, which has two halves: index 0 for the own hero and
 * 1 for the opponent. Each half has a head frame, an HP bar and a damage label.
 * UIInjury_Statistics calls PlayerHead, SliderBar and InjuryValue for each side and then AllObjSW
 * to show or hide that side's group.
 */
using UnityEngine;
using System;


public class MInjury_Statistics : MonoBehaviour {

	public GameObject[] m_DataObj;			//要做顯示的腳本陣列 順序 = 自己 -> 對方
	public GameObject[] m_HeroPicObj;		//英雄圖顯示:自己 -> 對方
	public UISlider[] m_BarSlider;			//血量棒
    public UILabel[] m_GetInjury;			//傷害描述

	GameObject[] m_HeadObj;					//英雄頭只

    public void AllObjSW(byte iObjIndex = 0, Boolean iIsShow = true)		//過物件開關
	{
		m_DataObj[iObjIndex].SetActive(iIsShow);
    }
	/// <summary>英雄頭像</summary>
	public void PlayerHead(byte iObjIndex = 0,byte iICONID = 0,ushort iLV = 0, EItemColor iStar = EItemColor.White , Boolean iIsShow = true)
	{
		// Head frames are made on the first call, one per m_HeroPicObj slot, and the placeholder
		// pictures are hidden; later calls reuse these frames.
		if(m_HeadObj == null) 
		{
			m_HeadObj = new GameObject[(m_HeroPicObj.Length)];
			for(byte i = 0; i < m_HeadObj.Length; i++)
			{
				m_HeadObj[i] = UIs.GetUI<UIFrame>().GetHeroFrameObj();		//重製頭只
				m_HeroPicObj[i].SetActive(false);
			}
		}
		
        m_HeadObj[iObjIndex].SetActive(iIsShow);
		if(!iIsShow){return;}
		
		// The frame takes the placeholder's parent and local position, so it sits where the hidden
		// picture was.
		m_HeadObj[iObjIndex].transform.parent = m_HeroPicObj[iObjIndex].transform.parent;
		m_HeadObj[iObjIndex].transform.localScale = Vector3.one;
		m_HeadObj[iObjIndex].transform.localPosition = m_HeroPicObj[iObjIndex].transform.localPosition;
		m_HeadObj[iObjIndex].GetComponent<BoxCollider>().enabled = false;
		UIHeroFrame mSourceInst = m_HeadObj[iObjIndex].GetComponent<UIHeroFrame>();
		mSourceInst.m_LVLabel.text = iLV.ToString();					//等級
		mSourceInst.m_LVObj.SetActive(iLV > 0);
		mSourceInst.SetRelationHeroPic(iICONID);						//圖片
		mSourceInst.m_MaskObj.SetActive(false);
		// White uses plain white; any other rarity is looked up in Consts.Unity_Rare_ColorAy by
		// its byte value.
		if(iStar == EItemColor.White){mSourceInst.m_FrameColorSprite.color = Color.white;}	//底色
		else												{mSourceInst.m_FrameColorSprite.color = Consts.Unity_Rare_ColorAy[(byte)iStar];}
		m_HeadObj[iObjIndex].SetActive(true);			//最後開啟
	}
	/// <summary>血量棒</summary>
	public void SliderBar(byte iIndex = 0, UInt32 iHPMax = 0, UInt32 iHPMin = 0, Boolean iIsShow = true)
	{
		m_BarSlider[iIndex].SetActive(iIsShow);	
		if(!iIsShow){return;}
		// Current HP above max is clamped so the bar never passes full: max 1000 with current 250
		// gives 0.25, and current 1200 gives 1.
		if(iHPMin > iHPMax) 
		{
			iHPMin = iHPMax;
			D.Log("最小值比最大值大");
		}
		float mHpBarValue = (float)iHPMin / (float)iHPMax;
		m_BarSlider[iIndex].value = mHpBarValue;

    }
	/// <summary>傷害數值</summary>
	public void InjuryValue(byte iIndex = 0, UInt32 iInjuryValue = 0, Boolean iIsShow = true)
    {
        m_GetInjury[iIndex].SetActive(iIsShow);
		if(!iIsShow){return;}
        m_GetInjury[iIndex].text = iInjuryValue.ToString();
    }
}
