/*
 * Keeps the client-side picture of guilds: the player's own guild with its members and buildings,
 * the server's guild list, join applications, the message board, the rank list and hero-support
 * requests. Send methods pack arguments into a Packet and hand it to ClientSocket, mostly under
 * ProtoClass.guild. Server replies come back through the Set, Update and Recive methods, which
 * read fields strictly in wire order, replace or patch the shared lists, and refresh UISociety or
 * UIGuildActivity only when that UI is visible. Query helpers derive careers, member positions,
 * building levels and upgrade eligibility from m_PlayerGuildData and the static tables in Data.
 * The red-dot counters combine those answers.
 */
#define DEBUG_LEVEL_ERROR
#define DEBUG_LEVEL_LOG

using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Many methods read their own state through Singleton&lt;Society&gt;.Inst rather than this, so
/// they expect to be called on that singleton instance.
/// </summary>
public class Society : Singleton<Society>
{
    public Salary m_Salary = new Salary();
    public GiveOtherMoneyData m_GiveOtherMoney = new GiveOtherMoneyData();
    public MasterTeachMeData m_MasterTeachMe = new MasterTeachMeData();
    public GuildActivityGatherGroundOfPeopleData m_GatherGroundOfPeople = new GuildActivityGatherGroundOfPeopleData();
    /// <summary>
    /// Not initialised here, so it stays null until something assigns it.
    /// </summary>
    public GuildActivityMessionData m_Mession;

	/// <summary>
	/// GetActivityRedPoint and CheckHavePartyyyyy both walk this array and index
	/// Role.ActivityRedPoint by the enum value minus one, so every entry must have a value of at
	/// least 1.
	/// </summary>
	public EActivityType[] m_ArrayActivity = new EActivityType[]  // 顯示幫派活動列表
	{EActivityType.Salary, EActivityType.GiveOtherMoney, EActivityType.MasterTeachMe, EActivityType.GatherGroundOfPeople, EActivityType.SupHero  };
	public byte MAX_BUILD_COUNT = 32;
	public byte CREAT_LIMIT_LV = 15;
    /// <summary>
    /// IsGuildMaxLv compares against this cap, and GetBuildData clamps requested levels down to it.
    /// </summary>
    private byte MAX_GUILD_LV = 10;

    /// <summary>
    /// SetPlayerGuildInfo replaces this object wholesale, while UpdatePlayerGuildInfo patches
    /// single fields in place. m_IsHaveGuild is derived from its GuildName.
    /// </summary>
    public PlayerGuildInfo m_PlayerGuildData = new PlayerGuildInfo();   //可看到的公會

    /// <summary>
    /// Keyed by the server's ushort slot index, not by GuildID. SetServerGuildList rebuilds the
    /// whole map and UpdateServerGuildList adds or removes one slot.
    /// </summary>
    public Dictionary<ushort, ServerGuildData> m_ServerGuilds = new Dictionary<ushort, ServerGuildData>();  // 公會List<Index, data>

    /// ------ 過檢名單 ------
    public List<GuildCheckApplyData> m_GuildApplyList = new List<GuildCheckApplyData>();

	/// ------ 留言版 ------
	public List<GuildMessageBoardData> m_MessageList = new List<GuildMessageBoardData>();

    /// 工會排行榜List
    public List<ServerGuildRankData> m_GuildRankList = new List<ServerGuildRankData>();

    /// ------ 建築列表 ------
    public List<ServerBuildData> m_CurBuildDataList = new List<ServerBuildData>();  // 當前公會目前等級可使用的建築List

    /// ------ 求援英雄列表 ------
    public List<SupHeroData> m_SupHeroDataList = new List<SupHeroData>();

    /// <summary>
    /// Backing field for IsRestartGuildActivity. Only the property setter writes it in this file.
    /// </summary>
    private bool m_IsRestartGuildActivity;

	public bool IsRestartGuildActivity
	{
		get{ return m_IsRestartGuildActivity; }
		set
		{
			m_IsRestartGuildActivity = value;

            // Only a true assignment fires the refresh requests. Setting false just stores the
            // flag.
            if (value)
            {
                UIGuildActivity activityUI = UIs.GetUI<UIGuildActivity>();
                    // These requests go out whether or not the activity window is open. The UI
                    // refresh below is the only visibility-dependent step.
                    m_GatherGroundOfPeople.GetSingMenCount();
                    Packet packet18 = Packet.GetTemp();
                    packet18.Add((byte)2);
                    ClientSocket.Send((byte)ProtoClass.guild, (byte)57, packet18); 
                    ClientSocket.Send((byte)21, (byte)62, true, true);
                    
                // Relies on Unity's object truthiness, so a destroyed UI component counts as
                // absent here.
                if (activityUI && activityUI.gameObject.activeSelf)
                {
					UIs.GetUI<UIGuildActivity>().m_ClassSalary.UpDateUI();   //升級開啟後會推送給Client  EVENT_ID_GUILD_ACTIVITY_DOWN_SALARY就是等級  收到39_分配謝禮顯示
                }
            }
		}
	}

    /// 時間限制在所有01~13列表
    public bool IsOnSignTime()
    {
		// Needs reward row 38 to report open and the server hour to be above 4, so only hours 5
		// through 23 qualify. For example, 04:59 gives Hour 4 and false; 05:00 gives true.
		return (Singleton<Data>.Inst.guildActivityRewardData[38].isOpen() && Singleton<Role>.Inst.serverDateTime.Hour > 4);
    }

    public bool IsOnGetRewardTime()
    {
		// Shifting back five hours moves the day boundary to 05:00. Sunday 03:00 becomes Saturday
		// 22:00 and returns false. Saturday 06:00 is still Saturday and returns false. Sunday
		// 05:00 becomes Sunday 00:00 and returns true.
		return (Singleton<Role>.Inst.serverDateTime.AddHours(-5).DayOfWeek != DayOfWeek.Saturday);
    }

    /// <summary>
    /// ShowGiveRewaed uses these two constants as direct indexes into Data.guildActivityRewardData.
    /// </summary>
    public const int SUP_HERO_WHILE_INDEX = 43; //42(+1)
    public const int SUP_HERO_GREEN_INDEX = 44; //43(+1)
    /// <summary>
    /// Written by ShowGiveRewaed with the first two reward entries of the chosen row, then read
    /// straight back to build the messages.
    /// </summary>
    private RewardData m_GuildMoneyData;
    private RewardData m_MoneyData;
    public bool m_IsOpenGui;
    public byte m_CurChangeKind;
    public uint m_CurClickRoleID;
    public bool m_IsRead_Apply;
    /// <summary>
    /// m_IsRead_Apply is set true by SetGuildApplyList when the society UI is visible while the
    /// list arrives.
    /// </summary>
    public bool m_IsRead_Message;
    public bool m_IsRead_Rank;
    public bool m_IsOpenBagFromGuild;
    public bool m_IsOpenActivity;
    public bool m_IsOpenBuyCash;
    public bool m_IsOpenTutorial;
    public bool m_IsOpenBag;

    /// <summary>
    /// Many checks here gate on this property. Any path meant to leave the player guildless must
    /// leave GuildName null or empty.
    /// </summary>
    public bool m_IsHaveGuild
    {
        get
        {
            return !string.IsNullOrEmpty(m_PlayerGuildData.GuildName);
        }
    }

    /// <summary>
    /// UpdateDataFromServer and UpdateBuildData compare this with EGuildChildUIType.Build to decide
    /// whether the building page is showing.
    /// </summary>
    public EGuildChildUIType m_OpenType;
    public bool m_IsOpenUI;
    /// <summary>
    /// SendGetGuildInfo sets this field and the next one so that the reply handler knows which
    /// child page and which entry point to restore.
    /// </summary>
    public EGuildChildUIType m_SelectGuildType;
    public EWhereToGuild m_CurFromUI;

    public MBuildData m_RecoreBuildData;
    /// <summary>
    /// UpdateBuildData refreshes the detail panel for another member's upgrade only when this
    /// matches the updated building's m_KindNum.
    /// </summary>
    public byte m_CurClickBuildKind;
    /// <summary>
    /// Set before the player's own upgrade request. UpdateBuildData consumes it and clears it on
    /// the next building push.
    /// </summary>
    public bool m_IsMeUpgrad;
    public bool m_IsChatSupMeg;
    /// <summary>
    /// The tab currently shown on the building page. Build pushes refresh the list only when their
    /// m_Tab equals this.
    /// </summary>
    public EBuildTab m_CurBuildTab;
    /// <summary>
    /// One-based. Both upgrade handlers read Data.guildActivityRewardData at this value minus one,
    /// so it must be at least 1 before a building push arrives.
    /// </summary>
    public int RecordUpgradTypeId;
    public ushort m_CurClickHeroBrandId;
    /// <summary>
    /// Filled from the hero-support push. m_IsCanPlzSup compares it against the server clock.
    /// </summary>
    public DateTime m_PlzSupTime;
    /// <summary>
    /// Set by Send_INeedHero with the requested id narrowed to ushort.
    /// </summary>
    public ushort m_CurClickNeedId;

