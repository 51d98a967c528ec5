/*
 * Parses server replies for online battle events, achievements, escort transport and robbery,
 * leaderboards, activity stages and guild info, as part of the partial ProtocolController. Each
 * Protocol_XXX_YYY method takes one received packet and reads its fields in the fixed order the
 * server writes them. It then updates singletons such as Role, Leaderboard, Society or Transport,
 * and refreshes the matching UI when that UI exists or is visible. Most handlers read a leading
 * result byte and read further fields only for specific codes. The activity stage replies share
 * the m_ASDataAy slots in Role: entry and sweep replies can trigger a fresh 20_60 request, and the
 * sweep replies set m_IsQuick, which the 20_60 handler later checks and clears.
 */
#define DEBUG_LEVEL_LOG

using UnityEngine;

public partial class ProtocolController {


    // E16.通訊協定

    #region 追加戰鬥封包流程

    public void Protocol_016_103(Packet iPacket)
    {
        // Every battle handler in this region except 16_201 is gated by bSuccessRcvOnlineBattle.
        // Only when it accepts the packet is the packet passed on to BattleManager, which reads
        // the remaining fields itself.
        if(bSuccessRcvOnlineBattle(iPacket))
        {
            // 16_103 and 16_104 both call BeAttackByServer and differ only in the boolean they
            // pass: false here, true for 16_104.
            BattleManager.Inst.BeAttackByServer(iPacket, false);
        }
    }

    public void Protocol_016_104(Packet iPacket)
    {
        if(bSuccessRcvOnlineBattle(iPacket))
        {
            BattleManager.Inst.BeAttackByServer(iPacket, true);
        }
    }

    public void Protocol_016_105(Packet iPacket)
    {
        if(bSuccessRcvOnlineBattle(iPacket))
        {
            BattleManager.Inst.VampireByServer(iPacket);
        }
    }

    public void Protocol_016_106(Packet iPacket)
    {
        if(bSuccessRcvOnlineBattle(iPacket))
        {
            BattleManager.Inst.CounterDamageByServer(iPacket);
        }
    }

    public void Protocol_016_107(Packet iPacket)
    {
        if(bSuccessRcvOnlineBattle(iPacket))
        {
            BattleManager.Inst.AddStatusByServer(iPacket);
        }
    }

    public void Protocol_016_108(Packet iPacket)
    {
        if(bSuccessRcvOnlineBattle(iPacket))
        {
            BattleManager.Inst.DeleteStatusByServer(iPacket);
        }
    }

    public void Protocol_016_201(Packet iPacket)
    {
        // There is no success check here. The stage is left before the real-time PVP manager sees
        // the packet, and the manager receives the protocol pair 16/201, the packet and an empty
        // byte array.
        BattleManager.Inst.LeaveStage(true);
        Singleton<MRealPVPManage>.Inst.ReceiveServerSocket(16, 201, iPacket, new byte[0]);
    }

    public void Protocol_016_202(Packet iPacket)
    {
        if(bSuccessRcvOnlineBattle(iPacket))
        {
            BattleManager.Inst.DeadByServer(iPacket);
        }
    }

    #endregion

    // E17.成就
    #region 1.成就領取
    /// <summary>
    /// 17_2 <S:成就領取結果>
    /// </summary>
    public void Protocol_017_002(Packet packet)
    {
        ///PS : "
        ///result 0 : reserved
        ///result 1 :
        ///結果 :成功
        ///結果 :NP[Byte]
        ///結果 :NP[多次(RewardData[])]
        ///RewardData :
        ///RewardType [Byte],
        ///RewardParameter [UInt32],
        ///RewardParameter2 [UInt32]
        ///
        ///result 251 : 領取標記失敗
        ///result 252 : 已領過獎勵
        ///result 253 : 未達成領取門檻
        ///result 254 : Server找不到對應的成就表
        byte result = packet.Get<byte>();

        // Only result 1 carries more data. Every other code ends after the result byte and is only
        // logged, with no UI change.
        switch (result)
        {
            case 0: break; //Reserved
            case 1:

                // The count is a single byte, so one reply holds at most 255 reward entries.
                byte count = packet.Get<byte>();

                D.Log("獎勵資料筆數:" + count);

                for (byte i = 0; i < count; i++)
                {
                    // Each RewardData is read whole by the generic packet reader. Its wire layout
                    // is a type byte followed by two uints, as listed above.
                    RewardData item = packet.Get<RewardData>();
                    string strName = Singleton<Mission>.Inst.InsertColorcode(item);
                    // The second parameter is shown as the amount, so a reward whose parameters[1]
                    // is 30 displays 30 as its count.
                    string strCount = item.parameters[1].ToString();
                    // The same formatted line is logged and then queued as a centre message, once
                    // per reward, so three rewards give three messages.
                    D.Log(string.Format(Text.Get(550025) ,strName, strCount));

                    UIs.AddCenterMessage(string.Format(Text.Get(550025), strName, strCount));
                }
                // The achievement panel is told the award went through only after all reward
                // messages are queued. This also runs when the count is zero.
                UIs.GetUI<UIFeats>().SendDataAward();
                break;
            case 251: D.Log("領取標記失敗!!"); break;
            case 252: D.Log("已領過獎勵!!"); break;
            case 253: D.Log("未達成領取門檻!!"); break;
            case 254: D.Log("Server找不到對應的成就表!!"); break;
            default: D.Log("[成就領獎]尚未設定的型態編號:" + result); break;
        }
    }
    #endregion

