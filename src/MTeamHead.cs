/*
 * Shows one slot of a team-selection screen as either a hero portrait or an item frame, built on
 * first use from UIFrame and placed at m_PicPostion's spot. SetHaedPic and SetItemPic create
 * m_InstPic once and share it: whichever runs first picks whether it is a hero frame or an item
 * frame. The select and label methods then call its UIHeroFrame or UIItemFrame component.
 * OnClickSelect reads UITeamHero.m_IsExpSend. When it is false, a click adds or removes the hero
 * from the team. When it is true, a click selects the item.
 */
using UnityEngine;

public class MTeamHead : MonoBehaviour
{
	public UISprite m_PicPostion;
	public UISprite m_SelectHead;
	public UILabel m_ItemName;
	public UILabel m_ItemExport;
	public UISprite m_ItemTextBack;
	/// <summary>
	/// Zero marks an empty slot: SetHaedPic hides the icon and frame colour for it, and
	/// OnClickSelect will not remove it.
	/// </summary>
	byte m_HeroID =0;
	ushort m_ItemID = 0;
	GameObject m_InstPic;
	ItemData m_ItemData;

	/// <summary>設定頭像Pic</summary>
	public void SetHaedPic(byte iICONID)
	{
		m_HeroID = iICONID;

		if (m_InstPic == null)
		{
			UIFrame l_Inst = UIs.GetUI<UIFrame>();
			m_InstPic = l_Inst.GetHeroFrameObj();
		}
		// Unlike the item path, the hero path reparents and repositions the frame on every call,
		// not only when it is created.
		m_InstPic.transform.parent = m_PicPostion.transform.parent;
		m_InstPic.transform.localScale = Vector3.one;
		m_InstPic.transform.localPosition = m_PicPostion.transform.localPosition;
		m_InstPic.SetActive(true);

		if (m_HeroID == 0)
		{
			m_InstPic.GetComponent<UIHeroFrame>().m_IconSprite.SetActive(false);
			m_InstPic.GetComponent<UIHeroFrame>().m_FrameColorSprite.SetActive(false);
		}
		else
			m_InstPic.GetComponent<UIHeroFrame>().SetRelationHeroPic(iICONID);
	}
	/// <summary>領隊頭像顯示</summary>
	public void ShowLeader(bool iIsShow)
	{
		if (m_InstPic != null && iIsShow)
			m_InstPic.GetComponent<UIHeroFrame>().SetLeader();
		else if (m_InstPic != null && !iIsShow)
			m_InstPic.GetComponent<UIHeroFrame>().CloseLeaderPic();
	}
	/// <summary>顯示選取方框</summary>
	public bool SelectBox()
	{
		// There is no null check here, so a hero frame must already exist from SetHaedPic.
		return m_InstPic.GetComponent<UIHeroFrame>().m_SelectObj.activeSelf;
	}
	/// <summary>設定頭像選取方塊</summary>
	public void SelectBoxOnOff(bool iIsStatus)
	{
		if (m_InstPic != null)
			m_InstPic.GetComponent<UIHeroFrame>().SetSelect(iIsStatus);
	}
	/// <summary>設定經驗丹Pic</summary>
	public void SetItemPic(ushort iICONID, ushort iCount = 1)
	{
		m_ItemID = iICONID;
		if (m_InstPic == null)
		{
			UIFrame l_Inst = UIs.GetUI<UIFrame>();
			m_InstPic = l_Inst.GetItemFrameObj(true, false, true, false, false, true);
			m_InstPic.transform.parent = m_PicPostion.transform.parent;
			m_InstPic.transform.localScale = Vector3.one;
			m_InstPic.transform.localPosition = m_PicPostion.transform.localPosition;
			// The item frame's collider is turned off right after creation, and this is done only
			// once.
			m_InstPic.GetComponent<BoxCollider>().enabled = false;
		}
		m_InstPic.SetActive(true);
		m_InstPic.GetComponent<UIItemFrame>().SetCommonInfoItem(iICONID, false, iCount);
		// A count of 0 or 1 hides the number label. The default of 1 shows no number, while 5
		// shows it.
		if (iCount <= 1)
		{
			m_InstPic.GetComponent<UIItemFrame>().m_ItemNumLabel.SetActive(false);
		}
	}
	/// <summary>顯示物件選取方框</summary>
	public void SelectItemBox(bool iIsBox = false)
	{
		m_InstPic.GetComponent<UIItemFrame>().SetSelect(iIsBox);
	}
	/// <summary>是否有選取經驗丹</summary>
	public bool IsSelectItemBox()
	{
		if (m_InstPic == null)
		{
			return false;
		}
		return m_InstPic.GetComponent<UIItemFrame>().m_SelectObj.activeSelf;
	}
	/// <summary>選取經驗丹後的說明</summary>
	private void ItemHint()
	{
		if (m_ItemID != 0)
		{
			if (m_ItemID == 0)
			{
				return;
			}
			else
				UIs.current.OpenPropsHint(m_InstPic, m_ItemID);
		}
	}
	/// <summary>顯示經驗丹Label</summary>
	public void ShowItemLabel(bool iIsShow = false)
	{
		if (m_ItemName == null)
			return;
		// The id is a ushort, so this test only catches zero, which forces the labels hidden.
		if (m_ItemID <= 0)
			iIsShow = false;
		m_ItemName.SetActive(iIsShow);
		m_ItemExport.SetActive(iIsShow);
		m_ItemTextBack.SetActive(iIsShow);
		if (!iIsShow || m_ItemID == 0)
			return;
		m_ItemData = Singleton<Data>.Inst.itemData[m_ItemID];
		m_ItemName.text = Text.Get(m_ItemData.name);
		// The item's colour enum is cast to byte and used as an index into the rarity colour
		// table.
		m_ItemName.color = Consts.Unity_Rare_ColorAy[(byte)m_ItemData.color];
		// The value of the item's second effect entry is formatted into text 2252.
		m_ItemExport.text = string.Format(Text.Get(2252), m_ItemData.effects[1].value);
	}
	/// <summary>頭像Box按下後 取消或增加team人數</summary>
	public void OnClickSelect()
	{
		if (!UIs.GetUI<UITeamHero>().m_IsExpSend)
		{
			D.Log("選倒了 ID: " + m_HeroID);
			// If the box is already selected, the click removes the hero. The leader is refused
			// with a message, and an empty slot does nothing.
			if (SelectBox())
			{
				if (UIs.GetUI<UITeamHero>().IsTeamLeader(m_HeroID))
				{
					UIs.AddCenterMessage(Text.Get(2237));
					return;
				}
				else if (m_HeroID == 0)
				{
					D.Log("空格!!沒隊員");
					return;
				}
				else
					UIs.GetUI<UITeamHero>().DelMember(m_HeroID);
			}
			else
			{
				// UITeamHero is told first, then asked whether a leader is selected. If one is,
				// the box stays off and the message shows.
				UIs.GetUI<UITeamHero>().SetSelect(m_HeroID);
				if (UIs.GetUI<UITeamHero>().m_IsSelectLeader())
				{
					UIs.AddCenterMessage(Text.Get(2237));
					return;
				}
				SelectBoxOnOff(true);
			}
		}
		else
		{
			// An item that is already selected, or an empty item slot, is ignored. Otherwise the
			// screen clears the other item boxes for this id, and then this box turns on.
			if (IsSelectItemBox() || m_ItemID == 0)  return;
			UIs.GetUI<UITeamHero>().CloseSelectItemBox(m_ItemID);
			SelectItemBox(true);
			D.Log("嗯 這是經驗丹 頭頭扭");
		}
	}
}