    /// <summary>
    /// Sets m_IsOpenUI true, which marks this request as one that should open the guild UI.
    /// GetServerGuildData sends the same empty guild message 0 with m_IsOpenUI false.
    /// </summary>
    public void SendGetGuildInfo(EGuildChildUIType iGuildType = EGuildChildUIType.Info, EWhereToGuild iWhereToGuild = EWhereToGuild.Main)
    {
        // All three fields are written before sending, so the reply always sees the caller's
        // choice even if it arrives quickly.
        m_IsOpenUI = true;
        m_SelectGuildType = iGuildType;
        m_CurFromUI = iWhereToGuild;

        ClientSocket.Send((byte)ProtoClass.guild, (byte)0, new Packet(), false, true);         
    }

    /// Update Server Guild Data
    public void GetServerGuildData()
    {
        // A role with guild id 0 gets a fresh PlayerGuildInfo and no request, which clears any
        // stale members and buildings.
        if (Singleton<Role>.Inst.roleData.m_GuildId == 0)
        {
            Singleton<Society>.Inst.m_PlayerGuildData = new PlayerGuildInfo();
            return;
        }

        // Marks this as a background refresh, unlike SendGetGuildInfo.
        m_IsOpenUI = false;
        ClientSocket.Send((byte)ProtoClass.guild, (byte)0, new Packet(), true, true); 
    }

    /// S:21_2 申請公會
    public void Send_ApplyGuild(ushort iGuildIndex, uint iGuildId)
    {
        if (m_IsHaveGuild)
        {
            UIs.AddCenterMessage(Text.Get(510183), false);
            return;
        }
        var packet = new Packet();
        // Slot index goes first and guild id second. The order must match what the server reads.
        packet.Add(iGuildIndex);
        packet.Add(iGuildId);
        ClientSocket.Send((byte)ProtoClass.guild, (byte)2, packet);
    }

    /// S:21_34 公會留言板 所有留言
    public void SendGetMessageBoard()
    {
        ClientSocket.Send((byte)ProtoClass.guild, (byte)34, new Packet());
    }

    // 公會戰排行榜 19_3
    public void Send_GuildRank()
    {
        var packet = new Packet();
        packet.Add(6);  //因為存入Int 所以隨便找  數字湊數的 
        ClientSocket.Send((byte)ProtoClass.competition, (byte)3, packet);  
    }

    /// 工會挑戰類型的排行榜
    public void Send_GuildChallengeRank()
    {
        // Forwards to the guild challenge singleton. No packet is built here.
        Singleton<GuildChallengeSingleton>.Inst.SendGuildChallengeRankTableDataRequest();
    }

    /// S:21_21 查看公會列表 打開公會列表時Request
    public void SendGetServerGuildList()
    {
        ClientSocket.Send((byte)ProtoClass.guild, (byte)21, new Packet()); 
    }

    /// S:21_2 申請公會
    public void SendApplyGuild(ushort iGuildIndex, uint iGuildId)
    {
        //最低等級限制
        if (Singleton<Role>.Inst.roleData.level < 12)
        {
            UIs.AddCenterMessage(Text.Get(510186), false);
            return;
        }
        if (m_IsHaveGuild)
        {
            UIs.AddCenterMessage(Text.Get(510183), false);
            return;
        }        
        var packet = new Packet();
        packet.Add(iGuildIndex);
        packet.Add(iGuildId);
        ClientSocket.Send((byte)ProtoClass.guild, (byte)2, packet);        
    }    

    /// S:21_13 升級公會
    public void SendUpgradeGuild()
    {
        // Checked before IsCanUpgradGuild, which also rejects max level. This check only picks the
        // more specific max-level message.
        if (IsGuildMaxLv())
        {
            UIs.AddCenterMessage(Text.Get(510184), false);
            return;
        }
        if (!IsCanUpgradGuild())
        {
            UIs.AddCenterMessage(Text.Get(510114), false);
            return;
        }
        // The upgrade request carries no payload. The server works out the target level itself.
        ClientSocket.Send((byte)ProtoClass.guild, (byte)13);
    }

    //===================遊戲中所有跟幫派活動相關的Red點===============
	// 設置幫派圖示紅點
	public void SetGuildRedPoint(Transform iRedPoint, ERedDotInfo iRedDotInfo , bool iFromClient)
	{
		// With a guild, the activity red points for GiveOtherMoney, Salary and SupHero are
		// recomputed first. Only the MasterTeachMe result then decides whether the icon is
		// redrawn.
		if (Singleton<Society>.Inst.m_IsHaveGuild)
		{
            Singleton<RedDotMessage>.Inst.SetActivityRedPoint(EActivityType.GiveOtherMoney, iFromClient);
            Singleton<RedDotMessage>.Inst.SetActivityRedPoint(EActivityType.Salary, iFromClient);
            Singleton<RedDotMessage>.Inst.SetActivityRedPoint(EActivityType.SupHero, iFromClient);

            int partyRedpoint = Singleton<RedDotMessage>.Inst.SetActivityRedPoint(EActivityType.MasterTeachMe, iFromClient); 

			// -99999 from the MasterTeachMe check suppresses the icon update. Any other result
			// refreshes it.
			if (partyRedpoint != -99999)
			    Singleton<RedDotMessage>.Inst.SetRedDot(iRedPoint, iRedDotInfo, false);
        }
        else
        {
            // Without a guild the icon is always redrawn, so any leftover activity dot gets
            // cleared or refreshed.
            Singleton<RedDotMessage>.Inst.SetRedDot(iRedPoint, iRedDotInfo, false);
        }
    }
      
    //===================工會功能===============

    /// 轉換職位 S:21_11 退圍
    public void SendCareerChange(byte ikind, uint iRoldId)
    {
        // Silently does nothing for a role that is not in the member list, so a stale id never
        // reaches the index lookup.
        if (!Singleton<Society>.Inst.IsPlayerGuildHaveMember(iRoldId))
        {
            return;
        }
        // Looks the member up by role id because the list is re-sorted and its positions differ
        // from the server-side Index that the packet needs.
        int index = Singleton<Society>.Inst.GetPlayerGuildMemberIndex(iRoldId);
        GuildMemberData data = Singleton<Society>.Inst.m_PlayerGuildData.GuildMemberList[index];
        Packet packet = new Packet();
        // Payload order is career kind, the member's server Index, then role id.
        packet.Add(ikind);
        packet.Add(data.Index);
        packet.Add(iRoldId);
        ClientSocket.Send((byte)ProtoClass.guild, (byte)11, packet);
    }

    //----- 踢人 -----

    /// S:21_8 踢人出公會
    public void SendGetOutMyGuild(uint iRoleID)
    {
        // Precondition: iRoleID must be in GuildMemberList, since the list is indexed directly
        // with the result. Unlike SendCareerChange, there is no membership check before the
        // lookup.
        int index = Singleton<Society>.Inst.GetPlayerGuildMemberIndex(iRoleID);
        GuildMemberData data = Singleton<Society>.Inst.m_PlayerGuildData.GuildMemberList[index];
        Packet packet = new Packet();
        packet.Add(data.Index);
        packet.Add(iRoleID);
        ClientSocket.Send((byte)ProtoClass.guild, (byte)8, packet); 
    }      

    //----- 留言板 -----

    /// S:21_35 公會留言板: 回應全部留言
    public void SetMessageBoard(Packet ipacket)
    {
        // The count is a byte, so one packet carries at most 255 messages.
        byte count = ipacket.Get<byte>();
        // Cleared before parsing, so the list holds exactly this packet's messages afterward.
        m_MessageList.Clear();
        for (int i = 0; i < count; i++)
        {
            GuildMessageBoardData messageData = ReciveOneMessaggeBoardData(ipacket);
            m_MessageList.Add(messageData);
        }
        // After reversal the last record in the packet sits at index 0. This matches
        // ReciveSendMessaggeSucess, which inserts each new message at index 0.
        m_MessageList.Reverse();  //Int 翻找

        #region Update UIs Data
        UISociety ui = UIs.GetUI < UISociety>();
        if( ui != null && ui.isVisible )
            ui.m_GuildInfoUI.UpdateMassageList();
        #endregion

    }

    /// S:21_36 留言成功 
    public void ReciveSendMessaggeSucess(Packet packet)
    {
        GuildMessageBoardData messageData = ReciveOneMessaggeBoardData(packet);

        #region add data
        // Caps the board at 20 for new posts. With 20 entries, the insert makes 21 and the last is
        // dropped, leaving 20. A list longer than 20 from SetMessageBoard keeps its length, losing
        // its oldest tail entry each time.
        if (m_MessageList.Count >= 20)
        {
            m_MessageList.Insert(0, messageData);
            m_MessageList.RemoveAt(m_MessageList.Count - 1);
        }
        else
        {
            m_MessageList.Insert(0, messageData);
        }
        #endregion

        #region Update UIs Data
        UISociety ui = UIs.GetUI<UISociety>();
        if (ui != null && ui.isVisible)
            ui.m_GuildInfoUI.UpdateMassageList();
        #endregion        
    }

    /// Recive One Messaggd Board Data
    public GuildMessageBoardData ReciveOneMessaggeBoardData(Packet ipacket)
    {
        // Reads role id, name, content, then six single-byte date and time parts. Initialiser
        // order is evaluation order, so these lines must follow the wire order exactly.
        GuildMessageBoardData messageData = new GuildMessageBoardData
        {
            roleId = ipacket.Get<uint>(),
            name = ipacket.Get<string>(),
            content = ipacket.Get<string>(),
            Year = ipacket.Get<byte>(),
            Mon = ipacket.Get<byte>(),
            Day = ipacket.Get<byte>(),
            Hour = ipacket.Get<byte>(),
            Min = ipacket.Get<byte>(),
            Sec = ipacket.Get<byte>()
        };
        return messageData;
    }    

