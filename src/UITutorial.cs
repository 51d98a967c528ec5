/*
 * On open, loads the tutorial texture for the requested page into m_Texture, naming it TUTORIAL_
 * followed by the page number as three digits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 說明頁. OpenUI 參數 [0] 是頁碼(byte), 頁面是同號的說明圖.
/// </summary>
public class UITutorial : UIController
{
    public UITexture m_Texture;

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // The page must be a boxed byte. With no parameter, page 0 loads TUTORIAL_000; page 7
        // loads TUTORIAL_007.
        byte page = paramList.Length >= 1 ? (byte)paramList[0] : (byte)0;
        TextureManager.Load("TUTORIAL_" + page.ToString("000"), m_Texture, ResourceManagement.ResAllocKind.OnDemand);
        base.OnOpenUI(callByPrevius, paramList);
    }

    public void OnClick_Close()
    {
        UIs.CloseUI<UITutorial>();
    }
}
