/*
 * Drives one arena entrance card in the lobby. UISet fills the name, board colour and picture, and
 * works out whether the arena can be entered from the activity data, the role's level and the
 * warrior count. ShowRank picks the arrow sprite and label colour by comparing the previous rank
 * with the current one. Click_Obj opens UIArena with the team size and activity type only when the
 * card is open. UISet must run before Click_Obj, because it sets m_ArenaKind, e_SaveAvtivityKind
 * and m_IsOpen.
 */
#define DEBUG_LEVEL_LOG
#define DEBUG_LEVEL_WARN
#define DEBUG_LEVEL_ERROR

using UnityEngine;

public class MArenaInto : MonoBehaviour 
{
    #region 參數宣告

    /// <summary>
    /// The values match the indices ShowRank uses into m_Rank and m_RankPicName: 0 for same, 1 for
    /// up, 2 for down.
    /// </summary>
    enum ERank : int
    {
        RankSame = 0,
        RankUp = 1,
        RankDowm = 2,
    }

    /// <summary>
    /// Ranks above this are shown as "10000+"; for example, 12345 shows "10000+" and 10000 shows
    /// "10000".
    /// </summary>
    const ushort m_ShowMaxRank = 10000;
    public UILabel m_ArenaName;      //競技場名字
    public UISprite m_ArenaBoard;    //競技場選單版面
    public UILabel m_ArenaRank;     //名次標籤
    public UISprite m_RankPic;        //名次旁邊小箭頭
    public UITexture m_ArenaPic;        //假照片
    public GameObject m_Lock;         //鎖
    public UILabel m_Condition;     //開啟條件
    EActivityType e_SaveAvtivityKind;       //點那個建築
    ActivityData m_TableData;       //活動表格資料
    int m_ArenaKind;        //競技場種類
    bool m_IsOpen;              //開啟競技場
    /// <summary>
    /// Indexed by iKind in UISet, so iKind must be 0 to 2.
    /// </summary>
    Color32[] m_BoardKind = new Color32[] { new Color32(192, 145, 100, 255), new Color32(87, 80, 147, 255), new Color32(74, 132, 91, 255) };
    /// <summary>
    /// Indexed by the rank change from ShowRank: 0 same, 1 up, 2 down.
    /// </summary>
    Color32[] m_Rank = new Color32[] { new Color32(215, 204, 89, 255), new Color32(108, 252, 1, 255), new Color32(252, 84, 84, 255) };
    string[] m_RankPicName = new string[] { "ICON_125", "ICON_126", "ICON_127" };
    uint[] m_ModeName = new uint[] { 80015,80016,80017 };
    #endregion

    /// <summary>
    /// Returns white for an open arena and dark grey for a locked one; it tints the arena picture.
    /// </summary>
    Color32 m_CloseState(bool iIsSW)
    {
        if (iIsSW)
            return Color.white;
        
        return new Color32(100, 100, 100, 255);
    }

    #region UI設定
    /// <summary>
    /// UI設定
    /// </summary>
    /// <param name="iKind">類種</param>
    /// <param name="iData">活動表格資料</param>
    public void UISet(byte iKind, ActivityData iData)
    {
        m_TableData = iData;
        // Team size from the kind index: 0 gives 3, 1 gives 6, 2 gives 9. It is compared with the
        // warrior count and passed to UIArena.
        m_ArenaKind = (iKind + 1) * 3;       //競多少人
        m_ArenaName.text = Text.Get(iData.name);
        m_ArenaBoard.color = m_BoardKind[iKind];
        TextureManager.Load(iData.PicID, m_ArenaPic, ResourceManagement.ResAllocKind.OnDemand);
        e_SaveAvtivityKind = (EActivityType)iData.Id;
        // m_ArenaKind must already be set here, because the open check compares it with the
        // warrior count.
        m_IsOpen = m_IsOpenSW(iData);
        m_ArenaPic.color = m_CloseState(m_IsOpen);
        m_Lock.SetActive(!m_IsOpen);
        m_Condition.SetActive(!m_IsOpen);
    }

    /// <summary>
    /// Activates the card, then runs three checks in order: activity unavailable, role level below
    /// the required level, fewer warriors than m_ArenaKind. The first failing check writes its
    /// message into m_Condition and returns false. The message is shown only when UISet turns the
    /// condition label on.
    /// </summary>
    bool m_IsOpenSW(ActivityData iData)
    {
        gameObject.SetActive(true);
        if (iData.available == 0)
        {
            m_Condition.text = Text.Get(80053);
            return false;
        }

        if (iData.requireLv > Singleton<Role>.Inst.roleData.level)
        {
            m_Condition.text = string.Format(Text.Get(80048), iData.requireLv);
            return false;
        }

        if (Singleton<Warrior>.Inst.warriors.Count < m_ArenaKind)
        {
            m_Condition.text = Text.Get(80052);
            return false;
        }

        return true;
    }

    /// <summary>
    /// 名次設定(用來數字顯示效果)
    /// </summary>
    /// <param name="iLastRank">上次名次</param>
    /// <param name="iNowRank">這次名次</param>
    public void ShowRank(ushort iLastRank, ushort iNowRank)
    {
        // A smaller number is a better rank. For example, last 50 and now 30 gives 1 (up); last 30
        // and now 50 gives 2 (down).
        int _TempINT = 0;
        if (iLastRank == iNowRank)
            _TempINT = 0;
        else if (iLastRank > iNowRank)
            _TempINT = 1;
        else if (iLastRank < iNowRank)
            _TempINT = 2;

        // When both ranks are 0, the unranked text is shown instead of a number.
        if (_TempINT == 0 && iNowRank == 0)
            m_ArenaRank.text = Text.Get(80039);
        else if(iNowRank > m_ShowMaxRank)
            m_ArenaRank.text = m_ShowMaxRank + "+";
        else
            m_ArenaRank.text = iNowRank.ToString();
        m_RankPic.spriteName = m_RankPicName[_TempINT];
        m_ArenaRank.color = m_Rank[_TempINT];
        D.LogWarning(iLastRank + " " + iNowRank);
    }
    #endregion
    #region 按鍵事件
    /// <summary>
    /// 按到我
    /// </summary>
    public void Click_Obj()
    {
        if (m_IsOpen == false)
        {
            D.Log("未開放");
            return;
        }

        if (UIs.GetUI<UIArena_Hall>() != null && UIs.Visible<UIArena_Hall>())
        {
        }

        UIs.OpenUI<UIArena>(m_ArenaKind, e_SaveAvtivityKind);
        D.Log("進入境技" + m_ArenaKind + "人模式");
    }
    #endregion
}
