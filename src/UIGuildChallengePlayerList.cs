/*
 * Drives a guild challenge roster screen with a main view of three pages (engaged, awaiting
 * resurrection, dead) and an in-battle view of two pages (engaged, awaiting resurrection). When
 * server data arrives, UpdateInfomation rebuilds the per-page player lists from the
 * GuildChallengeSingleton's guild data, and RefreshInfomation with ShowInfomation lays out pooled
 * frames for the current page. During battle, DeadGuyLeave, NewGuyJoin, DeadGuyReturn and
 * PurchaseCallBack patch the lists locally and play flip-and-slide animations, and any later
 * rebuild cancels those animations. Update ticks resurrection countdowns once a second and runs a
 * button cooldown, while repeating invokes poll the server every 15 seconds in the main view and
 * refresh the battle timer and scores every second in the battle view.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;
using System.Linq;

public class UIGuildChallengePlayerList : UIController
{
	/// <summary>
	/// Current page. OnClick_PageButton sets it by casting the clicked button's index in
	/// m_Button_Page. Every layout, refresh and purchase branch in this class switches on it.
	/// </summary>
	public EGuildChallengePlayerListState m_PlayerListState;
	/// <summary>
	/// Template frame that ShowInfomation clones for the main view. UpdateInfomation deactivates it
	/// after each rebuild, so only the clones are seen.
	/// </summary>
	public GameObject m_DragBase_MainListUI;
    /// <summary>
    /// Template frame cloned for the battle view. It is handled the same way as the main-view
    /// template.
    /// </summary>
    public GameObject m_DragBase_BattleListUI;
    /// <summary>
    /// Set in UpdateInfomation from the singleton's team array. DeadGuyLeave and NewGuyJoin edit
    /// its EngageGroup slots, which hold 1-based indexes into PlayerData, with 0 meaning empty.
    /// </summary>
    private GuildChallengeGuildData m_MyGuild;                      //Let MyGuild be surely myGuild. Not OtherGuild.
    /// <summary>
    /// Reset on every UpdateInfomation. Later checks use PlayerID != 0 to tell whether the local
    /// role was found in the guild.
    /// </summary>
    private GuildChallengePlayerData m_Myself;                   //Find me.
    /// <summary>
    /// Scratch holder reused while UpdateInfomation walks DeadGroup. It carries no meaning between
    /// calls.
    /// </summary>
    private GuildChallengePlayerData m_OtherPlayer;              //Find other player.

    /// <summary>
    /// Shows the local player's attack buff stacks multiplied by 3. UpdateInfomation and
    /// PurchaseCallBack write it.
    /// </summary>
    public UILabel m_Label_AttackBuff;
    public UILabel m_Label_ResurrectionChance;                  //How many chacne that you can save your dead guys.
    /// <summary>
    /// Written once a second by InvokeBattleEndCounting as minutes and seconds.
    /// </summary>
    public UILabel m_Label_BattleEndCounting;
    public UILabel m_Label_GuildAttackBuffText;
    public UILabel m_Label_GuildAttackBuff;
    public Transform m_Transform_GuildAttackBuff;
    public Transform m_Transform_MainListUI;
    public Transform m_Transform_BattleListUI;
    public Transform m_Transform_BattleListUI_Previous;
    public Transform m_Transform_BattleListUI_PlayerList;
    public UIWidget m_Widget_BattleListUI_PlayerListAlpha;
    /// <summary>
    /// The array index doubles as the EGuildChallengePlayerListState value, so the button order
    /// must match that enum's numeric order.
    /// </summary>
    public UIButton[] m_Button_Page = new UIButton[5];               //Page 1 : 출전자들, Page 2: 시전중인 부활의 요정, Page 3 : 사망자들, Page 4 : 출전자들(Battle), Page 5 : 부활 대기자들(Battle)
    public UILabel[] m_Label_Page = new UILabel[5];
    public UIPanel m_Panel_MainListUI;
    public UIPanel m_Panel_BattleListUI;
    public UIScrollView m_ScrollView_MainListUI;
    public UIScrollView m_ScrollView_BattleListUI;
    public UILabel[] m_Label_GuildName = new UILabel[2];
    public UILabel[] m_Label_GuildLevel = new UILabel[2];
    public UILabel[] m_Label_GuildScore = new UILabel[2];
    public UILabel[] m_Label_GuildSurvivor = new UILabel[2];

    /// <summary>
    /// Frame pool for the main view. It is reused across all three main pages, grown on demand by
    /// ShowInfomation and never shrunk there.
    /// </summary>
    private List<MGuildChallengePlayerFrame> m_PlayerFrameList_MainListUI = new List<MGuildChallengePlayerFrame>();        //Save all mainUI player frames.
    /// <summary>
    /// Frame pool for the battle view. Besides ShowInfomation growing it, the leave and return
    /// coroutines remove and destroy frames from it.
    /// </summary>
    private List<MGuildChallengePlayerFrame> m_PlayerFrameList_BattleListUI = new List<MGuildChallengePlayerFrame>();
    private List<GuildChallengePlayerData> m_PlayerDataList_MainEngage = new List<GuildChallengePlayerData>();           //Engage player data used in mainUI.
    private List<GuildChallengePlayerData> m_PlayerDataList_MainResurrection = new List<GuildChallengePlayerData>();     //Player data that can resurrection(Used by mainUI).
    private List<GuildChallengePlayerData> m_PlayerDataList_MainDead = new List<GuildChallengePlayerData>();             //Dead player data used in mainUI.

    private List<GuildChallengePlayerData> m_PlayerDataList_BattleEngage = new List<GuildChallengePlayerData>();         //Engage player data used in battleUI.
    private List<GuildChallengePlayerData> m_PlayerDataList_BattleResurrection = new List<GuildChallengePlayerData>();      //Player data that can resurrection(Used by battleUI).

    /// <summary>
    /// Animation coroutines started by this class. ShowInfomation stops all of them before relaying
    /// out, so a half-finished flip can't move frames that were just repositioned.
    /// </summary>
    private List<System.Collections.IEnumerator> m_CoroutineController = new List<System.Collections.IEnumerator>();     //ForceStopCoroutine
    /// <summary>
    /// Tweens started by the coroutines. They are kept so ShowInfomation can disable any still
    /// running before it resets frame rotation.
    /// </summary>
    private List<TweenRotation> m_TweenRotationController = new List<TweenRotation>();                                   //TweenRotation controller.
    private List<TweenPosition> m_TweenPositionController = new List<TweenPosition>();

    /// <summary>
    /// True while TweenPlayerList runs. OnClick_PlayerListButton ignores clicks in that time so the
    /// two slide directions can't overlap.
    /// </summary>
    private bool m_IsTweenPlayerList;
    /// <summary>
    /// Whether the battle player list is slid in. It is flipped only when a TweenPlayerList
    /// finishes.
    /// </summary>
    private bool m_IsPlayerListInView;
    /// <summary>
    /// Once true, Update stops calling ResurrectionCounting. OnOpenUI clears it when the screen
    /// opens.
    /// </summary>
    private bool m_IsStopResurrectionCounting;

    /// <summary>
    /// Accumulates Time.deltaTime. It is reset to 0 after each tick, so any overshoot past one
    /// second is dropped rather than carried over.
    /// </summary>
    private float m_Counting;           //count 1 second to call void ResurrectionCounting().

    /// <summary>
    /// Seconds during which purchase buttons ignore further clicks after a dialog has been opened.
    /// </summary>
    private float m_ButtonCoolDownPeriod = 1.5f;
    /// <summary>
    /// Counts down in Update. Purchase dialogs open only when it is 0 or below.
    /// </summary>
    private float m_ButtonCoolDown;

	protected override void OnLoadComplete()
    {
		base.OnLoadComplete();
	}

    /// <summary>
    /// paramList[0] picks the view: true opens the battle view on page index 3, false opens the
    /// main view on page index 0. If paramList is empty, neither view is set and polling is not
    /// started.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
		base.OnOpenUI(callByPrevius, paramList);

		if (paramList.Length >= 1)
        {
            if ((bool)paramList[0])
            {
                m_Transform_MainListUI.gameObject.SetActive(false);
                m_Transform_BattleListUI.gameObject.SetActive(true);
                // Selecting the page here also runs RefreshInfomation, so the battle list is laid
                // out right away from whatever data is held.
                OnClick_PageButton(m_Button_Page[3].gameObject);
                m_Transform_BattleListUI_Previous.gameObject.SetActive(true);
            }
            else
            {
                m_Transform_MainListUI.gameObject.SetActive(true);
                m_Transform_BattleListUI.gameObject.SetActive(false);
                OnClick_PageButton(m_Button_Page[0].gameObject);
                // Parks the battle player list off to the side and fully transparent. This matches
                // the hidden state that OnClick_PlayerListButton expects when m_IsPlayerListInView
                // is false.
                m_Transform_BattleListUI_PlayerList.localPosition = new Vector3(270f, 0, 0);
                m_Widget_BattleListUI_PlayerListAlpha.alpha = 0;
                m_IsPlayerListInView = false;
                m_IsTweenPlayerList = false;
            }

            // The invoke is cancelled before it is restarted so that reopening the screen never
            // leaves two polling schedules running. A delay of 0 sends the first request at once.
            CancelInvoke("InvokeAskForDataPlayerListUI");
            // In the battle view, the first call cancels this schedule again (see
            // InvokeAskForDataPlayerListUI), so polling effectively runs only in the main view.
            InvokeRepeating("InvokeAskForDataPlayerListUI", 0, 15f);
            m_IsStopResurrectionCounting = false;
        }
	}

    #region ***** System general use *****
    //Countdown for Battle ends and Let player know both guilds' score.
    //Invoke in UIGuildChallengePlayerList.UpdateInfomation().
    void InvokeBattleEndCounting()
    {
        // The countdown value is owned by the singleton; this method only formats it. On reaching
        // 0 it stops its own repeating invoke and pins the label to zero.
        if (Singleton<GuildChallengeSingleton>.Inst.m_BattleEndCounting <= 0)
        {
            CancelInvoke("InvokeBattleEndCounting");
            m_Label_BattleEndCounting.text = "00：00";
        }
        else
        {
            // Example: 125.7 seconds gives Min = (int)2.095 % 60 = 2 and Sec = (int)5.7 = 5, shown
            // as 02：05. The % 60 on minutes wraps any value of an hour or more.
            int Min = (int)(Singleton<GuildChallengeSingleton>.Inst.m_BattleEndCounting / 60) % 60;
            int Sec = (int)(Singleton<GuildChallengeSingleton>.Inst.m_BattleEndCounting % 60);
            m_Label_BattleEndCounting.text = string.Format("{0:00}：{1:00}", Min, Sec);
        }

        m_Label_GuildScore[0].text = string.Format("" + ": {0}", Singleton<GuildChallengeSingleton>.Inst.m_GuildScore[0]);
        m_Label_GuildScore[1].text = string.Format("" + ": {0}", Singleton<GuildChallengeSingleton>.Inst.m_GuildScore[1]);
        // m_MyGuildIndex is 1-based. Either way, slot 0 of the name, level and survivor labels
        // gets team m_MyGuildIndex - 1 and slot 1 gets the other team. Any other index leaves
        // those labels unchanged.
        switch (Singleton<GuildChallengeSingleton>.Inst.m_MyGuildIndex)
        {
            case 1:
                m_Label_GuildName[0].text = Singleton<GuildChallengeSingleton>.Inst.m_CurrentTotalData.TeamArray[0].GuildName;
                m_Label_GuildLevel[0].text = string.Format(Text.Get(518010), Singleton<GuildChallengeSingleton>.Inst.m_CurrentTotalData.TeamArray[0].GuildLevel);
                m_Label_GuildSurvivor[0].text = string.Format("" + ": {0}", Singleton<GuildChallengeSingleton>.Inst.m_RemainPlayerAmount[0]);
                m_Label_GuildName[1].text = Singleton<GuildChallengeSingleton>.Inst.m_CurrentTotalData.TeamArray[1].GuildName;
                m_Label_GuildLevel[1].text = string.Format(Text.Get(518010), Singleton<GuildChallengeSingleton>.Inst.m_CurrentTotalData.TeamArray[1].GuildLevel);
                m_Label_GuildSurvivor[1].text = string.Format("" + ": {0}", Singleton<GuildChallengeSingleton>.Inst.m_RemainPlayerAmount[1]);
                break;
            case 2:
                m_Label_GuildName[0].text = Singleton<GuildChallengeSingleton>.Inst.m_CurrentTotalData.TeamArray[1].GuildName;
                m_Label_GuildLevel[0].text = string.Format(Text.Get(518010), Singleton<GuildChallengeSingleton>.Inst.m_CurrentTotalData.TeamArray[1].GuildLevel);
                m_Label_GuildSurvivor[0].text = string.Format("" + ": {0}", Singleton<GuildChallengeSingleton>.Inst.m_RemainPlayerAmount[1]);
                m_Label_GuildName[1].text = Singleton<GuildChallengeSingleton>.Inst.m_CurrentTotalData.TeamArray[0].GuildName;
                m_Label_GuildLevel[1].text = string.Format(Text.Get(518010), Singleton<GuildChallengeSingleton>.Inst.m_CurrentTotalData.TeamArray[0].GuildLevel);
                m_Label_GuildSurvivor[1].text = string.Format("" + ": {0}", Singleton<GuildChallengeSingleton>.Inst.m_RemainPlayerAmount[0]);
                break;
        }
    }

    //Counting resurrection period. Called every second in Update().
    void ResurrectionCounting()
    {
        GuildChallengePlayerData _PlayerData;
        // Each waiting player's countdown drops by one per call, stopping at 0. Only a countdown
        // of 0 lets CheckBox_Resurrection open its dialog. The entry is read, changed and stored
        // back at its index.
        for (int i = 0; i < m_PlayerDataList_MainResurrection.Count; i++)
        {
            if (m_PlayerDataList_MainResurrection[i].ResurrectionCounting > 0)
            {
                _PlayerData = m_PlayerDataList_MainResurrection[i];
                _PlayerData.ResurrectionCounting--;
                m_PlayerDataList_MainResurrection[i] = _PlayerData;
            }
            // Frames are updated only when this list's page is on screen. Frames are matched by
            // PlayerID because the frame order need not follow the data order after animations.
            if (m_PlayerListState == EGuildChallengePlayerListState.Main_Resurrection)
            {
                for(int j = 0; j < m_PlayerFrameList_MainListUI.Count; j++)
                {
                    if(m_PlayerDataList_MainResurrection[i].PlayerID == m_PlayerFrameList_MainListUI[j].m_PlayerData.PlayerID)
                    {
                        m_PlayerFrameList_MainListUI[j].SetResurrectionCounting(m_PlayerDataList_MainResurrection[i]);
                        break;
                    }
                }

            }
        }
        // The battle list keeps its own countdowns, fed by DeadGuyLeave with a start value of 60
        // ticks.
        for (int i = 0; i < m_PlayerDataList_BattleResurrection.Count; i++)
        {
            if (m_PlayerDataList_BattleResurrection[i].ResurrectionCounting > 0)
            {
                _PlayerData = m_PlayerDataList_BattleResurrection[i];
                _PlayerData.ResurrectionCounting--;
                m_PlayerDataList_BattleResurrection[i] = _PlayerData;
            }
            if (m_PlayerListState == EGuildChallengePlayerListState.Battle_Resurrection)
            {
                for (int j = 0; j < m_PlayerFrameList_BattleListUI.Count; j++)
                {
                    if (m_PlayerDataList_BattleResurrection[i].PlayerID == m_PlayerFrameList_BattleListUI[j].m_PlayerData.PlayerID)
                    {
                        m_PlayerFrameList_BattleListUI[j].SetResurrectionCounting(m_PlayerDataList_BattleResurrection[i]);
                        break;
                    }
                }
            }
        }
        // Ticking stops only once the game is over and the main view is showing. A later OnOpenUI
        // turns it back on.
        if(!m_Transform_BattleListUI.gameObject.activeSelf && Singleton<GuildChallengeSingleton>.Inst.m_IsGameOver)
        {
            m_IsStopResurrectionCounting = true;
        }
    }

    //Invoke every 15 seconds to renew data of UIGuildChallengePlayerList.
    void InvokeAskForDataPlayerListUI()
    {
        // The battle view gets its data another way, so this polling cancels itself there. In the
        // main view it flags the request as PlayerListUI, and the reply ends in UpdateInfomation.
        if (m_Transform_BattleListUI.gameObject.activeSelf)
        {
            CancelInvoke("InvokeAskForDataPlayerListUI");
        }
        else
        {
            Singleton<GuildChallengeSingleton>.Inst.m_AskDataState = EGuildChallengeAskDataState.PlayerListUI;
            Singleton<GuildChallengeSingleton>.Inst.SendGuildChallengeDataRequest();
        }
    }
    #endregion*******************************************************************************************************
        
    #region ***** Update(系統) *****
    //update time
    void Update()
    {
        // While the battle view is open and the player is engaged, this screen drives the
        // singleton's per-frame Update.
        if(m_Transform_BattleListUI.gameObject.activeSelf && Singleton<GuildChallengeSingleton>.Inst.m_IsEngage)
        {
            Singleton<GuildChallengeSingleton>.Inst.Update();
        }

        m_Counting += Time.deltaTime;
        // With deltaTime of about 0.016, roughly 63 frames pass before a tick, and m_Counting
        // restarts from 0 rather than from the remainder.
        if (m_Counting >= 1.0f && !m_IsStopResurrectionCounting)
        {
            ResurrectionCounting();
            m_Counting = 0.0f;
        }

        // The cooldown keeps falling past 0 but stops near -5. A value at or below 0 means the
        // buttons are usable.
        if(m_ButtonCoolDown > -5f)
        {
            m_ButtonCoolDown -= Time.deltaTime;
        }
    }
    #endregion************************************************************************************************************

    #region ***** Event *****
    #region ***** Battle do something *****
    //Dying.
    public void DeadGuyLeave(GuildChallengePlayerData iPlayerData)
    {
        // The dead player's combat drops to 0 and a 60-tick countdown starts. The entry moves to
        // the resurrection list only when ResurrectionChance is above 0; otherwise it just leaves
        // the engage list.
        for (int i = 0; i < m_PlayerDataList_BattleEngage.Count; i++)
        {
            if (m_PlayerDataList_BattleEngage[i].PlayerID == iPlayerData.PlayerID)
            {
                GuildChallengePlayerData _PlayerData = m_PlayerDataList_BattleEngage[i];
                _PlayerData.CurrentCombat = 0;
                _PlayerData.ResurrectionCounting = 60;
                m_PlayerDataList_BattleEngage[i] = _PlayerData;

                if (m_PlayerDataList_BattleEngage[i].ResurrectionChance > 0)
                {
                    m_PlayerDataList_BattleResurrection.Add(m_PlayerDataList_BattleEngage[i]);
                }
                m_PlayerDataList_BattleEngage.Remove(m_PlayerDataList_BattleEngage[i]);

                // Clears every EngageGroup slot whose 1-based index points at this player, so the
                // guild data no longer counts them as engaged.
                for (int j = 0; j < m_MyGuild.EngageGroup.Length; j++)
                {
                    if(m_MyGuild.EngageGroup[j] != 0 && m_MyGuild.PlayerData[m_MyGuild.EngageGroup[j] - 1].PlayerID == iPlayerData.PlayerID)
                    {
                        m_MyGuild.EngageGroup[j] = 0;
                    }
                }
            }
        }

        // On the engage page, the existing frame flips to its dead state and slides out. On the
        // resurrection page, a full relayout is needed instead, because a new entry was appended.
        if (m_PlayerListState == EGuildChallengePlayerListState.Battle_Engage)
        {
            System.Collections.IEnumerator Coroutine_DeadGuyLeave = DeadGuyLeaveCoroutine(iPlayerData);
            m_CoroutineController.Add(Coroutine_DeadGuyLeave);
            StartCoroutine(Coroutine_DeadGuyLeave);
        }
        if (m_PlayerListState == EGuildChallengePlayerListState.Battle_Resurrection)
        {
            ShowInfomation(m_PlayerDataList_BattleResurrection, m_PlayerFrameList_BattleListUI, m_DragBase_BattleListUI);
        }
    }

    //Enter battleground.
    public void NewGuyJoin(GuildChallengePlayerData iPlayerData)
    {
        // Acts only if the player is already in the battle engage list. Their 1-based position in
        // PlayerData is written into the first empty EngageGroup slot. Example: PlayerData[4]
        // gives Order 5.
        int Order = -1;
        for (int i = 0; i < m_PlayerDataList_BattleEngage.Count; i++)
        {
            if (m_PlayerDataList_BattleEngage[i].PlayerID == iPlayerData.PlayerID)
            {
                for(int j = 0; j < m_MyGuild.PlayerData.Length; j++)
                {
                    if(m_MyGuild.PlayerData[j].PlayerID == iPlayerData.PlayerID)
                    {
                        Order = j + 1;
                        break;
                    }
                }
                for (int j = 0; j < m_MyGuild.EngageGroup.Length; j++)
                {
                    if(m_MyGuild.EngageGroup[j] == 0 && Order != -1)
                    {
                        m_MyGuild.EngageGroup[j] = (byte)Order;
                        break;
                    }
                }
            }
        }

        // Played whatever page is shown. The coroutine finds nothing to flip if the player has no
        // frame in the battle pool.
        System.Collections.IEnumerator Coroutine_NewGuyJoin = NewGuyJoinCoroutine(iPlayerData);
        m_CoroutineController.Add(Coroutine_NewGuyJoin);
        StartCoroutine(Coroutine_NewGuyJoin);
    }

    //Resurrection.
    public void DeadGuyReturn(GuildChallengePlayerData iPlayerData)
    {
        // Combat is restored to OriginCombat, and the entry moves from the resurrection list to
        // the end of the engage list.
        for (int i = 0; i < m_PlayerDataList_BattleResurrection.Count; i++)
        {
            if (m_PlayerDataList_BattleResurrection[i].PlayerID == iPlayerData.PlayerID)
            {
                GuildChallengePlayerData _PlayerData = m_PlayerDataList_BattleResurrection[i];
                _PlayerData.CurrentCombat = _PlayerData.OriginCombat;
                m_PlayerDataList_BattleResurrection[i] = _PlayerData;
                m_PlayerDataList_BattleEngage.Add(m_PlayerDataList_BattleResurrection[i]);
                m_PlayerDataList_BattleResurrection.Remove(m_PlayerDataList_BattleResurrection[i]);
            }
        }

        // The engage page is relaid out to show the appended entry. The resurrection page instead
        // animates the returning frame out of its list.
        if(m_PlayerListState == EGuildChallengePlayerListState.Battle_Engage)
        {
            ShowInfomation(m_PlayerDataList_BattleEngage, m_PlayerFrameList_BattleListUI, m_DragBase_BattleListUI);
        }
        if (m_PlayerListState == EGuildChallengePlayerListState.Battle_Resurrection)
        {
            System.Collections.IEnumerator Coroutine_DeadGuyReturn = DeadGuyReturnCoroutine(iPlayerData);
            m_CoroutineController.Add(Coroutine_DeadGuyReturn);
            StartCoroutine(Coroutine_DeadGuyReturn);
        }
    }
    #endregion

    #region ***** Some Coroutine for let people know Enter, Dead, Resurrection *****
    //Dying.
    private System.Collections.IEnumerator DeadGuyLeaveCoroutine(GuildChallengePlayerData iPlayerData)
    {
        // Sequence of 0.25-second steps: rotate 90° about the x axis so the frame is edge-on, swap
        // to the dead look while it can't be seen, rotate back, slide right to x = 500, then
        // destroy it.
        for (int i = 0; i < m_PlayerFrameList_BattleListUI.Count; i++)
        {
            if(m_PlayerFrameList_BattleListUI[i].m_PlayerData.PlayerID == iPlayerData.PlayerID)
            {
                MGuildChallengePlayerFrame _PlayerFrame = m_PlayerFrameList_BattleListUI[i];
                m_TweenRotationController.Add(TweenRotation.Begin(_PlayerFrame.gameObject, 0.25f, Quaternion.AngleAxis(90, Vector3.right)));
                yield return new WaitForSeconds(0.25f);
                _PlayerFrame.FrameStateChange_Dead();
                m_TweenRotationController.Add(TweenRotation.Begin(_PlayerFrame.gameObject, 0.25f, Quaternion.AngleAxis(0, Vector3.right)));
                yield return new WaitForSeconds(0.25f);
                m_TweenPositionController.Add(TweenPosition.Begin(_PlayerFrame.gameObject, 0.25f, new Vector3(500, _PlayerFrame.transform.localPosition.y, 0)));
                yield return new WaitForSeconds(0.25f);
                m_PlayerFrameList_BattleListUI.Remove(_PlayerFrame);
                Destroy(_PlayerFrame.gameObject);
                // Frames below the removed one move up by 85, the same row step that
                // GetPlayerFrameLocalPosition uses for the battle column at x = 165.
                for(int j = i; j < m_PlayerFrameList_BattleListUI.Count; j++)
                {
                    m_TweenPositionController.Add(TweenPosition.Begin(m_PlayerFrameList_BattleListUI[j].gameObject, 0.25f, new Vector3(165, m_PlayerFrameList_BattleListUI[j].transform.localPosition.y + 85, 0)));
                }
                yield return new WaitForSeconds(0.25f);
            }
        }
    }

    //Enter battleground.
    private System.Collections.IEnumerator NewGuyJoinCoroutine(GuildChallengePlayerData iPlayerData)
    {
        // Same edge-on flip as the leave animation, swapping the frame to its engaged look at the
        // midpoint. The frame is kept in place.
        for (int i = 0; i < m_PlayerFrameList_BattleListUI.Count; i++)
        {
            if(m_PlayerFrameList_BattleListUI[i].m_PlayerData.PlayerID == iPlayerData.PlayerID)
            {
                MGuildChallengePlayerFrame _PlayerFrame = m_PlayerFrameList_BattleListUI[i];
                m_TweenRotationController.Add(TweenRotation.Begin(_PlayerFrame.gameObject, 0.25f, Quaternion.AngleAxis(90, Vector3.right)));
                yield return new WaitForSeconds(0.25f);
                _PlayerFrame.FrameStateChange_Engage();
                m_TweenRotationController.Add(TweenRotation.Begin(_PlayerFrame.gameObject, 0.25f, Quaternion.AngleAxis(0, Vector3.right)));
                yield return new WaitForSeconds(0.25f);
            }
        }
    }

    //Resurrection.
    private System.Collections.IEnumerator DeadGuyReturnCoroutine(GuildChallengePlayerData iPlayerData)
    {
        // Flips the frame to its resurrected look, then slides it out and closes the gap like
        // DeadGuyLeaveCoroutine, because the player has left the resurrection page.
        for(int i = 0; i < m_PlayerFrameList_BattleListUI.Count; i++)
        {
            if(m_PlayerFrameList_BattleListUI[i].m_PlayerData.PlayerID == iPlayerData.PlayerID)
            {
                MGuildChallengePlayerFrame _PlayerFrame = m_PlayerFrameList_BattleListUI[i];
                m_TweenRotationController.Add(TweenRotation.Begin(_PlayerFrame.gameObject, 0.25f, Quaternion.AngleAxis(90, Vector3.right)));
                yield return new WaitForSeconds(0.25f);
                m_PlayerFrameList_BattleListUI[i].FrameStateChange_Resurrection();
                m_TweenRotationController.Add(TweenRotation.Begin(_PlayerFrame.gameObject, 0.25f, Quaternion.AngleAxis(0, Vector3.right)));
                yield return new WaitForSeconds(0.25f);
                m_TweenPositionController.Add(TweenPosition.Begin(_PlayerFrame.gameObject, 0.25f, new Vector3(500, m_PlayerFrameList_BattleListUI[i].transform.localPosition.y, 0)));
                yield return new WaitForSeconds(0.25f);
                m_PlayerFrameList_BattleListUI.Remove(_PlayerFrame);
                Destroy(_PlayerFrame.gameObject);
                for (int j = i; j < m_PlayerFrameList_BattleListUI.Count; j++)
                {
                    m_TweenPositionController.Add(TweenPosition.Begin(m_PlayerFrameList_BattleListUI[j].gameObject, 0.25f, new Vector3(165, m_PlayerFrameList_BattleListUI[j].transform.localPosition.y + 85, 0)));
                }
                yield return new WaitForSeconds(0.25f);
            }
        }
    }
    #endregion

    #region ***** Button OnClick *****
    #region ***** Player list UIPanel control *****
    /// <summary>
    /// Toggles the battle player list between on screen (position zero, alpha 1) and hidden (x =
    /// 275, alpha 0). Clicks during a running slide are ignored.
    /// </summary>
    public void OnClick_PlayerListButton()
    {
        if(!m_IsTweenPlayerList)
        {
            if(!m_IsPlayerListInView)
            {
                CoroutineMgr.StartCoroutineEx(TweenPlayerList(Vector3.zero, 1));
            }
            else
            {
                CoroutineMgr.StartCoroutineEx(TweenPlayerList(new Vector3(275, 0, 0), 0));
            }
        }
    }

	//TweenPlayerList.
	private IEnumerator TweenPlayerList(Vector3 iTargetPosition, float iTargetAlpha)
	{
		// The flag covers the full 0.25-second tween. m_IsPlayerListInView flips only at the end,
		// so the next click picks the opposite direction.
		m_IsTweenPlayerList = true;
		TweenPosition.Begin(m_Transform_BattleListUI_PlayerList.gameObject, 0.25f, iTargetPosition);
		TweenAlpha.Begin(m_Widget_BattleListUI_PlayerListAlpha.gameObject, 0.25f, iTargetAlpha);
		yield return new WaitForSeconds(0.25f);
		m_IsPlayerListInView = !m_IsPlayerListInView;
		m_IsTweenPlayerList = false;
	}
    #endregion
    //Buy attack buff.
    public void OnClick_AttackBuff()
    {
        // Looks for the local role among engaged players, and only while the game isn't over and
        // they are alive. Below 10 stacks the purchase dialog opens; at 10 or more a message is
        // shown instead.
        for(int i = 0; i < m_PlayerDataList_BattleEngage.Count; i++)
        {
            if (!Singleton<GuildChallengeSingleton>.Inst.m_IsGameOver)
            {
                if (m_PlayerDataList_BattleEngage[i].PlayerID == Singleton<Role>.Inst.roleId)
                {
                    if (m_PlayerDataList_BattleEngage[i].CurrentCombat > 0)
                    {
                        // Example: 9 stacks is still allowed; after buying, 10 stacks blocks
                        // further buys, and the label then reads 10 × 3 = 30.
                        if (m_PlayerDataList_BattleEngage[i].AttackBuff < 10)
                        {
                            CheckBox_AttackBuff(m_PlayerDataList_BattleEngage[i]);
                        }
                        else
                        {
                            UIs.AddCenterMessage(Text.Get(518076), false);
                        }
                        break;
                    }
                }
            }
        }
    }

    //(先檢查箱子)Buy attack buff.
    public void CheckBox_AttackBuff(GuildChallengePlayerData iPlayerData)
    {
        // The cooldown is checked first, then whether the activity is active. The cooldown
        // restarts only when the dialog is actually opened.
        if(m_ButtonCoolDown > 0)
        {
            return;
        }
        if (!Singleton<GuildChallengeSingleton>.Inst.m_IsCurrentActivityActive)
        {
            UIs.AddCenterMessage(Text.Get(310058), false);
            return;
        }
        m_ButtonCoolDown = m_ButtonCoolDownPeriod;
        // iPlayerData is passed as the last dialog parameter and comes back as iParam in
        // Confirm_AttackBuff.
        UIs.OpenUI<UICheckBox>(new object[] { Text.Get(518028), string.Format(Text.Get(518029), 3), Text.Get(518026), Text.Get(518027), string.Empty, new UICheckBox.CheckCallback(Confirm_AttackBuff), iPlayerData });
    }

    //(確認按下去後執行)Buy attack buff.
    private void Confirm_AttackBuff(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        // The dialog is closed whatever the answer. Only Yes continues.
        UIs.CloseUI<UICheckBox>(new object[0]);
        if (iResult == UICheckBox.ECheckResult.Yes)
        {
            GuildChallengePlayerData _PlayerData = (GuildChallengePlayerData)iParam;
            // The server-side member index is the 1-based position in the singleton's
            // m_MyGuildData.PlayerData. It stays 0 if the player isn't found.
            byte _MemberIndex = 0;
            for(int i = 0; i < Singleton<GuildChallengeSingleton>.Inst.m_MyGuildData.PlayerData.Length; i++)
            {
                if(Singleton<GuildChallengeSingleton>.Inst.m_MyGuildData.PlayerData[i].PlayerID == _PlayerData.PlayerID)
                {
                    _MemberIndex = (byte)(i + 1);
                    break;
                }
            }
            // In the live mode the item price is looked up and a cash purchase request is sent
            // after CheckPrice passes. Without a price entry, nothing is sent.
            if (Singleton<GuildChallengeSingleton>.Inst.m_IsForReal)
            {
                UISellData _UISellData;
                if (!Singleton<Data>.Inst.uiSellData.TryGetValue(EUISell.GuildChallengeAttackBuff, out _UISellData))
                {
                    return;
                }
                if (Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, (uint)_UISellData.price, !Singleton<GuildChallengeSingleton>.Inst.m_IsBattleSceneObjInit))
                {
                    Singleton<Mall>.Inst.Send_UIConsume(EUISell.GuildChallengeAttackBuff, (byte)1, (uint)_UISellData.price, new UIConsumerParams((byte)_MemberIndex, 0u));
                }
            }
            else
            {
                // Otherwise the purchase is applied directly through PurchaseCallBack with kind 2,
                // which that method handles as an attack buff.
                UIs.GetUI<UIGuildChallengePlayerList>().PurchaseCallBack(2, 1, _MemberIndex);
            }
        }
    }

    //(先檢查箱子)Buy resurrection chance.
    public void CheckBox_Resurrection(GuildChallengePlayerData iPlayerData)
    {
        if (m_ButtonCoolDown > 0)
        {
            return;
        }
        if (!Singleton<GuildChallengeSingleton>.Inst.m_IsCurrentActivityActive)
        {
            UIs.AddCenterMessage(Text.Get(310058), false);
            return;
        }
        // The buyer's own remaining chances are checked here, not the target's. Each resurrection
        // bought costs the buyer one chance in PurchaseCallBack.
        if(m_Myself.ResurrectionChance <= 0)
        {
            UIs.AddCenterMessage(Text.Get(518077), false);
            return;
        }
        // The cooldown starts even if the target fails the checks below. Example: a target with a
        // countdown of 12 sets the cooldown, but no dialog opens.
        m_ButtonCoolDown = m_ButtonCoolDownPeriod;
        // The target must be dead, still have chances of its own, and have finished its countdown
        // from DeadGuyLeave or UpdateInfomation.
        if (!Singleton<GuildChallengeSingleton>.Inst.m_IsGameOver && iPlayerData.CurrentCombat == 0 && iPlayerData.ResurrectionChance > 0 && iPlayerData.ResurrectionCounting <= 0)
        {
            UIs.OpenUI<UICheckBox>(new object[] { Text.Get(518024), Text.Get(518025), Text.Get(518026), Text.Get(518027), string.Empty, new UICheckBox.CheckCallback(Confirm_Resurrection), iPlayerData });
        }
    }

    //(確認按下去後執行)Buy resurrection chance.
    private void Confirm_Resurrection(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        UIs.CloseUI<UICheckBox>(new object[0]);
        if (iResult == UICheckBox.ECheckResult.Yes)
        {
            GuildChallengePlayerData _PlayerData = (GuildChallengePlayerData)iParam;
            // Same 1-based member lookup as Confirm_AttackBuff.
            byte _MemberIndex = 0;
            for (int i = 0; i < Singleton<GuildChallengeSingleton>.Inst.m_MyGuildData.PlayerData.Length; i++)
            {
                if (Singleton<GuildChallengeSingleton>.Inst.m_MyGuildData.PlayerData[i].PlayerID == _PlayerData.PlayerID)
                {
                    _MemberIndex = (byte)(i + 1);
                    break;
                }
            }
            if (Singleton<GuildChallengeSingleton>.Inst.m_IsForReal)
            {
                UISellData _UISellData;
                if (!Singleton<Data>.Inst.uiSellData.TryGetValue(EUISell.GuildChallengeResurrection, out _UISellData))
                {
                    return;
                }
                if (Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, (uint)_UISellData.price, !Singleton<GuildChallengeSingleton>.Inst.m_IsBattleSceneObjInit))
                {
                    Singleton<Mall>.Inst.Send_UIConsume(EUISell.GuildChallengeResurrection, (byte)1, (uint)_UISellData.price, new UIConsumerParams((byte)_MemberIndex, 0u));
                }
            }
            else
            {
                // Kind 1 is the resurrection branch of PurchaseCallBack, and 1 is passed as the
                // buyer's index.
                UIs.GetUI<UIGuildChallengePlayerList>().PurchaseCallBack(1, 1, _MemberIndex);
            }
        }
    }

    //Changing between page of PlayerList.
    public void OnClick_PageButton(GameObject iObj)
    {
        // Any running spring motion is stopped, otherwise it would pull the panel away from the
        // reset positions below.
        if (m_Panel_MainListUI.transform.GetComponent<SpringPanel>())
        {
            m_Panel_MainListUI.transform.GetComponent<SpringPanel>().enabled = false;
        }
        if (m_Panel_BattleListUI.transform.GetComponent<SpringPanel>())
        {
            m_Panel_BattleListUI.transform.GetComponent<SpringPanel>().enabled = false;
        }
        // Resets both scroll panels and their clip offsets so every page starts scrolled to its
        // first row.
        m_Panel_MainListUI.transform.localPosition = new Vector3(0, -20, 0);
        m_Panel_BattleListUI.transform.localPosition = new Vector3(190, -40, 0);
        m_Panel_MainListUI.clipOffset = Vector2.zero;
        m_Panel_BattleListUI.clipOffset = Vector2.zero;

        //Let the UIButton that be chosen be "White", and those not be "Brown".
        for (int i = 0; i < m_Button_Page.Length; i++)
        {
            if (iObj == m_Button_Page[i].gameObject)
            {
                // Page state comes straight from the button index, so the button order decides
                // which list is shown.
                m_PlayerListState = (EGuildChallengePlayerListState)i;
                m_Button_Page[i].defaultColor = Color.white;
                m_Label_Page[i].color = Color.white;
            }
            else
            {
                m_Button_Page[i].defaultColor = new Color32(255, 255, 255, 0);
                m_Label_Page[i].color = new Color32(139, 109, 79, 255);
            }
        }

        // Lays out the new page from the lists that are already held. No server request is made.
        RefreshInfomation();
    }
    #endregion********************************************************************************************************************************

    #region ***** What happen after received GuildChallengeDataRequest / new purchase is finished from server. *****
    //Call this function when received GuildChallengeDataRequest or parse GuildChallengeDataRequestBattle.
    public void UpdateInfomation()
    {
        // The battle countdown invoke is cancelled here and restarted below, so repeated data
        // arrivals never stack several one-second invokes.
        CancelInvoke("InvokeBattleEndCounting");
        m_PlayerDataList_MainEngage.Clear();
        m_PlayerDataList_MainResurrection.Clear();
        m_PlayerDataList_MainDead.Clear();
        m_PlayerDataList_BattleEngage.Clear();
        m_PlayerDataList_BattleResurrection.Clear();

        // m_MyGuildIndex is 1-based. The chosen team is stored back into the singleton, where the
        // purchase confirm handlers read it.
        Singleton<GuildChallengeSingleton>.Inst.m_MyGuildData = Singleton<GuildChallengeSingleton>.Inst.m_PlayerListTotalData.TeamArray[Singleton<GuildChallengeSingleton>.Inst.m_MyGuildIndex - 1];
        m_MyGuild = Singleton<GuildChallengeSingleton>.Inst.m_MyGuildData;
        m_Myself = new GuildChallengePlayerData();
        m_OtherPlayer = new GuildChallengePlayerData();

        // If the local role isn't in the guild, m_Myself stays freshly constructed. The PlayerID
        // != 0 checks below keep it out of the lists.
        for (int i = 0; i < m_MyGuild.PlayerData.Length; i++)
        {
            if (m_MyGuild.PlayerData[i].PlayerID == Singleton<Role>.Inst.roleId)
            {
                m_Myself = m_MyGuild.PlayerData[i];
                break;
            }
        }
        if (m_Transform_BattleListUI.gameObject.activeSelf)
        {
            m_Label_AttackBuff.text = string.Format(Text.Get(518052), m_Myself.AttackBuff * 3);
            m_Label_ResurrectionChance.text = string.Format(Text.Get(518071), m_Myself.ResurrectionChance);
            InvokeRepeating("InvokeBattleEndCounting", 0, 1.0f);
        }
        // Both engage lists are filled from EngageGroup and then ReadyGroup, each slot being a
        // 1-based index into PlayerData. Example: EngageGroup {3, 0, 7} adds PlayerData[2] and
        // PlayerData[6].
        for (int i = 0; i < m_MyGuild.EngageGroup.Length; i++)
        {
            if (m_MyGuild.EngageGroup[i] != 0)
            {
                m_PlayerDataList_MainEngage.Add(m_MyGuild.PlayerData[m_MyGuild.EngageGroup[i] - 1]);
                m_PlayerDataList_BattleEngage.Add(m_MyGuild.PlayerData[m_MyGuild.EngageGroup[i] - 1]);
            }
        }
        for (int i = 0; i < m_MyGuild.ReadyGroup.Length; i++)
        {
            if (m_MyGuild.ReadyGroup[i] != 0)
            {
                m_PlayerDataList_MainEngage.Add(m_MyGuild.PlayerData[m_MyGuild.ReadyGroup[i] - 1]);
                m_PlayerDataList_BattleEngage.Add(m_MyGuild.PlayerData[m_MyGuild.ReadyGroup[i] - 1]);
            }
        }
        //Add myself to Resurrection when I am dead and still have resurrection chance.
        if (m_Myself.PlayerID != 0 && m_Myself.CurrentCombat == 0 && m_Myself.ResurrectionChance > 0)
        {
            m_PlayerDataList_MainResurrection.Add(m_Myself);
            m_PlayerDataList_BattleResurrection.Add(m_Myself);
        }
        // Other dead players are taken from DeadGroup, skipping the local role so that it isn't
        // added twice. The local role is placed first in the list above.
        for (int i = 0; i < m_MyGuild.DeadGroup.Length; i++)
        {
            if (m_MyGuild.DeadGroup[i] != 0)
            {
                //Add other players to Resurrection when there are Dead players. Dead players and Engaging players are exclusive.
                m_OtherPlayer = m_MyGuild.PlayerData[m_MyGuild.DeadGroup[i] - 1];
                if (m_OtherPlayer.PlayerID != Singleton<Role>.Inst.roleId && m_OtherPlayer.CurrentCombat == 0 && m_OtherPlayer.ResurrectionChance > 0)
                {
                    m_PlayerDataList_MainResurrection.Add(m_OtherPlayer);
                    m_PlayerDataList_BattleResurrection.Add(m_OtherPlayer);
                }
            }
        }
        //Add myself to Dead players only when I am dead with no resurrection chance left.
        if (m_Myself.PlayerID != 0 && m_Myself.CurrentCombat == 0 && m_Myself.ResurrectionChance == 0)
        {
            m_PlayerDataList_MainDead.Add(m_Myself);
        }
        for (int i = 0; i < m_MyGuild.DeadGroup.Length; i++)
        {
            if (m_MyGuild.DeadGroup[i] != 0)
            {
                m_OtherPlayer = m_MyGuild.PlayerData[m_MyGuild.DeadGroup[i] - 1];
                if(m_OtherPlayer.PlayerID != Singleton<Role>.Inst.roleId && m_OtherPlayer.CurrentCombat == 0 && m_OtherPlayer.ResurrectionChance <= 0)
                {
                    m_PlayerDataList_MainDead.Add(m_OtherPlayer);
                }
            }
        }

        // The visible page is laid out first, and then the templates are hidden. Clones are
        // activated individually in ShowInfomation.
        RefreshInfomation();
        m_DragBase_MainListUI.SetActive(false);
        m_DragBase_BattleListUI.SetActive(false);
    }
    //Refresh the list of the current page.
    public void RefreshInfomation()
    {
        // Main pages also set the header label: the guild build value for engaged, own remaining
        // chances for resurrection, and blank for dead. The battle pages only relay out their
        // frames.
        switch (m_PlayerListState)
        {
            case EGuildChallengePlayerListState.Main_Engage:
                m_Label_GuildAttackBuffText.text = Text.Get(518019);
                m_Label_GuildAttackBuff.text = string.Format(Text.Get(518052), Singleton<Society>.Inst.GetCurBuildVaule(EBuildKind.GuildPvp) / 100);
                m_Transform_GuildAttackBuff.gameObject.SetActive(true);
                ShowInfomation(m_PlayerDataList_MainEngage, m_PlayerFrameList_MainListUI, m_DragBase_MainListUI);
                break;
            case EGuildChallengePlayerListState.Main_Resurrection:
                m_Label_GuildAttackBuffText.text = string.Format(Text.Get(518071), m_Myself.ResurrectionChance);
                m_Transform_GuildAttackBuff.gameObject.SetActive(false);
                ShowInfomation(m_PlayerDataList_MainResurrection, m_PlayerFrameList_MainListUI, m_DragBase_MainListUI);
                break;
            case EGuildChallengePlayerListState.Main_Dead:
                m_Label_GuildAttackBuffText.text = "";
                m_Transform_GuildAttackBuff.gameObject.SetActive(false);
                ShowInfomation(m_PlayerDataList_MainDead, m_PlayerFrameList_MainListUI, m_DragBase_MainListUI);
                break;
            case EGuildChallengePlayerListState.Battle_Engage:
                ShowInfomation(m_PlayerDataList_BattleEngage, m_PlayerFrameList_BattleListUI, m_DragBase_BattleListUI);
                break;
            case EGuildChallengePlayerListState.Battle_Resurrection:
                ShowInfomation(m_PlayerDataList_BattleResurrection, m_PlayerFrameList_BattleListUI, m_DragBase_BattleListUI);
                break;
        }
    }
    #endregion

    #region ***** Player list display control *****
    //Activated by RefreshInfomation().
    private void ShowInfomation(List<GuildChallengePlayerData> iPlayerDateList, List<MGuildChallengePlayerFrame> iPlayerFrameList, GameObject iDragBase)
    {
        #region ***** avoid overlapping coroutine influence. *****
        // Everything recorded by the animation coroutines is stopped and disabled before relayout,
        // and the records are cleared.
        for(int i = 0; i < m_CoroutineController.Count; i++)
        {
            StopCoroutine(m_CoroutineController[i]);
        }
        for(int i = 0; i < m_TweenRotationController.Count; i++)
        {
            if (m_TweenRotationController[i] != null)
            {
                m_TweenRotationController[i].enabled = false;
            }
        }
        for (int i = 0; i < m_TweenPositionController.Count; i++)
        {
            if (m_TweenPositionController[i] != null)
            {
                m_TweenPositionController[i].enabled = false;
            }
        }
        m_CoroutineController.Clear();
        m_TweenRotationController.Clear();
        m_TweenPositionController.Clear();
        #endregion*************************************************

        // Frames are pooled: frame i is reused when it exists, otherwise it is cloned from the
        // template, parented next to it and set to unit scale.
        for (int i = 0; i < iPlayerDateList.Count; i++)
        {
            if (i >= iPlayerFrameList.Count)
            {
                GameObject _Player;
                _Player = Instantiate(iDragBase) as GameObject;
                iPlayerFrameList.Add(_Player.GetComponent<MGuildChallengePlayerFrame>());
                iPlayerFrameList[i].transform.parent = iDragBase.transform.parent;
                iPlayerFrameList[i].transform.localScale = Vector3.one;
            }
            // Position and rotation are reset on every frame, undoing any partial flip or slide
            // left by a stopped animation.
            iPlayerFrameList[i].transform.localPosition = GetPlayerFrameLocalPosition(i);
            iPlayerFrameList[i].transform.localRotation = Quaternion.identity;
            iPlayerFrameList[i].SetPlayerData(m_PlayerListState, iPlayerDateList[i]);
            iPlayerFrameList[i].gameObject.SetActive(true);
        }

        // Pool frames past the data count are hidden, not destroyed, so switching pages doesn't
        // reallocate frames.
        for (int i = iPlayerDateList.Count; i < iPlayerFrameList.Count; i++)
        {
            iPlayerFrameList[i].gameObject.SetActive(false);
        }

        switch (m_PlayerListState)
        {
            case EGuildChallengePlayerListState.Main_Engage:
            case EGuildChallengePlayerListState.Main_Resurrection:
            case EGuildChallengePlayerListState.Main_Dead:
                // Scrolling is enabled only when the pool holds more than 9 frames in the main
                // grid or more than 5 in the battle column.
                m_ScrollView_MainListUI.enabled = iPlayerFrameList.Count > 9;
                break;
            case EGuildChallengePlayerListState.Battle_Engage:
            case EGuildChallengePlayerListState.Battle_Resurrection:
                m_ScrollView_BattleListUI.enabled = iPlayerFrameList.Count > 5;
                break;
        }
    }
    #endregion

    #region ***** PurchaseCallBack *****
    //Purchase.
    public void PurchaseCallBack(byte iPurchaseKind, byte iPurchaseFrom, byte iPurchaseTo)
    {
        // In the main view, the screen just requests fresh data and rebuilds in UpdateInfomation.
        // In the battle view, it also requests data flagged as Purchase, then applies the change
        // locally at once.
        switch (m_PlayerListState)
        {
            case EGuildChallengePlayerListState.Main_Engage:
            case EGuildChallengePlayerListState.Main_Resurrection:
            case EGuildChallengePlayerListState.Main_Dead:
                Singleton<GuildChallengeSingleton>.Inst.m_AskDataState = EGuildChallengeAskDataState.PlayerListUI;
                Singleton<GuildChallengeSingleton>.Inst.SendGuildChallengeDataRequest();
                break;
            case EGuildChallengePlayerListState.Battle_Engage:
            case EGuildChallengePlayerListState.Battle_Resurrection:
                Singleton<GuildChallengeSingleton>.Inst.m_AskDataState = EGuildChallengeAskDataState.Purchase;
                Singleton<GuildChallengeSingleton>.Inst.SendGuildChallengeDataRequest();
                // iPurchaseTo is the 1-based member index of the target, built the same way as in
                // the confirm handlers.
                GuildChallengePlayerData _PlayerData = m_MyGuild.PlayerData[iPurchaseTo - 1];
                // Kind 2 adds one attack buff stack to the target's battle entry. It refreshes the
                // local label when the target is the local role, then refreshes that player's
                // frame.
                if (iPurchaseKind == 2)
                {
                    for (int i = 0; i < m_PlayerDataList_BattleEngage.Count; i++)
                    {
                        if (m_PlayerDataList_BattleEngage[i].PlayerID == _PlayerData.PlayerID)
                        {
                            _PlayerData = m_PlayerDataList_BattleEngage[i];
                            _PlayerData.AttackBuff += 1;
                            m_PlayerDataList_BattleEngage[i] = _PlayerData;
                            if (_PlayerData.PlayerID == Singleton<Role>.Inst.roleId)
                            {
                                m_Label_AttackBuff.text = string.Format(Text.Get(518052), m_PlayerDataList_BattleEngage[i].AttackBuff * 3);
                            }
                            break;
                        }
                    }
                    for (int i = 0; i < m_PlayerFrameList_BattleListUI.Count; i++)
                    {
                        if (m_PlayerFrameList_BattleListUI[i].m_PlayerData.PlayerID == _PlayerData.PlayerID)
                        {
                            m_PlayerFrameList_BattleListUI[i].SetPlayerData(m_PlayerListState, _PlayerData);   //belike refresh
                            break;
                        }
                    }
                }
                // Kind 1 revives the target through DeadGuyReturn. Then the buyer, given as the
                // 1-based iPurchaseFrom with 0 meaning none, loses one chance.
                if (iPurchaseKind == 1)
                {
                    DeadGuyReturn(_PlayerData);
                    if (iPurchaseFrom > 0)
                    {
                        GuildChallengePlayerData _PlayerData1 = m_MyGuild.PlayerData[iPurchaseFrom - 1];
                        _PlayerData1.ResurrectionChance -= 1;
                        if (_PlayerData1.PlayerID == m_Myself.PlayerID)
                        {
                            // m_Myself is decremented separately so the label and the check in
                            // CheckBox_Resurrection see the new count right away.
                            m_Myself.ResurrectionChance -= 1;
                            m_Label_ResurrectionChance.text = string.Format(Text.Get(518071), m_Myself.ResurrectionChance);
                        }
                        for (int i = 0; i < m_PlayerFrameList_BattleListUI.Count; i++)
                        {
                            if (m_PlayerFrameList_BattleListUI[i].m_PlayerData.PlayerID == _PlayerData1.PlayerID)
                            {
                                m_PlayerFrameList_BattleListUI[i].SetPlayerData(m_PlayerListState, _PlayerData1);   //belike refresh
                                // When the buyer has no chances left after paying, their frame
                                // plays the leave animation, provided it is in the battle pool.
                                if (_PlayerData1.ResurrectionChance <= 0)//special case
                                {
                                    System.Collections.IEnumerator Coroutine_DeadGuyLeave = DeadGuyLeaveCoroutine(_PlayerData1);
                                    m_CoroutineController.Add(Coroutine_DeadGuyLeave);
                                    StartCoroutine(Coroutine_DeadGuyLeave);
                                }
                                break;
                            }
                        }
                    }
                }
                break;
        }
    }
    #endregion******************************************************************************

    #region ***** Go to BattleUI or Castle(MainUI) *****
    //Back To MainUI
    public void OnClick_PreviousButton_MainUI()
    {
        // Main-view polling is stopped before the screen closes.
        CancelInvoke("InvokeAskForDataPlayerListUI");
        UIs.CloseUI<UIGuildChallengePlayerList>();
    }

    //Quit battle.
    public void OnClick_PreviousButton_BattleUI()
    {
		// Polling is stopped, and leaving the battleground is run as a coroutine by CoroutineMgr.
		CancelInvoke("InvokeAskForDataPlayerListUI");
        CoroutineMgr.StartCoroutineEx(Singleton<GuildChallengeSingleton>.Inst.ExitBattleGround(2));
    }
    #endregion***********************************************************************************
    #endregion********************************************************************************************************************************

    #region ***** Frame position *****
    //Calculate frame position to show.
    private Vector3 GetPlayerFrameLocalPosition(int iIndex)
    {
        // Main pages use a 3-column grid: x is -325, 0 or 325 and rows step down by 120. Example:
        // index 4 is column 1, row 1, giving (0, 0). Battle pages use one column at x = 165,
        // stepping down by 85 from y = 190, so index 2 gives y = 20.
        switch (m_PlayerListState)
        {
            case EGuildChallengePlayerListState.Main_Engage:
            case EGuildChallengePlayerListState.Main_Resurrection:
            case EGuildChallengePlayerListState.Main_Dead:
                return new Vector3((-325) + 325 * (iIndex % 3), 120-120 * (iIndex / 3), 0);
            case EGuildChallengePlayerListState.Battle_Engage:
            case EGuildChallengePlayerListState.Battle_Resurrection:
                return new Vector3(165, 190 - 85 * iIndex, 0);
        }
        // Any other state places the frame at the origin.
        return new Vector3(0, 0, 0);
    }
    #endregion
}
