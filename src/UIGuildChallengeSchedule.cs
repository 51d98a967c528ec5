/*
 * Draws a guild challenge bracket from a 64-entry list held by GuildChallengeSingleton, showing
 * either the player's own group of eight or the eight three-win guilds. CanOpenUI picks the view
 * through CheckOpenUIState, which also caches the list and the player's position. OnOpenUI then
 * draws it with SetInfomation and polls for new data every 15 seconds. Init builds a tree of
 * fifteen frames once and resets them; SetInfomation then fills the eight leaves and lets each
 * parent resolve itself from its two children.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGuildChallengeSchedule : UIController
{
    /// <summary>
    /// 0 means the UI cannot open, 1 shows the player's group and 2 shows the three-win guilds; set
    /// by CheckOpenUIState or the page buttons.
    /// </summary>
    public int m_ScheduleState;
    /// <summary>
    /// Both are 1-based: for the entry at list index 19 the group is 19 / 8 + 1 = 3 and the team 19
    /// % 8 + 1 = 4.
    /// </summary>
    public int m_MyGroupIndex;
    public int m_MyTeamIndex;

    public GameObject m_ScheduleFrameBase;

    public GuildChallengeScheduleData[] m_Top64Data;

    public UILabel m_Label_Title;
    public UILabel m_Label_GuildLevel;
    public UILabel m_Label_LeaderName;

    public Transform m_Transform_DetailBox;

    public List<MGuildChallengeScheduleFrame> m_ScheduleFrameList = new List<MGuildChallengeScheduleFrame>();
    public GuildChallengeScheduleData[] m_Top8Data = new GuildChallengeScheduleData[8];
    public UIButton[] m_PageButton = new UIButton[2];
    public UILabel[] m_Label_PageButton = new UILabel[2];

    /// <summary>
    /// A positive result of SetFrameInfoByChild on frames 9 to 14 is used as a 1-based index into
    /// this array.
    /// </summary>
    public Transform[] m_Transform_LineObj = new Transform[12];
    public UISprite[] m_Sprite_IconObj = new UISprite[2];

    /// <summary>
    /// Number of entries with at least three wins; the second view is chosen only when this is
    /// exactly 8.
    /// </summary>
    private int m_OverThreeWins_Count;
    private bool m_IsTop64;

    /// <summary>
    /// Frame positions by list index: 0 to 7 are leaves (left column, then right), 8 to 11 their
    /// pairs, 12 and 13 the semifinal frames, and 14 the final, placed far off screen.
    /// ShowDetailInfo reads the sign of x here to decide which side of a frame the detail box goes.
    /// </summary>
    private Vector3[] m_Position_FrameObj = new Vector3[]
    {
        new Vector3(-430f, 90f, 0f),
        new Vector3(-430f, 0f, 0f),
        new Vector3(-430f, -90f, 0f),
        new Vector3(-430f, -180f, 0f),
        new Vector3(430f, 90f, 0f),
        new Vector3(430f, 0f, 0f),
        new Vector3(430f, -90f, 0f),
        new Vector3(430f, -180f, 0f),
        new Vector3(-260f, 45f, 0f),
        new Vector3(-260f, -135f, 0f),
        new Vector3(260f, 45f, 0f),
        new Vector3(260f, -135f, 0f),
        new Vector3(-90f, -75f, 0f),
        new Vector3(90f, -75f, 0f),
        new Vector3(0f, 5000f, 0f),
    };

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
        SetInfomation();
        // The method name string must match InvokeAskForTop64Data; CanOpenUI and
        // OnClick_PreviousButton cancel by the same string, so repeated opens do not stack timers.
        InvokeRepeating("InvokeAskForTop64Data", 15f, 15f);
    }

    public override bool CanOpenUI(object[] paramList)
    {
        if (!Singleton<GuildChallengeSingleton>.Inst.m_IsActivityActive_GCPro)
        {
            UIs.AddCenterMessage(Text.Get(310058u), false);
            return false;
        }

        CancelInvoke("InvokeAskForTop64Data");

        m_ScheduleState = CheckOpenUIState();
        // A zero state, including when the player's guild is not in the list, blocks the open;
        // CheckOpenUIState has already shown the message where one applies.
        return m_ScheduleState != 0;
    }

    private int CheckOpenUIState()
    {
        // An empty list always refuses to open: a start time with year 0 or 2000 gets one message,
        // any other start time another.
        if (Singleton<GuildChallengeSingleton>.Inst.m_Top64Data == null || Singleton<GuildChallengeSingleton>.Inst.m_Top64Data.Length == 0)
        {
            if (Singleton<GuildChallengeSingleton>.Inst.m_ProStartTime.Year == 0 || Singleton<GuildChallengeSingleton>.Inst.m_ProStartTime.Year == 2000)
            {
                UIs.AddCenterMessage(Text.Get(518169u), false);
                return 0;
            }

            UIs.AddCenterMessage(Text.Get(518157u), false);
            return 0;
        }

        m_Top64Data = Singleton<GuildChallengeSingleton>.Inst.m_Top64Data;

        m_OverThreeWins_Count = 0;
        m_IsTop64 = false;

        // One pass counts three-win entries and finds the player's guild, which must match on
        // guild name and server ID together.
        for (int i = 0; i < m_Top64Data.Length; i++)
        {
            if (m_Top64Data[i].Wins >= 3)
            {
                m_OverThreeWins_Count += 1;
            }

            if (m_Top64Data[i].GuildName == Singleton<Society>.Inst.m_PlayerGuildData.GuildName &&
                m_Top64Data[i].GS_ID == Singleton<Role>.Inst.loginServerId)
            {
                m_IsTop64 = true;
                m_MyGroupIndex = i / 8 + 1;
                m_MyTeamIndex = i % 8 + 1;
            }
        }

        // When m_IsForReal is false, the player is placed in group 1, team 1, and the first view
        // opens whatever the list holds.
        if (!Singleton<GuildChallengeSingleton>.Inst.m_IsForReal)
        {
            m_MyGroupIndex = 1;
            m_MyTeamIndex = 1;
            m_IsTop64 = true;

            return 1;
        }

        if (m_OverThreeWins_Count == 8)
        {
            return 2;
        }

        if (m_IsTop64)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Creates the frames on the first call only, since later calls find m_ScheduleFrameList
    /// already full. It then clears data, colours, lines and winner icons, so each redraw starts
    /// blank.
    /// </summary>
    private void Init()
    {
        for (int i = 0; i < m_Position_FrameObj.Length; i++)
        {
            if (i >= m_ScheduleFrameList.Count)
            {
                // Each frame is a clone of m_ScheduleFrameBase under the same parent. The switch
                // links each inner frame to the two below it; for example, frame 13 gets list
                // indices 8 and 9. Frame 15 is linked to 13 and 14 but starts hidden.
                GameObject gameObject = GameObject.Instantiate(m_ScheduleFrameBase) as GameObject;
                m_ScheduleFrameList.Add(gameObject.GetComponent<MGuildChallengeScheduleFrame>());

                m_ScheduleFrameList[i].transform.parent = m_ScheduleFrameBase.transform.parent;
                m_ScheduleFrameList[i].transform.localScale = Vector3.one;
                m_ScheduleFrameList[i].transform.localPosition = m_Position_FrameObj[i];
                m_ScheduleFrameList[i].m_Index = i + 1;
                m_ScheduleFrameList[i].gameObject.SetActive(true);

                switch (m_ScheduleFrameList[i].m_Index)
                {
                    case 9:
                        m_ScheduleFrameList[i].SetFrameChild(m_ScheduleFrameList[0], m_ScheduleFrameList[1]);
                        break;
                    case 10:
                        m_ScheduleFrameList[i].SetFrameChild(m_ScheduleFrameList[2], m_ScheduleFrameList[3]);
                        break;
                    case 11:
                        m_ScheduleFrameList[i].SetFrameChild(m_ScheduleFrameList[4], m_ScheduleFrameList[5]);
                        break;
                    case 12:
                        m_ScheduleFrameList[i].SetFrameChild(m_ScheduleFrameList[6], m_ScheduleFrameList[7]);
                        break;
                    case 13:
                        m_ScheduleFrameList[i].SetFrameChild(m_ScheduleFrameList[8], m_ScheduleFrameList[9]);
                        break;
                    case 14:
                        m_ScheduleFrameList[i].SetFrameChild(m_ScheduleFrameList[10], m_ScheduleFrameList[11]);
                        break;
                    case 15:
                        m_ScheduleFrameList[i].SetFrameChild(m_ScheduleFrameList[12], m_ScheduleFrameList[13]);
                        m_ScheduleFrameList[i].gameObject.SetActive(false);
                        break;
                }
            }

            m_ScheduleFrameBase.SetActive(false);

            // Ranks follow the page: 0, 1 and 2 for the three levels on the first view, 3, 4 and 5
            // on the second. Index 14 keeps whatever rank it had.
            switch (m_ScheduleState)
            {
                case 1:
                    if (i < 8)
                    {
                        m_ScheduleFrameList[i].m_Rank = 0;
                    }
                    else if (i < 12)
                    {
                        m_ScheduleFrameList[i].m_Rank = 1;
                    }
                    else if (i < 14)
                    {
                        m_ScheduleFrameList[i].m_Rank = 2;
                    }
                    break;
                case 2:
                    if (i < 8)
                    {
                        m_ScheduleFrameList[i].m_Rank = 3;
                    }
                    else if (i < 12)
                    {
                        m_ScheduleFrameList[i].m_Rank = 4;
                    }
                    else if (i < 14)
                    {
                        m_ScheduleFrameList[i].m_Rank = 5;
                    }
                    break;
            }
        }

        // A fresh array, so any slot SetInfomation does not fill stays null and its frame shows
        // empty.
        m_Top8Data = new GuildChallengeScheduleData[8];

        m_Sprite_IconObj[0].gameObject.SetActive(false);
        m_Sprite_IconObj[1].gameObject.SetActive(false);

        for (int i = 0; i < m_ScheduleFrameList.Count; i++)
        {
            m_ScheduleFrameList[i].SetFrameInfoByData(null);
            m_ScheduleFrameList[i].SetFrameColor(0);
        }

        for (int i = 0; i < m_Transform_LineObj.Length; i++)
        {
            m_Transform_LineObj[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Redraws for the current m_ScheduleState. With no list it closes the UI. If the chosen page
    /// is not available (first view without the player's guild, or second view with fewer than
    /// eight three-win guilds), it re-runs CheckOpenUIState to refresh the cached values and
    /// returns without drawing.
    /// </summary>
    public void SetInfomation()
    {
        if (m_Top64Data == null || m_Top64Data.Length == 0)
        {
            OnClick_PreviousButton();
            return;
        }
        if (m_ScheduleState == 1 && (!m_IsTop64))
        {
            CheckOpenUIState();
            return;
        }
        if ((m_ScheduleState == 2) && (m_OverThreeWins_Count < 8))
        {
            CheckOpenUIState();
            return;
        } 
        
        Init();

        switch (m_ScheduleState)
        {
            case 1:
                m_Label_Title.text = string.Format(Text.Get(518117u), Singleton<GuildChallengeSingleton>.Inst.m_Session);

                for (int i = 0; i < 8; i++)
                {
                    // Copies the player's group; for m_MyGroupIndex 3 this takes list indices 16
                    // to 23.
                    m_Top8Data[i] = m_Top64Data[(m_MyGroupIndex - 1) * 8 + i];
                }

                m_PageButton[0].defaultColor = Consts.Unity_Color_White;
                m_PageButton[1].defaultColor = Consts.Unity_Color_Transparent;

                m_Label_PageButton[0].color = Consts.Unity_Color_TextWhite;
                m_Label_PageButton[1].color = Consts.Unity_Color_Brown;

                break;
            case 2:
                m_Label_Title.text = string.Format(Text.Get(518118u), Singleton<GuildChallengeSingleton>.Inst.m_Session);

                // Each three-win entry goes to its group's slot, i / 8, so index 42 fills slot 5.
                // A later entry in the same group overwrites an earlier one, and the loop expects
                // at least 64 entries.
                for (int i = 0; i < 64; i++)
                {
                    if (m_Top64Data[i].Wins >= 3)
                    {
                        m_Top8Data[i / 8] = m_Top64Data[i];
                    }
                }

                m_PageButton[0].defaultColor = Consts.Unity_Color_Transparent;
                m_PageButton[1].defaultColor = Consts.Unity_Color_White;

                m_Label_PageButton[0].color = Consts.Unity_Color_Brown;
                m_Label_PageButton[1].color = Consts.Unity_Color_TextWhite;

                break;
        }

        for (int i = 0; i < 8; i++)
        {
            m_ScheduleFrameList[i].SetFrameInfoByData(m_Top8Data[i]);
        }

        // Inner frames resolve in index order, so both children of a frame already hold their data
        // before it reads them.
        for (int i = 8; i < 14; i++)
        {
            int Retult = m_ScheduleFrameList[i].SetFrameInfoByChild();

            if (Retult > 0)
            {
                m_Transform_LineObj[Retult - 1].gameObject.SetActive(true);
            }
        }

        // The final's result names the winning semifinal frame: 13 marks the left icon as winner
        // and the right as loser, and 14 does the reverse. A result of zero or less hides both
        // icons.
        int tmpResult = m_ScheduleFrameList[14].SetFrameInfoByChild();

        if (tmpResult > 0)
        {
            m_Sprite_IconObj[0].spriteName = tmpResult == 13 ? Consts.GuildChallenge_WinnerSprite : Consts.GuildChallenge_LoserSprite;
            m_Sprite_IconObj[1].spriteName = tmpResult == 14 ? Consts.GuildChallenge_WinnerSprite : Consts.GuildChallenge_LoserSprite;
            m_Sprite_IconObj[0].gameObject.SetActive(true);
            m_Sprite_IconObj[1].gameObject.SetActive(true);
        }
        else
        {
            m_Sprite_IconObj[0].gameObject.SetActive(false);
            m_Sprite_IconObj[1].gameObject.SetActive(false);
        }

        // Frames with data that has not yet lost get colour 1. The rest get colour 2, and for the
        // first twelve indices the line with the same index is hidden again.
        for (int i = 0; i < m_ScheduleFrameList.Count; i++)
        {
            if (m_ScheduleFrameList[i].m_ScheduleData != null && !m_ScheduleFrameList[i].m_ScheduleData.IsAlreadyLose)
            {
                m_ScheduleFrameList[i].SetFrameColor(1);
            }
            else
            {
                m_ScheduleFrameList[i].SetFrameColor(2);

                if (i < m_Transform_LineObj.Length)
                {
                    m_Transform_LineObj[i].gameObject.SetActive(false);
                }
            }
        }
        
    }

    public void ShowDetailInfo(GuildChallengeScheduleData iScheduleData, int iScheduleFrameIndex)
    {
        if (iScheduleData == null)
        {
            return;
        }

        m_Label_GuildLevel.text = string.Format(Text.Get(518153u), iScheduleData.GuildLevel);
        m_Label_LeaderName.text = string.Format(Text.Get(518154u), iScheduleData.LeaderName);

        // iScheduleFrameIndex is the frame's 1-based m_Index. The box sits 210 units toward the
        // centre and 45 up, so a frame at (-260, 45) puts it at (-50, 90).
        Vector3 tmpVec3 = m_Position_FrameObj[iScheduleFrameIndex - 1];

        if (tmpVec3.x < 0)
        {
            m_Transform_DetailBox.localPosition = new Vector3(tmpVec3.x + 210f, tmpVec3.y + 45f, 0f);
        }
        else
        {
            m_Transform_DetailBox.localPosition = new Vector3(tmpVec3.x - 210f, tmpVec3.y + 45f, 0f);
        }

        // Tapping the player's own guild stops polling and moves to the main challenge UI instead
        // of showing the box.
        if (iScheduleData.GS_ID == Singleton<Role>.Inst.loginServerId && iScheduleData.GuildName == Singleton<Society>.Inst.m_PlayerGuildData.GuildName)
        {
            CancelInvoke("InvokeAskForTop64Data");
            TeleportToGCPro();
        }
        else
        {
            m_Transform_DetailBox.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// If the main challenge UI is already in the stack, closing this UI is enough. Otherwise it
    /// sets the society activity flag, closes this UI and opens the main one with argument 2.
    /// </summary>
    private void TeleportToGCPro()
    {
        if (UIs.IsAlreadyInStack(typeof(UIGuildChallengeMain)))
        {
            OnClick_PreviousButton();
            return;
        }
        else
        {
            Singleton<Society>.Inst.m_IsOpenActivity = true;

            UIs.CloseUI<UIGuildChallengeSchedule>();
            UIs.OpenUI<UIGuildChallengeMain>(2, true);
        }
    }

    public void OnClick_FirstDayPage()
    {
        m_ScheduleState = 1;
        SetInfomation();
    }

    public void OnClick_SecondDayPage()
    {
        m_ScheduleState = 2;
        SetInfomation();
    }

    public void OnClick_CloseDetailInfo()
    {
        m_Transform_DetailBox.gameObject.SetActive(false);
    }

    public void OnClick_PreviousButton()
    {
        CancelInvoke("InvokeAskForTop64Data");
        UIs.CloseUI<UIGuildChallengeSchedule>();
    }

    private void InvokeAskForTop64Data()
    {
        // Each tick closes the UI once the activity has ended; otherwise it requests fresh
        // schedule data.
        if (!Singleton<GuildChallengeSingleton>.Inst.m_IsActivityActive_GCPro)
        {
            UIs.AddCenterMessage(Text.Get(310058u), false);
            OnClick_PreviousButton();
            return;
        }

        Singleton<GuildChallengeSingleton>.Inst.SendGuildChallengeScheduleDataRequest();
    }
}