    #region 2.稱號更換
    /// <summary>
    /// 17_3 <S:設定稱號結果>
    /// </summary>
    public void Protocol_017_003(Packet packet)
    {
        /// result 0 : reserved
        /// result 1 : 稱號更換成功
        /// 
        /// result 248 : 設定稱號失敗
        /// result 249 : Server 沒有該成就表
        /// result 250 : Clinet要求的成就ID <= 0
        /// result 251 : Clinet要求的成就ID > 65535
        /// result 253 : 未領取
        /// result 254 : 未達成
        /// 
        byte result = packet.Get<byte>();
        // Only result 1 changes anything, by having the panel switch the displayed title. Every
        // other code is only logged, so the panel keeps its previous title.
        switch (result)
        {
            case 0: break; //Reserved
            case 1: 
                UIs.GetUI<UIFeats>().ChangeTitle();
                D.Log("稱號更換成功!!"); 
                break;
            case 248: D.Log("設定稱號失敗!!"); break;
            case 249: D.Log("Server 沒有該成就表!!"); break;
            case 250: D.Log("Clinet要求的成就ID <= 0"); break;
            case 251: D.Log("Clinet要求的成就ID > 65535"); break;
            case 253: D.Log("未領取"); break;
            case 254: D.Log("未達成"); break;
            default: D.Log("[成就換稱號]尚未設定的型態編號:" + result); break;
        }
    }
    #endregion

    #region 3.更新成就資料
    /// <summary>
    /// 17_4 <S:成就資料>
    /// </summary>
    public void Protocol_017_004(Packet packet)
    {
        ///======說明======
        ///現在使用只要Login驗證完畢,就直接會發送一次17_4
        ///======說明======
        D.Log("S:17_4 成就資料");


        // Any byte other than 1 counts as failure, and nothing further is read from the packet.
        bool result = packet.Get<byte>() == 1;

        if (result)
        {
            UIFeats uiAchievemently = UIs.GetUI<UIFeats>();

            // If no achievement panel is loaded, the condition data after the result byte is never
            // read and is dropped with the packet.
            if (uiAchievemently != null)
            {
                // AchievementCondition consumes the rest of the packet and replaces whatever
                // condition object the panel held before.
                uiAchievemently.m_Condition = new AchievementCondition(packet);
            }

            // JumpComeback runs only while the panel is visible and its jump-day flag is set. In
            // every other case a loaded panel takes the normal data refresh.
            if ((uiAchievemently != null) && (uiAchievemently.isVisible) && (uiAchievemently.m_bool_JumpDay))
            {
                uiAchievemently.JumpComeback();
            }
            else if (uiAchievemently != null) //更新面板
            {
                uiAchievemently.SendDataComeback();
            }
        }
        else
        {
            D.Log("索取成就資料失敗!!");
        }
    }
    #endregion

    // E18.鏢局
    #region 018_001
    /// <summary>
    /// <S:<要求運鏢結果>
    /// </summary>
    public void Protocol_018_001(Packet packet)
    {

        D.Log("S:18_01 <要求運鏢結果>");

        // Result 1 is success. Codes 2 through 12 end silently, and any other value, including 0,
        // is logged as a failure.
        byte res = packet.Get<byte>();                          //結果

        D.Log("Res = " + res);

        switch (res)
        {
            case 1: //成功

                D.Log("成功");

                // The transport count is refreshed only while the transport panel is visible. A
                // closed panel takes nothing from this reply.
                UITransport uiTransport = UIs.GetUI<UITransport>();
                if ((uiTransport != null) && (uiTransport.isVisible))
                {
                    uiTransport.UpdateCount(ETansportLeftTab.Transport);
                }

                break;
            // These codes are swallowed with no log line and no message, unlike the default
            // branch.
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
                break;
            default: //失敗

                D.Log("失敗");

                break;
        }
    }
    #endregion

    #region 018_002
    /// <summary>
    /// 結束運鏢
    /// </summary>
    public void Protocol_018_002(Packet packet)
    {
        // Only value 1 is handled. Any other value is ignored without logging.
        byte iValue = packet.Get<byte>(); //成功

        switch (iValue)
        {
            case 1:

                // The same text id is shown by the robbery reward reply 18_7.
                UIs.AddCenterMessage(Text.Get(550070));

                UITransport uiTransport = UIs.GetUI<UITransport>();
                if ((uiTransport != null) && (uiTransport.isVisible))
                {
                    // The panel is reloaded for the finished-transport top tab. 18_7 does the same
                    // for the robbery-finished tab.
                    uiTransport.UpdateLoop(ETansporTopTab.TansportFinish);
                }

                break;
        }
    }
    #endregion

    #region 018_006
    /// <summary>
    /// <S:劫鏢開始回應>
    /// </summary>
    public void Protocol_018_006(Packet packet)
    {

        byte res = packet.Get<byte>();                           //結果

        // Codes 18 and 20 each show their own centre message. Any other non-success code only
        // logs.
        switch (res)
        {
            case 1: //成功

                D.Log("18_6 <要求劫鏢> 成功");

                UITransport uiTransport = UIs.GetUI<UITransport>();
                if ((uiTransport != null) && (uiTransport.isVisible))
                {
                    // Unlike 18_1, this refreshes the robbery count on the left tab rather than
                    // the transport count.
                    uiTransport.UpdateCount(ETansportLeftTab.Robbery);
                }

                break;
            case 18: //18-"打過這個鏢車",
                UIs.AddCenterMessage(Text.Get(550126));
                break;
            case 20: //20-"要劫的鏢車已完成運鏢",
                D.Log("要劫的鏢車已完成運鏢了");
                UIs.AddCenterMessage(Text.Get(550136));
                break;
            default: //失敗

                D.Log("18_6 <要求劫鏢> 失敗");

                break;
        }
    }
    #endregion

    #region 018_007
    /// <summary>
    /// <S:<要求領取劫鏢獎勵結果>
    /// </summary>
    public void Protocol_018_007(Packet packet)
    {

        byte res = packet.Get<byte>();                          //結果

        switch (res)
        {
            case 1: //成功

                D.Log("18_7 <要求領取劫鏢獎勵> 成功");

                // A successful claim shows a centre message, then reloads the panel only if it is
                // visible.
                UIs.AddCenterMessage(Text.Get(550070));

                UITransport uiTransport = UIs.GetUI<UITransport>();
                if ((uiTransport != null) && (uiTransport.isVisible))
                {
                    uiTransport.UpdateLoop(ETansporTopTab.RobberyFinish);
                }

                break;
            default: //失敗
                D.Log("18_7 <要求領取劫鏢獎勵> 失敗");

                break;
        }
    }
    #endregion