    //----- UI: 公會 -----

    /// S:21_10 建立工會 
    /// S:21_16, 21_19  變化後server回傳
    public void SetPlayerGuildInfo(Packet packet)
    {
        // The whole guild is parsed into a new object before being assigned, so the previous
        // m_PlayerGuildData stays in place until parsing completes.
        PlayerGuildInfo data = new PlayerGuildInfo();
        data.GuildId = packet.Get<uint>();
        data.GuildName = packet.Get<string>();
        data.GuildLv = packet.Get<ushort>();
        data.GuildReputation = packet.Get<uint>();
        data.GuildAnnce = packet.Get<string>();
        data.GuildShortInfo = packet.Get<string>();
        // The ushort member count read here drives the member loop. Buildings are read only after
        // every member record.
        data.GuildMemberCount = packet.Get<ushort>();
        for (int i = 0; i < data.GuildMemberCount; i++)
        {
            GuildMemberData memberData = new GuildMemberData();
            memberData.Index = packet.Get<byte>();
            memberData.GuildCareer = packet.Get<EGuildCareer>(EGuildCareer.Normal);
            FriendSaveData fData;
            // AnalysePacket consumes each member's profile fields from the same packet, so it must
            // run between the career and the next member's Index.
            FriendSaveData.AnalysePacket(packet, out fData);
            memberData.FriendData = fData;
            data.GuildMemberList.Add(memberData);
        }
        // The building count is a byte and each building is kind, level, then a uint exp.
        data.BuildCount = packet.Get<byte>();

        for (int j = 0; j < data.BuildCount; j++)
        {
            ServerBuildData buildData = new ServerBuildData();
            buildData.m_KindNum = packet.Get<byte>();
            buildData.m_Level = packet.Get<byte>();
            buildData.m_Exp = packet.Get<uint>();

            data.BuildDataList.Add(buildData);
        }
        // m_CurBuildDataList now refers to the same List instance as the guild's BuildDataList.
        // The in-place Clear and Add in UpdatePlayerGuildInfo case 9 are therefore seen through
        // both fields.
        m_CurBuildDataList = data.BuildDataList;
        m_PlayerGuildData = data;
        // Sorted before the UI refresh, so member pages show career, online and level order.
        SortGuildMember();

        #region update ui
        UISociety ui = UIs.GetUI<UISociety>();
        if(ui != null && ui.isVisible)
            ui.UpdateUI(EGuildChildUIType.Info);           
        #endregion
    }

    //----- 公會列表 -----

    /// S:21_29  新增公會資料 Update ServerGuilds
    /// S:21_25  searchGuildData
    public void UpdateServerGuildList(Packet ipacket)
    {
        // 0 移除過期的    1 加上新的
        byte type = ipacket.Get<byte>();
        // The slot index is read for both types. Type 0 stops there, while type 1 goes on to read
        // a full guild record.
        ushort index = ipacket.Get<ushort>();
        switch (type)
        {
            case 0:
                // Removing a slot that is not present is skipped, so a repeated removal push is
                // harmless.
                if (IsCheckHaveGuildData(index))
                {
                    m_ServerGuilds.Remove(index);
                }
                break;
            case 1:
                // The record is parsed even when the slot already exists, so the packet is fully
                // consumed. The existing entry is then kept and the new one discarded.
                ServerGuildData data = new ServerGuildData();
                data.GuildID = ipacket.Get<uint>();
                data.GuildName = ipacket.Get<string>();
                data.GuildLv = ipacket.Get<ushort>();
                data.BossName = ipacket.Get<string>();
                data.MemberNum = ipacket.Get<byte>();
                data.Prestige = ipacket.Get<uint>();
                data.Year = ipacket.Get<byte>();
                data.Mon = ipacket.Get<byte>();
                data.Day = ipacket.Get<byte>();
                data.Hour = ipacket.Get<byte>();
                data.Min = ipacket.Get<byte>();
                data.Sec = ipacket.Get<byte>();
                data.ShortInfo = ipacket.Get<string>();
                if (!IsCheckHaveGuildData(index))
                {
                    m_ServerGuilds.Add(index, data);
                }
                break;
        }

        #region update ui
        // The list and rank views are refreshed for every type value, including ones that changed
        // nothing.
        UISociety ui = UIs.GetUI<UISociety>();
        if (ui != null && ui.isVisible)
        {
            ui.m_GuildListUI.UpdateUI();
            ui.m_GuildInfoUI.UpdateRankList();
        }
        #endregion
    }

    /// Request Answer Server 查詢幫派列表
    public void SetServerGuildList(Packet iPacket)
    {
        // A full rebuild. Slots missing from this packet disappear.
        m_ServerGuilds.Clear();
        ushort count = iPacket.Get<ushort>();
        for (int i = 0; i < count; i++)
        {
            // Each record is preceded by its ushort slot key.
            ushort temp = iPacket.Get<ushort>();
            ServerGuildData data = new ServerGuildData();
            data.GuildID = iPacket.Get<uint>();
            data.GuildName = iPacket.Get<string>();
            data.GuildLv = iPacket.Get<ushort>();
            data.BossName = iPacket.Get<string>();
            data.MemberNum = iPacket.Get<byte>();
            data.Prestige = iPacket.Get<uint>();
            data.Year = iPacket.Get<byte>();
            data.Mon = iPacket.Get<byte>();
            data.Day = iPacket.Get<byte>();
            data.Hour = iPacket.Get<byte>();
            data.Min = iPacket.Get<byte>();
            data.Sec = iPacket.Get<byte>();
            data.ShortInfo = iPacket.Get<string>();
            // Dictionary.Add throws on a repeated key, so every slot in one packet must be
            // distinct.
            m_ServerGuilds.Add(temp, data);
        }

        #region update ui
        UISociety ui = UIs.GetUI<UISociety>();
        if( ui != null && ui.isVisible)
        {
            ui.UpdateUI(EGuildChildUIType.GuildList);
            ui.m_GuildInfoUI.UpdateRankList();
        }
        #endregion
    }  
    
    //----- 過檢名單列表 -----

    /// S:21_22 查詢過檢名單
    public void SendApplyList()
    {
        // Only officers, meaning any career other than None and Normal, may request applications.
        // Everyone else sends nothing.
        if (!IsBossOrSecBoss())
        {
            return;
        }
        ClientSocket.Send((byte)ProtoClass.guild, (byte)22, new Packet());
    }

    /// Reponse S:21_23
    public void SetGuildApplyList(Packet ipacket)
    {
        m_GuildApplyList.Clear();
        byte count = ipacket.Get<byte>();
        for (int i = 0; i < count; i++)
        {
            GuildCheckApplyData checkApplyData = new GuildCheckApplyData();

            // The byte read here is the server-side application index. UpdateApplyList later uses
            // it to find entries.
            checkApplyData.Index = ipacket.Get<byte>();
            FriendSaveData fData;
            FriendSaveData.AnalysePacket(ipacket, out fData);
            checkApplyData.FriendData = fData;
            m_GuildApplyList.Add(checkApplyData);
        }
        UISociety ui = UIs.GetUI<UISociety>();
        if (ui != null && ui.isVisible)
        {
            // The list counts as read only if the society UI is visible when it arrives.
            Singleton<Society>.Inst.m_IsRead_Apply = true;
            ui.m_GuildInfoUI.UpdataApplyList();
        }
    }    

    /// 更新過檢名單
    public void UpdateApplyList(Packet ipacket)
    {
        byte type = ipacket.Get<byte>();
        // The index is read for both types. Type 1 then continues with the applicant profile.
        byte index = ipacket.Get<byte>();
        switch (type)
        {
            case 0:
                // Converts the server index into the list position. GetApplyListIndex returns -1
                // when absent, and CheckIndex then routes to the warning instead of RemoveAt.
                int removeIndex = GetApplyListIndex(index);                
                if( GUtil.CheckIndex(m_GuildApplyList, removeIndex) )
                    m_GuildApplyList.RemoveAt(removeIndex);
                else
                    D.LogWarning("S:21_30 <更新幫會申請列表> 索引錯誤 serverIndex = " + index + ", GetApplyListIndex = " + removeIndex);
                break;
            case 1:
                GuildCheckApplyData checkApplyData = new GuildCheckApplyData();
                checkApplyData.Index = index;
                FriendSaveData fData;
                FriendSaveData.AnalysePacket(ipacket, out fData);
                checkApplyData.FriendData = fData;
                // An applicant already listed by role id is skipped, but the profile has still
                // been read from the packet.
                if (!IsCheckApplyListHaveData(checkApplyData.FriendData.roleId))
                {
                    Singleton<Society>.Inst.m_GuildApplyList.Add(checkApplyData);
                }
                break;
        }

        #region update ui
        UISociety ui = UIs.GetUI<UISociety>();
        if (ui != null && ui.isVisible)
            ui.m_GuildInfoUI.UpdataApplyList();
        #endregion
    }


    //===================工會===============

    /// Request Leave Guild
    public void SendLeaveGuild()
    {
        ClientSocket.Send((byte)ProtoClass.guild, (byte)9, new Packet()); 
    }

