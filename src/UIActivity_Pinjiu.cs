/*
 * Runs a timed tapping game. OnOpenUI sets up a fresh game, shows the stored high score and asks
 * for the home data. Play starts only when one of the two callbacks calls StartGame. While
 * playing, Update counts the time down each frame and, at zero, stops play and sends the score
 * with the longest combo. OnClick_Drink raises the combo and score on each tap, but only during
 * play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 飲酒人生(拼酒): 限時內連續點擊乾杯, 連打越長每杯得分越高.
/// 開啟時要首頁(22-15 種類 1, 回應 254 是種類不是 1 或 2): 先看活動說明或倒數對話, 之後開始; 時間到送結算(22-18), 結算畫面的領獎送 22-19.
/// </summary>
public class UIActivity_Pinjiu : UIController
{
    /// <summary>一局的狀態.</summary>
    public class PinjiuGame
    {
        public const float GAME_SECONDS = 20f;
        /// <summary>兩次點擊間隔在這之內才算連打.</summary>
        public const float COMBO_SECONDS = 0.5f;
        public const uint CUP_SCORE = 10;

        public uint m_Score;
        public uint m_CurrentCombo;
        public float m_LeftTime;
        /// <summary>
        /// -1 means no tap yet, so the first tap always starts a combo of 1.
        /// </summary>
        public float m_LastDrinkTime = -1f;
        public bool m_IsPlaying;
    }

    /// <summary>最高分與連打記錄(22-16).</summary>
    public static UIActivity_DrinkWineData m_Data = new UIActivity_DrinkWineData();

    public UILabel m_LabScore;
    public UILabel m_LabCombo;
    public UILabel m_LabTime;
    public UILabel m_LabHighScore;

    public PinjiuGame m_ClassPinjiuGame = new PinjiuGame();
    /// <summary>這局最長的連打.</summary>
    public uint m_Combo;

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // A new game object means a reopened screen starts again from score 0 with full time.
        m_ClassPinjiuGame = new PinjiuGame();
        m_ClassPinjiuGame.m_LeftTime = PinjiuGame.GAME_SECONDS;
        m_Combo = 0;
        m_LabHighScore.text = m_Data.m_MaxHeightScore.ToString();
        ShowGame();
        Packet packet = new Packet();
        packet.Add((byte)1);
        ClientSocket.Send(22, 15, packet);
        base.OnOpenUI(callByPrevius, paramList);
    }

    /// <summary>活動說明看完.</summary>
    public void UIStarCallback()
    {
        StartGame();
    }

    /// <summary>倒數對話結束.</summary>
    public void Dialogcallbakc()
    {
        StartGame();
    }

    private void StartGame()
    {
        m_ClassPinjiuGame.m_IsPlaying = true;
    }

    private void ShowGame()
    {
        m_LabScore.text = m_ClassPinjiuGame.m_Score.ToString();
        m_LabCombo.text = m_ClassPinjiuGame.m_CurrentCombo.ToString();
        m_LabTime.text = Mathf.CeilToInt(m_ClassPinjiuGame.m_LeftTime).ToString();
    }

    void Update()
    {
        PinjiuGame game = m_ClassPinjiuGame;
        if (!game.m_IsPlaying)
        {
            return;
        }
        game.m_LeftTime -= Time.deltaTime;
        // Play stops before the end packet is sent, and later frames return early, so each game
        // sends its result once.
        if (game.m_LeftTime <= 0f)
        {
            game.m_LeftTime = 0f;
            game.m_IsPlaying = false;
            SendGameEnd();
        }
        ShowGame();
    }

    public void OnClick_Drink()
    {
        PinjiuGame game = m_ClassPinjiuGame;
        if (!game.m_IsPlaying)
        {
            return;
        }
        float now = Time.time;
        // A tap within 0.5 s of the one before adds to the combo; otherwise the combo restarts at
        // 1.
        game.m_CurrentCombo = game.m_LastDrinkTime >= 0f && now - game.m_LastDrinkTime <= PinjiuGame.COMBO_SECONDS ? game.m_CurrentCombo + 1 : 1;
        game.m_LastDrinkTime = now;
        // Each cup gives 10 times the current combo, so three quick taps give 10, 20 and 30, 60 in
        // all.
        game.m_Score += PinjiuGame.CUP_SCORE * game.m_CurrentCombo;
        // The current combo resets after a slow tap, so the longest one is kept here for the end
        // packet.
        m_Combo = Math.Max(m_Combo, game.m_CurrentCombo);
        ShowGame();
    }

    /// <summary>22-18: 分數 uint, 最長連打 uint.</summary>
    private void SendGameEnd()
    {
        Packet packet = new Packet();
        packet.Add(m_ClassPinjiuGame.m_Score);
        packet.Add(m_Combo);
        ClientSocket.Send(22, 18, packet);
    }

    /// <summary>結算畫面的領獎.</summary>
    public void GetReward()
    {
        // The reward request carries no body.
        ClientSocket.Send(22, 19);
    }
}
