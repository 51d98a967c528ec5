/*
 * One product cell in the mall. Init must run first: it takes an item frame from UIFrame once and
 * places it in the cell. SetItemInfo fills the frame, name and price, and UpdateAction reads the
 * sold-out tag and remaining count from Mall for the current product and shop position.
 */
using System;
using UnityEngine;

/// <summary>
/// 商城的一格商品: 道具框、名稱、價格與售完標籤.
/// </summary>
public class UIMallItem : MonoBehaviour
{
	public Transform m_ItemFramePos;		// 道具框放的位置
	public UILabel m_ItemNameLabel;
	public UILabel m_PriceLabel;
	public UILabel m_ItemRemainNumLabel;	// 還可購買的數量
	public UISprite m_TagSprite;			// 售完

	public ushort m_ShopItemID;
	public int m_SecretItemIndex;			// 神秘/遠征商店中的位置(從 1 起), 其他商店為 0
	public uint m_WelfareID;				// 福利商品: 商城商品 ID
	public ushort m_MallEventID;			// 福利商品: 福利活動 ID

	private UIItemFrame m_ItemFrame;
	private MallData m_MallData;

	public void Init()
	{
		// Repeated calls do nothing once a frame is attached, so a cell never gets two frames.
		if (m_ItemFrame != null)
		{
			return;
		}
		GameObject frame = UIs.GetUI<UIFrame>().GetItemFrameObj(true);
		// The local position and scale are reset after parenting, so the frame sits exactly on the
		// marker whatever transform it had before.
		frame.transform.parent = m_ItemFramePos;
		frame.transform.localPosition = Vector3.zero;
		frame.transform.localScale = Vector3.one;
		frame.SetActive(true);
		m_ItemFrame = frame.GetComponent<UIItemFrame>();
	}

	public void SetItemInfo(MallData iMallData, int iSecretItemIndex = 0)
	{
		m_MallData = iMallData;
		m_ShopItemID = iMallData.id;
		m_SecretItemIndex = iSecretItemIndex;
		m_ItemFrame.SetMallItemIcon(iMallData);
		ItemData item;
		// An item id missing from the item data leaves the name blank.
		m_ItemNameLabel.text = Singleton<Data>.Inst.itemData.TryGetValue((ushort)iMallData.itemId, out item) ? Text.Get(item.name) : string.Empty;
		// The discounted price is shown only while IsInDiscountTime holds; otherwise the original
		// price is shown.
		m_PriceLabel.text = (iMallData.IsInDiscountTime() ? iMallData.discountPrice : iMallData.originPrice).ToString();
		UpdateAction();
	}

	/// <summary>購買紀錄更新了: 重新看是否售完與還可買幾個.</summary>
	public void UpdateAction()
	{
		bool soldOut = Singleton<Mall>.Inst.Check_SoldOut(m_MallData, m_SecretItemIndex);
		m_TagSprite.gameObject.SetActive(soldOut);
		m_ItemRemainNumLabel.text = Singleton<Mall>.Inst.Get_CanBuyLimitNum(m_MallData, m_SecretItemIndex).ToString();
	}
}
