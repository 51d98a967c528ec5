/*
 * Shows one guild in the challenge ranking list. InitComponent binds the sprite and labels by
 * child path under Animation, and SetTableData fills them from a GuildChallengeRankData.
 * SetTableData uses those fields directly, so they must be bound first, either by InitComponent or
 * by assignment in the scene.
 */
using UnityEngine;

public class MGuildChallengeRankTable : MonoBehaviour
{
    public int m_Rank;

    public UISprite m_RankIcon;
    public UILabel m_RankIconNumber;

    public UILabel m_GuildName;
    public UILabel m_ServerName;
    public UILabel m_LeaderName;

    /// <summary>
    /// 公會積分
    /// </summary>
    public UILabel m_GuildRankPoint;
    /// <summary>
    /// 公會等級
    /// </summary>
    public UILabel m_GuildLevel;
    /// <summary>
    /// 總戰力
    /// </summary>
    public UILabel m_GuildTotalCombat;


    /// <summary>
    /// Sprite names for ranks 1, 2 and 3, and one shared name for every other rank.
    /// </summary>
    string m_First = "ICON_034";
    string m_Second = "ICON_035";
    string m_Third = "ICON_036";
    string m_Rest = "ICON_037";

    /// <summary>
    /// 初始化元件
    /// </summary>
    public void InitComponent()
    {
        m_RankIcon = Extension.FindChild(this, "Animation/ICON").GetComponent<UISprite>();
        m_RankIconNumber = Extension.FindChild(this, "Animation/ICON/Label").GetComponent<UILabel>();

        m_GuildName = Extension.FindChild(this, "Animation/Label1").GetComponent<UILabel>();
        m_ServerName = Extension.FindChild(this, "Animation/Label2").GetComponent<UILabel>();
        m_LeaderName = Extension.FindChild(this, "Animation/Label3").GetComponent<UILabel>();

        m_GuildRankPoint = Extension.FindChild(this, "Animation/1").GetComponent<UILabel>();
        m_GuildLevel = Extension.FindChild(this, "Animation/2").GetComponent<UILabel>();
        m_GuildTotalCombat = Extension.FindChild(this, "Animation/3").GetComponent<UILabel>();
    }

    /// <summary>
    /// 設置聯盟數據
    /// </summary>
    /// <param name="iRankData"></param>
    public void SetTableData(GuildChallengeRankData iRankData)
    {
        // Ranks 1 to 3 show their own icon with the number label hidden. Any other rank, e.g. 7,
        // uses the shared icon with 7 written over it.
        switch (iRankData.GuildRank)
        {
            case 1:
                m_RankIcon.spriteName = m_First;
                m_RankIconNumber.gameObject.SetActive(false);
                break;
            case 2:
                m_RankIcon.spriteName = m_Second;
                m_RankIconNumber.gameObject.SetActive(false);
                break;
            case 3:
                m_RankIcon.spriteName = m_Third;
                m_RankIconNumber.gameObject.SetActive(false);
                break;
            default:
                {
                    m_RankIcon.spriteName = m_Rest;
                    m_RankIconNumber.gameObject.SetActive(true);
                    m_RankIconNumber.text = iRankData.GuildRank.ToString();
                }
                break;
        }

        m_GuildName.text = iRankData.GuildName;

        // The server name appears in parentheses only when GS_ID is a key in the server table;
        // otherwise the label is empty.
        m_ServerName.text = Singleton<Data>.Inst.serverData.ContainsKey((int)(iRankData.GS_ID)) ?
            string.Format("({0})", Singleton<Data>.Inst.serverData[(int)(iRankData.GS_ID)].name) : string.Empty;
        // The leader name is placed inside a localized template instead of shown bare.
        m_LeaderName.text = string.Format(Text.Get(518154), iRankData.LeaderName);

        m_GuildRankPoint.text = iRankData.GuildRankPoint.ToString();
        m_GuildLevel.text = iRankData.GuildLevel.ToString();
        m_GuildTotalCombat.text = iRankData.GuildTotalCombat.ToString();
    }
}
