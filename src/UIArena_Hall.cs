/*
 * Controls the arena lobby. On load it clones one entrance card per arena activity row supplied by
 * CArenaData, spaced 300 units apart. Opened without a link, it requests rank info and shows the
 * lobby title; opened with the arena-store link, it goes straight into mall mode. EveryOpenUp
 * fills the cards from the table rows and rank data. Mall mode changes the title, hides the pool
 * and mall buttons and disables m_Collection; Click_Back and OnCloseUI switch these back.
 */
#define DEBUG_LEVEL_LOG
#define DEBUG_LEVEL_WARN
#define DEBUG_LEVEL_ERROR

using UnityEngine;
using System.Collections.Generic;

public class UIArena_Hall : UIController
{
    const ushort m_ObjXDistance = 300;                    //物件X距離
    public GameObject m_IntoObj;                            //入口模型
    GameObject[] m_IntoObjArray;            //入口陣列
    public GameObject m_MallBak;        //商城背景
    public UILabel m_Title;          //title字樣
    public GameObject m_PoolBtnObj;             //晉升轉盤
    public GameObject m_MallBtnObj;         //商城按鈕
    public BoxCollider m_Collection;
    public GameObject m_HistoryObj;                 //歷史紀錄按鍵
    public GameObject m_HistoryRedDot;
    SArenaRankData[] m_RankData;            //接了幾次封包的數據兌紀錄
    /// <summary>
    /// Recomputed on each read from the count of CArenaData's table list and narrowed to a byte.
    /// </summary>
    byte m_ObjCount { get { return (byte)Singleton<CArenaData>.Inst.CatchTableData().Count; } }        //物件數量
    List<ActivityData> m_TableData;     //從CArenaData裡拿出來的活動表格
    /// <summary>
    /// The number of rank-info replies still pending; ProtocolBack_31_006 refreshes the cards only
    /// when it drops to zero.
    /// </summary>
    byte m_SaveSendProtocolCount;       //31_006接了幾次封包後要開啟活動入口
    UIMain m_UImain;
    UIPanel m_MainPanel;
    EUILink e_StoreKind;

