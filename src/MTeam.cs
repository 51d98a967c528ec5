/*
 * Drives one hero entry on the team screen. It shows the hero's frame, kind text and colour, and
 * toggles the mask, order, recommend, defeat and health overlays. IntoTeam is the shared
 * refresher, and TranSportStat and LoserStr re-run it with the saved order so the entry stays
 * marked. Clicks go through the shared UITeam: a hero already in the team swaps into the selected
 * slot, and one outside the team joins at that slot.
 */
using System;
using UnityEngine;

public class MTeam : MonoBehaviour
{
    public UISprite m_HeadPic;
    public GameObject m_PlayObj;
    public GameObject m_Mask;
    public UILabel m_PlayLabel;
    public GameObject m_OrderObj;
    public UILabel m_OrderNum;
    public GameObject m_SelectBox;
    public UILabel m_HeroType;
    public UILabel m_Reaommend;
    public UISprite m_BloodValue;
    public UILabel m_Loser;

    GameObject m_HeadPicObj;
    WarriorSaveData m_HeroData;
    bool m_IsInTeam;
    public int m_SaveIndex;
    bool m_IsTransport;
    bool m_IsLoser;
    /// <summary>
    /// Base of the kind string indices. Subtracting it from a hero's KindStrIndex gives the
    /// position in Consts.HeroTypeOneWord and Consts.HeroKindColor.
    /// </summary>
    uint m_KindFirstNum = Consts.HeroFeatureStrIndex[1]; 

    public UInt16 m_HeroID { get { return m_HeroData.npcId; } }

    public void ShowHero(WarriorSaveData iHeroData)
    {
        m_HeroData = iHeroData;
        ShowHeroState();
        SetHaedPic(m_HeadPic.gameObject, (byte)m_HeroData.npcId, m_HeroData.level);
    }
    /// <summary>
    /// Reuses a single frame from UIFrame across calls and moves it to the placeholder sprite's
    /// parent and position. Its collider is disabled, and the level badge is hidden at level 0.
    /// </summary>
    void SetHaedPic(GameObject iObj, byte iICONID, UInt16 iLV)
    {
        if (m_HeadPicObj == null)
        {
            m_HeadPicObj = UIs.GetUI<UIFrame>().GetHeroFrameObj();
        }
        m_HeadPicObj.transform.parent = iObj.transform.parent;
        m_HeadPicObj.transform.localScale = Vector3.one;
        m_HeadPicObj.transform.localPosition = iObj.transform.localPosition;
        m_HeadPicObj.GetComponent<BoxCollider>().enabled = false;
        m_HeadPicObj.GetComponent<UIHeroFrame>().m_LVLabel.text = iLV.ToString();
        m_HeadPicObj.GetComponent<UIHeroFrame>().m_LVObj.SetActive(iLV > 0);
        m_HeadPicObj.GetComponent<UIHeroFrame>().SetRelationHeroPic(iICONID, true, false);
        m_HeadPicObj.SetActive(true);
    }
    void ShowHeroState()
    {
        uint KindSN = Singleton<Data>.Inst.m_HeroData[(byte)m_HeroID].KindStrIndex;
        string HeroKind = Text.Get(Consts.HeroTypeOneWord[KindSN - m_KindFirstNum]);
        m_HeroType.text = HeroKind;
        if ((KindSN - m_KindFirstNum) < 0 || (KindSN - m_KindFirstNum) >= Consts.HeroKindColor.Length)
        {
            D.LogWarning("顏色有調整");
            return;
        }
        m_HeroType.color = Consts.HeroKindColor[KindSN - m_KindFirstNum];
    }
    /// <summary>
    /// iOrder is 1-based and is kept as m_SaveIndex. The order badge appears only when the entry is
    /// in the team and iOrder is above 0.
    /// </summary>
    public void IntoTeam(bool iIsClick, int iOrder = 0, UInt32 iStrId = 80036)
    {
        m_SaveIndex = iOrder;
        m_OrderNum.text = iOrder.ToString();
        m_Mask.SetActive(iIsClick);
        m_PlayObj.SetActive(iIsClick);
        m_OrderObj.SetActive(iIsClick && iOrder>0);
        m_OrderNum.SetActive(iIsClick && iOrder>0);
        m_Reaommend.SetActive(false);
        m_PlayLabel.text = Text.Get(iStrId);
        m_IsInTeam = iIsClick;
    }
    public void SelectBox(bool IsSW = false)
    {
        if (IsSW && !m_SelectBox.activeSelf) {
            UIs.GetUI<UITeam>().m_SetSelectHeroID = m_HeroData.npcId;
        }
        m_SelectBox.SetActive(IsSW);
    }
    public void TranSportStat(bool iIsStat = false)
    {
        m_IsTransport = iIsStat;
        // A dispatched hero outside the team still gets the mask, but with text 550080 instead of
        // 80036.
        UInt32 strID = m_IsInTeam ? (UInt32)80036 : (UInt32)550080;
        IntoTeam(m_IsInTeam || iIsStat,m_SaveIndex,strID);
    }
    public void TranSportRecommend(bool iIsStat = false)
    {
        // A dispatched entry returns early and leaves the recommend label as it was.
        if (m_IsTransport)
        {
            D.Log("派遣中");
            return;
        }
        m_Reaommend.text = Text.Get(550122);
        m_Reaommend.SetActive(!m_IsInTeam && iIsStat);
    }
    public void LoserStr(bool iIsShow = false)
    {
        m_IsLoser = iIsShow;
        m_Loser.SetActive(iIsShow);
        IntoTeam(m_IsInTeam || iIsShow, m_SaveIndex, 80036);
        m_PlayLabel.SetActive(!iIsShow);
    }
    public void ShowBlood(float iValue = 0f, bool iIsSW = true)
    {
        m_BloodValue.SetActive(iIsSW);
        if (!iIsSW)
        {
            return;
        }
        m_BloodValue.fillAmount = iValue;
    }
    public void ReSetHero()
    {
        LoserStr(false);
        ShowBlood(1f);
    }

