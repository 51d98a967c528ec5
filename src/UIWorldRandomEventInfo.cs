/*
 * Drives the popup for a world random event. Opening reads the event data and open mode from the
 * parameters, fills the stage, reward and team panels, then starts a countdown, refreshed each
 * physics step, that closes the popup once the time text is empty. The player can pick a leader
 * among the team frames, choose a helper friend, edit the team, or challenge or ignore the event;
 * these send packets and the Receive methods act on the server replies. On a manual close after a
 * leader change, the chosen leader is swapped into slot 0 of the team array and the team is sent
 * to the server.
 */
#define DEBUG_LEVEL_ERROR
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

public class UIWorldRandomEventInfo : UIController
{
    private const string RewardItemName_Prefix = "Reward_";
    private const string TeamHeroName_Prefix = "TeamHero_";
    private const string HelperHeroName_Prefix = "Helper_";
    /// <summary>
    /// Caps how many reward frames are built and filled, so m_RewardItemPos needs at least this
    /// many entries.
    /// </summary>
    private const int RewardItem_Max = 5;

    public UITexture m_TextureBG;
    public UILabel m_LabelStageTitle;
    public UILabel m_LabelStageTitleInfo;
    public UILabel m_LabelStageInfo;
    public UILabel m_LabelEnergyCost;
    public UILabel m_LabelStageLeftTime;
    public UILabel m_LabelStageLeftTimeValue;

    public GameObject[] m_RewardItemPos;
    private UIItemFrame[] m_RewardItemFrame;

    public UILabel m_LabelTeamBattlePowerValue;

    public GameObject[] m_TeamHeroIconPos;
    private UIHeroFrame[] m_TeamHeroFrame;

    public GameObject m_HelperHeroIconPos;
    private UIHeroFrame m_HelperHeroFrame;
    public UILabel m_HelpHeroType;
    public UILabel m_HelpHeroName;

    public UILabel m_LabelLeaderBonusAttributes;

    public UIButton m_BtnClose;

    public UIButton m_BtnChallenge;
    public UILabel m_LabelChallenge;
    public UIButton m_BtnIgnore;
    public UILabel m_LabelIgnore;

    public UIButton m_EditTeam;

    private bool m_IsInit = false;

    private WorldRandomEventData m_CurrStageEventData;
    /// <summary>
    /// Looked up from m_CurrStageEventData.EventID in UpdateStageInfo, and m_CurrStageData comes
    /// from its StartStage.
    /// </summary>
    private WorldData m_CurrWorldData;
    private StageData m_CurrStageData;
    private ERandomEventType m_CurrEventType;

    /// <summary>
    /// Helper choice sent with the challenge packet; all three are 0 when the helper lookup returns
    /// null.
    /// </summary>
    private byte m_HelperPlayerIndex = 0;
    private uint m_HelperPlayerID = 0;
    private byte m_HelperPlayerHeroID = 0;

    /// <summary>
    /// Slot of the frame marked as leader and the hero ID last shown for it; both go back to -1 on
    /// close so the next open always refreshes the leader text.
    /// </summary>
    private int m_CurrLeaderHeroIndex = -1;
    private int m_CurrLeaderHeroID = -1;
    private uint[] m_UsedTeam;

    /// <summary>
    /// Both must be true for OnCloseUI to send the team update; m_IsManualLeave is set only by
    /// OnClick_CloseUI, and m_HasEditTeam comes from the last leader change.
    /// </summary>
    private bool m_IsManualLeave;
    private bool m_HasEditTeam;

    /// <summary>
    /// Set once stage info is shown and cleared on close; it gates the countdown in FixedUpdate.
    /// </summary>
    private bool m_IsStartSyncTime = false;

    private EWorldBossOpenUIType e_OpenUIType;

    private UIStageInfo m_StageInfo;

    /// <summary>
    /// Static, so it outlives this popup; holds the event ID of the last challenge the server
    /// accepted.
    /// </summary>
    public static ushort m_LatestSelectEvent = 0;

