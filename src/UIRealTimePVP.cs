/*
 * Drives the real-time PvP screen on top of the MRealPVPManage singleton. OnLoadComplete wires the
 * two main tiles and the sub-buttons to static handlers and puts hero frames into the slots. Each
 * opening requests the ranking, prepares hero data, recomputes the activity window and fills the
 * labels, with a per-second countdown when play is time-limited. Server replies come back through
 * MRealPVPManage, which calls InfoRanking and OpeninfoUI here. The handlers are static and reach
 * the live screen through UIs.GetUI.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
/// <summary>
/// 即時對戰介面
/// </summary>
public class UIRealTimePVP : UIController
{
    #region 介面參數
    [SerializeField]
    private MRealTimePVPMainButtom[] m_MainButtomAry;

    [SerializeField]
    private UIButton[] m_ButtonAry;

    [SerializeField]
    private UILabel m_InfoTime;

    [SerializeField]
    private UILabel m_InfoScore;

    [SerializeField]
    private UILabel m_InfoRanking;

    [SerializeField]
    private UILabel m_PlayCount;

    [SerializeField]
    private GameObject[] m_HeroAy;

    [SerializeField]
    private GameObject m_Loading;

    #region 綁主按鈕呼叫
    public delegate void    Callback();
    private Callback        m_SelfCallback;

    /// <summary>
    /// Index i is bound to m_MainButtomAry[i]: 0 is the personal fight and 1 the team fight. The
    /// handlers are static because a field initialiser cannot refer to instance methods.
    /// </summary>
    private EventDelegate.Callback[]      m_MainCallback = new EventDelegate.Callback[2]
    {
        new EventDelegate.Callback(OnClickFightSalf),
        new EventDelegate.Callback(OnClickFightTema)
    };
    #endregion

    #region 綁按鈕呼叫

    /// <summary>
    /// Bound by index to m_ButtonAry in OnLoadComplete, which must hold at most five buttons, in
    /// this order.
    /// </summary>
    private EventDelegate.Callback[]      m_BtuuinCallback = new EventDelegate.Callback[5]
    {
        new EventDelegate.Callback(() => { OnClickClose(); }),
        new EventDelegate.Callback(() => { OnClickTemaSet(); }),
        new EventDelegate.Callback(() => { OnClickShop(); }),
        new EventDelegate.Callback(() => { OnClickCloseWait(); }),
        new EventDelegate.Callback(() => { OnClickOpenreward(); }),
    };

    #endregion

    #region 改圖檔所需名稱


    /// <summary>
    /// Row i gives the textures for main tile i: element 0 is the hero image and element 1 the
    /// background. Static fields are set before any instance exists, so this initialiser sees them
    /// filled.
    /// </summary>
    private string[][]      AllTextListName = new string[2][] { SalfTextListName,TemaTextListName };

    private static string[] SalfTextListName = new string[] { "BG_7001", "BG_9015" };
    private static string[] TemaTextListName = new string[] { "BG_9058", "BG_9015" };

    #endregion
    #endregion

    #region 製作入口
    public void InfoRanking()
    {
        m_InfoRanking.text = string.Format(Text.Get(21126), m_ManageData.PVPRecord.Ranking[0]);
    }
    #endregion

    #region 區域參數/屬性
    private static MRealPVPManage m_ManageData
    {
        get { return Singleton<MRealPVPManage>.Inst; }
    }

    private static UIRealTimePVP m_Self
    {
        get { return UIs.GetUI<UIRealTimePVP>(); }
    }

    private System.TimeSpan m_LeftTime
    {
        // Reads and writes the manager's field, so the countdown here changes the value the
        // manager holds.
        get { return m_ManageData.m_LeftTime; }
        set { m_ManageData.m_LeftTime = value; }
    }

    private System.DateTime ServerTime
    {
        get { return Singleton<Role>.Inst.serverDateTime; }
    }

    private ActivityData m_NowData
    {
        get { return m_ManageData.m_NowData; }
    }
    #endregion

    #region 區域函式

    protected override void OnLoadComplete()
    {
        for (byte i = 0; i < m_MainButtomAry.Length; i++)
        {
            m_MainButtomAry[i].SetTextList_Hero = AllTextListName[i][0];
            m_MainButtomAry[i].SetTextList_BG = AllTextListName[i][1];
            m_MainButtomAry[i].Callback = m_MainCallback[i];
        }

        for (byte i = 0; i < m_ButtonAry.Length; i++)
        {
            EventDelegate.Add(m_ButtonAry[i].onClick, m_BtuuinCallback[i]);
        }

        // Hero frames from UIFrame replace the placeholders in the array, one per slot.
        for (byte i = 0; i < m_HeroAy.Length; i++)
        {
            GameObject _Temp = UIs.GetUI<UIFrame>().GetHeroFrameObj();
            _Temp.transform.parent = m_HeroAy[i].transform;
            _Temp.transform.localPosition = Vector3.zero;
            _Temp.transform.localScale = Vector3.one;

            m_HeroAy[i] = _Temp;
        }
    }

    /// <summary>
    /// 介面參數設定
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);

        // The ranking reply arrives later through MRealPVPManage, which calls InfoRanking if this
        // screen is visible.
        ClientSocket.Send(16, 3, false, true);//用於 TIP 查詢排名用

        UIs.GetUI<UIMain_interface>().SetActive(false);

        D.Log("開啟即時對戰介面");
        // Hero data must be in place before SetUIinfo, and the activity window must be computed
        // before SetUIinfo reads FreeTime, m_LeftTime and m_NowData.
        m_ManageData.SetTestData();
        m_ManageData.DoSetActivityData();
        SetUIinfo();

        Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, 24, 0);//觸發新手
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        D.Log("關閉即時對戰介面");

        UIs.GetUI<UIMain_interface>().SetActive(true);
        // When the manager's flag is set, it is cleared and the main interface is opened again, on
        // top of being re-shown.
        if (Singleton<MRealPVPManage>.Inst.Hide_interface)
        {
            Singleton<MRealPVPManage>.Inst.Hide_interface = false;
            UIs.OpenUI<UIMain_interface>();
        }

        return base.OnCloseUI(paramList);
    }

    private void SetUIinfo()
    {
        //英雄設定
        for (byte i = 0; i < m_ManageData.UIData.MyHeroData.Length; i++)
        {
            // Only as many heroes are shown as there are slots, and slots whose hero Id is zero
            // are hidden.
            if (i >= m_HeroAy.Length)
            {
                break;
            }
            {
                UIHeroFrame _Ref = m_HeroAy[i].GetComponent<UIHeroFrame>();
                if (m_ManageData.UIData.MyHeroData[i].Id != 0)
                {
                    _Ref.SetHeroIcon(m_ManageData.UIData.MyHeroData[i].Level, 
                        (byte)m_ManageData.UIData.MyHeroData[i].Id,
                        m_ManageData.UIData.MyHeroData[i].Class);
                        _Ref.gameObject.SetActive(true);
                    }
                else
                {
                    _Ref.gameObject.SetActive(false);
                }
                
            }
        }

        m_InfoScore.text = string.Format(Text.Get(21125), m_ManageData.PVPRecord.Score);//霸領值
        m_InfoRanking.text = string.Format(Text.Get(21126), m_ManageData.PVPRecord.Ranking[0]);

        if (m_ManageData.FreeTime)
        {
            m_InfoTime.text = string.Format(Text.Get(21122) + "∞", string.Empty);
        }
        else
        {
            StartCoroutine(RumTime());
        }
        // Reading LastPlayCount may recompute the activity window when no activity has been
        // chosen.
        m_PlayCount.text = string.Format(Text.Get(21145), m_ManageData.LastPlayCount ,m_NowData.timesLimit);//剩餘次數
    }

    
    /// <summary>
    /// Counts the shared m_LeftTime down by one second each second while the screen stays active.
    /// Minutes and seconds are shown only while the activity is open. Before opening, or once less
    /// than a second remains, the label shows a placeholder and the loop ends. Example: 90 s left
    /// while open shows 01:29 after the first tick.
    /// </summary>
    private IEnumerator RumTime()
    {
        bool _TF = true;
        //1.
        while (gameObject.activeSelf && _TF)
        {
            m_LeftTime -= System.TimeSpan.FromSeconds(1);
            
            if (m_LeftTime >= System.TimeSpan.FromSeconds(1) && m_ManageData.m_CurrentSituation == MRealPVPManage.eTimeStartORStop.Stop)
            {
                m_InfoTime.text = string.Format(Text.Get(21122) + "{1:00}:{2:00}", string.Empty, m_LeftTime.Minutes, m_LeftTime.Seconds);
            }
            else
            {
                m_InfoTime.text = string.Format(Text.Get(21122), "--:--");
                _TF = false;
            }

            yield return new WaitForSeconds(1);
        }

        yield break;
    }
    /// <summary>
    /// StopCt and ImitationServerWait toggle the loading overlay and the chat window in opposite
    /// directions. They go through m_Self so the static handlers can call them.
    /// </summary>
    private void StopCt()
    {
        m_Self.m_Loading.SetActive(false);
        UIs.OpenUI<UIChat>();
    }
    #region 假裝是Server
    public void ImitationServerWait()
    {
        m_Self.m_Loading.SetActive(true);
        UIs.CloseUI<UIChat>();        
    }

    public void OpeninfoUI()
    {
        StopCt();
        UIs.OpenUI<UIRealTimePVP_TeamInfo>();
    }
    #endregion

    #endregion

    #region 主接鈕的點擊事件(須對應m_MainButtomAry 的順序!)
    
    /// <summary>
    /// 個人比武
    /// </summary>
    private static void OnClickFightSalf()
    {
        D.Log("個人比武");
        // Sends sub-code 1. The matching fight data later arrives as 16/100 and opens the team
        // info screen through OpeninfoUI.
        Singleton<MRealPVPManage>.Inst.SendClientSocket(16, 1);
    }
    
    /// <summary>
    /// 團隊混戰
    /// </summary>
    private static void OnClickFightTema()
    {
        D.Log("團隊混戰");

        UIs.AddCenterMessage(string.Format(Text.Get(5166)), false);
    }
    #endregion

    #region 子按鈕點擊事件(須對應m_BtuuinCallback的順序)
    
    /// <summary>
    /// 隊伍編輯
    /// </summary>
    private static void OnClickTemaSet()
    {
        D.Log("隊伍編輯");
        UIs.OpenUI<UITeam>(ETeamIndex.Stage, Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy);
    }

    /// <summary>
    /// 競技商店
    /// </summary>
    private static void OnClickShop()
    {
        D.Log("競技商店");

        Singleton<UILink>.Inst.OpenUI(38, false, EWhereToGuild.Main);
    }

    /// <summary>
    /// 關閉
    /// </summary>
    private static void OnClickClose()
    {
        D.Log("關閉介面");
        UIs.CloseUI<UIRealTimePVP>();
    }

    /// <summary>
    /// 關閉等等
    /// </summary>
    private static void OnClickCloseWait()
    {
        D.Log("關閉等待介面");

        // Sends sub-code 2 before hiding the overlay and reopening chat.
        Singleton<MRealPVPManage>.Inst.SendClientSocket(16, 2);

        m_Self.StopCt();
    }

    /// <summary>
    /// 開啟獎池
    /// </summary>
    private static void OnClickOpenreward()
    {
        D.Log("競技獎池");
        UIs.OpenUI<UIArena_Pool>(EActivityType.TimePvP);
    }
    #endregion
}
