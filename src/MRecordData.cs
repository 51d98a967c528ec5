/*
 * Fills one row of the escort robbery record with the robber's head, name and mission.
 * GetHeroFrame must run before SetRecordData, because it finds the hero frame that SetRecordData
 * writes to.
 */
using UnityEngine;

/// <summary>
/// 運鏢被劫紀錄的一列: 劫鏢玩家的頭像、名字與被劫的任務.
/// </summary>
public class MRecordData : MonoBehaviour
{
	public GameObject m_HeadParent;			// UITransport 在這裡放 "HeroIcon"
	public UIHeroFrame m_HeroFrame;
	public UILabel m_LabName;
	public UILabel m_LabMissionName;

	/// <summary>列是範本的複本, 頭像框在範本的 m_HeadParent 底下.</summary>
	public void GetHeroFrame()
	{
		// Transform.Find with a plain name looks only at the direct children of m_HeadParent.
		m_HeroFrame = m_HeadParent.transform.Find("HeroIcon").GetComponent<UIHeroFrame>();
	}

	public void SetRecordData(RobberyMeRecordData iData)
	{
		RobberyMePlayerData player = iData.RobberyMePlayerData;
		m_HeroFrame.SetPagingRoleInfo(player.HeadPicId, player.VipLevel, player.Level, player.HeadFrameId);
		m_LabName.text = player.Name;
		TransportData transport;
		// A mission ID missing from the transport table gives an empty mission name.
		m_LabMissionName.text = Singleton<Data>.Inst.m_TansportData.TryGetValue(iData.MissionId, out transport) ? Text.Get(transport.MissionSrtId) : string.Empty;
	}
}