    #region 018_010
    /// <summary>
    /// <S:<要求更新劫鏢名單結果>
    /// </summary>
    public void Protocol_018_010(Packet packet)
    {

        //PS : "result 1 : 更新劫鏢名單成功 result : byte
        //result 2 : 不能重覆更新"


        byte res = packet.Get<byte>();                          //結果

        // Success only logs. The failure branch is the one that redraws the panel, reloading
        // whichever robbery list tab is selected.
        switch (res)
        {
            case 1: //成功

                D.Log("18_10 <要求更新劫鏢名單結果> 成功");

                break;

            default: //失敗
                D.Log("18_10 <要求更新劫鏢名單結果> 失敗");

                UITransport uiTransport = UIs.GetUI<UITransport>();
                if ((uiTransport != null) && (uiTransport.isVisible))
                {
                    // The selected tab is read from the Transport singleton, not from the panel.
                    // Any tab other than CanRobbery or CanRevenge gets no refresh.
                    if (Singleton<Transport>.Inst.m_CurClickTopTab == ETansporTopTab.CanRobbery)
                    {
                        uiTransport.UpdateLoop(ETansporTopTab.CanRobbery);
                    }
                    else if (Singleton<Transport>.Inst.m_CurClickTopTab == ETansporTopTab.CanRevenge)
                    {
                        uiTransport.UpdateLoop(ETansporTopTab.CanRevenge);
                    }
                }
                break;
        }
    }
    #endregion

    #region E019.排行榜
    #region 019_003
    /// <summary>
    /// <S:索取Top50名單結果>
    /// </summary>
    public void Protocol_019_003(Packet packet)
    {
        // Both the leaderboard Top50List and the Society guild rank list are cleared before
        // parsing. A reply therefore replaces the previous ranking, and a reply with count 0
        // leaves both lists empty.
        Singleton<Leaderboard>.Inst.Top50List.Clear();

        // The header comes in this fixed order: kind byte, old rank id, current rank id, then the
        // entry count. Reading them in any other order would shift every later field.
        Singleton<Leaderboard>.Inst.RankKind = packet.Get<byte>();
        Singleton<Leaderboard>.Inst.OldRankID = packet.Get<ushort>();
        Singleton<Leaderboard>.Inst.RankID = packet.Get<ushort>();

        LeaderboardSaveData rankData;
        ServerGuildRankData guildRankData;
        // This holds the type of the most recently parsed entry and stays 0 when the count is 0.
        // After the loop it alone decides which screen is refreshed.
        byte iBossid = 0;

        Singleton<Society>.Inst.m_GuildRankList.Clear();
        byte count = packet.Get<byte>();

        for (int i = 0; i < count; i++)
        {
            rankData = new LeaderboardSaveData();
            // Both holders are created for every entry, but only the one matching the entry type
            // is stored.
            guildRankData = new ServerGuildRankData();

            rankData.LeaderboardType = packet.Get<byte>();
            iBossid = rankData.LeaderboardType;

            // A type 0 entry holds the NPC id, captain level, sex and icon, then a hero list of
            // level ushort plus id byte, then a ushort parameter.
            if (rankData.LeaderboardType == 0)  //NPC排行榜
            {
                rankData.NPCID = packet.Get<ushort>();
                rankData.CaptainLv = packet.Get<ushort>();
                rankData.CaptainSex = packet.Get<byte>();
                rankData.CaptainIcon = packet.Get<ushort>();

                rankData.PlayerHeroCount = packet.Get<byte>();

                // The array length comes from the packet, so a hero count of 0 gives an empty
                // array and the loop reads nothing.
                rankData.LeaderHero = new LeaderHeroData[rankData.PlayerHeroCount];

                for (int j = 0; j < rankData.PlayerHeroCount; j++)
                {
                    rankData.LeaderHero[j].HeroLv = packet.Get<ushort>();
                    rankData.LeaderHero[j].HeroID = packet.Get<byte>();
                }
                rankData.parameter = packet.Get<ushort>();                      //無雙勝點
                Singleton<Leaderboard>.Inst.Top50List.Add(rankData);
            }
            else if (rankData.LeaderboardType == 1)  //玩家排行榜
            {
                // A type 1 entry reads uint parameters where a type 0 entry reads a ushort, and
                // each hero record carries an extra grade byte. The two layouts therefore differ
                // in size even with equal hero counts.
                rankData.RoleId = packet.Get<uint>();
                rankData.PlayerName = packet.Get<string>();
                rankData.parameter = packet.Get<uint>();                        //等級
                rankData.parameter2 = packet.Get<uint>();                       //成就點數
                rankData.PlayerLv = packet.Get<ushort>();
                rankData.PlayerSex = packet.Get<byte>();
                rankData.PlayerIcon = packet.Get<byte>();
                rankData.CaptainBoxIcon = packet.Get<byte>();
                rankData.PlayerHeroCount = packet.Get<byte>();
                rankData.LeaderHero = new LeaderHeroData[rankData.PlayerHeroCount];
                for (int j = 0; j < rankData.PlayerHeroCount; j++)
                {
                    rankData.LeaderHero[j].HeroLv = packet.Get<ushort>();
                    rankData.LeaderHero[j].HeroID = packet.Get<byte>();
                    rankData.LeaderHero[j].HeroGrade = packet.Get<byte>();
                }
                Singleton<Leaderboard>.Inst.Top50List.Add(rankData);
            }
            else if (rankData.LeaderboardType == 2)    //幫會排行榜
            {
                // Type 2 guild entries go to the Society list instead of Top50List. Each is five
                // fields, three of them strings.
                guildRankData.GuildName = packet.Get<string>();
                guildRankData.GuildLv = packet.Get<ushort>();
                guildRankData.BossName = packet.Get<string>();
                guildRankData.MemberCount = packet.Get<ushort>();
                guildRankData.ShortInfo = packet.Get<string>();
                Singleton<Society>.Inst.m_GuildRankList.Add(guildRankData);
            }
        }

        // Only the last entry's type is checked. A reply whose final entry is a guild refreshes
        // the guild panel, and a reply with count 0 takes the leaderboard path.
        if (iBossid == 2)     //幫會排行榜
        {
            UISociety uiSociety = UIs.GetUI<UISociety>();
            if ((uiSociety != null) && (uiSociety.isVisible))
            {
                // The guild rank list is redrawn only while the society panel is visible.
                uiSociety.m_GuildInfoUI.UpdateRankList();
            }
        }
        else
        {
            Singleton<Leaderboard>.Inst.LeaderBoard_OnLink();
        }
    }
    #endregion

