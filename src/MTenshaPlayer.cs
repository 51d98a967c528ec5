/*
 * Fills one row of the drum-item giver list: copies a ReceiveDanData's id, portrait, name and item
 * count into its widgets, and shows the minutes left until that entry's time.
 */
using UnityEngine;
using System;

public class MTenshaPlayer : MonoBehaviour
{
    public uint m_id;
    public UIHeroFrame m_HeroFrame;
    public UILabel m_LabName;
    public UIItemFrame m_ItemFrame;
    public UILabel m_ItemCount;
    public UILabel m_LabTime;
    private int m_EndTime;
    
    //設定Data
    public void SetData(MTenshaDanData.ReceiveDanData iData) {
        m_id = iData.m_Id;
        m_HeroFrame.SetHeroIconByIconIndex(iData.m_Icon, iData.m_Lv);
        m_LabName.text = iData.m_Name;
        m_ItemCount.text = "X" + iData.m_ItemCount.ToString();
        m_ItemFrame.SetCommonInfoItem(MTenshaDanData.m_ItmeId);
        SetTime(iData.m_DateTime);
    }

    private void SetTime(DateTime iTime) {
        TimeSpan iOutTime = iTime - Role.Inst.serverDateTime;
        // Days are ignored and leftover seconds round up, so 0h 12m 30s shows 13; the result is
        // capped at 60.
        int _Time = iOutTime.Hours * 60 + iOutTime.Minutes; // 剩餘時間
        _Time = iOutTime.Seconds > 0 ? _Time + 1 : _Time;
        m_LabTime.text = string.Format(Text.Get(2357u), Mathf.Min(_Time, 60));
    }

}
