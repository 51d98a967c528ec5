/*
 * Handles incoming server packets for broadcast announcements, event on/off switches, mall and
 * string table updates, and the guild challenge activity. Each Protocol_* method reads its fields
 * from the packet one after another, so the order of the Get calls must match the order the server
 * writes them. Reordering, adding or dropping a read shifts every later field. Broadcast text
 * comes from Text templates filled with packet names and Singleton<Data> lookups, then goes to UIs
 * top or center messages, the chat log, or the MTenshaDanData queue. Table updates rewrite
 * Singleton<Data> dictionaries and save the new version in Setting, and most guild challenge
 * packets are handed on to GuildChallengeSingleton.
 */
#define DEBUG_LEVEL_LOG

using System.Collections.Generic;
using UnityEngine;

public partial class ProtocolController
{
    /// <summary>
    /// Signature shared by the Protocol_* handlers below, each taking a single packet.
    /// </summary>
    public delegate void ProtocolHandler(Packet packet);

    //---Protocol 040 小型公告協定---
    /// <summary>
    /// 【小型公告廣播封包】
    /// </summary>
    /// <param name="iPacket"></param>
    public void Protocol_040_001(Packet iPacket)
    {
        // The first byte picks the kind of announcement, and each case then reads its own field
        // layout from the rest of the packet.
        byte iProtocoYype   = iPacket.Get<byte>(0x00);
        switch(iProtocoYype)
        {
        //一、內容是由系統自行定義的內容,包含隨機發送的各種好玩資訊提供
        case 0x01:
            // Case 1 carries a second byte: 1 means the text follows as a string, 2 means a uint
            // id into Text, and any other value leaves the message empty, which is still posted.
            byte bMsgSource = iPacket.Get<byte>(0x00);
            string iMessage = string.Empty;
            if(bMsgSource == 0x01)  
            {
                iMessage = iPacket.Get<string>(string.Empty);
            }
            else if(bMsgSource == 0x02)
            {
                uint iTextID = iPacket.Get<uint>(0);
                iMessage = Text.Get(iTextID);
            }
            UIs.AddTopSysMessage(iMessage, UIMessage.ETopMsgType.System);
            break;
        //二、獎勵相關的垂帶公告，文字分為三部分，觸發人名稱、製造廣播的物品來源、獎勵製造的物品來源
        case 0x02:
            //觸發人的名稱
            string iTriPerName = iPacket.Get<string>(string.Empty);

            // 製造廣播的物品來源
            byte bArtSourceType = iPacket.Get<byte>(0x00);
            // Both ids are always read, so the packet stays aligned even though each branch below
            // uses only one of them.
            ushort iArticleID   = iPacket.Get<ushort>(0);
            ushort iArtObjectID = iPacket.Get<ushort>(0);
            string ArticleName = string.Empty;
            // Source type 1 is an item, or a lucky bag looked up by the object id when the article
            // id is 0; every other source type is treated as a stage looked up by the object id.
            if (bArtSourceType == 0x01)
            {
                if (iArticleID > 0)
                {
                    ArticleName = ItemUtil.SetItemNameAndColor(ArticleName, iArticleID);
                }
                else
                {
                    LuckyBagData iLuckyData;
                    if (Singleton<Data>.Inst.luckyBagData.TryGetValue(iArtObjectID, out iLuckyData) == true)
                    {
                        ArticleName  = Text.Get(iLuckyData.name);
                    }
                }
            }
            else
            {
                StageData iStageData;
                if (Singleton<Data>.Inst.stageData.TryGetValue(iArtObjectID,out iStageData) == true)
                {
                    ArticleName  = Text.Get(iStageData.m_Name);
                }
            }

            //獎勵製造的物品來源
            RewardData iRewardData = iPacket.Get<RewardData>(default(RewardData));
            // Template 2241 receives, in order, the trigger name, article name, reward name and
            // stack count; the banner is tagged Mine when string.Compare finds the trigger name
            // equal to this role's appearance name, otherwise Other.
            string RewardName = string.Empty;
            ItemData iDataRD;
            // An item id missing from itemData leaves the reward name empty, while the stack count
            // is still shown.
            if(Singleton<Data>.Inst.itemData.TryGetValue(iRewardData.itemId, out iDataRD))
            {
                RewardName = ItemUtil.SetItemNameAndColor(RewardName, iDataRD.Id);
            }

            //組合文字
                UIs.AddTopSysMessage(string.Format(Text.Get(2241)
                            , iTriPerName
                            , ArticleName
                            , RewardName
                            , iRewardData.stackCount)                
                            ,(string.Compare(Singleton<Role>.Inst.appearanceData.name,iTriPerName) == 0) ? UIMessage.ETopMsgType.Mine : UIMessage.ETopMsgType.Other);
                break;
        //三、獲得成就廣播/或是任務成就更新廣播
        case 0x03:
                // Case 3 reuses the name variable declared in case 2; the player id read here is
                // used only in the log line.
                iTriPerName             = iPacket.Get<string>(string.Empty);
                ushort iAchievementId   = iPacket.Get<ushort>(0);
                uint iPlayerId          = iPacket.Get<uint>(0);
                D.Log(string.Format("成就類廣播:[ 玩家名稱:{0} 成就ID:{1} 玩家ID:{2} ]",iTriPerName,iAchievementId,iPlayerId));
                AchievementData2 iAchievementData;
                if (Singleton<Data>.Inst.achievementData2.TryGetValue(iAchievementId, out iAchievementData) == true)
                {
                    // The same text from template 550046 goes to the top banner and, on the next
                    // line, to the system chat.
                    UIs.AddTopSysMessage(string.Format(Text.Get(550046),iTriPerName,Text.Get(iAchievementData.ChildTabID),Text.Get(iAchievementData.PicId)),UIMessage.ETopMsgType.System);

                    Singleton<Chat>.Inst.Chat_SystemMsg(string.Format(Text.Get(550046), iTriPerName, Text.Get(iAchievementData.ChildTabID), Text.Get(iAchievementData.PicId)));
                }
                else
                {
                    D.Log("成就類廣播，找不到對應的索引資料!!");
                }
                break;
        //四、成就類通知客戶端某個成就線達成了
        case 0x04:
                // Case 4 reports only achievements whose Leve is below 11, e.g. Leve 10 shows a
                // center message and Leve 11 shows nothing.
                iAchievementId   = iPacket.Get<ushort>(0);

                if (Singleton<Data>.Inst.achievementData2.TryGetValue(iAchievementId, out iAchievementData) == true)
                {
                    if(iAchievementData.Leve < 11)
                    {
                        D.Log((string.Format(Text.Get(550065),Text.Get(iAchievementData.ChildTabID))));
                        UIs.AddCenterMessage(string.Format(Text.Get(550065),Text.Get(iAchievementData.ChildTabID)),false);
                    }
                }
                else
                {
                    D.Log("成就達成通知，找不到對應的索引資料!!");
                }
                break;
        case 0x05:
                // Case 5 fills the mission's own name template with its Fraction value and shows
                // it as a center message.
                ushort iMissionID = iPacket.Get<ushort>(0);
                
                MissionData iMissionData;
                
                Singleton<Data>.Inst.missionData.TryGetValue(iMissionID, out iMissionData);
                
                uint iMissionName = iMissionData.Name;
                
                UIs.AddCenterMessage(string.Format(Text.Get(iMissionName),iMissionData.Fraction),false);
                break;
        case 0x06:
                iTriPerName = iPacket.Get<string>(string.Empty);
                ushort iAchievementID = iPacket.Get<ushort>(0);
                
                MissionData iMission;
                
                if(Singleton<Data>.Inst.missionData.TryGetValue(iAchievementID, out iMission))
                {
                    // The reward name carries the color code from Mission.InsertColorcode and is
                    // shown with the mission's Fraction in template 550022, for both banner and
                    // chat.
                    string itemName = Singleton<Mission>.Inst.InsertColorcode(iMission.Reward);
                    string itemCount = iMission.Reward.parameters[1].ToString();
                    
                    UIs.AddTopSysMessage(string.Format(Text.Get(550022),iTriPerName,iMission.Fraction,itemName),
                                         UIMessage.ETopMsgType.System);
                    Singleton<Chat>.Inst.Chat_SystemMsg(string.Format(Text.Get(550022),iTriPerName,iMission.Fraction,itemName));
                }

                break;
        case 7:
        // Case 7 passes the name and a type byte to MTenshaDanData.TenShaDanChannel and shows
        // nothing itself.
        string TenShaDanName = iPacket.Get<string>(string.Empty);
        byte _MType = iPacket.Get<byte>(0x00);

        Singleton<MTenshaDanData>.Inst.TenShaDanChannel(TenShaDanName, _MType);
 	    break;
    case 8:
        TenShaDanName = iPacket.Get<string>(string.Empty);
        byte _type = iPacket.Get<byte>(0x00);
        // The template index combines type and phase, e.g. type 2 with phase byte 1 gives _Phase
        // 2, _PhaseType 1 and _Limit (2-1)*2+1 = 3, selecting TopThreeIds[3]; phase byte 0 with
        // the same type gives index 2.
        int _Phase = iPacket.Get<byte>(0x00) + 1;
        int _PhaseType = (_Phase == 2) ? 1 : 0;
        int _Limit = (_type - 1) * 2 + _PhaseType;
        // Outside a stage (stageId 0) the display timer is set to 999; inside a stage the handler
        // returns without queueing when CheckCanSave is true, and otherwise sets the timer to 1.5.
        if (Singleton<Stage>.Inst.stageId == 0)
            Singleton<MTenshaDanData>.Inst.m_BoradTime = 999f;
        else
        {
            if (Singleton<MTenshaDanData>.Inst.CheckCanSave())
                return;
            Singleton<MTenshaDanData>.Inst.m_BoradTime = 1.5f;
        }
        // The chosen template is filled with the name and appended to m_ListSaveDanme, which
        // belongs to MTenshaDanData.
        Singleton<MTenshaDanData>.Inst.m_ListSaveDanme.Add(string.Format(Text.Get(Singleton<MTenshaDanData>.Inst.TopThreeIds[_Limit]), TenShaDanName));

	    break;
    case 9:
        TenShaDanName = iPacket.Get<string>(string.Empty);
        ushort itemTexh;
        // Case 9 carries the gashapon kind once, then AwardCount pairs of item id and stack count.
        byte gashfaponK = iPacket.Get<byte>(0x00);
        byte AwardCount = iPacket.Get<byte>(0x00);

        for (byte i = 0; i < AwardCount; i++)
        {
            itemTexh = iPacket.Get<ushort>((ushort)0);
            ushort iStackCount = iPacket.Get<ushort>((ushort)0);
            ItemData data;

            // An item id missing from itemData skips only that award; the remaining pairs are
            // still read.
            if (Singleton<Data>.Inst.itemData.ContainsKey(itemTexh))
                Singleton<Data>.Inst.itemData.TryGetValue(itemTexh, out data);
            else
            {
                D.Log("Error: Get Itemdata Error!! Not index");
                continue;
            }


            string gashTitle;
            // Only VipBox, HeroBox and TaelBox get a title; any other kind skips the award,
            // because continue inside this switch applies to the enclosing for loop.
            switch ((EGashaponKind)gashfaponK)
            {
                case EGashaponKind.VipBox:
                    gashTitle = Text.Get(620016);
                    break;
                case EGashaponKind.HeroBox:
                    gashTitle = Text.Get(620017);
                    break;
                case EGashaponKind.TaelBox:
                    gashTitle = Text.Get(620018);
                    break;
                default:
                    continue;
            }


            // While the gashapon UI exists with m_GetMarioRunning set, this player's own award is
            // handed to WaitMarioStop instead of the banner; other players' awards, and every
            // award when that UI is absent or not running, go to the top banner.
            if (UIs.GetUI<UIGashapon>() != null && UIs.GetUI<UIGashapon>().m_GetMarioRunning == true)
            {
                if (TenShaDanName == Singleton<Role>.Inst.appearanceData.name)
                {
                    // The count is appended after template 620045 before formatting, e.g. stack
                    // count 3 gives the filled template followed by " X 3".
                    string PlayMsg = string.Format(Text.Get(620045) + " X " + iStackCount, TenShaDanName, gashTitle,
                                                   Singleton<Mission>.Inst.InsertColorcode(data));
                    UIs.GetUI<UIGashapon>().WaitMarioStop(PlayMsg);
                }
                else
                {
                    UIs.AddTopSysMessage(
                        string.Format(Text.Get(620045) + " X " + iStackCount, TenShaDanName, gashTitle,
                                      Singleton<Mission>.Inst.InsertColorcode(data)), UIMessage.ETopMsgType.System);
                }
            }
            else
            {
                UIs.AddTopSysMessage(
                    string.Format(Text.Get(620045) + " X " + iStackCount, TenShaDanName, gashTitle,
                                  Singleton<Mission>.Inst.InsertColorcode(data)), UIMessage.ETopMsgType.System);
            }
        }

	    break;
    case 10:
        uint GetItemTexh = 0u;
        byte StringNum = 0;
        string[] _String;
        string _TextStr = string.Empty;

        // Case 10 carries a template id, then a count byte and that many strings.
        GetItemTexh = iPacket.Get<uint>((uint)0);
        StringNum = iPacket.Get<byte>(0x00);
        _String = new string[StringNum];

        for (byte i = 0; i < StringNum; i++)
        {
            _String[i] = iPacket.Get<string>(string.Empty);
        }

        // The string array is passed as the params object array, so element 0 fills {0}, element 1
        // fills {1}, and so on; with StringNum 0 the template is formatted with no arguments.
        _TextStr = string.Format(Text.Get(GetItemTexh), _String);

        UIs.AddTopSysMessage(_TextStr, UIMessage.ETopMsgType.System);
	    break;
    case 11:
        // Case 11 has the same layout as case 10, but the result is queued as in case 8 instead of
        // posted.
        GetItemTexh = iPacket.Get<uint>((uint)0);
        StringNum = iPacket.Get<byte>(0x00);
        _String = new string[StringNum];

        for (int i = 0; i < StringNum; i++)
        {
            _String[i] = iPacket.Get<string>(string.Empty);
        }

        string FullString = string.Format(Text.Get(GetItemTexh), _String);

        // Same timer and early-return rule as case 8.
        if (Singleton<Stage>.Inst.stageId == 0)
            Singleton<MTenshaDanData>.Inst.m_BoradTime = 999f;
        else
        {
            if (Singleton<MTenshaDanData>.Inst.CheckCanSave())
                return;
            Singleton<MTenshaDanData>.Inst.m_BoradTime = 1.5f;
        }
        Singleton<MTenshaDanData>.Inst.m_ListSaveDanme.Add(FullString);
	    break;
    case 12:
        uint gsIndex;
        string gsMsg = string.Empty;
        gsIndex = iPacket.Get<uint>((uint)0);
        string gsName = iPacket.Get<string>(string.Empty);


        // Any exception from formatting or posting is swallowed, so a template that does not
        // accept a single argument shows no message.
        try
        {
            gsMsg = string.Format(Text.Get(gsIndex), gsName);
            UIs.AddCenterMessage(gsMsg, false);
        }
        catch
        {
        }
 	    break;
        }
    }
    //---Protocol 041 活動公告協定---
    /// <summary>
    /// 【活動開啟廣播封包】
    /// </summary>
    /// <param name="iPacket"></param>
    public void Protocol_041_001(Packet iPacket)
    {
        byte _Count;

        // A count byte is followed by that many pairs of event type and flag; flag 1 turns the
        // event on, any other value turns it off, and unknown event types are read and ignored.
        _Count = iPacket.Get<byte>((byte)0);

        for (int i = 0; i < _Count; i++)
        {
            byte _EventType;
            byte _Flag;

            _EventType = iPacket.Get<byte>((byte)0);
            _Flag = iPacket.Get<byte>((byte)0);
            
            switch (_EventType)
            {
                //、血八卦
                case 0x01:
                    Singleton<BloodyOctagonSetting>.Inst.IsEventActivated = _Flag == 1 ? true : false;
                    break;
                //、神將戰
                case 0x02:
                    // Both guild challenge switches call ActivityInactive with null after setting
                    // their own flag.
                    Singleton<GuildChallengeSingleton>.Inst.m_IsActivityActive_GC = (_Flag == 1);
                    Singleton<GuildChallengeSingleton>.Inst.ActivityInactive(null);
                    break;
                //、神將戰特優期
                case 0x03:
                    Singleton<GuildChallengeSingleton>.Inst.m_IsActivityActive_GCPro = (_Flag == 1);
                    Singleton<GuildChallengeSingleton>.Inst.ActivityInactive(null);
                    break;
            }
        }
    }
    //--Protocol 044 標準表更新
    /// <summary>
    /// 【商城表更新封包】
    /// </summary>
    /// <param name="iPacket"></param>
    public void Protocol_044_001(Packet iPacket)
    {
        byte _Flag;

        // A flag of 1 means the mall table is unchanged, and nothing more is read.
        _Flag = iPacket.Get<byte>(0);

        if (_Flag == 1)
        {
            D.Log("No new item");
            return;
        }

        // Every mall entry with id 20001 to 30000 and open 1 is removed first; entries the server
        // still sends are re-added or updated below, so any it omits stay removed.
        for (int i = 20001; i <= 30000; i++)
        {
            if (Singleton<Data>.Inst.mallData.ContainsKey((ushort)i) == true &&
                Singleton<Data>.Inst.mallData[(ushort)i].open == 1)
            {
                //L1權限為1的標記會先刪除，找到符合條件的id再重新賦值
                //L1可能索引會刪除掉或新增
                Singleton<Data>.Inst.mallData.Remove((ushort)i);
            }
        }


        #region VersionControl

        //將server傳送來的資料版號更新至config裡面
        Singleton<Setting>.Inst.MallDataVersion = iPacket.Get<int>(0);
        // The new version is saved before any entry is read.
        Singleton<Setting>.Inst.Save();
        #endregion

        ushort _Count;

        // Each entry starts with its id; a new id builds a MallData with kind 10, anotherItemId 0
        // and showCount 0, while an existing one keeps those fields and has the rest overwritten
        // in the same read order.
        _Count = iPacket.Get<ushort>(0);
        for (int i = 0; i < _Count; i++)
        {
            ushort _ID;

            _ID = iPacket.Get<ushort>(0);

            if (Singleton<Data>.Inst.mallData.ContainsKey((ushort)_ID) == false)
            {
                MallData iMallData = new MallData();

                iMallData.id = _ID;
                iMallData.open = 1;
                iMallData.kind = 10;
                iMallData.itemId = iPacket.Get<ushort>(0);
                iMallData.itemNum = iPacket.Get<ushort>(0);

                iMallData.storeTypeStr = iPacket.Get<byte>(0);
                iMallData.sortOrder = iPacket.Get<ushort>(0);
                iMallData.itemTag = iPacket.Get<byte>(0);

                iMallData.limitedType = (EMallLimitType)iPacket.Get<byte>(0);
                iMallData.limitedTimes = iPacket.Get<ushort>(0);
                iMallData.limitDayBuyFlag = iPacket.Get<ushort>(0);
                iMallData.buyLimitType = iPacket.Get<byte>(0);
                iMallData.buyLimitLevel = iPacket.Get<byte>(0);

                iMallData.costType = (EMallCostType)iPacket.Get<byte>(0);
                iMallData.anotherItemId = 0;
                iMallData.originPrice = iPacket.Get<uint>(0);
                iMallData.discountPrice = iPacket.Get<uint>(0);

                //cal monthcard price
                iMallData.monthCardPrice = (uint)Mathf.RoundToInt(iMallData.originPrice * 0.9f);


                iMallData.saleType = iPacket.Get<byte>(0);
                iMallData.startTime = iPacket.Get<double>(0);
                iMallData.endTime = iPacket.Get<double>(0);

                iMallData.showCount = 0;
                iMallData.SaleCycleDay = iPacket.Get<byte>(0);

                Singleton<Data>.Inst.mallData.Add(iMallData.id, iMallData);
            }
            else
            {
                Singleton<Data>.Inst.mallData[_ID].open = 1;
                Singleton<Data>.Inst.mallData[_ID].itemId = iPacket.Get<ushort>(0);
                Singleton<Data>.Inst.mallData[_ID].itemNum = iPacket.Get<ushort>(0);

                Singleton<Data>.Inst.mallData[_ID].storeTypeStr = iPacket.Get<byte>(0);
                Singleton<Data>.Inst.mallData[_ID].sortOrder = iPacket.Get<ushort>(0);
                Singleton<Data>.Inst.mallData[_ID].itemTag = iPacket.Get<byte>(0);

                Singleton<Data>.Inst.mallData[_ID].limitedType = (EMallLimitType)iPacket.Get<byte>(0);
                Singleton<Data>.Inst.mallData[_ID].limitedTimes = iPacket.Get<ushort>(0);
                Singleton<Data>.Inst.mallData[_ID].limitDayBuyFlag = iPacket.Get<ushort>(0);

                Singleton<Data>.Inst.mallData[_ID].buyLimitType = iPacket.Get<byte>(0);
                Singleton<Data>.Inst.mallData[_ID].buyLimitLevel = iPacket.Get<byte>(0);

                Singleton<Data>.Inst.mallData[_ID].costType = (EMallCostType)iPacket.Get<byte>(0);

                Singleton<Data>.Inst.mallData[_ID].originPrice = iPacket.Get<uint>(0);
                Singleton<Data>.Inst.mallData[_ID].discountPrice = iPacket.Get<uint>(0);
                // The month card price is derived rather than read: 90 percent of the original
                // price rounded to an integer, e.g. 1000 gives 900 and 999 gives 899.
                Singleton<Data>.Inst.mallData[_ID].monthCardPrice = (uint)Mathf.RoundToInt(
                    Singleton<Data>.Inst.mallData[_ID].originPrice * 0.9f);


                Singleton<Data>.Inst.mallData[_ID].saleType = iPacket.Get<byte>(0);
                Singleton<Data>.Inst.mallData[_ID].startTime = iPacket.Get<double>(0);
                Debug.Log(Singleton<Data>.Inst.mallData[_ID].startDate);
                Singleton<Data>.Inst.mallData[_ID].endTime = iPacket.Get<double>(0);
                Debug.Log(Singleton<Data>.Inst.mallData[_ID].endDate);
                Singleton<Data>.Inst.mallData[_ID].SaleCycleDay = iPacket.Get<byte>(0);
            }
        }
        // After the table changes, Mall.CollectShop runs, and an open UIMall destroys and rebuilds
        // its item objects and goods from the new data.
        Singleton<Mall>.Inst.CollectShop();

        //若玩家正在商城內，則把資料刷新一次
        if (UIs.GetUI<UIMall>() != null)
        {
            UIMall iMall = UIs.GetUI<UIMall>();

            iMall.DestoryAllItemObj();
            iMall.InitItemObj();
            iMall.UpdateGoods();
        }
    }