    /// <summary>
    /// 回應幫會排行榜的20etc
    /// </summary>
    #region 019_004
    public void Protocol_019_004(Packet packet)
    {
        // The packet is handed over unread, and the guild challenge singleton parses all of it.
        Singleton<GuildChallengeSingleton>.Inst.ReceiveGuildChallengeRankTableData(packet);
    }
    #endregion
    #endregion
    // END.


    #region E20.活動
    #region 020_003
    /// <summary>
    /// <S:要求 玩家活動次數結果>
    /// </summary>
    public void Protocol_020_003(Packet packet)
    {
        // The 50 bytes are stored in server slot order first, then replaced below by a reordered
        // copy of the same length.
        Singleton<Role>.Inst.activityTimes = packet.GetBytes(50);             //活動Kind,
        byte[] newActivityTime = new byte[Singleton<Role>.Inst.activityTimes.Length];
        // The loop stops at whichever is shorter: 50 or the number of activity table entries.
        // Slots past the table count stay 0 in the new array.
        for (byte i = 0; i < newActivityTime.Length && i < Singleton<Data>.Inst.m_DactivityData.Count; i++)
        {
            // Table keys start at 1, and SaveIndex minus 1 picks the server slot. For example, if
            // entry 1 has SaveIndex 5, newActivityTime[0] takes the server byte at index 4.
            int index = Singleton<Data>.Inst.m_DactivityData[(byte)(i + 1)].SaveIndex - 1;
            newActivityTime[i] = Singleton<Role>.Inst.activityTimes[index];
        }
        Singleton<Role>.Inst.activityTimes = newActivityTime;
        // This runs only after the reorder, so it sees counts in table order. EActivityType.None
        // is passed as the type.
        Singleton<ActivityRedDot>.Inst.UpActivityRedDot(false, EActivityType.None);
    }
    #endregion

    #region 020_059
    /// <summary>
    /// 20_59 <S:要求進入活動關卡次數結果>
    /// </summary>
    public void Protocol_020_059(Packet iPacket)
    {
        // Every activity kind starts with the kind byte and the count. Only AtkCity and BattleWL
        // add a reset count byte, which is read inside the switch.
        EActivityType kind = (EActivityType)iPacket.Get<byte>();
        byte activityTimes = iPacket.Get<byte>();

        // The red-dot side records the new count before any activity-specific handling.
        Singleton<ActivityRedDot>.Inst.UpdateActivtiyTimes(kind, activityTimes);

        switch (kind)
        {
            case EActivityType.AtkCity:
            case EActivityType.BattleWL:
                {
                    // m_ASDataAy is indexed by kind minus 1. The AtkCity handlers below write slot
                    // 0 and the BattleWL handlers slot 1.
                    Singleton<Role>.Inst.m_ASDataAy[(byte)kind - 1].m_AlreadyCount = activityTimes;
                    Singleton<Role>.Inst.m_ASDataAy[(byte)kind - 1].m_ResetCount = iPacket.Get<byte>();
                    UIStageInfo ui = UIs.GetUI<UIStageInfo>();

                    if (ui != null && ui.isVisible)
                    {
                        // While the stage info panel is visible, a fresh 20_60 request is sent, so
                        // Protocol_020_060 redraws the panel with full stage data.
                        Singleton<Role>.Inst.Send_20_060((byte)kind);
                    }
                }
                break;
            default:

                // Other kinds only reset the activity panel if it exists, with no visibility
                // check.
                if (UIs.GetUI<UIActivity>() != null)
                {
                    (UIs.GetUI<UIActivity>()).UIActivityReset();
                }

                break;
        }

        // The red-dot refresh runs last for every kind, after the stored counts have changed.
        Singleton<ActivityRedDot>.Inst.UpActivityRedDot(false, kind);
    }
    #endregion