    /// 取得login玩家於該公會的職位 依RoleID
    public EGuildCareer GetGuildCareer(uint roleID)
    {
        // FindIndex yields -1 for a role not in the member list, which maps to EGuildCareer.None.
        int index = -1;
        index = m_PlayerGuildData.GuildMemberList.FindIndex(delegate(GuildMemberData data
        ){ return data.FriendData.roleId == roleID; });
        if (index >= 0)
        {
            return m_PlayerGuildData.GuildMemberList[index].GuildCareer;
        }
        return EGuildCareer.None;
    }

    ///<summary>取得公會聲望</summary> 
    public string GetCurDevelope()
    {
        return m_PlayerGuildData.GuildReputation.ToString();
    }

    /// <summary> 是否為Boss或SecBoss </summary>
    public bool IsBossOrSecBoss()
    {
        // Every career except None and Normal counts as an officer. SecondBoss passes here but
        // fails IsBoss.
        EGuildCareer guildCareer = GetGuildCareer(Singleton<Role>.Inst.roleId);
        if (guildCareer == EGuildCareer.None || guildCareer == EGuildCareer.Normal)
        {
            return false;
        }
        return true;
    }

    /// 會員是否到上限
    public bool IsMemberFull()
    {
        // Compares the current count with the table cap for the current level, so a member count
        // equal to the cap already counts as full.
        return m_PlayerGuildData.GuildMemberCount >= GetMaxMemberCount();
    }

    /// PlayerGuildData.GuildLv是否已等於最大等級
    public bool IsGuildMaxLv()
    {
        return m_PlayerGuildData.GuildLv >= MAX_GUILD_LV;
    }

    /// <summary> 取得公會 MemberNum 上限 </summary>
    public byte GetMaxMemberCount()
    {
        // Looks up the member cap by the current guild level. If the level is missing from
        // organizeData it logs an error and falls back to 45; for example, a missing level 3
        // yields 45.
        if (Singleton<Data>.Inst.organizeData.ContainsKey(m_PlayerGuildData.GuildLv))
        {
            return Singleton<Data>.Inst.organizeData[m_PlayerGuildData.GuildLv].GuildMemberNum;
        }
        else
        {
            D.LogError("幫會( organizeData )串檔查無等級 = " + m_PlayerGuildData.GuildLv + " 資料");
        }
        return 45;
    }

    /// 是否為Boss
    public bool IsBoss()
    {
        // Excludes None, Normal and SecondBoss, so any other career value counts as boss.
        EGuildCareer guildCareer = GetGuildCareer(Singleton<Role>.Inst.roleId);
        if (guildCareer == EGuildCareer.None || guildCareer == EGuildCareer.Normal || guildCareer == EGuildCareer.SecondBoss)
        {
            return false;
        }        
        return true;
    }

    /// 是否為Sec Boss
    public bool IsSceBoss()
    {
        // True only for SecondBoss.
        EGuildCareer guildCareer = GetGuildCareer(Singleton<Role>.Inst.roleId);
        if (guildCareer == EGuildCareer.SecondBoss)
        {
            return true;
        }
        return false;
    }

    /// Get ApplyListIndex (server 索引 -> 拿到 client index)
    public int GetApplyListIndex(byte idx)
    {
        int index = -1;
        // Matches on the server-side application Index, not on list position. Returns -1 when no
        // entry matches.
        index = m_GuildApplyList.FindIndex(delegate(GuildCheckApplyData checkApplyData) { return checkApplyData.Index == idx; });
        return index;
    }

    /// Check who l am  in  list
    public bool IsCheckApplyListHaveData(uint roleID)
    {
        int index = GetCheckApplyListDataIndex(roleID);
        if (index >= 0)
        {
            return true;
        }
        return false;
    }

    /// Check Have Guild Data
    public bool IsCheckHaveGuildData(ushort iIndex)
    {
        if (m_ServerGuilds.ContainsKey(iIndex))
            return true;
        else
            return false;
    }

    /// Get check apply list data index
    public int GetCheckApplyListDataIndex(uint roleID)
    {
        int index = -1;
        // Matches applicants by role id. This is the duplicate check used when a new applicant is
        // pushed.
        index = m_GuildApplyList.FindIndex(delegate(GuildCheckApplyData checkApplyData)
        { return checkApplyData.FriendData.roleId == roleID; });
        return index;
    }

    /// <summary> 取得該會員索引:解決會員的訊息的序號不一樣的問題 </summary>
    public int GetPlayerGuildMemberIndex(uint roleID)
    {
        int index = -1;
        index = m_PlayerGuildData.GuildMemberList.FindIndex(delegate(GuildMemberData memberData)
        { return memberData.FriendData.roleId == roleID; });
        return index;
    }

    /// 此會員是否存在
    public bool IsPlayerGuildHaveMember(uint roleID)
    {
        int index = GetPlayerGuildMemberIndex(roleID);
        if (index >= 0)
        {
            return true;
        }
        return false;
    }

    /// get ServerGuildData
    public ServerGuildData GetServerGuildData(ushort iIndex)
    {
        // Returns null for an unknown slot instead of throwing.
        return m_ServerGuilds.ContainsKey(iIndex) ? m_ServerGuilds[iIndex] : null;
    }

    /// get messageData
    public GuildMessageBoardData GetMessageData(int iIndex)
    {
        // No bounds check. The index must lie in 0 through Count - 1, as produced by
        // GetMessageIndexList.
        return m_MessageList[iIndex];
    }

    /// Get GuildMemberList Index
    public List<byte> GetMemberIndexList()
    {
        List<byte> indexList = new List<byte>();
        for (int i = 0; i < m_PlayerGuildData.GuildMemberList.Count; i++)
        {
            // Collects server-side member Indexes in the current sorted order, not list positions.
            indexList.Add(m_PlayerGuildData.GuildMemberList[i].Index);
        }
        return indexList;
    }

    /// Sort GuildMember Data
    public void SortGuildMember()
    {
        // Sorts by career enum value ascending, then online before offline, then level descending.
        // For example, two Normal members, one online at level 30 and one offline at level 50, put
        // the online one first.
        m_PlayerGuildData.GuildMemberList.Sort(delegate(GuildMemberData a, GuildMemberData b)
        {
            if (a.GuildCareer == b.GuildCareer)
            {
                if (a.FriendData.isOnline == b.FriendData.isOnline)
                {
                    return b.FriendData.level.CompareTo(a.FriendData.level);
                }
                // Comparing b to a reverses bool order, so true, meaning online, sorts ahead of
                // false.
                return b.FriendData.isOnline.CompareTo(a.FriendData.isOnline);
            }
            return a.GuildCareer.CompareTo(b.GuildCareer);
        });
    }

    /// Get Apply List Index
    public List<byte> GetApplyIndexList()
    {
        List<byte> indexList = new List<byte>();
        for (int i = 0; i < m_GuildApplyList.Count; i++)
        {
            indexList.Add(m_GuildApplyList[i].Index);
        }
        return indexList;
    }

    /// Get GetMessageIndexList
    public List<int> GetMessageIndexList()
    {
        List<int> indexList = new List<int>();
        for (int i = 0; i < m_MessageList.Count; i++)
        {
            // These are list positions 0 to Count - 1, valid for GetMessageData, unlike the server
            // indexes returned by the other index-list helpers.
            indexList.Add(i);
        }
        return indexList;
    }

    /// Get Apply Data
    public GuildCheckApplyData GetApplyData(byte iIndex)
    {
        // Returns null when no application has that server Index.
        if (m_GuildApplyList.Exists(item => item.Index == iIndex))
        {
            return m_GuildApplyList.Find(item => item.Index == iIndex);
        }
        return null;
    }  

    /// GuildMemberData
    public GuildMemberData GetGuildMemberData(byte iIndex)
    {
        // Returns null when no member has that server Index.
        if (m_PlayerGuildData.GuildMemberList.Exists(item => item.Index == iIndex))
        {
            return m_PlayerGuildData.GuildMemberList.Find(item => item.Index == iIndex);
        }
        return null;
    }

    /// My Guild Rank
    public void GetMyGuildRank()
    {
    }

    /// Get Guild Annce
    public string GetGuildAnnce()
    {
        return m_PlayerGuildData.GuildAnnce;
    }

    /// Get Guild Info
    public string GetGuildInfo()
    {
        return m_PlayerGuildData.GuildShortInfo;
    }

    /// Get Guild Member
    public string GetGuildMemberCount()
    {
        return m_PlayerGuildData.GuildMemberCount.ToString();
    }   

    /// Get Guild Reputation
    public string GetReputation()
    {
        return m_PlayerGuildData.GuildReputation.ToString();
    }

    public uint GetReputationNum()
    {
        return m_PlayerGuildData.GuildReputation;
    }
    /// Get Guild Lv
    public string GetGuildLv()
    {
        return m_PlayerGuildData.GuildLv.ToString();
    }

    public ushort GetGuildlvToNum()
    {
        return m_PlayerGuildData.GuildLv;
    }

    //----- Details Data -----

