/*
 * Handles server responses for stages, missions, friends and player-vs-player battles as part of
 * ProtocolController. Each handler reads its fields with successive Get calls on the packet, so
 * the order of those calls fixes the layout the server must send. Most handlers branch on a
 * leading result byte, then write into shared singletons such as Role, Friends, F_TEAMData and
 * Stage, and open or refresh whichever UI is on screen. Some handlers only log, and a few pass the
 * whole packet to a manager singleton with their group and sub id. The two room-battle handlers
 * share one helper that consumes and checks the result byte before the battle manager reads the
 * rest.
 */
#define DEBUG_LEVEL_LOG
#define DEBUG_LEVEL_ERROR

using System;
using UnityEngine;
using System.Collections.Generic;

public partial class ProtocolController
{

    /// <summary>
    /// On success, reads a town id and that town's current puzzle id and stores the puzzle id in
    /// Role.towns under that town. It then reads a reward list, shows it in UIObtain and refreshes
    /// the puzzle UI if it is open. Any other result reads nothing further.
    /// </summary>
    public void Protocol_010_056(Packet packet)
    {
        byte result = packet.Get<byte>();
        switch (result)
        {
            case 1:
                byte townId = packet.Get<byte>();
                byte curPuzzleId = packet.Get<byte>();
                // This is an indexer write, so an out-of-range town id depends on how towns is
                // declared; the packet only supplies the key.
                Singleton<Role>.Inst.towns[townId] = curPuzzleId;

                byte rewardSize = packet.Get<byte>();
                // The byte count sets the array length, so a count of 0 gives an empty array and
                // UIObtain still opens with it.
                RewardData[] reward = new RewardData[rewardSize];
                for (int i = 0; i < rewardSize; i++)
                {
                    // C# evaluates arguments left to right, so each entry is read as a kind byte
                    // followed by two uints.
                    reward[i] = new RewardData((EReward)packet.Get<byte>(), packet.Get<uint>(), packet.Get<uint>());
                }
                UIs.OpenUI<UIObtain>(reward, UIObtain.EIntent.GetReward);

                UIPuzzle uiPuzzle = UIs.GetUI<UIPuzzle>();
                // The bool cast uses UnityEngine.Object's implicit conversion, which is false both
                // for null and for a destroyed UI object.
                if ((bool)uiPuzzle && uiPuzzle.isVisible)
                {
                    uiPuzzle.RefreshPresent();

                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Reads several rounds of rewards, merges each round's three reward groups into one array, and
    /// shows all rounds together in UIObtain as a multi-reward list. Only case 1 reads past the
    /// result byte; results 0, 14, 15 and 16 do nothing.
    /// </summary>
    public void Protocol_010_058(Packet packet)
    {
        byte result = packet.Get<byte>(); // 結果
        switch (result)
        {
            case 0:
                break;
            case 1:
                // Number of rounds. For each round the packet holds three groups in order: base
                // rewards, a group that marks the month-card bonus, and a group that marks the
                // guild bonus.
                byte count = packet.Get<byte>();
                byte rewardSize;
                UIObtain.EBonusKind bonusType = UIObtain.EBonusKind.None;
                bool isGuildBonus = false;
                bool isMouthCardBonus = false;
                List<string> displayTitle = new List<string>();
                List<RewardData[]> multiReward = new List<RewardData[]>();
                // One list is reused across rounds. It is cleared at the start of each round, and
                // ToArray at the end of the round takes that round's entries into multiReward.
                List<RewardData> tempReward = new List<RewardData>();
                RewardData TempData1, TempData2, TempData3;
                // Three running totals, passed by ref to SiftRewardData together with each group
                // and the shared list.
                uint[] addCoinWeaponHorceSP = new uint[3];
                for (int i = 0; i < count; i++)
                {
                    tempReward.Clear();
                    rewardSize = packet.Get<byte>();
                    RewardData[] Reward1 = new RewardData[rewardSize];

                    for (int j = 0; j < rewardSize; j++)
                    {
                        Reward1[j] = new RewardData((EReward)packet.Get<byte>(), packet.Get<uint>(), packet.Get<uint>());	
                    }
					Function.SiftRewardData(ref addCoinWeaponHorceSP, ref Reward1, ref tempReward);

                    rewardSize = packet.Get<byte>();
                    // A non-empty second group sets isMouthCardBonus. The flag is never cleared,
                    // so one round with this group marks the whole result.
                    if (rewardSize > 0)
                    {
                        isMouthCardBonus = true;
                        RewardData[] Reward2 = new RewardData[rewardSize];
                        for (int j = 0; j < rewardSize; j++)
                        {
                            Reward2[j] = new RewardData((EReward)packet.Get<byte>(), packet.Get<uint>(), packet.Get<uint>());
                        }
                        Function.SiftRewardData(ref addCoinWeaponHorceSP, ref Reward2, ref tempReward);
                    }

                    rewardSize = packet.Get<byte>();
                    // A non-empty third group sets isGuildBonus, sticky across rounds in the same
                    // way as the month-card flag.
                    if (rewardSize > 0)
                    {
                        isGuildBonus = true;
                        RewardData[] Reward3 = new RewardData[rewardSize];
                        for (int j = 0; j < rewardSize; j++)
                        {
                            Reward3[j] = new RewardData((EReward)packet.Get<byte>(), packet.Get<uint>(), packet.Get<uint>());
                        }
                        Function.SiftRewardData(ref addCoinWeaponHorceSP, ref Reward3, ref tempReward);
                    }
                    // The Exp, WarriorExp and Money totals gathered by SiftRewardData are appended
                    // as three entries in that order. Each slot is then reset to 0, so the next
                    // round starts its totals from zero.
                    TempData1 = new RewardData(EReward.Exp, 0, addCoinWeaponHorceSP[0]);
                    tempReward.Add(TempData1);
                    addCoinWeaponHorceSP[0] = 0;
                    TempData2 = new RewardData(EReward.WarriorExp, 0, addCoinWeaponHorceSP[1]);
                    tempReward.Add(TempData2);
                    addCoinWeaponHorceSP[1] = 0;
                    TempData3 = new RewardData(EReward.Money, 0, addCoinWeaponHorceSP[2]);
                    tempReward.Add(TempData3);
                    addCoinWeaponHorceSP[2] = 0;
                    multiReward.Add(tempReward.ToArray());
                    // Round titles are numbered from 1, so round index 0 is formatted with "1".
                    displayTitle.Add(string.Format(Text.Get(2111), (i + 1).ToString()));
                }

                // The flags gathered over all rounds pick the bonus kind. For example, a guild
                // group only in round 1 and a month-card group only in round 2 give Both. With
                // neither flag set, bonusType stays None.
                if (isGuildBonus && isMouthCardBonus)
                {
                    bonusType = UIObtain.EBonusKind.Both;
                }
                else if (isGuildBonus)
                {
                    bonusType = UIObtain.EBonusKind.Guild;
                }
                else if (isMouthCardBonus)
                {
                    bonusType = UIObtain.EBonusKind.MouthCard;
                }

                // The rewards are shown only while UIStageInfo exists and its GameObject is
                // active. Otherwise the packet is still fully read, but nothing is displayed.
                if (UIs.GetUI<UIStageInfo>() != null && UIs.GetUI<UIStageInfo>().gameObject.activeSelf)
                {
                    var uiPuzzle = UIs.GetUI<UIStageInfo>();
                    // A level-up is assumed when the role's current level exceeds the level held
                    // in m_PlayerInfo. Only in that case does closing UIObtain call back into
                    // SetObtainCallBack.
                    bool hasLvUp = Singleton<Role>.Inst.roleData.level > Singleton<Role>.Inst.m_PlayerInfo.m_Lv;
                    UIs.OpenUI<UIObtain>(multiReward, UIObtain.EIntent.MultiReward, UIObtain.ELimitKind.None, bonusType, Text.Get(2209), displayTitle,
                        hasLvUp ? new UIObtain.CloseButtonCallback(uiPuzzle.SetObtainCallBack) : null,
                        null);
                    // After the rewards are queued, the stage info panel resets its quick item,
                    // normal button and team hero display, and then updates its world map info.
                    uiPuzzle.SetQuickItem();
                    uiPuzzle.SetNormalBtn();
                    uiPuzzle.SetTeamHero(false, false, 0);
                    UIs.GetUI<UIStageInfo>().UpdateWorldMapInfo();
                }
                break;
            case 14:
                break;
            case 15:
                break;
            case 16:
                break;
        }
    }
    /// <summary>
    /// Handles the end of a battle. A first byte of 0 reads nothing more. A first byte of 1 reads a
    /// win flag and, on a win, four reward groups and a turn count, then plays the stage-end show
    /// or the bonus-box flow.
    /// </summary>
    public void Protocol_010_059(Packet packet) //戰鬥結果
    {
        byte isManual = packet.Get<byte>();
        switch (isManual)
        {
            case 0:
                break;
            case 1:
                byte result = packet.Get<byte>();
                // Defaults to Puzzle when no stage info UI exists, so the end show still has an
                // open type.
                EStageInfoType openType = EStageInfoType.Puzzle;
                if (UIs.GetUI<UIStageInfo>() != null)
                {
                    openType = UIs.GetUI<UIStageInfo>().GetOpenType();
                }
                // The rookie-guide battle trigger runs on both win and loss, before any rewards
                // are read.
                Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_Battle, 3, 0);
                if (result == 1)
                {
                    // The lambda captures the packet and reads size entries of kind byte plus two
                    // uints. Its size argument is read from the packet before the call, so each
                    // group is a count byte followed by its entries.
                    Func<byte, RewardData[]> getPacketRewardArray = (size) =>
                    {
                        RewardData[] rewardDataArray = new RewardData[size];
                        for (int i = 0; i < size; i++)
                        {
                            rewardDataArray[i] = new RewardData((EReward)packet.Get<byte>(), packet.Get<uint>(), packet.Get<uint>());
                        }
                        return rewardDataArray;
                    };
                    // 取道具和初次獎勵的順序跟伺服器不一樣，需要調換
                    RewardData[] CoinRewards = getPacketRewardArray(packet.Get<byte>());
                    // The packet sends the groups in the order coin, first-pass, sweep, box.
                    // PlayStageShow receives them as coin, sweep, first-pass, box.
                    RewardData[] FirstPassRewards = getPacketRewardArray(packet.Get<byte>());
                    RewardData[] SweepRewards = getPacketRewardArray(packet.Get<byte>());
                    RewardData[] BoxRewards = getPacketRewardArray(packet.Get<byte>());
                    // The turn count follows the four groups and goes to both the bonus-box and
                    // the stage-end paths.
                    byte turnCount = packet.Get<byte>();

                    // For puzzle id 102, a win shows only the bonus box, and its end callback
                    // moves on to CreateRole. With no box rewards, neither UIBonusBox nor
                    // CreateRole is started from here.
                    if (Singleton<Role>.Inst.m_CurPuzzleID == 102)
                    {
                        if(BoxRewards != null && BoxRewards.Length > 0)
                            UIs.OpenUI<UIBonusBox>(BoxRewards, turnCount, new UIBonusBox.EndCallBack(BounsBoxEnd_CallBack));
                    }
                    else
                    {
                        Singleton<Stage>.Inst.PlayStageShow(EStageShow.StageEnd, openType, CoinRewards,
                        SweepRewards, FirstPassRewards, BoxRewards, turnCount);
                    }
                }
                else
                {
                    // A loss on puzzle id 102 goes straight to CreateRole. Any other loss plays
                    // the stage-end show with no rewards.
                    if (Singleton<Role>.Inst.m_CurPuzzleID == 102)
                    {
                        Singleton<Stage>.Inst.PlayStageShow(EStageShow.CreateRole);
                    }
                    else
                    {
                        Singleton<Stage>.Inst.PlayStageShow(EStageShow.StageEnd, openType);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// End callback given to UIBonusBox in Protocol_010_059. It continues to the CreateRole show
    /// after the box closes.
    /// </summary>
    public void BounsBoxEnd_CallBack()
    {
        Singleton<Stage>.Inst.PlayStageShow(EStageShow.CreateRole);
    }

    /// <summary>
    /// A non-1 result is logged together with the error text for group 10, sub id 61. The result
    /// and the unread rest of the packet are still passed to the world random event UI in every
    /// case.
    /// </summary>
    public void Protocol_010_061(Packet iPacket)
    {
        byte MyByte = iPacket.Get<byte>();
        if (MyByte != 1)
        {
            D.Log("Error. Error Code : " + MyByte);
            string ErrorMsg = Singleton<ProtocolErrorCodeManager>.Inst.Get_ErrorMsg(10, 61, MyByte, 0, 0);
            D.LogWarning(ErrorMsg);
        }
        UIs.GetUI<UIWorldRandomEventInfo>().ReceiveProtocol_ChallengeResult(MyByte, iPacket);
    }


    /// <summary>
    /// Handles a world-event battle result. The result byte is only logged: the success byte is
    /// always read after it, and the success byte alone decides what is shown.
    /// </summary>
    public void Protocol_010_062(Packet iPacket)
    {
        byte mResult = iPacket.Get<byte>();
        D.LogWarning("Protocol_010_062 Result : " + mResult);

        if (mResult != 1)
        {
            D.Log("Error. Error Code : " + mResult);
            string ErrorMsg = Singleton<ProtocolErrorCodeManager>.Inst.Get_ErrorMsg(10, 62, mResult, 0, 0);
            D.LogWarning(ErrorMsg);
        }

        // The open type is taken from the stage info UI when it exists, and stays Puzzle
        // otherwise.
        EStageInfoType OpenType = EStageInfoType.Puzzle;
        if (UIs.GetUI<UIStageInfo>() != null)
        {
            OpenType = UIs.GetUI<UIStageInfo>().GetOpenType();
        }
        byte mIsSuccess = iPacket.Get<byte>();
        bool bIsSuccess = mIsSuccess == (byte)1 ? true : false;
        if (!bIsSuccess)
        {
            Singleton<Stage>.Inst.PlayStageShow(EStageShow.StageEnd, OpenType);
        }

        if (bIsSuccess)
        {
            // Each call reads one reward group through ref, moving the packet forward. The second
            // and third groups are passed to PlayStageShow swapped, as getReward1, getReward3,
            // getReward2.
            RewardData[] getReward1 = Function.GetRewardDataArray(ref iPacket);
            RewardData[] getReward2 = Function.GetRewardDataArray(ref iPacket);
            RewardData[] getReward3 = Function.GetRewardDataArray(ref iPacket);
            Singleton<Stage>.Inst.PlayStageShow(EStageShow.StageEnd, OpenType, getReward1, getReward3, getReward2);

            // The last-entered world event id is reset to -1 only after a successful battle; a
            // failure leaves it unchanged.
            Singleton<WorldMap>.Inst.m_LastEnterEventID = -1;
        }
    }

    /// <summary>
    /// Follows the same pattern as Protocol_010_061 for sub id 63, but passes the result and packet
    /// to the ignore handler of the world random event UI.
    /// </summary>
    public void Protocol_010_063(Packet iPacket)
    {
        byte MyByte = iPacket.Get<byte>();
        if (MyByte != 1)
        {
            D.Log("Error. Error Code : " + MyByte);
            string ErrorMsg = Singleton<ProtocolErrorCodeManager>.Inst.Get_ErrorMsg(10, 63, MyByte, 0, 0);
            D.LogWarning(ErrorMsg);
        }
        UIs.GetUI<UIWorldRandomEventInfo>().ReceiveProtocol_IgnoreResult(MyByte, iPacket);
    }

    /// <summary>
    /// Sub ids 70 to 75 of group 10 all pass the untouched packet to MExpedition_Manager, tagged
    /// with their group and sub id, so that manager does all the parsing.
    /// </summary>
    public void Protocol_010_070(Packet iPacket)
    {
        Singleton<MExpedition_Manager>.Inst.ReceiveServerSocket((byte)10, (byte)70, iPacket);
    }

    public void Protocol_010_071(Packet iPacket)
    {
        Singleton<MExpedition_Manager>.Inst.ReceiveServerSocket((byte)10, (byte)71, iPacket);
    }

    public void Protocol_010_072(Packet iPacket)
    {
        Singleton<MExpedition_Manager>.Inst.ReceiveServerSocket((byte)10, (byte)72, iPacket);
    }

    public void Protocol_010_073(Packet iPacket)
    {
        Singleton<MExpedition_Manager>.Inst.ReceiveServerSocket((byte)10, (byte)73, iPacket);
    }

    public void Protocol_010_074(Packet iPacket)
    {
        Singleton<MExpedition_Manager>.Inst.ReceiveServerSocket((byte)10, (byte)74, iPacket);
    }

    public void Protocol_010_075(Packet iPacket)
    {
        Singleton<MExpedition_Manager>.Inst.ReceiveServerSocket((byte)10, (byte)75, iPacket);
    }

    /// <summary>
    /// Only result 2 has a visible effect, a centre message. Result 1 and any other value do
    /// nothing.
    /// </summary>
    public void Protocol_011_002(Packet packet)
    {
        byte result = packet.Get<byte>();
        switch (result)
        {
            case 1:
                break;
            case 2:
                UIs.AddCenterMessage(Text.Get(52309), false);
                break;

            default:
                break;
        }
    }


    /// <summary>
    /// Sub ids 3, 4, 7 and 9 of group 11 only log their result byte; no value, including 0 or 1,
    /// changes any state.
    /// </summary>
    public void Protocol_011_003(Packet packet)
    {
        byte result = packet.Get<byte>();
        D.Log(result);
        switch (result)
        {
            case 0:
                break;
            case 1:
                break;
        }
    }

    public void Protocol_011_004(Packet packet)
    {
        byte result = packet.Get<byte>();
        D.Log(result);
        switch (result)
        {
            case 0:
                break;
            case 1:
                break;
        }
    }

    public void Protocol_011_007(Packet packet)
    {
        byte result = packet.Get<byte>();
        D.Log(result);
        switch (result)
        {
            case 0:
                break;
            case 1:
                break;
        }
    }

    public void Protocol_011_009(Packet packet)
    {
        byte result = packet.Get<byte>();
        D.Log(result);
        switch (result)
        {
            case 0:
                break;
            case 1:
                break;
        }
    }


    /// <summary>
    /// 領取任務
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_011_051(Packet packet)
    {
        // Handles claiming a mission reward. Any result other than 1 returns after one log line,
        // without reading the reward count.
        D.Log("協定 S:11_51");
        byte result = packet.Get<byte>();       //回傳1成功

        if (result != 1)
        {
            D.Log("領取任務獎勵失敗....");
            return;
        }

        byte Size = packet.Get<byte>(); //獎勵數量
        D.Log("領取任務獎勵成功!! 獎勵數量:" + Size);

        for (byte i = 0; i < Size; i++)
        {
            // Here each reward is read as a whole RewardData through the packet's generic Get, not
            // built from a kind byte and two uints as in the stage handlers.
            RewardData reward = packet.Get<RewardData>();

            string ColorCode = Singleton<Mission>.Inst.InsertColorcode(reward);
            // The second parameter of the reward is the amount shown in the centre message, with
            // the colour code from Mission inserted before it.
            string AddValue = reward.parameters[1].ToString();
            UIs.AddCenterMessage(string.Format(Text.Get(550025), ColorCode, AddValue));
        }
    }

    /// <summary>
    /// 任務刷新
    /// </summary>
    /// <param name="packet"></param>
    public void Protocol_011_052(Packet packet)
    {
        // Handles a mission refresh. Failure clears the static UIMission.m_ResetOrGoToOtherUI
        // flag; success only logs and leaves the flag as it is.
        D.Log("協定 S:11_52");
        byte result = packet.Get<byte>();       //回傳1成功

        if (result != 1)
        {
            D.Log("刷新失敗....");
            UIMission.m_ResetOrGoToOtherUI = false;
            return;
        }

        D.Log("刷新成功!!");
    }

    /// <summary>
    /// 領取積分獎勵
    /// </summary>
    public void Protocol_011_053(Packet packet)
    {
        // Handles claiming a points reward. It refreshes the mission UI, if visible, before
        // reading the rewards, then shows one centre message per reward, formatted as in
        // Protocol_011_051.
        D.Log("協定 S:11_53");
        byte result = packet.Get<byte>();       //回傳1成功

        if (result != 1)
        {
            D.Log("領取積分獎勵失敗....");
            return;
        }

        byte Size = packet.Get<byte>(); //獎勵數量
        D.Log("領取積分獎勵成功!! 獎勵數量:" + Size);

        UIMission uiMission = UIs.GetUI<UIMission>();
        if (uiMission != null && uiMission.isVisible)
        {
            uiMission.UpUIMissionData();
        }

        for (byte i = 0; i < Size; i++)
        {
            RewardData reward = packet.Get<RewardData>();

            string ColorCode = Singleton<Mission>.Inst.InsertColorcode(reward);
            string AddValue = reward.parameters[1].ToString();
            UIs.AddCenterMessage(string.Format(Text.Get(550025), ColorCode, AddValue));
        }
    }

    /// <summary>
    /// On success, reads a target byte. Target 1 starts the move to the lobby. Target 2 sets the
    /// teach flag and then either creates the role from the login scene or enters the game. Other
    /// targets, and result 0, do nothing.
    /// </summary>
    public void Protocol_012_002(Packet packet)
    {
        byte result = packet.Get<byte>(); // 結果
        switch (result)
        {
            case 0:
                break;
            case 1: // 成功
                byte target = packet.Get<byte>();
                {
                    switch (target)
                    {
                        case 1:
                            CoroutineMgr.StartCoroutineEx(Main.ToLobby());
                            break;
                        case 2:
                            Singleton<Setting>.Inst.takeTeachFlag = true;
                            // From the Login scene, the change-scene display is shown before the
                            // create-role coroutine starts. From any other scene, ToGame runs with
                            // EOtherTeamIndex.Non.
                            if (Main.state == EScene.Login)
                            {
                                Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.Login, true, true);
                                CoroutineMgr.StartCoroutineEx(Main.CreateRoleToGame());
                            }
                            else
                            {
                                CoroutineMgr.StartCoroutineEx(Main.ToGame(EOtherTeamIndex.Non));
                            }
                            break;
                    }

                }
                break;
        }
    }

    #region ProtocolCode_12_3 新手任務負載
    /// <summary>
    /// On success, refreshes the rookie mission cache with a ushort read first, then reads a
    /// byte-counted reward list and shows it. Closing UIObtain calls RookieMissionMgr.CheckMission.
    /// On failure, a fixed message is shown instead.
    /// </summary>
    public void Protocol_012_003(Packet packet)
    {
        byte _Success = packet.Get<byte>();//回傳1成功
        if (_Success == 1)
        {
            // The ushort is read here, before the reward count, so the packet must send it first.
            Singleton<RookieMissionMgr>.Inst.RefrreshMissionCacheArrays(false, packet.Get<ushort>());

            RewardData[] _Rewards = new RewardData[packet.Get<byte>()];
            for (int i = 0; i < _Rewards.Length; i++)
                _Rewards[i] = new RewardData((EReward)packet.Get<byte>(), packet.Get<uint>(), packet.Get<uint>());

            UIs.OpenUI<UIObtain>(_Rewards, UIObtain.EIntent.GetReward, UIObtain.ELimitKind.None, UIObtain.EBonusKind.None, string.Empty, string.Empty,
                new UIObtain.CloseButtonCallback(Singleton<RookieMissionMgr>.Inst.CheckMission));
        }
        else
            UIs.AddCenterMessage("領賞失敗", false);

    }
    #endregion

    /// <summary>
    /// 申請好友是否成功
    /// </summary>
    public void Protocol_015_002(Packet packet)
    {
        // Result 0 closes the apply button on the current apply entry when the friends UI is
        // visible. Result 1 records m_CurApplyRoleId as applied, but only while the friends UI is
        // visible.
        byte MyByte = packet.Get<byte>();
        switch (MyByte)
        {
            case 0: // 失敗，已經是好友
                D.Log("已經是好友");
                if (UIs.Visible<UIFriends>())
                {
                    Singleton<Friends>.Inst.m_CurApplyData.CloseApplyBtn(); // 表示已經申請過關閉申請按鈕
                }
                break;
            case 1: // 成功
                D.Log("成功");

                if (UIs.Visible<UIFriends>())
                {
                    Singleton<Friends>.Inst.RecordApplyRoleID(Singleton<Friends>.Inst.m_CurApplyRoleId);
                    UIs.AddCenterMessage(Text.Get(400001)); // 已提出好友邀請
                }
                // The same message is queued once for each visible UI among friends, F_TEAM and
                // paging, so several open UIs show it several times.
                if (UIs.Visible<UIF_TEAM>())
                {
                    UIs.AddCenterMessage(Text.Get(400001)); // 已提出好友邀請
                }
                if (UIs.Visible<UIPaging>())
                {
                    UIs.AddCenterMessage(Text.Get(400001)); // 已提出好友邀請
                }
                break;

        }
    }

    /// <summary>
    /// 同意好友是否成功
    /// </summary>
    public void Protocol_015_003(Packet packet)
    {
        // Result 0 is success here, unlike most handlers in this file.
        D.Log("[ 同意邀請結果 ]");
        byte MyByte = packet.Get<byte>();
        switch (MyByte)
        {
            case 0: // 成功
                D.Log("成功");
                UIFeats _UI = UIs.GetUI<UIFeats>();
                if (_UI != (UIFeats)null && _UI.isVisible)
                {
                    // While the feats UI is visible, a group 17 sub id 4 request is sent so that
                    // UI can reload after the friend list changes.
                    ClientSocket.Send((byte)17, (byte)4, true, true);
                }
                // The accept counter grows on every success, whether or not any UI is visible.
                Singleton<Friends>.Inst.m_RecordAcceptsuccessCount++;
                break;
            case 1: // 失敗，無此邀請
                D.Log("無此邀請");
                break;
            case 2: // 失敗，對方人數已滿
                D.Log("對方人數已滿");
                UIs.AddCenterMessage(Text.Get(400003)); // 對方人數已滿
                break;
            case 3: // 失敗，自己人數已滿
                D.Log("自己人數已滿");
                UIs.AddCenterMessage(Text.Get(400002)); // 好友人數已達上限
                break;
        }
    }


    /// <summary>
    /// 刪除好友是否成功
    /// </summary>
    public void Protocol_015_004(Packet packet)
    {
        // Both success cases, 0 and 1, act the same way: they send the group 17 sub id 4 request
        // when the feats UI is visible. Case 1 reuses the _UI variable declared in case 0, which
        // C# allows because all cases of one switch share a single scope.
        byte MyByte = packet.Get<byte>();
        switch (MyByte)
        {
            case 0: // 成功 自己刪除
                D.Log("自己刪除");
                UIFeats _UI = UIs.GetUI<UIFeats>();

                if (_UI != (UIFeats)null && _UI.isVisible)
                {
                    ClientSocket.Send((byte)17, (byte)4, true, true);
                }

                break;
            case 1: // 成功 好友刪除
                D.Log("好友刪除");
                _UI = UIs.GetUI<UIFeats>();
                if (_UI != (UIFeats)null && _UI.isVisible)
                {
                    ClientSocket.Send((byte)17, (byte)4, true, true);
                }

                break;
            case 2: // 失敗，被刪除方封鎖
                UIs.AddCenterMessage(Text.Get(400010));
                break;
        }
    }

    /// <summary>
    /// 回傳好友列表內容
    /// </summary>
    public void Protocol_015_005(Packet packet)
    {
        // Handlers 15_5, 15_6, 15_8 and 15_9 pass the whole packet to Friends, which parses each
        // list.
        Singleton<Friends>.Inst.SetFriendList(packet);
    }

    /// <summary>
    /// 回傳黑名單列表内容
    /// </summary>
    public void Protocol_015_006(Packet packet)
    {
        D.Log("S:15_6  <要求黑名單列表結果>");
        Singleton<Friends>.Inst.SetBlackList(packet);
    }

    /// <summary>
    /// On success, the friend data is parsed from the packet even when UIFriends is closed.
    /// SearchCallback runs only while it is visible. Any non-1 result is treated as "not found".
    /// </summary>
    public void Protocol_015_007(Packet packet)
    {
        D.Log("S:15_7 <查詢簡易資料結果>");
        byte _Result = packet.Get<byte>();
        switch (_Result)
        {
            case 1: // 成功
                {
                    D.Log("成功");
                    UIFriends _UI = UIs.GetUI<UIFriends>();
                    FriendSaveData _FriendData;
                    FriendSaveData.AnalysePacket(packet, out _FriendData);

                    if (_UI != (UIFriends)null && _UI.isVisible)
                    {

                        _UI.SearchCallback(_FriendData);
                    }
                }
                break;
            default: // 失敗
                D.Log("查無此人");
                break;
        }
    }


    /// <summary>
    /// 回傳好友邀請列表內容
    /// </summary>
    public void Protocol_015_008(Packet packet)
    {
        Singleton<Friends>.Inst.SetApplyList(packet);
    }

    /// <summary>
    /// 回傳推薦玩家列表
    /// </summary>
    public void Protocol_015_009(Packet packet)
    {
        Singleton<Friends>.Inst.SetRecommendList(packet);
    }

    public void Protocol_015_010(Packet packet)
    {
        // The byte is read before the ushort, since arguments are evaluated left to right.
        Singleton<Social>.Inst.SetFriendAssistCD(packet.Get<byte>(), packet.Get<ushort>());
    }


    /// <summary>
    /// 不同意對方好友的回應
    /// </summary>
    public void Protocol_015_011(Packet packet)
    {
        // Handlers 15_11 and 15_12 only log success or failure and change no state.
        D.Log("S:15_11 <不同意此人好友>");
        byte MyByte = packet.Get<byte>();
        switch (MyByte)
        {
            case 0: // 失敗
                D.Log("失敗");
                break;
            case 1: // 成功
                D.Log("成功");
                break;
        }
    }

    /// <summary>
    /// 刪除邀請結果
    /// </summary>
    public void Protocol_015_012(Packet packet)
    {
        D.Log("S:15_12 <刪除邀請>");
        byte MyByte = packet.Get<byte>();
        switch (MyByte)
        {
            case 0: // 失敗
                D.Log("失敗");
                break;
            case 1: // 成功
                D.Log("成功");
                break;
        }

    }
    /// <summary>
    /// 加入黑名單結果
    /// </summary>
    public void Protocol_015_016(Packet packet)
    {
        // On success, shows a message and updates the paging UI's black-list button text. The
        // removal handler 15_17 does the same button update without a message.
        D.Log("S:15_16  <加黑名單結果>");
        byte _Result = packet.Get<byte>();
        switch (_Result)
        {
            case 0:
                D.Log("失敗");
                break;
            case 1:
                {
                    D.Log("成功");
                    UIs.AddCenterMessage(Text.Get(440002));
                    UIPaging _UI = UIs.GetUI<UIPaging>();
                    if (_UI != (UIPaging)null && _UI.isVisible)
                    {
                        _UI.UpdateBtnWord(EBtnType.Black);
                    }
                }

                break;
        }
    }
    /// <summary>
    /// 設定解除黑名單結果
    /// </summary>
    public void Protocol_015_017(Packet packet)
    {
        D.Log("S:15_17  <解除黑名單結果>");
        byte _Result = packet.Get<byte>();
        switch (_Result)
        {
            case 0:
                D.Log("失敗");
                break;
            case 1:
                {
                    D.Log("成功");

                    UIPaging _UI = UIs.GetUI<UIPaging>();
                    if (_UI != (UIPaging)null && _UI.isVisible)
                    {
                        _UI.UpdateBtnWord(EBtnType.Black);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 更新好友列表内容
    /// </summary>
    public void Protocol_015_021(Packet packet)
    {
        // Category 0 removes the friend at the index. Category 1 parses friend data and then reads
        // two more bytes for AddFriendData. The index is passed as received, while the apply and
        // black-list updates subtract one.
        D.Log("S:15_21 <更新好友列表內容>");
        byte _Category = packet.Get<byte>();
        byte _Index = packet.Get<byte>();
        switch (_Category)
        {
            case 0:  // 移除
                D.Log("種類 移除");
                Singleton<Friends>.Inst.RemoveFriend(_Index);
                break;
            case 1:  // 最新資料
                {
                    FriendSaveData _FriendData;
                    FriendSaveData.AnalysePacket(packet, out _FriendData);
                    Singleton<Friends>.Inst.AddFriendData(_Index, _FriendData, packet.Get<byte>(), packet.Get<byte>());
                }
                break;
        }
    }

    /// <summary>
    /// 更新邀請列表内容
    /// </summary>
    public void Protocol_015_022(Packet packet)
    {
        byte _Category = packet.Get<byte>();
        byte _Index = packet.Get<byte>();
        switch (_Category)
        {
            case 0: // 移除
                // The server index is treated as one-based, so index 1 becomes slot 0. Under the
                // byte cast, an index of 0 would become 255.
                Singleton<Friends>.Inst.RemoveApplyData((byte)(_Index - 1));
                break;
            case 1: // 最新資料
                {
                    FriendSaveData _FriendData;
                    FriendSaveData.AnalysePacket(packet, out _FriendData);
                    Singleton<Friends>.Inst.AddApplyData((byte)(_Index - 1), _FriendData);
                }
                break;
        }
    }

    /// <summary>
    /// 更新黑名單列表内容
    /// </summary>
    public void Protocol_015_023(Packet packet)
    {
        D.Log("S:15_23 <更新黑名單列表內容>");
        byte _Category = packet.Get<byte>();
        byte _Index = packet.Get<byte>();
        switch (_Category)
        {
            case 0: // 刪除
                D.Log("刪除");
                // 刪黑名單
                Singleton<Friends>.Inst.RemoveBlackData((byte)(_Index - 1));
                break;
            case 1: // 新增
                {
                    D.Log("新增");
                    FriendSaveData _FriendData;
                    FriendSaveData.AnalysePacket(packet, out _FriendData);
                    Singleton<Friends>.Inst.AddBlackData((byte)(_Index - 1), _FriendData);
                }
                break;
        }
    }

    /// <summary>
    /// 托付精力處理結果
    /// </summary>
    public void Protocol_015_031(Packet packet)
    {
        // Result 0 is a successful send and carries the receiving role id, whose send state
        // becomes SendEnd. Results 1 to 4 are failures, and only 4 shows a message.
        byte _Result = packet.Get<byte>();
        switch (_Result)
        {
            case 0:
                {
                    uint _RoleId = packet.Get<uint>();
                    Singleton<Friends>.Inst.ChangeSendState(_RoleId, EPowerSendState.SendEnd);
                    // In single mode, every success reports one friend. In batch mode, successes
                    // are counted until the count equals m_CurSendPowerCount. For example, with
                    // three requests the third success shows the message with 3 and resets the
                    // counter to 0. If some requests fail, the counter does not reach the total
                    // here and is not reset.
                    if (Singleton<Friends>.Inst.m_CurGetSetPowerType == EGetSetPowerType.Once)
                    {
                        UIs.AddCenterMessage(string.Format(Text.Get(400014), 1)); // 已增送{0}位好友體力
                    }
                    else
                    {
                        Singleton<Friends>.Inst.m_SendPowerCountFromeServer++;
                        if (Singleton<Friends>.Inst.m_SendPowerCountFromeServer == Singleton<Friends>.Inst.m_CurSendPowerCount)
                        {
                            UIs.AddCenterMessage(string.Format(Text.Get(400018), Singleton<Friends>.Inst.m_SendPowerCountFromeServer)); // 已增送{0}位好友體力
                            Singleton<Friends>.Inst.m_SendPowerCountFromeServer = 0;
                        }
                    }
                }
                break;
            case 1:
                D.Log("1:失敗,無此好友");
                break;
            case 2:
                D.Log("2:失敗,已增送過");
                break;
            case 3:
                D.Log("3:失敗,已達每日精力贈予上限");
                break;
            case 4:
                D.Log("4:失敗,該玩家在黑名單中");
                UIs.AddCenterMessage(Text.Get(440002)); // 已跟該玩家解除好友關係
                break;
        }
    }

    /// <summary>
    /// 取出精力處理結果
    /// </summary>
    public void Protocol_015_032(Packet packet)
    {
        // Mirrors Protocol_015_031 for receiving power, with its own counter and target, and
        // failure codes 1 to 5 with only 5 shown to the player.
        byte MyByte = packet.Get<byte>();
        switch (MyByte)
        {
            case 0:
                {
                    uint _RoleId = packet.Get<uint>();
                    Singleton<Friends>.Inst.ChangeGetState(_RoleId, EPowerGetState.GetEnd);
                    if (Singleton<Friends>.Inst.m_CurGetSetPowerType == EGetSetPowerType.Once)
                    {
                        UIs.AddCenterMessage(string.Format(Text.Get(400019), 1)); // 已收取{0}位好友體力
                    }
                    else
                    {
                        Singleton<Friends>.Inst.m_GetPowerCountFromeServer++;
                        if (Singleton<Friends>.Inst.m_GetPowerCountFromeServer == Singleton<Friends>.Inst.m_CurGetPowerCount)
                        {
                            UIs.AddCenterMessage(string.Format(Text.Get(400019), Singleton<Friends>.Inst.m_GetPowerCountFromeServer)); // 已收取{0}位好友體力
                            Singleton<Friends>.Inst.m_GetPowerCountFromeServer = 0;
                        }
                    }
                    // After each successful receive, the main UI's confirmation state for the
                    // friends interface is refreshed, in both single and batch mode.
                    UIs.GetUI<UIMain>().ConfirmationMessage(EInterFaceKind.UIFriends);
                }
                break;
            case 1:
                D.Log("1:失敗,無此好友");
                break;
            case 2:
                D.Log("2:失敗,尚未收到贈送");
                break;
            case 3:
                D.Log("3:失敗,已領取過");
                break;
            case 4:
                D.Log("4:失敗,已達每日精力贈予上限");
                break;
            case 5:
                D.Log("5:失敗,該玩家在黑名單中");
                UIs.AddCenterMessage(Text.Get(440002)); // 已跟該玩家解除好友關係
                break;
        }
    }

    /// <summary>
    /// 玩家詳細資料(武林)
    /// </summary>
    public void Protocol_015_033(Packet packet)
    {
        D.Log("S:15_33 <要求玩家詳細資料(武林)回應> ");
        byte MyByte = packet.Get<byte>();
        switch (MyByte)
        {
            case 1:
                {
                    D.Log("成功");
                    // 基本資料

                    PlayerDetailInfo _DetailInfo = new PlayerDetailInfo();
                    _DetailInfo.RoleId = packet.Get<uint>();
                    _DetailInfo.Name = packet.Get<string>();
                    _DetailInfo.Sex = packet.Get<byte>();
                    _DetailInfo.HeadId = packet.Get<byte>();
                    _DetailInfo.HeadFrameId = packet.Get<byte>();
                    _DetailInfo.Level = packet.Get<ushort>();
                    _DetailInfo.GuildName = packet.Get<string>();
                    _DetailInfo.VipLv = packet.Get<byte>();
                    _DetailInfo.FightPoint = packet.Get<uint>();
                    _DetailInfo.HeroCount = packet.Get<byte>();
                    // HeroCount sizes the array, so a count of 0 gives an empty array and goes
                    // straight on to the offline fields.
                    _DetailInfo.LeaderHero = new LeaderHeroData[_DetailInfo.HeroCount];
                    for (int i = 0; i < _DetailInfo.HeroCount; i++)
                    {
                        LeaderHeroData _LeaderHeroData;
                        _LeaderHeroData = new LeaderHeroData();
                        // Each hero is read as a ushort level, then a byte id, then a byte grade.
                        _LeaderHeroData.HeroLv = packet.Get<ushort>();
                        _LeaderHeroData.HeroID = packet.Get<byte>();
                        _LeaderHeroData.HeroGrade = packet.Get<byte>();
                        _DetailInfo.LeaderHero[i] = _LeaderHeroData;
                    }
                    _DetailInfo.OfflineMon = packet.Get<byte>();
                    _DetailInfo.OfflineDay = packet.Get<byte>();
                    Singleton<Friends>.Inst.GetPlayerDetailInfo(_DetailInfo);
                }
                break;
            case 2:
                D.Log("失敗");
                break;
        }
    }

    /// <summary>
    /// 好友資訊表
    /// </summary>
    public void Protocol_015_050(Packet packet)
    {
        // Rebuilds the helper list. Init runs first so that the Add calls below start from
        // whatever state Init leaves.
        Singleton<F_TEAMData>.Inst.Init();
        FriendSaveData _Get;
        byte _Count = packet.Get<byte>();
        // Friends are added first, then non-friends, all to one m_PlayerData list. m_Friend and
        // m_NotFriend record how many of each, which marks where the friends end.
        Singleton<F_TEAMData>.Inst.m_Friend = _Count;
        for (byte i = 0; i < _Count; i++)
        {
            FriendSaveData.AnalysePacket(packet, out _Get); // 主角資訊
            Singleton<F_TEAMData>.Inst.m_PlayerData.Add(_Get);
            // Only friend entries carry a trailing help-times byte, so m_FriendHelpTimes lines up
            // with the first m_Friend entries of m_PlayerData.
            Singleton<F_TEAMData>.Inst.m_FriendHelpTimes.Add(packet.Get<byte>());
        }
        byte _NotCount = packet.Get<byte>();
        Singleton<F_TEAMData>.Inst.m_NotFriend = _NotCount;
        for (byte j = 0; j < _NotCount; j++)
        {
            FriendSaveData.AnalysePacket(packet, out _Get); // 主角資訊
            Singleton<F_TEAMData>.Inst.m_PlayerData.Add(_Get);
        }
        // The stage info and world random event panels reload their helper display only while
        // visible.
        if (UIs.GetUI<UIStageInfo>() != (UIStageInfo)null && UIs.Visible<UIStageInfo>())
        {
            UIs.GetUI<UIStageInfo>().ReSetHelpHeroData();
        }

        if (UIs.GetUI<UIWorldRandomEventInfo>() != (UIWorldRandomEventInfo)null && UIs.Visible<UIWorldRandomEventInfo>())
        {
            UIs.GetUI<UIWorldRandomEventInfo>().RefreshHelper();
        }
    }

    /// <summary>
    /// 搜尋玩家
    /// </summary>
    public void Protocol_015_255(Packet packet)
    {
    }


    /// <summary>
    /// Result 1 means the player-vs-player registration succeeded and starts the real-time PVP UI's
    /// wait state. Results 4, 6 and 7 show a reason, and any other result is ignored.
    /// </summary>
    public void Protocol_016_001(Packet packet)
    {
        byte result = packet.Get<byte>(); // 結果
        switch (result)
        {
            case 1: // 成功
                D.Log("PVP註冊成功!!等待配對入場~");
                UIs.GetUI<UIRealTimePVP>().ImitationServerWait();
                break;
            case 4:
                UIs.AddCenterMessage(Text.Get(21163));
                D.Log("活動時間未到");
                break;
            case 6:
                UIs.AddCenterMessage(Text.Get(2154));
                D.Log("活動次數不足");
                break;
            case 7:
                // The message is filled with the opening level for the RealPVP activity tag, read
                // from ActivityRedDot.
                UIs.AddCenterMessage(string.Format(Text.Get(2073), Singleton<ActivityRedDot>.Inst.ActivityTagOpenLv(EActivityTag.RealPVP)));
                D.Log("角色等級不足");
                break;
        }
    }

    /// <summary>
    /// Sub ids 3 and 100 of group 16 pass the untouched packet to MRealPVPManage, tagged with their
    /// ids.
    /// </summary>
    public void Protocol_016_003(Packet packet)
    {
        Singleton<MRealPVPManage>.Inst.ReceiveServerSocket((byte)16, (byte)3, packet);
    }


    public void Protocol_016_100(Packet packet)
    {
        Singleton<MRealPVPManage>.Inst.ReceiveServerSocket((byte)16, (byte)100, packet);
    }

	/////////////////////////////////////////////////////////////
	/// 開房PvP
    private bool bSuccessRcvOnlineBattle(Packet iPacket)
    {
        byte _Result = iPacket.Get<byte>();
		
		switch (_Result)
		{
		    case 1:
		        {

                }
		        break;
            case 2:
                D.LogWarning("沒有對應的房間");
                break;
            case 3:
                D.LogWarning("房間內沒有對應的玩家");
                break;
			case 4:
                D.LogWarning("俠客已死亡");
				break;
			default:
				D.LogWarning("未知錯誤: {0}", _Result);
				break;
		}
		
        return (_Result == 1);
    }
    public void Protocol_016_101(Packet iPacket)
    {
        // The move data is read by BattleManager only when the shared result check passes;
        // otherwise the rest of the packet is left unread.
        if( bSuccessRcvOnlineBattle(iPacket))
        {
            BattleManager.Inst.MoveToByServer(iPacket);
        }
    }

    public void Protocol_016_102(Packet iPacket)
    {
        // Same check as the move handler, but a passing packet goes to AttackByServer.
        if (bSuccessRcvOnlineBattle(iPacket))
        {
            BattleManager.Inst.AttackByServer(iPacket);
        }
    }
}