    /// <summary>
    /// 【字串表更新封包】
    /// </summary>
    /// <param name="iPacket"></param>
    public void Protocol_044_002(Packet iPacket)
    {
        byte _Flag;

        // A flag of 1 again means no update and no further fields.
        _Flag = iPacket.Get<byte>(0);

        if (_Flag == 1)
        {
            D.Log("No new string");
            return;
        }

        #region VersionControl

        //將server傳送來的資料版號更新至config裡面
        Singleton<Setting>.Inst.StringDataVersion = iPacket.Get<int>(0);
        Singleton<Setting>.Inst.Save();
        #endregion

        ushort _Count;
        string _String;

        _Count = iPacket.Get<ushort>(0);
        for (int i = 0; i < _Count; i++)
        {
            uint _ID;

            // Each entry is a uint text id followed by a fixed 200-byte field decoded as UTF-16,
            // so at most 100 characters, then trimmed; an existing id is overwritten and a new one
            // is added.
            _ID = iPacket.Get<uint>(0);
                
            if (Singleton<Data>.Inst.textDictionary.TryGetValue(_ID,out _String) == true)
            {
                _String = System.Text.Encoding.Unicode.GetString(iPacket.GetBytes(200, false)).Trim();
                Singleton<Data>.Inst.textDictionary[_ID] = _String;
            }
            else
            {
                Singleton<Data>.Inst.textDictionary.Add(_ID, System.Text.Encoding.Unicode.GetString(iPacket.GetBytes(200, false)).Trim());
            } //end of if
        } //end of for
        // GashaponMgr refreshes its context once, after all strings are applied.
        Singleton<GashaponMgr>.Inst.RefreshEnsureContext();
    }