    /// Update Player Guild Info
    public void UpdatePlayerGuildInfo(Packet packet)
    {
        // Fetched once up front. Every case then checks that it is non-null and visible before
        // touching it.
        UISociety ui = UIs.GetUI<UISociety>();

        // Each type tag decides which fields follow. Cases 4, 5, 10 and 11 read nothing after the
        // tag.
        byte type = packet.Get<byte>();
        switch (type)
        {
            case 1: 
                m_PlayerGuildData.GuildId = packet.Get<uint>();
                m_PlayerGuildData.GuildName = packet.Get<string>();
                break;
            case 2: 
                // The level changes without any UI refresh. Screens show it only on their next
                // redraw.
                m_PlayerGuildData.GuildLv = packet.Get<ushort>();                
                break;
            case 3: 
                m_PlayerGuildData.GuildReputation = packet.Get<uint>();
                if (ui != null && ui.isVisible)
				ui.m_GuildInfoUI.UpdateReputation();
                break;
            case 4: 
                break;
            case 5: 
                break;
            case 6: 
                m_PlayerGuildData.GuildAnnce = packet.Get<string>();
                if (ui != null && ui.isVisible)
                {
                    ui.m_GuildInfoUI.UpdateAnnce();
                    ui.m_GuildInfoUI.OnClick_Cancel();
                }
                break;
            case 7: 
                m_PlayerGuildData.GuildShortInfo = packet.Get<string>();
                if (ui != null && ui.isVisible)
                {
                    ui.m_GuildInfoUI.UpdateInfo();
                    ui.m_GuildInfoUI.OnClick_Cancel();
                }
                break;
            case 8: 
                List<GuildMemberData> memberDataList = new List<GuildMemberData>();
                // GuildMemberCount is reset to the pushed count, so it keeps matching the rebuilt
                // list.
                ushort count = packet.Get<ushort>();
                m_PlayerGuildData.GuildMemberCount = count;
                for (int i = 0; i < count; i++)
                {
                    GuildMemberData memberData = new GuildMemberData();
                    memberData.Index = packet.Get<byte>();
                    memberData.GuildCareer = packet.Get<EGuildCareer>(EGuildCareer.Normal);
                    // The new instance is overwritten by the out parameter. Only the parsed value
                    // is kept.
                    FriendSaveData fData = new FriendSaveData();
                    FriendSaveData.AnalysePacket(packet, out fData);
                    memberData.FriendData = fData;
                    memberDataList.Add(memberData);
                }

                // The member list is replaced, not merged, so members absent from this push are
                // dropped.
                m_PlayerGuildData.GuildMemberList = memberDataList;
                SortGuildMember();
                if (ui != null && ui.isVisible)
                {
                    ui.m_GuildInfoUI.UpdateMemberList(false);
    				ui.m_GuildInfoUI.UpdateGuildInfo();
                    ui.m_GuildInfoUI.SetInfoBtn();

                    //important! why? easy bug!  if you need paging, need set curPage data and call updatepage! 
                    UIs.CloseUI<UIPaging>();
                }
                break;
            case 9:
                // Cleared and refilled in place. m_CurBuildDataList shares this list instance
                // after SetPlayerGuildInfo or UpdateDataFromServer, so it reflects the new
                // contents too.
                m_PlayerGuildData.BuildDataList.Clear();
                byte bcount = packet.Get<byte>();
                m_PlayerGuildData.BuildCount = bcount;
                for (int i = 0; i < bcount; i++)
                {
                    ServerBuildData buildData = new ServerBuildData();
                    buildData.m_KindNum = packet.Get<byte>();
                    buildData.m_Level = packet.Get<byte>();
                    buildData.m_Exp = packet.Get<uint>();
                    m_PlayerGuildData.BuildDataList.Add(buildData);
                }
                if (ui != null && ui.isVisible)
                {
                    // The building page redraws the tab the player is currently viewing, not a tab
                    // taken from the pushed data.
                    ui.m_GuildBuildUI.UpdateNewData(Singleton<Society>.Inst.m_CurBuildTab);
                }
                break;
            case 10: 
                break;
            case 11: // MemberEvent in client 
                break;            
        }
    }

    /// S:21_10 依名稱搜尋公會
    public void SendSearchGuild(string iGuildName)
    {
        var packet = new Packet();
        packet.Add(iGuildName);
        ClientSocket.Send((byte)ProtoClass.guild, (byte)10, packet);
    }

    /// 搜尋公會結果
    public void SearchGuildResult(ServerGuildData iData)
    {
        // 找到的公會成為排行頁的唯一一列
        ServerGuildRankData rankData = new ServerGuildRankData();
        // Only name, level, boss name, member count and short info are copied. Prestige and the
        // date fields do not reach the rank row.
        rankData.GuildName = iData.GuildName;
        rankData.GuildLv = iData.GuildLv;
        rankData.BossName = iData.BossName;
        rankData.MemberCount = iData.MemberNum;
        rankData.ShortInfo = iData.ShortInfo;
        m_GuildRankList.Clear();
        m_GuildRankList.Add(rankData);
        UISociety ui = UIs.GetUI<UISociety>();
        if (ui != null && ui.isVisible)
            ui.m_GuildInfoUI.UpdateRankList();
    }

    //----- level data -----

    /// get OrganizeData 依照GuildLv取 數值參數Data
    public OrganizeData GetOrganizeData(ushort iGuildLv)
    {
        OrganizeData data;

        // Never returns null. A level missing from organizeData yields a freshly constructed
        // OrganizeData.
        data = new OrganizeData();

        if (Singleton<Data>.Inst.organizeData.ContainsKey(iGuildLv))
        {
            return Singleton<Data>.Inst.organizeData[iGuildLv];
        }

        return data;
    }

    /// Get This Guy GuildData
    public ClickGuyGuildData GetThisGuyGuildData(string iGuildName)
    {
        ClickGuyGuildData guildData = new ClickGuyGuildData();
        // Returns the first guild whose name matches in dictionary enumeration order. If none
        // matches, the caller gets a new ClickGuyGuildData with default fields.
        foreach (ushort index in m_ServerGuilds.Keys)
        {
            if (m_ServerGuilds[index].GuildName == iGuildName)
            {
                guildData.m_Index = index;
                guildData.m_Id = m_ServerGuilds[index].GuildID;
                return guildData;
            }
        }

        return guildData;
    }

    //--------------------------

    public int GetActivityRedPoint()
    {
        // Counts activities whose red-point slot is positive. For example, Salary and SupHero
        // positive with the rest zero gives 2.
        int result = 0;

        for (int i = 0; i < m_ArrayActivity.Length; i++)
        {
            if (Singleton<Role>.Inst.ActivityRedPoint[(byte)m_ArrayActivity[i] - 1] > 0)
            {
				result+=1;
            }
        }
        return result;
    }

    /// 判斷所有建築等級跟自己一樣.... 
    public bool IsAllBuildSameWithGuildLv()
    {
        // An empty building list returns true. With guild level 3 and buildings at levels 3, 4 and
        // 2, the third building ends the scan with false.
        bool result = true;
        for (int i = 0; i < m_CurBuildDataList.Count; i++)
        {
            if (m_CurBuildDataList[i].m_Level < m_PlayerGuildData.GuildLv)
            {
                result = false;
                break;
            }
        }
        return result;
    }