    #region 020_060
    /// <summary>
    /// 20_60 <S:要求活動資訊結果>
    /// </summary>
    public void Protocol_020_060(Packet iPacket)
    {
        byte result = iPacket.Get<byte>();

        // Any result other than 1 reads nothing past the result byte and is only logged.
        switch (result)
        {
            case 1: //成功
                byte type = iPacket.Get<byte>();
                switch ((EActivityType)type)
                {
                    case EActivityType.AtkCity:
                    case EActivityType.BattleWL:
                        {
                            // This uses the same kind-minus-1 slot rule as 20_59.
                            byte index = (byte)(type - 1);
                            Singleton<Role>.Inst.m_ASDataAy[index].m_Type = (EStageInfoType)type;                             //EActivityType
                            Singleton<Role>.Inst.m_ASDataAy[index].m_AlreadyCount = iPacket.Get<byte>();                       //已挑戰次數
                            Singleton<Role>.Inst.m_ASDataAy[index].m_ResetCount = iPacket.Get<byte>();                         //重置次數
                            Singleton<Role>.Inst.m_ASDataAy[index].m_Level_History = iPacket.Get<byte>();                      //過去關卡
                            Singleton<Role>.Inst.m_ASDataAy[index].m_Level_Cur = iPacket.Get<byte>();                          //目前關卡

                            // The sweep end time is six bytes, with the year first as an offset
                            // from 2000.
                            byte endTimeYear = iPacket.Get<byte>();                         //掃蕩結束時間_年
                            byte endTimeMonth = iPacket.Get<byte>();                        //掃蕩結束時間_月
                            byte endTimeDay = iPacket.Get<byte>();                          //掃蕩結束時間_日
                            byte endTimeHour = iPacket.Get<byte>();                         //掃蕩結束時間_時
                            byte endTimeMinute = iPacket.Get<byte>();                       //掃蕩結束時間_分
                            byte endTimeSec = iPacket.Get<byte>();                          //掃蕩結束時間_秒

                            // Six zero bytes mean no sweep is running, so the remaining seconds
                            // are zeroed and the end time reset to DateTime's default. Building a
                            // DateTime from them would fail, since its constructor rejects month 0
                            // and day 0.
                            if (endTimeYear == 0 && endTimeMonth == 0 && endTimeDay == 0 && endTimeHour == 0 &&
                                endTimeMinute == 0 && endTimeSec == 0)
                            {
                                Singleton<Role>.Inst.m_ASDataAy[index].m_RemainSec = 0;
                                Singleton<Role>.Inst.m_ASDataAy[index].m_EndTime = default(System.DateTime);
                            }
                            else
                            {
                                // A non-zero set is read as year 2000 plus the byte. m_RemainSec
                                // is not touched on this path.
                                Singleton<Role>.Inst.m_ASDataAy[index].m_EndTime = new System.DateTime(
                                                                        2000 + endTimeYear,
                                                                        endTimeMonth,
                                                                        endTimeDay,
                                                                        endTimeHour,
                                                                        endTimeMinute,
                                                                        endTimeSec); //掃蕩結束時間
                            }

                            UIStageInfo ui = UIs.GetUI<UIStageInfo>();
                            if (ui != null && ui.isVisible)
                            {
                                // Only a panel opened for one of these two activity types is
                                // refreshed.
                                if (ui.GetOpenType() == EStageInfoType.Activity_BattleWL || 
                                    ui.GetOpenType() == EStageInfoType.Activity_AtkCity)
                                {
                                    // A sweep from 20_63 or 20_68 sets m_IsQuick. Once the current
                                    // level equals the history level, the flag is cleared and the
                                    // panel shows the sweep as finished. If the flag is set but
                                    // the levels still differ, nothing is redrawn.
                                    if (Singleton<Role>.Inst.m_ASDataAy[index].m_IsQuick && Singleton<Role>.Inst.m_ASDataAy[index].m_Level_Cur == Singleton<Role>.Inst.m_ASDataAy[index].m_Level_History)
                                    {
                                        Singleton<Role>.Inst.m_ASDataAy[index].m_IsQuick = false;
                                        ui.QuickFinish();
                                    }
                                    else if (!Singleton<Role>.Inst.m_ASDataAy[index].m_IsQuick)  //判斷現在是否有快動作
                                    {
                                        // With no sweep flagged, the panel rebuilds the stage
                                        // puzzle, turns the sweep button off and refreshes.
                                        ui.ChangeASPuzzle();
                                        ui.SetASBtn(false);
                                        ui.RefreshUI();
                                    }
                                }
                            }
                        }
                        break;
                    case EActivityType.Steel:
                        {
                            // Steel data is three fields: a play count byte, today's high score as
                            // a uint, and a reset count byte.
                            Singleton<Twenty>.Inst.m_PlayCount = iPacket.Get<byte>();
                            Singleton<Twenty>.Inst.m_TodayHighScore = iPacket.Get<uint>();
                            Singleton<Twenty>.Inst.m_ResetCount = iPacket.Get<byte>();

                            UISteel ui = UIs.GetUI<UISteel>();
                            if (ui != null && ui.isVisible)
                            {
                                ui.m_LabTodayHightScore.text = Singleton<ScoreRank>.Inst.m_MyScore((EActivityType)11).ToString();
                            }
                        }
                        break;
                    case EActivityType.HeroEatHamburger:
                        break;
                    default:
                        break;
                }


                // Material activities pass the packet on at its current read position. The
                // material panel then reads whatever fields follow those already consumed, but
                // only when it is loaded and visible.
                if (Singleton<ActivityRedDot>.Inst.IsActivityKind(EActivityTag.MAterial, (EActivityType)type))
                {
                    if (UIs.GetUI<UIActivity_Matreial>() != null && UIs.Visible<UIActivity_Matreial>())
                    {
                        UIs.GetUI<UIActivity_Matreial>().ProtocolBack_20_60(iPacket, type);

                    }
                    D.Log("材料活動");
                }

                break;
            default:

                D.Log("20_60 <要求活動資訊結果> 失敗 Result = " + result);

                break;
        }
    }
    #endregion

    #region 大都活動
    #region 020_061
    /// <summary>
    /// 20_61 <S:要求進入進攻大都關卡結果>
    /// </summary>
    public void Protocol_020_061(Packet iPacket)
    {
        byte result = iPacket.Get<byte>();         // 0:失敗、1:成功

        switch (result)
        {
            case 1:
                // C# evaluates arguments left to right, so the first ushort in the packet becomes
                // the first argument.
                DamageCalculate.SetRandomIndex(iPacket.Get<ushort>(), iPacket.Get<ushort>());
                UIStageInfo ui = UIs.GetUI<UIStageInfo>();
                if (ui != null && ui.isVisible)
                {
                    // Friend data follows the two ushorts and is read only in help-friend mode.
                    // Otherwise those bytes stay unread.
                    if (ui.IsHelpFriend())
                    {
                        BattleManager.SetFriendData(iPacket);
                    }
                    // If the panel is closed, nothing after the two ushorts is read and no stage
                    // is entered.
                    ui.GoAStage();
                }
                break;
            default:
                // A failed entry re-requests activity info with type 1, which brings a fresh 20_60
                // reply.
                Singleton<Role>.Inst.Send_20_060(1);
                D.Log("20_61 <要求進入進攻大都關卡結果> 失敗 Result = " + result);
                break;
        }
    }
    #endregion

