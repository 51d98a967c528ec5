/*
 * Collects static helpers for a Unity game. They turn IDs from the Data.Inst tables into asset
 * names, localized text and colors, answer bag and hero questions through Bag.Inst and
 * Warrior.Inst, evaluate numbered formulas, read and write bit flags, and place or clone NGUI
 * objects. Several paths chain together: equipment and upgrade checks price their costs through
 * GetFormulaResult, which uses GetRandomResultIndex and GetParameterByIndex, and effect text flows
 * from Get_RandEffectText through Get_EffectText to Get_EffectName. Static scratch buffers
 * (m_TempString, TmpFlagArray, TmpParas) are shared by every caller and refilled on each call, so
 * the helpers suit one thread at a time. Throughout, a GetWarriorIndex result of 0 is treated as
 * the hero not being owned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System;

/// <summary>
/// 方法。放置跟興趣有關的方法。
/// 主要目的是簡化更改的路徑。
/// </summary>
public static class Function
{
    #region - 常數 -
    /// <summary>
    /// Reference UI width and height. SetPropsHintPos shifts local positions by half of each and
    /// tests whether a hint would run past the right or bottom edge.
    /// </summary>
    private const int UI_WIDTH_SIZE = 1024;
    private const int UI_HEIGHT_SIZE = 576;
    #endregion
    #region - 公有變數 -
    //用來strBuilder場景Log
    private static System.Text.StringBuilder m_TempString = new System.Text.StringBuilder();
    #endregion
    #region - 私有變數 -
    /// <summary>
    /// Single-bit masks from the lowest bit (1) to the highest (128). A 1-based flag index n uses
    /// entry n-1.
    /// </summary>
    private static readonly byte[] FlagTrueValue = new byte[] { 1, 2, 4, 8, 16, 32, 64, 128 };
    /// <summary>
    /// Bitwise complements of FlagTrueValue at the same positions (254 is ~1, 127 is ~128). They
    /// are ANDed in to clear one bit and keep the rest.
    /// </summary>
    private static readonly byte[] FlagFalseValue = new byte[] { 254, 253, 251, 247, 239, 223, 191, 127 };

    /// <summary>
    /// One-byte scratch array shared by every SetFlag(byte) call, so the single-byte overload can
    /// reuse the byte-array routine.
    /// </summary>
    private static byte[] TmpFlagArray = new byte[] { 0 };
    /// <summary>
    /// Five-slot scratch buffer. GetRandomResultIndex and GetParameterByIndex refill it from
    /// formula fields A–E on each call, so its contents hold only within one call.
    /// </summary>
    private static ushort[] TmpParas = new ushort[] { 0, 0, 0, 0, 0 };
    /// <summary>
    /// Order matters: "\r\n" is tested before "\n" and "\r", otherwise a CRLF string would be
    /// reported as using a bare "\n".
    /// </summary>
    private static readonly string[] NewLineStr = new string[] { "\r\n", "\n", "\r" };
    /// <summary>
    /// Pool of 52 upper and lower case Latin letters that GetRandomStr samples from uniformly.
    /// </summary>
    private static string randomStr = "AaBbCcDdEeFfGgHhIiJjKkLlMmNnOoPpQqRrSsTtUuVvWwXxYyZz";
    #endregion

    /// <summary>獲取特效資料庫名稱</summary>
    /// <returns></returns>
    public static string GetParticleAssetName(ushort iParticleID)
    {
        // Every asset-name helper writes into the same static builder, so it is emptied first and
        // the finished name is copied out with ToString before returning.
        m_TempString.Length = 0;
        m_TempString.Append("PARTICLE_");
        // Pads to five digits, so ID 7 gives "PARTICLE_00007". A ushort tops out at 65535, so the
        // result never needs more than five digits.
        m_TempString.Append(iParticleID.ToString("00000"));
        return m_TempString.ToString();
    }
    /// <summary>獲取演出資料庫名稱</summary>
    /// <returns></returns>
    public static string GetSequencerAssetName(ushort iSequencerID)
    {
        // Same pattern as GetParticleAssetName: ID 12 becomes "SEQ_00012".
        m_TempString.Length = 0;
        m_TempString.Append("SEQ_");
        m_TempString.Append(iSequencerID.ToString("00000"));
        return m_TempString.ToString();
    }

    /// <summary>獲取音效資料庫名稱</summary>
    /// <returns></returns>
    public static string GetAudioAssetName(ushort iAudioID)
    {
        // Same pattern again: ID 305 becomes "AUDIO_00305".
        m_TempString.Length = 0;
        m_TempString.Append("AUDIO_");
        m_TempString.Append(iAudioID.ToString("00000"));
        return m_TempString.ToString();
    }

    /// <summary>
    /// 檢查是否為主手武器ID
    /// true:Z毒流 false:雙持流
    /// </summary>
    /// <param name="weaponId"></param>
    /// <returns></returns>
    public static bool CheckMainHand(int weaponId)
    {
        // IDs strictly inside 15001–15999 or 18001–18999 give false. Every other ID gives true,
        // including the boundaries 15000, 16000, 18000 and 19000.
        return !((weaponId > 15000 && weaponId < 16000) || (weaponId > 18000 && weaponId < 19000));
    }


    /// <summary>
    /// 透過檢查是否為主手武器，來統一轉換ID，
    /// 如果為重劍不做任何事情輸出WarriorID
    /// </summary>
    public static int GetMainHandID(int weaponId)
    {
        // IDs that CheckMainHand rejects are shifted down by 1000, so 15120 becomes 14120 and
        // 18005 becomes 17005. Accepted IDs pass through unchanged.
        return CheckMainHand(weaponId) ? weaponId : weaponId - 1000;
    }
    /// <summary>根據道具id返回道具名稱</summary>
    public static string GetItemName(ushort itemId, bool withColor = false)
    {
        string itemName = string.Empty;

        // An unknown ID returns an empty string rather than throwing. With withColor, the
        // localized name is wrapped by Text.ColorText using the color GetItemColor picks for the
        // item's color tier.
        if (Data.Inst.itemData.ContainsKey(itemId))
        {
            itemName = withColor
                ? Text.ColorText(Text.Get(Data.Inst.itemData[itemId].name), Function.GetItemColor(Data.Inst.itemData[itemId].color))
                : Text.Get(Data.Inst.itemData[itemId].name);
        }

        return itemName;
    }
    /// <summary>根據道具id返回道具種類</summary>
    public static byte GetItemKiind(ushort itemId)
    {
        // Returns 0 both for an unknown ID and for an item whose kind casts to 0, so callers
        // cannot tell the two apart.
        byte itemKind = 0;

        if (Data.Inst.itemData.ContainsKey(itemId))
        {
            itemKind = (byte)Data.Inst.itemData[itemId].kind;
        }

        return itemKind;
    }

    /// <summary>
    /// 根據Npc Id 取得Npc name
    /// </summary>
    /// <param name="iNpcId"></param>
    /// <returns></returns>
    public static string GetNpcName(ushort npcId, bool withColor = false)
    {
        string npcName = string.Empty;

        // The name is looked up through the NPC row's text index. An unknown ID yields an empty
        // string.
        if (Data.Inst.npcData.ContainsKey(npcId))
        {
            npcName = Text.Get(Data.Inst.npcData[npcId].name);
        }

        return npcName;
    }

    /// <summary>
    /// 根據HeroID 取得 Hero Name
    /// </summary>
    /// <param name="npcId"></param>
    /// <returns></returns>
    public static string GetHeroName(ushort iNpcId, bool iColor = false, bool iWithColor = true)
    {
        string npcName = string.Empty;

        // Hero table keys are bytes, so the ushort ID is cast down before lookup. An absent key
        // returns an empty string.
        if (Data.Inst.m_HeroData.ContainsKey((byte)iNpcId))
        {
            string heroColor = string.Empty;
            // With iColor the name gets a tier color prefix. An owned hero (nonzero warrior index)
            // uses its current star when iWithColor is set; otherwise the table's LowestRank picks
            // the color.
            if (iColor == true)
            {
                if (Warrior.Inst.GetWarriorIndex(iNpcId) != 0 && iWithColor == true)
                {
                     heroColor = Consts.Hero_Tier_ColorCode[(byte)Warrior.Inst.GetWarrior(Warrior.Inst.GetWarriorIndex(iNpcId)).star];
                }
                else
                {
                    heroColor = Consts.Hero_Tier_ColorCode[(byte)Data.Inst.m_HeroData[(byte)iNpcId].LowestRank];
                }
            }
            // The color prefix is joined without a closing tag. With iColor false the result is
            // just the localized name.
            npcName = heroColor + Text.Get(Data.Inst.m_HeroData[(byte)iNpcId].NameStrIndex);
        }
        return npcName;
    }

    /// <summary>
    /// 依照結果套入對應的文字簡稱
    /// </summary>
    /// <param name="iID"></param>
    /// <param name="iUint"></param>
    public static void TypString(byte iID, ref uint[] iUint)
    {
        // Fills slots 0–3 of iUint with text IDs for sect, damage type and weapon, plus a second
        // sect-dependent value, so the array needs at least four slots. An unknown hero leaves the
        // array untouched.
        if (!Data.Inst.m_HeroData.ContainsKey(iID))
        {
            return;
        }

        ESect sec = (ESect)Data.Inst.m_HeroData[iID].Sect;
        // An enum value not listed in a switch leaves that slot holding whatever the caller put
        // there.
        switch (sec)
        {
            case ESect.ShingTianMen: iUint[0] = 20049; iUint[3] = 56; break;
            case ESect.FengYunGu: iUint[0] = 20050; iUint[3] = 57; break;
            case ESect.WuJiYiGung: iUint[0] = 20051; iUint[3] = 58; break;
            case ESect.DuLungJiau: iUint[0] = 20052; iUint[3] = 66; break;
            case ESect.ShiuanJianMen: iUint[0] = 20053; iUint[3] = 65; break;
            case ESect.Other: iUint[0] = 20054; iUint[3] = 64; break;

        }

        EDamageType damageType = (EDamageType)Data.Inst.m_HeroData[iID].DamageType;
        switch (damageType)
        {
            case EDamageType.Normal: iUint[1] = 20506; break;
            case EDamageType.External: iUint[1] = 20507; break;
            case EDamageType.Internal: iUint[1] = 20058; break;
            case EDamageType.Status: iUint[1] = 20058; break;
        }

        EWeapon weaponType = Data.Inst.m_HeroData[iID].Weapon;
        switch (weaponType)
        {
            case EWeapon.Sword: iUint[2] = 20058; break;
            case EWeapon.PoleWeapon: iUint[2] = 20057; break;
            case EWeapon.HeavyWeapon: iUint[2] = 20055; break;
            case EWeapon.Fist: iUint[2] = 20056; break;
        }
    }

    /// <summary>
    /// 是否有裝備需要整理
    /// 如果傳回0則表示沒有任何裝備需要整理
    /// </summary>
    /// <param name="iRoleID"></param>
    /// <returns></returns>
    public static int FirstEquipment(ushort iRoleID, int iIndex = 0, bool iBool = true, bool iBag = false)
    {
        // By default the scan covers the six equipment slots 0–5. A nonzero iIndex narrows the
        // loop to the single slot iIndex-1, so iIndex 3 checks only slot 2.
        int index = 6;
        bool have = false;
        if (iIndex != 0)
        {
            index = iIndex;
        }
        for (int i = iIndex != 0 ? iIndex - 1 : iIndex; i < index; i++)
        {
            // Each slot's equipped item ID is looked up in the item table to get its color tier.
            WarriorBagData data = Warrior.Inst.GetWarriorBag(Warrior.Inst.GetWarriorIndex(iRoleID), i);
            ItemData tmpData;
            Data.Inst.itemData.TryGetValue((ushort) data.Id, out tmpData);
            D.Log("俠客:" + iRoleID + " ; 裝備:" + i + " ; 階級:" + (byte) tmpData.color + "/" + (byte)EItemColor.Blue +
                             " ; 洗練石:" + Bag.Inst.GetItemCount(33015) + "/" + Function.GetFormulaResult(271, (byte)tmpData.color));

            //藍色以上的才有洗練路線
            if ((byte)tmpData.color >= (byte)EItemColor.Blue)
            {
                // With iBag a slot also needs enough of item 33015 in the bag: the count must
                // reach formula 271 evaluated at the item's color value.
                if (iBag)
                {
                    //判斷洗練石是否滿足當前階層的需求
                    if (Bag.Inst.GetItemCount(33015) >= Function.GetFormulaResult(271, (byte)tmpData.color))
                    {
                        have = true;
                        // Slot numbers are returned 1-based so that 0 can mean nothing was found.
                        return i + 1;
                    }
                }
                else
                {
                    // Without iBag the first Blue-or-better item wins, whatever the bag holds.
                    return i + 1;
                }
            }
        }
        // iBool only decides whether a center message is shown; the return stays 0 either way.
        // Full scans (iIndex 0) and single-slot checks use different texts.
        if (iBool)
        {
            if (iIndex == 0)
            {
                if (iBag)
                {
                    if (have)
                    {
                        UIs.AddCenterMessage(Text.Get(700097), false);  // 未找到能進階的武器
                    }
                    else
                    {
                        UIs.AddCenterMessage("洗練石不足", false);
                    }
                }
                else
                {
                    UIs.AddCenterMessage(Text.Get(700097), false);  // 未找到能進階的武器
                }
            }
            else
            {
                UIs.AddCenterMessage(Text.Get(700098), false);
            }
        }
        // 0 means no slot qualified.
        return 0;
    }

    /// <summary>
    /// 俠客身上是否有裝備藍色以上的裝備
    /// </summary>
    /// <param name="iRoleId">判斷的俠客Id</param>
    /// <returns></returns>
    public static bool IsHaveAboveBuleEquip(ushort iRoleId)
    {
        // Scans the six slots in order and stops at the first item whose color byte is at least
        // EItemColor.Blue.
        bool value = false;
        WarriorBagData data = new WarriorBagData();
        ItemData tmpData;
        int count = 6;
        for (int i = 0; i < count; i++)
        {
            data = Warrior.Inst.GetWarriorBag(Warrior.Inst.GetWarriorIndex(iRoleId), i);
            Data.Inst.itemData.TryGetValue((ushort)data.Id, out tmpData);
            if ((byte)tmpData.color >= (byte)EItemColor.Blue)
            {
                value = true;
                break;
            }
        }
        return value;
    }

    public static bool IsHeroCanEquipGem()
    {
        bool value = false;
        // Becomes true as soon as any hero listed in m_MyHeroIDAy has a Blue-or-better item
        // equipped. An empty list gives false.
        for (int i = 0; i < Warrior.Inst.m_MyHeroIDAy.Length; i++)
        {
            if (IsHaveAboveBuleEquip(Warrior.Inst.m_MyHeroIDAy[i]))
            {
                value = true;
                break;
            }
        }
        return value;
    }

    /// <summary>
    /// 俠客身上是否有裝備藍色以上的裝備的索引值
    /// </summary>
    /// <param name="iRoleId"></param>
    /// <returns></returns>
    public static int GetAboveBuleEquipIndex(ushort iRoleId)
    {
        // Same scan as IsHaveAboveBuleEquip, but returns the 0-based slot, or -1 for none.
        // FirstEquipment returns 1-based slots instead.
        int value = -1;
        WarriorBagData data;
        ItemData tmpData;
        int count = 6;
        for (int i = 0; i < count; i++)
        {
            data = Warrior.Inst.GetWarriorBag(Warrior.Inst.GetWarriorIndex(iRoleId), i);
            Data.Inst.itemData.TryGetValue((ushort)data.Id, out tmpData);
            if ((byte)tmpData.color >= (byte)EItemColor.Blue)
            {
                value = i;
                break;
            }
        }
        return value;
    }

    /// <summary>
    /// 是否有可吃的練功食物
    /// </summary>
    /// <param name="iIndex">輸入道具Id如果非0，則只判斷該道具</param>
    /// <returns></returns>
    public static int InquirePermanentRed(ushort iIndex = 0)
    {
        // Counts how many permanent bag items have stock above zero. A nonzero iIndex restricts
        // the count to that one item, giving 0 or 1.
        List<MyBagItem> myBagLists = new List<MyBagItem>();
        myBagLists = Bag.Inst.GetPermanent();
        int count = myBagLists.Count;

        // With an explicit item only one pass runs, and the list entries are never read.
        if (iIndex != 0)
        {
            count = 1;
        }

        int tmpCount = 0;
        for (int i = 0; i < count; i++)
        {

            ushort tmpIndex = iIndex;
            if (iIndex == 0)
            {
                tmpIndex = myBagLists[i].item.itemId;
            }
            // Each entry counts once, however many units it holds.
            if (Bag.Inst.GetItemCount(tmpIndex) > 0)
            {
                tmpCount++;
            }
        }
        return tmpCount;
    }

    /// <summary>
    /// 計算道具陣列，剩餘的數量
    /// </summary>
    /// <param name="iItemID"></param>
    /// <returns></returns>
    public static uint CheckItemArray(ushort[] iItemID)
    {
        // Sums the bag counts of every ID. A repeated ID is counted once per appearance, and an
        // empty array gives 0.
        uint count = 0;
        foreach (ushort id in iItemID)
        {
            count += (uint)Bag.Inst.GetItemCount(id);
        }
        return count;
    }

    /// <summary>
    /// 查詢特定Hero的碎片數量
    /// </summary>
    /// <param name="iHeroID">特定Hero編號</param>
    /// <returns></returns>
    public static int Query_ShardNum(ushort iHeroID)
    {
        // Shard items sit at 42000 plus the hero ID, so hero 15 uses item 42015.
        ushort tmpItemID = (ushort)(42000 + iHeroID);
        int tmpCount = Bag.Inst.GetItemCount(tmpItemID);
        return tmpCount;
    }

    /// <summary>
    /// 查詢Hero需求的碎片數量
    /// </summary>
    /// <param name="iHeroID">Hero編號</param>
    /// <returns></returns>
    public static int Query_NeedShardNum(ushort iHeroID)
    {
        // An unowned hero needs the shard count at index LowestRank minus one in
        // Hero_Upgrade_Require_Shards.
        if (Warrior.Inst.GetWarriorIndex(iHeroID) == 0)
        {
            return Consts.Hero_Upgrade_Require_Shards[(byte)Data.Inst.m_HeroData[(byte)iHeroID].LowestRank - 1];
        }
        else
        {
            WarriorSaveData tmpData = Warrior.Inst.GetWarrior(Warrior.Inst.GetWarriorIndex(iHeroID));
            // For an owned hero the next star picks the entry: star 3 gives nextLv 4 and reads
            // index 3.
            int nextLv = tmpData.star +1;
            // Past six stars a log is written and the last table entry is returned instead.
            if (nextLv > 6)
            {
                D.Log("已經滿階了喔");
                return Consts.Hero_Upgrade_Require_Shards[Consts.Hero_Upgrade_Require_Shards.Length - 1];
            }
            return Consts.Hero_Upgrade_Require_Shards[nextLv - 1];
        }
    }

    /// <summary>
    /// 查詢特定Hero升級需求的銀兩數量
    /// </summary>
    /// <param name="iUpgradeType">升級公式</param>
    /// <param name="iHeroID">Hero編號</param>
    /// <returns></returns>
    public static int Query_UpgradeNeedMoney(EHeroUpgradeType iUpgradeType, ushort iHeroID)
    {
        // Hero ID 0 logs an error and returns 999999999 instead of a price.
        if (iHeroID == 0)
        {
            D.LogError("俠客ID不可為0");
            return 999999999;
        }
        //取得目標等級
        ushort tmpIndex = Warrior.Inst.GetWarriorIndex(iHeroID);
        // An owned hero uses its current star as the formula input. A hero at star 6 or above
        // costs 0.
        bool tmpFlag = tmpIndex != 0;
        int tmpParam = -1;
        if (tmpFlag)
        {
            WarriorSaveData tmpWarriorData = Warrior.Inst.GetWarrior(tmpIndex);
            int nextLv = tmpWarriorData.star + 1;
            if (nextLv > 6)
            {
                D.Log("已經滿階了喔");
                return 0;
            }
            tmpParam = tmpWarriorData.star;
        }
        if (!tmpFlag)
        {
            // An unowned hero falls back to its LowestRank from the hero table.
            tmpParam = (byte)Data.Inst.m_HeroData[(byte)iHeroID].LowestRank;
        }

        //進行銀兩公式計算
        int tmpMoneyAmount = Function.GetFormulaResult((ushort)iUpgradeType, tmpParam);
        // The enum value of iUpgradeType serves as the formula ID. GetFormulaResult returns 0 for
        // an unknown formula.
        return tmpMoneyAmount;
    }

    /// <summary>
    /// 取得已萬為單位的文字
    /// </summary>
    /// <param name="iMoneyAmount"></param>
    /// <returns></returns>
    public static string GetWanMoneyString(int iMoneyAmount)
    {
        // Integer division on the absolute value, so any amount of at least 10000 in magnitude
        // takes the ten-thousands path.
        bool tmpFlag = (Mathf.Abs(iMoneyAmount) / 10000 > 0);

        string tmpStr = "N/A";
        if (tmpFlag)
        {
            // Truncates toward zero: 123456 becomes 12 and -25000 becomes -2. The result is then
            // formatted with text 388.
            iMoneyAmount = iMoneyAmount / 10000;
            tmpStr = string.Format(Text.Get(388), iMoneyAmount);
        }
        if (!tmpFlag)
        {
            // Smaller amounts print whole, followed by text 1027, so 9999 stays 9999.
            tmpStr = string.Format("{0}{1}", iMoneyAmount, Text.Get(1027));
        }
        
        return tmpStr;
    }
    
    public static void PlayNpcHireAudio(ushort npcId)
    {
    }

    /// <summary>取得俠客排名文字</summary>
    /// <param name="iHeroRank"></param>
    /// <returns></returns>
    public static string GetHeroRankText(EHeroRank iHeroRank, bool iNeedColor = true)
    {
        string tmpText = string.Empty;
        // TenSei has its own text. The other five ranks read text 1020 plus the enum's numeric
        // value, so those enum values must stay aligned with the text table.
        switch (iHeroRank)
        {
            case EHeroRank.TenSei:
                tmpText = Text.Get(21120);
                break;
            case EHeroRank.Normal:
            case EHeroRank.Good:
            case EHeroRank.God:
            case EHeroRank.Nonpareil:
            case EHeroRank.Legend:
                uint tmpMLStrIndex = (uint)(1020 + (int)iHeroRank);
                tmpText = Text.Get(tmpMLStrIndex);
                break;


            default:
                // An unknown rank logs a warning and leaves the text empty, but the color tags are
                // still added when requested.
                D.LogWarning("Get RankText Error");
                break;
        }

        if (iNeedColor)
        {
            // Hero_Tier_ColorCode is indexed by the rank's byte value. The appended "[-]" closes
            // the color tag the prefix opens.
            string tmpTierColor = Consts.Hero_Tier_ColorCode[(byte)iHeroRank];
            tmpText = tmpTierColor + tmpText + "[-]";
        }

        return tmpText;
    }

    /// <summary>
    /// 取得屬性描述
    /// 直接回傳描述(不計入顏色)
    /// </summary>
    /// <param name="iAttribute"></param>
    /// <returns></returns>
    public static string GetAttributeText(EAttributeEffect iAttribute, params int[] iParamsList)
    {
        // Shorthand that always colors, passing the parameters on to the bool overload.
        return GetAttributeText(iAttribute, true, iParamsList);
    }

    /// <summary>
    /// 取得屬性描述
    /// 直接回傳描述(不計入顏色)
    /// </summary>
    /// <param name="iAttribute"></param>
    /// <returns></returns>
    public static string GetAttributeText(EAttributeEffect iAttribute, bool iNeedColor = true, params int[] iParamsList)
    {
        // Supplies the default colors: [FCFAD2] for the name, [CC0000] for additions and [227700]
        // for reductions.
        return GetAttributeText(iAttribute, iNeedColor, "[FCFAD2]", "[CC0000]", "[227700]", iParamsList);
    }

    public static string GetAttributeText(EAttributeEffect iAttribute, string iTextColor, string iColorAdd, string iColorDec, params int[] iParamsList)
    {
        // Lets callers pass their own three colors while keeping coloring on.
        return GetAttributeText(iAttribute, true, iTextColor, iColorAdd, iColorDec, iParamsList);
    }
    private static string GetAttributeText(EAttributeEffect iAttribute, bool iNeedColor = true, string iTextColor ="[FCFAD2]", string iColorAdd = "[CC0000]", string iColorDec = "[227700]",  params int[] iParamsList)
    {
        // Attribute text IDs start at 5000, so attribute byte 12 reads text 5012.
        uint ltStringIndex = (uint)(5000 + (byte)iAttribute);  // 屬性文字庫索引
        // 有需要顯示數值參數
        if (iParamsList.Length >= 1)
        {
            // 參數本人 及 是否該顯示User本人
            int tmpParam = iParamsList[0];
            // Rate attributes are stored in hundredths: a value of 1250 prints as 12.5%.
            bool tmpIsShowRate = Extension.IsShowRate(iAttribute);
            string tmpText = string.Empty;
            if (iNeedColor)
            {
                // The name is closed with "[-]", then {0} opens the value color and {1} is the
                // number. Attributes whose byte value exceeds 100 take iColorDec; the rest take
                // iColorAdd.
                tmpText = string.Format(iTextColor + Text.Get(ltStringIndex) + "[-]" + (tmpIsShowRate ? "{0}{1}%[-]" : "{0}{1}[-]"), (byte)iAttribute > 100 ? iColorDec : iColorAdd, tmpIsShowRate ? tmpParam * 0.01 : tmpParam);
            }
            else
            {
                // Without color, the localized name and the number (plus % for rates) are joined
                // with no separator.
                tmpText = string.Format(Text.Get(ltStringIndex) + (tmpIsShowRate ? "{0}%" : "{0}"), tmpIsShowRate ? tmpParam * 0.01 : tmpParam);
            }
            
            
            return tmpText;
        }
        // 純本文
        return Text.Get(ltStringIndex);
    }
    
    /// <summary>
    /// 取得已啟動的關係數
    /// </summary>
    /// <param name="iHeroID"></param>
    /// <returns></returns>
    public static int GetHeroRelationActiveNum(byte iHeroID)
    {
        int tmpNum = 0;
        HeroData tmpHero;
        // An unknown hero reports 0 activated relations.
        if (!Data.Inst.m_HeroData.TryGetValue(iHeroID, out tmpHero))
        {
            return tmpNum;
        }
        for (int i = 0; i < tmpHero.Relations.Length; i++)
        {
            HeroRelation tmpHeroRelation = tmpHero.Relations[i];
            // A relation counts once when every hero it lists is owned.
            bool tmpIsActivated = Query_IsRelationActivated(tmpHeroRelation);
            if (tmpIsActivated == true)
            {
                tmpNum += 1;
            }
        }
        return tmpNum;
    }
    
    /// <summary>
    /// 查詢是否啟動關係
    /// </summary>
    /// <param name="iRelation"></param>
    /// <returns></returns>
    public static bool Query_IsRelationActivated(HeroRelation iRelation)
    {
        for (int i = 0; i < iRelation.HeroIDs.Length; i++)
        {
            byte tmpID = iRelation.HeroIDs[i];
            // ID 0 entries are skipped, so a relation whose IDs are all 0 counts as activated.
            if (tmpID == 0)
            {
                continue;
            }
            // Index 0 from GetWarriorIndex means that hero is not owned, which ends the check
            // early.
            if (Warrior.Inst.GetWarriorIndex(tmpID) == 0)
            {
                //任一人沒有找到即表示還沒啟動
                return false;
            }
        }
        //全數找到:表示關係啟動了
        return true;
    }

 /// <summary>
 /// 根據道具ID 返回道具圖片名稱
 /// </summary>
 /// <param name="itemId"></param>
 /// <returns></returns>
    public static string GetItemPicture(ushort itemId)
    {
        string itemPicture;
        // Icons are stored as numbers and turned into five-digit names, so icon 42 becomes
        // "00042". An unknown item gives an empty string.
        if (Data.Inst.itemData.ContainsKey(itemId))
        {
            ItemData tmpItemData = Data.Inst.itemData[itemId];
            itemPicture = tmpItemData.icon.ToString("00000");
        }
        else
        {
            itemPicture = string.Empty;
        }

        return itemPicture;
    }

    public static ushort GetAttackSkill(EWeapon weaponKind, bool transform = false)
    {
        // Only swords map to skill 1; every other weapon kind yields 0.
        switch (weaponKind)
        {
            case EWeapon.Sword:
                return 1;
            default:
                return 0;
        }
    }

    /// <summary>
    /// 根據技能Id 返回技能名稱
    /// </summary>
    /// <param name="skillId"></param>
    /// <returns></returns>
    public static string GetSkillName(ushort skillId)
    {
        // An unknown skill ID gives an empty string instead of throwing.
        return Data.Inst.m_SkillData.ContainsKey(skillId) ? Text.Get(Data.Inst.m_SkillData[skillId].name) : string.Empty;
    }

    /// <summary>
    /// 根據技能Id 返回技能圖片
    /// </summary>
    /// <param name="skillId"></param>
    /// <returns></returns>
    public static string GetSkillPicture(ushort skillId)
    {
        // Five-digit zero-padded icon name, built the same way as for items.
        return Data.Inst.m_SkillData.ContainsKey(skillId) ? Data.Inst.m_SkillData[skillId].icon.ToString("00000") : string.Empty;
    }

    /// <summary>
    /// 根據技能Id 返回技能顏色
    /// </summary>
    /// <param name="skillId"></param>
    /// <returns></returns>
    public static Color GetSkillColor(ushort skillId)
    {
        // White is returned whether or not the skill exists.
        return Data.Inst.m_SkillData.ContainsKey(skillId) ? Consts.Unity_Color_White : Consts.Unity_Color_White;
    }

    /// <summary>
    /// 是否是普攻
    /// 1 ~ 24 = 劍系普通技能 
    /// </summary>
    /// <param name="skillId"></param>
    /// <returns></returns>
    public static bool IsNormalAttack(ushort iSkillID)
    {
        // IDs 0 through 24 count as normal attacks. No lower bound is needed because a ushort
        // cannot be negative.
        return iSkillID <= 24;
    }

    /// <summary>
    /// 獲取旗標
    /// </summary>
    /// <param name="flag">byte</param>
    /// <param name="index">index is 1 ~ 8</param>
    /// <returns></returns>
    public static bool GetFlag(this byte flag, int index)
    {
        // An index outside 1–8 returns false rather than throwing.
        if (index < 1 || index > 8)
 
             return false;

        // Index 3 tests mask 4: flag 6 (binary 110) gives true, flag 1 gives false.
        return (flag & FlagTrueValue[index - 1]) == FlagTrueValue[index - 1];

    }

    public static bool GetFlag(this byte[] flagArray, uint index)
    {
        // Casts the index to int and uses the byte-array version, so the same range applies: 1 up
        // to eight times the array length.
        return flagArray.GetFlag((int)index);
    }

    public static bool GetFlag(this uint flag, int index)
    {
        // BitConverter lays out the bytes in the platform's byte order. On little-endian hardware,
        // index 1 is the value's lowest bit and index 32 its highest.
        byte[] tmpByteList = System.BitConverter.GetBytes(flag);
        return tmpByteList.GetFlag(index);
    }


    public static void SetFlag(this Dictionary<ushort, uint> iDic, ushort iSing, uint iSignValue)
    {
        // Adds the key or overwrites its value, so a duplicate key never throws.
        if (!iDic.ContainsKey(iSing))
        {
            iDic.Add(iSing, iSignValue);
        }
        else
        {
            iDic[iSing] = iSignValue;
        }
    }

    public static uint GetFlag(this Dictionary<ushort, uint> iDic, ushort iSing)
    {
        // A missing key reads as 0, the same as a stored 0.
        if (iDic.ContainsKey(iSing))
        {
            return iDic[iSing];
        }
        return 0;
    }

    /// <summary>
    /// 獲取旗標
    /// </summary>
    /// <param name="flagArray">byte陣列</param>
    /// <param name="index">index is 1 ~ 所有bit數</param>
    /// <returns></returns>
    public static bool GetFlag(this byte[] flagArray, int index)
    {
        // A null array, or an index outside 1 to Length*8, returns false.
        if (flagArray == null)
            return false;

        if (index <= 0 || index > flagArray.Length * 8)
            return false;

        // Index 10 lands in byte 1 (9/8) at bit 1 (9%8) and is tested with mask 2.
        int tmpArrayIndex = Mathf.FloorToInt((index - 1) / 8);
        int tmpFlagIndex = (index - 1) % 8;

        return (flagArray[tmpArrayIndex] & FlagTrueValue[tmpFlagIndex]) == FlagTrueValue[tmpFlagIndex];

    }

    /// <summary>
    /// 設置旗標
    /// </summary>
    /// <param name="flag">byte</param>
    /// <param name="index">index is 1 ~ 8</param>
    /// <param name="value">value==true設置旗標true, value==false設置旗標false</param>
    public static byte SetFlag(this byte flag, int index, bool value)
    {
        // The byte goes into the shared one-byte scratch array, is changed there and read back.
        // Because byte is a value type, the caller must use the returned value.
        TmpFlagArray[0] = flag;
        TmpFlagArray = SetFlag(TmpFlagArray, index, value);
        return TmpFlagArray[0];
    }

    /// <summary>
    /// 設置旗標
    /// </summary>
    /// <param name="flagArray">byte陣列</param>
    /// <param name="index">index is 1 ~ 所有bit數</param>
    /// <param name="value">value==true設置旗標true, value==false設置旗標false</param>
    /// <returns></returns>
    public static byte[] SetFlag(this byte[] flagArray, int index, bool value)
    {
        // An out-of-range index leaves the array unchanged. A null array is not checked here.
        if (index <= 0 || index > flagArray.Length * 8)
            return flagArray;

        int tmpArrayIndex = Mathf.FloorToInt((index - 1) / 8);
        int tmpFlagIndex = (index - 1) % 8;

        // Setting ORs in the single-bit mask; clearing ANDs with its complement. Byte 5 with index
        // 1 cleared becomes 4.
        if (value)
            flagArray[tmpArrayIndex] = (byte)(flagArray[tmpArrayIndex] | FlagTrueValue[tmpFlagIndex]);
        else
            flagArray[tmpArrayIndex] = (byte)(flagArray[tmpArrayIndex] & FlagFalseValue[tmpFlagIndex]);

        // The same array instance is changed in place and returned, so calls can be chained.
        return flagArray;
    }

    /// <summary>
    /// 設置所有子物件的物件圖層
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="layer"></param>
    public static void SetLayer ( this Transform transform , int layer ) {
        // Sets this object's layer, then recurses depth-first through every descendant.
        transform.gameObject.layer = layer;
        foreach ( Transform child in transform ) {
            SetLayer(child, layer);
        }
    }

    /// <summary>
    /// Vector3 淡入淡出
    /// </summary>
    /// <param name="from">start value</param>
    /// <param name="to">end value</param>
    /// <param name="duration">how long to do translate</param>
    /// <returns></returns>
    public static IEnumerator Fade(this Vector3 vector3, float duration, Vector3 to)
    {

        // The start point is captured once, so each step lerps from it rather than from the
        // previous step's value.
        Vector3 from = vector3;

        float t = 0;

        // t advances by Time.deltaTime after each yield. A zero or negative duration skips the
        // loop, so only the target is yielded.
        while (t < duration)
        {
            // vector3 is a struct parameter that the caller never sees, so each frame's value is
            // handed out as Current, ending with to itself.
            vector3 = Vector3.Lerp(from, to, t / duration);
            yield return vector3;//返回下一幀
            t += Time.deltaTime;
        }
        // The last loop step can stop short of t equal to duration, which is why the target is
        // yielded once more after the loop.
        yield return to;
    }

    /// <summary>
    /// Renderer 淡入淡出
    /// </summary>
    /// <param name="renderer">mesh render</param>
    /// <param name="duration">變化時間</param>
    /// <param name="to">to color</param>
    /// <param name="weight"></param>
    public static void Fade(this Renderer renderer, float duration, Color to, float weight = 0)
    {
        // Reuses the renderer's RenderColorController, or adds one on first use.
        RenderColorController controller = renderer.GetComponent<RenderColorController>();
        if (!controller)
        {
            controller = renderer.gameObject.AddComponent<RenderColorController>();
        }

        controller.Fade(to, duration, weight);
        // _Weight is reset to 0 after the fade starts. Reading renderer.material gives this
        // renderer its own material instance.
        renderer.material.SetFloat("_Weight", 0);
    }

    /// <summary>
    /// Renderer 混合效果
    /// </summary>
    /// <param name="renderer"></param>
    /// <param name="duration">混合時間</param>
    /// <param name="color">target合併色彩</param>
    /// <param name="weight"></param>
    public static void Blend(this Renderer renderer, float duration, Color color, float weight)
    {
        // Same lazy controller setup as Fade; the blending itself is left to
        // RenderColorController.
        RenderColorController controller = renderer.GetComponent<RenderColorController>();
        if (!controller)
        {
            controller = renderer.gameObject.AddComponent<RenderColorController>();
        }

        controller.Blend(color, duration, weight);
    }

    /// <summary>
    /// 時間位移 格式 HH:mm:ss
    /// </summary>
    /// <param name="timeSpan"></param>
    /// <returns></returns>
    public static string ToTimeString(this TimeSpan timeSpan)
    {
        // TotalHours keeps counting past a day, so 26 hours shows 26. Negative spans clamp each
        // part to 0. Output uses full-width colons and two-digit padding, like 01：05：09.
        int hour = Mathf.Max((int)timeSpan.TotalHours, 0);
        int minute = Mathf.Max(timeSpan.Minutes, 0);
        int second = Mathf.Max(timeSpan.Seconds, 0);
        return string.Format("{0:D2}：{1:D2}：{2:D2}", hour, minute, second);
    }

    /// <summary>
    /// 依照公式ID取得對應公式並套公式帶公式
    /// </summary>
    /// <param name="formulaId"></param>
    /// <param name="pramsList">依照公式需求依次放入變數</param>
    /// <returns></returns>
    public static int GetFormulaResult(ushort formulaId, params int[] pramsList)
    {
        // Missing parameters default to 0, and only the first two are read.
        int param1 = pramsList.Length >= 1 ? pramsList[0] : 0;
        int param2 = pramsList.Length >= 2 ? pramsList[1] : 0;

        FormulaData formula;
        // An unknown formula ID returns 0.
        if (!Data.Inst.formulaData.TryGetValue(formulaId, out formula))
            return 0;

        switch (formula.formulaNo)
        {
            //ok-道具/武將/成長
            case 1:
                // Constant: returns A.
                return formula.A;
            //寶箱-碎石奇俠
            case 2:
                // Linear: A + B*param1. A 5, B 2 and param1 3 give 11.
                return formula.A + formula.B * param1;
            //ok-練功
            case 3:
                // Linear in hundredths, floored. A 120, B 30 and param1 5 give floor(270*0.01) =
                // 2.
                return Mathf.FloorToInt((formula.A + formula.B * param1) * 0.01f);
            //ok-俠客/ 裝備
            case 4:
                // param1 / B is integer division done before the subtraction. A 100, B 3 and
                // param1 10 give 100 - 3 = 97.
                return Mathf.FloorToInt(formula.A - param1 / formula.B);
            //ok-俠客
            case 5:
                // Power curve: A + floor(B * (param1-1)^(C/100)). A 10, B 5, C 200 and param1 3
                // give 10 + 5*4 = 30. param1 of 0 or less returns 0.
                if (param1 <= 0)
                    return 0;
                return formula.A + Convert.ToInt32(Math.Floor(formula.B * Math.Pow((param1 - 1), formula.C * 0.01)));
            //ok-俠客
            case 6:
                // Three breakpoints C, D and E; each unit param1 exceeds one of them adds B. A 0,
                // B 10, C 1, D 5, E 9 and param1 7 give 10*(6+2+0) = 80.
                return formula.A + formula.B * (Mathf.Max(param1 - formula.C, 0) + Mathf.Max(param1 - formula.D, 0) + Mathf.Max(param1 - formula.E, 0));
            //ok-俠客
            case 7:
                //(200*(75/100)^(Lv-1))
                return Convert.ToInt32(Math.Floor(formula.A * Math.Pow(formula.B * 0.01, (param1 - 1))));
            //ok-俠客
            case 8:
                //(0.69 * (0.62*亂數1-100)^(30/52) * 0.9)
                return Mathf.FloorToInt(Mathf.Pow(formula.A * 0.01f * UnityEngine.Random.Range(1, 101), (float)formula.B / formula.C) * (formula.D * 0.01f));
            //ok-俠客
            case 9:
                // A plus B for each unit param1 is above 2, so param1 of 1 or 2 returns A.
                return formula.A + formula.B * Mathf.Max(param1 - 2, 0);

            //ok-洗練
            case 10:
                //取隨機數對應到參數A~E的index+1
                {
                    // Weighted pick over A–E. Index 0 yields 1, indexes 1–3 yield 50%, 70% and 90%
                    // of param1 floored, and index 4 yields param1 unchanged. param1 100 can give
                    // 1, 50, 70, 90 or 100.
                    int tmpResultIndex = GetRandomResultIndex(formula);
                    switch (tmpResultIndex)
                    {
                        case 0:
                            return 1;
                        case 1:
                            return Mathf.FloorToInt(param1 * 0.5f);
                        case 2:
                            return Mathf.FloorToInt(param1 * 0.7f);
                        case 3:
                            return Mathf.FloorToInt(param1 * 0.9f);
                        default:
                            return param1;
                    }
                }

            //ok-/洗練
            case 11:
                // 取隨即數ABCDE等到
                {
                    // Same weighted pick, reported as 1–5.
                    return GetRandomResultIndex(formula) + 1;
                }
            
            //ok-檢查VIP狀態是否足夠給予道具
            case 12:
                // param1 strictly above A returns B; otherwise C, so param1 equal to A gives C.
                return param1 > formula.A ? formula.B : formula.C;

            //拉壓物品
            case 13:
                // Halves param1 (integer division) to pick among A–E, clamped to 0–4. param1 7
                // picks index 3, which is D.
                return GetParameterByIndex(formula, param1/2);
            //PVE回饋
            case 14:
                // Zero while param1 is at most A, then param2 * B.
                return param1 <= formula.A ? 0 : param2 * formula.B;
            //修練回饋
            case 15:
                // param1 1 picks A, 2 picks B and so on, clamped, times 10000. param1 0 also picks
                // A.
                return GetParameterByIndex(formula, param1 - 1) * 10000;
            //批次進階介面俠客經驗值
            case 16:
                // A + param1*B/2, floored. A 10, B 3 and param1 5 give floor(17.5) = 17.
                return Mathf.FloorToInt(formula.A + param1 * formula.B * 0.5f);
            //英雄台
            case 17:
                // Linear decrease, A - param1*B, which can go below zero.
                return formula.A - param1 * formula.B;
            //KarmaEffect
            case 18:
                // The integer division by 2000 truncates. A 100, B 50, C 30, param1 4 and param2 2
                // give (400+100)*30/2000 = 7.
                return (formula.A * param1 + formula.B * param2) * formula.C / 2000;
        }
        // Any formula number not listed gives 0.
        return 0;
    }

    ///  <summary>
    ///  取得隨機
    ///  取Cumulative隨機數代表隨機索引位置
    /// ABCDE 代表按鈕,隨機索引從0開始,顯示的數值+1
    ///  <returns></returns>
    ///  <param name="ABCDE"> Cumulative隨機數範圍,0開始即明確表示在此範圍無結果 </param>
    ///  </summary>
    private static int GetRandomResultIndex(FormulaData iFormula)
    {
        // Copies the five weights A–E into the shared TmpParas buffer, overwriting the previous
        // call's values.
        TmpParas[0] = iFormula.A;
        TmpParas[1] = iFormula.B;
        TmpParas[2] = iFormula.C;
        TmpParas[3] = iFormula.D;
        TmpParas[4] = iFormula.E;

        // Draws r from 0 to sum-1, since Range's integer upper bound is exclusive.
        int tmpResult = UnityEngine.Random.Range(0, TmpParas[0] + TmpParas[1] + TmpParas[2] + TmpParas[3] + TmpParas[4]);

        for (int i = 0; i < TmpParas.Length; i++)
        {
            // Walks the weights, subtracting each until r falls below one. Weights 10, 20, 0, 0,
            // 70 with r 25 leave 15 after A and stop at B, index 1. A zero weight is never chosen.
            if (tmpResult - TmpParas[i] < 0)
            {
                return i;
            }
            tmpResult -= TmpParas[i];
        }

        // Reached only if the remainder never drops below a weight. In that case the last index,
        // 4, is returned.
        return TmpParas.Length - 1;
    }

    /// <summary>
    /// Reads formula field A–E by position through the shared TmpParas buffer.
    /// </summary>
    private static int GetParameterByIndex(FormulaData iFormula, int iIndex)
    {
        TmpParas[0] = iFormula.A;
        TmpParas[1] = iFormula.B;
        TmpParas[2] = iFormula.C;
        TmpParas[3] = iFormula.D;
        TmpParas[4] = iFormula.E;

        // An out-of-range index is clamped rather than rejected: -1 reads A and 9 reads E.
        iIndex = Mathf.Clamp(iIndex, 0, TmpParas.Length - 1);

        return TmpParas[iIndex];
    }

    /// <summary>
    /// 取得星期的文字
    /// </summary>
    /// <param name="day"></param>
    /// <returns></returns>
    public static string GetWeekOfDayText(int day)
    {
        // 0 maps to text 38392 and 1–6 map to texts 38386–38391. Any other value yields an empty
        // string.
        switch (day)
        {
            case 0:
                return Text.Get(38392);
            case 1:
                return Text.Get(38386);
            case 2:
                return Text.Get(38387);
            case 3:
                return Text.Get(38388);
            case 4:
                return Text.Get(38389);
            case 5:
                return Text.Get(38390);
            case 6:
                return Text.Get(38391);
            default:
                return string.Empty;
        }
    }

    public static string Get_RandEffectText(RandomEffectData data)
    {
        // A zero range shows a single value through Get_EffectText.
        if (data.maxAdd == 0) return Get_EffectText(data.effect, data.min);
        string name = Get_EffectName(data.effect);
        switch (data.effect)
        {
            case 1:
            case 3:
            case 5:
            case 7:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
                // Flat kinds print the raw range, so min 10 with maxAdd 5 gives "name 10 ~ 15".
                return string.Format("{0} {1} ~ {2}", name, data.min, data.min + data.maxAdd);
            case 2:
            case 4:
            case 6:
            case 8:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
                // Rate kinds store tenths of a percent, so min 25 with maxAdd 15 gives "name 2.50%
                // ~ 4.00%". Kinds outside both lists give an empty string.
                return string.Format("{0} {1:F2}% ~ {2:F2}%", name, 0.1f * data.min, 0.1f * (data.min + data.maxAdd));
            default:
                return string.Empty;
        }
    }
    public static string Get_EffectText(int kind, int value)
    {
        // Kinds 1, 3, 5, 7 and 9–16 print the raw value after the name.
        string name = Get_EffectName(kind);
        switch (kind)
        {
            // all value 
            case 1:
            case 3:
            case 5:
            case 7:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
                return string.Format("{0} {1}", name, value);
            // all rate 
            case 2:
            case 4:
            case 6:
            case 8:
            case 17:
            case 18:
            case 19:
                // Rates are stored in tenths, so 155 prints as 15.5%.
                return string.Format("{0} {1:F1}%", name, value * 0.1f);
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
                // Kinds 20–26 use two decimals, so 155 prints as 15.50%.
                return string.Format("{0} {1:F2}%", name, value * 0.1f);
            default:
                return string.Empty;
        }
    }
    public static string Get_EffectName(int kind)
    {
        // Paired kinds share one name: 1 and 2, 3 and 4, 5 and 6, 7 and 8. Kind 26 and unknown
        // kinds give an empty name.
        switch (kind)
        {
            case 1:
            case 2:
                return Text.Get(112);
            case 3:
            case 4:
                return Text.Get(113);
            case 5:
            case 6:
                return Text.Get(114);
            case 7:
            case 8:
                return Text.Get(115);
            case 9:
                return Text.Get(116);
            case 10:
                return Text.Get(117);
            case 11:
                return Text.Get(118);
            case 12:
                return Text.Get(119);
            case 13:
                return Text.Get(123);
            case 14:
                return Text.Get(120);
            case 15:
                return Text.Get(121);
            case 16:
                return Text.Get(122);
            case 17:
                return Text.Get(555);
            case 18:
                return Text.Get(556);
            case 19:
                return Text.Get(557);
            case 20:
                return Text.Get(558);
            case 21:
                return Text.Get(559);
            case 22:
                return Text.Get(560);
            case 23:
                return Text.Get(561);
            case 24:
                return Text.Get(562);
            case 25:
                return Text.Get(563);
            default:
                return string.Empty;
        }
    }

    public static string GetMailSenderText(EMailSender senderKind)
    {
        // Only System and Player have texts; any other sender gives an empty string.
        switch (senderKind)
        {
            case EMailSender.System:
                return Text.Get(597);
            case EMailSender.Player:
                return Text.Get(598);
        }
        return string.Empty;
    }

    public static string GetLevelDescript(ushort level)
    {
        bool flag = false;
        LVUpData tmpData = new LVUpData();
        // A linear scan with no break, so if several rows share a level the last one wins. No
        // match gives an empty string.
        for (int i = 0; i < Data.Inst.lvUpData.Length; i++)
        {
            if (level == Data.Inst.lvUpData[i].level)
            {
                flag = true;
                tmpData = Data.Inst.lvUpData[i];
            }
        }
        if (!flag)
        {
            return string.Empty;
        }
        return Text.Get(tmpData.levelStarStr);
    }

    public static Color GetItemColor(EItemColor color)
    {
        // Gold is shown with Text.yellow, and any unlisted tier defaults to white.
        switch (color)
        {
            case EItemColor.White: return Text.white;
            case EItemColor.Green: return Text.green;
            case EItemColor.Blue: return Text.blue;
            case EItemColor.Purple: return Text.purple;
            case EItemColor.Gold: return Text.yellow;
            default: return Text.white;
        }
    }

    public static Color GetNpcColor(ENpcColor color)
    {
        // Any unlisted NPC color defaults to white.
        switch (color)
        {
            case ENpcColor.white: return Text.white;
            case ENpcColor.purple: return Text.purple;
            case ENpcColor.gold: return Text.yellow;
            case ENpcColor.red: return Text.red;
            default: return Text.white;
        }
    }

    public static void SendEmail(string mail, string subject, string body = "")
    {
        // Builds a mailto URI and passes it to Application.OpenURL. Subject and body are escaped;
        // the address is not.
        Application.OpenURL("mailto:" + mail +
        "?subject=" + MyEscapeURL(subject) +
        "&body=" + MyEscapeURL(body));
    }

    static string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public static string ParseMailContent(string text, uint[] parameters)
    {
        // Handles one to five parameters. An empty array, or more than five, returns the text
        // unformatted with its placeholders intact.
        switch (parameters.Length)
        {
            case 1:
                return string.Format(text, parameters[0]);
            case 2:
                return string.Format(text, parameters[0], parameters[1]);
            case 3:
                return string.Format(text, parameters[0], parameters[1], parameters[2]);
            case 4:
                return string.Format(text, parameters[0], parameters[1], parameters[2], parameters[3]);
            case 5:
                return string.Format(text, parameters[0], parameters[1], parameters[2], parameters[3], parameters[4]);
        }
        return text;
    }

    public static int GetLayerMask(bool exclude, params int[] layers)
    {
        int mask = 0;
        for (int i = 0; i < layers.Length; i++)
        {
            // Layers outside 0–31 are skipped. Layers 8 and 9 give mask 768, and exclude inverts
            // it to every other layer.
            if (layers[i] >= 0 && layers[i] < 32)
            {
                mask |= 1 << (layers[i]);
            }
        }
        return exclude ? ~mask : mask;
    }

    /// <summary>
    /// 檢查Ary是否有值並且陣列索引值是否小於陣列長度
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="checkAy">檢查陣列</param>
    /// <param name="idx">檢查索引值</param>
    /// <returns></returns>
    public static bool CheckAyIdx<T>(T[] checkAy, int idx)
    {
        // True only for a non-null array with 0 <= idx < Length, so an empty array always fails.
        return checkAy != null && idx >= 0 && idx < checkAy.Length;
    }
    
    public static bool CheckActivity(ushort activityId, bool checkItem, out List<TryItemData> tryItemData, bool showMessage = true)
    {
        // Returns true with a new, empty tryItemData list.
        tryItemData = new List<TryItemData>();
        return true;
    }

    /// <summary>
    /// 控制手機震動
    /// </summary>
    public static void MobileVibrate()
    {

        // Calls Unity's Handheld.Vibrate.
        Handheld.Vibrate();
    }

    /// <summary>
    /// 接收玩家組隊資料
    /// </summary>
    /// <param name="packet"></param>
    /// <returns></returns>
    public static PlayerTeamInfo RecivePlayerTeamInfo(ref Packet packet)
    {
        // Fields are read in the order they are sent: roleId, name, level, score, weapon item ID,
        // then five interleaved pairs of warrior ID and warrior level.
        PlayerTeamInfo tmpInfo = new PlayerTeamInfo();
        tmpInfo.roleId = packet.Get<uint>(0);
        tmpInfo.name = packet.Get<string>(string.Empty);
        tmpInfo.level = packet.Get<ushort>(0);
        tmpInfo.score = packet.Get<uint>(0);
        ushort tmpWeaponId = packet.Get<ushort>(0);
        // An unknown weapon item ID becomes EWeapon.None instead of failing.
        tmpInfo.weapon = Data.Inst.itemData.ContainsKey(tmpWeaponId) ? ItemUtil.GetItemWeapon(Data.Inst.itemData[tmpWeaponId]) : EWeapon.None;
        for (int i = 0; i < 5; i++)
        {
            // Writes five entries into warrior and warriorLv, so both arrays on PlayerTeamInfo
            // must hold at least five.
            tmpInfo.warrior[i] = packet.Get<ushort>(0);
            tmpInfo.warriorLv[i] = packet.Get<ushort>(0);
        }
        return tmpInfo;
    }

    /// <summary>
    /// 生成指定數量的物件至Scrollview的生成父物件
    /// </summary>
    /// <typeparam name="T">添加的物件元件</typeparam>
    /// <param name="iObjNum">生成物件的總數</param>
    /// <param name="iParentObj">生成物件集中至的父物件</param>
    /// <param name="iSampleObj">生成的範例物件</param>
    /// <param name="iDirection">生成方向</param>
    /// <param name="iName">生成物件命名</param>
    /// <param name="iDataList">序列化抓取的資料</param>
    public static void GenerateObjsToScrollViewParent<T>(int iObjNum, GameObject iParentObj, GameObject iSampleObj, EMovementDirection iDirection, string iName = "Unnamed", List<T> iDataList = null)
        where T : MonoBehaviour
    {
        // 這邊做了兩次的動作，目的是為了重置範例Obj的父物件，才能取得正確的localPosition&size，再恢復父物件
        // ※測試範例Obj的父物件不可為空
        iSampleObj.transform.parent = iParentObj.transform;
        // Captures the sample's position as seen under the parent; every clone is offset from this
        // point.
        Vector3 tmpSampleLocalPos = iSampleObj.transform.localPosition;

        // Moving the sample up to the grandparent keeps it out of the parent's childCount, so it
        // is not counted as a list item.
        iSampleObj.transform.parent = iParentObj.transform.parent;
        // Spacing uses the unscaled BoxCollider size, so the sample must carry a BoxCollider.
        Vector3 tmpObjSize = iSampleObj.GetComponent<BoxCollider>().size;

        int tmpChildNum = iParentObj.transform.childCount;
        // Nothing is created when the parent already holds enough children.
        if(tmpChildNum >= iObjNum) return;
        // Numbering and offsets continue from the existing child count. With 2 children, 5 wanted
        // and width 100, clones go at +200, +300 and +400 and are named Unnamed2 to Unnamed4.
        int tmpSampCount = tmpChildNum;
        while (iParentObj.transform.childCount < iObjNum)
        {
            GameObject tmpNewObj = UnityEngine.Object.Instantiate(iSampleObj, Vector3.zero ,Quaternion.identity) as GameObject;
            tmpNewObj.transform.parent = iParentObj.transform;
            tmpNewObj.transform.localScale = Vector3.one;
            if (iDirection == EMovementDirection.Horizontal)
            {
                Vector3 tmpAddLocalPos = new Vector3(tmpObjSize.x * tmpSampCount, 0.0f, 0.0f);
                tmpNewObj.transform.localPosition = tmpSampleLocalPos + tmpAddLocalPos;
            }
            else if (iDirection == EMovementDirection.Vertical)
            {
                // Vertical lists grow downward, hence the negative y.
                Vector3 tmpAddLocalPos = new Vector3(0.0f, -(tmpObjSize.y * tmpSampCount), 0.0f);
                tmpNewObj.transform.localPosition = tmpSampleLocalPos + tmpAddLocalPos;
            }
            tmpNewObj.name = string.Format("{0}{1}", iName, tmpSampCount);

            if (iDataList != null)
            {
                // Only new clones are added to iDataList; existing children are not.
                iDataList.Add(tmpNewObj.GetComponent<T>());
            }

            tmpSampCount++;
        }
        // The template is hidden once cloning finishes.
        iSampleObj.SetActive(false);
    }

    /// <summary>
    /// 取得不重複的隨機數組(Max-Min-1組)
    /// 使用行列表交換的方式，一開始將所有的數字依序安排至List中，之後使用隨機不斷的隨機不斷交換兩位置的數字取得隨機數組
    /// </summary>
    /// <param name="iMax"></param>
    /// <param name="iMin"></param>
    /// <returns></returns>
    public static int[] GetNonRepeatRandomIntArray(int iMax, int iMin = 0)
    {
        // With iMin 0 there are iMax values; otherwise there are iMax - iMin values, covering iMin
        // to iMax-1.
        int tmpListLength = -1;
        if (iMin == 0)
        {
            tmpListLength = iMax;
        }
        else
        {
            tmpListLength = iMax - iMin;
        }

        if (tmpListLength <= 0)
        {
            // An empty or negative range returns null, not an empty array.
            return null;
        }

        int[] tmpList = new int[tmpListLength];
        for (int i = 0; i < tmpList.Length; i++)
        {
            tmpList[i] = iMin + i;
        }

        int[] tmpArray = new int[tmpListLength];
        for (int i = 0; i < tmpArray.Length; i++)
        {
            // Draws without replacement: it picks from the first Length-i slots, then moves the
            // last of those slots into the picked one. With iMax 3 the list is {0,1,2}; picking
            // slot 0 gives 0 and leaves the pool {2,1}.
            int tmpRandomValue = UnityEngine.Random.Range(0, tmpList.Length - i);
            int x = tmpList[tmpRandomValue];
            int y = tmpList[tmpList.Length - 1 - i];

            tmpList[tmpRandomValue] = y;
            // The vacated slot is marked -1; it lies outside the range still drawn from.
            tmpList[tmpList.Length - 1 - i] = -1;

            tmpArray[i] = x;
        }
        return tmpArray;
    }

    /// <summary>
    /// 取得隨機亂數名稱，並可輸入參數，強制為性別
    /// </summary>
    /// <param name="iSelectGender"></param>
    /// <returns></returns>
    public static string GetRandomName(EGender iSelectGender = EGender.Max)
    {
        // EGender.Max means no preference, and boy or girl is then picked with equal odds.
        if (iSelectGender == EGender.Max)
        {
            int tmpRandGenderIndex = UnityEngine.Random.Range(0, 2);
            D.LogWarning("_RandGenderIndex : " + tmpRandGenderIndex);
            if (tmpRandGenderIndex == 0)
            {
                iSelectGender = EGender.Girl;
            }
            else
            {
                iSelectGender = EGender.Boy;
            }
        }
        // Group and entry are chosen uniformly. The entry's lastName field becomes the leading
        // part of the name, stored in tmpFirstName.
        int tmpRandGroup = UnityEngine.Random.Range(0, Data.Inst.randomNameList.Count);
        int tmpRandInGroup = UnityEngine.Random.Range(0, Data.Inst.randomNameList[tmpRandGroup].Count);
        string tmpFirstName = Data.Inst.randomNameData[Data.Inst.randomNameList[tmpRandGroup][tmpRandInGroup]].lastName;
        string tmpLastName = string.Empty;
        //是否為組合名稱
        int tmpCombineNameRateIndex = UnityEngine.Random.Range(1, 100);
        // The roll runs 1–99 because the upper bound is exclusive. For entries flagged
        // combineName, 1–30 takes one firstName…Single value, 31–40 joins two of them, and 41–99
        // takes one firstName…Double value.
        if (Data.Inst.randomNameData[Data.Inst.randomNameList[tmpRandGroup][tmpRandInGroup]].combineName)
        {
            //30%的機率要使用單字名
            if (tmpCombineNameRateIndex <= 30)
            {
                if (iSelectGender == EGender.Boy)
                {
                    // Each given-name part is read from a freshly drawn entry in the same group,
                    // independent of the entry that gave the surname.
                    tmpLastName = Data.Inst.randomNameData[Data.Inst.randomNameList[tmpRandGroup][UnityEngine.Random.Range(0, Data.Inst.randomNameList[tmpRandGroup].Count)]].firstNameBoySingle;
                }
                else
                {
                    tmpLastName = Data.Inst.randomNameData[Data.Inst.randomNameList[tmpRandGroup][UnityEngine.Random.Range(0, Data.Inst.randomNameList[tmpRandGroup].Count)]].firstNameGirlSingle;
                }
            }
            //拉開每個group名稱出現的比率
            else if (tmpCombineNameRateIndex <= 40)
            {
                if (iSelectGender == EGender.Boy)
                {
                    tmpLastName = Data.Inst.randomNameData[Data.Inst.randomNameList[tmpRandGroup][UnityEngine.Random.Range(0, Data.Inst.randomNameList[tmpRandGroup].Count)]].firstNameBoySingle + Data.Inst.randomNameData[Data.Inst.randomNameList[tmpRandGroup][UnityEngine.Random.Range(0, Data.Inst.randomNameList[tmpRandGroup].Count)]].firstNameBoySingle;
                }
                else
                {
                    tmpLastName = Data.Inst.randomNameData[Data.Inst.randomNameList[tmpRandGroup][UnityEngine.Random.Range(0, Data.Inst.randomNameList[tmpRandGroup].Count)]].firstNameGirlSingle + Data.Inst.randomNameData[Data.Inst.randomNameList[tmpRandGroup][UnityEngine.Random.Range(0, Data.Inst.randomNameList[tmpRandGroup].Count)]].firstNameGirlSingle;
                }
            }
            else
            {
                if (iSelectGender == EGender.Boy)
                {
                    tmpLastName = Data.Inst.randomNameData[Data.Inst.randomNameList[tmpRandGroup][UnityEngine.Random.Range(0, Data.Inst.randomNameList[tmpRandGroup].Count)]].firstNameBoyDouble;
                }
                else
                {
                    tmpLastName = Data.Inst.randomNameData[Data.Inst.randomNameList[tmpRandGroup][UnityEngine.Random.Range(0, Data.Inst.randomNameList[tmpRandGroup].Count)]].firstNameGirlDouble;
                }
            }
        }
        else
        {
            //拉開每個group名稱出現的比率
            if (tmpCombineNameRateIndex <= 50)
            {
                // Without combineName the split is 1–50 for a Single value and 51–99 for a Double
                // value.
                if (iSelectGender == EGender.Boy)
                {
                    tmpLastName = Data.Inst.randomNameData[Data.Inst.randomNameList[tmpRandGroup][UnityEngine.Random.Range(0, Data.Inst.randomNameList[tmpRandGroup].Count)]].firstNameBoySingle;
                }
                else
                {
                    tmpLastName = Data.Inst.randomNameData[Data.Inst.randomNameList[tmpRandGroup][UnityEngine.Random.Range(0, Data.Inst.randomNameList[tmpRandGroup].Count)]].firstNameGirlSingle;
                }
            }
            else
            {
                if (iSelectGender == EGender.Boy)
                {
                    tmpLastName = Data.Inst.randomNameData[Data.Inst.randomNameList[tmpRandGroup][UnityEngine.Random.Range(0, Data.Inst.randomNameList[tmpRandGroup].Count)]].firstNameBoyDouble;
                }
                else
                {
                    tmpLastName = Data.Inst.randomNameData[Data.Inst.randomNameList[tmpRandGroup][UnityEngine.Random.Range(0, Data.Inst.randomNameList[tmpRandGroup].Count)]].firstNameGirlDouble;
                }
            }
        }
        // The lastName part comes first, then the given-name part.
        string tmpNameStr = tmpFirstName + tmpLastName;
        return tmpNameStr;
    }

    /// <summary>
    /// 取得武道的亂數名稱
    /// </summary>
    /// <param name="iRank"></param>
    /// <returns></returns>
    public static string GetArenaName(ushort iRank)
    {
        // The same rank always gives the same name. The surname row is the rank mod the table
        // length.
        string tmpFirstName = Data.Inst.randomNameData[iRank % Data.Inst.randomNameData.Length].lastName;
        string tmpLastName;
        // The given-name row is (rank + rank mod 100) mod length. Rank 123 with 50 rows gives
        // surname row 23 and given-name row 146 mod 50 = 46.
        int tmpModNumber = iRank % 100;
        // Even ranks take the girl double name; odd ranks take the boy double name.
        if (iRank % 2 == 0)
        {
            tmpLastName = Data.Inst.randomNameData[(iRank + tmpModNumber) % Data.Inst.randomNameData.Length].firstNameGirlDouble;
        }
        else
        {
            tmpLastName = Data.Inst.randomNameData[(iRank + tmpModNumber) % Data.Inst.randomNameData.Length].firstNameBoyDouble;
        }
        string tmpNameStr = tmpFirstName + tmpLastName;
        return tmpNameStr;
    }

    /// <summary>
    /// 延遲iDelayTime秒，顯示iUIObj
    /// </summary>
    /// <param name="iUIObj"></param>
    /// <param name="iDelayTime"></param>
    public static void DelayShowUI(GameObject iUIObj, float iDelayTime = 0.15f)
    {
        // Starts the coroutine through CoroutineMgr.StartCoroutineEx. The object is hidden at once
        // and shown again after iDelayTime seconds.
        CoroutineMgr.StartCoroutineEx(Excute_DelayShowUI(iUIObj, iDelayTime));
    }

    /// <summary>
    /// 延遲顯示UI
    /// </summary>
    /// <param name="iUIObj"></param>
    /// <param name="iDelayTime"></param>
    /// <returns></returns>
    private static IEnumerator Excute_DelayShowUI(GameObject iUIObj, float iDelayTime)
    {
        // Hidden on the first step, so an object that was already visible disappears until the
        // wait ends.
        iUIObj.SetActive(false);
        yield return new WaitForSeconds(iDelayTime);
        iUIObj.SetActive(true);
    }
    
    /// <summary>
    /// 扭轉rewardData陣列，報酬放入iList，其餘放入iValueAy
    /// </summary>
    /// <param name="iValueAy"></param>
    /// <param name="iDataAy"></param>
    /// <param name="iList"></param>
    public static void SiftRewardData(ref uint[] iValueAy, ref RewardData[] iDataAy, ref List<RewardData> iList, MLabelStepUp[] iStepUpAy = null)
    {
        // Adds onto iValueAy without resetting it, so the caller should zero it first. Slots 0, 1
        // and 2 collect Exp, WarriorExp and Money from parameters[1]. Items go to iList, and any
        // other kind is ignored.
        for (int i = 0; i < iDataAy.Length; i++)
        {
            switch (iDataAy[i].kind)
            {
                case EReward.Exp: 
                    iValueAy[0] += iDataAy[i].parameters[1];
                    // Each label is initialised with this reward's own amount, not the running
                    // total, so with two Exp rewards it ends up showing the second.
                    if (iStepUpAy != null) iStepUpAy[0].Init(iDataAy[i].parameters[1], true);
                    break;
                case EReward.WarriorExp:
                    iValueAy[1] += iDataAy[i].parameters[1];
                    if (iStepUpAy != null) iStepUpAy[1].Init(iDataAy[i].parameters[1], true);
                    break;
                case EReward.Money: 
                    iValueAy[2] += iDataAy[i].parameters[1];
                    if (iStepUpAy != null) iStepUpAy[2].Init(iDataAy[i].parameters[1], true);
                    break;
                case EReward.Item: 
                    iList.Add(iDataAy[i]);
                    break;
            }
        }
    }

    /// <summary>
    /// 取得收到的RewardData陣列
    /// </summary>
    /// <param name="iPacket"></param>
    /// <returns></returns>
    public static RewardData[] GetRewardDataArray(ref Packet iPacket)
    {
        // A one-byte count (0–255) comes first. Each RewardData then reads its own fields from the
        // same packet, in order.
        byte tmpNum = iPacket.Get<byte>(0);
        RewardData[] tmpData = new RewardData[tmpNum];
        for (int i = 0; i < tmpNum; i++)
        {
            tmpData[i] = new RewardData(ref iPacket);
        }
        return tmpData;
    }

    /// <summary>
    /// 設定一般用提示文字敘述框位置
    /// </summary>
    /// <param name="iObj"></param>
    /// <param name="iTargetObj">目標物件(Not NULL is Confirm)</param>
    /// <param name="iIsSetPos">位置計算(OBJ Size * X)</param>
    /// <param name="iPos"></param>
    public static void SetPropsHintPos(this GameObject iObj, GameObject iTargetObj, bool iIsSetPos, Vector3 iPos)
    {
        // With iIsSetPos the hint goes to iPos with its child Animation centred; otherwise it is
        // placed beside iTargetObj.
        if (iIsSetPos)
        {
            iObj.transform.localPosition = iPos;
            UIWidget tmpWidget = iObj.FindChild("Animation").GetComponent<UIWidget>();
            tmpWidget.pivot = UIWidget.Pivot.Center;
            tmpWidget.transform.localPosition = Vector3.zero;
        }
        else
        {
            float tmpXPos = 0.0f;
            float tmpYPos = 0.0f;
            // The target's size is its BoxCollider size times its local scale.
            float tmpObjSizeX = iTargetObj.GetComponent<BoxCollider>().size.x * iTargetObj.transform.localScale.x;
            float tmpObjSizeY = iTargetObj.GetComponent<BoxCollider>().size.y * iTargetObj.transform.localScale.y;
            float tmpHintObjSizeX = 0.0f;
            float tmpHintObjSizeY = 0.0f;

            UIWidget tmpWidget = iObj.FindChild("Animation").GetComponent<UIWidget>();
            int tmpSpriteWidth = tmpWidget.FindChild("HintObj/Sprite_BG").GetComponent<UISprite>().width;
            int tmpSpriteHeight = tmpWidget.FindChild("HintObj/Sprite_BG").GetComponent<UISprite>().height;
            // The target's position, expressed in the hint object's local space.
            Vector3 tmpPosVec = iObj.transform.InverseTransformPoint(iTargetObj.transform.position);

            // Adding half of UI_WIDTH_SIZE (512) shifts the local x so the edge test below
            // compares against the full width of 1024.
            float tmpLocX = tmpPosVec.x + UI_WIDTH_SIZE / 2 + iTargetObj.GetComponent<BoxCollider>().center.x;
            // If the target's right edge plus the hint width would pass 1024, the hint sits on the
            // target's left, anchored by its right side; otherwise it sits on the right, anchored
            // by its left side. A shifted x of 900, target width 80 and sprite width 200 give
            // 900+40+200 = 1140 > 1024, so the hint goes left.
            if (tmpLocX + tmpObjSizeX / 2 + tmpSpriteWidth > UI_WIDTH_SIZE)
            {
                tmpXPos = tmpPosVec.x - tmpObjSizeX / 2 + iTargetObj.GetComponent<BoxCollider>().center.x;
                tmpWidget.pivot = UIWidget.Pivot.Right;
            }
            else
            {
                tmpXPos = tmpPosVec.x + tmpObjSizeX / 2 + iTargetObj.GetComponent<BoxCollider>().center.x;
                tmpWidget.pivot = UIWidget.Pivot.Left;
            }

            // Shifted by half of UI_HEIGHT_SIZE so it can be compared with the sprite height from
            // the bottom edge.
            float tmpLocY = tmpPosVec.y + iTargetObj.GetComponent<BoxCollider>().center.y + UI_HEIGHT_SIZE / 2 + iTargetObj.GetComponent<BoxCollider>().center.y;
            // When there is room, the hint lines up with the target's top edge; otherwise it is
            // pinned at -288 plus the sprite height.
            if (tmpLocY + tmpObjSizeY / 2 > tmpSpriteHeight)
            {
                tmpYPos = tmpPosVec.y + tmpObjSizeY / 2 + iTargetObj.GetComponent<BoxCollider>().center.y;
            }
            else
            {
                tmpYPos = -UI_HEIGHT_SIZE / 2 + tmpSpriteHeight;
            }
            // Keeps the hint object's own z.
            tmpWidget.transform.localPosition = new Vector3(tmpXPos, tmpYPos, iObj.transform.localPosition.z);
            tmpWidget.pivot = UIWidget.Pivot.Center;
        }
    }

    /// <summary>
    /// 轉換數字為中文數字
    /// </summary>
    /// <param name="iNum"></param>
    /// <returns></returns>
    public static string ToChineseNumber(this int iNum)
    {
        // Digits are reversed so index i is the power of ten, and ChineseUnit[i] supplies that
        // place's unit.
        char[] iCharArray = iNum.ToString().Reverse().ToCharArray();
        string[] tmpNumberAy = Consts.ChineseNumber;
        string[] tmpUnitAy = Consts.ChineseUnit;
        string tmpReturnStr = string.Empty;
        
        for (int i = 0; i < iCharArray.Length; i++)
        {
            int tmpNowIntVal = StringUtil.ToInt(iCharArray[i].ToString());

            // A zero adds a numeral only when the next higher digit is nonzero and some lower
            // digit is nonzero. So 105 and 1005 each get one zero numeral, and 100 gets none.
            if (tmpNowIntVal == 0)
            {
                if (iCharArray.Length > 1)
                {
                    if (StringUtil.ToInt(iCharArray[i+1].ToString()) != 0)
                    {
                        for (int j = 0; j < i; j++)
                        {
                            if (StringUtil.ToInt(iCharArray[j].ToString()) != 0)
                            {
                                tmpReturnStr = tmpNumberAy[tmpNowIntVal] + tmpReturnStr;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // The number 0 alone renders as ChineseNumber[0].
                    tmpReturnStr = tmpNumberAy[tmpNowIntVal] + tmpReturnStr;
                }
            }
            else
            {
                // For 10–19 the leading one is dropped and only the tens unit is written, while
                // 110 keeps its numeral.
                if (tmpNowIntVal == 1 && i==1 && iCharArray.Length < 3)
                {
                    tmpReturnStr = tmpUnitAy[i] + tmpReturnStr;
                }
                else
                {
                    tmpReturnStr = tmpNumberAy[tmpNowIntVal] + tmpUnitAy[i] + tmpReturnStr;
                }
            }
        }
        return tmpReturnStr;
    }

    /// <summary>
    /// 取得使用的換行
    /// </summary>
    /// <param name="iReferString"></param>
    /// <returns></returns>
    public static string GetNewLineSymbol(string iReferString)
    {
        // Returns the first newline form found in the string, tested in NewLineStr order.
        for (int i = 0; i < NewLineStr.Length; i++)
        {
            if (iReferString.Contains(NewLineStr[i]))
            {
                return NewLineStr[i];
            }
        }
        return NewLineStr[0];//預設為NGUI的換行符
    }

    public static string NumKComma(uint iNum)
    {
        // Groups digits in threes from the right, so 1234567 becomes "1,234,567". No comma goes
        // before the leading digit, so 123456 gives "123,456".
        string tmpStrNum = iNum.ToString();                //轉換為字串
        string tmpValueStr = string.Empty;                  //定義返回值字串
        byte tmpCharInterval = 3;   //定義插入字符的間隔為3      
        int tmpK=1;
        for (int i = tmpStrNum.Length-1; i >=0; --i)
        {
            tmpValueStr = tmpStrNum[i] + tmpValueStr;
            if (tmpK % tmpCharInterval == 0 && i-1 >= 0)
            {
                tmpValueStr = "," + tmpValueStr;
            }
            ++tmpK;
        }
        return tmpValueStr;
    }

    /// <summary>
    /// 16進位轉color
    /// </summary>
    /// <param name="ihex"></param>
    /// <returns></returns>
    public static Color32 HexColor(string ihex) 
    {
        // Accepts "#RRGGBB", "[RRGGBB]" and 8-digit forms that include alpha.
        ihex = ihex.Replace("#", string.Empty);
        ihex = ihex.Replace("[", string.Empty);
        ihex = ihex.Replace("]", string.Empty);

        //如果為空字串
        byte[] tmpbytes = {255,255,255,255};
        int strLen = 0;
        // Empty input, or a length outside 6–8 after stripping, yields opaque white.
        if (ihex == string.Empty) {
            return new Color32(tmpbytes[0], tmpbytes[1], tmpbytes[2], tmpbytes[3]);
        }

        for (byte k = 0;k < tmpbytes.Length;k++) 
        {
            if (ihex.Length < 6 || ihex.Length > 8) 
            {
                return new Color32(tmpbytes[0], tmpbytes[1], tmpbytes[2], tmpbytes[3]);
            }
            // Without exactly 8 digits the alpha byte is skipped and stays 255, and a 7-character
            // string reads only its first six. "[FCFAD2]" gives (252, 250, 210, 255).
            if (ihex.Length != 8 && k == tmpbytes.Length - 1) {
                continue;
            }
            // A non-hex character makes Byte.Parse throw a FormatException.
            tmpbytes[k] = Byte.Parse(ihex.Substring(strLen, 2), System.Globalization.NumberStyles.HexNumber);
            strLen += 2;
            D.LogWarning(tmpbytes[k]);
        }
        
        return new Color32(tmpbytes[0], tmpbytes[1], tmpbytes[2], tmpbytes[3]);
    }

    public static string GetRandomStr(byte iLength) 
    {
        string tmpStr = string.Empty;
        for (int i = 0; i < iLength; i++)
        {
            // Each character is drawn independently, so repeats can occur. Length 0 gives an empty
            // string.
            tmpStr += randomStr.Substring(UnityEngine.Random.Range(0, randomStr.Length), 1);
        }
        return tmpStr;
    }

    /// <summary>
    /// 刷新SaveStage選取的章節
    /// 通常在收到7002時呼叫
    /// </summary>
    public static void RefreshSaveStage() 
    {
        // The body runs only while RMSGlobal.m_IsCheckSaveStage is false and then sets it. A
        // SaveStageID of 0 is first raised to 1.
        if (!RMSGlobal.m_IsCheckSaveStage)
        {
            if (Setting.Inst.SaveStageID == 0)
            {
                Setting.Inst.SaveStageID = 1;
            }
            RMSGlobal.m_IsCheckSaveStage = true;
            // Refreshes the star count and the highest stage before m_HighestStageID[0] is read
            // below.
            Role.Inst.GetPuzzleStarCount();
            Role.Inst.GetHighestStage();
            List<EBundlePackage> tmpEBundlePackageList = new List<EBundlePackage>();
            // Lists bundle packages 0 through the highest stage, inclusive.
            for (int i = 0; i <= Role.Inst.m_HighestStageID[0]; i++)
            {
                tmpEBundlePackageList.Add((EBundlePackage)i);
            }
            // A saved stage more than one behind the highest jumps to the highest only when
            // RMSGlobal.IsDLPackage returns true for those packages. A saved stage past the
            // highest is pulled back to it, and a gap of 0 or 1 leaves it alone. With highest 5
            // and saved 2 the gap is 3.
            int tmpHighestSaveStage = Role.Inst.m_HighestStageID[0] - Setting.Inst.SaveStageID;
            if (tmpHighestSaveStage > 1)
            {
                //執行DL
                if (RMSGlobal.IsDLPackage(tmpEBundlePackageList.ToArray()))
                {
                    //回滿
                    Setting.Inst.SaveStageID = Role.Inst.m_HighestStageID[0];
                }
            }
            else if (tmpHighestSaveStage < 0)
            {
                //回滿
                Setting.Inst.SaveStageID = Role.Inst.m_HighestStageID[0];
            }
        }
    }
}