    protected override void OnLoadComplete()
    {
        base.OnLoadComplete();
        Init();
    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
        // paramList[0] must be the WorldRandomEventData, and the optional paramList[1] is the open
        // mode read by OpenType.
        m_CurrStageEventData = (WorldRandomEventData)paramList[0];
        OpenType(paramList);
        DisplayEventStageInfo();
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        // Only a manual close after a leader edit pushes the team; the flags are cleared so a
        // later close does not send again.
        if(m_IsManualLeave && m_HasEditTeam)
        {
            SendProtocol_UpdateTeamInfo();
            m_IsManualLeave = false;
            m_HasEditTeam   = false;
        }
        // Resetting these makes the next open treat its leader as changed and stops the countdown
        // until stage info is shown again.
        m_CurrLeaderHeroIndex = -1;
        m_CurrLeaderHeroID = -1;
        m_IsStartSyncTime = false;
        return base.OnCloseUI(paramList);
    }

    private void FixedUpdate()
    {
        if (m_IsStartSyncTime)
        {
            // Reads the remaining time from the UI matching the open mode; if that UI is absent,
            // the label keeps its previous text.
            if (e_OpenUIType == EWorldBossOpenUIType.WorldMap && UIs.GetUI<UIWorldRandomEventHUD>() != null)
                m_LabelStageLeftTimeValue.text = UIs.GetUI<UIWorldRandomEventHUD>().Query_EventLeftTime(m_CurrEventType);
            else if (e_OpenUIType == EWorldBossOpenUIType.StageInfo && UIs.GetUI<UIStageInfo>() != null)
                m_LabelStageLeftTimeValue.text = UIs.GetUI<UIStageInfo>().WorldTimeStr(m_CurrEventType);

            // An empty countdown text closes the popup through the same path as the close button,
            // so the UI that opened it is restored too.
            if (m_LabelStageLeftTimeValue.text == string.Empty)
            {
                OnClick_CloseUI();
                return;
            }
        }
    }

    private void Init()
    {
        InitRewardItem();
        InitTeamHero();
    }

    private void InitRewardItem()
    {
        // Builds RewardItem_Max item frames, one under each reward position, named with the reward
        // prefix and index, with frame and position both starting inactive.
        m_RewardItemFrame = new UIItemFrame[RewardItem_Max];
        GameObject obj, pos;

        for (int i = 0; i < m_RewardItemFrame.Length; i++)
        {
            obj = UIs.GetUI<UIFrame>().GetItemFrameObj(false, false, false, false, false, false, false, false);
            pos = m_RewardItemPos[i];
            obj.FollowParent(pos, string.Format("{0}{1}", RewardItemName_Prefix, i));
            obj.SetActive(false);
            pos.SetActive(false);
            m_RewardItemFrame[i] = obj.GetComponent<UIItemFrame>();
        }
    }

    private void InitTeamHero()
    {
        // One hero frame per team position, each wired to OnClick_SetLeader, plus a separate frame
        // under the helper position that opens friend selection when clicked.
        m_TeamHeroFrame = new UIHeroFrame[m_TeamHeroIconPos.Length];
        GameObject obj;
        GameObject pos;
        for (int i = 0; i < m_TeamHeroFrame.Length; i++)
        {
            obj = UIs.GetUI<UIFrame>().GetHeroFrameObj();
            pos = m_TeamHeroIconPos[i];
            obj.GiveNewParent(pos, string.Format("{0}{1}", TeamHeroName_Prefix, i));
            UIEventListener.Get(obj).onClick = OnClick_SetLeader;
            m_TeamHeroFrame[i] = obj.GetComponent<UIHeroFrame>();
        }
        obj = UIs.GetUI<UIFrame>().GetHeroFrameObj();
        obj.GiveNewParent(m_HelperHeroIconPos, HelperHeroName_Prefix);
        UIEventListener.Get(obj).onClick = OnClick_ReplaceHelper;
        m_HelperHeroFrame = obj.GetComponent<UIHeroFrame>();
    }
    
