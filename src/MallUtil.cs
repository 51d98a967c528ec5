/*
 * Extension helpers on MallData that shop screens use to decide how an item is shown and whether
 * it can be bought. IsGoodsSoldOut and ItemRemainStr read the same per-limit-type records: daily
 * and VIP counters in Mall, bit flags for one-time, secret and expedition items, and per-item
 * lists for PVP and blood-war shops. SetTagSprite calls IsGoodsSoldOut so that a sold-out item
 * shows the sold-out badge instead of its tag. The remaining helpers each check one purchase
 * condition: sale window, discount, currency balance and guild store level.
 */
using System;

public static class MallUtil
{
    /// <summary>
    /// 設定物品Tag
    /// </summary>
    public static void SetTagSprite(this UISprite iSprite, MallData iData, int iSecretItemIndex)
    {
        // An empty name means no tag applies, and the sprite object is then hidden.
        string m_Spritename = string.Empty;

        // Sold-out status takes priority over the item's own tag.
        if (IsGoodsSoldOut(iData, iSecretItemIndex))
        {
            m_Spritename = "ICON_054A";
        }
        else
        {
            // Tags 3 and 6 map to the same sprite. Any tag outside 1–12 leaves the name empty.
            switch (iData.itemTag)
            {
                case 1:
                    m_Spritename = "ICON_064A";
                    break;
                case 2:
                    m_Spritename = "ICON_061A";
                    break;
                case 3:
                    m_Spritename = "ICON_059A";
                    break;
                case 4:
                    m_Spritename = "ICON_062A";
                    break;
                case 5:
                    m_Spritename = "ICON_060A";
                    break;
                case 6:
                    m_Spritename = "ICON_059A";
                    break;
                case 7:
                    m_Spritename = "ICON_056A";
                    break;
                case 8:
                    m_Spritename = "ICON_053A";
                    break;
                case 9:
                    m_Spritename = "ICON_063A";
                    break;
                case 10:
                    m_Spritename = "ICON_058A";
                    break;
                case 11:
                    m_Spritename = "ICON_057A";
                    break;
                case 12:
                    m_Spritename = "ICON_065A";
                    break;
            }
        }

        if (m_Spritename == string.Empty)
        {
            iSprite.gameObject.SetActive(false);
        }
        else
        {
            iSprite.spriteName = m_Spritename;
            iSprite.gameObject.SetActive(true);
        }
    }

    /// <summary>
    ///  檢查物品是否已達購買次數限制
    /// </summary>
    public static bool IsGoodsSoldOut(this MallData iMallData, int iSecretShopIndex = -1)
    {
        bool m_IsSoldOut = false;
        byte m_WorldMallBuyTimes = 0;
        // Each limit type compares a different purchase record against the item's limit. Any type
        // not listed, including NoUse, reports not sold out.
        switch (iMallData.limitedType)
        {
            case EMallLimitType.NoUse:
                // 沒有限購
                break;
            case EMallLimitType.Daily:
                // 判斷每日限購
                if (Singleton<Mall>.Inst.buyRecords[iMallData.limitDayBuyFlag - 1] >= iMallData.limitedTimes)
                {
                    m_IsSoldOut = true;
                }
                break;
            case EMallLimitType.Life:
                // 判斷限購1次 
                if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, iMallData.limitDayBuyFlag))
                {
                    m_IsSoldOut = true;
                }
                break;
            case EMallLimitType.Secret:
                // 判斷神秘商店限購1次
                if (Function.GetFlag(Singleton<Mall>.Inst.blackRecord, iSecretShopIndex))
                {
                    m_IsSoldOut = true;
                }
                break;
            case EMallLimitType.VIP:
                // 判斷VIP每日次數限購
                int limitTimes =
                    Function.GetFormulaResult(iMallData.limitedTimes, Singleton<Role>.Inst.roleData.vip);

                if (Singleton<Mall>.Inst.vipBuyRecords[iMallData.limitDayBuyFlag - 1]
                    >= limitTimes)
                {
                    m_IsSoldOut = true;
                }
                break;
            case EMallLimitType.PVP:
                // 判斷PVP商店購買次數上限
                m_WorldMallBuyTimes = Singleton<Mall>.Inst.m_PVPItemData.Find(Item => Item.id == iMallData.id).buyNum;

                if (m_WorldMallBuyTimes >= iMallData.limitedTimes)
                {
                    m_IsSoldOut = true;
                }
                break;
            case EMallLimitType.BloodWar:
                // 判斷血戰商店購買次數上限
                m_WorldMallBuyTimes = Singleton<Mall>.Inst.m_WorldMallBuyData.Find(
                    Item => Item.SellItemID == iMallData.id).ItemBuyTimes;

