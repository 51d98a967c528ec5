/*
 * Runs a timed matching game. NextQuestion fills every choice sprite with a distinct hero key and
 * copies a randomly chosen one to the target sprite. OnClick_Choice compares the clicked button's
 * name with that index, then adds score or cuts time. onOpen resets score and time but leaves play
 * stopped until StageStartWait starts the clock. Update counts down each frame, and once time
 * reaches zero it stops play and sends the score; ShowGame redraws the three labels after each
 * change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 大俠好眼力的小遊戲: 每一題從幾個圖示中找出和題目一樣的那個, 答對加分換下一題, 答錯扣時間; 時間到送 20-72.
/// 選項按鈕的名字是它在 m_Choices 中的位置.
/// </summary>
public class UIMatching : MonoBehaviour
{
    private const float GAME_SECONDS = 60f;
    private const float WRONG_PENALTY = 3f;
    private const uint RIGHT_SCORE = 10;

    public UISprite m_Target;
    public UISprite[] m_Choices;
    public UILabel m_LabScore;
    public UILabel m_LabTime;
    public UILabel m_LabHistoryScore;

    public uint m_TotleScore;
    public uint m_HistoryScore;

    private float m_LeftTime;
    private bool m_IsPlaying;
    private int m_Answer;

    public void onOpen()
    {
        m_TotleScore = 0;
        m_LeftTime = GAME_SECONDS;
        m_IsPlaying = false;
        ShowGame();
    }

    public void CloseUI()
    {
        m_IsPlaying = false;
    }

    /// <summary>開始動畫結束, 開始計時出題.</summary>
    public void StageStartWait()
    {
        m_IsPlaying = true;
        NextQuestion();
    }

    /// <summary>要今日最高分(20-60).</summary>
    public void SendTodayScore()
    {
        Packet packet = new Packet();
        packet.Add((byte)EActivityType.HeroEatHamburger);
        ClientSocket.Send(20, 60, packet);
        ShowGame();
    }

    /// <summary>秘笈: 直接加分.</summary>
    public void Gold_Finger(uint iAddScore)
    {
        m_TotleScore += iAddScore;
        ShowGame();
    }

    private void NextQuestion()
    {
        List<byte> icons = new List<byte>(Singleton<Data>.Inst.m_HeroData.Keys);
        for (int i = 0; i < m_Choices.Length; i++)
        {
            // Partial shuffle: slot i swaps in a key drawn from position i to the end (int Range
            // excludes the top), so choices never repeat. With 5 keys and 3 choices, slot 0 draws
            // from 0..4 and slot 1 from 1..4.
            int pick = UnityEngine.Random.Range(i, icons.Count);
            byte swap = icons[i];
            icons[i] = icons[pick];
            icons[pick] = swap;
            m_Choices[i].spriteName = icons[i].ToString();
        }
        m_Answer = UnityEngine.Random.Range(0, m_Choices.Length);
        m_Target.spriteName = m_Choices[m_Answer].spriteName;
    }

    public void OnClick_Choice(GameObject iObj)
    {
        if (!m_IsPlaying)
        {
            return;
        }
        if (int.Parse(iObj.name) == m_Answer)
        {
            m_TotleScore += RIGHT_SCORE;
            NextQuestion();
        }
        else
        {
            // A wrong pick can push the time below zero; Update then ends the game on its next
            // frame.
            m_LeftTime -= WRONG_PENALTY;
        }
        ShowGame();
    }

    private void ShowGame()
    {
        m_LabScore.text = m_TotleScore.ToString();
        // Negative time shows as 0, and partial seconds round up, so 0.2 seconds left shows 1.
        m_LabTime.text = Mathf.CeilToInt(Math.Max(m_LeftTime, 0f)).ToString();
        m_LabHistoryScore.text = m_HistoryScore.ToString();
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
            // Clearing the flag before sending stops later frames from sending the score again.
            m_IsPlaying = false;
            Packet packet = new Packet();
            packet.Add(m_TotleScore);
            ClientSocket.Send(20, 72, packet);
        }
        ShowGame();
    }
}