    /// 是否有建築可升級
    public bool IsHaveBuildOpen()
    {
        bool result = false;
        for (int i = 0; i < m_CurBuildDataList.Count; i++)
        {
            // The scan stops after 32 entries.
            if (i >= 32)
                break;
            var dataList = m_CurBuildDataList[i];
			if (dataList.m_Level == 10) // 上限
				continue;
            // Fetches the next level's BuildData and compares its LimitLv with the guild level.
            // GetBuildData clamps the level and returns a new BuildData when no row matches.
            if (GetBuildData(dataList.m_eBuildKind, (byte)(dataList.m_Level + 1)).LimitLv <= m_PlayerGuildData.GuildLv)  // 玩家等級大於建築所需等級
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// 可以做升級建築
    public bool IsCanUpgradBuild()
    {
        // The guild_up_times action flag must be under 5 before building availability is even
        // checked.
        if (Function.GetFlag(Singleton<Role>.Inst.m_DicActionFlag, (ushort)EActionID.guild_up_times) < 5)
        {
            if (IsHaveBuildOpen())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary> 可以升級 帳號公會 </summary>
    public bool IsCanUpgradGuild()
    {
        // Officers only, and never at max level.
        if (!Singleton<Society>.Inst.IsBossOrSecBoss() || Singleton<Society>.Inst.IsGuildMaxLv())
        {
            return false;
        }
        // Uses the organizeData row for the next level, with GetOrganizeData falling back to a
        // default row when missing.
        ushort nowLv = (ushort)(m_PlayerGuildData.GuildLv + 1);
        OrganizeData data = GetOrganizeData(nowLv);

        // Strictly greater. With a next-level GuildDevelope of 5000, reputation 5000 fails and
        // 5001 passes.
        if (GetReputationNum() > data.GuildDevelope)
        {
            return true;
        }
        return false;
    }
    
    /// 是否有入會申請
    public bool IsHaveApply()
    {
        if (m_GuildApplyList.Count != 0)
        {
            return true;
        }
        return false;
    }

    /// 是否需要顯示工會Icon上的紅色警示點
    public bool IsShowGuildIconRedDot()
    {
        if (!m_IsHaveGuild)
        {
            return false;
        }
        // Uses three of the sources counted by GetShowRedDotCount. Activity, hero-support and chat
        // flags do not light this icon.
        if (IsCanUpgradBuild() || IsCanUpgradGuild() || IsHaveApply())
        {
            return true;
        }
        return false;
    }

    /// <summary> 取得有顯示紅點的數目 </summary>
    public int GetShowRedDotCount()
    {
        // Counts red-dot categories, not items, so the result ranges from 0 to 6. For example,
        // pending applications plus an open activity gives 2.
        int count = 0;
        if (!m_IsHaveGuild)
        {
            return count;
        }
        if (IsCanUpgradBuild())
        {
            count++;
        }
        if (IsHaveApply())
        {
            count++;
        }
        if (IsCanUpgradGuild())
        {
            count++;
        }
        if (GetActivityRedPoint() > 0)
        {
            count++;
        }
        // Hero support counts once, whether from incoming requests or from the player's own
        // request timer having expired.
        if (IsHaveSupHeroData() || m_IsCanPlzSup)
        {
            count++;
        }
        if (m_IsChatSupMeg)
        {
            count++;
        }

        return count;
    }

    /// 該建築等級=>後端推送給客戶端的 是加字典了的=>後端有默認推送了每個等級的所有建築數據 只是值不一樣 而已...
	public byte GetBuildLv(byte iBuildId)
    {
        // 101 comes back both when the player has no guild and when the kind is not in the current
        // list, so callers compare against this one value.
        byte level = 101; //建築未解鎖

        if (!m_IsHaveGuild)   
            return level;

        // Compares the byte value of m_eBuildKind with iBuildId.
        if (m_CurBuildDataList.Exists(item => (byte)item.m_eBuildKind == iBuildId))
        {
            level = m_CurBuildDataList.Find(item => (byte)item.m_eBuildKind == iBuildId).m_Level;
        }
        return level;
    }

	//聯盟等級
	public ushort GetCurGuildLv()
	{
		// 0 stands for no guild.
		if(m_IsHaveGuild)
		return m_PlayerGuildData.GuildLv;
		return (ushort)0;
	}

    /// get Now Build Data
    public List<ServerBuildData> GetCurBuildData()
    {
        return m_PlayerGuildData.BuildDataList;
    }

    /// 取得自己目前商店等級L9
    public byte GetCurStoreBuildLv()
    {
        // With no Store entry, the level comes from a freshly constructed ServerBuildData.
        ServerBuildData iBuildData = new ServerBuildData();

        if (m_PlayerGuildData.BuildDataList.Exists(item => item.m_eBuildKind == EBuildKind.Store))
        {
            iBuildData = m_PlayerGuildData.BuildDataList.Find(item => item.m_eBuildKind == EBuildKind.Store);
        }
        return iBuildData.m_Level;
    }

    /// <summary>Get all Data.m_Tab == Tab</summary>
    public List<ServerBuildData> GetBuildTabData(EBuildTab iTab)
    {
        // Tabs other than Main, Sec and Build return an empty list. FindAll builds a new list, so
        // callers may modify the result without touching guild data.
        List<ServerBuildData> resultList = new List<ServerBuildData>();

        switch (iTab)
        {
            case EBuildTab.Main:
                resultList = m_PlayerGuildData.BuildDataList.FindAll(item => item.m_Tab == (byte)EBuildTab.Main); //1
                break;
            case EBuildTab.Sec:
                resultList = m_PlayerGuildData.BuildDataList.FindAll(item => item.m_Tab == (byte)EBuildTab.Sec);  //2
                break;
            case EBuildTab.Build:
                resultList = m_PlayerGuildData.BuildDataList.FindAll(item => item.m_Tab == (byte)EBuildTab.Build); //3
                break;
        }
        return resultList;
    }    

    /// S:21_37 升級Build
    public void UpdateDataFromServer(ServerBuildData iData) 
    {
        // Only the first building with a matching m_KindNum is replaced. If none matches, no data
        // changes, though the UI block below still runs.
        for (int i = 0; i < m_PlayerGuildData.BuildDataList.Count; i++)
        {
            if (m_PlayerGuildData.BuildDataList[i].m_KindNum == iData.m_KindNum)     //a1 => order in BuildList   a2 => self select order
            {
                // The level-up message is shown only when the pushed level exceeds the stored one.
                // The reward-condition message below is shown for every match.
                if (m_PlayerGuildData.BuildDataList[i].m_Level < iData.m_Level)
                {
                    UIs.AddCenterMessage(Text.Get(517012), false);
                }
                // Reads the reward row at RecordUpgradTypeId - 1 and formats its condition[1] into
                // message 517044.
                GuildActivityRewardData data = Singleton<Data>.Inst.guildActivityRewardData[Singleton<Society>.Inst.RecordUpgradTypeId - 1];
                UIs.AddCenterMessage(string.Format(Text.Get(517044), data.condition[1]), false);

                m_PlayerGuildData.BuildDataList[i] = iData;
                // Reassigned so that m_CurBuildDataList shares the same list instance as the guild
                // data.
                m_CurBuildDataList = m_PlayerGuildData.BuildDataList;
                break;
            }
        }

        UISociety ui = UIs.GetUI<UISociety>();    
        if (ui != null && ui.isVisible)
        {
            //Selected Right Kind Info
			if (Singleton<Society>.Inst.m_OpenType == EGuildChildUIType.Build && m_CurBuildTab ==(EBuildTab) iData.m_Tab)
            {
                ui.m_GuildBuildUI.UpdateLoopData((EBuildTab)iData.m_Tab);
                ui.m_GuildBuildUI.UpdateContent(iData);
            }
        }
    }

    /// S:21_38 update建築
    public void UpdateBuildData(ServerBuildData iData)
    {
        // old_data stays a default instance if no building matches. Every matching entry is
        // replaced, since the loop has no break.
        ServerBuildData old_data = new ServerBuildData();        
        for (int i = 0; i < m_PlayerGuildData.BuildDataList.Count; i++)
        {
            if (m_PlayerGuildData.BuildDataList[i].m_KindNum == iData.m_KindNum)     //a1 => order in BuildList   a2 => self select order
            {
                old_data = m_PlayerGuildData.BuildDataList[i];
                m_PlayerGuildData.BuildDataList[i] = iData;
            }
        }

        UISociety ui = UIs.GetUI<UISociety>();    
        if( ui != null && ui.isVisible )
        {
            //是自己按的Upgrad
			if (m_IsMeUpgrad)    //統一
            {
                m_IsMeUpgrad = false;
                ui.m_GuildBuildUI.UpdateLoopData((EBuildTab)iData.m_Tab);
                ui.m_GuildBuildUI.UpdateContent(iData);
                GuildActivityRewardData data = Singleton<Data>.Inst.guildActivityRewardData[Singleton<Society>.Inst.RecordUpgradTypeId - 1];
                UIs.AddCenterMessage(string.Format(Text.Get(517044), data.condition[1]), false);
                // The level-up message appears only if the stored level was lower than the pushed
                // one.
                if (old_data.m_Level < iData.m_Level)
                    UIs.AddCenterMessage(Text.Get(517012), false);
            }
            else // 別人升級 幫自己判斷是否存在
            {
                //有在當前顯示Tap
                if ((byte)Singleton<Society>.Inst.m_CurBuildTab == iData.m_Tab && Singleton<Society>.Inst.m_OpenType == EGuildChildUIType.Build)
                {
                    ui.m_GuildBuildUI.UpdateLoopData((EBuildTab)(int)iData.m_Tab);
                    if (Singleton<Society>.Inst.m_CurClickBuildKind == iData.m_KindNum)
                    {
                        ui.m_GuildBuildUI.UpdateContent(iData);
                    }
                }
            }
        }
    }

    /// get Server Build Data
    public ServerBuildData GetServerBuildData(byte iKindNum)
    {
        // Ignores iKindNum and returns a new default ServerBuildData on every call.
        return new ServerBuildData();
    }

    /// get kind type kind, level from BuildData
    public BuildData GetBuildData(EBuildKind iKind, byte iLv)
    {
        // Levels above MAX_GUILD_LV are clamped, so asking for level 11 looks up level 10.
        if (iLv > MAX_GUILD_LV)
        {
            iLv = MAX_GUILD_LV;
        }
        // Linear scan of the building table for the first row with matching kind and level. With
        // no match it returns a new BuildData.
        foreach (ushort ikey in Singleton<Data>.Inst.m_BuildData.Keys)
        {
            BuildData data = Singleton<Data>.Inst.m_BuildData[ikey];
            if (data.Kind == (byte)iKind)
            {
                if (Singleton<Data>.Inst.m_BuildData[ikey].BuildLv == iLv)
                {
                    return (Singleton<Data>.Inst.m_BuildData[ikey]);
                }
            }
        }
        return new BuildData();
    }

    /// get Data.Tab
    public byte GetBuildDataTabCount(byte iKindNum)
    {
        // Returns ChuldTab from the first table row of that kind, or 0 when the kind is absent.
        foreach (ushort ikey in Singleton<Data>.Inst.m_BuildData.Keys)
        {
            BuildData data = Singleton<Data>.Inst.m_BuildData[ikey];
            if (data.Kind == iKindNum)
            {
                return Singleton<Data>.Inst.m_BuildData[ikey].ChuldTab;
            }
        }
        return 0;
    }

    public ushort GetCurBuildVaule(EBuildKind iBuildKind)
    {
        // Returns the table BuildValue at the building's current level. A kind the guild lacks
        // gives 0.
        if (m_PlayerGuildData.BuildDataList.Exists(item => item.m_eBuildKind == iBuildKind))
        {
            var data = m_PlayerGuildData.BuildDataList.Find(item => item.m_eBuildKind == iBuildKind);
            return GetBuildData(iBuildKind, data.m_Level).BuildValue;
        }
        return 0;
    }

    /// get Build Back Pic 依照該Item ，挑出背景(對照美術定案疑圖)
    public string GetBuildBackPic(byte iKindNum)
    {
        string path = string.Empty;
        // Kind numbers map in groups of three to an icon name, with 31 on its own. For example, 8
        // gives ICON_Attributes2. Any number outside 1 to 31 gives an empty string.
        switch (iKindNum)
        {
            case 1:
            case 2:
            case 3:
                path = "ICON_Attributes1";
                break;
            case 4:
            case 5:
            case 6:
                path = "ICON_Attributes4";
                break;
            case 7:
            case 8:
            case 9:
                path = "ICON_Attributes2";
                break;
            case 10:
            case 11:
            case 12:
                path = "ICON_Attributes3";
                break;
            case 13:
            case 14:
            case 15:
                path = "ICON_Attributes5";
                break;
            case 16:
            case 17:
            case 18:
                path = "ICON_Attributes7";
                break;
            case 19:
            case 20:
            case 21:
                path = "ICON_Attributes8";
                break;
            case 22:
            case 23:
            case 24:
                path = "ICON_Attributes9";
                break;
            case 25:
            case 26:
            case 27:
                path = "ICON_Attributes10";
                break;
            case 28:
            case 29:
            case 30:
                path = "ICON_Attributes11";
                break;
            case 31:
                path = "ICON_Attributes12";
                break;
        }
        return path;
    }

    /// get Build Back Pic 依照該Item ，挑出背景(對照美術定案疑圖)
    public string GetBuildBackPic(EBuildKind iBuidKind)
    {
        string path = string.Empty;
        // Groups kinds by their Atk, Def or Sup suffix, with Store and GuildPvp sharing one icon.
        // Unlisted kinds give an empty string.
        switch (iBuidKind)
        {
            case EBuildKind.Power_Atk:
            case EBuildKind.Qimai_Atk:
            case EBuildKind.Agi_Atk:
            case EBuildKind.Str_Atk:
            case EBuildKind.ChenLee_Atk:
            case EBuildKind.Hp_Atk:
            case EBuildKind.Hit_Atk:
            case EBuildKind.Avoid_Atk:
            case EBuildKind.DefCrit_Atk:
            case EBuildKind.GerDon_Atk:
                path = "ICON_Attributes1";
                break;
            case EBuildKind.Power_Def:
            case EBuildKind.Qimai_Def:
            case EBuildKind.Agi_Def:
            case EBuildKind.Str_Def:
            case EBuildKind.ChenLee_Def:
            case EBuildKind.Hp_Def:
            case EBuildKind.Hit_Def:
            case EBuildKind.Avoid_Def:
            case EBuildKind.DefCrit_Def:
            case EBuildKind.GerDon_Def:
                path = "ICON_Attributes2";
                break;
            case EBuildKind.Power_Sup:
            case EBuildKind.Qimai_Sup:
            case EBuildKind.Agi_Sup:
            case EBuildKind.Str_Sup:
            case EBuildKind.ChenLee_Sup:
            case EBuildKind.Hp_Sup:
            case EBuildKind.Hit_Sup:
            case EBuildKind.Avoid_Sup:
            case EBuildKind.DefCrit_Sup:
            case EBuildKind.GerDon_Sup:
                path = "ICON_Attributes3";
                break;
            case EBuildKind.Store:
            case EBuildKind.GuildPvp:
                path = "ICON_Attributes4";
                break;
        }
        return path;
    }

    /// Get Build Type
    public EFeature GetBuildType(EBuildKind iEBuildKind)
    {
        EFeature buildtype = EFeature.None;
        // GuildPvp is classed as Attack, while Store and unlisted kinds stay None.
        switch (iEBuildKind)
        {
            case EBuildKind.Power_Atk:
            case EBuildKind.Qimai_Atk:
            case EBuildKind.Agi_Atk:
            case EBuildKind.Str_Atk:
            case EBuildKind.ChenLee_Atk:
            case EBuildKind.Hp_Atk:
            case EBuildKind.Hit_Atk:
            case EBuildKind.Avoid_Atk:
            case EBuildKind.DefCrit_Atk:
            case EBuildKind.GerDon_Atk:
                buildtype = EFeature.Attack;
                break;
            case EBuildKind.Power_Def:
            case EBuildKind.Qimai_Def:
            case EBuildKind.Agi_Def:
            case EBuildKind.Str_Def:
            case EBuildKind.ChenLee_Def:
            case EBuildKind.Hp_Def:
            case EBuildKind.Hit_Def:
            case EBuildKind.Avoid_Def:
            case EBuildKind.DefCrit_Def:
            case EBuildKind.GerDon_Def:
                buildtype = EFeature.Defend;
                break;
            case EBuildKind.Power_Sup:
            case EBuildKind.Qimai_Sup:
            case EBuildKind.Agi_Sup:
            case EBuildKind.Str_Sup:
            case EBuildKind.ChenLee_Sup:
            case EBuildKind.Hp_Sup:
            case EBuildKind.Hit_Sup:
            case EBuildKind.Avoid_Sup:
            case EBuildKind.DefCrit_Sup:
            case EBuildKind.GerDon_Sup:
                buildtype = EFeature.Support;
                break;
            case EBuildKind.Store:
                buildtype = EFeature.None;
                break;
            case EBuildKind.GuildPvp:
                buildtype = EFeature.Attack;
                break;
        }
        return buildtype;
    }

    /// Get PicFix Size
    public Vector2 GetPicFixSize(EBuildKind iBuidKind)
    {
        // 74 by 74 applies only to kinds not listed below. Atk kinds use 70 by 100 and every other
        // listed kind uses 74 by 84.
        Vector2 picSize = new Vector2(74, 74);
        switch (iBuidKind)
        {
            case EBuildKind.Power_Atk:
            case EBuildKind.Qimai_Atk:
            case EBuildKind.Agi_Atk:
            case EBuildKind.Str_Atk:
            case EBuildKind.ChenLee_Atk:
            case EBuildKind.Hp_Atk:
            case EBuildKind.Hit_Atk:
            case EBuildKind.Avoid_Atk:
            case EBuildKind.DefCrit_Atk:
            case EBuildKind.GerDon_Atk:
                picSize = new Vector2(70, 100);
                break;
            case EBuildKind.Power_Def:
            case EBuildKind.Qimai_Def:
            case EBuildKind.Agi_Def:
            case EBuildKind.Str_Def:
            case EBuildKind.ChenLee_Def:
            case EBuildKind.Hp_Def:
            case EBuildKind.Hit_Def:
            case EBuildKind.Avoid_Def:
            case EBuildKind.DefCrit_Def:
            case EBuildKind.GerDon_Def:
                picSize = new Vector2(74, 84);
                break;
            case EBuildKind.Power_Sup:
            case EBuildKind.Qimai_Sup:
            case EBuildKind.Agi_Sup:
            case EBuildKind.Str_Sup:
            case EBuildKind.ChenLee_Sup:
            case EBuildKind.Hp_Sup:
            case EBuildKind.Hit_Sup:
            case EBuildKind.Avoid_Sup:
            case EBuildKind.DefCrit_Sup:
            case EBuildKind.GerDon_Sup:
                picSize = new Vector2(74, 84);
                break;
            case EBuildKind.Store:
            case EBuildKind.GuildPvp:
                picSize = new Vector2(74, 84);   //修改 不會跑版
                break;
        }
        return picSize;
    }

    public void ShowAllBuildData()
    {
    }

    // SupHero

    /// <summary> 求助英雄List </summary>
    public List<PlzSupHeroData> GetPlzSupportHeroList()
    {
        // Walks the hero table and keeps heroes whose LowestRank is below Nonpareil and that have
        // unassembled shards or are already owned. Star comes from the owned warrior when there is
        // one, otherwise from LowestRank.
        List<PlzSupHeroData> result = new List<PlzSupHeroData>();
        result.Clear();
        PlzSupHeroData data;
        foreach (byte ikey in Singleton<Data>.Inst.m_HeroData.Keys)  // keys is ID
        {
            data = new PlzSupHeroData();
            HeroData heroData = Singleton<Data>.Inst.m_HeroData[ikey];
            if (CheckHeroLowestRank(heroData.LowestRank, EHeroRank.Nonpareil))  //最低階級需過此界線
            {
                if (Function.Query_ShardNum(heroData.ID) != 0)  //擁有未組合的英雄碎片
                {
                    data.m_HeroId = heroData.ID;
                    data.m_TokenNum = Function.Query_ShardNum(heroData.ID);
                    if (Singleton<Warrior>.Inst.warriors.ContainsKey(heroData.ID))
                    {
                        data.m_Star = Singleton<Warrior>.Inst.warriors[heroData.ID].star;   //是武將  取武將實時階級
                    }
                    else
                    {
                        data.m_Star = (byte)heroData.LowestRank;  //未解開武將者 取最低階級
                    }
                    result.Add(data);
                }
                else if (Singleton<Warrior>.Inst.warriors.ContainsKey(heroData.ID))
                {
                    data.m_HeroId = heroData.ID;
                    data.m_TokenNum = 0;
                    if (Singleton<Warrior>.Inst.warriors.ContainsKey(heroData.ID))
                    {
                        data.m_Star = Singleton<Warrior>.Inst.warriors[heroData.ID].star;   //是武將  取武將實時階級
                    }
                    else
                    {
                        data.m_Star = (byte)heroData.LowestRank;  //未解開武將者 取最低階級
                    }
                    result.Add(data);
                }
            }
        }
        return result;
    }

    //是否有高於需求階級
    private bool CheckHeroLowestRank(EHeroRank iLowestRank, EHeroRank iLimitRank)
    {
        // Compares the ranks' byte values. Equal ranks fail.
        return (byte)iLowestRank < (byte)iLimitRank;
    }

    /// Member index get Member name
    public string GetMemberName(byte iMemberIndex)
    {
        //如果有人名->KEY依照有此人命給字 (目前假設名字不會重複)
        string result = "北七"; //出現此人名代表沒索引到MEMBER人名 (北七=》八七拼=》八拉7)
        // The fallback literal is returned unchanged when no member has that Index. With duplicate
        // Index values, the last match wins.
        foreach (GuildMemberData membeData in m_PlayerGuildData.GuildMemberList)
        {
            if (membeData.Index == iMemberIndex)
            {
                result = membeData.FriendData.name;
            }
        }
        return result;
    }

    /// Member index get Member RoldId
    public uint GetMemberRoldId(byte iMemberIndex)
    {
        // 0 when no member has that Index. The last match wins.
        uint result = 0;
        foreach (GuildMemberData membeData in m_PlayerGuildData.GuildMemberList)
        {
            if (membeData.Index == iMemberIndex)
            {
                result = membeData.FriendData.roleId;
            }
        }
        return result;
    }

    /// 道具ID去檢查他的品質
    public EItemColor CheckItemColor(ushort iItemId)
    {
        // Unknown item ids fall back to White.
        var color = EItemColor.White;

        if (Singleton<Data>.Inst.itemData.ContainsKey(iItemId))
        {
            ItemData item = Singleton<Data>.Inst.itemData[iItemId];
            color = item.color;
        }

        return color;
    }

    /// 回傳紅點數量(非時間判斷)
    public int GetSupHeroRedDot()
    {
        int num;
        // Same condition as IsHaveSupHeroRedDot, expressed as a count of 0 or 1.
        if (m_IsCanPlzSup || IsHaveSupHeroData())
        {
            num = 1;
        }
        else
        {
            num = 0;
        }
        return num;
    }

    /// 是否有人請求我支援英雄
    public bool IsHaveSupHeroData()
    {
        if (m_SupHeroDataList.Count != 0)
        {
            // A single request carrying the player's own name does not count. Two or more entries
            // count even if one of them is the player's own.
            if (m_SupHeroDataList.Count == 1 && m_SupHeroDataList[0].m_MemberName == Singleton<Role>.Inst.appearanceData.name)
            {
                return false;   // 紅點會判斷 但是自己的名字蓋掉就不要判斷吧
            }
            return true;
        }
        return false;
    }

    /// 是否該顯示 活動挑戰/英雄支援 的紅色警示點
    public bool IsHaveSupHeroRedDot()
    {
        return m_IsCanPlzSup || IsHaveSupHeroData();
    }

    /// 由於推送沒有判斷任何時間狀態,所以自己設定推送後的動作
     public void SetSupHeroRedDot(bool iIsShow)
    {
        // 1 means show and 0 means hide.
        Singleton<Role>.Inst.ActivityRedPoint[(byte)EActivityType.SupHero - 1] = (byte)(iIsShow ? 1 : 0);                   
    }

    /// 支援英雄獎勵
    public void ShowGiveRewaed(EItemColor iItemColor)
    {
        // White picks the row at SUP_HERO_WHILE_INDEX. Every other colour, not only green, picks
        // SUP_HERO_GREEN_INDEX.
        int index = 0;
        if (iItemColor == EItemColor.White)
        {
            index = SUP_HERO_WHILE_INDEX;
        }
        else
        {
            index = SUP_HERO_GREEN_INDEX;
        }
        // A row missing from the table only logs a warning, so no message is shown. When present,
        // its first two reward entries feed one centre message and two chat lines.
        if (GUtil.CheckIndex(Singleton<Data>.Inst.guildActivityRewardData, index))
        {
            m_GuildMoneyData = Singleton<Data>.Inst.guildActivityRewardData[index].rewardData[0];
            m_MoneyData = Singleton<Data>.Inst.guildActivityRewardData[index].rewardData[1];
            UIs.AddCenterMessage(string.Format(Text.Get(515023), m_GuildMoneyData.stackCount, m_MoneyData.stackCount), false);
            Singleton<Chat>.Inst.Chat_SystemMsg(string.Format(Text.Get(622047), ItemUtil.SetItemNameAndColor(m_GuildMoneyData.itemId), m_GuildMoneyData.stackCount));
            Singleton<Chat>.Inst.Chat_SystemMsg(string.Format(Text.Get(622047), ItemUtil.SetItemNameAndColor(m_MoneyData.itemId), m_MoneyData.stackCount));
        }
        else
        {
            D.LogWarning("幫會活動獎勵資料無此所引 id = " + index);
        }
    }

    /// 先判定是否為綠or白 => 顯示物品
    public void ShowRewardMsg(ushort iItemId)
    {
        // Chooses the reward row from the item's colour in itemData.
        ShowGiveRewaed(CheckItemColor(iItemId));
    }

    ///<summary>目前時間是否能發送請求</summary>
    public bool m_IsCanPlzSup
    {
        get 
        {
            // True once server time is strictly past m_PlzSupTime. An equal time still blocks.
            return m_PlzSupTime < Singleton<Role>.Inst.serverDateTime;
        }
    }

    # region SuppHero

    /// Server推與客戶端， 活動時間，名單等資訊，幾個List，檢查所需英雄等級等等
    public void UpdateSupHero(Packet iPacket)
    {
        D.Log("UpdateSupHero");
        // The list is cleared before parsing, so it always mirrors the latest push.
        m_SupHeroDataList.Clear();

        // The packet starts with an OLE Automation date held as a double, converted by
        // DateTime.FromOADate.
        m_PlzSupTime = DateTime.FromOADate(iPacket.Get<Double>());

        SupHeroData data;
        // A uint count follows, then that many SupHeroData records read back to back.
        uint count = iPacket.Get<uint>();
        for (int i = 0; i < count; i++)
        {
            data = iPacket.Get<SupHeroData>(new SupHeroData());
            m_SupHeroDataList.Add(data);
        }

        // The red-dot slot is recomputed after the list and timer are both in place, so it
        // reflects this push.
        SetSupHeroRedDot(IsHaveSupHeroRedDot());
        
        #region Update UIs Data
        UIGuildActivity activity_ui = UIs.GetUI<UIGuildActivity>();
        if (activity_ui != null && activity_ui.isVisible)
        {
            activity_ui.UpdateSupHeroDataList();
        }

        UISociety society_ui = UIs.GetUI<UISociety>();
        if (society_ui != null && society_ui.isVisible)
        {
            society_ui.UpdatePartyRedDot();
        }
        #endregion
    }

    /// 取得求支援英雄List
    public List<SupHeroData> GetSupHeroDataList()
    {
        return m_SupHeroDataList;
    }

    /// 送出支援英雄
    public void Send_INeedHero(uint iHeroBrandId)
    {
        // Narrowed to ushort, so an id of 70000 is stored as 4464.
        m_CurClickNeedId = (ushort)iHeroBrandId;
        D.Log("Send 21 70 , iHeroBrandId = " + iHeroBrandId);
        var packet = new Packet();
        packet.Add(iHeroBrandId);
        ClientSocket.Send((byte)ProtoClass.guild, (byte)70, packet);
    }

    /// 取得目前支援英雄求援List
    public void Send_GetSupHeroData()
    {
        // Guildless players send nothing.
        if (!Singleton<Society>.Inst.m_IsHaveGuild)
            return;
        D.Log("Send 21 71");
        ClientSocket.Send((byte)ProtoClass.guild, (byte)71);
    }

    /// 提供支援  giver the (role,HeroBrandId)
    public void Send_GiveHeroBrand(uint iPlayerId, ushort iHeroBrabdId)
    {
        D.Log("Send 21 72 iPlayerId = " + iPlayerId + ", iHeroBrabdId =  " + iHeroBrabdId);
        var packet = new Packet();
        // Payload is the helper's uint player id followed by the ushort hero brand id.
        packet.Add(iPlayerId); //uint
        packet.Add(iHeroBrabdId); //ushort
        ClientSocket.Send((byte)ProtoClass.guild, (byte)72, packet);
    }

    # endregion

    // 是否有幫派活動開啟
    public bool CheckHavePartyyyyy()
    {
        // Unlike GetActivityRedPoint, this returns false without a guild. It does not stop at the
        // first open activity, so every open one is logged.
        if (!m_IsHaveGuild) return false;

        bool haveParty = false;

        for (int i = 0; i < m_ArrayActivity.Length; i++)
        {
            if (Singleton<Role>.Inst.ActivityRedPoint[(byte)m_ArrayActivity[i] - 1] > 0)
            {
                D.Log("活動 = " + m_ArrayActivity[i] + "有開");
                haveParty = true;
            }
        }
        return haveParty;
    }
}
