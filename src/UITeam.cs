/*
 * Runs the team-editing screen. It takes a mode, a starting member list and an optional callback,
 * and lets the player fill team slots from a scrolling grid of owned heroes. On confirmation it
 * either sends the team to the server or passes it back through the callback. OnOpenUI runs a
 * fixed order: LoadParam, then LeftSetting (sizes and copies the working team m_SaveMemberArray),
 * then CatchAllHero and HeroSort (build the member-first hero list), then OpenUISet (fills the
 * recycled grid rows that Update keeps refreshing), then DefaultSelect. Slots are numbered
 * team*3+slot across up to three small teams of three, with m_NowSelectSmallTeam and
 * m_NowSelectModelMemberIndex tracking the visible team and the selected slot, where -1 means
 * none. In Transport mode the slot selection and team display come from the Transport singleton
 * and UITransport instead of the 3D models.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 隊員編排介面，連通函數可以參考<see cref="ETeamIndex"/>和陣列ETeam
/// </summary>

#region 備註
/*
 *目前主要隊伍陣列設置用的是ushort,
 *選單ugui用的是uint升序,
 *內容丟到panel用的是WarriorSaveData
 *各自id的方式不同,
 *勿粗心
*/
#endregion

public class UITeam : UIController
{
	/// <summary>
	/// Receives the working team array (m_SaveMemberArray) when a callback mode confirms, or when a
	/// WorldBoss team is saved in ProtocolBack_CloseUI.
	/// </summary>
	public delegate void TeamCallback(uint[] Team);
    /// <summary>
    /// One hero cell of the grid. OnLoadComplete reuses it as the first cell of the row template
    /// and clones it m_LineMaxCount times along X.
    /// </summary>
    public GameObject m_HeadObj;
    /// <summary>
    /// Row template for the scrolling grid. OnLoadComplete attaches MTeam2Dobj to it so each row
    /// can reach its four cells.
    /// </summary>
    public GameObject m_Instobj;
    public Transform m_Panel;
    public UIGrid m_ObjGrid;
    /// <summary>
    /// Entry 0 is the "all" toggle and each later entry is one sect toggle. ResetHeroData fills
    /// sect lists up to index 5, so this list needs at least seven entries.
    /// </summary>
    public List<GameObject> m_SelectMartial;
    /// <summary>
    /// m_ModelList, m_SelectBtn, m_SelectLight and m_HeroName are used as parallel arrays indexed
    /// by the slot position inside the visible small team.
    /// </summary>
    public UnityEngine.Transform[] m_ModelList;
    public UnityEngine.GameObject[] m_SelectBtn;
    public UnityEngine.GameObject[] m_SelectLight;
    public UILabel[] m_HeroName;
    public GameObject m_SmallTeamObj;
    public GameObject m_SmallHeadObj;
    public UILabel m_TeamTotalFire;
    public GameObject m_LeaderPic;
    public UILabel m_OKLabel;
    public UILabel m_Label_Addition;
    public GameObject m_ClickOKObj;
    public UILabel m_HeroCount;
    public GameObject m_3DModelObj;
    public GameObject m_LeaderSupObj;
    public GameObject m_AllSmallTeamObj;
    public GameObject m_BackObj;

    private SlideGUI m_NewObj;                                                      //拉照片
    private List<GameObject> m_ObjList;                                             //拉照片
    /// <summary>
    /// Cells per grid row. Every row/cell index calculation divides or multiplies by this value.
    /// </summary>
    private const byte m_LineMaxCount = 4;                                          //拉照片行數
    private const byte m_ObjXDistance = 0x67;                                       //拉照片距離
    /// <summary>
    /// Passed to SlideGUI.InPutObjData together with m_ObjInstCount and m_DataCount.
    /// </summary>
    private int m_LoadCount = 3;                                                    //開啟時讀取obj數量(要因人數改變,最低3,因為center on child)                  
    /// <summary>
    /// One-based data row that ObjUpData writes into the next refreshed row object. OpenUISet sets
    /// it and Update takes it from SlideGUI.
    /// </summary>
    private int m_DataIndex;                                                        //下個會放置obj資料位置
    /// <summary>
    /// Number of reusable row objects. OpenUISet fills at most this many rows, and Update maps
    /// SlideGUI's change count onto a row with modulo this value.
    /// </summary>
    private int m_ObjInstCount = 9;                                                 //數個創建=倒數7個obj,個數倒數幾個封包，count改變地方6個
    /// <summary>
    /// Last change count read from SlideGUI. Update compares it with the new count to see whether
    /// the grid moved forward or backward.
    /// </summary>
    private int m_SaveLastNum;                                                      //上次創建到第幾個
    private bool m_IsUpdateSW;                                                      //拉照片是否開啟
    /// <summary>
    /// Number of grid rows, rounded up. CatchAllHero and Filter recompute it, so the initial value
    /// only matters before the first open.
    /// </summary>
    private byte m_DataCount = 85;                                                  //全部英雄數量/行數                   
    private const byte m_SmallPicCount = 3;                                         //小頭像張數

    /// <summary>
    /// Snapshot of all owned warriors. It is taken once per opening because OnCloseUI sets it back
    /// to null, and model, name and total-power lookups all search it.
    /// </summary>
    private WarriorSaveData[] m_HeroDataList;                                       //創各式列表
    /// <summary>
    /// The list the grid shows. It holds every hero or only the heroes of the checked sects, in
    /// HeroSort order.
    /// </summary>
    private List<WarriorSaveData> m_ShowHeroList;
    /// <summary>
    /// One list per sect toggle. Index i holds the heroes for toggle i+1.
    /// </summary>
    private List<List<WarriorSaveData>> m_SaveKindList;
    /// <summary>
    /// Parallel to m_SelectMartial. Index 0 is the "all" flag.
    /// </summary>
    private bool[] m_IsSelectMartial;

    private TeamCallback CallBack;
    /// <summary>
    /// Only meaningful when e_ArenaKind is Non. That mode sends protocol 8_10 with this value.
    /// </summary>
    private ETeamIndex e_Stagkind;                                                  //判斷那次送封包
    /// <summary>
    /// Non means main-line editing. Any other value picks the arena, boss or event branch in
    /// ExitArena, LeftSetting and the grid decorations.
    /// </summary>
    private EOtherTeamIndex e_ArenaKind;                                            //判斷那次送封包
    /// <summary>
    /// Member ids as received from the caller. LeftSetting copies them into m_SaveMemberArray, and
    /// all edits go to that copy.
    /// </summary>
    private uint[] m_MemberArray;
    /// <summary>
    /// Working team being edited, one id per slot, where 0 is an empty slot. Its length is the team
    /// size chosen in LeftSetting.
    /// </summary>
    private uint[] m_SaveMemberArray;                                               //記錄更換過的隊員
    /// <summary>
    /// Team size from LeftSetting. LeftSmallHeadPic and the guide helpers use it to size or fill
    /// the team.
    /// </summary>
    private byte m_TeamCountKind;                                                   //只存取隊員數量

    #region 頭像
    /// <summary>
    /// One ModelController per model slot. BuildModel creates each one on first use.
    /// </summary>
    private ModelController[] m_ModelController;
    /// <summary>
    /// Position (0..2) of the selected slot inside the visible small team. It indexes m_ModelList,
    /// m_ModelController and m_HeroName.
    /// </summary>
    private byte m_NowSelectModelIndex;
    #endregion

    #region 左欄位小頭像
    private const byte m_SmallTeamCount = 3;
    private const ushort m_SmallTeamXDistance = 0xB4;
    private const ushort m_SmallHeadXDistance = 0x37;
    /// <summary>
    /// The three small-team groups made by ObjIns in OnLoadComplete. Each group carries an
    /// MHeadTeam component.
    /// </summary>
    private GameObject[] m_SmallTeamArray;
    private GameObject[] m_SmallHeadPicArray;
    private GameObject[] m_SmallHeadArray;
    /// <summary>
    /// Visible small team (0..2), or -1 when none is shown. ClickSmallHeadPic only acts when the
    /// clicked team differs from this value, which is why ResetUI and OnCloseUI set it back to -1.
    /// </summary>
    private int m_NowSelectSmallTeam = -1;
    /// <summary>
    /// Flat slot index team*3+slot of the selected member, or -1 when none is selected.
    /// </summary>
    private int m_NowSelectModelMemberIndex = -1;
    /// <summary>
    /// Hero frame objects for the nine left slots. BuildHeroPic creates them lazily.
    /// </summary>
    private GameObject[] m_InsPicObj;
    #endregion

    #region 戰力與右邊頭像選擇
    /// <summary>
    /// Hero id of the highlighted grid cell. ObjUpData uses it to re-highlight the cell when a row
    /// is recycled.
    /// </summary>
    private ushort m_SelectHeroID = 0;
    private uint m_SaveNowFire;
    /// <summary>
    /// When false, TotalFire does not play the number effect. OnOpenUI keeps it false until the
    /// first total is shown.
    /// </summary>
    private bool m_IsEffect;
    /// <summary>
    /// Scale given to each left-side hero frame in BuildHeroPic.
    /// </summary>
    private Vector2 m_SizeReduce = new Vector2(0.6f, 0.6f);
    #endregion

    #region 陣行商城
    /// <summary>
    /// Recorded hero ids taken from Transport in HeroSort. In Transport mode these heroes are moved
    /// to the grid's end, shown as bought, and skipped by the one-key fill.
    /// </summary>
    private List<ushort> m_TransportTeamList;
    /// <summary>
    /// Taken from Transport on every MemberBefore call. In Transport mode this hero is highlighted
    /// as recommended and placed ahead of the others.
    /// </summary>
    private ushort m_CurPointHeroId = 0; // 路徑點選的目標英雄
    #endregion

    #region 幫會副本
    private GameObject m_GuildSelectHeroObj;
    private ushort m_GuildSelectHeroID;
    #endregion

    public bool m_IsOneKey;
    public List<ushort> m_FireTeam;
    /// <summary>
    /// IntoUISet records the panel position and clip offset the first time and restores them on
    /// later openings.
    /// </summary>
    private Vector2 m_Position;   //保存正確的Position
    private Vector2 m_Offset;     //保存正確的Offset

    #region property
    public byte m_GetNowSelectIndex
    {
        // In Transport mode the selected slot comes from Transport. In every other mode it comes from
        // this screen's member index.
        get { return e_ArenaKind != EOtherTeamIndex.Transport ?  (byte)this.m_NowSelectModelMemberIndex : (byte)Singleton<Transport>.Inst.m_CurSeletIndex; }
    }

    /// <summary>
    /// Write-only access to m_SelectHeroID, the id ObjUpData compares against when it marks the
    /// highlighted cell.
    /// </summary>
    public ushort m_SetSelectHeroID
    {
        set { m_SelectHeroID = value; }
    }
    #endregion

    /// <summary>
    /// Component on each grid row object. It holds that row's m_LineMaxCount cell objects in
    /// left-to-right order.
    /// </summary>
    class MTeam2Dobj : MonoBehaviour
    {
        public GameObject[] m_SaveObj;
    }

    #region Open/Close UI, OnLoadComplete, LoadParam

