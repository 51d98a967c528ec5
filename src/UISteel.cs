/*
 * Runs a sliding merge game on a 16-cell board of levels, with 0 for an empty cell. OnOpenUI
 * clears the board and drops two cubes. Each OnClick_Move slides all four lines, adds a cube only
 * if something moved, redraws, and ends the game when no direction can move. GameOver records the
 * score and top tile in the shared Twenty singleton and reports them. GetRewardCallBack later
 * claims the reward through a coroutine that waits for the reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 百煉成鋼: 4x4 的方塊往一個方向推, 相同的方塊合成下一級並得分; 推不動時結算(22-31 種類 4).
/// 方向按鈕的名字是 Up、Down、Left、Right.
/// </summary>
public class UISteel : UIController
{
    private const int SIZE = 4;

    public MSteel[] m_Cubes = new MSteel[SIZE * SIZE];     // 由左上起一列一列
    public UILabel m_LabScore;
    public UILabel m_LabTodayHightScore;

    /// <summary>
    /// Each cell holds a level, 0 for empty, indexed row times 4 plus column like m_Cubes.
    /// </summary>
    private byte[] m_Board = new byte[SIZE * SIZE];
    private uint m_Score;
    private bool m_IsGameOver;

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        Singleton<Twenty>.Inst.InitCubePicData();
        m_LabTodayHightScore.text = Singleton<Twenty>.Inst.m_TodayHighScore.ToString();
        Array.Clear(m_Board, 0, m_Board.Length);
        m_Score = 0;
        m_IsGameOver = false;
        AddCube();
        AddCube();
        ShowBoard();
        base.OnOpenUI(callByPrevius, paramList);
    }

    private void ShowBoard()
    {
        for (int i = 0; i < m_Cubes.Length; i++)
        {
            m_Cubes[i].SetNum(m_Board[i]);
        }
        m_LabScore.text = m_Score.ToString();
    }

    /// <summary>隨機空格放一個 2(九成)或 4.</summary>
    private void AddCube()
    {
        List<int> empty = new List<int>();
        for (int i = 0; i < m_Board.Length; i++)
        {
            if (m_Board[i] == 0)
                empty.Add(i);
        }
        if (empty.Count > 0)
        {
            // Level 1 is placed when Range(0, 10) returns 1 to 9, and level 2 when it returns 0. A
            // full board gets nothing.
            m_Board[empty[UnityEngine.Random.Range(0, empty.Count)]] = (byte)(UnityEngine.Random.Range(0, 10) == 0 ? 2 : 1);
        }
    }

    /// <summary>把一行往前推: iCells 是依推動方向由前到後的格子位置. 回傳是否有方塊移動.</summary>
    private bool SlideLine(int[] iCells, bool iApply)
    {
        // Gathers the non-empty levels in push order, which closes the gaps.
        List<byte> line = new List<byte>();
        foreach (int cell in iCells)
        {
            if (m_Board[cell] != 0)
                line.Add(m_Board[cell]);
        }
        List<byte> merged = new List<byte>();
        uint gained = 0;
        for (int i = 0; i < line.Count; i++)
        {
            // Pairs merge front to back, and each cube merges at most once per push: 1,1,1 becomes
            // 2,1, and 1,1,1,1 becomes 2,2.
            if (i + 1 < line.Count && line[i] == line[i + 1])
            {
                merged.Add((byte)(line[i] + 1));
                // Score gains 2 to the new level: two level-2 cubes merging into level 3 add 8.
                gained += 1u << (line[i] + 1);
                i++;
            }
            else
            {
                merged.Add(line[i]);
            }
        }
        bool moved = false;
        for (int i = 0; i < iCells.Length; i++)
        {
            byte value = i < merged.Count ? merged[i] : (byte)0;
            // Moved compares the result with the board cell by cell, so a run with iApply false
            // tests a direction without changing the board or score.
            moved |= m_Board[iCells[i]] != value;
            if (iApply)
                m_Board[iCells[i]] = value;
        }
        if (iApply)
            m_Score += gained;
        return moved;
    }

    private bool Move(int iDx, int iDy, bool iApply)
    {
        bool moved = false;
        for (int k = 0; k < SIZE; k++)
        {
            int[] cells = new int[SIZE];
            for (int i = 0; i < SIZE; i++)
            {
                // 推動方向最前面的格子排在第一個.
                int step = iDx + iDy > 0 ? SIZE - 1 - i : i;
                // Right and Down reverse the order so the front cell comes first. With iDx set, k
                // is the row and the cells are k*4+step; otherwise k is the column and the cells
                // are step*4+k. Right on row 1 gives 7,6,5,4.
                cells[i] = iDx != 0 ? k * SIZE + step : step * SIZE + k;
            }
            moved |= SlideLine(cells, iApply);
        }
        return moved;
    }

    public void OnClick_Move(GameObject iObj)
    {
        if (m_IsGameOver)
        {
            return;
        }
        // A name other than the four directions gives 0,0, which walks each column top-down like
        // Up.
        int dx = iObj.name == "Left" ? -1 : iObj.name == "Right" ? 1 : 0;
        int dy = iObj.name == "Up" ? -1 : iObj.name == "Down" ? 1 : 0;
        // A push that changes nothing is ignored: no new cube and no redraw.
        if (!Move(dx, dy, true))
        {
            return;
        }
        AddCube();
        ShowBoard();
        // All four test runs failing means the board is full with no equal neighbours.
        if (!Move(-1, 0, false) && !Move(1, 0, false) && !Move(0, -1, false) && !Move(0, 1, false))
        {
            GameOver();
        }
    }

    /// <summary>22-31 種類 4: 本局分數 uint, 合成到的最大數字 uint.</summary>
    private void GameOver()
    {
        m_IsGameOver = true;
        byte maxLevel = 0;
        foreach (byte level in m_Board)
            maxLevel = Math.Max(maxLevel, level);
        Twenty twenty = Singleton<Twenty>.Inst;
        twenty.m_RecordGameScore = m_Score;
        // Reports 2 to the highest level, so a top level of 7 reports 128.
        twenty.m_RecordMaxNum = 1u << maxLevel;
        Packet packet = new Packet();
        packet.Add((byte)4);
        packet.Add(twenty.m_RecordGameScore);
        packet.Add(twenty.m_RecordMaxNum);
        ClientSocket.Send(22, 31, packet);
    }

    /// <summary>結算畫面的領獎: 22-31 種類 2; 回應存好獎勵後開獎勵頁.</summary>
    public void GetRewardCallBack()
    {
        CoroutineMgr.StartCoroutineEx(ClaimReward());
    }

    private IEnumerator ClaimReward()
    {
        Twenty twenty = Singleton<Twenty>.Inst;
        // The wait tests only reference identity, so a reply holding a different empty array still
        // ends it.
        RewardData[] waiting = new RewardData[0];
        twenty.m_CurRewards = waiting;
        Packet packet = new Packet();
        packet.Add((byte)2);
        ClientSocket.Send(22, 31, packet);
        float waitTime = 0f;
        // 回應會換掉 m_CurRewards (今天不能再領時是 null); 等不到就當沒有獎勵.
        while (ReferenceEquals(twenty.m_CurRewards, waiting) && waitTime < 10f)
        {
            // The wait lasts up to 10 seconds of frame time; on timeout, the marker array itself
            // reaches OpenRewardPage.
            waitTime += Time.deltaTime;
            yield return null;
        }
        UIScores_Activities scores = UIs.GetUI<UIScores_Activities>();
        if (scores != null)
        {
            scores.OpenRewardPage(twenty.m_CurRewards, twenty.m_TitleIndex);
        }
    }

    public void OnClick_Close()
    {
        // Closing mid-game still reports the current score; this method does not close the screen
        // itself.
        if (!m_IsGameOver)
        {
            GameOver();
        }
    }
}
