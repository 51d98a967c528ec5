/*
 * Shows the player's collected heroes in a recycled scrolling list and works in one of two modes:
 * team mode, where heads, total power and the OK button are shown, and pill mode, where experience
 * pill slots are shown and pill uses on heroes are queued. On open, the warriors collection is
 * copied once, split into per-sect lists, sorted with current team members first, and laid out as
 * rows of m_OneLayerCount hero slots. Each row object's slots are filled by ObjUpData from
 * m_ShowHeroList at flat index (data row - 1) * m_OneLayerCount + slot. Update refills one
 * recycled row each time the slide helper's change count moves. In pill mode, bag stacks are
 * merged per pill type, queued uses are merged per item and hero, and ClickClose sends each queued
 * use as a 5/102 packet before a later close really closes.
 */
#define DEBUG_LEVEL_ERROR
#define DEBUG_LEVEL_LOG

using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// 隊伍配置介面
/// </summary>


public class UITeamHero : UIController
{
    /// <summary>
    /// Row component that holds one row's hero slot objects. OnLoadComplete attaches it to
    /// m_InstObj, and every loop over m_ObjList reads slots through it.
    /// </summary>
    private class MTeamHeroHeadobj:MonoBehaviour//控制個體用的Script
    {
        /// <summary>
        /// Indexed by slot within the row, 0 to m_OneLayerCount - 1.
        /// </summary>
        public GameObject[] m_SaveObj;
    }
    /// <summary>
    /// One queued pill use. It is a value type, so SavePillList changes a list entry by copying it
    /// out, editing it and writing it back.
    /// </summary>
    private struct SUseExpPill//暫存消耗道具資料Struct
    {
        public ushort m_ItemID;
        public ushort m_Count;
        public uint m_HeroID;
    }

    const byte m_HeadDistanceX = 115;
    const byte m_HeadDistanceY = 96;
    const byte m_ItemDistanceX = 170;
    const byte m_ItemDistanceY = 131;
    const byte m_NewItemDistanceX = 100;
    public delegate void TeamHeroCallback(uint[] Team);//委託
    /// <summary>
    /// When it is set, ClickOK passes m_MemberID to it and then closes. When it is null, OK only
    /// closes in pill mode.
    /// </summary>
    TeamHeroCallback CallBack;//委託用的

    public UILabel m_Title;//顯界面示標題用的

    public GameObject m_OneHeroObj;//一個小隊伍物件

    public UILabel m_HeroCount;//蒐集角色數量統計用的Label
   
    public GameObject m_ShowHead;//顯示隊員頭像的物件
    public UILabel m_FireLabel;//顯示總戰力用的Label

    public GameObject m_ShowItem;

    public GameObject m_TeamHeadObj;//隊伍頭像部分用的父物件
    public GameObject m_ExpItemObj;
    public GameObject m_AllFireObj;
    public GameObject m_ClickOKObj;                           

    public UIGrid m_ObjGrid;//所有拉拉車物件的組合用的Grid
    public GameObject m_InstObj;//實例副本用的物件
    public Transform m_Panel;//面板用的Transform
    public List<GameObject> m_SelectMartial;//流派選擇用的List

    private int m_LoadCount = 3;//載入個數 
    /// <summary>
    /// Number of recycled row objects. It caps the first fill in OpenUISet and is the modulus
    /// Update uses to pick which object to refill.
    /// </summary>
    private int m_ObjInstCount = 9;//可容納物件數?
    private SlideGUI m_NewObj;//拉拉車類別用的
    private List<GameObject> m_ObjList;//拉拉車內部物件的List
    /// <summary>
    /// One-based data row that ObjUpData draws. For example, 2 with 3 slots per row draws heroes 3,
    /// 4 and 5 of m_ShowHeroList.
    /// </summary>
    private int m_DataIndex;//資料總數
    private int m_SaveLastNum;//上一個換動次數
    /// <summary>
    /// Row count, always the ceiling of shown heroes / m_OneLayerCount. For example, 10 heroes
    /// gives 3 + 1 = 4 rows.
    /// </summary>
    private byte m_DataCount = 251;//資料的區塊數
    /// <summary>
    /// Slots per row. All row/slot index math divides or multiplies by it.
    /// </summary>
    private byte m_OneLayerCount = 3;//小隊層數(?)

    /// <summary>
    /// Snapshot of the warriors collection, taken only while null; OnOpenUI nulls it so each open
    /// copies it again. HeroDataChange edits it, and OpenTeamHead sums power from it.
    /// </summary>
    private WarriorSaveData[] m_HeroDataList;//大陣列的武將資料
    /// <summary>
    /// Heroes currently listed. The slot at row i, position j reads entry i * m_OneLayerCount + j.
    /// </summary>
    private List<WarriorSaveData> m_ShowHeroList;//顯示用的武將資料List
    /// <summary>
    /// One list per sect toggle after the first, so toggle j in Filter reads list j - 1.
    /// </summary>
    private List<List<WarriorSaveData>> m_SaveKindList;//依流派分類的武將資料List

    private byte m_CHooseCount = 3;//組隊隊員數量
    /// <summary>
    /// -1 means nothing is selected; OpenTeamHead, SetSelect and m_IsSelectLeader test for it.
    /// UpSelectBox and ChangeMember store into it through a byte cast.
    /// </summary>
    private short m_SelectHeroID = - 1;//目前選擇武將的ID
    private ETeamIndex e_SaveEnum;//目前選擇的隊伍組別ID
    private byte m_TeamMember;//隊伍人數
    /// <summary>
    /// Slot i belongs to head object m_HeadArray[m_ControlObjIndex[i]]. Slot 0 is the leader, and 0
    /// marks an empty slot.
    /// </summary>
    private uint[] m_MemberID;//存放隊員ID的陣列

    private uint[] m_SaveMemberID;//存放隊伍編號用的陣列

    private GameObject[] m_HeadArray;//隊伍頭像物件陣列
    private List<byte> m_ControlObjIndex;//要控制的隊頭物件Index的List

    /// <summary>
    /// True in pill mode, false in team mode; OnOpenUI sets it before anything reads it.
    /// </summary>
    private bool m_IsExp;//判斷經驗塊使用用的
    private GameObject[] m_ItemArray;//經驗塊物件的陣列
    /// <summary>
    /// Pill item IDs from Consts; its length fixes the number of pill slots and of m_ExpPillItem
    /// entries.
    /// </summary>
    private ushort[] m_ExpPill;//道具IDの陣列
    private List<ushort> m_AllExpPill; //所有經驗值的丹丸陣列
    /// <summary>
    /// One merged entry per pill type held, sorted by itemId and packed at the front with nulls
    /// after.
    /// </summary>
    private ItemSaveData[] m_ExpPillItem;//所有經驗値的丹丸存檔資料陣列

    /// <summary>
    /// -1 means no pill is chosen. m_SendItemID turns any value &lt;= 0 into 0.
    /// </summary>
    private int m_SelectItemID = -1;//目前選擇中之道具ID
    private uint m_TotalFire;//總戰力

