/*
 * Drives one tab button in the arena pool list. UIArena_Pool fills it through ReceiveData. A click
 * checks that the activity is open, makes this tab the pool's current page and sends a 31/6 info
 * request for the matching arena.
 */
using UnityEngine;
using System;

public class MArena_Pool_Btn : MonoBehaviour {

	public UILabel m_PageNameLabel;	//類型名稱
    EActivityType e_ActivityKind;	//類型
	int m_NowPage = 0;				//第幾頁
    string m_PageName = string.Empty;              //頁面名稱

	//接收來的資料
	public void ReceiveData(EActivityType ieKind, String iName , int iPage = 1)
	{
		e_ActivityKind = ieKind;			//資料抽換
		m_PageNameLabel.text = iName;
        m_PageName = iName;
		m_NowPage = iPage;

    }

	//Btn切換
	public void SetBtnColor()
	{
		// The tab is highlighted only when its page equals the pool's m_SetPage; otherwise it gets
		// the normal sprite.
		if(m_NowPage == UIs.GetUI<UIArena_Pool>().m_SetPage)
		{
			gameObject.GetComponent<UIButton>().normalSprite = "button_001_D";
		}
		else
		{
			gameObject.GetComponent<UIButton>().normalSprite = "button_001_N";
		}
	}

    //點選到
    public void Clicl_Btn()
    {
        GetServerData();
        D.Log("點" + m_PageName + "到按鈕了");
    }

	//獲得服務套資料
	void GetServerData()
	{
        // Kind 0 is the enum default, so a tab that never received data through ReceiveData stops
        // here.
        if (e_ActivityKind == 0)
        {
            D.LogWarning("沒有類型資料");
            return;
        }


        ActivityData mData = Singleton<Data>.Inst.m_DactivityData[(byte)e_ActivityKind];
        if (mData.available == 0)
        {
            UIs.AddCenterMessage(Text.Get(80053), false);           //離訊息提示 補充
            return;
        }
        UIs.GetUI<UIArena_Pool>().SetBtnAnd3DSW(gameObject); 
        // m_SetPage is set before m_SkipIndex is read because the skip depends on it: page 2 sends
        // 0 + 2 = 2, and page 5 sends 2 + 5 = 7.
        UIs.GetUI<UIArena_Pool>().m_SetPage = m_NowPage;
        int mSkipIndex = UIs.GetUI<UIArena_Pool>().m_SkipIndex;
        if (m_NowPage > 0)
        {
            SendProtocol_31_006((byte)(mSkipIndex + m_NowPage));
        }
	}

    //發送(31_006)競技場-取得資訊
    void SendProtocol_31_006(byte iArenaIndex,byte iInfoKind = 1)
    {
        Packet pck = new Packet();
        pck.Add(iArenaIndex);
        pck.Add(iInfoKind);
        ClientSocket.Send(31, 6, pck);

        D.Log("C:31_6 <競技場-取得資訊> +競技索引:" + iArenaIndex + " +kind:" + iInfoKind);
    }
}
