using System;
using UnityEngine;

/// <summary>
/// 搖錢樹: 活動期間的儲值決定能搖幾次; 搖一次送 22-21, 回應帶這次得到的金葉、現在階段與累積金葉.
/// </summary>
public class MMoneyTree : MonoBehaviour
{
	public UILabel m_Lab_Stage;
	public UILabel m_Lab_TotalMoney;
	public UILabel m_Lab_PayValue;			// 活動期間的儲值
	public UILabel m_Lab_GetMoney;			// 這次搖到的金葉
	public GameObject m_MsgObj;				// 搖到金葉的訊息
	public GameObject m_LeafEffectObj;		// 落葉特效

	/// <summary>正在搖樹(等回應); 這段時間不再送出.</summary>
	public bool m_IsStrat;

	public ushort m_GetMoney;
	public byte m_MoneyStage;
	public uint m_TotalMoney;

	public void SetInitMoneyTree()
	{
		m_IsStrat = false;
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
		if (m_IsStrat || !Singleton<Welfare_Surprise>.Inst.m_IsMoneyTreeOpen)
		{
			return;
		}
		m_IsStrat = true;
		ClientSocket.Send(22, 21, true, true);
	}

	public void GetLeaf()
	{
		m_LeafEffectObj.SetActive(false);
		m_LeafEffectObj.SetActive(true);
	}

	public void SetActive_Msg()
	{
		m_Lab_GetMoney.text = m_GetMoney.ToString();
		m_MsgObj.SetActive(true);
	}
}