    #region Button_Function
    public void Click_Seletc()
    {
        if (IsCondition)
        {
            return;
        }
        UIs.GetUI<UITeam>().SetSelectBox(gameObject);
        if (m_IsInTeam)
        {
            // m_SaveIndex is 1-based while UITeam's selection is 0-based, so slot 2 matches
            // selection 1. When they differ, the members swap and the order is read again from
            // UITeam.
            if((m_SaveIndex - 1) != UIs.GetUI<UITeam>().m_GetNowSelectIndex)
            {
                UIs.GetUI<UITeam>().ChangeMember(m_SaveIndex - 1);
                int order = UIs.GetUI<UITeam>().m_HeroOrder(m_HeroData.npcId);
                IntoTeam(m_IsInTeam, order, 80036);
                UIs.GetUI<UITeam>().SetTeamLeaderSkillInfo();
            }
        }
        else
        {
            UIs.GetUI<UITeam>().ChangeTeamMember(m_HeroData.npcId);
            // The selected 0-based slot is shown 1-based, so selection 0 becomes order 1.
            IntoTeam(true, UIs.GetUI<UITeam>().m_GetNowSelectIndex + 1, 80036);
            UIs.GetUI<UITeam>().DefaultSelect(null);
            UIs.GetUI<UITeam>().SetTeamLeaderSkillInfo();
        }
    }
    /// <summary>
    /// Besides blocking the click, this getter passes a defeated entry to UITeam.GuildBossR.
    /// </summary>
    private bool IsCondition
    {
        get
        {
            if (m_IsTransport)
            {
                D.Log("運標中");
                return true;
            }
            if (m_IsLoser)
            {
                D.Log("戰敗");
                UIs.GetUI<UITeam>().GuildBossR(gameObject, m_HeroID);
                return true;
            }
            return false;
        }
    }
    #endregion
}
