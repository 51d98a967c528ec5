/*
 * Holds the client-side list views and per-activity state objects behind the guild screens. It
 * covers a recycled scroll list of server guilds with the create, apply and one-key-join requests,
 * one row of the support-hero list, and small state holders for salary, hero donation, mentoring,
 * gathering sign-ups, missions and building records. The state holders are filled by their Init or
 * Refresh methods from values handed in by the caller, and judge expiry by comparing stored end
 * times with the role's server clock. Several of them call back into UIGuildActivity to post chat
 * lines or redraw a panel after a change. The badge methods return 1 to show a red point and 0 to
 * hide it. Requests leave through ClientSocket.Send or Society helpers, with a command byte, a
 * sub-command byte and an optional packet body.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

#region MGuildListUI

/// <summary>
/// Drives the guild list. UpdateUI collects guild keys from the Society singleton, sorts them and
/// resizes the recycled scroll view. The scroll view then calls OnSetData to bind a pooled row
/// object to a data slot. InitLoop sets up the pooled rows that UpdateUI later resizes through
/// RsInit.
/// </summary>
public class MGuildListUI : MonoBehaviour
{
    public UIScrollViewEx m_GuildLoop;
    public GameObject m_GuildTable;
    public UISprite m_SpriteTable;

    /// <summary>
    /// Row pitch in pixels, set by InitLoop to the template sprite height plus 5. It stays 0 until
    /// InitLoop runs.
    /// </summary>
    public int MAX_TABLE_H = 0;

    public GameObject m_FrameObj;
    public UIInput m_InputName;
    public UIInput m_InputInfo;

    /// <summary>
    /// Server guild keys in display order. Its count is the data count given to the scroll view,
    /// and a key's position plus one is the rank shown for it.
    /// </summary>
    public List<ushort> m_GuildIndexList = new List<ushort>();
    /// <summary>
    /// Pooled row components, filled by the scroll view through the ref argument in InitLoop. Rows
    /// are reused as the list scrolls, not created one per guild.
    /// </summary>
    public List<MGuildData> m_Guild_List = new List<MGuildData>();

    /// <summary>
    /// 初始化
    /// </summary>
    public void InitLoop()
    {
        // Example: a 60-pixel template sprite gives a 65-pixel step between rows.
        MAX_TABLE_H = m_SpriteTable.height + 5;
        // The data count passed here is m_GuildIndexList.Count at the moment of the call. UpdateUI
        // supplies the real count later through RsInit.
        m_GuildLoop.Init<MGuildData>(1, 7, new Vector2(0, MAX_TABLE_H), m_GuildTable.transform.localPosition, m_GuildIndexList.Count, m_GuildTable.transform, OnSetData, ref m_Guild_List);
    }

    /// <summary>
    /// 顯示個別item data
    /// </summary>
    /// <param name="iIndex"></param>
    /// <param name="iAyID"></param>
    public void OnSetData(int iIndex, int iAyID)
    {
        // iAyID selects the pooled row object and iIndex selects the data slot that row should
        // show.
        MGuildData gScript = m_GuildLoop.GetObject(iAyID).GetComponent<MGuildData>();

        // A null name label marks a pooled row that has not been wired yet. InitServerGuild
        // therefore runs once per pooled object, before its first use.
        if (gScript.m_LabGuildName == null) gScript.InitServerGuild();

        // Pooled rows past the end of the data are hidden instead of bound.
        if (iIndex < m_GuildIndexList.Count)
        {
            ServerGuildData lServerData = Singleton<Society>.Inst.GetServerGuildData(m_GuildIndexList[iIndex]);
            gScript.SetGuildData(lServerData);
            gScript.m_GuildIndex = m_GuildIndexList[iIndex];
            // Rank is 1-based, so the first sorted guild shows rank 1.
            gScript.m_RankNum = iIndex + 1;
            gScript.gameObject.SetActive(true);
        }
        else
        {
            gScript.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 刷新畫面
    /// </summary>
    public void UpdateUI()
    {
        // The list is rebuilt from scratch, so removed guilds drop out and no key is listed twice.
        m_GuildIndexList.Clear();

        foreach (var key in Singleton<Society>.Inst.m_ServerGuilds.Keys)
        {
            m_GuildIndexList.Add(key);
        }
        m_GuildIndexList.Sort(SortByGuild);

        // Tells the scroll view the new row count, after sorting, so rows rebind in the sorted
        // order.
        m_GuildLoop.RsInit(m_GuildIndexList.Count);
    }

    //排序
    private int SortByGuild(ushort iIndexa, ushort iIndexb)
    {
        // Comparator order: higher guild level first, then higher prestige, then earlier creation
        // time. A pair where either lookup returns null compares as 0, as does a fully equal pair,
        // and List.Sort is not stable, so such pairs keep no defined order. Example: levels 5 and
        // 3 return -1, so the level-5 guild is listed first.
        ServerGuildData serverAData = Singleton<Society>.Inst.GetServerGuildData(iIndexa);
        ServerGuildData serverBData = Singleton<Society>.Inst.GetServerGuildData(iIndexb);
        if (serverAData == null || serverBData == null) return 0;
        if (serverAData.GuildLv > serverBData.GuildLv) return -1;
        if (serverAData.GuildLv < serverBData.GuildLv) return 1;

        if (serverAData.Prestige > serverBData.Prestige) return -1;
        if (serverAData.Prestige < serverBData.Prestige) return 1;

        if (serverAData.CreatTime < serverBData.CreatTime) return -1;
        if (serverAData.CreatTime > serverBData.CreatTime) return 1;

        return 0;
    }



    #region 創立公會

    public void OnClick_CreatGuild()
    {
        // The checks run in order and stop at the first failure, each with its own message:
        // already in a guild, then level below Society's CREAT_LIMIT_LV.
        if (Singleton<Society>.Inst.m_IsHaveGuild)
        {
            UIs.AddCenterMessage(Text.Get(510183), false);
            return;
        }

        if (Singleton<Role>.Inst.roleData.level < Singleton<Society>.Inst.CREAT_LIMIT_LV)
        {
            UIs.AddCenterMessage(string.Format(Text.Get(2073),Singleton<Society>.Inst.CREAT_LIMIT_LV) ,false);
            return;
        }

        // Checks the real-cash price of the guild-creation sell entry. If CheckPrice returns
        // false, the method returns without opening the form.
        if (!Singleton<Role>.Inst.CheckPrice(ECurrency.RealCash, (uint)Singleton<Data>.Inst.uiSellData[EUISell.CreatGuild].price)) return;

        // Only shows the input form; the create request itself is sent later by OnClick_OK.
        m_FrameObj.SetActive(true);
    }

    /// <summary>
    /// Checkbox callback. On OK it pushes UISociety onto the UI stack, sets m_IsOpenBuyCash and
    /// opens UIDeposit. For every result it then runs the CloseCallback passed as iParam, if there
    /// is one, and closes the checkbox.
    /// </summary>
    private void CallBack_CheckPrice_Cash(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        switch (iResult)
        {
            case UICheckBox.ECheckResult.OK:
                {
                    UIs.AddUIStack(typeof(UISociety));
                    Singleton<Society>.Inst.m_IsOpenBuyCash = true;
                    UIs.OpenUI<UIDeposit>();
                }
                break;
            case UICheckBox.ECheckResult.Cancel:
                break;
            default:
                break;
        }
        // iParam must be a CloseCallback or null; any other type throws InvalidCastException at
        // the cast.
        if (iParam != null) ((CloseCallback)iParam)();
        UIs.CloseUI<UICheckBox>();
    }

    /// <summary>
    /// 一鍵加入
    /// </summary>
    public void OnClick_OneKeyApply()
    {
        // The level is checked before guild membership, so a low-level player who is also in a
        // guild sees the level message.
        if (Singleton<Role>.Inst.roleData.level < 12) //等級小於12等(數值暫訂）
        {
            UIs.AddCenterMessage(Text.Get(510186), false);
            return;
        }
        if (Singleton<Society>.Inst.m_IsHaveGuild)
        {
            UIs.AddCenterMessage(Text.Get(510185), false);
            return;
        }

        // Sends only the command and the one-key sub-command, with no packet body.
        ClientSocket.Send((byte)ClientCmd.GuildIndication, (byte)ECreatGuld.OneKeyApply);
    }

    public void OnClick_OK()
    {
        // Validation stops at the first failure with its own message: an empty name, a name longer
        // than 6 characters, characters outside CJK ideographs, ASCII letters, digits and
        // underscore, then the IsIllegalName test, then an info text that is too long.
        if (string.IsNullOrEmpty(m_InputName.value))
        {
            UIs.AddCenterMessage(Text.Get(510015), false);
            return;
        }
        if (m_InputName.value.Length > 6)
        {
            UIs.AddCenterMessage(Text.Get(510022), false);
            return;
        }
        if (!TextChecker.Check(m_InputName.value, @"^[\u4E00-\u9FA5a-zA-Z0-9_]*$", 1, 12))
        {
            UIs.AddCenterMessage(Text.Get(510122), false);
            return;
        }
        // The name is rejected when Text.IsIllegalName returns false. It shares message 510122
        // with the pattern check.
        if (!Text.IsIllegalName(m_InputName.value))
        {
            UIs.AddCenterMessage(Text.Get(510122), false);
            return;
        }
        // The info length is measured with TextChecker.GetLength, not string.Length as in the name
        // check above.
        if (TextChecker.GetLength(m_InputInfo.value) > 20)
        {
            UIs.AddCenterMessage(Text.Get(510023), false);
            return;
        }

        // The packet body is the name followed by the info string, in that order.
        Packet tPacket = new Packet();
        tPacket.Add(m_InputName.value);
        tPacket.Add(m_InputInfo.value);
        ClientSocket.Send((byte)ClientCmd.GuildIndication, (byte)ECreatGuld.Create, tPacket);
    }

    public void ClearInput()
    {
        // Resets both fields and hides the form. Nothing is sent, so this is how the cancel path
        // leaves the form.
        m_InputName.value = string.Empty;
        m_InputInfo.value = string.Empty;

        m_FrameObj.SetActive(false);
    }

    /// <summary>
    /// ESC 關閉輸入介面
    /// </summary>
    public void OnClick_Cancel()
    {
        ClearInput();
    }

    #endregion

    //申請加入
    public void OnClick_Apply(GameObject iObj)
    {
        // iObj must carry an MGuildData row. Its stored guild index and guild ID identify the
        // target of the application.
        MGuildData gScript = iObj.GetComponent<MGuildData>();
        Singleton<Society>.Inst.SendApplyGuild(gScript.m_GuildIndex, gScript.m_GuildID);
    }

    public void OnClick_SearchGuild()
    {
        D.Log("OnClick_SearchGuild");
    }
}
#endregion

#region MSupHeroData

/// <summary>
/// Binds one row of the support-hero list. SetData copies ids and counts from a SupHeroData and
/// fills the labels and the hero icon. OnClick_Give checks several limits before Society sends a
/// hero brand to the member who asked for it.
/// </summary>
public class MSupHeroData : MonoBehaviourEx
{
    public UILabel m_LabPlayrtName;
	public UILabel m_LabHeroBrandName;
	public UILabel m_LabHaveBrandCount;
	public UILabel m_LabSupCount;

    public DateTime m_EndTime;
    /// <summary>
    /// True once m_EndTime is earlier than the role's server time. m_IsFinish below uses the same
    /// test.
    /// </summary>
    public bool m_IsEnd { get { return m_EndTime < Singleton<Role>.Inst.serverDateTime; } }
    public bool m_IsFinish { get { return m_EndTime < Singleton<Role>.Inst.serverDateTime; } }

	public UIHeroFrame m_HeroFrame;
	public GameObject m_HeadParent;

    /// <summary>
    /// Finds the child named HeroIcon that UIGuildActivity.InitHeroIcon attaches under the
    /// template's head parent. It must run before SetData uses m_HeroFrame.
    /// </summary>
    public void GetHeroFrame() { m_HeroFrame = m_HeadParent.FindChild("HeroIcon").GetComponent<UIHeroFrame>();}

	public UISprite m_SpriteBtn;

    public uint m_HeroId;
    public ushort m_HeroBrandId;
    public uint m_MemberRoleId;
    public byte m_SupCount = 0;
    public byte m_SubCount = 0;

	public void SetData(SupHeroData iData)
    {
        m_HeroId = iData.m_HeroId;
        m_HeroBrandId = iData.m_HeroBrandId;
        // The member's role id is looked up through Society by the entry's index, since it is not
        // carried in the data itself.
        m_MemberRoleId = Singleton<Society>.Inst.GetMemberRoldId(iData.m_Index);
        m_SupCount = iData.m_SupCount;

        m_LabPlayrtName.text = iData.m_MemberName;

        // The row is coloured red when the requester's name equals the local role's name, and
        // white otherwise.
        if (iData.m_MemberName == Singleton<Role>.Inst.appearanceData.name)
        {
            m_LabPlayrtName.color = Color.red;
        }
        else
        {
            m_LabPlayrtName.color = Color.white;
        }

        m_LabHeroBrandName.text = iData.m_HeroBeandName;

        // Shows the shards owned against the shards needed for this hero, with the hero id
        // narrowed to ushort for both lookups.
        m_LabHaveBrandCount.text = string.Format(Text.Get(515015), Function.Query_ShardNum((ushort)iData.m_HeroId), Function.Query_NeedShardNum((ushort)iData.m_HeroId));

        // The second format argument is a fixed 2.
        m_LabSupCount.text = string.Format(Text.Get(515017), iData.m_SupCount, 2);

        // The icon gets the hero id narrowed to a byte, plus whether any shards are owned.
        m_HeroFrame.SetSupHeroIcon((byte)iData.m_HeroId, (Function.Query_ShardNum((ushort)iData.m_HeroId) != 0));

        D.Log("EndTime = " + iData.m_EndTime);
        // The end time is stored last, after the labels, and m_IsEnd reads it.
        m_EndTime = iData.m_EndTime;
	}

    public void OnClick_Give()
    {
        // The gift is refused, in order, when: it would go to yourself; none of this hero's shards
        // are owned; the hp action flag is already at MaxRankCount.hp; or the hero's added count
        // would push that flag past the maximum. Example: with the flag at 9, a maximum of 10 and
        // a Good-rank hero adding 2, 11 exceeds 10 and the gift is refused.
        if (m_MemberRoleId == Singleton<Role>.Inst.roleId)
        {
            UIs.AddCenterMessage(Text.Get(515022), false);
            return;
        }
        if (Function.Query_ShardNum((ushort)m_HeroId) == 0)
        {
            UIs.AddCenterMessage(Text.Get(515021), false);
            return;
        }
        if (Function.GetFlag(Singleton<Role>.Inst.m_DicActionFlag, (ushort)ActionFlags.hp) >= (byte)MaxRankCount.hp)
        {
            UIs.AddCenterMessage(Text.Get(515020), false);
            return;
        }
        if (Function.GetFlag(Singleton<Role>.Inst.m_DicActionFlag, (ushort)ActionFlags.hp) + GetHeroAddManyCount((ushort)m_HeroId) > (byte)MaxRankCount.hp)
        {
            UIs.AddCenterMessage(Text.Get(515035), false);
            return;
        }
        // Stores the clicked brand id on Society before the send call.
        Singleton<Society>.Inst.m_CurClickHeroBrandId = m_HeroBrandId;
        Singleton<Society>.Inst.Send_GiveHeroBrand(m_MemberRoleId, m_HeroBrandId);
    }

    /// <summary>
    /// Maps the hero's lowest rank to the count a gift adds: Normal gives 1, Good gives 2, and any
    /// other rank gives 0. An unknown hero id logs a warning and also returns 0. The id is narrowed
    /// to a byte for the lookup.
    /// </summary>
    public byte GetHeroAddManyCount(ushort iHeroId)
    {
        byte tHeroAddManyCount = 0;
        if (Singleton<Data>.Inst.m_HeroData.ContainsKey((byte)iHeroId))
        {
            switch (Singleton<Data>.Inst.m_HeroData[(byte)iHeroId].LowestRank)
            {
                case EHeroRank.Normal:tHeroAddManyCount = 1;break;
                case EHeroRank.Good:tHeroAddManyCount = 2;break;
                default:
                    break;
            }
        }
        else
        {
            D.LogWarning("GetHeroAddManyCount() 無此俠客ID = " + iHeroId);
        }
        return tHeroAddManyCount;
    }

    void Update()
    {
    }
}
#endregion

#region
/// <summary>
/// Badge test for the guild salary activity.
/// </summary>
public class Salary
{
    public int RedPointTip()
    {
        // Returns 1 only when reputation is at least 200, the level meets the first condition of
        // the GuildFundsFristDay reward entry, and the ReceiveGuildFunds flag is still unset.
        // Otherwise it returns 0.
        if ((Singleton<Role>.Inst.roleData.m_GuildReputation > 199) && 
            (Singleton<Data>.Inst.guildActivityRewardData[(int)GuildActivityIndexKind.GuildFundsFristDay].condition[0] <= Singleton<Role>.Inst.roleData.level) && 
            !Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, (ushort)RDBStringFlagsS.ReceiveGuildFunds))
        {
            return 1;
        }
        return 0;
    }
}
#endregion

#region 公會活動： 幫幫我

/// <summary>
/// State of the hero-donation activity: the offered heroes, today's donation count against a cap
/// set by guild level, and the end time of the current hero set. m_MenCount counts entries with an
/// id above 1 that are still open. Init, DonatedSuccess and Refresh each recount it the same way.
/// </summary>
public class GiveOtherMoneyData
{
    public class GiveOtherMonetyMen
    {
        public byte m_ID;
        public byte m_donation; //0可捐款 1已捐款

        public GiveOtherMonetyMen(byte iID, byte idonation)
        {
            m_ID = iID;
            m_donation = idonation;
        }
    }
    public GiveOtherMonetyMen[] m_MenData;
    public byte m_DoanteCount;
    public bool m_IsTimeUp;
    public int m_MenCount;
    public DateTime m_EndDataTime;
    public bool m_IsCountDown; //今天還沒等時間到 不能打開選單
    /// <summary>
    /// 每日可以旁人的最大次數
    /// </summary>
    public byte MaxDonateCount { get { return Singleton<Data>.Inst.organizeData[Singleton<Society>.Inst.m_PlayerGuildData.GuildLv].buschMaxNum; } }
    /// <summary>
    /// The end time starts one day in the past, so the first Init sees it as already expired.
    /// </summary>
    public GiveOtherMoneyData()
    {
        m_EndDataTime = Singleton<Role>.Inst.serverDateTime.AddDays(-1);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(GiveOtherMonetyMen[] iMens, byte iDonateCount, DateTime iTime)
    {
        // m_IsCountDown is judged against the previous end time, before it is overwritten below,
        // and only while donations remain under MaxDonateCount.
        if (m_EndDataTime < Singleton<Role>.Inst.serverDateTime && iDonateCount < MaxDonateCount)
        {
            m_IsCountDown = true;
        }
        else
        {
            m_IsCountDown = false;
        }

        m_MenCount = 0;

        m_MenData = iMens;
        m_DoanteCount = iDonateCount;
        m_EndDataTime = iTime;

        // Only ids above 1 that are not yet donated count as open, so entries with id 0 or 1 are
        // never counted.
        for (int i = 0; i < m_MenData.Length; i++)
        {
            if (m_MenData[i].m_ID > 1 && m_MenData[i].m_donation == 0)
            {
                m_MenCount++;
            }
        }
    }
    /// <summary>
    /// 捐款成功
    /// </summary>
    /// <param name="iID">捐款ID</param>
    public void DonatedSuccess(byte iID, byte idonateCount)
    {
        // The count sent by the server replaces the local one instead of being incremented.
        m_DoanteCount = idonateCount;

        UIGuildActivity tParent = UIs.GetUI<UIGuildActivity>();
        // The reward row for hero id iID is iID - 1; for example, hero 3 reads row 2.
        RewardData[] tRewardDatas = Singleton<Data>.Inst.guildActivityRewardData[iID - 1].rewardData;

        // Marks only the first open entry with this id. A second entry with the same id stays
        // open.
        for (int i = 0; i < m_MenData.Length; i++)
        {
            if (m_MenData[i].m_ID == iID && m_MenData[i].m_donation == 0)
            {
                m_MenData[i].m_donation = 1;
                break;
            }
        }

        m_MenCount = 0;
        for (int i = 0; i < m_MenData.Length; i++)
        {
            if (m_MenData[i].m_ID > 1 && m_MenData[i].m_donation == 0)
            {
                m_MenCount++;
            }
        }

        UIs.AddCenterMessage(Text.Get(512055), false);

        // Posts a chat line only for reward entries with a non-zero amount in parameters[1].
        for (int i = 0; i < tRewardDatas.Length;i++)
        {
            if (tRewardDatas[i].parameters[1] != 0)
            {
                UIGuildActivity.AddSystemChannel(tRewardDatas[i]);
            }
        }

        // tParent is used after this check whether it is visible or not, so UIGuildActivity must
        // already be loaded when a donation succeeds.
        if (UIs.Visible<UIGuildActivity>())
        {
            tParent.PlayGiveotherMoneySuccessEffect();
        }

        tParent.m_ClassGiveOtherMoney.UpdateUI();
    }

    /// <summary>
    /// 紅點
    /// </summary>
    /// <returns></returns>
    public int RedPiointTip()
    {
        // Example: with a cap of 3 and 3 donations made it returns 0. With donations left, an
        // expired end time gives 1; otherwise it gives 1 only while an open hero remains.
        if (MaxDonateCount - m_DoanteCount <= 0) //捐贈的次數已用盡
        {
            return 0;
        }
        else
        {
            if (m_EndDataTime < Singleton<Role>.Inst.serverDateTime)
            {
                return 1;
            }
            else
            {
                if (m_MenCount <= 0) return 0;

                return 1;
            }
        }
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public void Refresh(GiveOtherMonetyMen[] iMens, DateTime iEndTime)
    {
        // Replaces the hero set and end time but keeps the donation count. It clears m_IsTimeUp so
        // the panel can send a new expiry request when this set runs out.
        m_MenData = iMens;
        m_EndDataTime = iEndTime;
        m_MenCount = 0;
        m_IsTimeUp = false;

        UIGuildActivity tParent = UIs.GetUI<UIGuildActivity>();

        // Unlike Init, this compares the new end time, because it was already assigned above.
        if (m_EndDataTime < Singleton<Role>.Inst.serverDateTime && m_DoanteCount < MaxDonateCount)
        {
            m_IsCountDown = true;
        }
        else
        {
            m_IsCountDown = false;
        }

        for (int i = 0; i < m_MenData.Length; i++)
        {
            if (m_MenData[i].m_ID > 1 && m_MenData[i].m_donation == 0)
            {
                m_MenCount++;
            }
        }

        // Unity's bool conversion on tParent covers both a missing UI and a destroyed one. The
        // panel redraws only while its GameObject is active.
        if (tParent && tParent.gameObject.activeSelf)
        {
            tParent.m_ClassGiveOtherMoney.UpdateUI();
        }
    }
}
#endregion
#region MasterTeachMeData 主從教學
/// <summary>
/// State of the mentoring activity: partner id, name, icon and frame, end time, and two 0/1 flags.
/// Init fills them from server values. SetZendean and SetBaijin post messages and reward lines only
/// when their flag changes from 0 to 1 while UIActivity is loaded. m_PageKind tells UIGuildActivity
/// which side of the panel to show.
/// </summary>
public class MasterTeachMeData
{
    public DateTime m_EndDataTime;
    public uint m_ZedeanID;
    public string m_ZedeanName;
    public byte m_IconIndex;
    public byte m_FrameIndex;
    public byte m_Zendean;
    public byte m_Baijin;
    public byte m_PageKind; //頁面樣式
    /// <summary>
    /// Timer built with 10000 and a no-op callback. CheckTimeIsOver uses only its TimeisUP result.
    /// </summary>
    private GetEndTime m_endTimeforzedean;
    public MasterTeachMeData()
    {
        m_PageKind = 1; //沒有師徒關係
        m_Baijin = 0;
        m_Zendean = 0;
        m_endTimeforzedean = new GetEndTime(10000);
        m_endTimeforzedean.m_Func = () => { };
        // Starts one day in the past, so the pairing reads as ended until Init supplies a real end
        // time.
        m_EndDataTime = Singleton<Role>.Inst.serverDateTime.AddDays(-1);
       
    }

	/// <summary>
	/// 初始化主從教學
	/// </summary>
	/// <param name="iId">玩家ID</param>
	/// <param name="iName">名稱</param>
	/// <param name="iIcon">icon</param>
	/// <param name="iFrame">框框</param>
	/// <param name="iEndTime">截止時間</param>
	/// <param name="iZendean">是否已簽到</param>
	/// <param name="ibaijin">是否已拜師</param>
	public void Init(uint iId, string iName, byte iIcon, byte iFrame, DateTime iEndTime, byte iZendean, byte ibaijin)
    {
        m_ZedeanID = iId;
        m_ZedeanName = iName;
        m_IconIndex = iIcon;
        m_FrameIndex = iFrame;
        m_EndDataTime = iEndTime;
        // Both setters run before m_PageKind is updated and compare with the previous flag values.
        // A repeated Init with unchanged flags therefore announces nothing.
        SetZendean(iZendean);
        SetBaijin(ibaijin);
        if (m_EndDataTime < Singleton<Role>.Inst.serverDateTime)
        {
            m_PageKind = 1; //沒有師徒關係
        }
        else
        {
            m_PageKind = 2; //有師傅
        }
    }

    /// <summary>
    /// 設置是否簽到
    /// </summary>
    /// <param name="iZendean">0代表沒簽到 1代表簽到過了</param>
    public void SetZendean(byte iZendean)
    {
        // Row 0 of the reward table holds this activity's rewards: slots 0 and 1 go with this
        // flag, and slots 2 and 3 with SetBaijin.
        GuildActivityRewardData tGuildActivityReward = Singleton<Data>.Inst.guildActivityRewardData[0];

        // The guild chat line, centre message and reward lines happen only when UIActivity exists
        // and the flag goes from 0 to 1. The stored value is updated in every case.
        if (UIs.GetUI<UIActivity>() != null)
        {
            if (m_Zendean == 0 && iZendean == 1)//若要變成簽到了
            {
                string tMsg = string.Format(Text.Get(513026), Singleton<Role>.Inst.appearanceData.name);
                Singleton<Chat>.Inst.Chat_GuildMsg(tMsg);

                UIs.AddCenterMessage(Text.Get(513018), false);

                for (int i = 0; i < 2; i++)
                {
                    // Reward slots whose itemId is 0 are skipped.
                    if (tGuildActivityReward.rewardData[i].itemId != 0)
                    {
                        UIGuildActivity.AddSystemChannel(tGuildActivityReward.rewardData[i]);
                    }
                }

                if (UIs.Visible<UIGuildActivity>())
                {
                    UIs.GetUI<UIGuildActivity>().m_ClassMasterTeachMe.UpdateUI();
                }
            }
        }

        m_Zendean = iZendean;
    }

    /// <summary>
    /// 設置是否拜師
    /// </summary>
    /// <param name="ibaijin">0代表沒拜師 1代表拜師成功</param>
    public void SetBaijin(byte ibaijin)
    {
        GuildActivityRewardData tGuildActivityReward = Singleton<Data>.Inst.guildActivityRewardData[0];

        if (UIs.GetUI<UIActivity>() != null)
        {
            if (m_Baijin == 0 && ibaijin == 1)
            {
                UIs.AddCenterMessage(Text.Get(513021), false);
                for (int i = 2; i < 4; i++)
                {
                    if (tGuildActivityReward.rewardData[i].itemId != 0)
                    {
                        UIGuildActivity.AddSystemChannel(tGuildActivityReward.rewardData[i]);
                    }
                }
            }
        }

        m_Baijin = ibaijin;
    }

    /// <summary>
    /// 檢查時間是否結束
    /// </summary>
    /// <returns></returns>
    public bool CheckTimeIsOver()
    {
        // Returns false while the end time is still ahead. Once it has passed, it returns true
        // only on calls where the internal timer reports time up.
        if (m_EndDataTime > Singleton<Role>.Inst.serverDateTime)
        {
            return false;
        }
        else
        {
            if (m_endTimeforzedean.TimeisUP())
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 紅點
    /// </summary>
    /// <returns></returns>
    public int RedPointTip()
    {
        if (m_EndDataTime > Singleton<Role>.Inst.serverDateTime && m_Baijin == 0 && m_ZedeanID != Singleton<Role>.Inst.roleId) //正在一起打怪並且尚未燒柱香並且徒弟不是自己
        {
            return 1;
        }
        return 0;
    }
}
#endregion
#region ChongJinTianGao 人山人海
public class GuildActivityGatherGroundOfPeopleData
{
    /// <summary>
    /// Number of signed-up members as last set by Init. GetLuckyBagCount and GetExpMoneyAddition
    /// map it to a reward through table brackets.
    /// </summary>
    public byte m_SingMenCount;

    public GuildActivityGatherGroundOfPeopleData()
    {
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(byte iMenCount)
    {
        m_SingMenCount = iMenCount;
    }
    /// <summary>
    /// 取得目前人數
    /// </summary>
    public int GetLuckyBagCount()
    {
        // Outside a guild the result is 0. Rows 30 to 33 are count brackets, each with a minimum
        // in condition[0], a maximum in condition[1] and its amount in
        // rewardData[0].parameters[1].
        if (!Singleton<Society>.Inst.m_IsHaveGuild) return 0;
        if (m_SingMenCount < Singleton<Data>.Inst.guildActivityRewardData[30].condition[0]) return 0; //目前人數小於最低值
        // Above row 33's maximum the count returns row 33's amount. A count that falls between two
        // brackets returns 0. Example: with brackets 5-9 and 10-19, 12 members returns the second
        // bracket's amount.
        if (m_SingMenCount > Singleton<Data>.Inst.guildActivityRewardData[33].condition[1])//目前人數大於最大值
        {
            int tMaxRewardCount = (int)Singleton<Data>.Inst.guildActivityRewardData[33].rewardData[0].parameters[1];
            return tMaxRewardCount;
        }

        for  (int i = 30;i < 34; i++)
        {
            if (m_SingMenCount >= Singleton<Data>.Inst.guildActivityRewardData[i].condition[0] &&
                m_SingMenCount <= Singleton<Data>.Inst.guildActivityRewardData[i].condition[1])
            {
                return (int)Singleton<Data>.Inst.guildActivityRewardData[i].rewardData[0].parameters[1];
            }
        }
        return 0;
    }

    /// <summary>
    /// 紅點
    /// </summary>
    /// <returns></returns>
    public int RedPointTip()
    {
        int tFlag = 0;
        // Inside the sign-up window it returns 1 until the daily sign flag is set. Inside the
        // reward window it returns 1 when enough members signed and the reward flag is unset.
        // Outside both windows it returns 0.
        if (Singleton<Society>.Inst.IsOnSignTime())
        {
            tFlag = (int)RDBFlagsLD.ResetDaily_GetGuildGatherGroundOfPeopleSignCount;//在簽到時期
            return Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, (ushort)tFlag) ? 0 : 1;
        }
        else if (Singleton<Society>.Inst.IsOnGetRewardTime())//在领取奖励时间
        {
            tFlag = (int)RDBStringFlagsS.GetGuildGatherGroundOfPeopleSignCount;//已經簽到
            if (m_SingMenCount >= Singleton<Data>.Inst.guildActivityRewardData[30].condition[0]
            && !Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, (ushort)tFlag))
            {
                return 1;
            }
           
            return 0;
        }
        return 0;
    }

    /// <summary>
    /// 取得目前人數
    /// </summary>
    public void GetSingMenCount()
    {
        // Only sends a request and does not change m_SingMenCount. The body is the single
        // GatherGroundOfPeople update-kind byte.
        if (!Singleton<Society>.Inst.m_IsHaveGuild) return;

        Packet tPacket = Packet.GetTemp();
        tPacket.Add((byte)GuildActivity_Client_GUpdateKind.GatherGroundOfPeople);
        ClientSocket.Send((byte)ClientCmd.GuildIndication, (byte)EGuildActivity.G_Request_Update,tPacket);
    }

    /// <summary>
    /// 取得經驗及金錢加乘
    /// </summary>
    /// <returns></returns>
    public int GetExpMoneyAddition()
    {
        // Same bracket lookup as GetLuckyBagCount, over rows 34 to 37, with the same edge rules
        // below the first minimum and above the last maximum.
        if (m_SingMenCount < Singleton<Data>.Inst.guildActivityRewardData[34].condition[0]) return 0; //目前人數小於最低值
        if (m_SingMenCount > Singleton<Data>.Inst.guildActivityRewardData[37].condition[1])//目前人數大於最大值
        {
            int tMaxRewardCount = (int)Singleton<Data>.Inst.guildActivityRewardData[37].rewardData[0].parameters[1];
            return tMaxRewardCount;
        }

        for (int i = 34; i < 38; i++)
        {
            if (m_SingMenCount >= Singleton<Data>.Inst.guildActivityRewardData[i].condition[0] &&
                m_SingMenCount <= Singleton<Data>.Inst.guildActivityRewardData[i].condition[1])
            {
                return (int)Singleton<Data>.Inst.guildActivityRewardData[i].rewardData[0].parameters[1];
            }
        }
        return 0;
    }
}
#endregion
#region 公會活動 SuperInfoMession 超級資訊清報任務

public class GuildActivityMessionData
{
    public byte m_MessionCount;
    public byte m_ComplishedCount;
    /// <summary>
    /// Five fixed slots. InitData reuses existing entries and leaves slots past m_MessionCount
    /// untouched, and a count above 5 indexes past the array.
    /// </summary>
    public MessionData[] m_ArrayMessionData = new MessionData[5];

    public GuildActivityMessionData()
    {
    }

    public void InitData(byte iMessionCount, Packet iPacket)
    {
        m_MessionCount = iMessionCount;

        for (int i = 0; i < m_MessionCount; i++)
        {
            if (m_ArrayMessionData[i] == null)
            {
                // Reads a uint item id and then a byte star count per mission, so the packet must
                // hold m_MessionCount such pairs in that order. C# evaluates the arguments left to
                // right.
                m_ArrayMessionData[i] = new MessionData(iPacket.Get<uint>(), iPacket.Get<byte>());
            }
            else
            {
                m_ArrayMessionData[i].Init(iPacket.Get<uint>(), iPacket.Get<byte>());
            }
        }
    }

    public class MessionData
    {
        public uint m_ItemId;
        public byte m_StarCount;
        public MessionData(uint iItemID, byte iStar)
        {
            m_ItemId = iItemID;
            m_StarCount = iStar;
        }
        public void Init(uint iItemID, byte iStar)
        {
            m_ItemId = iItemID;
            m_StarCount = iStar;
        }
    }
}
#endregion

#region MapInfoArrow
public class ClickGuyGuildData
{
    public ushort m_Index;
    public uint m_Id;

    public ClickGuyGuildData()
    {

    }
}
#endregion

#region 公會聯合耐久戰

/// <summary>
/// Server 建築資料
/// </summary>
public class ServerBuildData
{
    public EBuildKind m_eBuildKind;
    /// <summary>
    /// 建築場景種類
    /// </summary>
    public byte m_Tab;
    //建築場景種數
    private byte KindNum;
    /// <summary>
    /// Setting the kind count also sets m_eBuildKind and m_Tab, but only when the value is at most
    /// Society's MAX_BUILD_COUNT. A larger value is stored while those two keep their earlier
    /// values.
    /// </summary>
    public byte m_KindNum
    {
        get { return KindNum; }
        set
        {
            KindNum = value;
            if (KindNum <= Singleton<Society>.Inst.MAX_BUILD_COUNT)
            {
                m_eBuildKind = (EBuildKind)KindNum;
                m_Tab = Singleton<Society>.Inst.GetBuildDataTabCount(KindNum);
            }
        }}
    //建築等級

    public byte m_Level;
    public uint m_Exp;

    public ServerBuildData() { }
}
#endregion