	/// <summary>
	/// Builds the grid row template once, then creates the three small-team groups and collects
	/// their nine heads into flat arrays indexed team*3+slot.
	/// </summary>
	protected override void OnLoadComplete()
    {
        base.OnLoadComplete();
        this.m_Instobj.AddComponent<MTeam2Dobj>();
        this.m_Instobj.GetComponent<MTeam2Dobj>().m_SaveObj = new GameObject[(int)m_LineMaxCount];
        // The row template gets m_LineMaxCount cells spread along X, and every row object cloned
        // from it later carries the same layout.
        this.m_Instobj.GetComponent<MTeam2Dobj>().m_SaveObj = this.ObjIns(this.m_HeadObj, (int)m_LineMaxCount, m_ObjXDistance, "X");

        this.m_ModelController = new ModelController[this.m_ModelList.Length];

        this.m_SmallTeamArray = this.ObjIns(this.m_SmallTeamObj, m_SmallTeamCount, m_SmallTeamXDistance, "X");                  //產生三個小隊長obj
        this.m_SmallHeadPicArray = new GameObject[m_SmallTeamCount * m_SmallTeamCount];                                         //存取所有小隊小頭像pic
        this.m_SmallHeadArray = new GameObject[m_SmallTeamCount * m_SmallTeamCount];                                            //存pic + particle + label
        this.m_InsPicObj = new GameObject[m_SmallTeamCount * m_SmallTeamCount];                      //存放左側pic
        for (byte teamLableIndex = 0; teamLableIndex < m_SmallTeamCount; teamLableIndex++)
        {
            for (byte sameTeamIndex = 0; sameTeamIndex < m_SmallTeamCount; sameTeamIndex++)
            {
                // Flat slot index: for example team 1, head 2 gives 1*3+2 = 5.
                int AryIndex = teamLableIndex * m_SmallTeamCount + sameTeamIndex;
                MHeadTeam m_XHeadTeam = this.m_SmallTeamArray[teamLableIndex].GetComponent<MHeadTeam>();
                this.m_SmallHeadPicArray[AryIndex] = m_XHeadTeam.m_InstObj(m_SmallTeamCount, teamLableIndex)[sameTeamIndex];
                this.m_SmallHeadArray[AryIndex] = m_XHeadTeam.m_InstObj(m_SmallTeamCount, teamLableIndex)[sameTeamIndex];
            }
        }
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // Unless this screen's own object is one of m_SelectBtn, no button matches here. Every
        // select light is then turned off and the selection indices are left as they were.
        this.ClickSelectModelBtn(this.gameObject); // 預設先點選助戰武將LeftHeadBTN
        UIs.current.m_UILightController.SetUILight(this.transform, 0.75f, 0.0f, 200, 0.5f, Consts.UILightColor_Yellow);
        this.LoadParam(paramList);                 // 讀取傳入值
        // The later steps need a non-empty starting team.
        if (this.m_MemberArray.Length <= 0)
        {
            D.LogError("沒有隊伍成員進來編輯?");
            this.Click_Back();
            return;
        }
        // Must run after LoadParam, since it reads m_MemberArray, and before anything that reads
        // m_SaveMemberArray, which it creates here.
        this.LeftSetting(this.e_Stagkind, this.e_ArenaKind);               // 根據陣行種類左側隊伍數量顯示，編號
        // 英雄和隊長處理部分
        this.CatchAllHero();                                               // 抓取符合隊伍數量的英雄技能書
        // Moves current members to the front and orders the rest, so the first grid rows show the
        // team.
        this.HeroSort(this.m_ShowHeroList);                                // 根據登錄相關排列英雄
        this.SelectAll();                                                  // 掃英雄列最上面的掃描所有
        this.OpenUISet();                                                  // 開啟UI

        this.m_IsUpdateSW = true;                                          // 拉照片
        this.m_IsEffect = false;                                           // 數字時特效跑動，開啟介面時直接顯示，所以時才會讓一開始時数字不跑動
		RenderSettingsController.SetRender(ERenderKind.UI3D, EQuality.None, eWeatherType.None);
        // Passing the array makes DefaultSelect choose the first empty slot, or slot 0 when the
        // team is full.
        this.DefaultSelect(this.m_SaveMemberArray);                        // 預設顯示第一位隊員

        // 立即顯示左側隊員資料
        this.LeftSmallHeadPic();                                           // 小頭像
        // m_IsEffect is still false here, so the total appears without the number effect.
        this.m_TeamTotalFire.text = this.TotalFire(false).ToString();      // 戰力
        // TotalFire has just enabled the OK button. This call turns it back off, except in the
        // modes OkBtn forces on, until a member change enables it again.
        OkBtn(false);        //立即判斷有沒有隊長
        this.SetTeamLeaderSkillInfo();
        m_IsEffect = true;
        base.OnOpenUI(callByPrevius, paramList);
        // 新手教學檢查
        Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, 6, (ushort)e_ArenaKind);
    }

    #endregion

    #region Event Handler

    //計算陣列後產生物品
    private  GameObject[] ObjIns(GameObject iObj, byte iCount, ushort iDistance, string iStrXY)
    {
        // Index 0 is the template object itself. Each later object is a clone added under the
        // template's parent and shifted by iDistance times its index along X when iStrXY is "X",
        // otherwise along Y. For example, a count of 3 with distance 180 gives offsets 0, 180 and
        // 360. Objects are named "1", "2" and so on by position.
        GameObject[] ObjAry = new GameObject[iCount];
        for (byte byIndex = 0; byIndex < iCount; byIndex++)
        {
            if (byIndex == 0)
            {
                iObj.name =( byIndex + 1).ToString();
                ObjAry[byIndex] = iObj;
            }
            else
            {
                GameObject prefabObj = NGUITools.AddChild(iObj.transform.parent.gameObject, iObj);
                prefabObj.name = ((byIndex + 1)).ToString();
                ObjAry[byIndex] = prefabObj;
                if (iStrXY == "X")
                {
                    prefabObj.transform.localPosition = new Vector2(iObj.transform.localPosition.x + (iDistance * byIndex), iObj.transform.localPosition.y);
                }
                else
                {
                    prefabObj.transform.localPosition = new Vector2(iObj.transform.localPosition.x, iObj.transform.localPosition.y + (iDistance * byIndex));
                }
            }
        }
        return ObjAry;
    }

    public void Click_Back()
    {
        // The state resets (selection indices, grid, snapshot, blood data) happen in OnCloseUI.
        UIs.CloseUI<UITeam>();
        D.Log("返回");
    }

    public void Click_OK()
    {
        // Slot 0 is the leader. An empty leader stops confirmation with a message, and nothing is
        // sent or called back.
        if (this.m_SaveMemberArray[0] <= 0)
        {
            UIs.AddCenterMessage(Text.Get(2237) , false);
            return;
        }
        // A main-line mode (Non) always ends in protocol 8_10. Every other mode goes through
        // ExitArena.
        if (this.e_ArenaKind == EOtherTeamIndex.Non)
        {
            ExitCallBack(this.e_Stagkind);
        }
        else
        {
            ExitArena(this.e_ArenaKind);
        }
        D.Log("確定陣行");
    }


    //確定陣容，退出
    private void ExitCallBack(ETeamIndex iEKind)
    {
        // With a callback, the callback receives the team and the screen closes first. Protocol
        // 8_10 is still sent afterwards in every case.
        if (CallBack != null)
        {
            this.CallBack.Invoke(m_SaveMemberArray); // 保存資料
            UIs.CloseUI<UITeam>();
        }
        switch (iEKind)
        {
            case ETeamIndex.Stage:
                SendProtocol_8_10();
                break;
            case ETeamIndex.AtkCity:
                SendProtocol_8_10();
                break;
            case ETeamIndex.BattleWL:
                // For BattleWL a one-member team is widened to three slots before sending, for
                // example [7] becomes [7,0,0]. The callback above has already received the
                // one-element array.
                if (m_SaveMemberArray.Length == 1)
                {
                    uint HeroID = m_SaveMemberArray[0];
                    m_SaveMemberArray = new uint[3];
                    m_SaveMemberArray[0] = HeroID;
                }
                SendProtocol_8_10();
                break;
            default:
                SendProtocol_8_10();
                break;
        }
    }

    //若從其他地方讀取此介面，若不是助教編制，只更改助教
    private void OneMemberChange(uint iHeroID)
    {
        // Works directly on the array held by deploy team 0, so the swap below also changes that
        // array, and m_SaveMemberArray ends up referring to it. If iHeroID is already a non-leader
        // member it trades places with the leader: [5,9,3] with id 3 becomes [3,9,5]. Otherwise it
        // just replaces the leader: with id 8 the team becomes [8,9,3].
        uint[] TeamArray = Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy;          //丟包前，不能物件干擾
        uint SaveAry_01 = 0;
        byte SaveAry_01Index =0;
        for (byte bytAry = 0; bytAry < TeamArray.Length; bytAry++)                                //設定隊長與隊員位置，在隊友中不能有一樣的
        {
            if (bytAry > 0 && TeamArray[bytAry] == iHeroID)
            {
                SaveAry_01 = TeamArray[bytAry];
                SaveAry_01Index = bytAry;
                break;
            }
        }
        if (SaveAry_01 > 0)
        {
            uint uHeroID = TeamArray[0];
            TeamArray[0] = iHeroID;
            TeamArray[SaveAry_01Index] = uHeroID;
        }
        else
        {
            TeamArray[0] = iHeroID;
        }
        m_SaveMemberArray = TeamArray;
    }

    private void ExitArena(EOtherTeamIndex iEKind)
    {
        // Arena3/6/9 send protocol 8_31. Transport, Expedition and MatreialActivity only hand the
        // team to the callback without closing. WorldBoss sends 8_32 only for a full team. Master,
        // GuildBoss and RealTime save locally and close. Any other kind does nothing.
        switch (iEKind)
        {
            case EOtherTeamIndex.Arena3:
                SendProtocol_8_31();
                break;
            case EOtherTeamIndex.Arena6:
                SendProtocol_8_31();
                break;
            case EOtherTeamIndex.Arena9:
                SendProtocol_8_31();
                break;
            case EOtherTeamIndex.Transport:
                if (CallBack != null)
                {
                    this.CallBack.Invoke(m_SaveMemberArray);
                }
                break;

            case EOtherTeamIndex.WorldBoss_Team1:
            case EOtherTeamIndex.WorldBoss_Team2:
            case EOtherTeamIndex.WorldBoss_Team3:
                if (m_IsFullTeam())
                {
                    SendProtocol_8_32();
                }
                break;
            case EOtherTeamIndex.Expedition:
                if (CallBack != null)
                {
                    this.CallBack.Invoke(m_SaveMemberArray);
                }
                break;
            case EOtherTeamIndex.MatreialActivity:
                if (CallBack != null)
                {
                    this.CallBack.Invoke(m_SaveMemberArray);
                }
                break;
            case EOtherTeamIndex.Master_1:
            case EOtherTeamIndex.Master_2:
            case EOtherTeamIndex.Master_3:
                ProtocolBack_CloseUI();
                break;
            case EOtherTeamIndex.GuildBoss:
                ProtocolBack_CloseUI();
                break;
            case EOtherTeamIndex.RealTime:
                ProtocolBack_CloseUI();
                break;
        }
    }

    /// <summary>
    /// True only when no slot is 0. The first empty slot shows a message and stops the check, and
    /// an empty array counts as full.
    /// </summary>
    private bool m_IsFullTeam()
    {
        for ( byte byTeamIndex = 0; byTeamIndex < m_SaveMemberArray.Length ; byTeamIndex++)
        {
            if(m_SaveMemberArray[byTeamIndex] <= 0)
            {
                UIs.AddCenterMessage(Text.Get(80003) , false);//  世界首領不齊開不用
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 點擊大陣列列表選項
    /// </summary>
    /// <param name="Obj"> 相對列表選項 : 全體</param>
    public void ClickSelectBtn(GameObject Obj)
    {
        // While "all" is already on, clicking it only forces the toggle back on, so it cannot be
        // switched off directly. Otherwise it resets every sect toggle and rebuilds the full list.
        if (m_SelectMartial[0] == Obj)   //全體跟大陣勾勾選單
        {
            if (m_IsSelectMartial[0])
            {
                m_SelectMartial[0].GetComponent<UIToggle>().value = m_IsSelectMartial[0];
                return;
            }
            else
            {
                SelectAll();
                Filter();
            }
        }
        else
        {
            for (byte byMartialIndex = 1; byMartialIndex < m_SelectMartial.Count; byMartialIndex++) //下個list
            {
                // Any sect click turns "all" off. The clicked sect's flag is inverted and Filter
                // rebuilds the list from the checked sects.
                m_SelectMartial[0].GetComponent<UIToggle>().value = false;
                m_IsSelectMartial[0] = false;
                if (m_SelectMartial[byMartialIndex] == Obj)
                {
                    m_IsSelectMartial[byMartialIndex] = !m_IsSelectMartial[byMartialIndex];
                    Filter();
                    return;
                }
            }
        }
    }
    /// <summary>
    /// 左側3D模型，若隊員模型Index小於0，等於選到隊長
    /// 當選擇結束backandclose時創造的obj得到公告
    /// </summary>
    /// <param name="iObj"></param>
    public void ClickSelectModelBtn(GameObject iObj)
    {
        // Stays 0, so the ChangeTeamMember call below always empties the slot.
        uint HeroID = 0;
        for (byte selectIndex = 0; selectIndex < m_SelectBtn.Length; selectIndex++)
        {
            if (iObj == m_SelectBtn[selectIndex])
            {

                // A lit light means this button was already selected. A second click on it removes
                // a non-empty member, and ChangeTeamMember runs before the indices are updated, so
                // it acts on the same slot.
                if (m_SelectLight[selectIndex].activeSelf)
                {
                    if (m_NowSelectModelMemberIndex >= 0 && m_SaveMemberArray[m_NowSelectModelMemberIndex] != 0)
                    {
                        this.ChangeTeamMember(HeroID);
                    }
                    this.SetTeamLeaderSkillInfo();
                }
                // Combines the visible team with the button position: team 1 with button 2 gives
                // 3*1+2 = 5. While no team is shown (-1) the result is negative, for example -3
                // for button 0.
                m_NowSelectModelMemberIndex = (m_SelectBtn.Length * m_NowSelectSmallTeam) + selectIndex;
                m_NowSelectModelIndex = selectIndex;
            }
            m_SelectLight[selectIndex].SetActive(iObj == m_SelectBtn[selectIndex]);

        }
    }

    /// <summary>
    /// 透過挑選左側三個小隊伍來顯示person pic，與上下隊伍人物；
    /// </summary>
    /// <param name="iObj">iObj為顯示出的pic(也可以拿來做Particle) 
    /// GameObject[] m_SmallHeadPicArray</param>
    public void ClickSmallHeadPic(GameObject iObj)
    {
        for (byte byPicAndHeadIndex = 0; byPicAndHeadIndex < this.m_SmallHeadPicArray.Length; byPicAndHeadIndex++)
        {
            // Only a click that switches to a different small team is handled. Clicking a head of
            // the team already shown does nothing.
            if (this.m_SmallHeadArray[byPicAndHeadIndex] == iObj)
            {
                if (m_NowSelectSmallTeam != byPicAndHeadIndex / m_SmallTeamCount)  //活著的圖片 不等於 傳來的IMG的母物件
                {
                    this.ShowHeroName(byPicAndHeadIndex);
                    m_NowSelectSmallTeam = byPicAndHeadIndex / m_SmallTeamCount;
                    // Number of slots to fill in the shown team. Example with 5 members: 5 % 3 =
                    // 2, so team 1 gets 5-3 = 2 models and its third model and button are hidden.
                    // Team 0 gets 5, which covers all three models. A size that is a multiple of
                    // the model count always fills every model.
                    int RestCount =  this.m_SaveMemberArray.Length % this.m_ModelList.Length;   //創3d 計算出剩餘人數
                    if (RestCount == 0)
                    {
                        RestCount = this.m_ModelList.Length;
                    }
                    else
                    {
                        RestCount = this.m_SaveMemberArray.Length - (m_NowSelectSmallTeam * m_SmallTeamCount);
                    }
                    for (int buildIndex = 0; buildIndex < this.m_ModelList.Length; buildIndex++)
                    {
                        if (buildIndex < RestCount)
                        {
                            // Shown slot buildIndex holds member team*3+buildIndex.
                            this.BuildModel(this.m_ModelList[buildIndex], ref this.m_ModelController[buildIndex], (ushort)this.m_SaveMemberArray[m_NowSelectSmallTeam * m_SmallTeamCount + buildIndex], this.m_HeroName[buildIndex]);
                        }
                        else
                        {
                            this.BuildModel(this.m_ModelList[buildIndex], ref this.m_ModelController[buildIndex], (ushort)0, this.m_HeroName[buildIndex]);
                        }
                        this.m_SelectBtn[buildIndex].SetActive(buildIndex < RestCount);
                    }
                    // The leader picture belongs to slot 0, which lies in team 0.
                    this.m_LeaderPic.SetActive(m_NowSelectSmallTeam == 0);
                    this.SWParticle(m_NowSelectSmallTeam);
                    // Keeps the same slot position in the newly shown team. Old index 4 (team 1,
                    // slot 1) moved to team 0 gives 4/3 - 0 = 1, so the index becomes 4-3 = 1. An
                    // index of -1 stays -1 because integer division truncates -1/3 to 0.
                    int DecreaseNum  = this.m_NowSelectModelMemberIndex / m_SmallTeamCount - m_NowSelectSmallTeam;         //(nowSelectHead+3倍模型)/3-此按鈕index = 0或一樣都不加 2與導致差1,3與4導致差2 憑藉的方法
                    this.m_NowSelectModelMemberIndex = this.m_NowSelectModelMemberIndex - (m_SmallTeamCount * DecreaseNum);
                    // If no slot in the new team is lit, the leader-side first button is selected.
                    if (!this.m_SelectLight[0].activeSelf)
                    {
                        this.ClickSelectModelBtn(this.m_SelectBtn[0]);                                 //當本來選中的隊員消失，左側會跑到隊長
                    }
                    return;
                }
            }
        }
    }

    private void ShowHeroName(byte iTeamIndex)
    {
        for (byte TeamIndex = 0; TeamIndex < m_HeroName.Length; TeamIndex++)
        {
            // Label i is shown when the team size is a multiple of three, or when the leftover
            // count after full teams is greater than i. For example, 5 members leave 2, so labels
            // 0 and 1 are shown.
            m_HeroName[TeamIndex].SetActive(m_SaveMemberArray.Length % m_SmallTeamCount == 0 || m_SaveMemberArray.Length % m_SmallTeamCount > TeamIndex);
        }
    }

    private void SWParticle(int iIndex)
    {
        for (byte ParticleIndex = 0; ParticleIndex < m_SmallTeamArray.Length; ParticleIndex++)
        {
            // Only the selected small team shows its selection particle. Passing -1 turns all of
            // them off.
            m_SmallTeamArray[ParticleIndex].GetComponent<MHeadTeam>().m_SelectParticle.SetActive(ParticleIndex == iIndex);
        }
    }

    private void LoadParam(object[] iParamList)
    {
        // Expected layout: [0] the mode (ETeamIndex for main line, EOtherTeamIndex otherwise), [1]
        // the members as uint[] or ushort[], and [2] an optional TeamCallback.
        if (iParamList.Length == 0)
        {
            UIs.CloseUI<UITeam>();
            return;
        }
        if (iParamList[0] is ETeamIndex)     //主線
        {
            this.e_Stagkind = (ETeamIndex)iParamList[0];
            this.e_ArenaKind = EOtherTeamIndex.Non;
            // In main-line mode the recommended heroes come from Team's fire list.
            m_FireTeam = Singleton<Team>.Inst.m_FireAy;  
        }
        else if (iParamList[0] is EOtherTeamIndex)     // 過招嘗試參數設定
        {
            this.e_ArenaKind = (EOtherTeamIndex)iParamList[0];
            // e_Stagkind only matters in Non mode, so here it is set to a fixed value.
            this.e_Stagkind = ETeamIndex.Stage;
            ArenaKindFrie();
        }
        if (iParamList.Length >= 2 && iParamList[1] is uint[] )
        {
            // A uint[] is used as passed, not copied. LeftSetting later copies it into
            // m_SaveMemberArray.
            this.m_MemberArray = (uint[])iParamList[1];
        }
        else if (iParamList.Length >= 2 && iParamList[1] is ushort[])
        {
            ushort[] iMemders = (ushort[])iParamList[1];
            // A ushort[] is widened element by element into a new uint[].
            uint[] MemberAry = new uint[iMemders.Length];

            for (byte memberIndex = 0;  memberIndex < iMemders.Length; memberIndex++)
            {
                MemberAry[memberIndex] = (uint)iMemders[memberIndex];
            }
            this.m_MemberArray = MemberAry;
        }

        // Cleared on every open, so a callback from an earlier opening cannot fire.
        this.CallBack = null;
        if (iParamList.Length >= 3 && iParamList[2] != null && iParamList[2] is TeamCallback)
        {
            this.CallBack = (TeamCallback)iParamList[2];
        }
    }

    #endregion

    #region Function Handler

    private void OpenUISet()
    {
        // Restores the panel position before SlideGUI takes over the grid.
        this.IntoUISet();
        // One SlideGUI is created for the screen's lifetime and is re-fed with the current row
        // counts on each call.
        if (this.m_NewObj == null)
        {
            this.m_NewObj = new SlideGUI(this.m_ObjGrid, this.m_Instobj);
        }
        this.m_NewObj.InPutObjData(this.m_Panel, m_LoadCount, m_ObjInstCount, m_DataCount);
        this.m_SaveLastNum = this.m_NewObj.m_SendChangeTimes();
        this.m_ObjList = this.m_NewObj.m_SendObjData();

        // Fills up to m_ObjInstCount rows, or fewer when there are fewer data rows. m_DataIndex is
        // one-based because ObjUpData reads row m_DataIndex-1.
        for (int objInByIndex = 0; objInByIndex< this.m_ObjInstCount && objInByIndex < this.m_DataCount; objInByIndex++)
        {
            this.m_DataIndex = objInByIndex + 1;
            this.ObjUpData(objInByIndex);
        }
        this.SlideGridState();
        // All highlights are cleared, then the first cell of the first row is highlighted and its
        // hero becomes m_SelectHeroID.
        SetSelectBox(null);
        GameObject iSelectObj = this.m_ObjList[0].GetComponent<MTeam2Dobj>().m_SaveObj[0];
        MTeam iSelectObjScrpit = iSelectObj.GetComponent<MTeam>();
        iSelectObjScrpit.SelectBox(true);
        
        m_SelectHeroID = iSelectObjScrpit.m_HeroID;
    }

    // 開啟介面判斷開關2種,大於3人 全部顯示判斷藍色框框 否則關閉
    public void SlideGridState(bool iIsSlideSW = true)
    {
        // With three rows or fewer, scrolling is always off regardless of iIsSlideSW.
        if (m_DataCount > 3)
        {
            m_Panel.GetComponent<UIScrollView>().enabled = iIsSlideSW;
        }
        else
        {
            m_Panel.GetComponent<UIScrollView>().enabled = false;
        }
    }

    private void LeftSmallHeadPic()
    {
        // All nine left slots are refreshed: slots below the team size show their member, and the
        // rest get id 0, which hides the frame. Slot 0 also gets the leader mark.
        for (byte byHeroIndex = 0; byHeroIndex < this.m_InsPicObj.Length; byHeroIndex++)
        {
            if (byHeroIndex < m_TeamCountKind)
            {
                this.BuildHeroPic(ref this.m_InsPicObj[byHeroIndex], this.m_SmallHeadPicArray[byHeroIndex], (byte)this.m_SaveMemberArray[byHeroIndex], byHeroIndex == 0);

            }
            else
            {
                this.BuildHeroPic(ref this.m_InsPicObj[byHeroIndex], this.m_SmallHeadPicArray[byHeroIndex], (byte)0, byHeroIndex == 0);
            }
        }
    }

    private void CatchAllHero()
    {
        // The warrior snapshot is taken only once per opening. Filter calls this again and reuses
        // the same snapshot.
        if (m_HeroDataList == null)
        {
            m_HeroDataList = new WarriorSaveData[Singleton<Warrior>.Inst.warriors.Count];
            Singleton<Warrior>.Inst.warriors.Values.CopyTo(this.m_HeroDataList, 0);
        }
        // Rows round up: 10 heroes gives 10/4 = 2 with remainder 2, so 3 rows.
        this.m_DataCount = (byte)(Singleton<Warrior>.Inst.warriors.Count / m_LineMaxCount);
        if (Singleton<Warrior>.Inst.warriors.Count % m_LineMaxCount > 0)
        {
            this.m_DataCount++;
        }
        ResetHeroData();
        // Shows the number of owned heroes over the number of heroes in the data table.
        string strCount = Singleton<Warrior>.Inst.warriors.Count + "/" + Singleton<Data>.Inst.m_HeroData.Count;
        m_HeroCount.text = strCount;
    }

    private void ResetHeroData()
    {
        if (m_ShowHeroList == null)
        {
            m_ShowHeroList = new List<WarriorSaveData>();
        }

        // Created once with one list per sect toggle (m_SelectMartial.Count - 1). Later calls only
        // clear the lists.
        if (m_SaveKindList == null)
        {
            m_SaveKindList = new List<List<WarriorSaveData>>();
            for (byte MartialIndex = 0; MartialIndex < m_SelectMartial.Count - 1; MartialIndex++)
            {
                m_SaveKindList.Add(new List<WarriorSaveData>());
            }
        }

        //清空資料
        m_ShowHeroList.Clear();
        for (byte sclearIndex = 0; sclearIndex < m_SaveKindList.Count; sclearIndex++)
        {
            m_SaveKindList[sclearIndex].Clear();
        }

        for (byte HeroIndex = 0; HeroIndex < m_HeroDataList.Length; HeroIndex++)  //List會跳index,陣列不會
        {
            // The sect comes from the hero data table, keyed by the npc id cast to byte.
            ESect MartialKind = (ESect)Singleton<Data>.Inst.m_HeroData[(byte)m_HeroDataList[HeroIndex].npcId].Sect;
            switch (MartialKind)
            {
                case ESect.Other:
                    m_SaveKindList[0].Add(m_HeroDataList[HeroIndex]);
                    break;
                case ESect.ShiuanJianMen:
                    m_SaveKindList[1].Add(m_HeroDataList[HeroIndex]);
                    break;
                case ESect.DuLungJiau:
                    m_SaveKindList[2].Add(m_HeroDataList[HeroIndex]);
                    break;
                case ESect.WuJiYiGung:
                    m_SaveKindList[3].Add(m_HeroDataList[HeroIndex]);
                    break;
                case ESect.FengYunGu:
                    m_SaveKindList[4].Add(m_HeroDataList[HeroIndex]);
                    break;
                case ESect.ShingTianMen:
                    m_SaveKindList[5].Add(m_HeroDataList[HeroIndex]);
                    break;
                default:
                    D.LogWarning("沒這門派會壞掉");
                    break;
            }
            // Every hero goes into the full list, including one with an unhandled sect that was
            // only logged.
            m_ShowHeroList.Add(m_HeroDataList[HeroIndex]);
        }

    }

    private void HeroSort(List<WarriorSaveData> iHeroList)
    {
        // Members occupy the first MBCount positions. Only the remainder is sorted below.
        byte MBCount = MemberBefore(iHeroList);

        // 按星等級ID方式排序
        {
            WarriorSaveData tmpHero;
            for (byte HeroIndex = MBCount; HeroIndex < iHeroList.Count - 1; HeroIndex++)
            {
                for (int HeroIntoIndex = HeroIndex + 1; HeroIntoIndex < iHeroList.Count; HeroIntoIndex++)
                {
                    // Exchange sort of the non-member heroes: higher star first, then higher
                    // level, then lower npc id. For example (star 5, lv 10, id 3) comes before (5,
                    // 10, 7), which comes before (5, 8, 1), which comes before any star-4 hero.
                    if (iHeroList[HeroIndex].star < iHeroList[HeroIntoIndex].star ||
                        (iHeroList[HeroIndex].star == iHeroList[HeroIntoIndex].star && iHeroList[HeroIndex].level < iHeroList[HeroIntoIndex].level) ||
                        (iHeroList[HeroIndex].star == iHeroList[HeroIntoIndex].star && iHeroList[HeroIndex].level == iHeroList[HeroIntoIndex].level && iHeroList[HeroIndex].npcId > iHeroList[HeroIntoIndex].npcId))
                    {
                        tmpHero = iHeroList[HeroIndex];
                        iHeroList[HeroIndex] = iHeroList[HeroIntoIndex];
                        iHeroList[HeroIntoIndex] = tmpHero;
                    }

                }
            }
        }


        if (this.e_ArenaKind == EOtherTeamIndex.Transport)
        {
            // 武將商品陣列set固定
            m_TransportTeamList = Singleton<Transport>.Inst.m_RecordUseHeroIdList;
            // Runs after the member-first ordering, so a recorded hero that is also a team member
            // still ends up at the tail. The recorded heroes end up in m_TransportTeamList order.
            for (byte byTIndex = 0; byTIndex < m_TransportTeamList.Count; byTIndex++)
            {
                // In Transport mode each recorded hero is moved to the end of the list. EraseNum
                // shrinks the scanned range so heroes already moved are not found again.
                for (byte byTHeroIndex = 0,EraseNum = 0; byTHeroIndex < iHeroList.Count - EraseNum; byTHeroIndex++)
                {
                    if (m_TransportTeamList[byTIndex] == iHeroList[byTHeroIndex].npcId)
                    {
                        iHeroList.Add(iHeroList[byTHeroIndex]);
                        iHeroList.RemoveAt(byTHeroIndex);
                        EraseNum++;
                        break;
                    }
                }
            }
        }


    }

    private byte MemberBefore(List<WarriorSaveData> iHeroList)
    {
        // Read on every call, even outside Transport mode. ObjUpData and RightUiSet compare
        // against it later.
        m_CurPointHeroId = Singleton<Transport>.Inst.m_CurPointHeroId;
        WarriorSaveData SaveInHero;

        uint[] NowAry = null;
        // In Transport mode, a pointed-to hero that is not in the team is treated as a member for
        // ordering. It takes the first empty slot, or an extra trailing slot if there is none.
        // This uses a temporary array, so m_SaveMemberArray is not changed.
        int CurPointHeroIdIndex = System.Array.IndexOf(m_SaveMemberArray, (uint)m_CurPointHeroId);
        if (this.e_ArenaKind == EOtherTeamIndex.Transport && CurPointHeroIdIndex < 0 )
        {
            uint[] TAry = new uint[m_SaveMemberArray.Length + 1];
            for (byte byJIndex = 0; byJIndex < m_SaveMemberArray.Length; byJIndex++)
            {
                TAry[byJIndex] = m_SaveMemberArray[byJIndex];
            }
            // The copy always has a trailing 0, so the first empty slot takes the pointed hero:
            // [5,0] gives [5,8,0], and [5,6] gives [5,6,8].
            if (System.Array.IndexOf(TAry, (uint)0) >= 0) {
                TAry[System.Array.IndexOf(TAry, (uint)0)] = (uint)m_CurPointHeroId;
            }
            else
            {
                TAry[TAry.Length - 1] = (uint)m_CurPointHeroId;
            }
            NowAry = TAry;
        }
        else
        {
            NowAry = m_SaveMemberArray;
        }

        byte Count = 0;
        // Each non-zero member, in team order, is swapped to position Count and Count grows. Team
        // [7,0,4] with list ids [1,4,7,9] first gives [7,4,1,9], and then 4 is already at position
        // 1, so the result is 2. The search starts at Count, so a repeated team id is counted only
        // once.
        for (byte byTeamIndex = 0; byTeamIndex < NowAry.Length; byTeamIndex++)
        {
            if (NowAry[byTeamIndex] == 0)
            {
                continue;
            }
            for (byte byHeroIndex = Count; byHeroIndex < iHeroList.Count; byHeroIndex++)
            {
                if (NowAry[byTeamIndex] == iHeroList[byHeroIndex].npcId)
                {
                    SaveInHero = iHeroList[byHeroIndex];
                    iHeroList[byHeroIndex] = iHeroList[Count];
                    iHeroList[Count] = SaveInHero;
                    Count++;
                }
            }
        }
        return Count;
    }

    private void SelectAll()
    {
        // A new flag array is allocated, then every sect is set off and only "all" on, with the
        // toggles updated to match.
        m_IsSelectMartial = new bool[m_SelectMartial.Count];
        for (byte MartialIncator = 1; MartialIncator < m_SelectMartial.Count; MartialIncator++)
        {
            m_SelectMartial[MartialIncator].GetComponent<UIToggle>().value = false;
            m_IsSelectMartial[MartialIncator] = false;
        }
        m_IsSelectMartial[0] = true;
        m_SelectMartial[0].GetComponent<UIToggle>().value = m_IsSelectMartial[0];
    }

    private void Filter()
    {
        byte SelectedNum = 1;               //計算頭選項有幾個
        byte SelectedSubscript = 0;
        // The count is only checked on the last pass. If no sect is checked, or every sect is
        // checked (for example all six of seven flags), the filter falls back to "all".
        while (SelectedNum < m_IsSelectMartial.Length)
        {
            if (m_IsSelectMartial[SelectedNum])
            {
                SelectedSubscript++;    //計算有被選取的數量
            }

            if (SelectedSubscript == 0 || SelectedSubscript >= m_IsSelectMartial.Length - 1)
            {
                if (SelectedNum >= m_IsSelectMartial.Length - 1)
                {
                    SelectAll();
                }
            }
            SelectedNum++;
        }
        // "All" makes a full rebuild: grid reset, lists refilled from the snapshot, sort, and grid
        // refill.
        if (m_IsSelectMartial[0]) //如果最上面的按鈕點到，代表清空m_IsSelectMartial值
        {
            this.ReSetUI();
            this.CatchAllHero();
            this.SelectAll();
            this.HeroSort(this.m_ShowHeroList);
            this.OpenUISet();
        }
        else
        {
            m_ShowHeroList.Clear();
            // Heroes from the checked sects are added in toggle order, and then the row count is
            // recomputed for the shorter list. For example, 5 heroes give 2 rows.
            for (byte martialIndex = 1; martialIndex < m_IsSelectMartial.Length; martialIndex++)
            {
                if (m_IsSelectMartial[martialIndex])
                {
                    for (byte martialSaveIndex = 0; martialSaveIndex < m_SaveKindList[(martialIndex - 1)].Count; martialSaveIndex++)
                    {
                        m_ShowHeroList.Add(m_SaveKindList[(martialIndex - 1)][martialSaveIndex]);
                    }
                }
            }
            this.m_DataCount = (byte)(m_ShowHeroList.Count / m_LineMaxCount);
            if (m_ShowHeroList.Count % m_LineMaxCount > 0)
            {
                this.m_DataCount++;
            }
            this.ReSetUI();
            this.HeroSort(m_ShowHeroList);
            this.OpenUISet();
        }
    }

    //開啟介面時讓panel歸位
    private void IntoUISet()
    {
        // A SpringPanel on the panel is taken as the sign that a position was already recorded.
        // The saved position and clip offset are written back, and the SpringPanel is left
        // disabled.
        if (m_Panel.GetComponent<SpringPanel>() != null)
        {
            m_Panel.GetComponent<SpringPanel>().enabled = true;
            m_Panel.transform.localPosition = m_Position;
            m_Panel.GetComponent<UIPanel>().clipOffset = m_Offset;
            m_Panel.GetComponent<SpringPanel>().enabled = false;
        }
        else if (m_Panel.GetComponent<SpringPanel>() == null)//（如果第一次打开UI，就记录下它的Position和Offset）
        {
            // On an opening with no SpringPanel, the current position and offset are recorded for
            // later restores.
            m_Position = m_Panel.transform.localPosition;
            m_Offset = m_Panel.GetComponent<UIPanel>().clipOffset;
        }
    }

    //物件產生後往下拉時加字串
    private void ObjUpData(int iIndex)
    {
        //用來暫存
        GameObject tObj;
        for (byte byObjIndex = 0; byObjIndex < m_LineMaxCount; byObjIndex++)
        {
            tObj = this.m_ObjList[iIndex].GetComponent<MTeam2Dobj>().m_SaveObj[byObjIndex];
            MTeam m_Team = tObj.GetComponent<MTeam>();
            // Data index of this cell: data row 3 (m_DataIndex 3) and column 2 give (3-1)*4+2 =
            // 10.
            int dataCount = (this.m_DataIndex - 1) * m_LineMaxCount + byObjIndex;                       //2目前在創的600/4目前一列/每一列4個
            // Cells past the end of the list are hidden. This is how the last partial row is
            // shown.
            if (this.m_ShowHeroList.Count < dataCount + 1)
            {
                tObj.SetActive(false);                                                                  //防止創太多英雄導致超過陣列
            }
            else
            {
                m_Team.ShowHero(this.m_ShowHeroList[dataCount]);
                m_Team.SelectBox(m_SelectHeroID == m_Team.m_HeroID);
                // One-based team position, or 0 when the hero is not a member. It decides whether
                // the team mark is shown.
                int iTeamOrder = this.m_HeroOrder(this.m_ShowHeroList[dataCount].npcId);
                m_Team.IntoTeam(iTeamOrder > 0, iTeamOrder , 80036);
                // Every per-mode marker is reset first, because row objects are reused for
                // different heroes. The recommend marker is then set from the fire list.
                m_Team.TranSportStat(false);
                m_Team.TranSportRecommend(false);
                m_Team.ShowBlood(0f , false);
                m_Team.LoserStr(false);
                m_Team.TranSportRecommend(m_FireTeam.IndexOf(m_Team.m_HeroID) >= 0);
                // In Transport mode, recorded heroes are marked as bought, and only the pointed
                // hero is recommended, which replaces the fire-list state.
                if (e_ArenaKind == EOtherTeamIndex.Transport)
                {
                    bool isBuy = m_TransportTeamList.IndexOf(m_Team.m_HeroID) >= 0;
                    m_Team.TranSportStat(isBuy);
                    m_Team.TranSportRecommend(m_Team.m_HeroID == m_CurPointHeroId);
                }
                else if (e_ArenaKind == EOtherTeamIndex.Expedition || e_ArenaKind == EOtherTeamIndex.GuildBoss)
                {
                    // In Expedition and GuildBoss modes the hero's stored blood value is shown,
                    // and the hero is marked as lost when the value is 0 or less.
                    for (byte BloodIndex = 0; BloodIndex < Singleton<Team>.Inst.m_BloodData.Count; BloodIndex++)
                    {
                        if (Singleton<Team>.Inst.m_BloodData[BloodIndex].m_HeroId == m_Team.m_HeroID)
                        {
                            float fBlood = Singleton<Team>.Inst.m_BloodData[BloodIndex].m_BloodValue;
                            m_Team.ShowBlood(fBlood, true);
                            m_Team.LoserStr(fBlood <= 0);
                            break;
                        }
                    }
                }

                tObj.SetActive(true);
            }

        }
    }

    private void BuildModel(Transform iTrans, ref ModelController iController, ushort iHeorId, UILabel iHeroName)
    {
        // Star 1 is the fallback when the hero is not in the snapshot. In that case the name label
        // keeps its previous text.
        byte Star = 1;
        for (byte HeroLastindex = 0; HeroLastindex < m_HeroDataList.Length; HeroLastindex++)
        {
            if (iHeorId == m_HeroDataList[HeroLastindex].npcId)
            {
                Star = m_HeroDataList[HeroLastindex].star;
                iHeroName.text = WarriorUtil.NpcName(m_HeroDataList[HeroLastindex], true);
                break;
            }
        }

        Appearance m_Appearance = new Appearance(0, EModelKind.Hero, iHeorId);
        m_Appearance.star = Star;
        if (iController == null)
        {
            iController = iTrans.AddComponent<ModelController>();
        }
        // The previous model is hidden before any new body is loaded.
        if (iController != null && iController.m_Model != null)
        {
            iController.m_Model.SetActive(false);
        }
        // Only a non-zero id loads a body, through a coroutine. Id 0 leaves the slot's model and
        // name hidden.
        if(iHeorId > 0)
        {
            CoroutineMgr.StartCoroutineEx((iController.UpdateBody(iTrans, m_Appearance, EModelUseKind.User2D, EModelMotionKind.Idle)));
        }
        iTrans.gameObject.SetActive(iHeorId > 0);
        iHeroName.SetActive(iHeorId > 0);
    }

    private void LeftSetting(ETeamIndex ienumKind, EOtherTeamIndex ieArenaKind)
    {
        byte byTeamCount = 0;
        if (ieArenaKind == EOtherTeamIndex.Non)
        {
            // Main-line teams keep the length they were given.
            byTeamCount = (byte)this.m_MemberArray.Length;
        }
        else
        {
            switch (ieArenaKind)
            {
                case EOtherTeamIndex.Arena3:
                    byTeamCount = 3;
                    break;
                case EOtherTeamIndex.Arena6:
                    byTeamCount = 6;
                    break;
                case EOtherTeamIndex.Arena9:
                    byTeamCount = 9;
                    break;
                case EOtherTeamIndex.Transport:
                    // If Transport's m_IsOpenTeamUI flag is set, the UITransport screen is shown
                    // here, and OnCloseUI hides it again.
                    if( Singleton<Transport>.Inst.m_IsOpenTeamUI)
                    {
                        UIs.GetUI<UITransport>().gameObject.SetActive(true);
                    }
                    byTeamCount = (byte)this.m_MemberArray.Length;
                    break;
                case EOtherTeamIndex.WorldBoss_Team1:
                case EOtherTeamIndex.WorldBoss_Team2:
                case EOtherTeamIndex.WorldBoss_Team3:
                    byTeamCount = (byte)this.m_MemberArray.Length;
                    break;
                case EOtherTeamIndex.Expedition:
                    byTeamCount = (byte)this.m_MemberArray.Length;
                    break;
                case EOtherTeamIndex.MatreialActivity:
                    byTeamCount = (byte)this.m_MemberArray.Length;
                    break;
                case EOtherTeamIndex.Master_1:
                case EOtherTeamIndex.Master_2:
                case EOtherTeamIndex.Master_3:
                    byTeamCount = (byte)this.m_MemberArray.Length;
                    break;
                case EOtherTeamIndex.GuildBoss:
                    byTeamCount = (byte)this.m_MemberArray.Length;
                    break;
                case EOtherTeamIndex.RealTime:
                    byTeamCount = (byte)this.m_MemberArray.Length;
                    break;
                default:
                    D.LogError("沒隊伍類型");
                    // An unhandled kind logs an error and falls back to three slots.
                    byTeamCount = (byte)3;
                    break;
            }
        }

        // The Transport mode shows its team in UITransport. The 3D models, leader panel, small teams
        // and back button are hidden for it.
        bool isActive = ieArenaKind != EOtherTeamIndex.Transport;
        m_3DModelObj.SetActive(isActive);
        m_LeaderSupObj.SetActive(isActive);
        m_AllSmallTeamObj.SetActive(isActive);
        m_BackObj.SetActive(isActive);
        this.m_TeamCountKind = byTeamCount;
        // Head i is shown when i is less than the team size, and a group is shown with its first
        // head. For example, size 5 shows heads 0 to 4 and groups 0 and 1.
        for (byte byHeadPhcIndex = 0; byHeadPhcIndex < this.m_SmallHeadArray.Length; byHeadPhcIndex++)
        {
            this.m_SmallHeadArray[byHeadPhcIndex].SetActive(byTeamCount > byHeadPhcIndex);
            if (byHeadPhcIndex % m_SmallTeamCount == 0)
            {
                this.m_SmallTeamArray[byHeadPhcIndex / m_SmallTeamCount].SetActive(byTeamCount > byHeadPhcIndex);
            }
        }
        for (byte BtnSelectIndex = 0; BtnSelectIndex < m_SelectBtn.Length; BtnSelectIndex++)
        {
            m_SelectBtn[BtnSelectIndex].SetActive(byTeamCount > BtnSelectIndex);
        }
        // The working team always gets a new array of exactly the team size, so edits never touch
        // the caller's array.
        this.m_SaveMemberArray = new uint[byTeamCount];
        this.TeamMemberIntoSave();
        if (!isActive)
        {
            TranSportModelLoad();
        }
    }

    /// <summary>
    /// Copies the first m_SaveMemberArray.Length input ids. m_MemberArray must be at least that
    /// long, for example nine ids for Arena9, and extra input ids are dropped.
    /// </summary>
    private void TeamMemberIntoSave()
    {
        for (byte TeamChangeIndex = 0; TeamChangeIndex < m_SaveMemberArray.Length; TeamChangeIndex++)
        {
            m_SaveMemberArray[TeamChangeIndex] = m_MemberArray[TeamChangeIndex];
        }
    }

    private void BuildHeroPic(ref GameObject iInsObj, GameObject iTranObj, byte iNPCId, bool IsShowLeader = false)
    {
        // A frame is created once per slot. Later calls only reposition and reload it.
        if (iInsObj == null)
        {
            iInsObj = UIs.GetUI<UIFrame>().GetHeroFrameObj();
        }
        // The frame is placed in the placeholder's parent at the placeholder's position. Its
        // collider is turned off so it does not take clicks, and it is scaled to m_SizeReduce.
        iInsObj.transform.parent = iTranObj.transform.parent;
        iInsObj.transform.localScale = Vector3.one;
        iInsObj.transform.localPosition = iTranObj.transform.localPosition;
        iInsObj.GetComponent<BoxCollider>().enabled = false;
        iInsObj.transform.localScale = m_SizeReduce;
        iInsObj.SetActive(iNPCId > 0);
        iInsObj.GetComponent<UIHeroFrame>().SetRelationHeroPic(iNPCId);
        if (IsShowLeader)
        {
            iInsObj.GetComponent<UIHeroFrame>().SetLeader();
        }
    }

    public int m_HeroOrder(uint iHeroID)
    {
        // Team [7,0,4] gives 3 for id 4 and 0 for id 9, since IndexOf returns -1 for a missing id.
        int Order = System.Array.IndexOf(m_SaveMemberArray, iHeroID) + 1;
        return Order;
    }
    

    //傳回靠近的英雄ＩＤ，ＯＢＪ
    public void ChangeTeamMember(uint iHerdId)
    {
        // The grid cell matched to the selected slot loses its team mark. Its recommend marker
        // goes back to the pointed-hero state or the fire-list state.
        MTeam CMember = this.m_CatchMemberObj();
        if (CMember != null)
        {
            bool bin = (CMember.m_HeroID == m_CurPointHeroId);
            CMember.IntoTeam(false);
            
            if (bin && e_ArenaKind == EOtherTeamIndex.Transport)
            {
                CMember.TranSportRecommend(CMember.m_HeroID == m_CurPointHeroId);
            }
            else
            {
                CMember.TranSportRecommend(m_FireTeam.IndexOf(CMember.m_HeroID) >= 0);
            }
        }

        if (e_ArenaKind == EOtherTeamIndex.Transport && UIs.GetUI<UITransport>() != null)
        {

            // A negative Transport index means no slot is selected. The method then returns before
            // any change and before the power total is refreshed.
            int iTIndex = Singleton<Transport>.Inst.m_CurSeletIndex;
            if (iTIndex < 0)
            {
                return;
            }
            m_SaveMemberArray[iTIndex] = iHerdId;
            UIs.GetUI<UITransport>().TeamIntoData(iTIndex, (ushort)iHerdId);
        }

        if (e_ArenaKind != EOtherTeamIndex.Transport)
        {
            // The selected slot takes the new id (0 empties it), and its 3D model and left frame
            // are rebuilt.
            m_SaveMemberArray[m_NowSelectModelMemberIndex] = (uint)iHerdId;
            BuildModel(m_ModelList[m_NowSelectModelIndex], ref m_ModelController[m_NowSelectModelIndex], (ushort)iHerdId, m_HeroName[m_NowSelectModelIndex]);
            BuildHeroPic(ref m_InsPicObj[m_NowSelectModelMemberIndex], m_SmallHeadPicArray[m_NowSelectModelMemberIndex], (byte)iHerdId, m_NowSelectModelMemberIndex == 0);
        }
            // The total is recomputed from the whole team. This also enables the OK button through
            // TotalFire.
            m_TeamTotalFire.text = this.TotalFire(false).ToString();
    }

    public void ChangeMember(int iOrder)
    {
        uint ChangeTemp = 0;
        if (e_ArenaKind == EOtherTeamIndex.Transport)
        {
            int iTIndex = Singleton<Transport>.Inst.m_CurSeletIndex;
            if (iTIndex < 0)
            {
                return;
            }
            // In Transport mode the swap uses Transport's selected index, and both changed slots
            // are pushed to UITransport.
            ChangeTemp = m_SaveMemberArray[iOrder];
            m_SaveMemberArray[iOrder] = m_SaveMemberArray[iTIndex];
            m_SaveMemberArray[iTIndex] = ChangeTemp;
            UIs.GetUI<UITransport>().TeamIntoData(iOrder, (ushort)m_SaveMemberArray[iOrder]);
            UIs.GetUI<UITransport>().TeamIntoData(iTIndex, (ushort)m_SaveMemberArray[iTIndex]);
        }

        if (e_ArenaKind != EOtherTeamIndex.Transport)
        {
            //陣列交換
            ChangeTemp = m_SaveMemberArray[iOrder];
            m_SaveMemberArray[iOrder] = m_SaveMemberArray[m_NowSelectModelMemberIndex];
            m_SaveMemberArray[m_NowSelectModelMemberIndex] = ChangeTemp;

            BuildModel(m_ModelList[m_NowSelectModelIndex], ref m_ModelController[m_NowSelectModelIndex], (ushort)m_SaveMemberArray[m_NowSelectModelMemberIndex], m_HeroName[m_NowSelectModelIndex]);
            BuildHeroPic(ref m_InsPicObj[m_NowSelectModelMemberIndex], m_SmallHeadPicArray[m_NowSelectModelMemberIndex], (byte)m_SaveMemberArray[m_NowSelectModelMemberIndex], m_NowSelectModelMemberIndex == 0);

            int TeamIndex = iOrder % m_SmallTeamCount;
            // The model at slot iOrder is rebuilt only when that slot is in the visible team. For
            // example, with selected index 4 and iOrder 3, 3/3 = 1 is the shown team, so model 0
            // is rebuilt.
            if (iOrder / m_SmallTeamCount == m_NowSelectSmallTeam)
            {
                BuildModel(m_ModelList[TeamIndex], ref m_ModelController[TeamIndex], (ushort)m_SaveMemberArray[iOrder], m_HeroName[TeamIndex]);
            }

            BuildHeroPic(ref m_InsPicObj[iOrder], m_SmallHeadPicArray[iOrder], (byte)m_SaveMemberArray[iOrder], iOrder == 0);
        }

        if (this.m_CatchMemberObj() != null)
        {
            // The grid cell matched to the selected slot is marked with the one-based order
            // iOrder+1.
            this.m_CatchMemberObj().IntoTeam(true, iOrder + 1, 80036);
        }
        this.m_TeamTotalFire.text = this.TotalFire(false).ToString();
        // Any swap enables confirmation.
        OkBtn(true);
    }

    private MTeam m_CatchMemberObj()
    {
        // Scans every cell of every row object. It returns the first cell whose m_SaveIndex minus
        // one equals the selected slot (Transport's index in Transport mode), or null when none
        // matches.
        for (byte byObjIndex = 0; byObjIndex < this.m_ObjList.Count; byObjIndex++)
        {
            for (byte byObjInIndex = 0; byObjInIndex < m_LineMaxCount; byObjInIndex++)
            {
                GameObject tObj = this.m_ObjList[byObjIndex].GetComponent<MTeam2Dobj>().m_SaveObj[byObjInIndex];
                MTeam m_Team = tObj.GetComponent<MTeam>();
                if (e_ArenaKind == EOtherTeamIndex.Transport)
                {
                    if (m_Team.m_SaveIndex - 1 == Singleton<Transport>.Inst.m_CurSeletIndex)
                    {
                        return m_Team;
                    }
                }
                else if (m_Team.m_SaveIndex - 1 == m_NowSelectModelMemberIndex)
                {
                    return m_Team;
                }
            }
        }
        return null;
    }

    //用來判斷撤換，與上個人是否一樣
    public bool m_IsChange(int iOrder)
    {
        // False only when order 0 is asked while the selected slot is empty, and every other case
        // gives true. A valid m_NowSelectModelMemberIndex is needed when iOrder is 0.
        if (iOrder == 0)
        {
            if (m_SaveMemberArray[m_NowSelectModelMemberIndex] == 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    ///  顯示隊長技能的訊息欄位
    /// </summary>
    public void SetTeamLeaderSkillInfo()
    {
        // Slot 0 is the leader. The hero table is looked up by the id cast to byte, and a leader
        // missing from the table leaves the label unchanged.
        ushort iHeroID = (ushort)m_SaveMemberArray[0];
        if (iHeroID > 0)
        {
            WarriorSaveData SaveData = Singleton<Warrior>.Inst.GetWarriorByID(iHeroID);
            HeroData HData = null;
            if (Singleton<Data>.Inst.m_HeroData.ContainsKey((byte)iHeroID))
            {
                string strAterbuteText = string.Empty;
                HData = Singleton<Data>.Inst.m_HeroData[(byte)iHeroID];
                AttributeEffect[] leaderEffect = new AttributeEffect[2];
                HData.GetCaptainEffect(ref leaderEffect , SaveData.star);
                strAterbuteText = Extension.GetAttributeText(leaderEffect[0],"[FCFAD2]");
                // The second captain effect is added only from star 4 upward.
                if (SaveData.star >= 4)
                {
                    strAterbuteText += " ; " + Extension.GetAttributeText(leaderEffect[1],"[FCFAD2]");
                }
                m_Label_Addition.text = strAterbuteText;
            }
        }
        else
        {
            m_Label_Addition.text = string.Empty;
        }
    }

    public void SetSelectBox(GameObject iObj = null)
    {
        // Only the cell that is iObj is highlighted. Null clears every highlight.
        for (byte HeroIndex = 0; HeroIndex < m_ObjList.Count; HeroIndex++)
        {
            for (byte HeroIntoIndex = 0; HeroIntoIndex < m_LineMaxCount; HeroIntoIndex++)
            {
                GameObject tObj = this.m_ObjList[HeroIndex].GetComponent<MTeam2Dobj>().m_SaveObj[HeroIntoIndex];
                tObj.GetComponent<MTeam>().SelectBox(tObj == iObj);
            }
        }
    }

    private uint TotalFire(bool iISdiffFire = false)
    {
        uint NewFireNum = 0;
        // 本隊目標: 查找所有的原本列下面的陣列數，而不是大於3查到是否一樣
        byte iStratSmallTeam = (byte)(m_NowSelectSmallTeam * 3);
        byte iEndSmallTeam = (byte)(iStratSmallTeam + 3);
        // Sums Fighting over every non-zero slot of the whole team, not only the visible small
        // team. For example, [7,0,4] with powers 1200 and 800 gives 2000, and a repeated id is
        // counted each time it appears.
        for (byte iTSTeamIndex = 0; iTSTeamIndex < m_SaveMemberArray.Length; iTSTeamIndex++)
        {
            if (m_SaveMemberArray[iTSTeamIndex] == 0)
            {
                continue;
            }
            for (byte CalFireIndex = 0; CalFireIndex < m_HeroDataList.Length; CalFireIndex++)
            {
                if (m_HeroDataList[CalFireIndex].npcId == m_SaveMemberArray[iTSTeamIndex])
                {
                    NewFireNum += m_HeroDataList[CalFireIndex].Fighting;
                }
            }
        }

        // Side effects: the OK button is enabled, and the number effect plays when m_IsEffect is
        // set.
        OkBtn(true);
        // 數字滑動
        m_SaveNowFire = NewFireNum;
        if (m_IsEffect)
        {
            Effect.Play(5133, false, 5, m_TeamTotalFire.transform, new Vector3(-100.0f, 0.0f, 0.0f), Vector3.zero, 1.0f);
        }
        return NewFireNum;
    }

    public void DefaultSelect(uint[] iTeamArray = null)
    {
        // In Transport mode UITransport shows the team, so no slot is selected here.
        if (e_ArenaKind == EOtherTeamIndex.Transport)
        {
            UIs.GetUI<UITransport>().TeamIntoData();
            return;
        }
        bool isPass = iTeamArray != null;
        if (!isPass)
        {
            iTeamArray = m_SaveMemberArray;
        }
        int LessThanZero = -1;
        // Finds the first empty slot. With no array passed and a full team nothing is selected,
        // and with an array passed a full team selects slot 0.
        for (byte TIndex = 0; TIndex < iTeamArray.Length; TIndex++)
        {
            if (iTeamArray[TIndex] <= 0)
            {
                LessThanZero = TIndex;                                                  //2 防止人數不定
                break;
            }
        }
        if (!isPass && LessThanZero < 0)
        {
            return;
        }
        else if(isPass && LessThanZero < 0)
        {
            LessThanZero = 0;
        }

        // Shows that slot's small team and then selects its button. For example, [7,4,0,0,0,0]
        // gives index 2, which is team 0, button 2, while index 4 gives team 1, button 1.
        this.ClickSmallHeadPic(m_SmallHeadArray[LessThanZero]);
        if (LessThanZero != m_NowSelectModelMemberIndex)
        {
            this.ClickSelectModelBtn(m_SelectBtn[LessThanZero % 3]);
        }
    }

    public void OneKeyDown()
    {
        // Empties every slot but keeps the team size, then clears the team marks across the grid.
        m_SaveMemberArray = new uint[m_SaveMemberArray.Length];
        ResetUI();
        RightUiSet();
    }

    private void OnekeyUp()
    {
        WarriorSaveData[] HeroList = new WarriorSaveData[Singleton<Warrior>.Inst.warriors.Count];
        Singleton<Warrior>.Inst.warriors.Values.CopyTo(HeroList, 0);
        // Logs every hero's power before and after the sort.
        foreach (WarriorSaveData w in HeroList)
        {
            D.LogWarning(w.Fighting.ToString());
        }
        D.Log("----------------------------------");
        // 戰力排序
        System.Array.Sort(HeroList, delegate (WarriorSaveData iHero1, WarriorSaveData iHero2)
        {
            return iHero1.Fighting.CompareTo(iHero2.Fighting);
        });
        foreach (WarriorSaveData w in HeroList)
        {
            D.LogWarning(w.Fighting.ToString());
        }
        byte sOrder = 0;
        if (e_ArenaKind == EOtherTeamIndex.Transport)
        {
            // In Transport mode, a pointed-to hero that is not recorded and not yet in the team takes
            // the first empty slot before the power-based fill.
            if (m_TransportTeamList.IndexOf(m_CurPointHeroId) < 0)
            {
                // The pointed hero goes first only if it is not recorded, not already in the team,
                // and there is an empty slot.
                if (System.Array.IndexOf(m_SaveMemberArray, (uint)m_CurPointHeroId) < 0 && System.Array.IndexOf(m_SaveMemberArray, (uint)0) >= 0)
                {
                    for (byte CheckIndex = 0; CheckIndex < HeroList.Length; CheckIndex++)
                    {
                        if (HeroList[CheckIndex].npcId == m_CurPointHeroId)
                        {
                            this.RightUiSet(m_CurPointHeroId, System.Array.IndexOf(m_SaveMemberArray, (uint)0) + 1);          //+1是因為帶入的是順位，但index+1才能實際對照到UI
                            m_SaveMemberArray[System.Array.IndexOf(m_SaveMemberArray, (uint)0)] = m_CurPointHeroId;
                        }
                    }
                }
            }
        }

        // Strongest heroes fill the first empty slots, skipping current members, and in Transport
        // mode also skipping recorded heroes. For example, team [7,0,0] with powers 3:900, 7:800,
        // 5:500 becomes [7,3,5]. Each filled slot is also marked in the grid with its one-based
        // order.
        for (byte byHeroIndex = 0; byHeroIndex < HeroList.Length; byHeroIndex++)
        {
            int CalculateDraw = HeroList.Length - 1;
            if (e_ArenaKind == EOtherTeamIndex.Transport)
            {
                if (m_TransportTeamList.IndexOf(HeroList[CalculateDraw - byHeroIndex].npcId) < 0)
                {
                    if (System.Array.IndexOf(m_SaveMemberArray, (uint)HeroList[CalculateDraw - byHeroIndex].npcId) < 0 && System.Array.IndexOf(m_SaveMemberArray, (uint)0) >= 0)
                    {
                        //由陣列英雄待入
                        int Order01 = System.Array.IndexOf(m_SaveMemberArray, (uint)0);
                        m_SaveMemberArray[Order01] = HeroList[CalculateDraw - byHeroIndex].npcId;
                        //UI英雄待入
                        this.RightUiSet(HeroList[CalculateDraw - byHeroIndex].npcId, Order01 + 1);          //+1是因為帶入的是順位，但index+1才能實際對照到UI
                    }
                }
            }

            else if (System.Array.IndexOf(m_SaveMemberArray, (uint)HeroList[CalculateDraw - byHeroIndex].npcId) < 0 && System.Array.IndexOf(m_SaveMemberArray, (uint)0) >= 0)
            {
                //由陣列英雄待入
                int Order01 = System.Array.IndexOf(m_SaveMemberArray, (uint)0);
                m_SaveMemberArray[Order01] = HeroList[CalculateDraw - byHeroIndex].npcId;
                //UI英雄待入
                this.RightUiSet(HeroList[CalculateDraw - byHeroIndex].npcId, Order01 + 1);          //+1是因為帶入的是順位，但index+1才能實際對照到UI
            }
        }
        this.ResetUI();
    }

    private void ResetUI()
    {
        // Clearing both indices makes the next ClickSmallHeadPic act even on the team that was
        // already shown.
        this.m_NowSelectModelMemberIndex = -1;
        this.m_NowSelectSmallTeam = -1;
        this.DefaultSelect(this.m_SaveMemberArray);
        this.LeftSmallHeadPic();
        // Refreshes the left side (small frames, power total, leader info), and in Transport mode
        // pushes the team to UITransport.
        this.m_TeamTotalFire.text = this.TotalFire(true).ToString();
        this.SetTeamLeaderSkillInfo();
        if (e_ArenaKind == EOtherTeamIndex.Transport)
        {
            this.TranSportModelLoad();
        }
    }

    private void RightUiSet(ushort iHeroID = 0, int iOrder = 0)
    {
        // With an id, the first matching cell in each row gets order iOrder, and the break only
        // leaves the inner loop. With id 0 every team mark is cleared and the recommend markers
        // are reset.
        for (byte HeroIndex = 0; HeroIndex < this.m_ObjList.Count; HeroIndex++)
        {
            for (byte HeroIntoIndex = 0; HeroIntoIndex < m_LineMaxCount; HeroIntoIndex++)
            {
                GameObject tObj = this.m_ObjList[HeroIndex].GetComponent<MTeam2Dobj>().m_SaveObj[HeroIntoIndex];
                MTeam m_Team = tObj.GetComponent<MTeam>();
                if (iHeroID != 0)
                {
                    if (m_Team.m_HeroID == iHeroID)
                    {
                        m_Team.IntoTeam(iHeroID != 0, iOrder, 80036);
                        break;
                    }
                }
                else if (iHeroID == 0)
                {
                    m_Team.IntoTeam(iHeroID != 0, iOrder, 80036);
                    if (e_ArenaKind == EOtherTeamIndex.Transport)
                    {
                        if (m_TransportTeamList.IndexOf(m_Team.m_HeroID) >= 0)
                        {
                            // Recorded Transport heroes keep their existing recommend state.
                            continue;
                        }
                        // Outside the recorded set, only the pointed hero is recommended.
                        m_Team.TranSportRecommend(m_Team.m_HeroID == m_CurPointHeroId);

                    }
                    else
                    {
                        m_Team.TranSportRecommend(false);
                        m_Team.TranSportRecommend(m_FireTeam.IndexOf(m_Team.m_HeroID) >= 0);
                    }
                }
            }
        }
    }


    #region 送封包

    private void SendProtocol_8_10()
    {
        D.Log("------------送8_10協定--------------");

        Packet CsharpObj = new Packet();
        // The stage kind goes out as its enum value plus one, followed by every slot id as uint.
        CsharpObj.Add((byte)(this.e_Stagkind + 1));           //之後如果要用string會壞掉
        for (int bIndex = 0; bIndex < m_SaveMemberArray.Length; bIndex++)
        {
            CsharpObj.Add(m_SaveMemberArray[bIndex]);
            D.Log("隊伍" + (byte)(this.e_Stagkind + 1) + " ; 隊員" + bIndex + " ; ID: " + m_SaveMemberArray[bIndex]);
        }
        ClientSocket.Send((byte)8, (byte)10, CsharpObj, true, true);
    }

    // 送封包 : 設定陣行
    private void SendProtocol_8_31()
    {
        D.Log("------------送8_31協定--------------");

        Packet CsharpObj = new Packet();
        // The arena kind goes out as its enum value, then the team size, then each slot id as
        // ushort.
        CsharpObj.Add((byte)(int)this.e_ArenaKind);// 隊伍差異
        CsharpObj.Add((byte)m_SaveMemberArray.Length);//隊伍數量 判斷
        for (int bIndex = 0; bIndex < m_SaveMemberArray.Length; bIndex++)
        {
            CsharpObj.Add((ushort)m_SaveMemberArray[bIndex]);//隊員ID
            D.Log("隊伍" + (byte)(this.e_ArenaKind + 1) + " ; 隊員" + bIndex + " ; ID: " + m_SaveMemberArray[bIndex]);
        }
        ClientSocket.Send((byte)8, (byte)31, CsharpObj, true, true);
    }

    // 送封包:陣行存檔
    private void SendProtocol_8_32()
    {
        D.Log("------------送8_32協定--------------");

        Packet CsharpObj = new Packet();
        // The kind goes out as its enum value minus 4, then the team size, then each slot id as
        // ushort.
        CsharpObj.Add((byte)(this.e_ArenaKind - 4));                  //之後如果要用string會壞掉
        CsharpObj.Add((byte)m_SaveMemberArray.Length);
        for (int bIndex = 0; bIndex < m_SaveMemberArray.Length; bIndex++)
        {
            CsharpObj.Add((ushort)m_SaveMemberArray[bIndex]);
            D.Log("隊伍" + (byte)(this.e_ArenaKind) + " ; 隊員" + bIndex + " ; ID: " + m_SaveMemberArray[bIndex]);
        }
        ClientSocket.Send((byte)8, (byte)32, CsharpObj, true, true);
    }
    #endregion

    //地圖回傳確認關閉
    public void ProtocolBack_CloseUI()
    {
        // The team is stored in Team under the current kind before any branch runs.
        Singleton<Team>.Inst.SaveOtherTeam(e_ArenaKind, m_SaveMemberArray, null);
        switch (e_ArenaKind)
        {
            case EOtherTeamIndex.WorldBoss_Team1:
            case EOtherTeamIndex.WorldBoss_Team2:
            case EOtherTeamIndex.WorldBoss_Team3:
                // The WorldBoss teams close first and then pass the team to the callback.
                UIs.CloseUI<UITeam>();
                if (CallBack != null)
                {
                    this.CallBack.Invoke(m_SaveMemberArray);
                }
                break;
            case EOtherTeamIndex.Master_1:
                // 保存陣行王陣行part2
                Singleton<Team>.Inst.SaveMasterTeam((byte)EOtherTeamIndex.Master_1 ,m_SaveMemberArray);
                UIs.CloseUI<UITeam>();
                break;
            case EOtherTeamIndex.Master_2:
                Singleton<Team>.Inst.SaveMasterTeam((byte)EOtherTeamIndex.Master_2, m_SaveMemberArray);
                UIs.CloseUI<UITeam>();
                break;
            case EOtherTeamIndex.Master_3:
                Singleton<Team>.Inst.SaveMasterTeam((byte)EOtherTeamIndex.Master_3, m_SaveMemberArray);
                UIs.CloseUI<UITeam>();
                break;
            default:
                UIs.CloseUI<UITeam>();
                break;
        }
	}

    #endregion


    #region Command Handler

    private void OkBtn(bool iIsClick = false)
    {
        // m_IsSupportkind has side effects on m_FireTeam, so each OkBtn call also updates the
        // recommend list.
        if (m_IsSupportkind(e_ArenaKind))
        {
            m_OKLabel.text = Text.Get(310014);
            // WorldBoss, MatreialActivity and Expedition always keep OK enabled with the alternate
            // label, whatever iIsClick says.
            iIsClick = true;
        } 
        if(e_ArenaKind == EOtherTeamIndex.Expedition)
        {
            m_OKLabel.text = Text.Get(310014);
            iIsClick = true;
        }
        // The collider decides whether OK can be clicked, and the sprite swap only shows that
        // state.
        m_ClickOKObj.GetComponent<BoxCollider>().enabled = iIsClick;
        UISprite btnAnchor = m_ClickOKObj.transform.FindChild("Animation/Background").GetComponent<UISprite>();
        if (iIsClick == false)
        {
            btnAnchor.spriteName = "button_4or5_D";
        }
        else
        {
            btnAnchor.spriteName = "button_004_N";
        }
    }



    /// <summary>
    /// Only resets the SlideGUI grid. It is different from ResetUI, which reselects team slots and
    /// refreshes the left side.
    /// </summary>
    private void ReSetUI()
    {
        if (this.m_NewObj != null)
        {
            this.m_NewObj.ResetData();
            this.m_NewObj.ResetUI();
        }
    }

	private void Update()
	{
		// Runs only between OnOpenUI and OnCloseUI, which set and clear m_IsUpdateSW.
		if (m_NewObj != null && m_IsUpdateSW)
		{
			m_NewObj.ReData();
			this.m_DataIndex = m_NewObj.m_SendIndex();
			// When the change count goes up, row (count-1) % 9 is refilled. When it goes down, row
			// count % 9 is refilled. So both 10 to 11 and 11 to 10 refresh row 1.
			if (m_NewObj.m_SendChangeTimes() > this.m_SaveLastNum)
			{
				this.ObjUpData((m_NewObj.m_SendChangeTimes() - 1) % this.m_ObjInstCount);
				this.m_SaveLastNum = m_NewObj.m_SendChangeTimes();
			}
			else if (m_NewObj.m_SendChangeTimes() < this.m_SaveLastNum)
			{
				this.ObjUpData(m_NewObj.m_SendChangeTimes() % this.m_ObjInstCount);
				this.m_SaveLastNum = m_NewObj.m_SendChangeTimes();
			}
		}
    }

    private	void TranSportModelLoad()
	{
        UITransport uiTransport = UIs.GetUI<UITransport>();

        // Every slot is sent to UITransport by index, including empty ones as 0.
        for (int i=0; i < m_SaveMemberArray.Length; i++)
        {
            uiTransport.TeamIntoData(i, (ushort)m_SaveMemberArray[i]);

        }
    }

    #endregion

    #region Guide

    public void GuildBossR(GameObject iObj, ushort iHeroID)
    {
        //送2次的時候
        if (this.e_ArenaKind !=  EOtherTeamIndex.GuildBoss)
        {
            D.Log("不是幫會B的不用跑下去");
            return;
        }
        
        if(iObj == null || iHeroID <= 0)
        {
            D.LogError("資料有問題");
            return;
        }
        m_GuildSelectHeroObj = iObj;
        m_GuildSelectHeroID = iHeroID;
        D.LogWarning("你進來了!!");
        // The cell is reset and loses its team mark. The hero's stored blood value is then set to
        // 1, so it must already have an entry in m_BloodData, because Find returns null otherwise.
        m_GuildSelectHeroObj.GetComponent<MTeam>().ReSetHero();
        m_GuildSelectHeroObj.GetComponent<MTeam>().IntoTeam(false);

        Singleton<Team>.Inst.m_BloodData.Find((TeamBlood x) => { return x.m_HeroId == m_GuildSelectHeroID; }).m_BloodValue = 1;
    }

    private void BuyHeroRTime(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // Closes the check box. Either result is only logged.
        UIs.CloseUI<UICheckBox>();
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                D.Log("購買重置次數確定");
                break;
            case UICheckBox.ECheckResult.False:
                D.Log("取消");
                break;
            default:
                break;
        }
    }

    #endregion

    #region 陣行英雄相關計算

    protected override bool OnCloseUI(params object[] paramList)
    {

        // When leaving Transport mode, UITransport is pushed back onto the UI stack if this screen
        // opened on its own. Otherwise the UITransport that this screen activated is hidden again.
        if( e_ArenaKind == EOtherTeamIndex.Transport && !Singleton<Transport>.Inst.m_IsOpenTeamUI)
        {
          UIs.AddUIStack(typeof(UITransport));
            m_CurPointHeroId = 0;
        }
        else if (e_ArenaKind == EOtherTeamIndex.Transport && Singleton<Transport>.Inst.m_IsOpenTeamUI)
        {
            UIs.GetUI<UITransport>().gameObject.SetActive(false);
        }
        // 初始參數重置
        m_NowSelectModelMemberIndex = -1;
        m_NowSelectSmallTeam = -1;
        // Stops Update from refreshing rows while the screen is closed.
        m_IsUpdateSW = false;
        // 資料重置
        ReSetUI();
        // Forces the next opening to take a new warrior snapshot.
        m_HeroDataList = null;
        Singleton<Team>.Inst.FireAyReset();
        m_FireTeam = Singleton<Team>.Inst.m_FireAy;

        m_OKLabel.text = Text.Get(2249);
        // Blood values from this session are dropped.
        Singleton<Team>.Inst.m_BloodData.Clear();
        // The random event info is shown again once, and its flag is cleared.
        if (Singleton<Team>.Inst.m_IsRanShow)
        {
            UIs.GetUI<UIWorldRandomEventInfo>().SetActive(true);
            UIs.GetUI<UIWorldRandomEventInfo>().UpdateTeamInfo();
            Singleton<Team>.Inst.m_IsRanShow = false;
        }
        return base.OnCloseUI(paramList);
    }

    private void ArenaKindFrie()
    {
        // Only the supporting kinds take the fire list here. m_IsSupportkind itself sets it for
        // the Master kinds and clears it for other kinds.
        if( m_IsSupportkind(e_ArenaKind))
        {
            m_FireTeam = Singleton<Team>.Inst.m_FireAy;
        }
    }

    private bool m_IsSupportkind(EOtherTeamIndex iArenaKind)
    {
        // True for the WorldBoss kinds and MatreialActivity. The Master kinds reload m_FireTeam
        // and return false, Non returns false unchanged, and any other kind clears m_FireTeam and
        // returns false.
        if (iArenaKind == EOtherTeamIndex.WorldBoss_Team1 || iArenaKind == EOtherTeamIndex.WorldBoss_Team2 || iArenaKind == EOtherTeamIndex.WorldBoss_Team3)
        {
            return true;
        }
        else if (iArenaKind == EOtherTeamIndex.MatreialActivity)
        {
            return true;
        }
        else if (iArenaKind == EOtherTeamIndex.Master_1 || iArenaKind == EOtherTeamIndex.Master_2 || iArenaKind == EOtherTeamIndex.Master_3)
        {
            m_FireTeam = Singleton<Team>.Inst.m_FireAy;                   //陣行王特登陣行
            return false;
        }
        else if (iArenaKind == EOtherTeamIndex.Non)
        {
            return false;
        }
        m_FireTeam.Clear();
        return false;
    }
    #endregion 
    #region 新手地圖用
    public void TeamGuide()
    {
        // Clicks the third cell of the first row, so the grid must already be built by OpenUISet.
        GameObject iSelectObj = this.m_ObjList[0].GetComponent<MTeam2Dobj>().m_SaveObj[2];
        MTeam m_Team = iSelectObj.GetComponent<MTeam>();
        m_Team.Click_Seletc();
    }
    #endregion
    #region 新手武將用
    public void TeamFirstGuide()
    {
        // Clicks the first cell of the first row, so the grid must already be built.
        GameObject iSelectObj = this.m_ObjList[0].GetComponent<MTeam2Dobj>().m_SaveObj[0];
        MTeam m_Team = iSelectObj.GetComponent<MTeam>();
        m_Team.Click_Seletc();
    }
    #endregion
    #region 第一次穿越武將用
    public void Arena3Guide()
    {
        uint[] TeamArray = Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy;
        // Starts from an empty team of the current size. It copies deploy team 0 up to the shorter
        // length and marks each copied hero in the grid, then OnekeyUp fills the remaining slots.
        m_SaveMemberArray = new uint[m_TeamCountKind];
        this.RightUiSet();
        for (byte Teamindex = 0; Teamindex < m_SaveMemberArray.Length && Teamindex < TeamArray.Length; Teamindex++)
        {
            m_SaveMemberArray[Teamindex] = TeamArray[Teamindex];
            if (m_SaveMemberArray[Teamindex] == 0)
            {
                continue;
            }
            else
            {
                this.RightUiSet((ushort)m_SaveMemberArray[Teamindex], Teamindex + 1);
            }
        }
        this.OnekeyUp();
    }
    #endregion
    #region 五年電影第一個穿越場景基礎武將指定

    public void BaseTeamGuide()
    {
        // Needs a team size of at least two. The fixed ids go into slots 0 and 1, and the "all"
        // filter then rebuilds and re-sorts the grid so they lead it.
        m_SaveMemberArray = new uint[m_TeamCountKind];
        this.RightUiSet();
        m_SaveMemberArray[0] = 35;
        m_SaveMemberArray[1] = 42;
        this.ResetUI();
        SelectAll();
        Filter();
    }
    //第一次進入穿越把模型先選第一個
    public void First3DGuide()
    {
        // Selects button 0, which is slot 0 when team 0 is shown.
        this.ClickSelectModelBtn(m_SelectBtn[0]);
    }

    #endregion
}
