/*
 * Shows the leaderboard held by the Leaderboard singleton. On open it asks for a list if none is
 * held yet, then draws what it has. The tab buttons send a new request for their ranking kind.
 * ShowList fills a pool of rows that only grows, hides the rows it does not need, and returns the
 * scroll view to the top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 名人榜: Leaderboard 收到的前 50 名(19-3), 分頁是 Leaderboard.RankInfo.
/// </summary>
public class UILeaderboard : UIController
{
    public UIGrid m_Grid;
    public GameObject m_RowSample;      // 子物件 Label_Rank, Label_Name, Label_Level, Label_Value
    public UIScrollView m_ScrollView;
    public UILabel m_Lab_MyRank;

    private List<GameObject> m_Rows = new List<GameObject>();

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        Leaderboard board = Singleton<Leaderboard>.Inst;
        // 直接開啟時還沒有名單: 先要, 回應來了會再開一次 (空名單的回應不再要).
        if (board.Top50List.Count == 0 && board.RankKind == 0)
        {
            board.Send_Leaderboard(board.RankKind == 0 ? Leaderboard.RankInfo.Arena3 : (Leaderboard.RankInfo)board.RankKind);
        }
        ShowList();
        base.OnOpenUI(callByPrevius, paramList);
    }

    // 分頁按鈕的名字是 Leaderboard.RankInfo 的數值.
    public void OnClick_Tab(GameObject iObj)
    {
        Singleton<Leaderboard>.Inst.Send_Leaderboard((Leaderboard.RankInfo)byte.Parse(iObj.name));
    }

    private static void SetLabel(GameObject iRow, string iChild, string iText)
    {
        iRow.transform.Find(iChild).GetComponent<UILabel>().text = iText;
    }

    private void ShowList()
    {
        Leaderboard board = Singleton<Leaderboard>.Inst;
        // The player's own rank is shown as the plain number held in RankID.
        m_Lab_MyRank.text = board.RankID.ToString();
        for (int i = m_Rows.Count; i < board.Top50List.Count; i++)
        {
            m_Rows.Add(NGUITools.AddChild(m_Grid.gameObject, m_RowSample));
        }
        for (int i = 0; i < m_Rows.Count; i++)
        {
            m_Rows[i].SetActive(i < board.Top50List.Count);
            if (i >= board.Top50List.Count)
            {
                continue;
            }
            LeaderboardSaveData data = board.Top50List[i];
            bool isNpc = data.LeaderboardType == 0;
            // The rank shown is the row's position plus one, so the list must arrive already
            // sorted.
            SetLabel(m_Rows[i], "Label_Rank", (i + 1).ToString());
            // 競技場的 NPC 以名次取名, 與 UIArena 的對手相同 (CArenaData 31-4).
            SetLabel(m_Rows[i], "Label_Name", isNpc ? Function.GetArenaName((ushort)(i + 1)) : data.PlayerName);
            // For a type 0 entry, the level shown is CaptainLv instead of the player's level.
            SetLabel(m_Rows[i], "Label_Level", (isNpc ? data.CaptainLv : data.PlayerLv).ToString());
            SetLabel(m_Rows[i], "Label_Value", data.parameter.ToString());
        }
        m_Grid.Reposition();
        // Each redraw, including a tab change, scrolls back to the top.
        m_ScrollView.ResetPosition();
    }

    public void OnClick_Close()
    {
        UIs.CloseUI<UILeaderboard>();
    }
}