    #region 020_062
    /// <summary>
    /// 20_62 <S:要求結算進攻大都關卡結果>
    /// </summary>
    public void Protocol_020_062(Packet iPacket)
    {
        byte result = iPacket.Get<byte>();         // 0:失敗、1:成功

        switch (result)
        {
            case 1: //成功
                // The reward flag and both level bytes always come before the reward list, so they
                // are read before the flag is tested.
                byte havedReward = iPacket.Get<byte>();
                Singleton<Role>.Inst.m_ASDataAy[0].m_Level_History = iPacket.Get<byte>();  //過去關卡
                Singleton<Role>.Inst.m_ASDataAy[0].m_Level_Cur = iPacket.Get<byte>();      //目前關卡

                if (havedReward == 1) //有獎勵
                {
                    byte rewardCount = iPacket.Get<byte>();

                    RewardData[] rewardData = new RewardData[rewardCount];
                    // Each reward is a type byte and two uints, read in that order as the
                    // constructor arguments.
                    for (int i = 0; i < rewardCount; i++)
                    {
                        rewardData[i] = new RewardData(
                            (EReward)iPacket.Get<byte>(),
                            iPacket.Get<uint>(),
                            iPacket.Get<uint>()
                        );
                    }

                    // The end show for this activity plays whether or not rewards were sent. Only
                    // the argument list differs.
                    Singleton<Stage>.Inst.PlayStageShow(EStageShow.StageEnd, EStageInfoType.Activity_AtkCity, rewardData);
                }
                else //沒有獎勵
                {
                    Singleton<Stage>.Inst.PlayStageShow(EStageShow.StageEnd, EStageInfoType.Activity_AtkCity);
                }
                break;
            default:
                D.Log("20_62 <要求結算進攻大都關卡結果> 失敗 Result = " + result);
                break;
        }
    }
    #endregion

   /// <summary>
   /// 20_63 <S:要求掃蕩進攻大都關卡結果>
   /// </summary>
    #region 020_063
    public void Protocol_020_063(Packet iPacket)
    {
        byte result = iPacket.Get<byte>();         // 0:失敗、1:成功

        switch (result)
        {
            case 1: //成功
                byte endTimeYear = iPacket.Get<byte>();  //掃蕩結束時間_年
                byte endTimeMonth = iPacket.Get<byte>();  //掃蕩結束時間_月
                byte endTimeDay = iPacket.Get<byte>();  //掃蕩結束時間_日
                byte endTimeHour = iPacket.Get<byte>();  //掃蕩結束時間_時
                byte endTimeMinute = iPacket.Get<byte>();  //掃蕩結束時間_分
                byte endTimeSec = iPacket.Get<byte>();  //掃蕩結束時間_秒
                Singleton<Role>.Inst.m_ASDataAy[0].m_EndTime = new System.DateTime(2000 + endTimeYear,
                                                                             endTimeMonth,
                                                                             endTimeDay,
                                                                             endTimeHour,
                                                                             endTimeMinute,
                                                                             endTimeSec);
                // The flag stays set until a later 20_60 reply finds the current level equal to
                // the history level and clears it.
                Singleton<Role>.Inst.m_ASDataAy[0].m_IsQuick = true;
                UIStageInfo ui = UIs.GetUI<UIStageInfo>();
                if (ui != null && ui.isVisible)
                {
                    // The remaining seconds, puzzle and button are refreshed from the new end time
                    // only while the panel is visible.
                    ui.SetRemainSec();
                    ui.ChangeASPuzzle();
                    ui.SetASBtn(false);
                }
                break;
            default:
                D.Log("20_63 <要求掃蕩進攻大都關卡結果> 失敗 Result = " + result);
                break;
        }
    }
    #endregion

    #region 020_064
    /// <summary>
    /// 20_64 <S:要求重置進攻大都關卡結果>
    /// </summary>
    public void Protocol_020_064(Packet iPacket)
    {
        byte result = iPacket.Get<byte>();         // 0:失敗、1:成功

        switch (result)
        {
            case 1: //成功
                UIs.AddCenterMessage(Text.Get(550029));

                // Only the current level changes. The history level from the last settlement is
                // kept.
                Singleton<Role>.Inst.m_ASDataAy[0].m_Level_Cur = iPacket.Get<byte>();  //目前關卡
                UIs.GetUI<UIStageInfo>().ResetASStage();
                break;
            default:
                D.Log("20_64 <要求重置進攻大都關卡結果> 失敗 Result = " + result);
                break;
        }
    }
    #endregion
    #endregion

    #region 征戰武林
    #region 020_066
    /// <summary>
    /// 20_66 <S:要求進入征戰武林關卡結果>
    /// </summary>
    public void Protocol_020_066(Packet iPacket)
    {
        byte result = iPacket.Get<byte>();         // 0:失敗、1:成功

        switch (result)
        {
            case 1: //成功
                UIStageInfo ui = UIs.GetUI<UIStageInfo>();
                if (ui != null && ui.isVisible)
                {
                    // Unlike 20_61, no random seeds or friend data are read before entering the
                    // stage.
                    ui.GoAStage();
                }
                break;
            default:
                D.Log("20_66 <要求進入征戰武林關卡結果> 失敗 Result = " + result);
                // A failed entry re-requests info for BattleWL, which brings a fresh 20_60 reply
                // for slot 1.
                Singleton<Role>.Inst.Send_20_060((byte)EActivityType.BattleWL);
                break;
        }
    }
    #endregion

    #region 020_067
    /// <summary>
    /// 20_67 <S:要求結算征戰武林關卡結果>
    /// </summary>
    public void Protocol_020_067(Packet iPacket)
    {
        byte result = iPacket.Get<byte>();         // 0:失敗、1:成功

        switch (result)
        {
            case 1: //成功
                byte havedReward = iPacket.Get<byte>();
                // This has the same layout as 20_62 but writes into slot 1 instead of slot 0.
                Singleton<Role>.Inst.m_ASDataAy[1].m_Level_History = iPacket.Get<byte>();  //過去關卡
                Singleton<Role>.Inst.m_ASDataAy[1].m_Level_Cur = iPacket.Get<byte>();      //目前關卡

                if (havedReward == 1) //有獎勵
                {
                    byte rewardCount = iPacket.Get<byte>();

                    RewardData[] rewardData = new RewardData[rewardCount];
                    for (int i = 0; i < rewardCount; i++)
                    {
                        rewardData[i] = new RewardData(
                            (EReward)iPacket.Get<byte>(),
                            iPacket.Get<uint>(),
                            iPacket.Get<uint>()
                        );
                    }

                    Singleton<Stage>.Inst.PlayStageShow(EStageShow.StageEnd, EStageInfoType.Activity_BattleWL, rewardData);
                }
                else //沒有獎勵
                {
                    Singleton<Stage>.Inst.PlayStageShow(EStageShow.StageEnd, EStageInfoType.Activity_BattleWL);
                }
                break;
            default:
                D.Log("20_67 <要求結算征戰武林關卡結果> 失敗 Result = " + result);
                break;
        }
    }
    #endregion