    /// <summary>
    /// Entry 0 is the all-sects toggle and entries 1 and up are single sects, parallel to
    /// m_SelectMartial.
    /// </summary>
    private bool[] m_IsSelectMartial;//判斷流派按鈕有無啟用用的

    /// <summary>
    /// Builds the template row's m_OneLayerCount slots. Slot 0 is m_OneHeroObj itself, and each
    /// later slot is a copy under the same parent shifted right by tDitanceX * i, so the third slot
    /// sits 444 units right of the first. It runs before OpenUISet hands m_InstObj to the slide
    /// helper.
    /// </summary>
    protected override void OnLoadComplete()
    {
        byte tDitanceX = 222;//偏移用的(?)

        
        //板子加Mono元件用來存放物件陣列
        m_InstObj.AddComponent<MTeamHeroHeadobj>();
        MTeamHeroHeadobj tHEadobj = m_InstObj.GetComponent<MTeamHeroHeadobj>();
        tHEadobj.m_SaveObj = new GameObject[m_OneLayerCount];

        for (byte i = 0; i < m_OneLayerCount; i++)
        {
            //重新擺放左邊隊伍物件的位置
            if (i == 0)//至第一層的實例物件
            {
                m_OneHeroObj.name = (i+1).ToString();
                tHEadobj.m_SaveObj[i] = m_OneHeroObj;
            }
            else//之後的實例物件
            {
                GameObject tObje = NGUITools.AddChild(m_OneHeroObj.transform.parent.gameObject, m_OneHeroObj);
                tObje.name = (i+1).ToString();
                tHEadobj.m_SaveObj[i] = tObje;
                tObje.transform.localPosition = new Vector2(m_OneHeroObj.transform.localPosition.x + tDitanceX * i,
                                                                                  m_OneHeroObj.transform.localPosition.y);
            }
        }
        base.OnLoadComplete();
    }

