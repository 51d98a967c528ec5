/*
 * Drives a two-page drum screen backed by the MTenshaDanData singleton. OnOpenUI resets the open
 * counter and sets the chosen count to 1, draws the Tensha page and calls InitData. GetPageDetail
 * switches pages and refreshes only the labels of the page it is given. The player list lives in a
 * reusing scroll view set up once in OnLoadComplete, with OnSetData filling each row. Each row's
 * name is its list index, which is how OnClick_Receive finds the player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 伝説の大太鼓介面. Tensha 頁: 用身上的太鼓敲鼓(22-23); HelpPower 頁: 敲過鼓的玩家列表, 向其中一位領擂鼓寶袋並留言道謝(22-25).
/// </summary>
public class UITenshaDan : UIController
{
    public enum DanPage
    {
        Tensha,
        HelpPower,
    }

    public GameObject[] m_PageObj = new GameObject[2];     // 依 DanPage 的順序
    public UILabel m_Lab_ItemCount;         // 身上的太鼓數量
    public UILabel m_Lab_CanUseCount;       // 天選回合
    public UILabel m_Lab_SurplusTime;       // 協戰總值剩餘時間
    public UILabel m_Lab_UseCount;          // 這次要敲的次數
    public UILabel m_Lab_CanReceive;        // 今天還能領幾個
    public UIInput m_InputThankyou;         // 領取時的道謝留言
    public UIScrollViewEx m_Scroview;       // 敲鼓的玩家
    public Transform m_RowSample;

    /// <summary>開啟後收到了幾次領取資料; 第一次有資料時直接切到 HelpPower 頁.</summary>
    public int m_OpenCount;

    private DanPage m_Page = DanPage.Tensha;
    public DanPage Page { get { return m_Page; } }

    protected override void OnLoadComplete()
    {
        m_Scroview.Init(1, 7, new Vector2(0f, 70f), m_RowSample.localPosition, 0, m_RowSample, OnSetData);
        base.OnLoadComplete();
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        m_OpenCount = 0;
        // Reset before GetPageDetail so the count label shows 1.
        Singleton<MTenshaDanData>.Inst.m_UseCount = 1;
        GetPageDetail(DanPage.Tensha, true);
        Singleton<MTenshaDanData>.Inst.InitData(false);
        base.OnOpenUI(callByPrevius, paramList);
    }

    /// <summary>更新一頁的內容; iShow 時切換到該頁.</summary>
    public void GetPageDetail(DanPage iPage, bool iShow)
    {
        MTenshaDanData data = Singleton<MTenshaDanData>.Inst;
        if (iShow)
        {
            // Only a shown page becomes m_Page; a refresh without iShow can update the labels of a
            // hidden page.
            m_Page = iPage;
            for (int i = 0; i < m_PageObj.Length; i++)
            {
                // Page objects are matched by enum value, so m_PageObj index 0 is Tensha and 1 is
                // HelpPower.
                m_PageObj[i].SetActive(i == (int)iPage);
            }
        }
        switch (iPage)
        {
            case DanPage.Tensha:
                m_Lab_ItemCount.text = Singleton<Bag>.Inst.GetItemCount(MTenshaDanData.m_ItmeId).ToString();
                m_Lab_CanUseCount.text = data.m_CanUseCount.ToString();
                TimeSpan left = data.m_ServerSurplusTime - Singleton<Role>.Inst.serverDateTime;
                // Total hours keeps spans over a day in the hours field: 1 day 2 h 3 min 4 s shows
                // 26:03:04, and a time already past shows 00:00:00.
                m_Lab_SurplusTime.text = left.TotalSeconds > 0 ? string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds) : "00:00:00";
                m_Lab_UseCount.text = data.m_UseCount.ToString();
                break;
            case DanPage.HelpPower:
                // A negative remaining count shows as 0.
                m_Lab_CanReceive.text = Math.Max(data.CanReceivebyDay, 0) + "/" + MTenshaDanData.m_MaxCnaReceivebyDay;
                break;
        }
    }

    private void OnSetData(int iDataIndex, int iObjIndex)
    {
        GameObject row = m_Scroview.GetObject(iObjIndex);
        List<MTenshaDanData.ReceiveDanData> list = Singleton<MTenshaDanData>.Inst.m_ListReciveDanData;
        // Row objects past the end of the list are hidden rather than filled.
        if (iDataIndex >= list.Count)
        {
            row.SetActive(false);
            return;
        }
        row.SetActive(true);
        // The row name carries the data index for OnClick_Receive.
        row.name = iDataIndex.ToString();
        row.transform.Find("Label_Name").GetComponent<UILabel>().text = list[iDataIndex].m_Name;
        row.transform.Find("Label_Lv").GetComponent<UILabel>().text = list[iDataIndex].m_Lv.ToString();
        row.transform.Find("Label_Count").GetComponent<UILabel>().text = list[iDataIndex].m_ItemCount.ToString();
        UIEventListener.Get(row).onClick = OnClick_Receive;
    }

    public void OnClick_Page(GameObject iObj)
    {
        // Page buttons are named by enum number: 0 for Tensha, 1 for HelpPower.
        GetPageDetail((DanPage)int.Parse(iObj.name), true);
    }

    /// <summary>敲鼓次數 +1 / -1, 不超過天選回合與身上的太鼓.</summary>
    public void OnClick_AddCount(GameObject iObj)
    {
        MTenshaDanData data = Singleton<MTenshaDanData>.Inst;
        // The upper bound is the smaller of the remaining rounds and the drums held.
        int max = Math.Min(data.m_CanUseCount, Singleton<Bag>.Inst.GetItemCount(MTenshaDanData.m_ItmeId));
        int count = data.m_UseCount + (iObj.name == "Btn_Sub" ? -1 : 1);
        // Clamps to 1..max, with max raised to at least 1. With 3 rounds and 2 drums the cap is 2;
        // with neither, the count stays at 1.
        data.m_UseCount = (byte)Math.Min(Math.Max(count, 1), Math.Max(max, 1));
        GetPageDetail(DanPage.Tensha, false);
    }

    /// <summary>22-23: 敲鼓, 帶要用掉的次數.</summary>
    public void OnClick_Use()
    {
        MTenshaDanData data = Singleton<MTenshaDanData>.Inst;
        // Rechecks both limits at send time; a count above either shows message 2361 and sends
        // nothing.
        if (Singleton<Bag>.Inst.GetItemCount(MTenshaDanData.m_ItmeId) < data.m_UseCount || data.m_CanUseCount < data.m_UseCount)
        {
            UIs.AddCenterMessage(Text.Get(2361), false);
            return;
        }
        Packet packet = new Packet();
        packet.Add(data.m_UseCount);
        ClientSocket.Send(22, 23, packet, true, true);
    }

    /// <summary>22-25: 向敲鼓的玩家領擂鼓寶袋, 帶對方的 ID 與道謝留言.</summary>
    private void OnClick_Receive(GameObject iObj)
    {
        // With no receives left today, the click does nothing.
        if (Singleton<MTenshaDanData>.Inst.CanReceivebyDay <= 0)
        {
            return;
        }
        Packet packet = new Packet();
        // Sends the clicked player's ID, then the typed message as it stands, even when empty.
        packet.Add(Singleton<MTenshaDanData>.Inst.m_ListReciveDanData[int.Parse(iObj.name)].m_Id);
        packet.Add(m_InputThankyou.value);
        ClientSocket.Send(22, 25, packet, true, true);
    }

    /// <summary>22-25 成功: 清掉留言, 重新要領取資料.</summary>
    public void GetDanReward()
    {
        m_InputThankyou.value = string.Empty;
        // Requests the receive list again with the Taiko main and GetReceiveDanData sub commands.
        ClientSocket.Send((byte)EMsgCmdMain.Taiko, (byte)EMsgCmdSub.GetReceiveDanData, true, true);
    }

    public void OnClick_Close()
    {
        UIs.CloseUI<UITenshaDan>();
    }
}