    #region 020_068
    /// <summary>
    /// 20_68 <S:要求掃蕩征戰武林關卡結果>
    /// </summary>
    public void Protocol_020_068(Packet iPacket)
    {
        byte result = iPacket.Get<byte>();         // 0:失敗、1:成功

        switch (result)
        {
            case 1: //成功
                byte endTimeYear = iPacket.Get<byte>();  //掃蕩結束時間_年
                byte endTimeMonth = iPacket.Get<byte>();  //掃蕩結束時間_月
                byte endTimeDay = iPacket.Get<byte>();  //掃蕩結束時間_日
                byte endTimeHour = iPacket.Get<byte>();  //掃蕩結束時間_時
                byte endTimeMinute = iPacket.Get<byte>();  //掃蕩結束時間_分
                byte endTimeSec = iPacket.Get<byte>();  //掃蕩結束時間_秒
                Singleton<Role>.Inst.m_ASDataAy[1].m_EndTime = new System.DateTime(2000 + endTimeYear,
                                                                             endTimeMonth,
                                                                             endTimeDay,
                                                                             endTimeHour,
                                                                             endTimeMinute,
                                                                             endTimeSec);
                // This sets the BattleWL sweep flag that Protocol_020_060 later checks before
                // showing the sweep as finished.
                Singleton<Role>.Inst.m_ASDataAy[1].m_IsQuick = true;
                UIStageInfo ui = UIs.GetUI<UIStageInfo>();
                if (ui != null && ui.isVisible)
                {
                    ui.SetRemainSec();
                    ui.ChangeASPuzzle();
                    ui.SetASBtn(false);
                }
                break;
            default:
                D.Log("20_68 <要求掃蕩征戰武林關卡結果> 失敗 Result = " + result);
                break;
        }
    }
    #endregion

    #region 020_069
    /// <summary>
    /// 20_69 <S:要求重置征戰武林關卡結果>
    /// </summary>
    public void Protocol_020_069(Packet iPacket)
    {
        byte result = iPacket.Get<byte>();         // 0:失敗、1:成功

        switch (result)
        {
            case 1: //成功
                UIs.AddCenterMessage(Text.Get(550029));

                // This mirrors 20_64 for slot 1: only the current level is replaced.
                Singleton<Role>.Inst.m_ASDataAy[1].m_Level_Cur = iPacket.Get<byte>();  //目前關卡
                UIs.GetUI<UIStageInfo>().ResetASStage();
                break;
            default:
                D.Log("20_69 <要求重置征戰武林關卡結果> 失敗 Result = " + result);
                break;
        }
    }
    #endregion

    #region 020_071
    /// <summary>
    /// 20_71 <S:大俠好眼力回應>
    /// </summary>
    public void Protocol_020_071(Packet packet)
    {
        byte kind = packet.Get<byte>();

        D.Log("S:20_71 <大俠好眼力回應> Kind = " + kind);

        // Codes 1 and 5 both close the main interface and chat and open the eye sight panel. Only
        // code 1 logs.
        switch (kind)
        {
            case 1: //成功
                D.Log("成功");
                UIs.CloseUI<UIMain_interface>();
                UIs.CloseUI<UIChat>();
                UIs.OpenUI<UIEyeSight>();
                break;
            case 5:
                UIs.CloseUI<UIMain_interface>();
                UIs.CloseUI<UIChat>();
                UIs.OpenUI<UIEyeSight>();
                break;
            default: //失敗
                D.Log("失敗");
                break;
        }
    }
    #endregion

    #region 020_072
    /// <summary>
    /// 20_72 <S:大俠好眼力遊戲結束回應>
    /// </summary>
    public void Protocol_020_072(Packet iPacket)
    {
        byte result = iPacket.Get<byte>();

        D.Log("S:20_72 <大俠好眼力遊戲結束回應> " + result);

        switch (result)
        {
            case 0: //失敗
                D.Log("失敗");
                break;
            case 1: //成功
                {
                    byte rewardCount = iPacket.Get<byte>();

                    RewardData[] rewardData = new RewardData[rewardCount];
                    for (int i = 0; i < rewardCount; i++)
                    {
                        rewardData[i] = new RewardData(
                            (EReward)iPacket.Get<byte>(),
                            iPacket.Get<uint>(),
                            iPacket.Get<uint>()
                        );
                    }

                    // These defaults stay empty and zero when the reply carries no top record.
                    string topName = string.Empty;
                    uint topScore = 0;
                    // The top-score block is optional. When present, its first uint is read and
                    // discarded so that the score and name that follow line up.
                    byte hasTop = iPacket.Get<byte>();
                    if (hasTop == 1)
                    {
                        iPacket.Get<uint>();
                        topScore = iPacket.Get<uint>();
                        topName = iPacket.Get<string>();
                    }

                    UIEyeSight eyeSight = UIs.GetUI<UIEyeSight>();
                    // The rewards are handed to the eye sight panel before the score screen opens,
                    // and ShowReward is passed as the score screen's callback.
                    eyeSight.GetRewardData(rewardData);
                    UIs.OpenUI<UIScores_Activities>(EActivityType.HeroEatHamburger,
                                                    eyeSight.m_Score.ToString(),
                                                    eyeSight.m_HistoryScore.ToString(),
                                                    new UIScores_Activities.GetRewardCallBack(eyeSight.ShowReward),
                                                    topName,
                                                    topScore);
                }
                break;
            case 2:
                break;
            // Result 4 reads nothing more. It opens the same score screen with no reward data and
            // no top name or score. Result 2 does nothing.
            case 4:
                {
                    UIEyeSight eyeSight = UIs.GetUI<UIEyeSight>();
                    eyeSight.GetRewardData(null);
                    UIs.OpenUI<UIScores_Activities>(EActivityType.HeroEatHamburger,
                                                    eyeSight.m_Score.ToString(),
                                                    eyeSight.m_HistoryScore.ToString(),
                                                    new UIScores_Activities.GetRewardCallBack(eyeSight.ShowReward));
                }
                break;
        }
    }
    #endregion

