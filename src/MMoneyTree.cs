/*
 * Drives the money tree panel. SetInitMoneyTree writes the stage and total from the current
 * fields, hides the message and the leaf effect, and shows the role's deposit. OnClick_Shake sends
 * the current stage, but only while the event is open. GetLeaf and SetActive_Msg show the effect
 * and the gained amount, which m_GetMoney must already hold.
 */
using System;
using UnityEngine;

/// <summary>
/// 搖錢樹: 活動期間的儲值決定能搖幾次; 搖一次送 22-21 帶現在階段, 回應帶這次得到的金葉、現在階段與累積金葉
/// (階段不符時只回伺服器的現在階段).
/// </summary>
public class MMoneyTree : MonoBehaviour
{
	public UILabel m_Lab_Stage;
	public UILabel m_Lab_TotalMoney;
	public UILabel m_Lab_PayValue;			// 活動期間的儲值
	public UILabel m_Lab_GetMoney;			// 這次搖到的金葉
	public GameObject m_MsgObj;				// 搖到金葉的訊息
	public GameObject m_LeafEffectObj;		// 落葉特效

	public bool m_IsStrat;

	public ushort m_GetMoney;
	public byte m_MoneyStage;
	public uint m_TotalMoney;

	public void SetInitMoneyTree()
	{
		m_Lab_Stage.text = m_MoneyStage.ToString();
		m_Lab_TotalMoney.text = m_TotalMoney.ToString();
		m_MsgObj.SetActive(false);
		m_LeafEffectObj.SetActive(false);
		GetPayValue();
	}

	public void GetPayValue()
	{
		m_Lab_PayValue.text = Singleton<Role>.Inst.roleData.DepositCash.ToString();
	}

	public void OnClick_Shake()
	{
		if (!Singleton<Welfare_Surprise>.Inst.m_IsMoneyTreeOpen)
		{
			return;
		}
		Packet packet = new Packet();
		packet.Add(m_MoneyStage);
		ClientSocket.Send(22, 21, packet, true, true);
	}

	public void GetLeaf()
	{
		// Turning the effect off and then on again makes its enable run anew, even if it was
		// already showing.
		m_LeafEffectObj.SetActive(false);
		m_LeafEffectObj.SetActive(true);
	}

	public void SetActive_Msg()
	{
		m_Lab_GetMoney.text = m_GetMoney.ToString();
		m_MsgObj.SetActive(true);
	}
}
