/*
 * One row of the private-chat list, showing the target's portrait frame, name and unread marker.
 * Init finds the frame and hides the marker. SetData fills the row from a WhisperData and shows
 * the marker only when there are unread messages.
 */
using UnityEngine;

/// <summary>
/// 私訊名單的一列: 對象的頭像框、名字與未讀提示.
/// </summary>
public class MChatData : MonoBehaviour
{
	public UIHeroFrame m_HeroFrame;
	public byte m_HeroVIPFrame;			// VIP 外框 ID
	public UISprite m_Spr_MsgTip;		// 有未讀
	public UILabel m_Lab_PlayerName;
	public uint m_RoleId;

	/// <summary>名單只在私訊頻道建立; 新的一列先不顯示未讀.</summary>
	public void Init(EChannel iChannel)
	{
		// 頭像框是開啟介面時才放進範本的, 複本要自己找
		UIHeroFrame[] frames = GetComponentsInChildren<UIHeroFrame>(true);
		// If no frame is found, the assigned reference stays in place and SetData uses it.
		if (frames.Length > 0)
			m_HeroFrame = frames[0];
		m_Spr_MsgTip.gameObject.SetActive(false);
	}

	public void SetData(WhisperData iData)
	{
		m_RoleId = iData.RoleId;
		m_Lab_PlayerName.text = iData.RoleName;
		// m_HeroVIPFrame is passed as the VIP frame, and the second argument is always 0 here.
		m_HeroFrame.SetChatRoleInfo(iData.RoleIcon, 0, iData.RoleLv, m_HeroVIPFrame);
		m_Spr_MsgTip.gameObject.SetActive(iData.RoleMsgCount > 0);
	}
}