                if (m_WorldMallBuyTimes >= iMallData.limitedTimes)
                {
                    m_IsSoldOut = true;
                }
                break;
            case EMallLimitType.Expedition:
                // 判斷遠征商店購買次數
                if (Function.GetFlag(Singleton<Mall>.Inst.ExpeditionRecord, iSecretShopIndex))
                {
                    m_IsSoldOut = true;
                }
                break;
        }

        return m_IsSoldOut;
    }

    /// <summary>
    /// Display剩餘購買次數
    /// </summary>
    public static string ItemRemainStr(this MallData iMallData, int iSecretShopIndex = -1)
    {
        // Returns an empty string for NoUse and for any unlisted limit type, so callers can tell
        // "unlimited" apart from a count of "0".
        string m_Remain = string.Empty;
        byte m_WorldMallBuyTimes = 0;
        switch (iMallData.limitedType)
        {
            case EMallLimitType.NoUse:
                // 沒有限購
                break;
            case EMallLimitType.Daily:
                // 判斷每日限購
                m_Remain += (iMallData.limitedTimes - Singleton<Mall>.Inst.buyRecords[iMallData.limitDayBuyFlag - 1]).ToString();
                break;
            case EMallLimitType.Life:
                // 判斷限購1次 
                if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, iMallData.limitDayBuyFlag))
                {
                    m_Remain += "0";
                }
                else
                {
                    m_Remain += "1";
                }
                break;
            case EMallLimitType.Secret:
                // 判斷神秘商店限購1次
                if (Function.GetFlag(Singleton<Mall>.Inst.blackRecord, iSecretShopIndex))
                {
                    m_Remain += "0";
                }
                else
                {
                    m_Remain += "1";
                }
                break;
            case EMallLimitType.VIP:
                // 判斷VIP每日次數限購
                int limitTimes =
                    Function.GetFormulaResult(iMallData.limitedTimes, Singleton<Role>.Inst.roleData.vip);
                // Uses the same VIP-level formula as IsGoodsSoldOut, so the two methods agree on
                // the limit.
                m_Remain += (limitTimes - Singleton<Mall>.Inst.vipBuyRecords[iMallData.limitDayBuyFlag - 1]).ToString();
                break;
            case EMallLimitType.PVP:
                // 判斷PVP商店購買次數上限
                m_WorldMallBuyTimes = Singleton<Mall>.Inst.m_PVPItemData.Find(Item => Item.id == iMallData.id).buyNum;
                m_Remain += (iMallData.limitedTimes - m_WorldMallBuyTimes).ToString();
                break;
            case EMallLimitType.BloodWar:
                // 判斷血戰商店購買次數上限
                m_WorldMallBuyTimes = Singleton<Mall>.Inst.m_WorldMallBuyData.Find(Item => Item.SellItemID == iMallData.id).ItemBuyTimes;
                m_Remain += (iMallData.limitedTimes - m_WorldMallBuyTimes).ToString();
                break;
            case EMallLimitType.Expedition:
                // 判斷遠征商店購買次數
                if (Function.GetFlag(Singleton<Mall>.Inst.ExpeditionRecord, iSecretShopIndex))
                {
                    m_Remain += "0";
                }
                else
                {
                    m_Remain += "1";
                }
                break;
        }

        return m_Remain;
    }

    /// <summary>
    /// 檢查商品是否在COOLOFF時間內
    /// </summary>
    public static bool IsInSell(this MallData iMallData, DateTime m_MinusTime)
    {
        // Each check can only clear this flag, so the result is true only if every condition that
        // applies holds.
        bool m_IsInSell = true;

        // A closed item (open is 0) is off sale whatever its saleType.
        if (iMallData.open == 0)
        {
            m_IsInSell = false;
        }

        if (iMallData.saleType == 2)
        {
            //特殊時間銷售
            if (Singleton<Role>.Inst.serverDateTime < iMallData.startDate ||
                Singleton<Role>.Inst.serverDateTime > iMallData.endDate)
            {
                m_IsInSell = false;
            }
        }
        else if (iMallData.saleType == 3)
        {
            //每週特定日銷售
            if (!Function.GetFlag(iMallData.SaleCycleDay, (int)(m_MinusTime.DayOfWeek + 1)))
            {
                m_IsInSell = false;
            }
        }
        return m_IsInSell;
    }

    /// <summary>
    /// 檢查是否在折扣期限內
    /// </summary>
    public static bool IsInDiscountTime(this MallData iMallData)
    {
        bool m_IsInDiscountTime = false;

        //判断是否閥值內
        if (iMallData.discountPrice != 0)
        {
            m_IsInDiscountTime = true;
        }
        else
        {
            m_IsInDiscountTime = false;
        }

        return m_IsInDiscountTime;
    }

    /// <summary>
    /// 檢查是否能購買
    /// </summary>
    public static bool IsMoneyEnough(this MallData iMallData, uint iTotalMoney)
    {
        bool m_CanBuy = true;

        // Each cost type compares against its own role balance. A cost type not listed here counts
        // as affordable.
        switch (iMallData.costType)
        {
            case EMallCostType.GoldLeaf:
                if (Singleton<Role>.Inst.roleData.cash < iTotalMoney)
                {
                    m_CanBuy = false;
                }
                break;
            case EMallCostType.GameCoin:
                if (Singleton<Role>.Inst.roleData.money < iTotalMoney)
                {
                    m_CanBuy = false;
                }
                break;
            case EMallCostType.GuildMoney:
                if (Singleton<Role>.Inst.roleData.m_GuildMoney < iTotalMoney)
                {
                    m_CanBuy = false;
                }
                break;
            case EMallCostType.PVPMoney:
                if (Singleton<Role>.Inst.roleData.m_Arenacoin < iTotalMoney)
                {
                    m_CanBuy = false;
                }
                break;
            case EMallCostType.BloodWar:
                if (Singleton<Role>.Inst.roleData.m_Arrow < iTotalMoney)
                {
                    m_CanBuy = false;
                }
                break;
            case EMallCostType.TaiChi:
                if (Singleton<Role>.Inst.roleData.m_TaiChi < iTotalMoney)
                {
                    m_CanBuy = false;
                }
                break;
        }
        return m_CanBuy;
    }


    public static bool IsGuildLevelReach(this MallData iMallData)
    {
        // Only buyLimitType 3 is gated by the guild store building level; every other type passes.
        if (iMallData.buyLimitType == 3)
        {
            return Singleton<Society>.Inst.GetCurStoreBuildLv() >= iMallData.buyLimitLevel;
        }

        return true;
    }
}