    //領7日狂歡封包
    public void Protocol_044_003(Packet iPacket)
    {
        // All parsing is done by SevenDayManager, which receives the packet unread.
        Singleton<SevenDayManager>.Inst.ReceiveSevenDayTotalData(iPacket);
    }

    /// <summary>
    /// 【職業 270 上線重置錯誤】
    /// </summary>
    /// <param name="iPacket"></param>
    public void Protocol_200_100(Packet iPacket)
    {
        byte flag;
        flag = iPacket.Get<byte>(0x00);
    }

    
    /// <summary>
    /// 神將戰主要事件回應
    /// 接收說明: 一段時間都會用這個回應，所以時間敏感度要求比較不嚴格的活動優先使用此回應
    /// status 40 00 09 00 02 65 01 cc 02 05
    /// status 40 00 09 00 02 88 01 cc 00 05
    /// </summary>
    /// <param name="iPacket"></param>
    public void Protocol_200_101(Packet iPacket)
    {
        byte _DiffType;
        byte _StateType;
        byte _PureState;
        
        // Three bytes in order: a diff type, a state type, and the UI kind the state applies to.
        _DiffType = iPacket.Get<byte>((byte)0);
        //.活動正常輪替時間事件
        _StateType = iPacket.Get<byte>((byte)0);
        //.共同事件(UI跟隨,時間限定或永久)
        _PureState = iPacket.Get<byte>((byte)0);
                
        //.記錄下隨裝置上下線或改變時間時，會一起傳來的時間資訊.
        if (_StateType == 0)
        {            
            // A state type of 0 falls back to the diff type, e.g. bytes 5, 0, 2 store 5 while
            // bytes 5, 3, 2 store 3.
            Singleton<GuildChallengeSingleton>.Inst.m_ServerReturnState = _DiffType;
        }
        else
        {
            Singleton<GuildChallengeSingleton>.Inst.m_ServerReturnState = _StateType;
        }

        UIGuildChallengeMain UIGCMain = UIs.GetUI<UIGuildChallengeMain>();
        if (UIGCMain != null && UIGCMain.isVisible == true)
        {
            // The visible main UI gets the stored state only when its open kind equals the third
            // byte; otherwise it receives state 0.
            if ((int)Singleton<GuildChallengeSingleton>.Inst.m_OpenUIKind == _PureState)
            {
                UIGCMain.SpecailState(Singleton<GuildChallengeSingleton>.Inst.m_ServerReturnState);
            }
            else
            {
                UIGCMain.SpecailState(0);
            }
        }        
    }
    
