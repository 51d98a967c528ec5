/*
 * A skill button whose click goes through OnClickFashion to the callback set by SetFashion,
 * passing back the data array given with it; until a callback is set, clicks do nothing.
 * SetSkillBtn stores the skill ID, lock flag and slot index in public fields and toggles the icon,
 * lock and selection marks.
 */
using System;
using UnityEngine;

/// <summary>
/// 技能按鈕: 技能圖示、上鎖與選取框; 點擊時把 SetFashion 給的資料交回呼叫者.
/// </summary>
public class UISkillFrame : MonoBehaviour
{
	public delegate void CheckCallback(object[] iObject);

	public UISprite m_SkillIcon;
	public GameObject m_LockObj;
	public GameObject m_ChooseBox;

	public ushort m_SkillID;
	public bool m_IsLock;
	public int m_SkillIndex;

	private CheckCallback m_Callback;
	private object[] m_FashionData;

	void Awake()
	{
		UIEventListener.Get(gameObject).onClick = OnClick;
	}

	/// <summary>
	/// iSkillID 0 是空格. iChoose 顯示選取框. iFrameKind 是呼叫者所在的區塊(0: 初始與確認更換, 2: 角色技能), 按鈕本身不因它而不同.
	/// </summary>
	public void SetSkillBtn(ushort iSkillID, bool iIsLock, bool iChoose, byte iFrameKind, int iSkillIndex)
	{
		m_SkillID = iSkillID;
		m_IsLock = iIsLock;
		m_SkillIndex = iSkillIndex;
		// Skill 0 clears the icon sprite instead of looking up a picture.
		m_SkillIcon.spriteName = iSkillID == 0 ? string.Empty : Function.GetSkillPicture(iSkillID);
		m_LockObj.SetActive(iIsLock);
		m_ChooseBox.SetActive(iChoose);
	}

	public void SetFashion(CheckCallback iFashion, object[] iObject = null)
	{
		m_Callback = iFashion;
		m_FashionData = iObject;
	}

	/// <summary>與點擊相同: 交回 SetFashion 的資料.</summary>
	public void OnClickFashion()
	{
		if (m_Callback != null)
		{
			m_Callback(m_FashionData);
		}
	}

	private void OnClick(GameObject iObj)
	{
		OnClickFashion();
	}
}
