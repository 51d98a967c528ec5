/*
 * Main screen of the guild challenge. On open it stores the kind in the GuildChallengeSingleton
 * and asks for data. It fills its labels from the values already held, and SpecailState redraws
 * the state marker and start time when called. Its buttons set the ask state and open the player
 * list or schedule, and Close goes back to the guild screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 神將戰主畫面. OpenUI 參數: [0] int 1 神將戰 / 2 特優期, [1] bool 從賽程表回來(可省略).
/// 開啟時要戰況(200-102), 特優期另要開始時間(200-108); 從這裡進出戰名單與賽程表.
/// </summary>
public class UIGuildChallengeMain : UIController
{
    public UILabel m_Label_GuildName;
    public UILabel m_Label_StartTime;       // 特優期開始時間
    public GameObject m_SpecialStateObj;    // 活動不在平常的輪替時間中
    public GameObject m_Btn_Schedule;       // 只有特優期有賽程表

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        GuildChallengeSingleton gc = Singleton<GuildChallengeSingleton>.Inst;
        // The first parameter must be a boxed int: it is unboxed as int and then narrowed, because
        // unboxing straight to byte would throw.
        gc.m_OpenUIKind = (byte)(int)paramList[0];
        gc.m_AskDataState = EGuildChallengeAskDataState.MainUI;
        gc.SendGuildChallengeDataRequest();
        if (gc.m_OpenUIKind == 2)
        {
            gc.SendGuildChallengeProStartTime();
        }
        // These labels show the values held now; the requests above have not been answered at this
        // point.
        m_Label_GuildName.text = gc.m_MyGuildData.GuildName;
        m_Label_StartTime.text = gc.GetStartTime();
        m_Btn_Schedule.SetActive(gc.m_OpenUIKind == 2);
        SpecailState(gc.m_ServerReturnState);
        base.OnOpenUI(callByPrevius, paramList);
    }

    /// <summary>200-101 的活動狀態; 0 是平常.</summary>
    public void SpecailState(byte iState)
    {
        m_SpecialStateObj.SetActive(iState != 0);
        // The start time is redrawn here as well as on open, so a later call shows the value held
        // at that time.
        m_Label_StartTime.text = Singleton<GuildChallengeSingleton>.Inst.GetStartTime();
    }

    public void OnClick_PlayerList()
    {
        // The ask state is set before the list opens, which is given false as its parameter.
        Singleton<GuildChallengeSingleton>.Inst.m_AskDataState = EGuildChallengeAskDataState.PlayerListUI;
        UIs.OpenUI<UIGuildChallengePlayerList>(false);
    }

    public void OnClick_Schedule()
    {
        Singleton<GuildChallengeSingleton>.Inst.SendGuildChallengeScheduleDataRequest();
        UIs.OpenUI<UIGuildChallengeSchedule>();
    }

    /// <summary>回到公會的神將戰頁(開啟時公會介面已關閉).</summary>
    public void OnClick_Close()
    {
        UIs.CloseUI<UIGuildChallengeMain>();
        UIs.OpenUI<UISociety>(EGuildChildUIType.War);
    }
}