    /// <summary>
    /// 神將戰主要進入領取資訊回應 
    /// 40 00 22 00 02 66 01 91 00 00 01 00 00 04 00 01 0D 00 00 00 04 02 00 00 00 E0 00 00 00 04 03 00 00 00 94 01 00 00 03 04 00 00 00 C0 7D 00 00 03 05 00 00 00 06 0B 99 4A 02 06 00 00 00 F4 2C 00 00 02 07 00 00 00 0A 00 02 08 00 00 00 06 00   
    /// 40 00 22 00 02 6E 01 91 00 00 01 00 00 04 00 01 09 00 00 00 01 02 00 00 00 29 01 00 00 04 03 00 00 00 28 0B 00 00 03 04 00 00 00 00 00 00 00 03 05 00 00 00 00 00 00 00 02 06 00 00 00 00 00 00 00 02 07 00 00 00 0A 00 02 08 00 00 00 05 00 
    /// 40 00 22 00 02 6E 01 91 00 00 01 00 00 04 00 01 0D 00 00 00 01 02 00 00 00 29 01 00 00 04 03 00 00 00 A8 1F 00 00 03 04 00 00 00 00 00 00 00 03 05 00 00 00 00 00 00 00 02 06 00 00 00 00 00 00 00 02 07 00 00 00 0A 00 02 08 00 00 00 00 00 
    /// </summary>
    /// <param name="iPacket"></param>
    public void Protocol_200_102(Packet iPacket)
    {        
        // The return state is reset to 0 before GuildChallengeSingleton parses the rest of the
        // packet.
        Singleton<GuildChallengeSingleton>.Inst.m_ServerReturnState = 0;
        Singleton<GuildChallengeSingleton>.Inst.ReceiveGuildChallengeData(iPacket);
    }

