using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 進Login.Scene 進行LoginAD 顯示，如遇Close Button.可關閉此頁
/// </summary>
public class UILoginAD : UIController
{
    /// <summary>
    /// 登入UI的AD貼圖
    /// </summary>
    [SerializeField]
    UITexture m_ADTextur;

    /// <summary>
    /// 今日不開啟的核取方塊
    /// </summary>
    [SerializeField]
    UISprite m_Checkboxes;
    [SerializeField]
    UIPanel m_panel;

    /// <summary>
    /// 控制開始廣告，和結束廣告
    /// </summary>
    int m_ADend = 0;

    bool m_NoADToday = false;

    UITexture[] m_ADTarray = new UITexture[5];
    int m_ADnumber = 1;

    protected override void OnLoadComplete()
    {
        // Holders for up to five ad textures; a slot stays empty when its file does not load.
        for (int i = 0; i < 5; i++)
        {
            m_ADTarray[i] = new UITexture();
        }
        base.OnLoadComplete();
    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        CoroutineMgr.StartCoroutineEx(LoadTexture());

        base.OnOpenUI(callByPrevius, paramList);
    }

    IEnumerator LoadTexture()
    {
        yield return true;
        m_ADend = 0;
        m_NoADToday = false;
        m_Checkboxes.SetActive(m_NoADToday);

        //不一定會有5個廣告貼圖，但圖的名稱為格式化。
        string _FileName = string.Empty;
        for (int j = 0; j < 5; j++)
        {
            //讀檔路徑 為格式化的
            _FileName = string.Format(Consts.LoginADTextureName, j + 1);
            // Ads load one at a time, in order; each load finishes before the next starts.
            yield return CoroutineMgr.StartCoroutineEx(TextureManager.LoadTextureAtPath(_FileName, LoadEndCallback, this.m_ADTarray[j])).coroutine;
            if (m_ADend == 0 && this.m_ADTarray[j].mainTexture == null)
                m_ADend = j + 1;
        }
        m_ADnumber = 1;
        ChangeTexture(m_ADnumber);
    }
    /// <summary>
    /// 讀取結束
    /// </summary>
    /// <param name="iTexture"></param>
    /// <param name="iParameter"></param>
    public void LoadEndCallback(Texture iTexture, object iParameter)
    {
        if (iParameter == null) return;
        if (!(iParameter is UITexture)) return;

        ((UITexture)iParameter).mainTexture = iTexture;
    }

    /// <summary>
    /// 更換貼圖
    /// </summary>
    /// <param name="i_number"></param>
    void ChangeTexture(int i_number)
    {
        // Uses m_ADnumber, not the argument. Callers keep the two equal, and the value must stay
        // between 1 and 5.
        m_ADTextur.mainTexture = m_ADTarray[m_ADnumber - 1].mainTexture;

    }
    /// <summary>
    /// 切換今天不開啟此　UI
    /// </summary>
    public void onClickADToday()
    {
        m_NoADToday = !m_NoADToday;
        m_Checkboxes.SetActive(m_NoADToday);
        // Storing the inverse of the checkbox means a checked box turns the ad off.
        Singleton<Setting>.Inst.m_ShowAD = !m_NoADToday;
    }
    /// <summary>
    /// 關閉表單
    /// </summary>
    public void onClickBTN_Close()
    {
        m_ADnumber += 1;
        // Closes after the fifth ad. When m_ADend is nonzero, it also closes once that number is
        // reached; m_ADend holds the number of the first ad that did not load.
        if (m_ADnumber > 5 || (m_ADend != 0 && m_ADnumber >= m_ADend))
        {
            Close();
        }
        else
        {
            ChangeTexture(m_ADnumber);
        }
    }

    public void Close()
    {
        Singleton<Stage>.Inst.m_AD_status = false;
        UIs.CloseUI<UILoginAD>();

        UIs.GetUI<UIMain>().UpdataUI(true, true);
    }
}