    private void OpenType(object[] iparamList)
    {
        // Without a second parameter the open mode keeps whatever value the field already holds.
        if (iparamList.Length < 2)
            D.LogWarning("沒有開起型態");
        else
        {
            e_OpenUIType = (EWorldBossOpenUIType)iparamList[1];
        }
        switch (e_OpenUIType)
        {
            case EWorldBossOpenUIType.StageInfo:
                // From stage info, WorldStageInfoStack(false) is called now and the UI is kept so
                // OnClick_CloseUI can call WorldStageInfoStack(true) on it.
                if (UIs.GetUI<UIStageInfo>() != null)
                {
                    m_StageInfo = UIs.GetUI<UIStageInfo>();
                    m_StageInfo.WorldStageInfoStack(false);
                }
                    break;
            case EWorldBossOpenUIType.WorldMap:
                break;
            default:
                D.LogError("開起型態錯誤");
                break;
        }
    }

    private void DisplayEventStageInfo()
    {
        // UpdateStageInfo must run first, because UpdateTeamInfo appends the average team level to
        // the title text it sets.
        UpdateStageInfo();
        UpdateTeamInfo();
    }

    private void UpdateStageInfo()
    {
        // --- Background ---
        bool hasWorldData        = Singleton<Data>.Inst.WorldDataDic.TryGetValue(m_CurrStageEventData.EventID, out m_CurrWorldData);
        // The stage lookup runs only when the world entry exists, since it needs StartStage; if
        // either lookup fails the popup closes without filling the panels.
        bool hasStageData        = hasWorldData && Singleton<Data>.Inst.stageData.TryGetValue(m_CurrWorldData.StartStage, out m_CurrStageData);
        if (!hasWorldData || !hasStageData)
        {
            UIs.CloseUI<UIWorldRandomEventInfo>();
            return;
        }
        TextureManager.Load(m_CurrWorldData.StageBGName, m_TextureBG, ResourceManagement.ResAllocKind.OnDemand);
        m_LabelStageTitle.text          = Text.Get(m_CurrWorldData.AreaName);

        // --- Title + AdviceLvLabel ---
        m_LabelStageTitleInfo.text      = String.Format(Text.Get(2029), m_CurrStageData.m_AdviceLevel);

        // --- Name + Info ---
        m_LabelStageInfo.text           = Text.Get(m_CurrStageData.m_StorySummary);

        // --- pic battle + Physical cost + battle power value ---
        m_LabelEnergyCost.text          = String.Format("x{0}", m_CurrStageData.m_Energy);

        // --- 世界獎勵道具 Object ---
        StageTresure itemElement;
        // Entries with m_ID 0 are skipped and the rest fill frames from slot 0 in order: IDs 0,
        // 12, 0, 7 fill slots 0 and 1 and leave slots 2 to 4 hidden, and filling stops once all
        // five slots are used.
        StageTresure[] treasureInfo     = m_CurrStageData.m_ArrayTresureInfo;
        int index                       = 0;
        for (int i = 0; i < m_RewardItemFrame.Length; i++)
        {
            m_RewardItemFrame[i].SetActive(false);
        }
        for (int i = 0; i < treasureInfo.Length; i++)
        {
            itemElement = treasureInfo[i];
            if (itemElement.m_ID != 0)
            {
                m_RewardItemFrame[index].SetStageInfoItem(itemElement);
                m_RewardItemFrame[index].SetActive(true);
                index++;
                if (index >= RewardItem_Max)
                    break;
            }
        }
        // The event type selects which countdown the open-mode UI reports in FixedUpdate.
        m_CurrEventType = (ERandomEventType)m_CurrWorldData.Type;
        m_IsStartSyncTime = true;
    }

