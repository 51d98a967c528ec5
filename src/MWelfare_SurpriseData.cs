/*
 * Handles one row of the recharge and spending reward lists. Init must run once before SetData; it
 * creates an item frame per position and binds the claim button. SetData writes the target text,
 * shows each reward with a nonzero item ID, and switches between the claim button and the received
 * marker based on the claimed flag. A tap passes this row's object to UIWelfare_Surprise.
 */
using System;
using UnityEngine;

/// <summary>
/// 每日/累計充值、消費列表的一列: 目標、獎勵與領取按鈕.
/// </summary>
public class MWelfare_SurpriseData : MonoBehaviour
{
	public UILabel m_Lab_Target;
	public UIButton m_Btn_Receive;
	public GameObject m_ReceivedObj;		// 已領取
	public Transform[] m_ItemFramePos;		// 獎勵道具框的位置

	public uint m_WelfareID;
	public byte m_MainKind;

	private UIItemFrame[] m_ItemFrames;

	public void Init()
	{
		m_ItemFrames = new UIItemFrame[m_ItemFramePos.Length];
		for (int i = 0; i < m_ItemFramePos.Length; i++)
		{
			GameObject frame = UIs.GetUI<UIFrame>().GetItemFrameObj(true);
			frame.transform.parent = m_ItemFramePos[i];
			frame.transform.localPosition = Vector3.zero;
			frame.transform.localScale = Vector3.one;
			m_ItemFrames[i] = frame.GetComponent<UIItemFrame>();
		}
		UIEventListener.Get(m_Btn_Receive.gameObject).onClick = OnClick_Receive;
	}

	public void SetData(MallEventData iData, int iIndex)
	{
		m_WelfareID = iData.Id;
		m_MainKind = iData.MainKind;
		// The table text is a format string, and TargetNum fills its first placeholder.
		m_Lab_Target.text = string.Format(Text.Get(iData.TitleID_Str1), iData.TargetNum);
		for (int i = 0; i < m_ItemFrames.Length; i++)
		{
			// A slot is shown only when the reward list has an entry at that index with a nonzero
			// item ID.
			bool hasItem = iData.welfaredata != null && i < iData.welfaredata.Length && iData.welfaredata[i].Item_ID != 0;
			m_ItemFrames[i].gameObject.SetActive(hasItem);
			if (hasItem)
			{
				m_ItemFrames[i].SetWelfare(iData.welfaredata[i].Item_ID, iData.welfaredata[i].Item_Count);
			}
		}
		// The claimed flag decides which one is visible, so exactly one of the button and the
		// marker shows.
		bool received = Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, iData.TagID);
		m_ReceivedObj.SetActive(received);
		m_Btn_Receive.gameObject.SetActive(!received);
	}

	// 領取按鈕在列的底下, 交給 UIWelfare_Surprise 用這一列的資料送出.
	private void OnClick_Receive(GameObject iObj)
	{
		// The row object itself is passed, carrying the m_WelfareID and m_MainKind that SetData
		// set.
		UIs.GetUI<UIWelfare_Surprise>().GetRecive_Onclick(gameObject);
	}
}
