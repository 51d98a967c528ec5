/*
 * Draws one slot of the guild challenge bracket and works out which team advances into it.
 * First-round slots get their data directly from SetFrameInfoByData. Later slots are linked to
 * their two children by SetFrameChild, which must run before SetFrameInfoByChild, and then take
 * the first child whose team has enough wins. A click opens the detail view for this slot's data
 * and index.
 */
using UnityEngine;

/// <summary>
/// 公會戰賽程表的一格. 第一輪的格子直接顯示資料; 之後的格子由兩個子格中勝場夠的一方晉級.
/// </summary>
public class MGuildChallengeScheduleFrame : MonoBehaviour
{
	public UILabel m_Label_GuildName;
	public UISprite m_Sprite_Frame;
	public Color[] m_FrameColors = new Color[] { new Color(1f, 1f, 1f, 1f), new Color(1f, 0.92f, 0.016f, 1f), new Color(0.5f, 0.5f, 0.5f, 1f) };	// 0 未定, 1 還在賽, 2 已淘汰

	public int m_Index;				// 1 起, 賽程表上的位置
	public int m_Rank;				// 這一格的輪次; 子格的隊伍要有 m_Rank + 1 勝才晉級到上一格
	public GuildChallengeScheduleData m_ScheduleData;

	private MGuildChallengeScheduleFrame[] m_Children;

	void Awake()
	{
		// The listener is bound in Awake, so each instance handles its own clicks without any
		// wiring in the scene.
		UIEventListener.Get(gameObject).onClick = OnClick_Frame;
	}

	public void SetFrameChild(MGuildChallengeScheduleFrame iChild1, MGuildChallengeScheduleFrame iChild2)
	{
		m_Children = new MGuildChallengeScheduleFrame[] { iChild1, iChild2 };
	}

	public void SetFrameInfoByData(GuildChallengeScheduleData iData)
	{
		m_ScheduleData = iData;
		m_Label_GuildName.text = iData == null ? string.Empty : iData.GuildName;
	}

	/// <summary>由子格決定晉級的隊伍; 回傳晉級子格的 m_Index, 還沒有人晉級時為 0.</summary>
	public int SetFrameInfoByChild()
	{
		// Children are checked in order, so the first child advances if both qualify. A child with
		// m_Rank 1 needs at least 2 wins: Wins 2 advances and Wins 1 does not.
		for (int i = 0; i < m_Children.Length; i++)
		{
			GuildChallengeScheduleData data = m_Children[i].m_ScheduleData;
			if (data != null && data.Wins >= m_Children[i].m_Rank + 1)
			{
				SetFrameInfoByData(data);
				return m_Children[i].m_Index;
			}
		}
		// When no child qualifies, the slot is set to an empty name and null data, so a click then
		// passes null.
		SetFrameInfoByData(null);
		return 0;
	}

	public void SetFrameColor(int iColorIndex)
	{
		// With the default array, iColorIndex must be 0, 1 or 2.
		m_Sprite_Frame.color = m_FrameColors[iColorIndex];
	}

	private void OnClick_Frame(GameObject iObj)
	{
		UIs.GetUI<UIGuildChallengeSchedule>().ShowDetailInfo(m_ScheduleData, m_Index);
	}
}
