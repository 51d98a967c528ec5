/*
 * Runs a timed tapping game. Start asks the server for a round. UpdateAction begins it with the
 * seconds and high score that come back. Update counts the time down and sends the score once it
 * reaches zero, and each tap on the target adds one point while the round runs. ShowGameResult
 * opens the shared result screen, and its reward callback sends the claim.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 點擊加一: 限時內點目標, 每點一下加一分. 開始時送 22-42 種類 1, 回應給這局的秒數與今日最高分;
/// 時間到送結算(22-44), 回應後開結算畫面, 領獎送 22-45.
/// </summary>
public class UIClickAddOne : UIController
{
    public UILabel m_LabScore;
    public UILabel m_LabTime;
    public UILabel m_LabHighScore;

    private uint m_Score;
    private uint m_HighScore;
    private float m_LeftTime;
    private bool m_IsPlaying;

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        m_Score = 0;
        m_LeftTime = 0f;
        m_IsPlaying = false;
        ShowGame();
        // The high score is not reset here, so the last known value stays on screen until the next
        // round answer arrives.
        base.OnOpenUI(callByPrevius, paramList);
    }

    public void OnClick_Start()
    {
        // Start presses during a round are ignored, so only one round request goes out per round.
        if (m_IsPlaying)
        {
            return;
        }
        Packet packet = new Packet();
        packet.Add((byte)1);
        ClientSocket.Send(22, 42, packet);
    }

    /// <summary>22-42 種類 1: 這局的秒數, 今日最高分; 收到就開始.</summary>
    public void UpdateAction(uint iGameSeconds, uint iHighScore)
    {
        m_Score = 0;
        m_HighScore = iHighScore;
        m_LeftTime = iGameSeconds;
        // A round of zero seconds leaves the game stopped; the score and timer are still reset and
        // redrawn.
        m_IsPlaying = iGameSeconds > 0;
        ShowGame();
    }

    private void ShowGame()
    {
        m_LabScore.text = m_Score.ToString();
        // The timer is rounded up, so 2.3 seconds left shows as 3 and only 0 shows 0.
        m_LabTime.text = Mathf.CeilToInt(m_LeftTime).ToString();
        m_LabHighScore.text = m_HighScore.ToString();
    }

    void Update()
    {
        if (!m_IsPlaying)
        {
            return;
        }
        m_LeftTime -= Time.deltaTime;
        if (m_LeftTime <= 0f)
        {
            m_LeftTime = 0f;
            // Clearing m_IsPlaying here means the score packet goes out exactly once per round.
            m_IsPlaying = false;
            Packet packet = new Packet();
            packet.Add(m_Score);
            ClientSocket.Send(22, 44, packet);
        }
        ShowGame();
    }

    public void OnClick_Target()
    {
        if (m_IsPlaying)
        {
            m_Score++;
            ShowGame();
        }
    }

    /// <summary>22-44 結算回應: 排行第一的玩家與獎勵數.</summary>
    public void ShowGameResult(string iChallengerName, uint iRewardCount)
    {
        // The best shown is the larger of this round and the earlier high score; a score of 12
        // against a high of 9 shows 12.
        UIs.OpenUI<UIScores_Activities>(EActivityType.ClickAddOne, m_Score.ToString(), Math.Max(m_Score, m_HighScore).ToString(),
            new UIScores_Activities.GetRewardCallBack(GetReward), iChallengerName, iRewardCount);
    }

    private void GetReward()
    {
        ClientSocket.Send(22, 45);
    }
}
