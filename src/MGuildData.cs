/*
 * Fills one row of the guild lists: server guilds, rankings, members, the message board and
 * applications. Each row first runs one Init* method, which looks up its labels among its direct
 * children by name, and then the matching Set* method writes them. SetGuildData and SetRankData
 * write through m_LabGuildName, and only InitServerGuild assigns it, so those rows need
 * InitServerGuild first. A label missing from the row stays null.
 */
using System;
using UnityEngine;

/// <summary>
/// 公會列表的一列: 伺服器公會、排行、成員、留言或申請. 列是循環使用的複本, 所以第一次使用時由 Init* 找到自己的標籤.
/// </summary>
public class MGuildData : MonoBehaviour
{
    public UILabel m_LabName;           // 公會名、成員名或留言者
    public UILabel m_LabGuildName;      // 伺服器公會列的公會名
    public UILabel m_LabLv;
    public UILabel m_LabInfo;           // 會長、職位或留言內容
    public UILabel m_LabNum;            // 成員數或留言時間
    public UILabel m_LabRank;

    public ushort m_GuildIndex;
    public uint m_GuildID;
    public uint m_RoleID;
    public byte m_ApplyIndex;

    private int m_Rank;
    /// <summary>
    /// Setting the rank stores it and, when the row has a rank label, shows it.
    /// </summary>
    public int m_RankNum
    {
        get { return m_Rank; }
        set
        {
            m_Rank = value;
            if (m_LabRank != null)
                m_LabRank.text = value.ToString();
        }
    }

    private UILabel Label(string iName)
    {
        // Transform.Find with a plain name searches only direct children. A missing child, or one
        // without a UILabel, gives null.
        Transform child = transform.Find(iName);
        return child == null ? null : child.GetComponent<UILabel>();
    }

    private void InitLabels()
    {
        m_LabName = Label("Label_Name");
        m_LabLv = Label("Label_Lv");
        m_LabInfo = Label("Label_Info");
        m_LabNum = Label("Label_Num");
    }

    public void InitServerGuild()
    {
        InitLabels();
        // The server guild row shows the guild name in the same label that other rows use for a
        // name, so both fields point at that label.
        m_LabGuildName = m_LabName;
        m_LabRank = Label("Label_Rank");
    }

    public void InitMember()
    {
        InitLabels();
    }

    public void InitMessage()
    {
        InitLabels();
    }

    public void InitApply()
    {
        InitLabels();
    }

    public void SetGuildData(ServerGuildData iData)
    {
        m_GuildID = iData.GuildID;
        m_LabGuildName.text = iData.GuildName;
        m_LabLv.text = iData.GuildLv.ToString();
        m_LabInfo.text = iData.BossName;
        m_LabNum.text = iData.MemberNum.ToString();
    }

    public void SetRankData(ServerGuildRankData iData)
    {
        m_LabGuildName.text = iData.GuildName;
        m_LabLv.text = iData.GuildLv.ToString();
        m_LabInfo.text = iData.BossName;
        m_LabNum.text = iData.MemberCount.ToString();
    }

    public void SetMemberData(GuildMemberData iData)
    {
        // Member, message and apply rows keep the role ID so later actions can target that player.
        m_RoleID = iData.FriendData.roleId;
        m_LabName.text = iData.FriendData.name;
        m_LabLv.text = iData.FriendData.level.ToString();
        m_LabInfo.text = iData.GuildCareer.ToString();
    }

    public void SetMessageData(GuildMessageBoardData iData)
    {
        m_RoleID = iData.roleId;
        m_LabName.text = iData.name;
        m_LabInfo.text = iData.content;
        // The year is an offset from 2000. Month, day, hour and minute are padded to two digits.
        m_LabNum.text = string.Format("{0}/{1:00}/{2:00} {3:00}:{4:00}", 2000 + iData.Year, iData.Mon, iData.Day, iData.Hour, iData.Min);
    }

    public void SetApplyData(GuildCheckApplyData iData)
    {
        m_ApplyIndex = iData.Index;
        m_RoleID = iData.FriendData.roleId;
        m_LabName.text = iData.FriendData.name;
        m_LabLv.text = iData.FriendData.level.ToString();
    }
}