    public void UpdateTeamInfo()
    {
        m_LabelTeamBattlePowerValue.text = Singleton<Warrior>.Inst.Query_PlayerPowerValue(ETeamIndex.Stage).ToString();

        // Reads team 0 of the deploy data; frame i shows m_UsedTeam[i], so the array needs at
        // least as many entries as there are frames.
        m_UsedTeam = Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy;
        // Only slots whose warrior has a nonzero npcId count toward the average level.
        int levelSum = 0;
        int heroCount = 0;
        for (int i = 0; i < m_TeamHeroFrame.Length; i++)
        {
            uint test = m_UsedTeam[i];
            UIHeroFrame element = m_TeamHeroFrame[i];
            element.SetRandomEventStageHero(test);
            WarriorSaveData warriorInfo = Singleton<Warrior>.Inst.GetWarriorByID((ushort)test);
            if (warriorInfo.npcId != 0)
            {
                levelSum += warriorInfo.level;
                heroCount++;
            }
        }
        // The integer division happens before the float cast, so the average is truncated: levels
        // 10, 11 and 13 give 34 / 3 = 11. Two ideographic spaces separate it from the advice level
        // text.
        m_LabelStageTitleInfo.text += String.Format("\u3000\u3000{0}", String.Format(Text.Get(2274), (int)Mathf.Floor((float)(levelSum / heroCount))));
        // Loads the helper through the same callback as friend selection, then marks slot 0 as
        // leader with no center message and no edit flag.
        Singleton<F_TEAMData>.Inst.CheckHelp(Callback_SetHelperFrame);
        OnClick_SetLeader(m_TeamHeroFrame[0].gameObject, false, false);
    }
    
    private void Callback_SetHelperFrame(FriendSaveData iData, byte iIndex = 0, bool iIsJoinFriend = false)
    {
        // A null result zeroes the helper fields, so the challenge packet sends zeros, and the
        // helper frame is still updated with null.
        if (iData == null)
        {
            m_HelperPlayerIndex = 0;
            m_HelperPlayerID = 0;
            m_HelperPlayerHeroID = 0;
            SetHelperData(0, 0);
        }
        if (iData != null)
        {
            m_HelperPlayerIndex = iIndex;
            m_HelperPlayerID = iData.roleId;
            // Only the friend's first leader hero is used as the helper.
            m_HelperPlayerHeroID = iData.LeaderHero[0].HeroID;
            SetHelperData(iData.LeaderHero[0].HeroID, iData.LeaderHero[0].HeroGrade);
        }
        m_HelperHeroFrame.SetRandomEventStageHelper(iData, true);
    }

    private void SetHelperData(byte iHeroID, byte iStar)
    {
        m_HelpHeroName.text = string.Empty;
        m_HelpHeroType.text = string.Empty;

        // Both labels are cleared first, so an ID missing from hero data leaves them blank.
        if (!Singleton<Data>.Inst.m_HeroData.ContainsKey(iHeroID))
        {
            D.Log("俠客ID有誤");
            return;
        }
        HeroData heroInfo = Singleton<Data>.Inst.m_HeroData[iHeroID];
        string heroName = Text.Get(heroInfo.NameStrIndex);
        uint heroKindStrIndex = heroInfo.KindStrIndex;
        // The kind string index becomes an array slot by subtracting HeroFeatureStrIndex[1], and
        // the same offset selects the kind color below.
        string heroType = Text.Get(Consts.HeroTypeOneWord[(heroKindStrIndex - Consts.HeroFeatureStrIndex[1])]);
        m_HelpHeroType.text = heroType;
        m_HelpHeroName.text = heroName;
        // If the kind color slot is out of range, the method stops here and the name keeps its
        // previous color.
        try
        {
            m_HelpHeroType.color = Consts.HeroKindColor[heroKindStrIndex - Consts.HeroFeatureStrIndex[1]];
        }
        catch (IndexOutOfRangeException)
        {
            D.LogWarning("顏色有調整");
            return;
        }
        // Grades 0 and 1 use white, and higher grades index Unity_Rare_ColorAy directly by grade.
        if(iStar <= 1)
            m_HelpHeroName.color = Color.white;
        else
            m_HelpHeroName.color = Consts.Unity_Rare_ColorAy[iStar];
    }

