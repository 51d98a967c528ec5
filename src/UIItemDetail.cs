/*
 * Builds an item detail popup with up to three stacked sections: recipes tied to the item, heroes
 * that use it, and places to obtain it. OnLoadComplete runs Init once. Init attaches an item frame
 * and a hero frame to two row templates, then clones 16 rows per section from the templates. Each
 * OnOpenUI calls SetDetailInfo, which fills or hides the pooled rows, stacks the sections with a
 * running Y offset and decides whether scrolling is needed. Clicking a source row maps it back to
 * the same index in m_DetailDataList and opens the matching menu, stage or mall before closing the
 * popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIItemDetail : UIController
{
	/// <summary>
	/// Rows sit in two columns 195 apart, with 60 per row and at most 16 rows per section.
	/// Scrolling turns on above 12 counted units.
	/// </summary>
	public const int SCROLLVIEW_ENABLE_COUNT = 12;
	public const int MAX_ITEM_NUM = 16;
	public const int SCROLL_START_Y = 175;
	public const int ITEM_ROW_NUM = 2;
	
	public const int ITEM_START_POS_X = -75;
	public const int ITEM_START_POS_Y = -60;
	
	public const int ITEM_GAP_X = 195;
	public const int ITEM_GAP_Y = 60;
	
	public const int ITEM_IN_BAKOBJ_X = -90;

	public GameObject m_CloseBtn;
	public GameObject m_BGObj;
    public GameObject m_NormalBakObj;
    public GameObject m_HeroBakObj;
	public GameObject m_SourceBakObj;	
	public GameObject m_CombineObj;
	public GameObject m_HeroObj;
	public GameObject m_SourceObj;
	public GameObject m_NoDetailLabelObj;
	
	public UIScrollView m_ScrollViewScript;

	/// <summary>
	/// Pooled rows are created once in InitDetailItem, and source slot i shows m_DetailDataList[i].
	/// </summary>
	List<GameObject> m_CombineObjList;
	List<GameObject> m_HeroObjList;
	List<GameObject> m_SourceObjList;
	List<DetailItemData> m_DetailDataList;

	protected override void OnLoadComplete()
	{
		base.OnLoadComplete();
		Init();
	}
	
	protected override void OnOpenUI(bool callByPrevius, object[] paramList)
	{
		// The first parameter must be a boxed ushort; unboxing any other type throws
		// InvalidCastException.
		ushort iItemID = (ushort)paramList[0];
		SetDetailInfo(iItemID);
		base.OnOpenUI(callByPrevius, paramList);
	}	

	/// <summary>
	/// InitBakItemFrame runs before InitDetailItem so that every cloned row already contains the
	/// Item or Hero child that SetDetailInfo finds by name.
	/// </summary>
	public void Init()
	{
		InitBakItemFrame();
		InitEvent();
		InitDetailItem();
		m_DetailDataList = new List<DetailItemData>();
	}

    public void InitBakItemFrame()
    {
		UIFrame tUIFrame = UIs.GetUI<UIFrame>();
        GameObject tItemFrame = tUIFrame.GetItemFrameObj(false, false, false, false, false, false, false, false);
        tItemFrame.transform.parent = m_NormalBakObj.transform;
        tItemFrame.name = "Item";
        tItemFrame.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        tItemFrame.transform.localPosition = new Vector3(-90, 0, 0);
		tItemFrame.SetActive(true);
        tItemFrame = tUIFrame.GetHeroFrameObj();
        tItemFrame.transform.parent = m_HeroBakObj.transform;
        tItemFrame.name = "Hero";
        tItemFrame.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        tItemFrame.transform.localPosition = new Vector3(-90, 0, 0);
		tItemFrame.SetActive(true);
    }
	
	public void InitDetailItem()
	{
		//Combine
		m_CombineObjList = new List<GameObject>();
		GameObject tObj;
		for (int i = 0; i < MAX_ITEM_NUM; i++)
		{
			tObj = Instantiate(m_NormalBakObj, Vector3.zero, Quaternion.identity) as GameObject;
			tObj.transform.parent = m_CombineObj.transform;
			tObj.transform.localScale = Vector3.one;
			// Slot i goes to x = -75 + (i % 2) * 195 and y = -60 - (i / 2) * 60, so slot 5 lands
			// at (120, -180).
			tObj.transform.localPosition = new Vector3((ITEM_START_POS_X + (i % 2) * ITEM_GAP_X), (ITEM_START_POS_Y - (i / 2) * ITEM_GAP_Y), -10);
			m_CombineObjList.Add(tObj);
		}
		//Hero
		m_HeroObjList = new List<GameObject>();
		for (int i = 0; i < MAX_ITEM_NUM; i++)
		{
			tObj = Instantiate(m_HeroBakObj, Vector3.zero, Quaternion.identity) as GameObject;
			tObj.transform.parent = m_HeroObj.transform;
			tObj.transform.localScale = Vector3.one;
			tObj.transform.localPosition = new Vector3((ITEM_START_POS_X + (i % 2) * ITEM_GAP_X), (ITEM_START_POS_Y - (i / 2) * ITEM_GAP_Y), -10);
			m_HeroObjList.Add(tObj);
		}
		//Source
		m_SourceObjList = new List<GameObject>();
		for (int i = 0; i < MAX_ITEM_NUM; i++)
		{
			tObj = Instantiate(m_SourceBakObj, Vector3.zero, Quaternion.identity) as GameObject;
			tObj.transform.parent = m_SourceObj.transform;
			tObj.transform.localScale = Vector3.one;
			tObj.transform.localPosition = new Vector3((ITEM_START_POS_X + (i % 2) * ITEM_GAP_X), (ITEM_START_POS_Y - (i / 2) * ITEM_GAP_Y), -10);
			// Only source rows are clickable. All 16 share one handler, which works out which row
			// fired.
			UIEventListener.Get(tObj).onClick = OnSourceBtnClick;
			m_SourceObjList.Add(tObj);
		}
	}
	
	public void InitEvent()
	{
		// The close button and the background both close the popup.
		UIEventListener.Get(m_CloseBtn).onClick = OnCloseBtnClicked;
		UIEventListener.Get(m_BGObj).onClick = OnCloseBtnClicked;
	}

	public void OnCloseBtnClicked(GameObject iObj)
	{
		UIs.CloseUI<UIItemDetail>();
	}
	
	public void SetDetailInfo(ushort iItemID)
	{
		UILabel tLabel;
		int tIndex = 0;
		float tOffsetY = 0;
		string tStr = string.Empty;
		//有沒有內容
		bool tIsHave = false;
		//物品源
		ushort[] tVMergeKey = Singleton<Data>.Inst.syntheticMaterialKeyArray.Get(iItemID);
		List<MergeData> tMergeData = new List<MergeData>();
		if (tVMergeKey != null && tVMergeKey.Length != 0)
		{
			foreach(ushort tID in tVMergeKey) 
			{
				MergeData tMData = Singleton<Data>.Inst.mergeData[tID];
				if(tMData != null && tMergeData.Exists(Item => Item.itemStrId == tMData.itemStrId) == false)
				{
					tMergeData.Add(tMData);
				}
			}
		}
		else
		{
			foreach (KeyValuePair<ushort, MergeData> _Data in Singleton<Data>.Inst.mergeData)
			{
				if (System.Array.Exists(_Data.Value.materialData, Item => Item.materialID == iItemID)
					&& tMergeData.Exists(Item => Item.itemStrId == _Data.Value.itemStrId) == false)
				{
					tMergeData.Add(_Data.Value);
				}
			}
		}
		if (tMergeData.Count != 0)
		{
			// Recipes beyond the 16th are collected but not shown, and unused slots are hidden.
			for (int i = 0; i < MAX_ITEM_NUM; i++)
			{
				if (i < tMergeData.Count)
				{
					m_CombineObjList[i].FindChild("Item").GetComponent<UIItemFrame>().SetCommonInfoItem(tMergeData[i].itemId, false);					
					
					tLabel = m_CombineObjList[i].FindChild("Label").GetComponent<UILabel>();
					ItemUtil.SetItemLabelName(tLabel, tMergeData[i].itemId);
					ItemUtil.SetItemLabelColor(tLabel, tMergeData[i].itemId);

					m_CombineObjList[i].SetActive(true);
				}
				else
				{	
					m_CombineObjList[i].SetActive(false);
				}
			}
			m_CombineObj.SetActive(true);
			tIsHave = true;
		}
		else
		{
			m_CombineObj.SetActive(false);
		}
		// The recipe section is pinned at Y 175 whether it is shown or not.
		m_CombineObj.transform.localPosition = new Vector3(0, SCROLL_START_Y, 0);
		//英雄使用
		List<HeroEquipData> tHeroEquipData = new List<HeroEquipData>();
		for (int i = 0; i < Singleton<Data>.Inst.heroEquipListData.Count; i++)
		{
			if(System.Array.Exists(Singleton<Data>.Inst.heroEquipListData[i].useItemID, Item => Item == iItemID))
			{
				tHeroEquipData.Add(Singleton<Data>.Inst.heroEquipListData[i]);
			}			
		}
		if (tHeroEquipData.Count != 0)
		{
			for (int i = 0; i < MAX_ITEM_NUM; i++)
			{				
				if (i < tHeroEquipData.Count)
				{
					m_HeroObjList[i].FindChild("Hero").GetComponent<UIHeroFrame>().SetPropsEquipHeroPic(tHeroEquipData[i]);
				
					tLabel = m_HeroObjList[i].FindChild("Label").GetComponent<UILabel>();
					tLabel.text = Text.Get(Singleton<Data>.Inst.m_HeroData[tHeroEquipData[i].heroID].NameStrIndex);		
					// The hero's name label is colored from heroRare.
					ItemUtil.SetItemLabelColor(tLabel, tHeroEquipData[i].heroRare);
					m_HeroObjList[i].SetActive(true);
				}
				else
				{
					m_HeroObjList[i].SetActive(false);
				}
			}
			m_HeroObj.SetActive(true);
			tIsHave = true;
		}
		else
		{
			m_HeroObj.SetActive(false);
		}
		
		// Heroes drop below the recipes by (rows + 1) * 60, with the count capped at 16. Three
		// recipes give (3 / 2 + 1) * 60 = 120, plus 60 for the odd count, so 180 and heroes at Y
		// -5; four recipes also give 180.
		if (tMergeData.Count != 0)
		{
			if (tMergeData.Count > MAX_ITEM_NUM)
			{
				tIndex = MAX_ITEM_NUM;
			}
			else
			{
				tIndex = tMergeData.Count;
			}
			tOffsetY += (tIndex / ITEM_ROW_NUM + 1) * ITEM_GAP_Y;
			if (tIndex % 2 != 0)
			{
				tOffsetY += ITEM_GAP_Y;
			}
		}
		m_HeroObj.transform.localPosition = new Vector3(0, SCROLL_START_Y - tOffsetY, 0);
		//獲得來源
		m_DetailDataList = Singleton<Bag>.Inst.GetItemWhereGet(iItemID);
		if(m_DetailDataList.Count != 0)
		{
			m_SourceObj.SetActive(true);
			for (int i = 0; i < MAX_ITEM_NUM; i++)
			{
				if (i < m_DetailDataList.Count)
				{
					if (m_DetailDataList[i].m_IsFromMall == false)
					{
						ushort tSign = m_DetailDataList[i].m_StageData.m_ID;
						// Stage ids from 201 to 299 are special sources: they get an icon chosen
						// by ESpecialStageID, a centred label and no chapter line. Other stages
						// get an icon by difficulty 1 to 3 and a chapter line built from text
						// 700096 with the stage area, and their name label moves down 10.
						if (tSign > 200 && tSign < 300)
						{
							switch ((ESpecialStageID)tSign)
							{
								case ESpecialStageID.SurpriseGift:
								case ESpecialStageID.BraveAndWise:
								case ESpecialStageID.VIPBag:
								case ESpecialStageID.FirstDeposit:
								case ESpecialStageID.Achievement:
								case ESpecialStageID.DailyLogin:
									m_SourceObjList[i].FindChild("Icon").GetComponent<UISprite>().spriteName = "ICON_122";
									break;
								case ESpecialStageID.FifteenGift:
								case ESpecialStageID.LegendBag:
									m_SourceObjList[i].FindChild("Icon").GetComponent<UISprite>().spriteName = "ICON_123";
									break;
								case ESpecialStageID.GameZone:
								case ESpecialStageID.DailyMission:
								case ESpecialStageID.Trial:
									m_SourceObjList[i].FindChild("Icon").GetComponent<UISprite>().spriteName = "ICON_114";
									break;
								case ESpecialStageID.EntertainCode:
									m_SourceObjList[i].FindChild("Icon").GetComponent<UISprite>().spriteName = "ICON_116";
									break;
								case ESpecialStageID.SnatchScrap:
								case ESpecialStageID.Crusade:
									m_SourceObjList[i].FindChild("Icon").GetComponent<UISprite>().spriteName = "ICON_098";
									break;
							}
							m_SourceObjList[i].FindChild("Label").transform.localPosition = Vector3.zero;
							m_SourceObjList[i].FindChild("Label_Chapter").SetActive(false);
						}
						else
						{
							switch (m_DetailDataList[i].m_StageData.m_HardLevel)
							{
								case 1: m_SourceObjList[i].FindChild("Icon").GetComponent<UISprite>().spriteName = "ICON_089"; break;
								case 2: m_SourceObjList[i].FindChild("Icon").GetComponent<UISprite>().spriteName = "ICON_090"; break;
								case 3: m_SourceObjList[i].FindChild("Icon").GetComponent<UISprite>().spriteName = "ICON_091"; break;
							}
							m_SourceObjList[i].FindChild("Label_Chapter").GetComponent<UILabel>().text = string.Format(Text.Get(700096), m_DetailDataList[i].m_StageData.m_Area.ToString());
							m_SourceObjList[i].FindChild("Label_Chapter").SetActive(true);
							m_SourceObjList[i].FindChild("Label").transform.localPosition = new Vector3(0, -10, 0);
						}
						// Both kinds of stage take their label text from the stage name.
						m_SourceObjList[i].FindChild("Label").GetComponent<UILabel>().text = Text.Get(m_DetailDataList[i].m_StageData.m_Name);
					}
					else
					{
						// Mall sources share one icon and take their label from the mall type.
						m_SourceObjList[i].FindChild("Icon").GetComponent<UISprite>().spriteName = "ICON_097";
						switch (m_DetailDataList[i].m_MallType)
						{
							case EMallType.Cash: tStr = Text.Get(610002); break;
							case EMallType.Gold: tStr = Text.Get(610003); break;
							case EMallType.Secret: tStr = Text.Get(610004); break;
							case EMallType.Society: tStr = Text.Get(610005); break;
							case EMallType.PVP: tStr = Text.Get(80014); break;
							case EMallType.BattleAchievement: tStr = Text.Get(310010); break;
							case EMallType.Expedition: tStr = Text.Get(2435); break;
						}
						m_SourceObjList[i].FindChild("Label").GetComponent<UILabel>().text = tStr;
						m_SourceObjList[i].FindChild("Label").transform.localPosition = Vector3.zero;
						m_SourceObjList[i].FindChild("Label_Chapter").SetActive(false);
					}
					m_SourceObjList[i].SetActive(true);
				}
				else
				{
					m_SourceObjList[i].SetActive(false);
				}
			}
			tIsHave = true;
		}
		else
		{
			m_SourceObj.SetActive(false);
		}
		
		// The scroll view shows if any section has rows; otherwise the no-detail label shows. The
		// popup is activated in both cases, before the early return.
		m_ScrollViewScript.SetActive(tIsHave);
		m_NoDetailLabelObj.SetActive(!tIsHave);
		gameObject.SetActive(true);
		
		if (!tIsHave)
		{
			return;
		}
		//Source position
		if (tHeroEquipData.Count != 0)
		{
			if (tHeroEquipData.Count > MAX_ITEM_NUM)
			{
				tIndex = MAX_ITEM_NUM;
			}
			else
			{
				tIndex = tHeroEquipData.Count;
			}
			tOffsetY += (tIndex / ITEM_ROW_NUM + 1) * ITEM_GAP_Y;
			if (tIndex % 2 != 0)
			{
				tOffsetY += ITEM_GAP_Y;
			}
		}
		// tOffsetY still holds the recipe offset, so adding the hero offset puts sources below
		// both sections. With 4 recipes and 1 hero, that is 180 + 120 = 300, so sources sit at Y
		// -125.
		m_SourceObj.transform.localPosition = new Vector3(0, SCROLL_START_Y - tOffsetY, 0);
		//----Scroll
		int tDataNum = 0;
		if(tMergeData.Count != 0)
		{
			tDataNum += tMergeData.Count + 2;
			if(tDataNum % 2 != 0)
			{
				tDataNum += (2 - tDataNum % 2);
			}
		}
		if(tHeroEquipData.Count != 0)
		{
			tDataNum += tHeroEquipData.Count + 2;
			if(tDataNum % 2 != 0)
			{
				tDataNum += (2 - tDataNum % 2);
			}
		}
		if(m_DetailDataList.Count != 0)
		{
			tDataNum += m_DetailDataList.Count + 2;
		}
		SetScrollView(tDataNum);
	}
	
	/// <summary>
	/// Dragging is enabled only when the count passes 12. In every case a SpringPanel moves the
	/// scroll view back to local zero; it is started with strength 13 and then set to 8.
	/// </summary>
	public void SetScrollView(int iDataCount)
	{
		if (iDataCount > SCROLLVIEW_ENABLE_COUNT)
		{
			m_ScrollViewScript.enabled = true;
		}
		else
		{
			m_ScrollViewScript.enabled = false;
		}
		SpringPanel.Begin(m_ScrollViewScript.gameObject, Vector3.zero, 13).strength = 8;
	}
	
	public void OnSourceBtnClick (GameObject iObj)
	{
		int tIndex = -1;
		// Rows are matched by instance id; a click from an object outside the pool leaves tIndex
		// at -1 and does nothing.
		tIndex = m_SourceObjList.FindIndex(Item => Item.GetInstanceID() == iObj.GetInstanceID());
		if(tIndex != -1)
		{
			if (m_DetailDataList[tIndex].m_IsFromMall == false)
			{
				ushort tSign = m_DetailDataList[tIndex].m_StageData.m_ID;
				// Special stages open their linked menu. FifteenGift instead shows message 700121
				// while IsIn22DaysTime is true.
				if (tSign > 200 && tSign < 300)
				{
					switch ((ESpecialStageID)tSign)
					{
						case ESpecialStageID.BraveAndWise: Singleton<UILink>.Inst.OpenUI((byte)EMenu.Guild); break;
						case ESpecialStageID.FifteenGift:
							if (Singleton<Welfare>.Inst.IsIn22DaysTime())
							{
								UIs.AddCenterMessage(Text.Get(700121));
							}
							else
							{
								Singleton<UILink>.Inst.OpenUI((byte)EMenu.B_15GiftPack);
							}
							break;
						case ESpecialStageID.GameZone: Singleton<UILink>.Inst.OpenUI((byte)EMenu.GameZone); break;
						case ESpecialStageID.SurpriseGift: 
						case ESpecialStageID.FirstDeposit: 
							Singleton<UILink>.Inst.OpenUI((byte)EMenu.Pay); break;
						case ESpecialStageID.DailyMission: Singleton<UILink>.Inst.OpenUI((byte)EMenu.DailyTask); break;
						case ESpecialStageID.VIPBag: Singleton<UILink>.Inst.OpenUI((byte)EMenu.VIP_Bag); break;
						case ESpecialStageID.LegendBag: Singleton<UILink>.Inst.OpenUI((byte)EMenu.ChristmasBag); break;
						case ESpecialStageID.EntertainCode: Singleton<UILink>.Inst.OpenUI((byte)EMenu.SerialNum); break;
						case ESpecialStageID.Achievement: Singleton<UILink>.Inst.OpenUI((byte)EMenu.Achievement); break;
						case ESpecialStageID.SnatchScrap: Singleton<UILink>.Inst.OpenUI((byte)EMenu.Snatch); break;
						case ESpecialStageID.DailyLogin: Singleton<UILink>.Inst.OpenUI((byte)EMenu.DailyLogin); break;
						case ESpecialStageID.Crusade: Singleton<UILink>.Inst.OpenUI((byte)EMenu.Crusade); break;
						case ESpecialStageID.Trial: Singleton<UILink>.Inst.OpenUI((byte)EMenu.Trial); break;
					}
				}
				else
				{
					// A regular stage opens stage info only if CheckStageSign accepts its id, but
					// the popup closes either way.
					if (Singleton<Role>.Inst.CheckStageSign(tSign))
					{
						UIs.OpenUI<UIStageInfo>(EStageInfoType.MergeInfo, tSign);
					}
				}
				OnCloseBtnClicked(null);
			}
			else
			{
				if (m_DetailDataList[tIndex].m_MallType == EMallType.Society)
				{
					// The guild store needs a guild. With one, the popup closes and the store
					// opens with the origin set by whichever is visible, the role info UI checked
					// before the bag; if neither is visible, no store opens.
					if (Singleton<Society>.Inst.m_IsHaveGuild)
					{
						OnCloseBtnClicked(null);
						if (UIs.Visible<UIRoleMoreInfo>())
						{
							UIs.OpenUI<UISociety>(EGuildChildUIType.Store, EWhereToGuild.RoleMoreInfo);
						}
						else if (UIs.Visible<UIBag>())
						{
							UIs.OpenUI<UISociety>(EGuildChildUIType.Store, EWhereToGuild.Bag);
						}
					}
					else
					{
						UIs.AddCenterMessage(Text.Get(700107));
					}
				}
				else if (m_DetailDataList[tIndex].m_MallType == EMallType.PVP)
				{
					Singleton<UILink>.Inst.OpenUI((byte)EMenu.Compete);
					OnCloseBtnClicked(null);
				}
				else if (m_DetailDataList[tIndex].m_MallType == EMallType.BattleAchievement)
				{
					Singleton<UILink>.Inst.OpenUI((byte)EMenu.Confer);
					OnCloseBtnClicked(null);
				}
				else if (m_DetailDataList[tIndex].m_MallType == EMallType.Expedition)
				{
					Singleton<UILink>.Inst.OpenUI((byte)EMenu.Expedition);
					OnCloseBtnClicked(null);
				}
				else
				{
					// Any other mall type opens UIMall with the type cast to byte.
					UIs.OpenUI<UIMall>((byte)m_DetailDataList[tIndex].m_MallType);
					OnCloseBtnClicked(null);
				}
			}
		}
	}
}
