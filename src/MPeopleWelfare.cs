/*
 * Shows the server-wide purchase rewards. On first use, SetInit builds an item frame per position
 * and binds each claim button. It then shows each tier's first reward, and shows its button only
 * when that tier can be claimed. OnClick_Get maps the tapped button back to the list entry at the
 * same index, checks again and sends the claim.
 */
using System;
using UnityEngine;

/// <summary>
/// 全民福利: 全服購買總數達到各檔目標後可領的獎勵.
/// </summary>
public class MPeopleWelfare : MonoBehaviour
{
	public UILabel m_Lab_BuyCount;			// 全服購買總數
	public Transform[] m_ItemFramePos;		// 每一檔一格, 依列表順序
	public UIButton[] m_Btn_Get;
	public UITexture m_Texture;

	private UIItemFrame[] m_ItemFrames;

	public void SetInit()
	{
		var list = Singleton<Welfare_Surprise>.Inst.m_PeopleWelfareList;
		if (m_ItemFrames == null)
		{
			m_ItemFrames = new UIItemFrame[m_ItemFramePos.Length];
			// m_Btn_Get must have at least as many buttons as there are positions, because both
			// are indexed together.
			for (int i = 0; i < m_ItemFramePos.Length; i++)
			{
				GameObject frame = UIs.GetUI<UIFrame>().GetItemFrameObj(true);
				frame.transform.parent = m_ItemFramePos[i];
				frame.transform.localPosition = Vector3.zero;
				frame.transform.localScale = Vector3.one;
				m_ItemFrames[i] = frame.GetComponent<UIItemFrame>();
				UIEventListener.Get(m_Btn_Get[i].gameObject).onClick = OnClick_Get;
			}
		}
		for (int i = 0; i < m_ItemFrames.Length; i++)
		{
			bool has = i < list.Count && list[i].welfaredata != null && list[i].welfaredata.Length > 0;
			m_ItemFrames[i].gameObject.SetActive(has);
			m_Btn_Get[i].gameObject.SetActive(has && CanGet(list[i]));
			if (has)
			{
				m_ItemFrames[i].SetWelfare(list[i].welfaredata[0].Item_ID, list[i].welfaredata[0].Item_Count);
			}
		}
		FundBuyCount();
	}

	// 與 Welfare_Surprise.PeopleWelfare_RedDot 相同: 總數要超過目標, 且還沒領過.
	private bool CanGet(MallEventData iData)
	{
		// The count must exceed the target: with a target of 100, a count of 100 cannot claim but
		// 101 can.
		return Singleton<Welfare_Surprise>.Inst.m_BuyCount > iData.TargetNum && !Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, iData.TagID);
	}

	public void FundBuyCount()
	{
		m_Lab_BuyCount.text = Singleton<Welfare_Surprise>.Inst.m_BuyCount.ToString();
	}

	private void OnClick_Get(GameObject iObj)
	{
		// The button's index in m_Btn_Get is used as the index into the list, so buttons and list
		// entries must be in the same order.
		MallEventData data = Singleton<Welfare_Surprise>.Inst.m_PeopleWelfareList[Array.FindIndex(m_Btn_Get, b => b.gameObject == iObj)];
		if (!CanGet(data))
		{
			return;
		}
		Packet packet = Packet.GetTemp();
		packet.Add(data.Id);
		ClientSocket.Send((byte)CommandType.WELFARE, (byte)(WelfareCommand.WelfareTag + (int)data.MainKind), packet, true, true);
	}

	public void PeopleWelfare_Texture()
	{
		TextureManager.Load("BG_8012", m_Texture, ResourceManagement.ResAllocKind.OnDemand);
	}
}