    /// <summary>
    /// 神將戰出戰購買回應
    ///  40 00 15000 200 04 68 03 CB 1D 9B 1D 9B 00 00 7E 03 00 00 7A 0B 00 00 63 31 00 00
    /// </summary>
    /// <param name="iPacket"></param>
    public void Protocol_200_104(Packet iPacket)
    {        
        // Four bytes: result, schedule type, and two chair indices; only result 1 leads to any
        // further action.
        byte returnType = iPacket.Get<byte>(0);
        byte schedulType = iPacket.Get<byte>(0);
        byte rightChairIndex = iPacket.Get<byte>(0);
        byte leftChairIndex = iPacket.Get<byte>(0);
        GuildChallengeGuildData tempGuildData = default(GuildChallengeGuildData);
        GuildChallengePlayerData rightPlayerData = default(GuildChallengePlayerData);
        GuildChallengePlayerData leftPlayerData = default(GuildChallengePlayerData);

        switch (returnType)
        {
            case 0x01: //成功
                if(UIs.Visible<UIGuildChallengePlayerList>() == true)
                {
                   UIs.GetUI<UIGuildChallengePlayerList>().PurchaseCallBack(schedulType, rightChairIndex, leftChairIndex);                            
                }
                
                // A chair index of 0 ends the handler after the player list callback, with no
                // broadcast.
                if (rightChairIndex == 0 || leftChairIndex == 0)
                {
                    return;
                }

                // The guild is taken from TeamArray at m_MyGuildIndex minus 1, so that index is
                // 1-based like the chair indices.
                if (Singleton<GuildChallengeSingleton>.Inst.m_PlayerListTotalData.TeamArray == null)
                {
                    return;
                }
                
                // 全區廣播
                tempGuildData = Singleton<GuildChallengeSingleton>.Inst.m_PlayerListTotalData.TeamArray[Singleton<GuildChallengeSingleton>.Inst.m_MyGuildIndex - 1];

                if(tempGuildData.PlayerData == null)
                {
                    return;
                }

                // Chair indices are 1-based, e.g. chair 1 reads PlayerData[0].
                rightPlayerData = tempGuildData.PlayerData[rightChairIndex - 1];
                leftPlayerData = tempGuildData.PlayerData[leftChairIndex - 1];
                // The chat notice is sent only when the right chair belongs to this role.
                if (rightPlayerData.PlayerID == Singleton<Role>.Inst.roleId)
                {
                    
                    Singleton<Chat>.Inst.Chat_SystemMsg(

                        string.Format(
                            Text.Get(622047), ItemUtil.SetItemNameAndColor((ushort)65419), 10));    // {0}伸出援手買下一個額外的公會出戰名額，全體公會成員都增加出戰10次攻擊機會
                }
                

           
                // Schedule types 2 and 1 use different texts; when both chairs belong to this
                // role, a plain move-success text replaces the one naming both players.
                if (schedulType == 2)   //後擠前
                {
                    if (rightPlayerData.PlayerID == Singleton<Role>.Inst.roleId &&
                        leftPlayerData.PlayerID == Singleton<Role>.Inst.roleId)
                    {
                        UIs.AddCenterMessage(Text.Get(518069), false); //陣法移動成功
                    }
                    else
                    {
                        UIs.AddCenterMessage(
                            string.Format(Text.Get(518066), rightPlayerData.PlayerName, leftPlayerData.PlayerName),
                            false);  //「{0}使出壓箱寶，將{1}排擠到後陣!」)
                    }
                }

                if (schedulType == 1) //前擠後
                {
                    if (rightPlayerData.PlayerID == Singleton<Role>.Inst.roleId &&
                        leftPlayerData.PlayerID == Singleton<Role>.Inst.roleId)
                    {
                        UIs.AddCenterMessage(Text.Get(518070), false); //陣法移動成功
                    }
                    else
                    {
                        UIs.AddCenterMessage(
                            string.Format(Text.Get(518067), rightPlayerData.PlayerName, leftPlayerData.PlayerName),
                            false);  //「{0}使出壓箱寶，把{1}推擠到最前陣!」
                    }
                }

                
                break;
        }
    }

