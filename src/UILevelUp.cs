/*
 * Level-up popup. ShortPauseForLevelUp waits briefly and opens the screen only if the role's level
 * rose. The screen shows the old and new levels, and on close it calls the optional callback once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 升級畫面. OpenUI 參數: [0] ushort 舊等級, [1] ushort 新等級, [2] 關閉後的 EndCallBack(可省略).
/// </summary>
public class UILevelUp : UIController
{
    public delegate void EndCallBack();

    /// <summary>等級更新後先等這麼久再跳出, 讓畫面上的其他變化先結束.</summary>
    private const float PAUSE_SECONDS = 0.5f;

    public UILabel m_Lab_OldLevel;
    public UILabel m_Lab_NewLevel;

    private EndCallBack m_EndCallBack;

    public static IEnumerator ShortPauseForLevelUp(ushort iOldLevel)
    {
        // The level is read after the wait, so levels gained during the pause are included. No
        // popup opens if the level did not rise.
        yield return new WaitForSeconds(PAUSE_SECONDS);
        if (iOldLevel < Singleton<Role>.Inst.roleData.level)
        {
            UIs.OpenUI<UILevelUp>(iOldLevel, Singleton<Role>.Inst.roleData.level);
        }
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // The first two parameters must be boxed ushort values; unboxing any other type throws.
        m_Lab_OldLevel.text = ((ushort)paramList[0]).ToString();
        m_Lab_NewLevel.text = ((ushort)paramList[1]).ToString();
        m_EndCallBack = paramList.Length >= 3 ? (EndCallBack)paramList[2] : null;
        base.OnOpenUI(callByPrevius, paramList);
    }

    protected override bool OnCloseUI(params object[] paramList)
    {
        // The field is cleared before the call, so a callback that closes or reopens this screen
        // cannot run it a second time.
        EndCallBack callBack = m_EndCallBack;
        m_EndCallBack = null;
        if (callBack != null)
        {
            callBack();
        }
        return base.OnCloseUI(paramList);
    }

    public void OnClick_Close()
    {
        UIs.CloseUI<UILevelUp>();
    }
}