    /// <summary>
    /// Order matters. The mode is set before LoadParamData reads it, the snapshot is cleared so
    /// CatchAllHero copies fresh data, and the list is sorted before OpenUISet fills rows. ExpItem
    /// builds the pill slots before ExpShowHide shows or hides them.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)//開啟時
    {
        m_HeroDataList = null;//清空主要的人資料以防萬一
        // No parameters, or a ushort first parameter (a pill item ID), selects pill mode; anything
        // else selects team mode.
        if (paramList.Length <= 0 || paramList[0] is ushort)
        {
            m_IsExp = true;//是經驗丹模式，給使用道具呼叫的
        }
        else
        {
            m_IsExp = false;//是隊伍模式，給選隊伍呼叫的
        }
        LoadParamData(paramList);//代入資料進來看情況用的

        CatchAllHero();//取得收集到的所有武將們資料
        HeroSort(m_ShowHeroList);//對顯範圍內的人做排序

        SelectAll();//一開始顯示所有正派武將
        OpenUISet();//開啟時的初始設定

        // Queued uses from an earlier open are dropped rather than sent.
        if (m_SaveUsePillList != null)
        {
            m_SaveUsePillList.Clear();
        }

        ExpItem(m_IsExp);//進入經驗丹模式判斷用的

        m_Title.text = Text.Get(410);//設定標題

        ExpShowHide(m_IsExp);//只有經驗丹模式才顯示的道具
        base.OnOpenUI(callByPrevius, paramList);
        Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, 17, 0);
    }

    /// <summary>
    /// Shows the objects for the current mode. In pill mode a ushort first parameter becomes the
    /// preselected pill; team mode takes nothing from the parameters.
    /// </summary>
    private void LoadParamData(object[] paramList)//對傳入的物件使用方法
    {
        m_TeamHeadObj.SetActive(!m_IsExp);//判斷要不要開啟隊伍頭像物件的
        m_AllFireObj.SetActive(!m_IsExp);//判斷要不要開啟隊伍戰力的
        m_ClickOKObj.SetActive(!m_IsExp);//判斷要不要開啟關閉按鈕的
        m_ExpItemObj.SetActive(m_IsExp);//選擇經驗丹的模式開啟所有丹的UI介面
        if (m_IsExp)
        {
            if (paramList.Length >0 && paramList[0] is ushort)//如果傳入的物件第一個存在 並且他是ushort
            {
                ushort tItemId = (ushort)paramList[0];//用的道具物件

                m_SelectItemID = tItemId;//存到道具編號用的
            }
            return;
        }
    }

    /// <summary>
    /// Copies the collection only when the snapshot is null, so later calls from Filter keep
    /// HeroDataChange edits. It then recomputes the row count, rebuilds the lists and writes owned
    /// / total heroes to the label.
    /// </summary>
    private void CatchAllHero()//抓拿所有人的資料
    {
        //抓取目前已收集的武將數據
        if (m_HeroDataList == null)
        {
            m_HeroDataList = new WarriorSaveData[Singleton<Warrior>.Inst.warriors.Count];
            Singleton<Warrior>.Inst.warriors.Values.CopyTo(m_HeroDataList, 0);
        }

        m_DataCount = (byte)(Singleton<Warrior>.Inst.warriors.Count / m_OneLayerCount);//資料數目除上一個拉拉車的層數 
        if (Singleton<Warrior>.Inst.warriors.Count % m_OneLayerCount > 0)//超出數量的就開一個新的拉拉車
        {
            m_DataCount++;
        }
        ResetHeroData();

        string tsend = Singleton<Warrior>.Inst.warriors.Count + "/" + Singleton<Data>.Inst.m_HeroData.Count;//收集數量
        m_HeroCount.text = tsend;
    }

    /// <summary>
    /// Creates the lists on first use, with one sect list per toggle after the first. It then
    /// clears and refills them from the snapshot. Every hero goes into m_ShowHeroList, but a hero
    /// whose sect is none of the six cases is in no sect list.
    /// </summary>
    private void ResetHeroData()//重整武將資料
    {
        if (m_ShowHeroList == null)
        {
            m_ShowHeroList = new List<WarriorSaveData>();
        }
        if (m_SaveKindList == null)
        {
            m_SaveKindList = new List<List<WarriorSaveData>>();
            for (byte i = 0; i < m_SelectMartial.Count - 1; i++)
            {
                m_SaveKindList.Add(new List<WarriorSaveData>());
            }
        }
        m_ShowHeroList.Clear();
        for (byte i = 0; i < m_SaveKindList.Count; i++)
        {
            m_SaveKindList[i].Clear();
        }
        for (byte i= 0 ; i < m_HeroDataList.Length ; i ++)
        {
            // Hero data is looked up by npcId cast to byte.
            ESect tSect = (ESect)Singleton<Data>.Inst.m_HeroData[(byte)m_HeroDataList[i].npcId].Sect;//依流派分類
            switch (tSect)
            {
                case ESect.ShiuanJianMen:
                    m_SaveKindList[0].Add(m_HeroDataList[i]);
                    break;
                case ESect.ShingTianMen:
                    m_SaveKindList[1].Add(m_HeroDataList[i]);
                    break;
                case ESect.FengYunGu:
                    m_SaveKindList[2].Add(m_HeroDataList[i]);
                    break;
                case ESect.Other:
                    m_SaveKindList[3].Add(m_HeroDataList[i]);
                    break;
                case ESect.DuLungJiau:
                    m_SaveKindList[4].Add(m_HeroDataList[i]);
                    break;
                case ESect.WuJiYiGung:
                    m_SaveKindList[5].Add(m_HeroDataList[i]);
                    break;
            }
            m_ShowHeroList.Add(m_HeroDataList[i]);
        }
    }

    /// <summary>
    /// Runs three exchange-sort passes over the entries after the team members, by exp, then by
    /// level, then by star with level as tie-break. Each pass reorders the whole range, so the
    /// final order comes from the last pass: star descending, and equal stars by level descending.
    /// For example, (star 2, lv 5) and (star 3, lv 1) end with the star 3 hero first.
    /// </summary>
    private void HeroSort(List<WarriorSaveData> hHervoList)//拿取人物並進行排序
    {
        WarriorSaveData save;
        // Entries before this index are left out of the sort.
        byte tStart = MemberBefore(hHervoList);//隊員排在前面不參與排序
        //比較經驗
        for (byte i = tStart; i < hHervoList.Count - 1; ++i)
        {
            for (int j = i + 1; j < hHervoList.Count; ++j)
            {
                if (hHervoList[i].exp < hHervoList[j].exp)
                {
                    save = hHervoList[i];
                    hHervoList[i] = hHervoList[j];
                    hHervoList[j] = save;
                }
            }
        }
        
        for (byte i = tStart; i < hHervoList.Count - 1; ++i)//比較等級
        {
            for (int j = i + 1; j < hHervoList.Count; ++j)
            {
                if (hHervoList[i].level < hHervoList[j].level)
                {
                    save = hHervoList[i];
                    hHervoList[i] = hHervoList[j];
                    hHervoList[j] = save;
                }
            }
        }
        
        for (byte i = tStart; i < hHervoList.Count - 1; ++i)//比較星級
        {
            for (int j = i + 1; j < hHervoList.Count; ++j)
            {
                if ((hHervoList[i].star < hHervoList[j].star) || ((hHervoList[i].star == hHervoList[j].star) && (hHervoList[i].level < hHervoList[j].level)))
                {
                    save = hHervoList[i];
                    hHervoList[i] = hHervoList[j];
                    hHervoList[j] = save;
                }
            }
        }
    }

    /// <summary>
    /// For each nonzero ID in team 0, moves the matching hero from any position at or after i into
    /// position i and counts the ID; the count becomes the sort start. For example, team {5, 9, 0}
    /// puts hero 5 at index 0 and hero 9 at index 1, and returns 2.
    /// </summary>
    private byte MemberBefore(List<WarriorSaveData> hHeroList)
    {
        WarriorSaveData save;
        uint[] tTheamHeroId = Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy;
        byte tTheamCount = 0;
        for (byte i = 0 ; i < tTheamHeroId.Length ; i ++)
        {
            if (tTheamHeroId[i] == 0)
            {
                continue;
            }
            tTheamCount ++;
            for (byte j = i; j < hHeroList.Count ; j ++)
            {
                if (tTheamHeroId[i] == hHeroList[j].npcId)
                {
                    save = hHeroList[j];
                    hHeroList[j] = hHeroList[i];
                    hHeroList[i] = save;
                }
            }
        }
        return tTheamCount;
    }

    /// <summary>
    /// Creates the slide helper once, then on every call passes it the panel, load count, object
    /// count and row count. It caches the change count so Update reacts only to later scrolling,
    /// then fills the first min(m_ObjInstCount, m_DataCount) rows. m_DataCount and m_ShowHeroList
    /// must already be final.
    /// </summary>
    private void OpenUISet()//開啟視窗時的設定
    {
        if (m_NewObj == null)
        {
            m_NewObj = new SlideGUI(m_ObjGrid, m_InstObj);//拉拉車的類別化
        }

        m_NewObj.InPutObjData(m_Panel, m_LoadCount, m_ObjInstCount, m_DataCount);//一些基本設置的匯入
        m_SaveLastNum = m_NewObj.m_SendChangeTimes();//抓取拉拉車的換動塊數(?)
        m_ObjList = m_NewObj.m_SendObjData();//抓取拉拉車的物件陣列

        for (int i = 0; i < m_ObjInstCount && i < m_DataCount; ++i)
        {
            m_DataIndex = i + 1;//保留上層的
            ObjUpData(i);
        }

        SlideGridState();
    }

    /// <summary>
    /// With two rows or fewer the scroll view is always disabled, whatever the argument.
    /// </summary>
    public void SlideGridState(bool iIsSlideSW = true)//拉拉車的滑動開關
    {
        if (m_DataCount > 2)
        {
            m_Panel.GetComponent<UIScrollView>().enabled = iIsSlideSW;
        }
        else
        {
            m_Panel.GetComponent<UIScrollView>().enabled = false;
        }
    }

    /// <summary>
    /// Reallocates the flags and sets only the all-sects toggle on, with the UI toggles made to
    /// match.
    /// </summary>
    private void SelectAll()//選取全部流派
    {
        m_IsSelectMartial = new bool[m_SelectMartial.Count]; 
        for (byte i = 1; i < m_SelectMartial.Count; ++i)
        {
            m_SelectMartial[i].GetComponent<UIToggle>().value = false;//把除了第一個都設定為false
            m_IsSelectMartial[i] = false;
        }
        m_IsSelectMartial[0] = true;//只有第一個是true
        m_SelectMartial[0].GetComponent<UIToggle>().value = m_IsSelectMartial[0];

    }

    /// <summary>
    /// If no sect is selected, or every sect is, the final pass of the first loop resets to all
    /// sects. For example, with 7 toggles and sects 1 to 6 all on, the count reaches 6 &gt;= 6 at i
    /// = 6. In the all path the list is rebuilt from the snapshot. Otherwise the chosen sect lists
    /// are joined in toggle order and the row count is recomputed. ReSetUI runs before OpenUISet so
    /// the slide helper starts from empty.
    /// </summary>
    private void Filter()//依選取的流派篩選武將
    {
        byte i = 1;
        byte tSelectCount = 0;
        for (; i < m_IsSelectMartial.Length; i++)
        {
            if (m_IsSelectMartial[i])
            {
                tSelectCount++;
            }
            if (tSelectCount == 0 || tSelectCount >= m_IsSelectMartial.Length - 1)
            {
                if (i >= m_IsSelectMartial.Length - 1)
                {
                    SelectAll();
                }
            }
        }

        if (m_IsSelectMartial[0])
        {
            ReSetUI();
            CatchAllHero();
            SelectAll();
            HeroSort(m_ShowHeroList);
            OpenUISet();
            return;
        }

        m_ShowHeroList.Clear();
        for (byte j = 1; j < m_IsSelectMartial.Length; j++)
        {
            if (m_IsSelectMartial[j])
            {
                for (byte k = 0; k < m_SaveKindList[j - 1].Count; k++)
                {
                    m_ShowHeroList.Add(m_SaveKindList[j - 1][k]);
                }
            }
        }

        m_DataCount = (byte)(m_ShowHeroList.Count / m_OneLayerCount);
        if (m_ShowHeroList.Count % m_OneLayerCount > 0)
        {
            m_DataCount++;
        }
        ReSetUI();
        HeroSort(m_ShowHeroList);
        OpenUISet();
    }

    /// <summary>
    /// Clicking the all toggle while it is on only re-checks it, so it cannot be switched off
    /// directly. Clicking a sect clears the all flag and flips that sect before filtering.
    /// </summary>
    public void ClickSelectBtn(GameObject Obj)
    {
        if (m_SelectMartial[0] == Obj)
        {
            if (m_IsSelectMartial[0]) 
            {
                m_SelectMartial[0].GetComponent<UIToggle>().value = m_IsSelectMartial[0];
                return;
            }
            SelectAll();
            Filter();
            return;
        }

        for (byte i = 1; i < m_SelectMartial.Count; i++)
        {
            m_SelectMartial[0].GetComponent<UIToggle>().value = false;
            m_IsSelectMartial[0] = false;
            if (m_SelectMartial[i] == Obj)
            {
                m_IsSelectMartial[i] = !m_IsSelectMartial[i];
                Filter();
                return;
            }
        }
    }

    public void ClickOK()
    {
        if (CallBack != null)
        {
            CallBack.Invoke(m_MemberID); 
            ClickClose(); 
        }
        else if (m_IsExp)
        {
            ClickClose();
        }
    }

    /// <summary>
    /// In pill mode with queued uses, it sends each use as 5/102 and clears the queue but leaves
    /// the UI open; a later call with an empty queue closes it. The pending index is cleared first
    /// because SendProtocol_5_102 drops sends while it is not -1.
    /// </summary>
    public void ClickClose()
    {
        if (m_SaveUsePillList != null && m_IsExp && m_SaveUsePillList.Count != 0)//送出暫存的道具消耗
        {
            m_SaveUsePillIndex = -1;
            for (byte i = 0; i < m_SaveUsePillList.Count; i++)
            {
                ushort tHeroId = (ushort)m_SaveUsePillList[i].m_HeroID;
                int tCount = m_SaveUsePillList[i].m_Count;
                ushort tItemId = m_SaveUsePillList[i].m_ItemID;
                SendProtocol_5_102(-1, tHeroId, tCount, tItemId);
            }
            CloseSelectItemBox(0);
            m_SaveUsePillList.Clear();
            return;
        }
        CloseSelectItemBox(0);
        UIs.CloseUI<UITeamHero>();
        ReSetUI();
        m_SelectHeroID = -1;
        m_SaveUsePillIndex = -1;
    }

    /// <summary>
    /// Both calls are skipped until OpenUISet has created the helper.
    /// </summary>
    private void ReSetUI()//重置拉拉車
    {
        if (m_NewObj != null)
        {
            m_NewObj.ResetData();
            m_NewObj.ResetUI();
        }
    }

    /// <summary>
    /// Writes the team number e_SaveEnum + 1 as a byte, then each member ID. A single-entry array
    /// is first replaced by the stored team 0 array with that hero made leader, so m_MemberID {7}
    /// with team {3, 7, 0} sends 7, 3, 0.
    /// </summary>
    private void SendProtocol_8_10()//送出目前隊伍資料給伺服器
    {
        D.Log("------------送8_10協定--------------");
        Packet rSendData = new Packet();

        rSendData.Add((byte)(e_SaveEnum + 1));//隊伍編號
        if (m_MemberID.Length == 1)
        {
            OneMemberChange(m_MemberID[0]);
        }
        for (int i = 0; i < m_MemberID.Length ; i ++)
        {
            rSendData.Add(m_MemberID[i]);//選中隊員ID
            D.Log("隊伍" + 1 +  " ; 隊員" +  i + " ; ID: " + m_MemberID[i]);
        }
        ClientSocket.Send(8, 10, rSendData);
    }

    public void ProtocolBack_8_11()
    {
        ClickClose();
    }

    /// <summary>
    /// If the hero is already in team 0 past slot 0, it swaps places with the leader; otherwise it
    /// overwrites slot 0. For example, {3, 0, 7} with hero 7 becomes {7, 0, 3}, and with hero 9
    /// becomes {9, 0, 7}. The stored array is edited in place and m_MemberID then refers to it.
    /// </summary>
    private void OneMemberChange(uint iHeroID)//只換隊長時把該武將換到第一位
    {
        uint[] tTeamHeroId = Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy;
        uint tFindId = 0;
        byte tFindIndex = 0;
        for (byte i = 0; i < tTeamHeroId.Length; i++)
        {
            if (i > 0 && tTeamHeroId[i] == iHeroID)
            {
                tFindId = tTeamHeroId[i];
                tFindIndex = i;
                break;
            }
        }
        if (tFindId > 0)
        {
            uint tLeader = tTeamHeroId[0];
            tTeamHeroId[0] = iHeroID;
            tTeamHeroId[tFindIndex] = tLeader;
        }
        else
        {
            tTeamHeroId[0] = iHeroID;
        }
        m_MemberID = tTeamHeroId;
    }

    /// <summary>
    /// iIndex picks the recycled row object and m_DataIndex picks the data row. A slot whose flat
    /// index is past the end of the list is hidden. Each filled slot has its leader mark cleared;
    /// UpSelectBox and OpenTeamHead set it again.
    /// </summary>
    private void ObjUpData(int iIndex)//當物件超出範圍時回傳數值並更新顯示
    {
        GameObject SaveObj;
        for (byte i = 0; i < m_OneLayerCount; i++)
        {
            SaveObj = m_ObjList[iIndex].GetComponent<MTeamHeroHeadobj>().m_SaveObj[i];

            MTeamHero tSelfScript = SaveObj.GetComponent<MTeamHero>();
            // For example, m_DataIndex 4, slot 2 reads entry 11, which is hidden when only 10
            // heroes are listed.
            int tDataIndex = (m_DataIndex - 1) * m_OneLayerCount + i;
            SaveObj.FindChild("Animation").gameObject.SetActive(true);
            if (m_ShowHeroList.Count < tDataIndex + 1)//假使超出範圍則物件關閉
            {
                SaveObj.SetActive(false);
            }
            else//沒超出來則更新數據
            {
                tSelfScript.m_DataIndex = tDataIndex;
                tSelfScript.m_HeroID = m_ShowHeroList[tDataIndex].npcId;

                tSelfScript.m_HeroLV.text = "[fcfad2]" + Text.Get(500039) + ":" + m_ShowHeroList[tDataIndex].level;
                D.LogWarning(m_ShowHeroList[tDataIndex].level.ToString());
                tSelfScript.m_HeroName.text = Function.GetHeroName(m_ShowHeroList[tDataIndex].npcId, true, true);
                tSelfScript.m_HeroType.text = "【" + Text.Get(Singleton<Data>.Inst.m_HeroData[(byte)m_ShowHeroList[tDataIndex].npcId].KindStrIndex) + "】";
                tSelfScript.SetHaedPic((byte)m_ShowHeroList[tDataIndex].npcId);
                tSelfScript.CloseSelectBox(false);
                tSelfScript.m_ExpObj.SetActive(false);

                tSelfScript.CloseLeader();
                tSelfScript.m_ExpObj.SetActive(true);
                tSelfScript.ShowExp(false, m_ShowHeroList[tDataIndex]);
                SaveObj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Writes the hero into the member slot whose head has its select box on. It then clears the
    /// previous selection's box in the list, marks the leader's slot and stores the new selection.
    /// </summary>
    public void UpSelectBox(ushort iHeroID)//傳出目前物件選取到的人員
    {
        OkBtn(true);
        for (byte i = 0; i < m_ControlObjIndex.Count; i++)
        {
            if (m_HeadArray[m_ControlObjIndex[i]].GetComponent<MTeamHead>().SelectBox())
            {
                m_MemberID[i] = iHeroID;
            }
        }

        for (byte i = 0; i < m_ObjList.Count; i++)
        {
            for (byte j = 0; j < m_OneLayerCount; j++)
            {
                // Skips slots whose index i * m_OneLayerCount + j is past the end of
                // m_ShowHeroList.
                if (m_ShowHeroList.Count < i * m_OneLayerCount + (j + 1))
                {
                    continue;
                }
                GameObject SaveObj = m_ObjList[i].GetComponent<MTeamHeroHeadobj>().m_SaveObj[j];
                MTeamHero tSelfScript = SaveObj.GetComponent<MTeamHero>();
                if (tSelfScript.m_HeroID == m_SelectHeroID)
                {
                    tSelfScript.CloseSelectBox(false);
                }
                if (tSelfScript.m_HeroID == m_MemberID[0])
                {
                    tSelfScript.ShowLeader();
                }
                else
                {
                    tSelfScript.CloseLeader();
                }
            }
        }
        m_SelectHeroID = (byte)iHeroID;
    }

    /// <summary>
    /// True only when the hero is a team member other than the one currently selected.
    /// </summary>
    public bool IsCheckMemder(ushort iHeroID)//取得隊員陣列
    {
        if (Array.IndexOf(m_MemberID , Convert.ToUInt16(iHeroID)) >= 0)
        {
            if (iHeroID == m_SelectHeroID)
            {
                return false;
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Needs a selection. The hero goes into the slot of the selected head (the last head with its
    /// box on, or 0 if none), and the selected ID goes into the hero's old slot. For example,
    /// members {3, 5, 7}, head 0 selected, selection 3 and hero 7 give {7, 5, 3}.
    /// </summary>
    public void ChangeMember(ushort iHeroID)//交換物件方法
    {
        OkBtn(true);
        short tSaveID = m_SelectHeroID;
        if (tSaveID < 0)
        {
            return;
        }
        int tInputIndex = Array.IndexOf(m_MemberID, Convert.ToUInt16(iHeroID));
        int tControlCount = 0;
        for (byte i = 0 ; i < m_ControlObjIndex.Count ; i ++)
        {
            if (m_HeadArray[m_ControlObjIndex[i]].GetComponent<MTeamHead>().SelectBox())
            {
                tControlCount = i;
            }
        }


        // When both IDs are 0, a message is shown instead of swapping.
        if (tInputIndex == 0 && tSaveID == 0)//防止物件都是0的無效檢查
        {
            UIs.AddCenterMessage(Text.Get(2237), false);
            return;
        }

        m_MemberID[tControlCount] = iHeroID;
        m_MemberID[tInputIndex] = Convert.ToUInt16(tSaveID);
        
        OpenTeamHead();

        D.Log(iHeroID + " 交換 " + m_SelectHeroID);
        m_SelectHeroID = (byte)iHeroID;//再重新指定物件編號
    }

    public bool IsTeamLeader(ushort iHeroId)
    {
        return iHeroId == m_MemberID[0];
    }
    /// <summary>
    /// Hero 0 is ignored. Otherwise the selection becomes 0, and every slot holding the hero has
    /// its box cleared and its member entry zeroed before the heads are redrawn.
    /// </summary>
    public void DelMember(ushort iHeroID)//刪除隊員物件
    {
        OkBtn(true);
        if (iHeroID == 0)
        {
            return;
        }

        m_SelectHeroID = 0;
        for (byte i = 0 ; i < m_ObjList.Count ; i ++)
        {
            for (byte j = 0; j < m_OneLayerCount; j++)//逐一檢查各個實例物件裡的子物件
            {
                GameObject tSObj = m_ObjList[i].GetComponent<MTeamHeroHeadobj>().m_SaveObj[j];
                if (tSObj.GetComponent<MTeamHero>().m_HeroID == iHeroID)
                {
                    tSObj.GetComponent<MTeamHero>().CloseSelectBox(false);
                    // Same boxed-ushort lookup as in ChangeMember: a -1 result here is skipped.
                    int tMemberIndex = Array.IndexOf(m_MemberID , Convert.ToUInt16(iHeroID));
                    if (tMemberIndex >= 0)
                    {
                        m_MemberID[tMemberIndex] = 0;
                    }
                    OpenTeamHead();
                }
            }
        }
    }

    /// <summary>
    /// Redraws each head from its member slot with the leader mark on slot 0, and selects the
    /// leader head when nothing is selected. It then sums Fighting over the snapshot for every
    /// nonzero member and marks the leader again in all visible list slots.
    /// </summary>
    private void OpenTeamHead()//更新隊員陣列(?)
    {
        for (byte i = 0 ; i < m_ControlObjIndex.Count ; i ++)
        {
            GameObject tObj = m_HeadArray[m_ControlObjIndex[i]];//取得物件
            MTeamHead tScript = tObj.GetComponent<MTeamHead>();//取得控制腳本

            tScript.SetHaedPic((byte)m_MemberID[i]);//更換物件頭像
            tScript.ShowLeader(i==0);//領導人判定
            tObj.SetActive(true);//顯示出來
            if (i == 0 && m_SelectHeroID == -1)
            {
                SetSelect((byte)m_MemberID[i]);
                tScript.SelectBoxOnOff(true);
            }
        }
        m_TotalFire = 0;
        for (byte i = 0; i < m_MemberID.Length; i++)
        {
            if (m_MemberID[i] == 0)
            {
                continue;
            }
            for (byte j = 0; j < m_HeroDataList.Length; j++)
            {
                if (m_HeroDataList[j].npcId == m_MemberID[i])
                {
                    m_TotalFire += m_HeroDataList[j].Fighting;
                }
            }
        } 
        m_FireLabel.text = m_TotalFire.ToString();
        for (byte i = 0; i < m_ObjList.Count; i++)//逐一更改領導人物件
        {
            for (byte j = 0; j < m_OneLayerCount; j++)
            {
                if (m_ShowHeroList.Count < i * m_OneLayerCount + (j + 1))
                {
                    continue;
                }
                GameObject tSaveObj = m_ObjList[i].GetComponent<MTeamHeroHeadobj>().m_SaveObj[j];
                MTeamHero tScript = tSaveObj.GetComponent<MTeamHero>();

                if (tScript.m_HeroID == m_MemberID[0])
                {
                    tScript.ShowLeader();
                }
                else
                {
                    tScript.CloseLeader();
                }
            }
        }
    }

    /// <summary>
    /// Clears every head's select box first. It then stores iIndex in m_SelectHeroID, unless
    /// nothing was selected and 0 is passed.
    /// </summary>
    public void SetSelect(byte iIndex)
    {
        for (byte i = 0; i < m_ControlObjIndex.Count; i++)//選到另一個隊頭物件就關掉原本的選取框
        {
            GameObject tObj = m_HeadArray[m_ControlObjIndex[i]];
            tObj.GetComponent<MTeamHead>().SelectBoxOnOff(false);
        }
        if (m_SelectHeroID == -1 && iIndex == 0)//假使沒東西則不進行操作
        {
            return;
        }
        m_SelectHeroID = iIndex;
    }

    /// <summary>
    /// True when the leader slot is empty but something is selected.
    /// </summary>
    public bool m_IsSelectLeader()
    {
        if (m_MemberID[0] == 0 && m_SelectHeroID != -1)
        {
            return true;
        }
        return false;
    }

    public void ClickBack()
    {
        ClickClose();
    }

    /// <summary>
    /// Closes the check box, then True confirms through ClickOK and False closes; other results do
    /// nothing.
    /// </summary>
    private void TeamCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)//確認視窗的回呼
    {
        UIs.CloseUI<UICheckBox>();
        D.Log("CheckBox : " + result.ToString());
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                ClickOK();
                break;
            case UICheckBox.ECheckResult.False:
                ClickClose();
                break;
            default:
                break;
        }
    }

    private void ShowCheck()//開啟確認視窗
    {
        UIs.OpenUI<UICheckBox>(new object[] { "字串1調整儲存", "字串2要不要", "字串3是", "字串4否", string.Empty, new UICheckBox.CheckCallback(TeamCheckCallback) });
    }

    /// <summary>
    /// Turns the OK button's collider on or off and switches its sprite to match. Each team edit
    /// calls it with true so OK becomes usable after a change.
    /// </summary>
    private void OkBtn(bool iIsClick = false)//關閉按鈕暨顯示設定函式
    {
        m_ClickOKObj.GetComponent<BoxCollider>().enabled = iIsClick;
        UISprite tSplite = m_ClickOKObj.FindChild("Animation/Background").GetComponent<UISprite>();
        {
            if (iIsClick)
            {
                tSplite.spriteName = "button_004_N";
            }
            else
            {
                tSplite.spriteName = "button_4or5_D";
            }
        }
    }

    public bool m_IsExpSend { get { return m_IsExp; } }

    #region 經驗丹函式
    /// <summary>
    /// Builds the pill slots once. Slot 0 is m_ShowItem and each copy steps 100 units lower, so
    /// slot 2 sits 200 below. Bag data is read only in pill mode.
    /// </summary>
    private void ExpItem(bool iIsExp = false)//經驗丹介面顯示用的
    {
        if (m_ItemArray == null)
        {
            m_ExpPill = Consts.Permanent_ExpPill_Item_Array;
            m_ItemArray = new GameObject[m_ExpPill.Length];
            for (byte i = 0; i < m_ItemArray.Length; i++)
            {
                if (i == 0)//至第一層的實例物件
                {
                    m_ItemArray[i] = m_ShowItem;
                }
                else//之後的實例物件
                {
                    GameObject tObje = NGUITools.AddChild(m_ShowItem.transform.parent.gameObject, m_ShowItem);
                    tObje.transform.localPosition = m_ShowItem.transform.localPosition;
                    m_ItemArray[i] = tObje;
                    tObje.transform.localPosition = new Vector3(tObje.transform.localPosition.x, tObje.transform.localPosition.y - 100 * i);
                    tObje.transform.GetChild(0).gameObject.SetActive(true);
                    tObje.SetActive(true);
                }
            }
        }
        if (iIsExp)
        {
            CatchItem();
            ShowExpItem();
        }

    }

    /// <summary>
    /// Rebuilds the merged list from the whole bag on every call, then sorts the packed entries by
    /// ascending itemId; the inner loop stops at the first null. For example, {30, 10, null}
    /// becomes {10, 30, null}. m_ExpPill must already be set by ExpItem.
    /// </summary>
    public void CatchItem()
    {
        List<MyBagItem> tmBagItems = Singleton<Bag>.Inst.bags;
        if (m_ExpPillItem == null)
        {
            m_ExpPillItem = new ItemSaveData[m_ExpPill.Length];
        }
        m_ExpPillItem = new ItemSaveData[m_ExpPill.Length];

        byte tmCount = 0;
        // Several bag stacks of the same pill are added into one entry, so there is at most one
        // entry per pill type.
        for (ushort i = 0; i < tmBagItems.Count; i++)
        {
            if ( Array.IndexOf(m_ExpPill , tmBagItems[i].item.itemId) >= 0)
            {
                byte tFound = 0;
                while (tFound < tmCount && m_ExpPillItem[tFound].itemId != tmBagItems[i].item.itemId)
                {
                    tFound++;
                }
                if (tFound < tmCount)
                {
                    m_ExpPillItem[tFound].stackCount += tmBagItems[i].item.stackCount;
                    continue;
                }
                if (m_ExpPillItem[tmCount] == null)
                {
                    m_ExpPillItem[tmCount] = new ItemSaveData();
                }
                m_ExpPillItem[tmCount].itemId = tmBagItems[i].item.itemId;
                m_ExpPillItem[tmCount].stackCount = tmBagItems[i].item.stackCount;
                tmCount ++;
            }
        }
        ItemSaveData tSaveData = new ItemSaveData();

        for (byte i = 0; i < m_ExpPillItem.Length - 1; i++)
        {
            for (byte j = Convert.ToByte(i+1); j < m_ExpPillItem.Length; j++)
            {
                if (m_ExpPillItem[j] == null)
                {
                    break;
                }
                if (m_ExpPillItem[i].itemId > m_ExpPillItem[j].itemId)
                {
                    tSaveData = m_ExpPillItem[i];
                    m_ExpPillItem[i] = m_ExpPillItem[j];
                    m_ExpPillItem[j] = tSaveData;
                }
            }
        }
        for (byte i = 0; i < m_ExpPillItem.Length; i++)
        {
            if (m_ExpPillItem[i] == null)
            {
                break;
            }
            D.Log(m_ExpPillItem[i].itemId);
        }
    }

    /// <summary>
    /// Rescans the bag on each read. Because entries are packed and sorted, a valid first entry
    /// means at least one pill is held.
    /// </summary>
    public bool m_IsHaveExpPill//傳出有無道具
    {
        get
        {
            CatchItem();
            if (m_ExpPillItem.Length > 0 && m_ExpPillItem[0] != null && m_ExpPillItem[0].itemId > 0)//如果經驗丹陣列大於零則說明有
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Fills each pill slot from the entry with the same index. An empty slot that held the
    /// selection box passes the selection to entry 0, and an empty entry 0 clears the selection. A
    /// filled slot shows icon and count; with nothing selected, slot 0 is chosen. The chosen pill
    /// ID is pushed to all hero slots after each slot.
    /// </summary>
    public void ShowExpItem()//顯示道具 並使用道具
    {
        if (m_ExpPillItem.Length == 0)
        {
            m_SelectItemID = -1;
        }
        for (byte i = 0; i < m_ItemArray.Length; i++)
        {
            MTeamHead tScript = m_ItemArray[i].GetComponent<MTeamHead>();
            if (m_ExpPillItem[i] == null)
            {
                if (tScript.IsSelectItemBox() && m_ExpPillItem[0] != null)
                {
                    m_SelectItemID = m_ExpPillItem[0].itemId;
                    m_ItemArray[0].GetComponent<MTeamHead>().SelectItemBox(true);
                }
                if (i == 0 && m_ExpPillItem[i] == null)
                {
                    m_SelectItemID = -1;
                }
                UpAllObjItemID();
                tScript.SetItemPic(0, 1);
                tScript.ShowItemLabel(false);
            }
            else 
            {
                if (m_ExpPillItem[i] == null)
                {
                    break ;
                }
                tScript.SetItemPic(Convert.ToUInt16(m_ExpPillItem[i].itemId), m_ExpPillItem[i].stackCount);
                if (tScript.IsSelectItemBox())
                {
                    m_SelectItemID = m_ExpPillItem[i].itemId;
                }
                tScript.ShowItemLabel(true);
                if (m_SelectItemID == -1 && i == 0)
                {
                    m_SelectItemID = m_ExpPillItem[i].itemId;
                    tScript.SelectItemBox(true);
                }
                else if (m_SelectItemID == m_ExpPillItem[i].itemId)
                {
                    tScript.SelectItemBox(true);
                }
                UpAllObjItemID();
            }
        }
    }

    /// <summary>
    /// Lowers the selected pill's local count, capped at its stack; a stack of 3 asked for 5 drops
    /// to 0. An entry that reaches 0 is removed, the entries are packed and the slots are redrawn.
    /// Only the local copy changes; the server is told through 5/102.
    /// </summary>
    public void ExpPillCountSub(int iPillcount)//(?)
    {
        int tSaveIndex = -1;
        if (m_SelectItemID <= 0 )
        {
            return;
        }

        for (byte i = 0; i < m_ExpPillItem.Length; i++)//計算道具數量
        {
            if (m_ExpPillItem[i] == null)
            {
                continue;
            }
            if (m_ExpPillItem[i].itemId == m_SelectItemID)
            {
                tSaveIndex = i;
                break;
            }
        }

        if (tSaveIndex >= 0)
        {
            if (m_ExpPillItem[tSaveIndex].stackCount < iPillcount)
            {
                iPillcount = m_ExpPillItem[tSaveIndex].stackCount;
            }
            m_ExpPillItem[tSaveIndex].stackCount = (ushort)(m_ExpPillItem[tSaveIndex].stackCount - iPillcount);
        }
        else
        {
            return;
        }

        if (m_ExpPillItem[tSaveIndex].stackCount <= 0)
        {
            m_ExpPillItem[tSaveIndex] = null;
        }

        // Each null entry pulls in the next non-null entry after it, so {A, null, C} becomes {A,
        // C, null}. This packing only happens with more than 2 entries.
        for (byte i = 0; i < m_ExpPillItem.Length - 1 ; i ++)
        {
            if (m_ExpPillItem[i] == null && m_ExpPillItem.Length > 2)
            {
                for (int j = i + 1; j < m_ExpPillItem.Length; j ++)
                {
                    if (m_ExpPillItem[j] != null)
                    {
                        m_ExpPillItem[i] = m_ExpPillItem[j];
                        m_ExpPillItem[j] = null;
                        break;
                    }
                }
            }
        }
        ShowExpItem();
    }

    /// <summary>
    /// Returns the smaller of the request and the selected pill's stack, for example 2 for a stack
    /// of 2 asked for 5. It returns 0 when no pill is selected or the pill is not held.
    /// </summary>
    public int EnoughPill(int iPillCount)//計算有無道具(?)
    {
        if (m_SelectItemID <= 0)
        {
            return 0;
        }
        int tSaveIndex = -1;

        for (byte i = 0; i < m_ExpPillItem.Length; i++)
        {
            if (m_ExpPillItem[i] == null)
            {
                continue;
            }
            if (m_ExpPillItem[i].itemId == m_SelectItemID)
            {
                tSaveIndex = i;
                break;
            }
        }

        if (tSaveIndex >= 0)
        {
            if (m_ExpPillItem[tSaveIndex].stackCount < iPillCount)
            {
                return m_ExpPillItem[tSaveIndex].stackCount;
            }
            return iPillCount;
        }
        return 0;
    }

    /// <summary>
    /// Every slot of every row gets the ID, hidden slots included.
    /// </summary>
    private void UpAllObjItemID()//更新所有道具ID
    {
        for (byte i = 0; i < m_ObjList.Count; i++)//逐一傳送道具ID
        {
            for (byte j = 0; j < m_OneLayerCount; j++)
            {
                GameObject tSaveObj = m_ObjList[i].GetComponent<MTeamHeroHeadobj>().m_SaveObj[j]; 
                tSaveObj.GetComponent<MTeamHero>().GetItemID(m_SendItemID);
            }
        }
    }

    /// <summary>
    /// Clears every pill box. A nonzero ID becomes the selection and is pushed to the heroes; 0
    /// only clears the boxes.
    /// </summary>
    public void CloseSelectItemBox(ushort iItemId = 0)//道具箱子顯示關閉的
    {
        for (byte i = 0; i < m_ItemArray.Length; i++)//傳入道具編號
        {
            if (m_ItemArray[i] != null)
            {
                m_ItemArray[i].GetComponent<MTeamHead>().SelectItemBox(false);
            }
        }
        if (iItemId == 0)
        {
            return;
        }
        m_SelectItemID = iItemId;
        UpAllObjItemID();
    }

    /// <summary>
    /// Does nothing until ExpItem has built the slots.
    /// </summary>
    private void ExpShowHide(bool iIsShowHide)//經驗丹介面顯示關閉函式
    {
        if (m_ItemArray != null)
        {
            for (byte i = 0; i < m_ItemArray.Length; i++)
            {
                m_ItemArray[i].SetActive(iIsShowHide);
            }
        }
    }

    public ushort m_SendItemID//傳出道具ID
    {
        get
        {
            if (m_SelectItemID > 0)
            {
                return Convert.ToUInt16(m_SelectItemID);
            }
            return 0;
        }
    }
    #endregion

    #region 經驗丹結構

    /// <summary>
    /// Created by SavePillList on first use and emptied on open and after ClickClose sends.
    /// </summary>
    private List<SUseExpPill> m_SaveUsePillList;//存儲道具消耗用的List
    /// <summary>
    /// Flat hero index of a slot send still waiting for its reply, or -1.
    /// </summary>
    public  int m_SaveUsePillIndex = - 1;//暫存考參丸用的Index
    /// <summary>
    /// Sends item ID, count and hero ID as ushorts. It is skipped while a slot send is waiting,
    /// when neither a selected nor a given item exists, or when the hero is at max level. A slot
    /// send (iObjIndex != -1) records the wait and always sends the selected pill. iObjIndex /
    /// m_OneLayerCount picks the row object and the remainder picks the slot, so 4 gives row 1,
    /// slot 1.
    /// </summary>
    public void SendProtocol_5_102(int iObjIndex = -1 ,ushort iHeroId = 0, int iCount = 1, ushort iItemID = 0)//送道具圖ID出去，還有英雄ID，數量
    {
        // While a send from a hero slot is still pending, further sends are dropped; ClickClose
        // clears the pending index before its batched sends.
        if (m_SaveUsePillIndex != -1)//防止封包還沒回來時又按一個
        {
            D.Log("協定沒回來");
            return;
        }
        if (m_SelectItemID <= 0 && iItemID <= 0)//防止送出來的道具ID會小於一
        {
            D.Log("沒東西了");
            if (iObjIndex != -1)
            {
                GameObject tSaveObj = m_ObjList[iObjIndex / m_OneLayerCount].GetComponent<MTeamHeroHeadobj>().m_SaveObj[iObjIndex % m_OneLayerCount];
                tSaveObj.GetComponent<MTeamHero>().ShowCenterMeg();
            }
            return;
        }

        WarriorSaveData tSaveData = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(iHeroId));
        if (tSaveData.level >= Consts.Role_LvMax)//判定人物等級
        {
            UIs.AddCenterMessage(string.Format(Text.Get(2240)), false);
            D.Log("GGininDer");
            return;
        }
        if (iObjIndex != -1)
        {
            m_SaveUsePillIndex = iObjIndex;
            iItemID = m_SendItemID;
        }

        D.Log("------------送5_102協定--------------");
        Packet tSendPacket = new Packet();
        tSendPacket.Add(iItemID);//取得道具ID
        tSendPacket.Add((ushort)iCount);//取得送出數量 預設為一顆
        tSendPacket.Add(iHeroId);//取得英雄ID
        ClientSocket.Send(5, 102, tSendPacket);
        D.Log("物品ID {0} 物品數量 {1} 俠客ID {2}" , m_SelectItemID , 1 , (uint)iHeroId);
    }

    /// <summary>
    /// Closing here sends any queued uses, or closes the UI when none are left.
    /// </summary>
    public void ProtocolBack_3_0_24()//傳入道具
    {
        ClickClose();
        D.Log("俠客更新");
    }

    /// <summary>
    /// Sets the collider of every visible slot except iObj; the default false blocks all the
    /// others.
    /// </summary>
    public void ElseHoerColliderSW(GameObject iObj , bool iIsSW = false)
    {
        for (byte i = 0; i < m_ObjList.Count; i++)
        {
            for (byte j = 0; j < m_OneLayerCount; j++)
            {
                if (m_ShowHeroList.Count < i * m_OneLayerCount + (j + 1))
                {
                    continue;
                }
                GameObject tSaveObj = m_ObjList[i].GetComponent<MTeamHeroHeadobj>().m_SaveObj[j];
                BoxCollider tSaveBox = tSaveObj.GetComponent<BoxCollider>();
                if (iObj != tSaveBox.gameObject)
                {
                    tSaveBox.enabled = iIsSW;
                }
            }
        }
    }

    /// <summary>
    /// Ignores any zero argument. A use with the same item and hero as a queued one adds to its
    /// count, so (A, 2, H) then (A, 3, H) gives one entry of 5. Anything else is appended.
    /// </summary>
    public void SavePillList(ushort iItemID = 0 , ushort iCount = 0 , uint iHeroID = 0)
    {
        if (iItemID == 0 || iCount == 0 || iHeroID == 0)
        {
            D.Log("沒有直怎麼進來的~");
            return;
        }

        if (m_SaveUsePillList == null)
        {
            m_SaveUsePillList = new List<SUseExpPill>();
        }

        #region 暫時做法
        SUseExpPill tSavePill = new SUseExpPill();
        tSavePill.m_ItemID = iItemID;
        tSavePill.m_Count = iCount;
        tSavePill.m_HeroID = iHeroID;

        D.Log("有存啦");
        for (byte i = 0; i < m_SaveUsePillList.Count; i++)
        {
            if (m_SaveUsePillList[i].m_ItemID == iItemID)
            {
                if (m_SaveUsePillList[i].m_HeroID == iHeroID)
                {
                    SUseExpPill tSaveData = m_SaveUsePillList[i];
                    tSaveData.m_Count += iCount;
                    m_SaveUsePillList[i] = tSaveData;
                    return;
                }
            }
            continue;
        }
        m_SaveUsePillList.Add(tSavePill);
        #endregion
    }

    /// <summary>
    /// Writes the new level and exp into the matching snapshot entry; nothing happens when no entry
    /// matches. Lists and row objects are not redrawn here.
    /// </summary>
    public void HeroDataChange(ushort iHeroID , ushort iHeroLV , uint iHeroExp)
    {
        for (byte i = 0; i < m_HeroDataList.Length; i++)
        {
            if (iHeroID == m_HeroDataList[i].npcId)
            {
                WarriorSaveData tSaveData = new WarriorSaveData();
                tSaveData = m_HeroDataList[i];
                tSaveData.level = iHeroLV;
                tSaveData.exp = iHeroExp;
                m_HeroDataList[i] = tSaveData;
                break;
            }
            continue;
        }
        D.Log("說好的做好做滿呢");
    }
    #endregion

    /// <summary>
    /// Each frame the helper refreshes and reports its data row. When its change count rises,
    /// object (count - 1) % m_ObjInstCount is refilled; when it falls, object count %
    /// m_ObjInstCount is refilled. With 9 objects, going from 9 to 10 and going from 10 to 9 both
    /// refill object 0.
    /// </summary>
    private void Update()
    {
        if (m_NewObj != null)//懸浮裝置資料更新
        {
            m_NewObj.ReData();
            m_DataIndex = m_NewObj.m_SendIndex();
            if (m_NewObj.m_SendChangeTimes() > m_SaveLastNum)
            {
                ObjUpData((m_NewObj.m_SendChangeTimes() - 1) % m_ObjInstCount);
                m_SaveLastNum = m_NewObj.m_SendChangeTimes();
            }
            else if (m_NewObj.m_SendChangeTimes() < m_SaveLastNum)
            {
                ObjUpData(m_NewObj.m_SendChangeTimes() % m_ObjInstCount);
                m_SaveLastNum = m_NewObj.m_SendChangeTimes();
            }
        }
    }

    /// <summary>
    /// Presses and releases the second slot of the first row object, so rows must already be built.
    /// </summary>
    public void ExpPillGuide()//新手引導時模擬點擊武將
    {
        GameObject tSaveObj = m_ObjList[0].GetComponent<MTeamHeroHeadobj>().m_SaveObj[1];
        MTeamHero tScript = tSaveObj.GetComponent<MTeamHero>();
        tScript.OnPressHero();
        tScript.OnReleaseHero();
    }
}