    private void UpdateLeaderEffect(bool iIsShowCenterMessage = true, bool iHasEditTeam = true)
    {
        // Takes the hero ID in team 0 at the leader slot; if it matches the last shown leader
        // nothing is redone, so repeat clicks on the same frame change neither the text nor the
        // edit flag.
        int heroIndex = (int)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[m_CurrLeaderHeroIndex];
        if(heroIndex == m_CurrLeaderHeroID)
            return;
        HeroData heroInfo;
        WarriorSaveData warriorInfo = Singleton<Warrior>.Inst.GetWarriorByID((byte)heroIndex);
        if (!Singleton<Data>.Inst.m_HeroData.TryGetValue((byte)heroIndex, out heroInfo))
        {
            D.LogWarning("Hero Data Error.");
            return;
        }
        m_LabelLeaderBonusAttributes.text = warriorInfo.GetCaptainEffectDescription();
        if (iIsShowCenterMessage)
        {
            UIs.AddCenterMessage(String.Format(Text.Get(2377), WarriorUtil.NpcName(warriorInfo)));
        }
        // Recorded only after the hero data lookup succeeds, so a failed lookup is tried again on
        // the next call.
        m_CurrLeaderHeroID = heroIndex;
        m_HasEditTeam = iHasEditTeam;
    }

    private void Helper_UpdateTeamLeader()
    {
        // Swaps the chosen leader into slot 0 and the old slot-0 hero into the leader's slot: team
        // [5, 8, 9] with leader 9 at slot 2 becomes [9, 8, 5], and the leader slot becomes 0.
        uint indexZero = m_UsedTeam[0];
        if (m_CurrLeaderHeroID == indexZero)
            return;
        m_UsedTeam[0] = (uint)m_CurrLeaderHeroID;
        m_UsedTeam[m_CurrLeaderHeroIndex] = indexZero;
        m_CurrLeaderHeroIndex = 0;
    }

    /// <summary>
    /// Stores the player's level and exp and the npcId, level, exp and star of the first three team
    /// warriors in the role's temporary info, creating entries where missing; it runs just before
    /// the challenge packet is sent.
    /// </summary>
    private void Helper_SaveBeforeFightInfo()
    {
        WarriorSaveData iWarriorData;
        if (Singleton<Role>.Inst.m_PlayerInfo == null)
        {
            Singleton<Role>.Inst.m_PlayerInfo = new InfoTmpData();
        }
        Singleton<Role>.Inst.m_PlayerInfo.SetData(0, Singleton<Role>.Inst.roleData.level, Singleton<Role>.Inst.roleData.exp, 0);
        for (int i = 0; i < 3; i++)
        {
            if (Singleton<Role>.Inst.m_WarriorInfoAy[i] == null)
            {
                Singleton<Role>.Inst.m_WarriorInfoAy[i] = new InfoTmpData();
            }
            iWarriorData = Singleton<Warrior>.Inst.GetWarriorByID((ushort)m_UsedTeam[i]);
            Singleton<Role>.Inst.m_WarriorInfoAy[i].SetData(iWarriorData.npcId, iWarriorData.level, iWarriorData.exp, iWarriorData.star);
        }
    }

    public void OnClick_CloseUI()
    {
        m_IsManualLeave = true;
        UIs.CloseUI<UIWorldRandomEventInfo>();
        if (e_OpenUIType == EWorldBossOpenUIType.WorldMap && UIs.GetUI<UIWorldMap>() != null)
            UIs.GetUI<UIWorldMap>().Popup_Clear();
        else if (e_OpenUIType == EWorldBossOpenUIType.StageInfo && UIs.GetUI<UIStageInfo>() != null)
            m_StageInfo.WorldStageInfoStack(true);
    }

