/*
 * Keeps the player's hero records for the session and answers queries over them: warriors holds
 * each record by warrior index, warriorsIndex maps an NPC ID back to that index, and m_WarriorsBag
 * holds bag records read as six equipment entries per warrior, each with gem slots. AddWarrior,
 * SetWarriorData and AddWarriorBag fill these maps, and lookups by NPC ID go through
 * GetWarriorIndex, where index 0 means not owned and yields a synthesized record. Gem checks go
 * from an entry's GemID array to the item table and compare effects[0] kind and refinedID.
 * Ordering, team power and leader text read m_DeploySaveData, so SetWLDeploy must run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>需要囊括保存到伺服器的資料</summary>
public class Warrior : Singleton<Warrior>
{
    /// <summary>
    /// Array of NPC IDs in display order, built by UpdateMyHeroIDAy. GetWarriorIndexAy reads this
    /// field directly rather than the property, so the array must already be built or reading its
    /// Length throws on null.
    /// </summary>
    public ushort[] _MyHeroIDAy;
    /// <summary>
    /// Builds the order only on the first read. Later changes to warriors do not show up here until
    /// UpdateMyHeroIDAy runs again and replaces the array.
    /// </summary>
    public ushort[] m_MyHeroIDAy { get { if (_MyHeroIDAy == null) { UpdateMyHeroIDAy(EMyRolesState.MyRoles); } return _MyHeroIDAy; } }

    /// <summary>
    /// The current direct-purchase offer set by DirectPurchaseUpdate: the hero ID derived from the
    /// gashapon item, the gashapon key (0 means no offer) and its price.
    /// QueryBuyWarriorCheckCallback sends the index and money as they stand.
    /// </summary>
    public ushort m_DirectPurchaseID;
    public byte m_DirectPurchaseIndex;
    public ushort m_DirectPurchaseMoney;

    /// <summary>俠客陣列(key：WarriorIndex, value: warriorSaveData</summary>
    public Dictionary<int, WarriorSaveData> warriors = new Dictionary<int, WarriorSaveData>();

    /// <summary>俠客包包(key：WarriorIndex, value：warriorSaveBagData</summary>
    public Dictionary<int, WarriorSaveBagData> m_WarriorsBag = new Dictionary<int, WarriorSaveBagData>();

    /// <summary>俠客索引(key：NPCID, value：warriorIndex</summary>
    public Dictionary<ushort, ushort> warriorsIndex = new Dictionary<ushort, ushort>();

    /// <summary>俠客小紅點(key：NPCID, value：currentCoin</summary>
    public Dictionary<ushort, ushort> warriorsCoin = new Dictionary<ushort, ushort>();

    /// <summary> 俠客的戰鬥力 (key : NPCID, value : FightValue)</summary>
    public Dictionary<int, int> warriorFightPoint = new Dictionary<int, int>();

    /// <summary> 武將額外屬性進度保存 </summary>
    /// <remarks> key是武將的 NPCID</remarks>
    public Dictionary<ushort, Dictionary<EAttributeEffect, WarriorExtraAttributeValue>> warriorExtraAttribute = new Dictionary<ushort, Dictionary<EAttributeEffect, WarriorExtraAttributeValue>>();

    /// <summary>布陣資訊</summary>
    public DeploySaveData m_DeploySaveData;

    /// <summary>当前布阵索引</summary>
    public byte deployIndex = 1;

    /// <summary>布陣資訊</summary>
    public Dictionary<byte, DeploySaveData> deploys = new Dictionary<byte, DeploySaveData>();

    /// <remarks>key是装备的 itemId</remarks>
    public Dictionary<ushort, ItemData> warriorPermanent = new Dictionary<ushort, ItemData>();

    /// <summary>
    /// Data of an inspected player. GetCheckOtherWarrior takes its playerLv for index 0 and takes
    /// otherPlayerData_Npc's playerLv for any other index.
    /// </summary>
    public CheckOtherPlayer otherPlayerData = new CheckOtherPlayer();
    public CheckOtherPlayer otherPlayerData_Npc = new CheckOtherPlayer();

    /// <summary>
    /// Level-up hint flag. Reset clears it, and SetWarriorAttribute sets it together with
    /// hintForMainUI.
    /// </summary>
    private bool hintForLvUp;
    //能否升级武将提示
    public bool HintForLvUp
    {
        get { return hintForLvUp; }
        set { hintForLvUp = value; }
    }

    /// <summary>
    /// Entry-button hint flag. EnhanceHaveRedDot returns false at once while it is off.
    /// </summary>
    private bool hintForMainUI;
    //武将入口提示
    public bool HintForMainUI
    {
        get { return hintForMainUI; }
        set { hintForMainUI = value; }
    }

    /// <summary>
    /// iTeamIdx is 1-based, so 1 writes teamInfo[0] and 0 gives index -1 and throws.
    /// Query_PlayerPowerValue, Calculate and GETLeaderADD instead index teamInfo by the ETeamIndex
    /// value directly.
    /// </summary>
    public void ResetTeam(byte iTeamIdx, uint[] iMember)
    {
        m_DeploySaveData.teamInfo[iTeamIdx - 1].HeroIDAy = iMember;
    }

    /// <summary>
    /// Chooses the hero currently offered for direct purchase. An existing offer whose sale window
    /// still holds is kept, and only its ID is refreshed. Otherwise all three fields are zeroed and
    /// the gashapon entries are scanned in key order, and the first live Hero entry wins. Dates are
    /// OLE Automation values converted with DateTime.FromOADate.
    /// </summary>
    public void DirectPurchaseUpdate()
    {
        DateTime t1;
        DateTime t2;
        // The hero ID is the gashapon item ID minus this offset, so item 43012 gives 12.
        int gashponidadjust = 43000;
        if (m_DirectPurchaseIndex != 0)
        {
            t1 = DateTime.FromOADate(Singleton<Data>.Inst.m_GashaponItemData[m_DirectPurchaseIndex].HeroOnSale.OnSaleDate);
            t2 = DateTime.FromOADate(Singleton<Data>.Inst.m_GashaponItemData[m_DirectPurchaseIndex].HeroOnSale.ShelvesDate);
            // The window is half-open: the offer is live from OnSaleDate up to, but not including,
            // ShelvesDate. At exactly ShelvesDate the offer drops and the scan below runs.
            if (Singleton<Role>.Inst.serverDateTime >= t1 && Singleton<Role>.Inst.serverDateTime < t2)
            {
                m_DirectPurchaseID = (ushort)(Singleton<Data>.Inst.m_GashaponItemData[m_DirectPurchaseIndex].ItemID - gashponidadjust);
                return;
            }
        }
        // Zeroing before the scan means that a scan finding no live hero leaves no offer at all.
        m_DirectPurchaseID = 0;
        m_DirectPurchaseIndex = 0;
        m_DirectPurchaseMoney = 0;
        // Keys are formed as (byte)(i + 1), so the scan expects consecutive keys starting at 1.
        for (int i = 0; i < Singleton<Data>.Inst.m_GashaponItemData.Count; i++)
        {
            t1 = DateTime.FromOADate(Singleton<Data>.Inst.m_GashaponItemData[(byte)(i + 1)].HeroOnSale.OnSaleDate);
            t2 = DateTime.FromOADate(Singleton<Data>.Inst.m_GashaponItemData[(byte)(i + 1)].HeroOnSale.ShelvesDate);
            if (Singleton<Data>.Inst.itemData[Singleton<Data>.Inst.m_GashaponItemData[(byte)(i + 1)].ItemID].kind == EItem.Hero)
            {
                D.Log("------起始時間:" + t1.ToString() + ",結尾時間:" + t2.ToString() + ",物品ID:" + Singleton<Data>.Inst.m_GashaponItemData[(byte)(i + 1)].ItemID + "---------");
            }
            if (Singleton<Role>.Inst.serverDateTime >= t1 && Singleton<Role>.Inst.serverDateTime < t2)
            {
                // Entries that are not Hero items are passed over even inside their sale window.
                if (Singleton<Data>.Inst.itemData[Singleton<Data>.Inst.m_GashaponItemData[(byte)(i + 1)].ItemID].kind == EItem.Hero)
                {
                    m_DirectPurchaseID = (ushort)(Singleton<Data>.Inst.m_GashaponItemData[(byte)(i + 1)].ItemID - gashponidadjust);
                    m_DirectPurchaseIndex = (byte)(i + 1);
                    // Reads the price with the index just assigned, so all three fields describe
                    // the same entry.
                    m_DirectPurchaseMoney = Singleton<Data>.Inst.m_GashaponItemData[m_DirectPurchaseIndex].HeroOnSale.Price;
                    return;
                }
                
            }
        }

    }

    /// <summary>計算戰鬥力</summary>
    public uint Query_PlayerPowerValue(ETeamIndex iQueryTeamIndex = ETeamIndex.Stage)
    {
        // Indexes teamInfo by the enum's numeric value, which is 0-based unlike ResetTeam's index.
        // It passes that team's hero IDs to the uint[] overload.
        uint[] iAllHeroIDs = m_DeploySaveData.teamInfo[(int)iQueryTeamIndex].HeroIDAy;
        return Query_PlayerPowerValue(iAllHeroIDs);
    }

    /// <summary>计算玩家的战斗力</summary>
    public uint Query_PlayerPowerValue(uint[] iHeroArr)
    {
        // Sums Fighting over the NPC IDs given and skips slots holding 0. Each ID goes through
        // GetWarriorByID, so an ID with no warrior index adds the Fighting of the record
        // synthesized for index 0. Example: [3, 0, 7] with Fighting 1200 and 800 returns 2000.
        WarriorSaveData warriorData;
        ushort iIdx;
        uint warriorPower = 0;
        for (int i = 0; i < iHeroArr.Length; i++)
        {
            // The cast keeps the low 16 bits, so an ID of 65537 is looked up as 1.
            iIdx = (ushort)iHeroArr[i];
            if (0 == iIdx) continue;
            warriorData = GetWarriorByID(iIdx);
            warriorPower += warriorData.Fighting;
        }
        return warriorPower;
    }

    /// <summary>计算玩家的战斗力</summary>
    public uint Query_PlayerPowerValue(ushort[] iHeroArr)
    {
        // Same sum as the uint[] overload, for arrays that already hold ushort IDs, such as
        // m_MyHeroIDAy.
        WarriorSaveData warriorData;
        ushort iIdx;
        uint warriorPower = 0;
        for (int i = 0; i < iHeroArr.Length; i++)
        {
            iIdx = iHeroArr[i];
            if (0 == iIdx) continue;
            warriorData = GetWarriorByID(iIdx);
            warriorPower += warriorData.Fighting;
        }
        return warriorPower;
    }

    /// <summary>
    /// Clears warriors, both NPC-keyed maps, fight points, extra attributes and deploys.
    /// m_WarriorsBag, warriorPermanent, _MyHeroIDAy, m_DeploySaveData and the direct-purchase
    /// fields keep their values.
    /// </summary>
    public void Reset()
    {
        warriors.Clear();
        warriorsIndex.Clear();
        warriorsCoin.Clear();
        warriorFightPoint.Clear();
        warriorExtraAttribute.Clear();

        // Restores the field's initial value of 1.
        deployIndex = 1;
        deploys.Clear();

        HintForLvUp = false;
        HintForMainUI = false;
    }

    //武將索引相關
    public ushort GetWarriorIndex(ushort npcId)
    {
        // Returns 0 for an NPC ID that is not owned. GetWarrior, GetWarriorByID and GetWarriorBag
        // treat index 0 as the case for a synthesized record.
        return (warriorsIndex.ContainsKey(npcId)) ? warriorsIndex[npcId] : (ushort)0;
    }

    /// <summary>
    /// Only NPC IDs whose byte value is a key of m_HeroData are recorded. The cast wraps, so npcId
    /// 300 is checked as key 44. An existing mapping is overwritten.
    /// </summary>
    public void SetWarriorIndex(ushort npcId, ushort warriorIndex)
    {
        if (!Singleton<Data>.Inst.m_HeroData.ContainsKey((byte)npcId))
        { return; }
        if (!warriorsIndex.ContainsKey(npcId))
        {
            warriorsIndex.Add(npcId, warriorIndex);
        }
        else warriorsIndex[npcId] = warriorIndex;
    }

    /// <summary>
    /// 查看其他玩家/NPC
    /// </summary>
    /// <param name="warriorIndex"></param>
    /// <returns></returns>
    public WarriorSaveData GetCheckOtherWarrior(ushort warriorIndex)
    {
        // Builds a view record for an inspected player or NPC without reading warriors. Index 0
        // gives npcId 0 at the other player's level. Any other value becomes the npcId, at the
        // inspected NPC's level. Star is 0 in both cases.
        if (warriorIndex == 0)
        {
            WarriorSaveData data = new WarriorSaveData();
            data.npcId = 0;
            data.level = otherPlayerData.playerLv;
            data.star = 0;
            return data;
        }
        WarriorSaveData data1 = new WarriorSaveData();
        data1.npcId = warriorIndex;
        data1.level = otherPlayerData_Npc.playerLv;
        data1.star = 0;
        return data1;
    }


    /// <summary>
    /// Index 0 returns a new record at level 1, with zeroed arrays sized 8 for training values, 7
    /// for skill levels and 15 for pills. An owned index returns the stored record, and anything
    /// else returns default(WarriorSaveData).
    /// </summary>
    public WarriorSaveData GetWarrior(ushort warriorIndex)
    {
        if (warriorIndex == 0)
        {
            WarriorSaveData data = new WarriorSaveData();
            data.npcId = 0;
            data.level = 1;
            data.exp = 0;
            data.star = 0;
            data.trainningValue = new uint[8];
            data.trainningTimes = 0;
            data.skillLv = new ushort[7];
            data.Fighting = 0;
            data.PillsUsed = new byte[15];
            return data;
        }
        else if (warriors.ContainsKey(warriorIndex))
        {
            return warriors[warriorIndex];
        }
        return default(WarriorSaveData);
    }

    /// <summary>获取防具</summary>
    /// <param name="kind">硬解0，其余指定硬解什么类型</param>
    public ItemData[] GetWarriorPermanent(ushort kind = 0)
    {
        // The argument is the dictionary key, which for entries filled here is the item's
        // effects[2].kind. An exact key match returns a one-element array with that item. A miss
        // with kind 0 fills the dictionary from Consts.Item_RedID on first use and returns all
        // values. Any other miss returns a one-element array holding the default element. A stored
        // key of 0 makes kind 0 return only that item.
        if (warriorPermanent.ContainsKey(kind))
        {
            ItemData[] array = new ItemData[1];
            array[0] = warriorPermanent[kind];
            return array;
        }

        if (0 == kind)
        {
            if (0 == warriorPermanent.Count)
            {
                for (int i = 0; i < Consts.Item_RedID.Length; ++i)
                {
                    // Dictionary.Add throws if two items in Consts.Item_RedID share an
                    // effects[2].kind, because each key must be unique.
                    warriorPermanent.Add(Singleton<Data>.Inst.itemData[Consts.Item_RedID[i]].effects[2].kind, Singleton<Data>.Inst.itemData[Consts.Item_RedID[i]]);
                }
            }

            ItemData[] array2 = new ItemData[warriorPermanent.Count];
            warriorPermanent.Values.CopyTo(array2, 0);
            return array2;
        }
        else
        {
            ItemData[] array = new ItemData[1];
            return array;
        }
    }

    /// <summary>
    /// Searches _MyHeroIDAy for iID from the front and returns its position. It returns 0 when the
    /// ID is absent, which is the same result as an ID found at position 0.
    /// </summary>
    public int GetWarriorIndexAy(ushort iID = 0)
    {
        for (int i = 0; i < _MyHeroIDAy.Length; i++)
        {
            if (_MyHeroIDAy[i] == iID)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Orders the NPC IDs of all warriors from highest to lowest rank under Calculate. Each pass i
    /// scans the window from i to Length-1-i, finds its highest and lowest entries, and moves them
    /// to the two ends, which closes the window by one from each side. With 5 IDs, pass 0 fills
    /// positions 0 and 4, pass 1 fills positions 1 and 3, and the middle ID stays at 2. With fewer
    /// than two warriors no pass runs and Calculate is never called.
    /// </summary>
    public void UpdateMyHeroIDAy(EMyRolesState iEMyRolesState = EMyRolesState.MyRoles)
    {
        D.Log("目前已有的武將數: " + Singleton<Warrior>.Inst.warriors.Count);

        #region 排序:[主角,出戰,陣型,替補,未上陣]

        WarriorSaveData[] iWSData = new WarriorSaveData[Singleton<Warrior>.Inst.warriors.Count];
        // Copies records in dictionary enumeration order, which is the starting order before
        // sorting.
        Singleton<Warrior>.Inst.warriors.Values.CopyTo(iWSData, 0);

        //複製武將NpcID
        _MyHeroIDAy = new ushort[warriors.Count];
        for (int i = 0; i < warriors.Count; i++)
        {
            _MyHeroIDAy[i] = iWSData[i].npcId;
        }

        //陣列起始位置
        int firstIndex = _MyHeroIDAy.Length / 2;
        int[] iPos;
        ushort swapID;

        //由上而下插入排序陣列
        for (int i = 0; i < firstIndex; ++i)
        {
            // Both cursors start at i, so the entry already at i is the first candidate for both
            // highest and lowest.
            iPos = new int[2] { i, i };
            //起始位置之後
            for (int k = i + 1; k < _MyHeroIDAy.Length - i; k++)
            {

                if (i == firstIndex)
                {
                    if (Calculate(iEMyRolesState, _MyHeroIDAy[k], _MyHeroIDAy[i]))
                    {
                        swapID = _MyHeroIDAy[k];
                        _MyHeroIDAy[i] = _MyHeroIDAy[k];
                        _MyHeroIDAy[k] = swapID;
                    }
                    continue;
                }

                // Calculate(a, b) is true when a ranks above b, so the highest cursor moves to k
                // when k outranks the current highest.
                if (Calculate(iEMyRolesState, _MyHeroIDAy[k], _MyHeroIDAy[iPos[0]]))
                {
                    iPos[0] = k;
                }

                // Moves the lowest cursor to k when the current lowest entry outranks k.
                if (Calculate(iEMyRolesState, _MyHeroIDAy[iPos[1]], _MyHeroIDAy[k]))
                {
                    iPos[1] = k;
                }
            }
            //陣列數為奇數時
            if (i == firstIndex)
            {
                //有3~5人時 有數字差  3/2=1; 5/2=2
                if (_MyHeroIDAy.Length / 2 != 0)
                {
                    if (Calculate(iEMyRolesState, _MyHeroIDAy[i + 1], _MyHeroIDAy[i + 2]))
                    {
                        //將 最後一個位置的數讓給中間位置
                        swapID = _MyHeroIDAy[i + 2];
                        _MyHeroIDAy[i] = _MyHeroIDAy[i + 2];
                        _MyHeroIDAy[i + 2] = swapID;
                    }
                }
                //排序完成
                break;
            }
            // If position i itself held the lowest entry, swapping the highest into i moves that
            // lowest entry to iPos[0]. The redirect below makes iPos[1] follow it there before the
            // tail swap.
            swapID = _MyHeroIDAy[i];
            // [i] [i+1] 這邊防當最大值在i+1位置 當iPos[0]=i時與上面交換 則iPos[0]錯誤
            if (swapID == _MyHeroIDAy[iPos[1]])
            {
                iPos[1] = iPos[0];
            }
            //最大值與起始位置交換 最大值由前往後 [1],[2]...[i]
            _MyHeroIDAy[i] = _MyHeroIDAy[iPos[0]];
            _MyHeroIDAy[iPos[0]] = swapID;

            // Swaps the lowest entry into the tail of the current window, at Length-1-i.
            swapID = _MyHeroIDAy[_MyHeroIDAy.Length - 1 - i];
            // [i] [i-1] [_MyHeroIDAy.Length-1-i] [_MyHeroIDAy.Length-2-i]
            // 最小值放在陣列尾端 從由後往前 [Length-1],[Length-2].... [Length-1-i]
            _MyHeroIDAy[_MyHeroIDAy.Length - 1 - i] = _MyHeroIDAy[iPos[1]];
            _MyHeroIDAy[iPos[1]] = swapID;
        }

        #endregion

    }

    /// <summary>計算陣列中兩武將順序 </summary>
    /// <returns> false 數值小於後面 true 數值大於後面 </returns>
    public bool Calculate(EMyRolesState iEMyRolesState, ushort iID1, ushort iID2)
    {
        #region 計算 A>B = true ; A<B = false

        // Returns true when iID1 should come before iID2. Each hero scores level times star. While
        // slot 0 of the stage team is set, heroes in its slots 0, 1 and 2 instead score 30000,
        // 20000 and 10000. Ties fall through to star, then level, then NPC ID. Example: level 20
        // star 3 and level 30 star 2 both score 60, and star 3 beats star 2, so the result is
        // true. An unowned ID reads GetWarrior's level 1, star 0 record and scores 0.
        bool[] bool2 = new bool[2] { false, false };
        // Slots 0 and 1 hold the pair being compared, and slot 2 counts tie-break rounds. In
        // bool2, slot 0 marks that a decision was made and slot 1 holds the result.
        int[] iCompare = new int[3];
        ushort[] iSumID = new ushort[2] { iID1, iID2 };
        WarriorSaveData[] iWSD = new WarriorSaveData[2];

        for (int j = 0; j < 2; j++)
        {
            //抓出武將資料中的 武將等級*階級
            iWSD[j] = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(iSumID[j]));
            // A star of 0 gives a score of 0 whatever the level.
            iCompare[j] = iWSD[j].level * iWSD[j].star;

            //主角倍率  以及 武陣Extra: [ 突/中/後 排 ] 倍率
            if (Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[(int)ETeamIndex.Stage].HeroIDAy[0] != 0)
            {
                // These fixed scores replace the product only for IDs that match the first three
                // stage slots.
                if (iSumID[j] == Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[(int)ETeamIndex.Stage].HeroIDAy[0]) iCompare[j] = 30000;
                else if (iSumID[j] == Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[(int)ETeamIndex.Stage].HeroIDAy[1]) iCompare[j] = 20000;
                else if (iSumID[j] == Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[(int)ETeamIndex.Stage].HeroIDAy[2]) iCompare[j] = 10000;
            }
        }

        // Each round either decides the order or loads the next tie-break pair.
        while (!bool2[0])
        {
            if (iCompare[0] < iCompare[1])
            {
                bool2[0] = true;
                bool2[1] = false;
                break;
            }
            else if (iCompare[1] < iCompare[0])
            {
                bool2[0] = true;
                bool2[1] = true;
                break;
            }
            else
            {
                //如果都一樣 1.先看階級 2.再看等級 3.再看 NpcID
                iCompare[2]++;
                // Round 1 compares star, round 2 compares level and round 3 compares NPC ID.
                if (iCompare[2] == 1)
                {
                    iCompare[0] = iWSD[0].star;
                    iCompare[1] = iWSD[1].star;
                }
                else if (iCompare[2] == 2)
                {
                    iCompare[0] = iWSD[0].level;
                    iCompare[1] = iWSD[1].level;
                }
                else if (iCompare[2] == 3)
                {
                    iCompare[0] = iSumID[0];
                    iCompare[1] = iSumID[1];
                }
                else
                {
                    // Reached only when an NPC ID is compared with itself, and the result stays
                    // false.
                    D.Log("------錯誤-------");
                    break;
                }
            }
        }
        #endregion

        return bool2[1];
    }

    /// <summary>
    /// Lists relations that matter to hero iID. It first lists every complete relation in iID's own
    /// hero data. It then lists complete relations of other owned heroes that name iID. It returns
    /// null with a log when iID's byte value is not a key of m_HeroData. When iBool is false every
    /// member counts, so every own relation with at least one member is listed. When iBool is true,
    /// a non-zero member that is not a key of warriors counts against completion.
    /// </summary>
    public List<HeroRelationID> GetAddHeroRelation(ushort iID, bool iBool = false)
    {
        if (!Singleton<Data>.Inst.m_HeroData.ContainsKey((byte)iID))
        {
            D.Log("------錯誤:無" + iID + "-------");
            return null;
        }

        // iSumVav counts members toward completion and resets for each relation. iPreVal is shared
        // by both loops and holds the last hero ID stamped into a relation.
        int iSumVav = 0;
        int iPreVal = 0;
        List<HeroRelationID> iUI = new List<HeroRelationID>();

        HeroData iHeroDataSelf = Singleton<Data>.Inst.m_HeroData[(byte)iID];

        for (int i = 0; i < iHeroDataSelf.Relations.Length; i++)
        {
            iSumVav = 0;

            HeroRelationID iHRI = new HeroRelationID();
            iHRI.m_ID[0] = iID;
            iHRI.m_ID[1] = (ushort)i;
            iHRI.m_HeroRelation = iHeroDataSelf.Relations[i];

            for (int j = 0; j < iHeroDataSelf.Relations[i].HeroIDs.Length; j++)
            {
                // A relation completes only when every member counts. The counter gains at most
                // one per member, so it reaches HeroIDs.Length only at the last member with no
                // misses. Example: members [5, 9, 0] with iBool true and only 5 owned give counts
                // of 1, then 0, then 1, never 3, so nothing is added.
                if (iBool && warriors.ContainsKey(iHeroDataSelf.Relations[i].HeroIDs[j]) == false && iHeroDataSelf.Relations[i].HeroIDs[j] != 0)
                {
                    iSumVav = iSumVav - 1;
                    continue;
                }
                else iSumVav = iSumVav + 1;

                if (iSumVav >= iHeroDataSelf.Relations[i].HeroIDs.Length)
                {
                    // Writes into the shared HeroData held by Data. The first completed relation
                    // for this hero gets ID iID. Later completed ones get 0, because iPreVal
                    // already equals iID.
                    iHeroDataSelf.Relations[i].ID = 0;

                    if (iPreVal != iID)
                    {
                        iHeroDataSelf.Relations[i].ID = iID;
                        iPreVal = iID;
                    }

                    iUI.Add(iHRI);
                }
            }
        }

        // Visits hero keys 1 to Count and skips iID itself and any hero whose ID is not a key of
        // warriors.
        for (int j = 0; j < Singleton<Data>.Inst.m_HeroData.Count; j++)
        {
            if (j + 1 == iID || !warriors.ContainsKey(j + 1)) continue;

            iHeroDataSelf = Singleton<Data>.Inst.m_HeroData[(byte)(j + 1)];

            for (int i = 0; i < iHeroDataSelf.Relations.Length; i++)
            {
                iSumVav = 0;

                HeroRelationID iHRI = new HeroRelationID();
                Dictionary<ushort, ushort> iHeroIDs = new Dictionary<ushort, ushort>();
                bool iBoolA = false;
                iHRI.m_ID[0] = (ushort)(j + 1);
                iHRI.m_ID[1] = (ushort)i;
                iHRI.m_HeroRelation = iHeroDataSelf.Relations[i];

                for (int k = 0; k < iHeroDataSelf.Relations[i].HeroIDs.Length; k++)
                {
                    if (iBool && warriors.ContainsKey(iHeroDataSelf.Relations[i].HeroIDs[k]) == false && iHeroDataSelf.Relations[i].HeroIDs[k]!=0)
                    {
                        iSumVav = iSumVav - 1;
                        continue;
                    }
                    else iSumVav = iSumVav + 1;

                    // Once iID is seen among the counted members, iBoolA stays set. The relation
                    // is added only if iBoolA is set by the time completion is reached.
                    if ((byte)iID == iHeroDataSelf.Relations[i].HeroIDs[k])
                        iBoolA = true;

                    if (iSumVav >= iHeroDataSelf.Relations[i].HeroIDs.Length && iBoolA)
                    {
                        iHeroDataSelf.Relations[i].ID = 0;

                        // Same stamping rule as above, using the other hero's ID. Because iPreVal
                        // carries over, only the first completed relation of each hero keeps that
                        // hero's ID.
                        if (iPreVal != (j+1))
                        {
                            iHeroDataSelf.Relations[i].ID = (ushort)(j + 1);
                            iPreVal = (j + 1);
                        }
                        iUI.Add(iHRI);
                    }
                    else continue;
                }
            }
        }
        return iUI;
    }

    /// <summary>
    /// Looks up a record by NPC ID. An unowned ID gets a new record with npcId 0, star 0 and the
    /// player role's level and exp. An owned one returns the stored record. An index missing from
    /// warriors returns default(WarriorSaveData).
    /// </summary>
    public WarriorSaveData GetWarriorByID(ushort iID)
    {
        ushort warriorIndex = GetWarriorIndex(iID);
        if (warriorIndex == 0)
        {
            WarriorSaveData data = new WarriorSaveData();
            data.npcId = 0;
            data.level = Singleton<Role>.Inst.roleData.level;
            data.exp = Singleton<Role>.Inst.roleData.exp;
            data.star = 0;
            return data;
        }
        else if (warriors.ContainsKey(warriorIndex))
        {
            return warriors[warriorIndex];
        }
        return default(WarriorSaveData);
    }

    /// <summary>
    /// Index 0 returns a newly constructed bag record. An owned index returns the stored one, and
    /// any other index gives default(WarriorSaveBagData).
    /// </summary>
    public WarriorSaveBagData GetWarriorBag(ushort warriorIndex)
    {
        if (warriorIndex == 0)
        {
            WarriorSaveBagData data = new WarriorSaveBagData();
            WarriorBagData[] slotEquip = new WarriorBagData[6];
            for (int i = 0; i < 6; i++)
            {
                slotEquip[i].Id = 123;
            }
            return data;
        }
        else if (m_WarriorsBag.ContainsKey(warriorIndex))
        {
            return m_WarriorsBag[warriorIndex];
        }
        return default(WarriorSaveBagData);
    }

    /// <summary>取得武將所請求的包包資料</summary>
    /// <param name="iWarriorIndex">主角的edf ID</param>
    /// <param name="iBagIndex">0~5 auyEquips</param>
    public WarriorBagData GetWarriorBag(ushort iWarriorIndex, int iBagIndex)
    {
        // Index 0 returns a new entry with Id 0. An owned index returns entry iBagIndex of its
        // stored array, which throws when iBagIndex is outside that array. Any other index gives
        // default(WarriorBagData).
        if (iWarriorIndex == 0)
        {
            WarriorBagData data = new WarriorBagData();
            data.Id = 0;
            return data;
        }
        else if (m_WarriorsBag.ContainsKey(iWarriorIndex))
        {
            return m_WarriorsBag[iWarriorIndex].WarriorBagData[iBagIndex];
        }

        return default(WarriorBagData);
    }

    /// <summary>
    /// A slot at or past the end of GemID reads as 0, the value used for an empty slot throughout.
    /// </summary>
    public ushort GetWarriorGemID(ushort iWarriorIndex, int iBagIndex, int iSlotIndex)
    {
        WarriorBagData data = GetWarriorBag(iWarriorIndex, iBagIndex);
        if (iSlotIndex >= data.GemID.Length) return 0;

        return data.GemID[iSlotIndex];
    }

    /// <summary>
    /// Does nothing for an index without a bag. GemID is an array, so the write lands in the array
    /// held by the stored bag entry.
    /// </summary>
    public void SetWarriorGem(ushort iWarriorIndex, int iEquipIndex, int iSlotIndex, ushort iGemId)
    {
        if (m_WarriorsBag.ContainsKey(iWarriorIndex))
        {
            WarriorBagData data = GetWarriorBag(iWarriorIndex, iEquipIndex);
            data.GemID[iSlotIndex] = iGemId;
        }
    }

    /// <summary>
    /// Collects the gem type, effects[0].kind, of every non-empty slot on all six equipment
    /// entries, one list item per gem, so duplicates stay for counting. The local npcId holds the
    /// warrior index returned by GetWarriorIndex.
    /// </summary>
    public List<EGemType> GetWarriorGemTypeList(ushort iHeroId)
    {
        List<EGemType> list = new List<EGemType>();
        ushort npcId = GetWarriorIndex(iHeroId);
        WarriorBagData data;
        for (int i = 0; i < 6; i++)
        {
            data = GetWarriorBag(npcId, i);
            for (int j = 0; j < data.GemID.Length; j++)
            {
                if (data.GemID[j] != 0)
                {
                    ItemData item1;
                    Singleton<Data>.Inst.itemData.TryGetValue(data.GemID[j], out item1);
                    list.Add((EGemType)item1.effects[0].kind);
                }

            }
        }
        return list;
    }

    /// <summary>
    /// Same list, but it leaves out the slot about to receive a gem, so IsHaveSameGemInOtherEquip
    /// counts only the other gems. The skip is tested after the empty check, which does not change
    /// the result.
    /// </summary>
    public List<EGemType> GetWarriorGemTypeList(ushort iHeroId, int iCurEquipIndex, int iCurSlotIndex)
    {
        List<EGemType> list = new List<EGemType>();
        ushort npcId = GetWarriorIndex(iHeroId);
        WarriorBagData data;
        for (int i = 0; i < 6; i++)
        {
            data = GetWarriorBag(npcId, i);
            for (int j = 0; j < data.GemID.Length; j++)
            {
                if (data.GemID[j] != 0)
                {
                    if (i == iCurEquipIndex && j == iCurSlotIndex) continue; //把要求的格子拿掉
                    ItemData item1;
                    Singleton<Data>.Inst.itemData.TryGetValue(data.GemID[j], out item1);
                    list.Add((EGemType)item1.effects[0].kind);
                }

            }
        }
        return list;
    }

    /// <summary>
    /// Returns the gem types on one equipment entry. IDs missing from itemData are logged with a
    /// warning and left out.
    /// </summary>
    public List<EGemType> GetGemOnEquip(ushort iHeroId, int iEquipIndex)
    {
        List<EGemType> list = new List<EGemType>();
        ushort npcId = GetWarriorIndex(iHeroId);
        WarriorBagData data = GetWarriorBag(npcId, iEquipIndex);
        for (int i = 0; i < data.GemID.Length; i++)
        {
            if (data.GemID[i] != 0)
            {
                if (Singleton<Data>.Inst.itemData.ContainsKey(data.GemID[i]))
                {
                    D.Log("iEquipIndex = " + iEquipIndex + ", GemId = " + data.GemID[i]);
                    list.Add((EGemType)Singleton<Data>.Inst.itemData[data.GemID[i]].effects[0].kind);
                }
                else D.LogWarning("無此物品ID(寶石)串檔資料 ID = " + data.GemID[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Returns EGemType.Non when the slot is empty or its gem is not in itemData. The slot index
    /// must lie inside GemID.
    /// </summary>
    public EGemType GetGemTypeOnEquip(ushort iHeroId, int iEquipIndex, int iSlotIndex)
    {
        EGemType gemType = EGemType.Non;
        ushort npcId = GetWarriorIndex(iHeroId);
        WarriorBagData data = GetWarriorBag(npcId, iEquipIndex);
        if (data.GemID[iSlotIndex] != 0)
        {
            if (Singleton<Data>.Inst.itemData.ContainsKey(data.GemID[iSlotIndex]))
            {
                gemType = (EGemType)Singleton<Data>.Inst.itemData[data.GemID[iSlotIndex]].effects[0].kind;
            }
        }

        return gemType;
    }

    /// <summary> 取得已有的寶石屬性陣列(不包含目前準備放寶石的狀態)</summary>
    public List<EGemType> GetGemTypeOnOtherSlot(ushort iHeroId, int iEquipIndex, int iSlotIndex)
    {
        // Like GetGemOnEquip, but it skips iSlotIndex so that a gem being replaced is not counted
        // against itself.
        List<EGemType> list = new List<EGemType>();
        ushort npcId = GetWarriorIndex(iHeroId);
        WarriorBagData data = GetWarriorBag(npcId, iEquipIndex);
        for (int i = 0; i < data.GemID.Length; i++)
        {
            if (i == iSlotIndex) continue;

            if (data.GemID[i] != 0)
            {
                if (Singleton<Data>.Inst.itemData.ContainsKey(data.GemID[i]))
                {
                    D.Log("iEquipIndex = " + iEquipIndex + ", GemId = " + data.GemID[i]);
                    list.Add((EGemType)Singleton<Data>.Inst.itemData[data.GemID[i]].effects[0].kind);
                }
                else D.LogWarning("無此物品ID(寶石)串檔資料 ID = " + data.GemID[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// True when some gem on any of the six entries can be upgraded for its equipment's color, as
    /// judged by EquipGem.IsThisGemCanUpgrad. Entries with Id 0 are skipped with a log.
    /// </summary>
    public bool IsThisHeroCanUpgradGem(ushort iHeroId)
    {
        bool isCan = false;
        ushort npcId = GetWarriorIndex(iHeroId);

        WarriorBagData data;
        ItemData equipItemData;

        for (int i = 0; i < 6; i++)
        {
            data = GetWarriorBag(npcId, i);

            if (data.Id == 0)
            {
                D.Log("無此俠客裝備 = " + data.Id + ", HeroId = " + iHeroId);
                continue;
            }
            else
            {
                if (!Singleton<Data>.Inst.itemData.TryGetValue((ushort)data.Id, out equipItemData))
                {
                    D.LogWarning("無此裝備資料 ID  = " + data.Id);
                }

                // Stops one short of the end, so the last GemID slot is never checked.
                // IsHaveEmptySlot leaves out the same slot for purple and gold colors.
                for (int j = 0; j < data.GemID.Length - 1; j++)
                {
                    if (Singleton<EquipGem>.Inst.IsThisGemCanUpgrad(data.GemID[j], equipItemData.color))
                    {
                        isCan = true;
                        break;
                    }
                }
            }
        }

        return isCan;
    }

    /// <summary>
    /// 該武將是否可派寶石
    /// </summary>
    /// <param name="iHeroId"></param>
    /// <returns></returns>
    public bool IsThisHeroCanInserGem(ushort iHeroId)
    {
        // Returns false at once when the bag holds no gems. Otherwise, for each equipment position
        // 0 to 5, it asks EquipGem for the gems that fit that equipment type. It stops at the
        // first entry that can take one of them without overriding.
        bool isCan = false;
        List<MyBagItem> gemList = new List<MyBagItem>();
        if (Singleton<Bag>.Inst.GetKindAllItem(EItem.Gem).Count == 0)
        {
            return isCan;
        }
        else
        {
            gemList = Singleton<Bag>.Inst.GetKindAllItem(EItem.Gem);
        }
        ushort npcId = GetWarriorIndex(iHeroId);

        WarriorBagData data;

        for (int i = 0; i < 6; i++)
        {
            data = GetWarriorBag(npcId, i);
            // The list from Bag only serves the empty check above, and it is replaced here by the
            // list for this equipment type.
            gemList = Singleton<EquipGem>.Inst.GetGemForEquipType((EEquipType)i); //取得可派裝備的寶石

            if (IsThisEquipCanInserGem(data, gemList))
            {
                isCan = true;
                break;
            }
        }
        return isCan;
    }

    /// <summary> 這件裝備是否可派寶石 </summary>
    /// <param name="iEqupiData"> 裝備資料</param>
    /// <param name="iGemList"> 玩家已持有可派寶石陣列(依裝備類型取得)</param>
    private bool IsThisEquipCanInserGem(WarriorBagData iEqupiData, List<MyBagItem> iGemList)
    {
        // True as soon as one gem in the list fits the entry under the no-override rule of
        // IsThisEquipCanInserGem.
        bool isCan = false;

        for (int i = 0; i < iGemList.Count; i++)
        {
            if (IsThisEquipCanInserGem(iEqupiData, iGemList[i].item.itemId, false))
            {
                isCan = true;
                break;
            }
        }
        return isCan;
    }

    /// <summary>檢察有無武將可進化寶石</summary>
    /// <returns>true有/false無</returns>
    public bool IsHaveHeroCanUpgradGem()
    {
        // Returns false while the role is below level 18. Otherwise it stops at the first key of
        // warriors that IsThisHeroCanUpgradGem accepts.
        bool isCan = false;
        if (Singleton<Role>.Inst.roleData.level < 18)
        {
            return isCan;
        }
        foreach (ushort iHeroId in Singleton<Warrior>.Inst.warriors.Keys)
        {
            if (IsThisHeroCanUpgradGem(iHeroId))
            {
                D.Log("Hero = " + iHeroId + "有寶石可進階");
                isCan = true;
                break;
            }
        }

        return isCan;
    }

    /// <summary>檢察有無武將可鑲嵌寶石</summary>
    /// <returns>true有/false無</returns>
    public bool IsHaveHeroCanInserGem()
    {
        // Same level 18 gate and early stop, using IsThisHeroCanInserGem.
        bool isCan = false;
        if (Singleton<Role>.Inst.roleData.level < 18)
        {
            return isCan;
        }
        foreach (ushort iHeroId in Singleton<Warrior>.Inst.warriors.Keys)
        {
            if (IsThisHeroCanInserGem(iHeroId))
            {
                D.Log("Hero = " + iHeroId + "有寶石可鑲嵌");
                isCan = true;
                break;
            }
        }

        return isCan;
    }

    /// <summary> 如果其他裝備的格子放同樣屬性的寶石是否可以 </summary>
    /// <returns>true 可鑲嵌/false 不可鑲嵌</returns>
    public bool IsHaveSameGemInOtherEquip(ushort iHeroId, ushort iInserGemId, int iCurEquipIndex, int iCurSlotIndex)
    {
        // Returns true when the gem may go in because the hero has no other gem, or none of the
        // same type elsewhere. Dex and Dodge allow one more of their type, so one existing Dodge
        // gem gives true and two give false. For any other type, a gem already present gives
        // false. An ID missing from itemData gives false with a warning.
        List<EGemType> typeList = GetWarriorGemTypeList(iHeroId, iCurEquipIndex, iCurSlotIndex);
        if (typeList.Count == 0) return true;

        int countNum = 0;
        ItemData item;
        if (Singleton<Data>.Inst.itemData.TryGetValue(iInserGemId, out item))
        {
            EGemType iGetWillInsetGemType = (EGemType)item.effects[0].kind;
            foreach (EGemType type in typeList)
            {
                if (type == iGetWillInsetGemType) countNum++;
            }

            if (countNum != 0)
            {
                switch (iGetWillInsetGemType)
                {
                    case EGemType.Dex:
                    case EGemType.Dodge:
                        if (countNum < 2)
                        {
                            return true; //當武將裝備的屬性為命中或閃躲時 可外加存在兩個
                        }
                        else
                        {
                            return false;
                        }
                    default:
                        return false;
                }
            }
            return true;
        }
        else
        {
            Debug.LogWarning("傳入參數( iInserGemId ) 根本沒這東西阿 到底?");
            return false;
        }

    }

    /// <summary> 檢查整身裝備是否有同類型寶石的狀態 </summary>
    public bool IsHaveSameGemInThisEquip(ushort iHeroId, ushort iInserGemId, int iCurEquipIndex)
    {
        // True when any gem on this entry, including the target slot, shares the inserted gem's
        // type. An ID missing from itemData logs a warning and gives false.
        bool isHave = false;
        List<EGemType> typeList = GetGemOnEquip(iHeroId, iCurEquipIndex);
        if (typeList.Count == 0) return isHave;

        ItemData item;
        if (Singleton<Data>.Inst.itemData.TryGetValue(iInserGemId, out item))
        {
            foreach (EGemType type in typeList)
            {
                if ((int)type == item.effects[0].kind) isHave = true;
            }
        }
        else
        {
            D.LogWarning("傳入參數( iInserGemId ) 根本沒這東西阿 到底? Id = " + iInserGemId);
        }

        return isHave;
    }

    /// <summary>
    /// Compares only the target slot. A slot whose type equals the enum's zero value returns false
    /// before the gem is looked up.
    /// </summary>
    public bool IsHaveSameGemInThisSlot(ushort iHeroId, ushort iInserGemId, int iCurEquipIndex, int iCurSlot)
    {
        bool isHave = false;
        EGemType typeGom = GetGemTypeOnEquip(iHeroId, iCurEquipIndex, iCurSlot);
        if (typeGom == 0) return isHave;

        ItemData item;
        if (Singleton<Data>.Inst.itemData.TryGetValue(iInserGemId, out item))
        {
            if ((int)typeGom == item.effects[0].kind)
                isHave = true;
        }
        else
        {
            D.LogWarning("傳入參數( iInserGemId ) 根本沒這東西阿 到底? Id = " + iInserGemId);
        }

        return isHave;
    }

    /// <summary> iInserGemId是否等於方格外的寶石屬性 </summary>
    public bool IsHaveSameGemInOtherSlot(ushort iHeroId, ushort iInserGemId, int iCurEquipIndex, int iCurSlot)
    {
        // Same test as IsHaveSameGemInThisEquip, but it leaves out iCurSlot so that replacing a
        // gem in place does not count as a clash.
        bool isHave = false;
        List<EGemType> typeList = GetGemTypeOnOtherSlot(iHeroId, iCurEquipIndex, iCurSlot);
        if (typeList.Count == 0) return isHave;

        ItemData item;
        if (Singleton<Data>.Inst.itemData.TryGetValue(iInserGemId, out item))
        {
            foreach (EGemType type in typeList)
            {
                if ((int)type == item.effects[0].kind) { isHave = true; break; }
            }
        }
        else
        {
            D.LogWarning("傳入參數( iInserGemId ) 根本沒這東西阿 到底? Id = " + iInserGemId);
        }

        return isHave;
    }

    // <summary> 檢查這個身上的裝備是否有同屬性但比較大的寶石 </summary>
    // <returns> true 找到同屬性更大的 / false 沒找到同屬性更大的
    public bool IsHaveSameGemTypeAndBiggerInThisEquip(WarriorBagData iEquipData, ushort iInserGemId)
    {
        // True when a non-empty slot holds a gem of the same type whose refinedID is strictly
        // lower than the inserted gem's. It uses the ItemData overload of IsGemBiggrInEquipGem, so
        // an equal refinedID does not qualify here.
        bool isBiggerHave = false;
        ItemData gemInserItem;
        if (!Singleton<Data>.Inst.itemData.TryGetValue(iInserGemId, out gemInserItem))
        {
            D.LogWarning("參數iInserGemId 無此物品資料 = " + iInserGemId);
        }
        ItemData gemOnEquipItem;
        for (int i = 0; i < iEquipData.GemID.Length; i++)
        {
            if (iEquipData.GemID[i] == 0) continue; //若此格是空的

            if (Singleton<Data>.Inst.itemData.TryGetValue(iEquipData.GemID[i], out gemOnEquipItem))
            {
                if (gemOnEquipItem.effects[0].kind == gemInserItem.effects[0].kind && IsGemBiggrInEquipGem(gemInserItem, gemOnEquipItem))
                {
                    isBiggerHave = true; break;
                }
            }
        }
        return isBiggerHave;
    }

    /// <summary> 檢查這個身上的裝備是否有存在同類型的寶石 </summary>
    /// <returns> true 找到同類型寶石 / false 沒找到同類型寶石 </returns>
    public bool IsHaveSameGemTypeInThisEquip(WarriorBagData iEquipData, ushort iInserGemId)
    {
        // True when any non-empty slot holds a gem whose effects[0].kind matches the inserted
        // gem's. Slot gems missing from itemData are ignored.
        bool isHave = false;
        ItemData gemInserItem;
        if (!Singleton<Data>.Inst.itemData.TryGetValue(iInserGemId, out gemInserItem))
        {
            D.LogWarning("參數iInserGemId 無此物品資料 = " + iInserGemId);
        }
        ItemData gemOnEquipItem;
        for (int i = 0; i < iEquipData.GemID.Length; i++)
        {
            if (iEquipData.GemID[i] == 0) continue; //若此格是空的

            if (Singleton<Data>.Inst.itemData.TryGetValue(iEquipData.GemID[i], out gemOnEquipItem))
            {
                if (gemOnEquipItem.effects[0].kind == gemInserItem.effects[0].kind)
                {
                    isHave = true; break;
                }
            }
        }
        return isHave;
    }

    //如果改變寶石大小 裝備可掛寶石數盛進裝備色  目前為: 藍1/紫3/金3/黑金4沒鎖 (2013/5/31)
    public bool IsThisEquipCanInserGem(WarriorBagData iEquipData, ushort iInserGem, bool iIsOverride)
    {
        // Gives false unless the entry's Id is in itemData. With iIsOverride, a smaller gem of the
        // same type makes the result true straight away. Otherwise, and in the no-override case,
        // the entry must hold no gem of that type and have an empty slot. Example: a purple entry
        // holding a Power gem cannot take another Power gem without override, but it can take a
        // Dodge gem if one of its checked slots is free.
        bool iBool = false;
        ItemData equipItem;
        if (Singleton<Data>.Inst.itemData.TryGetValue((ushort)iEquipData.Id, out equipItem))
        {
            if (iIsOverride)    //這個屬性不蓋
            {
                if (IsHaveSameGemTypeAndBiggerInThisEquip(iEquipData, iInserGem))    //如果有比較大的直接進去了
                {
                    iBool = true;
                }
                //若沒有
                else if (!IsHaveSameGemTypeInThisEquip(iEquipData, iInserGem) && IsHaveEmptySlot(iEquipData))
                {
                    iBool = true;
                }
            }
            else
            {
                if (!IsHaveSameGemTypeInThisEquip(iEquipData, iInserGem) && IsHaveEmptySlot(iEquipData))
                {
                    iBool = true;
                }
            }
        }
        return iBool;
    }

    /// <summary>
    /// Adds EquipGem.IsGemOverEquipLevel to the no-override rule. A gem judged over the equipment
    /// color's level is refused even when a slot is free.
    /// </summary>
    public bool IsThisEquipCanInserGemNotOverRide(WarriorBagData iEquipData, ushort iInserGem)
    {
        bool iBool = false;
        ItemData equipItem;
        if (Singleton<Data>.Inst.itemData.TryGetValue((ushort)iEquipData.Id, out equipItem))
        {
            if (!Singleton<EquipGem>.Inst.IsGemOverEquipLevel(equipItem.color, iInserGem))
            {
                if (!IsHaveSameGemTypeInThisEquip(iEquipData, iInserGem) && IsHaveEmptySlot(iEquipData))
                {
                    iBool = true;
                }
            }
        }
        return iBool;
    }

    /// <summary>
    /// Which slots count depends on the equipment color. Purple, Gold and GoldOne check every GemID
    /// slot but the last. Blue checks only slot 0. Other colors never report a free slot. Example:
    /// with four GemID slots, a purple entry checks slots 0 to 2.
    /// </summary>
    public bool IsHaveEmptySlot(WarriorBagData iEquipData)
    {
        bool isHave = false;
        ItemData equipItem;
        if (Singleton<Data>.Inst.itemData.TryGetValue((ushort)iEquipData.Id, out equipItem))
        {
            //如果改變寶石大小 裝備可掛寶石數盛進裝備色  目前為: 藍1/紫3/金3/黑金4沒鎖 (2013/5/31)
            switch (equipItem.color)
            {
                case EItemColor.Purple:
                case EItemColor.Gold:
                case EItemColor.GoldOne:
                    for (int i = 0; i < iEquipData.GemID.Length - 1; i++)
                    {
                        if (iEquipData.GemID[i] == 0)
                        {
                            isHave = true;
                            break;
                        }
                    }
                    break;

                case EItemColor.Blue:
                    if (iEquipData.GemID[0] == 0) isHave = true;
                    break;

                default:
                    break;
            }
        }
        return isHave;
    }

    /// <summary>
    /// Looks up both IDs and compares effects[0].refinedID. Equal values count as bigger, so this
    /// is a greater-or-equal test. A missing ID gives false with a warning.
    /// </summary>
    public bool IsGemBiggrInEquipGem(ushort iInserGem, ushort iOnEquipGem)
    {
        ItemData gemInserItem;
        if (!Singleton<Data>.Inst.itemData.TryGetValue(iInserGem, out gemInserItem)) //參數檢查
        {
            Debug.LogWarning("傳入參數( iInserGem ) 根本沒這東西阿 到底?");
            return false;
        }
        ItemData gemOnEquipItem;
        if (!Singleton<Data>.Inst.itemData.TryGetValue(iOnEquipGem, out gemOnEquipItem)) //參數檢查
        {
            Debug.LogWarning("傳入參數( iOnEquipGem ) 根本沒這東西阿 到底?");
            return false;
        }
        if (gemInserItem.effects[0].refinedID == gemOnEquipItem.effects[0].refinedID) //等價就當他更大
        {
            return true;
        }

        return (gemInserItem.effects[0].refinedID > gemOnEquipItem.effects[0].refinedID);
    }

    /// <summary>
    /// Strict comparison, unlike the ushort overload, so equal refinedID gives false.
    /// </summary>
    public bool IsGemBiggrInEquipGem(ItemData iInserGem, ItemData iOnEquipGem)
    {
        return (iInserGem.effects[0].refinedID > iOnEquipGem.effects[0].refinedID);
    }

    /// <summary>
    /// False when either ID is missing from itemData. Otherwise it compares the effects[0].kind of
    /// the two gems.
    /// </summary>
    public bool IsGemSameType(ushort iInserGemId, ushort iOnEquipGemId)
    {
        ItemData gemInserItem;
        if (!Singleton<Data>.Inst.itemData.TryGetValue(iInserGemId, out gemInserItem)) //參數檢查
        {
            Debug.LogWarning("傳入參數( iInserGem ) 根本沒這東西阿 到底?");
            return false;
        }
        ItemData gemOnEquipItem;
        if (!Singleton<Data>.Inst.itemData.TryGetValue(iOnEquipGemId, out gemOnEquipItem)) //參數檢查
        {
            Debug.LogWarning("傳入參數( iOnEquipGem ) 根本沒這東西阿 到底?");
            return false;
        }

        return (gemInserItem.effects[0].kind == gemOnEquipItem.effects[0].kind);
    }


    /// <summary>
    /// Warns when the sprite count is not 3 but carries on. It walks the sprites and reads iGemIDs
    /// at the same position, so the ID array must be at least as long. An empty ID hides its
    /// sprite, and any other ID shows it tinted by gem type.
    /// </summary>
    public void SetGemIcon(ushort[] iGemIDs, UISprite[] iGemIcons)
    {
        if (iGemIcons.Length != 3)
        {
            Debug.LogWarning("傳入的寶石UISprite數量炫砲 = " + iGemIcons.Length);
        }
        for (int i = 0; i < iGemIcons.Length; i++)
        {
            if (iGemIDs[i] != 0)
            {
                iGemIcons[i].SetActive(true);
                iGemIcons[i].color = GetGemColor(iGemIDs[i]);
            }
            else iGemIcons[i].SetActive(false);

        }
    }

    /// <summary>
    /// Unlisted types stay black. Channels are written as 0 to 255 over 255 to fit Unity's 0 to 1
    /// Color range, so 190f / 255f is about 0.745.
    /// </summary>
    private Color GetGemColor(ushort iItemId)
    {
        Color gemColor = Color.black;
        ItemData item;
        Singleton<Data>.Inst.itemData.TryGetValue(iItemId, out item);
        EGemType gemID = (EGemType)item.effects[0].kind;
        switch (gemID)
        {
            case EGemType.Power:
                gemColor = new Color(255f / 255f, 190f / 255f, 0f / 255f, 255f / 255f);  //重楽補氣寶石	力量
                break;
            case EGemType.Agi:
                gemColor = new Color(19f / 255f, 0f / 255f, 250f / 255f, 255f / 255f);  //珊瑚補氣寶石	敏捷
                break;
            case EGemType.Str:
                gemColor = new Color(249f / 255f, 192f / 255f, 137f / 255f, 255f / 255f);  //月見草補氣寶石	耐力
                break;
            case EGemType.Qimai:
                gemColor = new Color(253f / 255f, 1f, 1f, 255f / 255f);  //月光石補氣寶石	氣脈
                break;
            case EGemType.Potential:
                gemColor = new Color(209f / 255f, 30f / 255f, 238f / 255f, 255f / 255f);  //天心石	潛力
                break;
            case EGemType.Dex:
                gemColor = new Color(238f / 255f, 30f / 255f, 69f / 255f, 255f / 255f);  //火葵 	命中值
                break;
            case EGemType.Dodge:
                gemColor = new Color(30f / 255f, 238f / 255f, 195f / 255f, 255f / 255f);  //浮葉 	迴避值
                break;
            case EGemType.Cri:
                gemColor = new Color(255f / 255f, 73f / 255f, 238f / 255f, 255f / 255f);  //麒麟花 	暴擊值
                break;
            case EGemType.DefCri:
                gemColor = new Color(182f / 255f, 182f / 255, 182f / 255f, 255f / 255f);  //夢冥墨 	防暴擊
                break;
            case EGemType.Speed:
                gemColor = new Color(9f / 255f, 112f / 255f, 238f / 255f, 255f / 255f);  //夜瀧蘭	速度
                break;
            default:
                break;
        }
        return gemColor;
    }

    /// <summary>set warriorBag data</summary>
    /// <param name="iBagIndex">0~5 equipsAy</param>
    public void SetWarriorBag(ushort iWarriorIndex, int iBagIndex, WarriorBagData iWarriorBagData)
    {
        // Replaces entry iBagIndex in the stored array. An index without a bag is ignored, and an
        // out-of-range iBagIndex throws.
        if (m_WarriorsBag.ContainsKey(iWarriorIndex))
        {
            m_WarriorsBag[iWarriorIndex].WarriorBagData[iBagIndex] = iWarriorBagData;
        }
    }

    /// <summary>
    /// Returns the three fighting skills for a warrior, cached per account in Setting. The last
    /// entry of accounts is taken as the current role, so an empty list gives index -1 and throws.
    /// The key is loginServerId * 1000 + warriorIndex, cast to ushort. Server 12 with index 7 gives
    /// 12007, while server 70 with index 7 gives 70007, which wraps to 4471. On a miss the skills
    /// are built from hero data, stored, and the stored array is returned.
    /// </summary>
    public ushort[] GetFightingSkillData(ushort iWarriorIndex)
    {
        int iRoleIndex = Singleton<Setting>.Inst.accounts.Count - 1; //取得目前角色陣列索引
        ushort iKeyID = (ushort)(Singleton<Role>.Inst.loginServerId * 1000 + iWarriorIndex);
        if (Singleton<Setting>.Inst.accounts[iRoleIndex].m_WarriorsFightingSkill.ContainsKey(iKeyID))
        {
            return Singleton<Setting>.Inst.accounts[iRoleIndex].m_WarriorsFightingSkill[iKeyID].m_FightingSkill;
        }
        else
        {
            c_FightingSkillData iFSData = new c_FightingSkillData();
            WarriorSaveData iWarriorData = GetWarrior(iWarriorIndex);
            int iSkillIndex = 0;
            // Slots 0 and 1 take SkillIDs[0] and SkillIDs[1], and slot 2 takes SkillIDs[3],
            // passing over index 2.
            for (int i = 0; i < 3; i++)
            {
                #region 替換關秦加法技能

                if (i == 2)	//這是護體
                {
                    iSkillIndex = 3;
                }
                else
                {
                    iSkillIndex = i;
                }

                iFSData.m_FightingSkill[i] = Singleton<Data>.Inst.m_HeroData[(byte)iWarriorData.npcId].SkillIDs[iSkillIndex];

                #endregion
            }
            // Add runs only after ContainsKey failed, so the key is new here.
            Singleton<Setting>.Inst.accounts[iRoleIndex].m_WarriorsFightingSkill.Add(iKeyID, iFSData);
            return iFSData.m_FightingSkill;
        }
    }

    /// <summary>
    /// Only replaces a record already in warriors; new indexes go through AddWarrior. A
    /// fighting-power message is shown when the new Fighting exceeds the old one, the scene is
    /// Lobby or Multiplayer, and UIStageInfo is not visible.
    /// </summary>
    public void SetWarriorData(ushort iIndex, WarriorSaveData iData)
    {
        bool iBool = false;
        if (Singleton<Warrior>.Inst.warriors.ContainsKey(iIndex))
        {
            bool iIsLobby = false;
            if (Main.state == EScene.Lobby || Main.state == EScene.Multiplayer)
            {
                iIsLobby = true;
            }
            //如果是在關卡內，不顯示
            if (UIs.Visible<UIStageInfo>())
            {
                iIsLobby = false;
            }

            // The comparison reads the old record, so it must run before the replacement below.
            if (iData.Fighting > Singleton<Warrior>.Inst.GetWarrior(iIndex).Fighting && iIsLobby)
            {
                iBool = true;
            }
        }

        if (warriors.ContainsKey(iIndex))
        {
            //增加武將LOG
            {
                D.Log("------------替換角色資料-------------");
                // The log reads trainningValue[0] to [2] of both records, so each record needs at
                // least three training values.
                D.Log("(更換前)角色ID: " + warriors[iIndex].npcId + " ; 角色索引位置: " + iIndex + " ; 角色等級: " + warriors[iIndex].level + " 角色數值 : (血氣)" + warriors[iIndex].trainningValue[0] + " (外功) " + warriors[iIndex].trainningValue[1] + " (內功) " + warriors[iIndex].trainningValue[2]);
                warriors[iIndex] = iData;
                D.Log("(更換後)角色ID: " + warriors[iIndex].npcId + " ; 角色索引位置: " + iIndex + " ; 角色等級: " + warriors[iIndex].level + " 角色數值 : (血氣)" + warriors[iIndex].trainningValue[0] + " (外功) " + warriors[iIndex].trainningValue[1] + " (內功) " + warriors[iIndex].trainningValue[2]);
                D.Log("-------------------------");
                if (iBool)
                {
                    UIs.GetUI<UIMessage>().Fighting(iData.npcId, default(Vector3));
                }
            }
        }
    }

    

    /// <summary>
    /// param must be a boxed ushort, because the unboxing cast needs that exact type. True closes
    /// the buy window, then runs the VIP, price, bag-space and purchase-count checks, and sends a
    /// BuyWarrior consume request for the offer chosen by DirectPurchaseUpdate. False opens the
    /// role info screen for the ID.
    /// </summary>
    public void QueryBuyWarriorCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();

        // Unboxing runs before the switch, so every result needs a ushort param.
        ushort id = (ushort)param;
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                UIs.CloseUI<UIBuy_interface>();
		        // A VIP level below 1 is refused with a centre message before the price is
		        // checked.
		        if (Singleton<Role>.Inst.roleData.vip < 1)
		        {
			        UIs.AddCenterMessage(Text.Get(620037), false);
			        return;
		        }
                if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, m_DirectPurchaseMoney, true)) return;
                if (Singleton<Bag>.Inst.IsBagFull())
                {
                    UIs.AddCenterMessage(Text.Get(586), false);
                    return;
                }
                byte num;
                Mall.UIConsumerData data;

                VipData iVipData = Singleton<Data>.Inst.vipData[(ushort)Singleton<Role>.Inst.roleData.vip];
                num = iVipData.eventExtraCount[5];
                data = Singleton<Mall>.Inst.uiConsumer[EUISell.BuyWarrior];
                // The allowance is the VIP table's eventExtraCount[5] minus the purchases Mall has
                // already counted. An allowance of 3 with 3 used leaves 0 and blocks the request.
                if (num - data.count <= 0)
                {
                    //---顯示當已經沒有次數了
                    UIs.AddCenterMessage(Text.Get(21053), false);
                    return;
                }
                D.Log("-------送購買協定拉--------");
                UIConsumerParams[] uiConsumerParam = new UIConsumerParams[] 
                {
                    new UIConsumerParams((byte)m_DirectPurchaseIndex, 0)                
                };
                // Sends the gashapon index as the only parameter, with count 1 and the stored
                // price.
                Singleton<Mall>.Inst.Send_UIConsume(EUISell.BuyWarrior, (byte)1, m_DirectPurchaseMoney, uiConsumerParam);
                D.Log("----------俠客ID: " + m_DirectPurchaseID +
                          " , DataIndex: " + m_DirectPurchaseIndex +
                          " , 金額: " + m_DirectPurchaseMoney+"-----------");
                break;
            case UICheckBox.ECheckResult.False:
                UIs.OpenUI<UIRoleMoreInfo>(true, ERoleMoreInfo.UIMoreInfo, (int)id);
                break;
        }
    }

    /// <summary>邀請入陣回呼(type-30)</summary>
    public void InviteWarriorCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // On True, param is taken as the NPC ID of the hero to invite. An ID already owned logs
        // and returns. An unowned ID is sent to the server in a packet holding only that ID. False
        // and other results do nothing after the dialog closes.
        UIs.CloseUI<UICheckBox>();
        
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                UIs.CloseUI<UIBuy_interface>();
                ushort value = (ushort)param; //為值不是String
                if (Singleton<Warrior>.Inst.GetWarriorIndex(value) != 0)
                {
                    D.Log("---------增加俠客: " + value + " 已有-------------");
                    return;
                }
                else
                {
                    Packet pk = new Packet();
                    pk.Add(value);
                    ClientSocket.Send(8, 23, pk, true, true);
                    return;
                }
            case UICheckBox.ECheckResult.False:
                return;
            default: break;
        }
    }




    /// <summary>
    /// Inserts or replaces the record, then maps its npcId back to the index through
    /// SetWarriorIndex, which skips NPC IDs not in m_HeroData.
    /// </summary>
    public void AddWarrior(ushort warriorIndex, WarriorSaveData warriorSaveData)
    {
        if (!warriors.ContainsKey(warriorIndex))
        {
            warriors.Add(warriorIndex, warriorSaveData);
        }
        else
        {
            warriors[warriorIndex] = warriorSaveData;
        }
        SetWarriorIndex(warriors[warriorIndex].npcId, warriorIndex);
    }

    /// <summary>
    /// Inserts or replaces the whole bag record for the index.
    /// </summary>
    public void AddWarriorBag(ushort warriorIndex, WarriorSaveBagData iWarriorSaveBagData)
    {
        if (!m_WarriorsBag.ContainsKey(warriorIndex))
        {
            m_WarriorsBag.Add(warriorIndex, iWarriorSaveBagData);
        }
        else
        {
            m_WarriorsBag[warriorIndex] = iWarriorSaveBagData;
        }
    }

    /// <summary>
    /// Stores value and num for one attribute of one NPC. It creates the inner map on first use and
    /// replaces any earlier pair for that attribute.
    /// </summary>
    public void AddExtraAttribute(ushort npcId, EAttributeEffect attribute, int value, byte num)
    {
        WarriorExtraAttributeValue extraAttributeValue = new WarriorExtraAttributeValue();
        extraAttributeValue.value = value;
        extraAttributeValue.num = num;

        if (!warriorExtraAttribute.ContainsKey(npcId))
        {
            Dictionary<EAttributeEffect, WarriorExtraAttributeValue> extraAttributeDic = new Dictionary<EAttributeEffect, WarriorExtraAttributeValue>();
            extraAttributeDic.Add(attribute, extraAttributeValue);

            warriorExtraAttribute.Add(npcId, extraAttributeDic);
        }
        else if (warriorExtraAttribute[npcId].ContainsKey(attribute))
        {
            warriorExtraAttribute[npcId][attribute] = extraAttributeValue;
        }
        else
        {
            warriorExtraAttribute[npcId].Add(attribute, extraAttributeValue);
        }
    }

    /// <summary>
    /// Returns the stored num, not the value. It returns 0 when either the NPC or the attribute is
    /// missing.
    /// </summary>
    public byte GetExtraAttribute(ushort npcId, EAttributeEffect attribute)
    {
        byte value = 0;

        if (!warriorExtraAttribute.ContainsKey(npcId)) return value;
        if (!warriorExtraAttribute[npcId].ContainsKey(attribute)) return value;

        value = warriorExtraAttribute[npcId][attribute].num;

        return value;
    }

    /// <summary>
    /// Ignores unknown indexes. It leaves m_WarriorsBag, warriorsCoin and any extra attributes for
    /// the NPC in place.
    /// </summary>
    public void RemoveWarrior(ushort warriorIndex)
    {
        if (!warriors.ContainsKey(warriorIndex))
        { return; }
        // Drops the NPC ID from the reverse index before the record is removed, while its NPC ID
        // is still readable.
        warriorsIndex.Remove(warriors[warriorIndex].npcId);
        warriors.Remove(warriorIndex);
    }

    /// <summary>
    /// Selects which branch of SetWarriorAttribute runs.
    /// </summary>
    public enum EWarriorAttribute : byte { LvExp, SkillLv, Star, GemLv, FlyLv }

    /// <summary>
    /// paramList must hold values boxed as the exact types unboxed here: ushort level and uint exp
    /// for LvExp, and byte for Star and SkillLv. An int literal such as 3 for star throws
    /// InvalidCastException. Unknown indexes are ignored, and a skill index outside 1 to 7 returns
    /// without writing back. The record is read, changed and stored again under the same index.
    /// </summary>
    public void SetWarriorAttribute(EWarriorAttribute kind, ushort warriorIndex, params object[] paramList)
    {
        if (!warriors.ContainsKey(warriorIndex))
        { return; }

        WarriorSaveData warriorSaveData = warriors[warriorIndex];
        bool iIntroLevelUp = false; //if符合角色是否顯示提示

        switch (kind)
        {
            case EWarriorAttribute.LvExp://LvExp
                ushort iPreLev = warriorSaveData.level; //store the level before update
                warriorSaveData.level = (ushort)paramList[0];
                warriorSaveData.exp = (uint)paramList[1];
                break;

            case EWarriorAttribute.SkillLv://SkillLv
                if (!CheckWarriorSkillIndex((byte)paramList[0]))
                { return; }
                break;

            case EWarriorAttribute.Star://Star
                warriorSaveData.star = (byte)paramList[0];
                break;

            case EWarriorAttribute.GemLv://GemLv
                break;

            case EWarriorAttribute.FlyLv://FlyLv
                break;
        }
        warriors[warriorIndex] = warriorSaveData;
        if (iIntroLevelUp)
        {
            HintForLvUp = true;
            HintForMainUI = true;
            iIntroLevelUp = false;
        }
    }

    /// <summary>更新熱鍵</summary>
    public void SetWarriorHotKey(ushort warriorIndex, Packet packet)
    {
        if (!warriors.ContainsKey(warriorIndex))
        { return; }

        WarriorSaveData WarriorSaveData = warriors[warriorIndex];
        warriors[warriorIndex] = WarriorSaveData;
    }

    public bool HaveWarrior()
    {
        if (warriors.Count > 0)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Answers through warriorsIndex, so an NPC whose ID SetWarriorIndex rejected reads as not
    /// owned.
    /// </summary>
    public bool HaveWarrior(ushort npcId)
    {
        if (warriorsIndex.ContainsKey(npcId))
        {
            return true;
        }
        return false;
    }

    /// <summary>檢查主角是否有小紅點要顯示</summary>
    public bool EnhanceHaveRedDot()
    {
        //不啟用小紅點判斷 true 只判斷武將入口按鈕的紅點是否顯示
        if (!HintForMainUI)
        {
            return false;
        }

        //判斷是否有等級超過10等以上的武將
        foreach (int key in warriors.Keys)
        {
            if (warriors[key].level >= 11)
            {
            }
        }
        return false;
    }

    /// <summary>武將是否有需要升階 => 增加</summary>
    public bool WarriorHaveRedDot()
    {
        // True when some NPC in warriorsCoin has enough coins for its next star step. When that
        // step needs an item, the bag must also hold at least 5 of item 31042. Example: a 2-star
        // hero's step costs 50, so 60 coins gives true. A 4-star hero's step costs 150 and also
        // needs the items.
        foreach(ushort npcId in warriorsCoin.Keys)
        {
            ushort currentCoin = GetWarriorCoin(npcId);
            ushort nextCoin = GetWarriorNextCoin(npcId);
            bool nextNeedItem = WarriorNextNeedItem(npcId);
            if (nextCoin > 0 && currentCoin >= nextCoin)
            {
                if (!nextNeedItem || Singleton<Bag>.Inst.GetItemCount(31042) >= 5)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Comparer for List.Sort over warrior indexes: higher level first, then higher exp, then
    /// higher NPC ID, and a negative result means a goes first. Indexes not in warriors compare
    /// equal to anything. Example: levels 30 and 25 give -1, which places the level 30 warrior
    /// first.
    /// </summary>
    public int SortWarriorList(ushort a, ushort b)
    {
        if (!Singleton<Warrior>.Inst.warriors.ContainsKey(a))
        { return 0; }
        if (!Singleton<Warrior>.Inst.warriors.ContainsKey(b))
        { return 0; }
        if (a == b)
        { return 0; }
        if (Singleton<Warrior>.Inst.warriors[a].level < Singleton<Warrior>.Inst.warriors[b].level)
        {
            return 1;
        }
        if (Singleton<Warrior>.Inst.warriors[a].level > Singleton<Warrior>.Inst.warriors[b].level)
        {
            return -1;
        }
        if (Singleton<Warrior>.Inst.warriors[a].level == Singleton<Warrior>.Inst.warriors[b].level)
        {
            if (Singleton<Warrior>.Inst.warriors[a].exp > Singleton<Warrior>.Inst.warriors[b].exp)
            {
                return -1;
            }
            if (Singleton<Warrior>.Inst.warriors[a].exp < Singleton<Warrior>.Inst.warriors[b].exp)
            {
                return 1;
            }
            if (Singleton<Warrior>.Inst.warriors[a].npcId > Singleton<Warrior>.Inst.warriors[b].npcId)
            {
                return -1;
            }
            if (Singleton<Warrior>.Inst.warriors[a].npcId < Singleton<Warrior>.Inst.warriors[b].npcId)
            {
                return 1;
            }
            return 0;
        }
        return 0;
    }

    /// <summary>
    /// Rebuilds the coin map with 0 for every NPC key of npcData up to 500. Larger IDs get no
    /// entry.
    /// </summary>
    public void ResetWarriorCoin()
    {
        warriorsCoin.Clear();
        foreach(ushort npcId in Singleton<Data>.Inst.npcData.Keys)
        {
            if (npcId > 500) continue;
            warriorsCoin.Add(npcId, 0);
        }
    }

    /// <summary>
    /// Returns 0 for NPC IDs without an entry.
    /// </summary>
    public ushort GetWarriorCoin(ushort npcId)
    {
        return (warriorsCoin.ContainsKey(npcId)) ? warriorsCoin[npcId] : (ushort)0;
    }

    /// <summary>
    /// Returns the coin cost of the next star step by current star, where stars 1 to 4 give 20, 50,
    /// 100 and 150. Star 0, star 5 and above, and NPCs whose record's npcId is not in npcData give
    /// 0, which WarriorHaveRedDot treats as no step.
    /// </summary>
    public ushort GetWarriorNextCoin(ushort npcId)
    {
        WarriorSaveData wd = GetWarrior(GetWarriorIndex(npcId));
        if (Singleton<Data>.Inst.npcData.ContainsKey(wd.npcId))
        {
            switch (wd.star)
            {
                // => 增加costCoin
                case 1:
                    return 20;
                case 2:
                    return 50;
                case 3:
                    return 100;
                case 4:
                    return 150;
                default:
                    return 0;
            }
        }
        else if (Singleton<Data>.Inst.npcData.ContainsKey(npcId))
        {
            return 0;
        }
        return 0;
    }

    /// <summary>
    /// True only for a record at star 4 whose npcId is in npcData.
    /// </summary>
    public bool WarriorNextNeedItem(ushort npcId)
    {
        WarriorSaveData wd = GetWarrior(GetWarriorIndex(npcId));
        if (Singleton<Data>.Inst.npcData.ContainsKey(wd.npcId))
        {
            if (wd.star == 4)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Ignores NPC IDs not in npcData, then stores the new total. When showMessage is set and the
    /// total rose, a system chat line reports the gain, so going from 30 to 45 reports 15. A first
    /// entry counts up from 0.
    /// </summary>
    public void SetWarriorCoin(ushort warriorNpcId, ushort coin, bool showMessage = true, bool updateRedDot = true)
    {
        if (!Singleton<Data>.Inst.npcData.ContainsKey(warriorNpcId)) return;

        ushort oldValue = 0;
        if (!warriorsCoin.ContainsKey(warriorNpcId))
        {
            warriorsCoin.Add(warriorNpcId, coin);
        }
        else
        {
            oldValue = warriorsCoin[warriorNpcId];
            warriorsCoin[warriorNpcId] = coin;
        }

        if (showMessage && coin > oldValue)
        {
            ChatData data = new ChatData();
            data.channel = EChannel.System;
            data.RoleMessage = string.Format(Text.Get(843), Function.GetNpcName(warriorNpcId, false) + Text.Get(1016), coin - oldValue);
            Singleton<Chat>.Inst.AddMessage(data);
        }
    }

    /// <summary>
    /// Returns default(DeploySaveData) when the index is missing.
    /// </summary>
    public DeploySaveData GetDeploy(byte deployIndex)
    {
        if (deploys.ContainsKey(deployIndex))
        {
            return deploys[deployIndex];
        }
        return default(DeploySaveData);
    }

    /// <summary>
    /// Sets the deploy data that ResetTeam, Query_PlayerPowerValue, Calculate and GETLeaderADD
    /// read.
    /// </summary>
    public void SetWLDeploy(DeploySaveData deploySaveData)
    {
        m_DeploySaveData = deploySaveData;
    }

    public void SetDeploy(byte deployIndex, DeploySaveData deploySaveData)
    {
    }

    public bool IsDeployWarrior(byte deployIndex, ushort warriorIndex)
    {
        return false;
    }

    public bool IsDeployGuardsWarrior(byte deployIndex, ushort warriorIndex)
    {
        return true;
    }

    public bool IsDeployBackupsWarrior(byte deployIndex, ushort warriorIndex)
    {
        return false;
    }

    public bool AddDeployWarrior(byte deployIndex, ushort warriorIndex)
    {
        if (!deploys.ContainsKey(deployIndex))
        {
            return false;
        }

        if (!warriors.ContainsKey(warriorIndex))
        {
            return false;
        }

        if (IsDeployWarrior(deployIndex, warriorIndex))
        {
            return false;
        }

        DeploySaveData deploySaveData = deploys[deployIndex];
        bool result = false;

        if (result)
        {
            SetDeploy(deployIndex, deploySaveData);
        }
        return result;
    }

    public bool RemoveDeployWarrior(byte deployIndex, ushort warriorIndex)
    {
        if (!deploys.ContainsKey(deployIndex))
        {
            return false;
        }

        DeploySaveData deploySaveData = deploys[deployIndex];
        bool result = false;

        if (result)
        {
            SetDeploy(deployIndex, deploySaveData);
        }
        return result;
    }

    public int GetGuardIndex(ushort npcId)
    {
        return -1;
    }

    public int GetBackupIndex(ushort npcId)
    {
        return -1;
    }

    public uint GetDeployScore(byte deployIndex)
    {
        uint score = 0;

        return score;
    }

    /// <summary>
    /// The leader is slot 0 of the chosen team, indexed by the enum value and cast to ushort.
    /// </summary>
    public string GETLeaderADD(ETeamIndex iTeamIndex)
    {
        ushort iLeaderID = (ushort)m_DeploySaveData.teamInfo[(int)iTeamIndex].HeroIDAy[0];
        return GETLeaderADD(iLeaderID);
    }

    /// <summary>
    /// 回傳 - 領隊能力說明文字
    /// </summary>
    /// <param name="iHeroID">英雄id</param>
    /// <returns>文字說明</returns>
    public string GETLeaderADD(ushort iHeroID)
    {
        // Builds the leader bonus text for a hero, and returns an empty string when the hero's
        // byte ID is not in m_HeroData. GetCaptainEffect fills two effects for the warrior's star.
        // The first is always shown, and from star 4 up the second is appended after " ; ". An
        // unowned hero is read through GetWarriorByID with star 0, so it shows only the first
        // effect.
        string retStr = string.Empty;

        WarriorSaveData warrior = GetWarriorByID(iHeroID);
        HeroData iHero = null;
        if (Singleton<Data>.Inst.m_HeroData.ContainsKey((byte)iHeroID))
        {
            iHero = Singleton<Data>.Inst.m_HeroData[(byte)iHeroID];
            AttributeEffect[] aes = new AttributeEffect[2];
            iHero.GetCaptainEffect(ref aes, warrior.star);
            //領導能力-屬性加成
            retStr = Extension.GetAttributeText(aes[0], "[FCFAD2]");
            if (warrior.star >= 4)
            {
                retStr += (" ; " + Extension.GetAttributeText(aes[1], "[FCFAD2]"));
            }
        }

        return retStr;
    }

    /// <summary>
    /// Picks a text ID per equipment kind. Any other kind asks Text for ID 0.
    /// </summary>
    public string GetEqupiTitle(EItem iKind)
    {
        uint itemID = 0;
        switch (iKind)
        {
            case EItem.SpecialWeapon:
                itemID = 700072u;
                break;

            case EItem.HeavyWeapon:
                itemID = 700074u;
                break;

            case EItem.Necklace:
                itemID = 700077u;
                break;

            case EItem.Accessory:
                itemID = 700073u;
                break;

            case EItem.Clothes:
                itemID = 700076u;
                break;

            case EItem.Ring:
                itemID = 700075u;
                break;
        }

        return Text.Get(itemID);
    }

    /// <summary>
    /// Accepts 1 to 7 inclusive, so 0 and 8 are rejected.
    /// </summary>
    public bool CheckWarriorSkillIndex(byte skillIndex)
    {
        return (skillIndex > 0 && skillIndex <= 7);
    }
    /// <summary>佔存, 柱存 string使用.</summary>
    private StringBuilder TmpStr = new StringBuilder();
    /// <summary>已有Effects,加成的Effects</summary>
    private Dictionary<EAttributeEffect, ushort> TotalEffects = new Dictionary<EAttributeEffect, ushort>();

    /// <summary>取得英雄的額外效果</summary>
    /// <param name="iHeroID">英雄ID</param>
    /// <param name="iRelationIndex">指定緣分索引(0-4), -1為實際上陣緣分</param>
    /// <returns>形如 : [專屬一] 屬性[三] +5.00%\n[專屬二] 屬性[二] +6.00%\n[專屬三] 屬性[一] +7.00%\n</returns>
    public string GetRelationExtraEffectDescription(byte iHeroID, int iRelationIndex = -1)
    {
        // Builds a relation bonus line for a hero, empty for an unowned hero or one without hero
        // data. Ranks per relation come from FightFormula.GetRelationEffective. With -1 every
        // ranked relation counts, otherwise only iRelationIndex. Effects are summed by kind: ranks
        // [2, 0, 1] read tables [0][2] and [2][1], and two effects of one kind worth 5 and 3 show
        // as one worth 8. The header uses text 21133 for -1, or 21132 with the summed rank.
        int iSumRank = 0;
        WarriorSaveData warrior = GetWarriorByID(iHeroID);

        if (warrior.npcId == 0 || Singleton<Data>.Inst.m_HeroData.ContainsKey((byte)warrior.npcId) == false)
			return string.Empty;

		// The extra-effect table is converted only once, guarded by the flag in Data.
		if (Singleton<Data>.Inst.bChangeRelationEffect == false)
			Singleton<Data>.Inst.ChangeRelationExtraEffect();

        //重置佔存 & 總和計算
        TmpStr.Length = 0;
        // TmpStr and TotalEffects are fields reused by every call, so both are emptied before
        // building.
        TotalEffects.Clear();

        byte[] RankAy = FightFormula.GetRelationEffective(ref warrior);

        for (int i = 0; i < RankAy.Length; i++)
        {
            // With a specific index, all other relations are skipped, while -1 keeps them all.
            if (i != iRelationIndex && iRelationIndex != -1) continue;

            if (RankAy[i] == 0) continue;

            // An out-of-range relation or rank is logged and skipped instead of throwing.
            if (i >= Singleton<Data>.Inst.m_RelationExtraEffect.Length || RankAy[i] >= Singleton<Data>.Inst.m_RelationExtraEffect[i].Length)
            {
                D.LogError("Relation Extra Effect Error: Index: {0}, RankSum: {1}", i, RankAy[i]);
                continue;
            }

            RelationExtraEffect iRelE = Singleton<Data>.Inst.m_RelationExtraEffect[i][RankAy[i]];
            // The rank is added before the null check, so a null table entry still counts toward
            // the header's sum.
            iSumRank += RankAy[i];

            if (iRelE == null)
                continue;

            for (int j = 0; j < iRelE.m_AttrEffects.Length; j++)
            {
                if (!TotalEffects.ContainsKey(iRelE.m_AttrEffects[j].kind))
                    TotalEffects.Add(iRelE.m_AttrEffects[j].kind, 0);
                // The sum is a ushort, so it wraps past 65535.
                TotalEffects[iRelE.m_AttrEffects[j].kind] += iRelE.m_AttrEffects[j].value;
            }
        }

        if (iRelationIndex == -1)
        {
            TmpStr.Append("[FCFAD2]" + Text.Get(21133) + "[-]");
        }
        else
        {
            TmpStr.Append("[FCFAD2]" + string.Format(Text.Get(21132), iSumRank) + "[-]    ");
        }

        foreach (var totalAttr in TotalEffects)
        {
            AttributeEffect attEffect = new AttributeEffect(totalAttr.Key, totalAttr.Value);
            TmpStr.Append(Extension.GetAttributeText(attEffect, "[FCFAD2]"));
            TmpStr.Append("  ");
        }

        return TmpStr.ToString();
    }
}