    /// <summary>
    /// 神將戰排行榜資料回應
    /// </summary>
    /// <param name="iPacket"></param>
    public void Protocol_200_106(Packet iPacket)
    {                       
        byte returnType = iPacket.Get<byte>(0);
        byte rankType = iPacket.Get<byte>(0);
    }

    /// <summary>
    /// 個人排行數據回應
    /// </summary>
    /// <param name="iPacket"></param>
    public void Protocol_200_107(Packet iPacket)
    {
        byte returnType = iPacket.Get<byte>(0);
        // The success flag is stored first, so a failed request records false and reads nothing
        // more.
        Singleton<GuildChallengeSingleton>.Inst.m_RankPointDataRequestResult = (returnType == 1);         
        switch(returnType)
        {
            //成功
            case 0x01:
                uint ActivityWorldRank = 0 ;
                uint ActivityWorldScore = 0;
                uint ServerWorldRank = 0;
                uint ServerWorldScore = 0;
                                
                // Scores come before ranks in the packet, while ReceiveGuildChallengeRankPointData
                // takes each rank before its score.
                ActivityWorldScore = iPacket.Get<uint>(0);
                ActivityWorldRank = iPacket.Get<uint>(0);
                ServerWorldScore = iPacket.Get<uint>(0);
                ServerWorldRank = iPacket.Get<uint>(0);

                Singleton<GuildChallengeSingleton>.Inst.ReceiveGuildChallengeRankPointData(ActivityWorldRank, 
                                                                        ActivityWorldScore, 
                                                                         ServerWorldRank,
                                                                         ServerWorldScore);
                break;
        }
    }

    /// <summary>
    /// 神將戰特優期 開始時間回應
    /// 40 00 24 00 02 6C ? ? ?(yy:mm:dd) ? ? ? ? ? ? 08 07 B9 0C 13 11 00 00 00 00 3C F7  0000 0000 0000
    /// </summary>
    /// <param name="iPacket"></param>
    public void Protocol_200_108(Packet iPacket)
    {
        Singleton<GuildChallengeSingleton>.Inst.ReceiveGuildChallengeProStartTime(iPacket);
    }

    //【比武排程下發協定】
    //接收說明:
    //status 40 00 09 00 02 78 01 
    public void Protocol_200_120(Packet iPacket)
    {        
        // Schedule parsing is done entirely by GuildChallengeSingleton, as with 200_102 and
        // 200_108.
        Singleton<GuildChallengeSingleton>.Inst.ReceiveGuildChallengeScheduleData(iPacket);
    }
}
