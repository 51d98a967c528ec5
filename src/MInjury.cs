/*
 * Shows one hero's entry in a damage summary: a framed head icon with its level, the hero name
 * followed by the player name in team color, a team-tinted health bar and a damage number.
 * ShowHero must run before BooldBar, because it stores the team index that picks the bar sprite
 * and tint. StarColor does nothing until ShowHero has created the head frame.
 */
using _SocketProtocol;
using UnityEngine;

/// <summary>
/// 受傷量
/// </summary>
public class MInjury : MonoBehaviour
{
    public UISprite     m_HeroHead;         //英雄頭像
    public UILabel      m_InjuryLab;        //傷害文字

    public UILabel m_playerName;           //英雄屬性 名字
    public UISlider     m_BloodBarl;        //血條  
    public UISprite m_BarColorPic;
    UnityEngine.GameObject m_HeadPicObj;
    byte m_TeamIndex;
    Color32 m_MyBarColor = new Color32(222, 105, 242, 255);
    Color32 m_ElseBarColor = new Color32(255, 255, 255, 255);
    string[] m_PicNameArray = new string[] { "Bar_00F", "Bar_00D", "Bar_00A", "Bar_00E" };
    #region Public Function

    /// <summary>
    /// 顯示圖片和名字
    /// </summary>
    public void   ShowHero(byte iTeamIndex, byte iHeroID, ushort iHeroLv, string iPlayerName)
    {
        m_TeamIndex = iTeamIndex;
        SetHaedPic(m_HeroHead.gameObject, iHeroID, iHeroLv, iPlayerName);
    }
    void SetHaedPic(UnityEngine.GameObject iObj, byte iICONID, ushort iLV,string iPlayerName)
    {
        // The frame is fetched once and reused, so later calls only move and refresh the same
        // object.
        if (m_HeadPicObj == null)
        {
            m_HeadPicObj = UIs.GetUI<UIFrame>().GetHeroFrameObj();
        }
        m_HeadPicObj.transform.parent = iObj.transform.parent;
        m_HeadPicObj.transform.localScale = Vector3.one;
        m_HeadPicObj.transform.localPosition = iObj.transform.localPosition;
        m_HeadPicObj.GetComponent<BoxCollider>().enabled = false;
        UIHeroFrame Tempinfo = m_HeadPicObj.GetComponent<UIHeroFrame>();
        Tempinfo.m_LVLabel.text = iLV.ToString();   // 大於0顯示

        // A level of 0 hides the level display.
        Tempinfo.m_LVObj.SetActive(iLV > 0);

        Tempinfo.SetRelationHeroPic(iICONID,true);
        Tempinfo.m_MaskObj.SetActive(false);
        string name = Text.Get(Singleton<Data>.Inst.m_HeroData[iICONID].NameStrIndex);
        iPlayerName = "(" + iPlayerName + ")";
        // The color tag opens after the hero name and "[-]" closes it, so only the bracketed
        // player name takes the team color.
        m_playerName.text = name + Consts.RealPVPTeamColor[m_TeamIndex] + iPlayerName + "[-]";
        m_HeadPicObj.SetActive(true);
    }
    public void StarColor(byte iStar = 0)
    {
        if (m_HeadPicObj == null)
        {
            return;
        }
        UIHeroFrame Tempinfo = m_HeadPicObj.GetComponent<UIHeroFrame>();
        // Star 1 gets plain white instead of its rarity color entry.
        if (iStar == 1)
        {
            Tempinfo.m_FrameColorSprite.color = Color.white;
        }
        else
        {
            Tempinfo.m_FrameColorSprite.color = Consts.Unity_Rare_ColorAy[iStar];
        }
    }

    /// <summary>
    /// 顯示血條
    /// </summary>
    public void   BooldBar(uint iMax, uint iMin)
    {
        // Current over max, e.g. 300 of 1200 gives 0.25.
        float Temp = (float)iMin / (float)iMax; 
        m_BloodBarl.value = Temp;
       ChangeBarColor(m_TeamIndex);
    }
    void ChangeBarColor(byte iKind)
    {
        // White is reset first so only team 0 keeps the purple tint; iKind must be 0 to 3 to index
        // the sprite names.
        m_BarColorPic.color = m_ElseBarColor;
        m_BarColorPic.spriteName = m_PicNameArray[iKind];
        switch (iKind)
        {
            case 0:
                m_BarColorPic.color = m_MyBarColor;
                break;
        }
    }
    /// <summary>
    /// 輸出量
    /// </summary>
    public void   InjuryOutput(uint iOutput)
    {
        m_InjuryLab.text = iOutput.ToString();
    }




    #endregion
}