    #region 020_076
    /// <summary>
    /// 20_76 < S: 翠竹筆記活動(素材)知縣進入關卡結果)>
    /// </summary>
    public void Protocol_020_076(Packet iPacket)
    {
        byte result = iPacket.Get<byte>();

        switch (result)
        {
            case 1: //成功
                // On success the team panel is closed first, if it is visible.
                if ((UIs.GetUI<UITeam>() != null) && (UIs.Visible<UITeam>()))
                {
                    UIs.GetUI<UITeam>().ProtocolBack_CloseUI();
                }
                // The two ushorts are read right after the result byte whether or not the material
                // panel exists.
                DamageCalculate.SetRandomIndex(iPacket.Get<ushort>(), iPacket.Get<ushort>());
                if (UIs.GetUI<UIActivity_Matreial>() != null)
                {
                    ushort stageId = UIs.GetUI<UIActivity_Matreial>().m_StageID;
                    // The stage id comes from the material panel, not from the packet.
                    Singleton<Stage>.Inst.ChangeStage(stageId, 0, EActivityType.None);
                    //行進用
                    CoroutineMgr.StartCoroutineEx(Main.ToGame(EOtherTeamIndex.Non));
                    // ProtocolIndex(20, 77) names the same pair as the Protocol_020_077 handler
                    // below.
                    BattleManager.EnterStage(stageId, new ProtocolIndex(20, 77), EVerifier.Client, 3);

                }
                break;
            default:
                D.Log("失敗");
                break;
        }
    }
    #endregion

    #region 020_077
    /// <summary>
    /// 20_77 <S:活動(素材)關卡結果)>
    /// </summary>
    public void Protocol_020_077(Packet iPacket)
    {
        byte result = iPacket.Get<byte>();
        EStageInfoType Type = EStageInfoType.Matraial;
        // Every outcome plays the activity end show for the material type. Only result 1 with the
        // reward flag set passes a reward list.
        switch (result)
        {
            case 1://過關
                byte havedReward = iPacket.Get<byte>();
                if (havedReward == 1) //有獎勵
                {
                    byte rewardCount = iPacket.Get<byte>();

                    RewardData[] rewardData = new RewardData[rewardCount];
                    for (int i = 0; i < rewardCount; i++)
                    {
                        rewardData[i] = new RewardData(
                            (EReward)iPacket.Get<byte>(),
                            iPacket.Get<uint>(),
                            iPacket.Get<uint>()
                        );
                    }
                    Singleton<Stage>.Inst.PlayStageShow(EStageShow.ActivityEnd, Type, rewardData);
                }
                else //沒有獎勵
                {
                    Singleton<Stage>.Inst.PlayStageShow(EStageShow.ActivityEnd, Type);
                }
                D.Log("勝利");
                break;
            case 2://沒過關
                Singleton<Stage>.Inst.PlayStageShow(EStageShow.ActivityEnd, Type);
                D.Log("失敗");
                break;
            default:
                Singleton<Stage>.Inst.PlayStageShow(EStageShow.ActivityEnd, Type);
                D.Log("失敗");
                break;

        }
    }
    #endregion
    #endregion

    #region 020_080
    /// <summary>
    /// 20_080 < 7日登錄結果 >
    /// </summary>
    public void Protocol_020_080(Packet iPacket)
    {
        // The packet is passed unread to SevenDayManager, which parses the inquiry result.
        Singleton<SevenDayManager>.Inst.ReceiveSevenDayInquireResult(iPacket);
    }
    #endregion

    #region 020_081
    /// <summary>
    /// 20_81 < 7日登錄領取獎勵結果 >
    /// </summary>
    public void Protocol_020_081(Packet iPacket)
    {
        // The reward claim result is parsed by the same manager as 20_80.
        Singleton<SevenDayManager>.Inst.ReceiveSevenDayGetRewardResult(iPacket);
    }
    #endregion

    #region 20_100
    /// <summary>
    /// <S:20_100 大俠好眼力結果)>
    /// </summary>
    public void Protocol_020_100(Packet packet)
    {
    }
    #endregion
    #endregion

    #region E21.幫會
    #region 021_000

    /// <summary>
    /// 21_0 <回報幫會資訊結果>
    /// </summary>
    public void Protocol_021_000(Packet packet)
    {
        D.Log("S:21_0 <回報幫會資訊結果> 結果(1)");

        UISociety ui = UIs.GetUI<UISociety>();


        // Only result 1 carries data. Codes 0 and 2, and any unlisted code, do nothing.
        byte result = packet.Get<byte>();
        switch (result)
        {
            case 0: break;

            case 1:
                D.Log("成功 - 有幫會");
                // The apply-list request goes out first. SetPlayerGuildInfo then reads the guild
                // info from the rest of the packet.
                Singleton<Society>.Inst.SendApplyList();
                Singleton<Society>.Inst.SetPlayerGuildInfo(packet);

                // The society panel opens only while Society's m_IsOpenUI flag is set, using the
                // stored guild type and the UI it came from.
                if (Singleton<Society>.Inst.m_IsOpenUI)
                {
                    UIs.OpenUI<UISociety>(Singleton<Society>.Inst.m_SelectGuildType,
                                          Singleton<Society>.Inst.m_CurFromUI);
                }

                break;

            case 2:
                break;
        }
    }
    #endregion
    #endregion

}