    public void OnClick_ChallengeEvent()
    {
        D.LogWarning("OnClick_ChallengeEvent.");
        // Checks run in order, event end time, then bag space, then energy; the pre-fight state is
        // saved and the challenge sent only when all three pass.
        bool isWithinTime = (Singleton<Role>.Inst.serverDateTime < m_CurrStageEventData.EventEndTime);
        if (!isWithinTime)
        {
            D.LogError("Time Out.");
            return;
        }
        if (Singleton<Bag>.Inst.IsBagFull())
        {
            Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
            return;
        }
        bool hasEnoughPhysical = (Singleton<Role>.Inst.roleData.physical >= m_CurrStageData.m_Energy);
        if (!hasEnoughPhysical)
        {
            UIObtain.Show_NoPhysical();
            return;
        }

        Helper_SaveBeforeFightInfo();
        SendProtocol_ChallengeEvent();
    }

    public void OnClick_IgnoreEvent()
    {
        D.LogWarning("OnClick_IgnoreEvent.");
        
        SendProtocol_IgnoreEvent();
    }

    public void OnClick_EditTeam()
    {
        D.LogWarning("OnClick_EditTeam.");
        // The leader is moved to slot 0 before m_UsedTeam is handed to the team editor.
        Helper_UpdateTeamLeader();
        if (e_OpenUIType == EWorldBossOpenUIType.WorldMap && UIs.GetUI<UIWorldMap>() != null)
        {
            UIs.CloseUI<UIWorldRandomEventInfo>();
            UIs.GetUI<UIWorldMap>().Popup_Clear();
            UIs.GetUI<UIWorldMap>().Popup_AddRecord<UIWorldRandomEventInfo>(m_CurrStageEventData, EWorldBossOpenUIType.WorldMap);
        }
        Singleton<Team>.Inst.FireAyReset();
        UIs.OpenUI<UITeam>(ETeamIndex.Stage, m_UsedTeam);
        this.SetActive(false);
        Singleton<Team>.Inst.m_IsRanShow = true;
    }

    /// <summary>
    /// Click handler for team frames; a player's pick shows the center message and counts as a team
    /// edit.
    /// </summary>
    public void OnClick_SetLeader(GameObject iClickedHero)
    {
        OnClick_SetLeader(iClickedHero, true, true);
    }

    private void OnClick_SetLeader(GameObject iClickedHero, bool iIsShowCenterMessage, bool iHasEditTeam)
    {
        D.LogWarning("OnClick_SetLeader.");
        bool isClickedHero;
        UIHeroFrame element;
        // Every frame except the clicked one loses its leader mark; if no team frame matches, the
        // previous leader index stays.
        for (int i = 0; i < m_TeamHeroFrame.Length; i++)
        {
            element         = m_TeamHeroFrame[i];
            isClickedHero   = element.gameObject.Equals(iClickedHero);
            if(!isClickedHero)
                element.CloseLeaderPic();
            if (isClickedHero)
            {
                element.SetLeader();
                m_CurrLeaderHeroIndex = i;
            }
        }

        UpdateLeaderEffect(iIsShowCenterMessage, iHasEditTeam);
    }
    private void OnClick_ReplaceHelper(GameObject iGameObject)
    {
        UIs.OpenUI<UIF_TEAM>(new UIF_TEAM.HelpFriendCallback(Callback_SetHelperFrame));
    }

