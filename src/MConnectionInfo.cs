/*
 * Shows the relation list of the hero selected in the role more-info panel. Opening it hides the
 * other panels, runs Init once to record the list's start position and hide the template row, and
 * then reads the hero's relations from the data table. Rows are cloned from the template only when
 * the parent has fewer children than relations, and rows beyond the relation count are hidden.
 * Scrolling is enabled above three relations, and the list is moved back to its start on every
 * display.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 俠客關係資訊UI控管
/// </summary>
public class MConnectionInfo : MonoBehaviour
{
	/// <summary>
	/// Relations that fit without scrolling; more than this enables the scroll view.
	/// </summary>
	private const int m_MaxRelationDisplayNum = 3;
	
	// 顯示名字的節點初始字詞
	private const string HeroRelation_Prefix = "HeroRelation_";
	
	public GameObject m_HeroRelationSample;
	public GameObject m_HeroRelationParentObj;
	
	public UILabel m_Label_Value;
	
	public UIScrollView m_ScrollViewControl;
	
	private bool m_IsInit				= false;
	
	private Vector3 m_ScrollOriginPos	= new Vector3();
	
	private List<MHeroRelationFrame> m_HeroRelationList = new List<MHeroRelationFrame>();

	public UIRoleMoreInfo	m_UIRoleMoreInfo;
	
	
	private void Init()
	{
		if(m_IsInit)
		{
			return;
		}
		
		m_ScrollOriginPos = m_HeroRelationParentObj.transform.localPosition;
		m_HeroRelationSample.SetActive(false);
		m_IsInit = true;
	}
	
	public void DisplayCurrentHeroRelation()
	{
		// m_RoleID is cast to byte, keeping only its low 8 bits, before indexing the hero table.
		byte wHeroID = (byte)m_UIRoleMoreInfo.m_RoleID;
		
		D.Log("顯示目前的俠客資料, 俠客ID : " + wHeroID);

		DisplayHeroRelation(wHeroID);
	}
	
	private void DisplayHeroRelation(byte iHeroID)
	{
		// 取得對應的俠客資料
		HeroData wHeroData = Singleton<Data>.Inst.m_HeroData[iHeroID];
		
		// Rows are only added, never removed, so a hero with fewer relations reuses existing rows
		// and the loop hides the rest.
		if(m_HeroRelationParentObj.transform.childCount < wHeroData.Relations.Length)
		{
			Function.GenerateObjsToScrollViewParent<MHeroRelationFrame>(wHeroData.Relations.Length, m_HeroRelationParentObj, m_HeroRelationSample, EMovementDirection.Vertical, HeroRelation_Prefix, m_HeroRelationList);
		}
		
		//遍歷每個覈心關係節點UI
		for (int i=0; i < m_HeroRelationList.Count; i++)
		{
			MHeroRelationFrame wMHeroRelationFrame = m_HeroRelationList[i];
			
			// 小於該俠客擁有的核心關係數量則顯示
			if(i < wHeroData.Relations.Length)
			{
				wMHeroRelationFrame.SetHeroRelationDisplay(wHeroData.Relations[i], iHeroID, (ushort)i);
				
				wMHeroRelationFrame.SetActive(true);
			}
			else
			{
				wMHeroRelationFrame.SetActive(false);
			}
		}
		
		// 如果規定數量(不能被拉出空間外)大於給定的節點數量
		if(wHeroData.Relations.Length > m_MaxRelationDisplayNum)
		{
			m_ScrollViewControl.enabled = true;
		}
		else
		{
			m_ScrollViewControl.enabled = false;
		}
		
		// (以俠客ID取得全角色關係加成敘述)
		m_Label_Value.text = Singleton<Warrior>.Inst.GetRelationExtraEffectDescription(iHeroID);
		
		ResetScrollViewPos();
	}

	// 復原ScrollView的位置
	private void ResetScrollViewPos()
	{
		// Both the clip offset and the position are restored, since NGUI scrolling moves the panel
		// and shifts its clip offset together.
		m_HeroRelationParentObj.GetComponent<UIPanel>().clipOffset = Vector2.zero;
		
		m_HeroRelationParentObj.transform.localPosition = m_ScrollOriginPos;
	}
	
	public void OnUIConnectionInfo()
	{
		D.Log("---------角色關連----------");
		m_UIRoleMoreInfo.SetTopLabelData(ERoleMoreInfo.UIConnectionInfo, Text.Get(246), m_UIRoleMoreInfo.m_RoleID, false);
		
		m_UIRoleMoreInfo.CloseUI ();
		
		gameObject.SetActive(true);
		m_UIRoleMoreInfo.m_State = ERoleMoreInfo.UIConnectionInfo;
		
		if(!m_IsInit)
		{
			Init();
		}
		
		DisplayCurrentHeroRelation();
	}
	
	public void OffUIConnectionInfo()
	{
		m_UIRoleMoreInfo.m_UIMoreInfo.OnUIMoreInfo ();
	}
}
