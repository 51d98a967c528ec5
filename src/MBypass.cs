/*
 * Shows the town zone list. Init shows the panel and sends 4-9. ShowBypass creates or reuses one
 * row per zone and highlights the current zone. Clicking a row asks to enter that zone. Rows are
 * created only when needed and never removed, and extra rows are hidden, so the grid keeps as many
 * rows as the largest count seen.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 城鎮分流切換: 按鈕開啟後要分流列表(4-9), 回應的每條分流一列, 點選就進入該分流; 換好場景後由 Main 關閉.
/// </summary>
public class MBypass : MonoBehaviour
{
	public UIGrid m_Grid;
	public GameObject m_RowSample;		// 有 BypassData 的一列

	private List<BypassData> m_Rows = new List<BypassData>();

	public void Init()
	{
		gameObject.SetActive(true);
		ClientSocket.Send(4, 9);
	}

	/// <summary>iCode: 目前所在的分流; iCount: 分流數; iStates: 每條分流的狀態圖示.</summary>
	public void ShowBypass(ushort iCode, ushort iCount, byte[] iStates)
	{
		for (int i = m_Rows.Count; i < iCount; i++)
		{
			BypassData row = NGUITools.AddChild(m_Grid.gameObject, m_RowSample).GetComponent<BypassData>();
			// The row name is the one-based zone number that OnClick_Zone parses back, so the
			// click depends on this name.
			row.name = (i + 1).ToString();
			UIEventListener.Get(row.gameObject).onClick = OnClick_Zone;
			m_Rows.Add(row);
		}
		for (int i = 0; i < m_Rows.Count; i++)
		{
			m_Rows[i].gameObject.SetActive(i < iCount);
			if (i < iCount)
			{
				m_Rows[i].m_UILabel.text = (i + 1).ToString();
				// The state byte is used directly as the sprite name, so iStates needs at least
				// iCount entries.
				m_Rows[i].m_UISprite.spriteName = iStates[i].ToString();
				// The current zone's label is yellow and the others are white; iCode 2 colours the
				// row at index 1.
				m_Rows[i].m_UILabel.color = i + 1 == iCode ? new Color(1f, 0.92f, 0.016f, 1f) : Color.white;
			}
		}
		m_Grid.Reposition();
	}

	private void OnClick_Zone(GameObject iObj)
	{
		ushort zone = ushort.Parse(iObj.name);
		// Clicking the zone the player is already in sends nothing.
		if (zone != Singleton<Stage>.Inst.zoneId)
		{
			Singleton<Role>.Inst.SendToEnterCity(zone);
		}
	}

	public void OnClick_Close()
	{
		gameObject.SetActive(false);
	}
}