    private void SendProtocol_ChallengeEvent()
    { // ushort:RandomStageIndex, byte:HelperPlayerIndex, uint:HelperPlayerID, byte:HelperPlayerHeroID
        // These locals share the fields' names, so this. is needed to read the field values.
        ushort m_RandomStageIndex     = m_CurrStageEventData.EventID;
        byte m_HelperPlayerIndex      = this.m_HelperPlayerIndex;
        uint m_HelperPlayerID         = this.m_HelperPlayerID;
        byte m_HelperPlayerHeroID     = this.m_HelperPlayerHeroID;

        D.LogWarning(" _RandomStageIndex   : " + m_RandomStageIndex);
        D.LogWarning(" _HelperPlayerIndex  : " + m_HelperPlayerIndex);
        D.LogWarning(" _HelperPlayerID     : " + m_HelperPlayerID);
        D.LogWarning(" _HelperPlayerHeroID : " + m_HelperPlayerHeroID);

        var packet = new Packet();
        packet.Add(m_RandomStageIndex);
        packet.Add(m_HelperPlayerIndex);
        packet.Add(m_HelperPlayerID);
        packet.Add(m_HelperPlayerHeroID);

        ClientSocket.Send(10, 61, packet);
    }
    public void ReceiveProtocol_ChallengeResult(byte iRequestResult, Packet iPacket)
    {
        D.LogWarning("※ Debug : m_CurrStageEventData.EventID : " + m_CurrStageEventData.EventID);
        D.LogWarning("※ Debug : StageID : " + Singleton<Data>.Inst.WorldDataDic[m_CurrStageEventData.EventID].StartStage);
        byte resultTreasure;
        // Any result other than 1 stops here; on success the packet data goes to battle setup, the
        // event ID is remembered, the popup closes and the event's StartStage is entered.
        if (iRequestResult != 1)
        {
            D.LogError("Receive Challenge Result Error.");
            return;
        }
        resultTreasure = iPacket.Get<byte>(0);
        DamageCalculate.SetRandomIndex(iPacket.Get<ushort>(0), iPacket.Get<ushort>(0));
        BattleManager.m_TreasureNum = resultTreasure;
        BattleManager.SetFriendData(iPacket);
        m_LatestSelectEvent = m_CurrStageEventData.EventID;
        OnClick_CloseUI();
        // The stage comes from the remembered event ID and is entered only after the popup has
        // been closed.
        ushort stage = Singleton<Data>.Inst.WorldDataDic[m_LatestSelectEvent].StartStage;
        Singleton<Stage>.Inst.ChangeStage(stage);
        CoroutineMgr.StartCoroutineEx(Main.ToGame());
        Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.World, false, true);
        BattleManager.EnterStage(stage, new ProtocolIndex(10, 62), EVerifier.Client, 3);
    }

    private void SendProtocol_IgnoreEvent()
    { // ushort:RandomStageIndex
        ushort m_RandomStageIndex = m_CurrStageEventData.EventID;

        var packet = new Packet();
        packet.Add(m_RandomStageIndex);

        ClientSocket.Send(10, 63, packet);
    }
    public void ReceiveProtocol_IgnoreResult(byte iRequestResult, Packet iPacket)
    { //byte:RequestResult
        // On success the popup closes, the last entered event ID is reset to -1, and when opened
        // from the world map the HUD moves to the next event; other results are ignored.
        if (iRequestResult == (byte)1)
        {
            OnClick_CloseUI();
            Singleton<WorldMap>.Inst.m_LastEnterEventID = -1;
            if (e_OpenUIType == EWorldBossOpenUIType.WorldMap && UIs.GetUI<UIWorldMap>() != null)
                UIs.GetUI<UIWorldRandomEventHUD>().Receive_MoveToNextEvent();
        }
    }

    private void SendProtocol_UpdateTeamInfo()
    { //byte:Index, uint:LeaderHero, ...
        // The leader is moved to slot 0 first, so it is the first hero ID packed after the team
        // index.
        Helper_UpdateTeamLeader();
        Packet packet = Packet.GetTemp();
        byte teamIndex = 1;
        packet.Add(teamIndex);
        for (int i = 0; i < m_UsedTeam.Length; i++)
        {
            packet.Add(m_UsedTeam[i]);
        }
        ClientSocket.Send(8, 10, packet);
    }

    public void RefreshHelper()
    {
        // Runs the helper lookup again through the same callback used on open.
        Singleton<F_TEAMData>.Inst.CheckHelp(Callback_SetHelperFrame);
    }
}