    protected override void OnLoadComplete()
    {
        m_UImain = UIs.GetUI<UIMain>();
        m_MainPanel = m_UImain.GetComponent<UIPanel>();
        m_TableData = Singleton<CArenaData>.Inst.CatchTableData();
        // The array size and the clone count both come from the count of the same table list.
        m_IntoObjArray = new GameObject[m_TableData.Count];
        Objins(m_IntoObj, m_ObjCount);
        m_HistoryObj.SetActive(false);
        base.OnLoadComplete();
    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        if (paramList != null && paramList.Length > 0 && paramList[0] is EUILink)
        {
            // The parameter is unboxed as a byte, so EUILink's underlying type must be byte.
            e_StoreKind = (EUILink)(byte)paramList[0];
            // Any link other than the arena store goes through Click_Back first; the mall call
            // below runs in both cases.
            if (e_StoreKind != EUILink.arenastore)
                Click_Back();

            Click_Arena_Mall();
        }
        else
        {
            // Opening without a link requests arena rank info through CArenaData.
            Singleton<CArenaData>.Inst.SendProtocol_31_006(0);
            e_StoreKind = EUILink.None;
            m_Title.text = Text.Get(80040);
            Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI,
                                                               /*天下擂台*/14,
                                                               0);
        }
        FireRedDot(Singleton<CArenaData>.Inst.m_IsFireReddot);
        // Records the current stage id in CArenaData.
        Singleton<CArenaData>.Inst.m_ScenesID = Singleton<Stage>.Inst.stageId;
        UIs.GetUI<UIMain_interface>().TopStatus(4, EMain_InterfaceStatusType.None);
        base.OnOpenUI(callByPrevius, paramList);
    }

    public override bool CanOpenUI(object[] paramList)
    {
        // Opening is refused below the arena tag's unlock level, and a message shows the required
        // level.
        if (Singleton<Role>.Inst.roleData.level < Singleton<ActivityRedDot>.Inst.ActivityTagOpenLv(EActivityTag.Arena))
        {
            UIs.AddCenterMessage(string.Format(Text.Get(2073), Singleton<ActivityRedDot>.Inst.ActivityTagOpenLv(EActivityTag.Arena)), false);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Restores the lobby title and buttons so the next opening does not start in mall mode.
    /// </summary>
    protected override bool OnCloseUI(object[] paramList)
    {
        m_Title.text = Text.Get(80040);
        m_MallBak.SetActive(false);
        m_Collection.enabled = true;
        m_PoolBtnObj.SetActive(true);
        m_MallBtnObj.SetActive(true);
        return base.OnCloseUI(paramList);
    }
    #region 接收物件數量
    void CatchTableData()
    {
        for (byte i = 1; i <= Singleton<Data>.Inst.m_DactivityData.Count; i++)
        {
            if (!Singleton<Data>.Inst.m_DactivityData.ContainsKey(i))
                return;

            ActivityData _TableData = Singleton<Data>.Inst.m_DactivityData[i];

            if (Singleton<Data>.Inst.m_DactivityData[i].activityKind == EActivityTag.Arena)
                m_TableData.Add(_TableData);
        }
    }
    #endregion

    #region 添加物件
    void Objins(GameObject iObj, byte iCount)
    {
        // The template stays inactive, so clones start inactive until UISet activates them.
        iObj.SetActive(false);
        for (byte i = 0; i < iCount; i++)
        {
            m_IntoObjArray[i] = NGUITools.AddChild(iObj.transform.parent.gameObject, iObj);
            m_IntoObjArray[i].transform.localPosition = new Vector2(iObj.transform.localPosition.x + m_ObjXDistance * i, iObj.transform.localPosition.y);
        }
    }

    public void EveryOpenUp()
    {
        // Each slot is hidden first. The loop stops at the first index that has no table row or
        // rank entry, so every later slot stays hidden. Slot i gets table row i and rank i; for
        // example, slot 1 is set up as the six-member arena.
        for (byte i = 0; i < m_IntoObjArray.Length; i++)
        {
            m_IntoObjArray[i].SetActive(false);
            if (m_TableData.Count < i + 1)
                return;

            m_RankData = Singleton<CArenaData>.Inst.m_RankData;

            if (m_RankData == null || m_RankData.Length < i + 1)
                return;

            m_IntoObjArray[i].GetComponent<MArenaInto>().UISet(i, m_TableData[i]);
            m_IntoObjArray[i].GetComponent<MArenaInto>().ShowRank(m_RankData[i].m_LastRank, m_RankData[i].m_NowRank);
        }
    }

    #endregion

    #region 協定封包
    void SendProtocol_31_006()
    {
        Packet _Pkt = new Packet();
        // For each arena index from 1 to the count, adds the index and kind 2 to the packet, sends
        // it and counts one more pending reply.
        for (byte i = 0; i < m_ObjCount; i++)
        {
            _Pkt.Add((byte)(i + 1));
            _Pkt.Add((byte)2);
            ClientSocket.Send((byte)NetCmd.RankMatch, (byte)NetCmdRankMatch.Info, _Pkt, true);
            D.Log("C:31_6 <競技場-取得資訊> +競技索引:" + (i + 1) + " +kind: 2");
            m_SaveSendProtocolCount++;
        }
    }
    public void ProtocolBack_31_006()
    {
        // Each reply decrements the counter; the cards are refreshed only by the reply that brings
        // it to zero.
        m_SaveSendProtocolCount--;
        if (m_SaveSendProtocolCount > 0)
            return;

        m_RankData = Singleton<CArenaData>.Inst.m_RankData;
        EveryOpenUp();
    }
    #endregion

    public void FireRedDot(bool iIsSW = false)
    {
        m_HistoryRedDot.SetActive(iIsSW);
    }


    #region 按鍵事件
    public void Click_Back()
    {
        // Runs before the mall checks, while the mall is still visible, so the stack is reordered
        // first.
        UisStack();
        // When the mall was opened from the lobby rather than through the store link, Back only
        // leaves mall mode and the lobby stays open. Through the store link, both the mall and the
        // lobby close.
        if (UIs.GetUI<UIMall>() != null && UIs.Visible<UIMall>() && e_StoreKind != EUILink.arenastore)
        {
            UIs.CloseUI<UIMall>();
            m_Title.text = Text.Get(80040);
            m_MallBak.SetActive(false);
            m_Collection.enabled = true;
            m_PoolBtnObj.SetActive(true);
            m_MallBtnObj.SetActive(true);
            return;
        }
        else if (e_StoreKind == EUILink.arenastore)
        {
            UIs.CloseUI<UIMall>();
            m_Title.text = Text.Get(80040);
            m_MallBak.SetActive(false);
            m_Collection.enabled = true;
            m_PoolBtnObj.SetActive(true);
            m_MallBtnObj.SetActive(true);
        }
        UIs.GetUI<UIMain_interface>().TopStatus(3, EMain_InterfaceStatusType.None);
        // Resets the pending-reply count so an unfinished refresh does not carry over to the next
        // opening.
        m_SaveSendProtocolCount = 0;
        UIs.CloseUI<UIArena_Hall>();
        D.Log("關起來");
    }

    /// <summary>
    /// When the mall is visible, rebuilds the UI stack so the lobby sits directly below the mall.
    /// </summary>
    void UisStack()
    {
        if (UIs.GetUI<UIMall>() != null && UIs.Visible<UIMall>())
        {
            UIs.ClearUIStack(typeof(UIMall));
            UIs.AddUIStack(typeof(UIArena_Hall));
            UIs.AddUIStack(typeof(UIMall));
        }
    }

    /// <summary>
    /// 晉升轉盤按下
    /// </summary>
    public void Click_Arena_Pool()
    {
        UIs.OpenUI<UIArena_Pool>();
        D.Log("競技獎池");
    }

    /// <summary>
    /// 商城按下
    /// </summary>
    public void Click_Arena_Mall()
    {
        // Ignored while the mall is already visible. Otherwise it clears the stack by this
        // object's name, switches into mall mode and opens the mall with 5.
        if (UIs.GetUI<UIMall>() != null && UIs.Visible<UIMall>())
            return;

        UIs.ClearUIStack(gameObject.name);
        m_Title.text = Text.Get(80014);
        m_MallBak.SetActive(true);
        m_Collection.enabled = false;
        m_PoolBtnObj.SetActive(false);
        m_MallBtnObj.SetActive(false);
        UIs.OpenUI<UIMall>((byte)5);
        D.Log("競技商城");
    }

    public void Click_History()
    {
        // A fresh report is requested when the red dot is set, the history UI has never been
        // created, or the cached data belongs to another role. The role id is recorded so the next
        // click can open the history directly.
        if (Singleton<CArenaData>.Inst.m_IsFireReddot || UIs.GetUI<UIBattle_History>() == null || Singleton<CArenaData>.Inst.m_DataRoleID != Singleton<Role>.Inst.roleId)
        {
            ClientSocket.Send((byte)NetCmd.RankMatch, (byte)NetCmdRankMatch.FireInfo, true);
            Singleton<CArenaData>.Inst.SendProtocol_31_008();
            Singleton<CArenaData>.Inst.m_DataRoleID = Singleton<Role>.Inst.roleId;
            D.Log("C:31_4 <競技場-取得戰報>");
        }
        else if (!Singleton<CArenaData>.Inst.m_IsFireReddot)
            UIs.OpenUI<UIBattle_History>();
    }
    #endregion

    public void RookieGuide_Into3PVP()
    {
        // Enters the first entrance card, so Objins must have run and that card's UISet must have
        // marked it open.
        m_IntoObjArray[0].GetComponent<MArenaInto>().Click_Obj();
    }
}
