/*
 * Renders one row of the arena battle history. Each setter shows or hides its widget, and when
 * shown fills it from the values passed in. SaveIndex stores the record index, opponent id and
 * team kind. m_FireTime, Click_FireInfo and ClickHeroHead all read that stored state, so SaveIndex
 * should run before the time is shown or the row is clicked. The player head is a hero frame
 * object taken from UIFrame and moved onto the placeholder's spot.
 */
#define DEBUG_LEVEL_LOG
#define DEBUG_LEVEL_WARN
#define DEBUG_LEVEL_ERROR

using UnityEngine;

public class MBattle_History : MonoBehaviour
{
    public UISprite m_ArenaPic;         //競技場類型
    public UILabel m_ArenaName;        //競技場名字
    public GameObject m_PlayerPicObj;    //玩家頭像
    GameObject m_HeadObj;
    public UISprite m_FireResultPic;         //成功與否
    public UILabel m_RecordTime;            //幾年幾月幾號或小時
    public UILabel m_Recount;      //從幾名變幾名
    public UILabel m_PlayerMsg;         //玩家留言
    bool m_IsFireResul;
    uint m_CompetitorID;
    ETeamKind m_eKind;

    /// <summary>
    /// While no index has been saved (-1), this returns the role's server time instead of a
    /// record's challenge time.
    /// </summary>
    public System.DateTime m_FireTime { get { if (m_DataIndex >= 0)return Singleton<CArenaData>.Inst.m_FireInfoData[m_DataIndex].m_FireChallengeTime; else return Singleton<Role>.Inst.serverDateTime; } }
    int m_DataIndex = -1;
    /// <summary>
    /// Indexed by arena kind minus one, so kinds 1 to 3 map to entries 0 to 2.
    /// </summary>
    Color32[] m_ArenaKindColor = new Color32[]{new Color32(255, 215, 33, 255),
                                                             new Color32(255, 33, 241, 255),
                                                             new Color32(33, 255, 201, 255)};
    /// <summary>
    /// Localised strings are fetched once, when the component is constructed.
    /// </summary>
    string[] m_ArenaNameArray = new string[] { Text.Get(80015), Text.Get(80016), Text.Get(80017) };
    /// <summary>
    /// Index 0 is used for a false result and 1 for a true one, through Convert.ToByte.
    /// </summary>
    string[] m_ResultPicArray = new string[] { "ICON_072", "ICON_073" };

    #region UI設定
    /// <summary>
    /// The first call fetches a frame from UIFrame and hides the placeholder; later calls reuse
    /// that frame. The click handler is attached only if none is set yet. When shown, the frame
    /// takes the placeholder's parent and local position at unit scale, then gets the level, icon
    /// and VIP box values.
    /// </summary>
    public void PlayerHead(byte iICONID, ushort iLV, byte iVipBox = 1, bool iIsShow = true)
    {
        if (m_HeadObj == null)
        {
            m_HeadObj = UIs.GetUI<UIFrame>().GetHeroFrameObj();
            m_PlayerPicObj.SetActive(false);
        }
            

        if(UIEventListener.Get(m_HeadObj).onClick == null)
            UIEventListener.Get(m_HeadObj).onClick = ClickHeroHead;

        m_HeadObj.SetActive(iIsShow);

        if (!iIsShow)
            return;

        m_HeadObj.transform.parent = m_PlayerPicObj.transform.parent;
        m_HeadObj.transform.localScale = Vector3.one;
        m_HeadObj.transform.localPosition = m_PlayerPicObj.transform.localPosition;
        m_HeadObj.GetComponent<UIHeroFrame>().SetFriendIcon(iLV, iICONID, iVipBox); 
        m_HeadObj.SetActive(true);
    }

    public void ArenaKindPic(byte iArenaKind, bool iIsShow = true)
    {
        m_ArenaPic.SetActive(iIsShow);   //競技場類型
        m_ArenaName.SetActive(iIsShow);
        if (!iIsShow)
            return;

        // Kind 1 reads entry 0, so values outside 1 to 3 go past the array bounds.
        m_ArenaPic.color = m_ArenaKindColor[iArenaKind - 1];
        m_ArenaName.text = m_ArenaNameArray[iArenaKind - 1];
    }

    public void FirePic(bool iIsResult, bool iIsShow = true)
    {
        m_IsFireResul = iIsResult;
        m_FireResultPic.SetActive(iIsShow);          //成功與否
        if (!iIsShow)
            return;

        // true converts to 1, choosing "ICON_073"; false converts to 0, choosing "ICON_072".
        m_FireResultPic.spriteName = m_ResultPicArray[System.Convert.ToByte(iIsResult)];
    }

    public void ShowTime(bool iIsShow = true)
    {
        m_RecordTime.SetActive(iIsShow);             //幾年幾月幾號或小時
        if (!iIsShow)
            return;

        // Picks the largest unit that is at least 1. For example, 1 day 5 hours shows the day text
        // with 1, and 90 minutes shows the hour text with 1. Under one second the label text is
        // left as it was.
        System.TimeSpan _DiffetrenceTime = Singleton<CArenaData>.Inst.m_DifferentNowTime(m_FireTime);

        if (_DiffetrenceTime.TotalDays >= 1)
            m_RecordTime.text = string.Format(Text.Get(80081), (int)_DiffetrenceTime.TotalDays);
        else if (_DiffetrenceTime.TotalHours >= 1)
            m_RecordTime.text = string.Format(Text.Get(80080), (int)_DiffetrenceTime.TotalHours);
        else if (_DiffetrenceTime.TotalMinutes >= 1)
            m_RecordTime.text = string.Format(Text.Get(80079), (int)_DiffetrenceTime.TotalMinutes);
        else if (_DiffetrenceTime.TotalSeconds >= 1)
            m_RecordTime.text = string.Format(Text.Get(80078), (int)_DiffetrenceTime.TotalSeconds);
    }

    /// <summary>
    /// With no array, the string for iStrid is used as is; otherwise that string is a format filled
    /// from iStrArray.
    /// </summary>
    public void SetRecount(uint iStrid, string[] iStrArray = null, bool iIsShow = true)
    {
        if (iStrArray == null)
            m_Recount.text = Text.Get(iStrid);
        else
            m_Recount.text = string.Format(Text.Get(iStrid), iStrArray);
    }

    public void SetMsg(uint iStrid, string[] iStrArray = null, bool iIsShow = true)
    {
        if (iStrArray == null)
            m_PlayerMsg.text = Text.Get(iStrid);
        else
            m_PlayerMsg.text = string.Format(Text.Get(iStrid), iStrArray);
    }

    /// <summary>
    /// Stores the record index, the opponent's role id and the team kind that the click handlers
    /// rely on.
    /// </summary>
    public void SaveIndex(int iIndex, uint _RoleID, byte _ArenaKind)
    {
        m_DataIndex = iIndex;
        m_CompetitorID = _RoleID;
        SetInfoKind(_ArenaKind);
    }

    /// <summary>
    /// Kinds 1, 2 and 3 map to the three-, six- and nine-team PVP kinds. Any other value logs an
    /// error and falls back to Non.
    /// </summary>
    void SetInfoKind(byte iIndex)
    {
        switch (iIndex)
        {
            case 1:
                m_eKind = ETeamKind.PVPpThree;
                break;
            case 2:
                m_eKind = ETeamKind.PVPSix;
                break;
            case 3:
                m_eKind = ETeamKind.PVPNine;
                break;
            default:
                D.LogError("沒有顯示資訊競技場類型");
                m_eKind = ETeamKind.Non;
                break;
        }
    }
    #endregion

    public void Click_FireInfo()
    {
        // The index stays -1 until SaveIndex is called, so clicks before that only log.
        if (m_DataIndex < 0)
        {
            D.Log("索引錯誤");
            return;
        }
        UIs.OpenUI<UIInjury_Statistics>(m_DataIndex);
        D.Log("傷害統計");
    }

    void ClickHeroHead(GameObject iObj)
    {
        // The id is unsigned, so this check catches only 0. No detail request is sent for such an
        // opponent.
        if (m_CompetitorID <= 0)
        {
            D.Log("NPC卡洗0");
            return;
        }

        Singleton<Friends>.Inst.SendGetDetailInfo(m_CompetitorID, EOpeningUI.DaDoo, m_eKind);
    }
}
