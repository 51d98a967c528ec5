using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Screen controller derived from UIController; OnLoadComplete builds widgets and handlers once,
/// and OnOpenUI clears the shown title index and requests fresh data.
/// </summary>
public class UIFeats : UIController
{
    #region 常數
    /// <summary>
    /// Subtracted from the width (z) of the child tab panel's clip region during Create setup, so a
    /// clip width of 720 becomes 700.
    /// </summary>
    private const float PANEL_TUNING = 20;
    /// <summary> 秀出幾個次頁籤 </summary>
    private const byte SHOW_CHILDTAB = 5; 
    /// <summary> 細項充滿幾筆才出現下方進度條 </summary>
    private const byte SHOW_LIST = 3;
    #endregion

    #region IUGUI參數
    [SerializeField]
    private UILabel m_Label_Title;
    [SerializeField]
    private GameObject m_Obj_BackButton;
    [SerializeField]
    private GameObject m_Obj_MoveButton_L;
    [SerializeField]
    private GameObject m_Obj_MoveButton_R;
    /// <summary>
    /// Main tab buttons; slot T is bound to ETab value T+1 in OnLoadComplete, so their inspector
    /// order must follow ETab starting at Sky.
    /// </summary>
    [SerializeField]
    private GameObject[] m_Obj_TabAy;
    /// <summary>
    /// Scroll panel holding the child tab grid; its UIGrid, SpringPanel, UIPanel and UIScrollView
    /// are all read or driven by StartFashion, OnClickMoveTab and ChickMoveButton_ChildTab.
    /// </summary>
    [SerializeField]
    private GameObject m_Obj_ChildTab;
    /// <summary>
    /// Template child tab; it becomes slot 0 and is cloned for the other slots, and its sprite and
    /// label colors are captured as the unselected colors.
    /// </summary>
    [SerializeField]
    private GameObject m_Obj_ChildTab_ThisOne;
    /// <summary>
    /// Filter toggle buttons; slot T gets a runtime Toggle whose EToggle is T, and that number also
    /// indexes m_bool_TogglAy.
    /// </summary>
    [SerializeField]
    private GameObject[] m_Obj_ToggleAy;
    [SerializeField]
    private GameObject m_Obj_ListPanel;
    /// <summary>
    /// Pool of recycled row views; CheckView and ResetView re-read it from the panel's child order
    /// after every rotation, so element 0 is always the row holding the lowest item shown.
    /// </summary>
    [SerializeField]
    private MFeats_List[] m_List_ListAy;
    /// <summary>
    /// Selected main tab; kept across clicks and read by AutoJump, DoTogglDataList and the debug
    /// dump.
    /// </summary>
    [SerializeField]
    private ETab m_ETab_SaveTab;
    /// <summary>
    /// Selected child tab key (a key of the tab's dictionary, not a slot position).
    /// </summary>
    [SerializeField]
    private byte m_byte_SaveChildTab;
    /// <summary>
    /// Mirror of each filter toggle's Check flag, reallocated to the toggle count in
    /// OnLoadComplete; GetData reads it to choose the filter.
    /// </summary>
    [SerializeField]
    private bool[] m_bool_TogglAy;
    /// <summary>
    /// Panel showing the equipped title; UI_UsingTitle shows it only when m_UsingTitleIndex is set.
    /// </summary>
    [SerializeField]
    private GameObject m_Obj_Using;
    [SerializeField]
    private UILabel m_Label_Using;
    /// <summary>
    /// Clicking this sprite runs UnloadTitle.
    /// </summary>
    [SerializeField]
    private UISprite m_Sprite_Using;
    /// <summary>
    /// Hidden when the screen opens and shown again by SendDataComeback and JumpComeback.
    /// </summary>
    [SerializeField]
    private GameObject m_Obj_Mask;
    #endregion

    #region 參數
    /// <summary> 次頁籤上限 </summary>
    private byte m_Childtabmax;
    /// <summary> 設置按鈕顏色 </summary>
    private Color[] m_Color_BackColor = new Color[] { new Color32(0, 0, 0, 0), new Color32(0, 0, 0, 0), new Color32(0, 0, 0, 198) };
    /// <summary>
    /// Tab sprite names: element 1 for the selected tab, element 0 for the others (see
    /// ChangeColor).
    /// </summary>
    private string[] PICTURENAME_TAB = new string[] { "button_001_N", "button_001_D" };
    /// <summary>
    /// Indexed by the EButton value, so element 0 (None) is empty and the order must follow
    /// EButton.
    /// </summary>
    private string[] BUTTONTEXT = new string[] { string.Empty, Text.Get(346), Text.Get(349), Text.Get(550064), Text.Get(550063) };
    /// <summary>
    /// Captured from the template in OnLoadComplete; ChangeColor restores unselected child tabs to
    /// these.
    /// </summary>
    private Color m_Color_ChildTabPreset_0, m_Color_ChildTabPreset_1;
    private Color m_Color_ChildTabChoose = new Color32(255, 255, 255, 255);
    private Color m_Color_TogglChoose = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Same white with zero alpha, used by ChangeColor to clear a toggle mark.
    /// </summary>
    private Color m_Color_TogglCancel = new Color(1F, 1F, 1F, 0F);
    /// <summary>
    /// When set in the inspector, OnGUI draws the debug buttons.
    /// </summary>
    [SerializeField]
    private bool m_TestButton;
    /// <summary> 次頁籤初始X軸座標值 </summary>
    private float m_Xcoordinate_ChildTab;
    /// <summary> 次頁籤初始Y軸座標值 </summary>
    private float m_Ycoordinate_ChildTab;
    /// <summary> 次頁籤初始Z軸座標值 </summary>
    private float m_Zcoordinate_ChildTab;
    /// <summary> 次頁籤Width </summary>
    private float m_CellWidth_ChildTab;
    /// <summary> 細項列表初始X軸座標值 </summary>
    private float m_Xcoordinate_Toggl;
    /// <summary> 細項列表初始Y軸座標值 </summary>
    private float m_Ycoordinate_Toggl;
    /// <summary> 細項列表初始Z軸座標值 </summary>
    private float m_Zcoordinate_Toggl;
    /// <summary> 細項列表Height </summary>
    private float m_CellWidth_Toggl;
    /// <summary> 次頁籤自動跳轉距離 </summary>
    private float m_Xcoordinate_ChildTab_AutoJump = -700;
    /// <summary> 切換次頁籤時幾個為一單位 </summary>
    private byte m_Number_ChildTab;
    /// <summary> 點我過去的控制器 </summary>
    private MFeats_Tab[] m_UIFeats_TabAy;
    /// <summary> 動態控制次頁籤 </summary>
    private MFeats_ChildTab[] m_UIFeats_ChildTabAy;
    /// <summary> Addin 過濾器 [非進度保存] 過濾正確的Tab/ChildTab </summary>
    private Dictionary<ETab, Dictionary<byte, ChildTabData>> m_str_AllTab;
    /// <summary> 過濾器 [進度保存] 過濾正確的Data </summary>
    private Dictionary<ETab, Dictionary<byte, Dictionary<byte, MainData>>> m_AllData;
    /// <summary> 過濾器 [暫存] 目前過濾正確的Data </summary>
    private Dictionary<byte, MainData> m_CurrentData;
    /// <summary> 第一筆達成的 </summary>
    private DataIndex m_FirstIndex;

    /// <summary> 暫存要用到的成就記憶體 </summary>
    public AchievementCondition m_Condition;
    /// <summary> 細項列表已往下位移的筆數 </summary>
    private byte m_StartChange;
    private bool m_Tab_TF;
    private bool m_ChildTab_TF;
    #endregion
    #region UI生成
    /// <summary>
    /// Order matters: SortData fills m_Childtabmax, which sizes the slot array, and layout values
    /// are read before any slot is cloned or moved.
    /// </summary>
    protected override void OnLoadComplete()
    {
        // The slot count equals the largest child tab number over all tabs, so child tabs numbered
        // 1..3 on one tab and 1..7 on another give 7 slots.
        SortData();

        m_UIFeats_ChildTabAy = new MFeats_ChildTab[m_Childtabmax];
        m_UIFeats_TabAy = new MFeats_Tab[m_Obj_TabAy.Length];

        for (byte T = 0; T < m_Obj_TabAy.Length; T++)
        {
            m_UIFeats_TabAy[T] = m_Obj_TabAy[T].GetComponent<MFeats_Tab>();
            // Plus one because ETab value 0 is None.
            m_UIFeats_TabAy[T].m_Tab = (ETab)(T + 1);

            UIButton _UIButton = m_UIFeats_TabAy[T].GetComponent<UIButton>();
            // _UIButton is declared inside the loop body, so each lambda captures its own button.
            EventDelegate.Add(_UIButton.onClick, delegate
            {
                ClickTab(EType.Tab, _UIButton.gameObject);
            });
        }

        // Starting layout values; page jumps, arrow bounds and list rotation are all measured from
        // them.
        m_Xcoordinate_ChildTab    = m_Obj_ChildTab.transform.localPosition.x;
        m_Ycoordinate_ChildTab    = m_Obj_ChildTab.transform.localPosition.y;
        m_Zcoordinate_ChildTab    = m_Obj_ChildTab.transform.localPosition.z;
        m_CellWidth_ChildTab      = m_Obj_ChildTab.GetComponent<UIGrid>().cellWidth;
        m_Color_ChildTabPreset_0  = m_Obj_ChildTab_ThisOne.GetComponent<MFeats_ChildTab>().m_Sprite_ChildTab.color;
        m_Color_ChildTabPreset_1  = m_Obj_ChildTab_ThisOne.GetComponent<MFeats_ChildTab>().m_Label_ChildTab.color;
        m_bool_TogglAy            = new bool[m_Obj_ToggleAy.Length];
        m_Xcoordinate_Toggl       = m_Obj_ListPanel.transform.localPosition.x;
        m_Ycoordinate_Toggl       = m_Obj_ListPanel.transform.localPosition.y;
        m_Zcoordinate_Toggl       = m_Obj_ListPanel.transform.localPosition.z;
        // The grid's cellHeight is stored as the list row pitch used by CheckView, ResetView and
        // AutoJumpScrollView.
        m_CellWidth_Toggl         = m_Obj_ListPanel.GetComponent<UIGrid>().cellHeight;

        // Slot 0 reuses the template and the others are clones with the same parent, local
        // position and scale, named "Bin_" plus the slot number.
        for (byte T = 0; T < m_UIFeats_ChildTabAy.Length; T++)
        {
            GameObject _Go;
            if (T != 0)
            {
                _Go = (GameObject)Instantiate(m_Obj_ChildTab_ThisOne, m_Obj_ChildTab_ThisOne.transform.position, m_Obj_ChildTab_ThisOne.transform.rotation);
                _Go.transform.parent = m_Obj_ChildTab_ThisOne.transform.parent;
                _Go.transform.localPosition = m_Obj_ChildTab_ThisOne.transform.localPosition;
                _Go.transform.localScale = m_Obj_ChildTab_ThisOne.transform.localScale;
                _Go.name = "Bin_" + T;
                m_UIFeats_ChildTabAy[T] = _Go.GetComponent<MFeats_ChildTab>();
            }
            else
            {
                m_Obj_ChildTab_ThisOne.name = "Bin_" + T;
                m_UIFeats_ChildTabAy[T] = m_Obj_ChildTab_ThisOne.GetComponent<MFeats_ChildTab>();
            }

            // Temporary key; UpdataChildTab overwrites it with the tab's real child tab keys.
            m_UIFeats_ChildTabAy[T].m_byte_ChildTab = (byte)(T + 1);

            UIEventTrigger _Event = m_UIFeats_ChildTabAy[T].GetComponent<UIEventTrigger>();
            EventDelegate.Add(_Event.onClick, delegate
            {
                ClickTab(EType.ChildTab, _Event.gameObject);
            });
            // Release and drag both refresh the arrows, because dragging moves the panel without
            // changing the spring target.
            EventDelegate.Add(_Event.onRelease, delegate
            {
                PressTab();
            });
            EventDelegate.Add(_Event.onDrag, delegate
            {
                PressTab();
            });
        }

        // Create mode re-enables the grid, springs the panel back to its start x and narrows the
        // clip region.
        StartFashion(EType.Create);//開啟設置
        EventDelegate.Add(m_Obj_MoveButton_L.GetComponent<UIButton>().onClick, delegate()
        {
            OnClickMoveTab(m_Obj_MoveButton_L);
        });
        EventDelegate.Add(m_Obj_MoveButton_R.GetComponent<UIButton>().onClick, delegate()
        {
            OnClickMoveTab(m_Obj_MoveButton_R);
        });

        // Each toggle needs a second child holding a UISprite and a TweenAlpha; the Toggle
        // component is added here at runtime and its mark points at that sprite.
        for (byte T = 0; T < m_Obj_ToggleAy.Length; T++)
        {
            UIButton _UIButton = m_Obj_ToggleAy[T].GetComponent<UIButton>();
            _UIButton.AddComponent<Toggle>();
            _UIButton.GetComponent<Toggle>().EToggle = (EToggle)T;
            _UIButton.GetComponent<Toggle>().Mark = _UIButton.transform.GetChild(1).GetComponent<UISprite>();
            EventDelegate.Add(_UIButton.onClick, delegate
            {
                ClickTab(EType.Toggle, _UIButton.gameObject);
            });
        }

        // Rows without an event trigger get one, so releasing or dragging a row runs CheckView to
        // recycle rows.
        for (byte T = 0; T < m_List_ListAy.Length; T++)
        {
            if (!m_List_ListAy[T].GetComponent<UIEventTrigger>())
            {
                m_List_ListAy[T].AddComponent<UIEventTrigger>();
            }

            UIEventTrigger _Event = m_List_ListAy[T].GetComponent<UIEventTrigger>();
            EventDelegate.Add(_Event.onRelease, CheckView);
            EventDelegate.Add(_Event.onDrag, CheckView);

            // Each reward placeholder is swapped for an item frame from UIFrame with the same
            // parent and position at 0.7 scale; the placeholder is deactivated, and the array slot
            // then refers to the frame that WriteData fills.
            for (byte T1 = 0; T1 < m_List_ListAy[T].m_Obj_Reward.Length; T1++)
            {
                GameObject _Go_Parent = m_List_ListAy[T].m_Obj_Reward[T1];
                GameObject _Go = UIs.GetUI<UIFrame>().GetItemFrameObj();
                _Go.transform.parent = m_List_ListAy[T].m_Obj_Reward[T1].transform.parent;
                _Go.transform.localPosition = m_List_ListAy[T].m_Obj_Reward[T1].transform.localPosition;
                _Go.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                _Go_Parent.SetActive(false);
                m_List_ListAy[T].m_Obj_Reward[T1] = _Go;
            }
        }

        EventDelegate.Add(m_Sprite_Using.GetComponent<UIEventTrigger>().onClick, UnloadTitle);
        EventDelegate.Add(m_Obj_BackButton.GetComponent<UIButton>().onClick, OnClickCloseUI);
        // While set, the next StartFashion in ChildTab mode also starts WaitCreateOver.
        m_FirstCreate = true;
    }

    /// <summary>
    /// The using-title index goes back to the empty index, whose zero fields make UI_UsingTitle
    /// hide the panel until UpMainData finds the equipped title again.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
        m_UsingTitleIndex = m_UnloadIndex;

        D.Log("開啟成就介面");
        m_Obj_Mask.SetActive(false);
        // Sends request 17/4 with encryption and the loading indicator turned on.
        ClientSocket.Send((byte)17, (byte)4, isEncrypt: true, showLoading: true);
    }
    #endregion

    #region UIEvent
    private static bool AchievDataAyinfo;
    private static AchievementData2[] m_AchievDataAy;
    /// <summary>
    /// Counts table entries whose completion flag is set but whose award flag is not; the table
    /// array is copied only on the first read, and later reads only recount flags.
    /// </summary>
    public static ushort m_RedPoint
    {
        get
        {
            if (!AchievDataAyinfo)
            {
                m_AchievDataAy = new AchievementData2[Singleton<Data>.Inst.achievementData2.Values.Count];
                Singleton<Data>.Inst.achievementData2.Values.CopyTo(m_AchievDataAy, 0);
                AchievDataAyinfo = true;
            }

            ushort _RedPoint = 0;
            for (short T = 0; T < m_AchievDataAy.Length; T++)
            {
                if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, m_AchievDataAy[T].CompleteMark))
                {
                    if (!Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, m_AchievDataAy[T].AwardMark))
                    {
                        _RedPoint++;
                    }
                }
            }
            return _RedPoint;
        }
    }
    /// <summary>
    /// When true, SendDataComeback runs ClickTab with no arguments, which searches every tab and
    /// jumps to the first claimable entry.
    /// </summary>
    public static bool FirstOne = false;
    private bool m_FirstCreate;
    /// <summary>
    /// Set by SendDataComeback and cleared when the screen closes.
    /// </summary>
    public bool m_bool_JumpDay;

    /// <summary> 協定17-0 從主畫面進來專用方法 </summary>
    public void JumpComeback()
    {
        // Recomputes all entry states and rewrites the rows from item 1 without selecting a tab
        // again.
        m_Obj_Mask.SetActive(true);
        UpMainData();
        SetUIListData(EType.Reset);
    }

    /// <summary> 開啟玩UI協定回來的事情 </summary>
    private IEnumerator WaitCreateOver(float iXcoordinate)
    {
        // Waits 1.5 s, then every 0.1 s puts the spring target back at the wanted x while the
        // target differs from it, then clears m_FirstCreate.
        SpringPanel _Spring               = m_Obj_ChildTab.GetComponent<SpringPanel>();
        yield return new WaitForSeconds(1.5f);
        while (_Spring.target.x != iXcoordinate)
        {
            _Spring.target                = new Vector3(iXcoordinate, m_Ycoordinate_ChildTab, m_Zcoordinate_ChildTab);
            _Spring.enabled               = true;
            yield return new WaitForSeconds(0.1f);
        }
        m_FirstCreate                     = false;
    }

    /// <summary> 協定17-0 回來的事情 </summary>
    public void SendDataComeback()
    {
        // UpMainData must run before UI_UsingTitle, since it finds the equipped title; HideTab
        // then reads the new Hide flags and tab markers before any click runs.
        m_Obj_Mask.SetActive(true);
        UpMainData();
        UI_UsingTitle();
        HideTab();
        if (FirstOne)
        {
            ClickTab();
        }
        SetUIListData(EType.Reset);
        m_bool_JumpDay = true;
    }

    /// <summary> 協定17-2 回來的事情 </summary>
    public void SendDataAward()
    {
        // Only the entry from the last award request (stored by CompoundButton) is recomputed
        // first, with the same rules as UpMainData.
        MainData _MainData       = m_AllData[m_TitleIndex.Tab][m_TitleIndex.ChildTab][m_TitleIndex.Number];
        _MainData.Toggle         = Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, _MainData.Data.CompleteMark) ?
                                   _MainData.Sort == ESort.Achievement ? EToggle.Complete : EToggle.ExistingTitle : EToggle.Incomplete;
        bool TF                  = _MainData.Data.Id == Singleton<Role>.Inst.appearanceData.achievementId;
        // Incomplete gives GoTo; complete with the award flag clear gives Canaward; award taken
        // gives None for achievements, or for titles AlreadyInstall when the id matches the role's
        // achievementId and InstallTitle otherwise.
        _MainData.Button         = _MainData.Toggle != EToggle.Incomplete ?
                                   Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, _MainData.Data.AwardMark) ?
                                   _MainData.Sort == ESort.Title ? TF ? EButton.AlreadyInstall : EButton.InstallTitle : EButton.None : EButton.Canaward : EButton.GoTo;
        // UpData rewrites the rows in place, keeping the current scroll shift.
        SetUIListData(EType.UpData);
        UpMainData();
        HideTab();
        // Rebuilds child tabs for the current tab without moving the panel, then looks for another
        // claimable entry in the same child tab.
        UpdataChildTab(m_ETab_SaveTab, false);
        byte[] _Index;
        bool _AutoJump = AutoJump(EType.ChildTab, out _Index);
        if (_AutoJump)
        {
            GameObject _Go = null;
            // Uses the first active slot at or after the found position; if none is active, _Go
            // stays null and the ChildTab click keeps the saved child tab.
            for (byte T = 0; T < m_UIFeats_ChildTabAy.Length; T++)
            {
                if (_Index[1] + T < m_UIFeats_ChildTabAy.Length && m_UIFeats_ChildTabAy[_Index[1] + T].gameObject.activeSelf)
                {
                    _Go = m_UIFeats_ChildTabAy[_Index[1] + T].gameObject;
                    break;
                }
            }
            ClickTab(EType.ChildTab, _Go, _Index, _AutoJump);
        }
    }
    
    /// <summary> 關閉按紐 </summary>
    private void OnClickCloseUI()
    {
        // The hero rank dictionaries are emptied so Condition adds them back from zero on the next
        // fill, then UIMain is told the screen closed.
        m_bool_JumpDay = false;
        // 清暫存記憶體
        if (m_Condition.HeroRank_Initial != null)
        {
            m_Condition.HeroRank_Initial.Clear();
        }

        if (m_Condition.HeroRank != null)
        {
            m_Condition.HeroRank.Clear();
        }

        UIs.CloseUI<UIFeats>();
        UIs.GetUI<UIMain>().ConfirmationMessage(EInterFaceKind.UIFeats);
    }
    #endregion

    #region 過濾器
    /// <summary> 取得特定頁籤下所有資料 </summary>
    private Dictionary<byte, Dictionary<byte, MainData>> GetData(ETab iTab)
    {
        // Returns the stored dictionary itself, so edits reach m_AllData; an unknown tab gives a
        // new empty dictionary and a log, never null.
        Dictionary<byte, Dictionary<byte, MainData>> _Data = new Dictionary<byte, Dictionary<byte, MainData>>();
        if (m_AllData.ContainsKey(iTab))
        {
            m_AllData.TryGetValue(iTab, out _Data);
        }
        else
        {
            D.Log("無該\"" + "頁籤" + "\"索引 :" + iTab);
        }
        return _Data;
    }
    /// <summary> 取得特定子頁籤下所有資料 </summary>
    private Dictionary<byte, MainData> GetData(ETab iTab, byte iChildTab, bool iFilter = false)
    {
        // Without the filter this returns the stored child dictionary; with it, a new dictionary
        // is built.
        Dictionary<byte, Dictionary<byte, MainData>> _Data = GetData(iTab);
        Dictionary<byte, MainData> _Data1 = new Dictionary<byte, MainData>();
        if (_Data.ContainsKey(iChildTab))
        {
            _Data.TryGetValue(iChildTab, out _Data1);
        }
        else
        {
            D.Log("無該\"" + "子頁籤" + "\"索引 :" + iTab);
        }
        if (iFilter)
        {
            // The first checked toggle wins: slot 0 gives Complete, 1 gives Incomplete, 2 gives
            // ExistingTitle, and no checked toggle gives All; ClickTab keeps at most one toggle
            // checked.
            EToggle _Target = EToggle.All;
            for (byte T = 0; T < m_bool_TogglAy.Length; T++)
            {
                if (m_bool_TogglAy[T])
                {
                    _Target = (EToggle)(T + 1);
                    break;
                }
            }
            Dictionary<byte, MainData> _Data2 = new Dictionary<byte, MainData>();
            MainData[] _MainDataAy = new MainData[_Data1.Count];
            _Data1.Values.CopyTo(_MainDataAy, 0);
            for (short T = 0; T < _MainDataAy.Length; T++)
            {
                // Hidden entries never reach the filtered list, whatever the filter.
                if (_MainDataAy[T].Hide)
                {
                    continue;
                }
                switch (_Target)
                {
                    case EToggle.All:
                        // Filtered keys are renumbered 1, 2, 3... so SetUIListData can address
                        // items by position plus one and the m_StartChange shift.
                        _Data2.Add((byte)(_Data2.Count + 1), _MainDataAy[T]);
                        break;
                    case EToggle.Complete:
                        // Complete keeps both completed achievements and completed titles.
                        if (_MainDataAy[T].Toggle != EToggle.Incomplete)
                        {
                            _Data2.Add((byte)(_Data2.Count + 1), _MainDataAy[T]);
                        }
                        break;
                    case EToggle.Incomplete:
                        if (_MainDataAy[T].Toggle == EToggle.Incomplete)
                        {
                            _Data2.Add((byte)(_Data2.Count + 1), _MainDataAy[T]);
                        }
                        break;
                    case EToggle.ExistingTitle:
                        if (m_bool_TogglAy[0])
                        {
                            //玩家若點完成就不顯示
                            break;
                        }
                        if (_MainDataAy[T].Toggle == EToggle.ExistingTitle)
                        {
                            _Data2.Add((byte)(_Data2.Count + 1), _MainDataAy[T]);
                        }
                        break;
                }
            }
            return _Data2;
        }
        return _Data1;
    }
    /// <summary> 取得特定類別下所有資料 </summary>
    private MainData GetData(ETab iTab, byte iChildTab, byte iIndex)
    {
        // A missing index returns a new MainData with null Data and Button None, so
        // AutoJumpGetData treats it as not claimable.
        Dictionary<byte, MainData> _Data = GetData(iTab, iChildTab);
        MainData _MainData = new MainData();
        if (_Data.ContainsKey(iIndex))
        {
            _Data.TryGetValue(iIndex, out _MainData);
        }
        else
        {
            D.Log("無該\"" + "成就" + "\"索引 :" + iTab);
        }
        return _MainData;
    }
    #endregion

    #region UI管理
    /// <summary> 將串表解析後的資料隱藏 </summary>
    private void HideTab()
    {
        // A tab button is shown when any entry under it is not hidden, and its red dot when
        // UpMainData gave the tab a first claimable index.
        for (byte T = 0; T < m_UIFeats_TabAy.Length; T++)
        {
            #region
            ETab _ETab = m_UIFeats_TabAy[T].m_Tab;
            Dictionary<byte, Dictionary<byte, MainData>> _Data = GetData(_ETab);
            byte[] _ChildTab = new byte[_Data.Count];
            _Data.Keys.CopyTo(_ChildTab, 0);

            bool _All = true;
            for (byte T1 = 0; T1 < _Data.Count; T1++)
            {
                Dictionary<byte, MainData> _MainDataAy = GetData(_ETab, _ChildTab[T1]);
                byte[] _Index = new byte[_MainDataAy.Count];
                _MainDataAy.Keys.CopyTo(_Index, 0);
                for (byte T2 = 0; T2 < _Index.Length; T2++)
                {
                    MainData _MainData = GetData(_ETab, _ChildTab[T1], _Index[T2]);
                    if (!_MainData.Hide)
                    {
                        _All = false;
                        // Only the entry loop is left here; other child tabs are still walked but
                        // cannot change the result.
                        break;
                    }
                }
            }
            if (!_All)
            {
                m_UIFeats_TabAy[T].m_Obj_Tab.SetActive(true);
            }
            else
            {
                m_UIFeats_TabAy[T].m_Obj_Tab.SetActive(false);
            }

            if (m_UIFeats_TabAy[T].m_FirstIndex != null)
            {
                m_UIFeats_TabAy[T].m_Obj_Red.SetActive(true);
            }
            else
            {
                m_UIFeats_TabAy[T].m_Obj_Red.SetActive(false);
            }
            #endregion
        }
    }
    /// <summary> 更新次頁籤 </summary>
    private void UpdataChildTab(ETab iSort, bool Correction = true, byte iIndex = 0)
    {
        // iSort must be a key of m_str_AllTab; SortData adds only tabs that have at least one
        // switched-on row.
        m_Number_ChildTab = 0;
        Dictionary<byte, ChildTabData> _String;
        m_str_AllTab.TryGetValue(iSort, out _String);
        byte[] _Index = new byte[_String.Count];
        _String.Keys.CopyTo(_Index, 0);
        // Slot T is bound to the T-th child tab key of this tab, so slots follow key order, not
        // key values.
        for (byte T = 0; T < _Index.Length; T++)
        {
            m_UIFeats_ChildTabAy[T].m_byte_ChildTab = _Index[T];
        }

        ChildTabData[] _ChildTabData = new ChildTabData[_String.Count];
        _String.Values.CopyTo(_ChildTabData, 0);

        // Slots past the tab's child tab count are hidden, and each shown slot gets its name, its
        // red dot and a count in m_Number_ChildTab.
        for (byte T = 0; T < m_UIFeats_ChildTabAy.Length; T++)
        {
            //紅點
            if (T < _ChildTabData.Length)
            {
                if (_ChildTabData[T].Index != null)
                {
                    m_UIFeats_ChildTabAy[T].m_Obj_Red.SetActive(true);
                }
                else
                {
                    m_UIFeats_ChildTabAy[T].m_Obj_Red.SetActive(false);
                }
            }

            if (T < _ChildTabData.Length)
            {
                m_UIFeats_ChildTabAy[T].m_Label_ChildTab.text = _ChildTabData[T].Name;
                m_UIFeats_ChildTabAy[T].SetActive(true);
                m_Number_ChildTab++;
            }
            else
            {
                m_UIFeats_ChildTabAy[T].SetActive(false);
            }
        }

        #region 把自身無資料的次控制器隱藏
        // Second pass: slot T pairs with the T-th key of m_AllData for this tab, which SortData
        // filled in the same pass and order as m_str_AllTab.
        Dictionary<byte, Dictionary<byte, MainData>> _Data = GetData(iSort);
        byte[] _ChildTab = new byte[_Data.Count];
        _Data.Keys.CopyTo(_ChildTab, 0);
        for (byte T = 0; T < _ChildTab.Length; T++)
        {
            Dictionary<byte, MainData> _MainDataAy = GetData(iSort, _ChildTab[T]);
            byte[] _MainDataIndex = new byte[_MainDataAy.Count];
            _MainDataAy.Keys.CopyTo(_MainDataIndex, 0);
            // Each slot is first hidden and removed from the count, then shown and counted again
            // once a non-hidden entry is found, so child tabs holding only hidden entries
            // disappear.
            m_UIFeats_ChildTabAy[T].SetActive(false);
            m_Number_ChildTab -= 1;
            for (byte T1 = 0; T1 < _MainDataIndex.Length; T1++)
            {
                MainData _MainData = GetData(iSort, _ChildTab[T], _MainDataIndex[T1]);
                if (!_MainData.Hide)
                { 
                    m_UIFeats_ChildTabAy[T].SetActive(true);
                    m_Number_ChildTab++;
                    break;
                }
            }
        }
        #endregion

        // Correction pages the panel to the slot at iIndex; SendDataAward skips it so the view
        // stays where the player was.
        if (Correction)
        {
            StartFashion(EType.ChildTab, iIndex);
        }
        ChickMoveButton_ChildTab();
    }
    #endregion

    #region UIGrid/SpringPanel
    private void DestroyObj(UnityEngine.Object iObj, EType iGrid = EType.None)
    {
        // Destroys the object, then waits for Unity to report it gone before running StartFashion
        // in the given mode.
        if (iObj)
        {
            Destroy(iObj);
            StartCoroutine(ChickObjDestroy(iObj, iGrid));
        }
        else
        {
            D.Log(string.Format("this Obj is not exist"));
        }
    }
    /// <summary> UIGrid/UIPanel 重整方法本體 </summary>
    private IEnumerator ChickObjDestroy(UnityEngine.Object iObj, EType iGrid = EType.None)
    {
        // Unity's overloaded equality reports a destroyed object as null; until then this
        // re-checks every 0.1 s by nesting itself.
        if (iObj == null)
        {
            StartFashion(iGrid);
            yield break;
        }
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(ChickObjDestroy(iObj, iGrid));
    }

    /// <summary>UIGrid/UIPanel 重整方法使用地點</summary>
    private void StartFashion(EType iFashion = EType.None, byte iIndex = 0)
    {
        // Create mode is the first layout: grid re-enabled, panel sprung to its recorded start and
        // the clip width reduced by PANEL_TUNING.
        if (iFashion == EType.Create)
        {
            //次頁籤
            m_Obj_ChildTab.GetComponent<UIGrid>().enabled = true;
            SpringPanel _Spring = m_Obj_ChildTab.GetComponent<SpringPanel>();
            _Spring.target = new Vector3(m_Xcoordinate_ChildTab, m_Ycoordinate_ChildTab, m_Zcoordinate_ChildTab);
            _Spring.enabled = true;
            Vector4 _Panel = m_Obj_ChildTab.GetComponent<UIPanel>().baseClipRegion;
            m_Obj_ChildTab.GetComponent<UIPanel>().baseClipRegion = new Vector4(_Panel.x, _Panel.y, _Panel.z - PANEL_TUNING, _Panel.w);
        }
        if (iFashion == EType.ChildTab)
        {
            m_Obj_ChildTab.GetComponent<UIGrid>().enabled = true;
            // Integer page of the target slot, e.g. iIndex 7 gives page 1 and x = start - 700,
            // while iIndex 3 gives page 0 and the start x.
            byte _Pagecount = iIndex != 0 ? (byte)(iIndex / SHOW_CHILDTAB) : (byte)0;
            float _Xcoordinate = m_Xcoordinate_ChildTab_AutoJump * _Pagecount + m_Xcoordinate_ChildTab;
            SpringPanel _Spring = m_Obj_ChildTab.GetComponent<SpringPanel>();
            _Spring.target = new Vector3(_Xcoordinate, m_Ycoordinate_ChildTab, m_Zcoordinate_ChildTab);
            _Spring.enabled = true;
            UIScrollView _UIScrollView = m_Obj_ChildTab.GetComponent<UIScrollView>();
            // With five or fewer visible child tabs all fit, so dragging is turned off.
            if (m_Number_ChildTab <= SHOW_CHILDTAB)
            {
                _UIScrollView.enabled = false;
            }
            else
            {
                _UIScrollView.enabled = true;
            }
            // On the first paging after load, WaitCreateOver re-sets the target after a delay.
            if (m_FirstCreate)
            {
                CoroutineMgr.StartCoroutineEx(WaitCreateOver(_Xcoordinate));
            }
        }
    }

    /// <summary> 玩家點移動到上/下頁事情 </summary>
    private void OnClickMoveTab(GameObject iGo)
    {
        bool TF = true;
        SpringPanel _Spring = m_Obj_ChildTab.GetComponent<SpringPanel>();
        // Starts from the spring target rather than the live position, so quick repeated clicks
        // add up one cell width each.
        float _Xcoordinate = _Spring.target.x;
        bool _Left = iGo == m_Obj_MoveButton_L;
        if (!_Left)
        {
            // The right button moves content left (x down by one cell); the left button moves it
            // right.
            _Spring.target = new Vector3(_Xcoordinate -= m_CellWidth_ChildTab, m_Ycoordinate_ChildTab, m_Zcoordinate_ChildTab);
        }
        else if (_Left == TF)
        {
            _Spring.target = new Vector3(_Xcoordinate += m_CellWidth_ChildTab, m_Ycoordinate_ChildTab, m_Zcoordinate_ChildTab);
        }
        _Spring.enabled = true;
        ChickMoveButton_ChildTab();
    }

    /// <summary> 查看細項編號 並且對應"該"設置 </summary>
    private void CheckView()
    {
        // Rows are recycled only when the filtered list has more items than the pool has rows.
        byte _Count = (byte)m_CurrentData.Count;
        byte _Length = (byte)m_List_ListAy.Length;

        if (_Count > _Length)
        {
            byte _Number = (byte)(_Count - _Length);
            if (_Number > 0)
            {
                // The scroll distance needed grows by one row per shift already made; with a
                // 100-unit row and no shift yet, the threshold sits 250 units from the start y.
                float _Over = 2.5f + m_StartChange;
                float _Start = DoAbs(m_Obj_ListPanel.transform.localPosition.y);
                float _Mid = DoAbs(m_Ycoordinate_Toggl);
                float _End_Up = DoAbs(_Mid + m_CellWidth_Toggl * _Over);
                float _End_Down = DoAbs(_Mid - m_CellWidth_Toggl * _Over);
                Vector3 _Up = m_List_ListAy[m_List_ListAy.Length - 1].transform.localPosition;
                Vector3 _Down = m_List_ListAy[0].transform.localPosition;

                // Scrolling up: the top row moves below the bottom one and becomes the last child,
                // the pool is re-read from child order, and Up writes item rows + shift into the
                // new bottom row, e.g. 6 rows at shift 1 show item 7.
                if (m_StartChange < _Number && _Start > _End_Up)
                {
                    byte T = 0;
                    m_List_ListAy[T].transform.localPosition = new Vector3(0, _Up.y - m_CellWidth_Toggl, 0);
                    // GetChild by pool index assumes the list rows are the only children of the
                    // list panel, in pool order.
                    m_Obj_ListPanel.transform.GetChild(T).SetAsLastSibling();
                    for (byte T1 = 0; T1 < m_List_ListAy.Length; T1++)
                    {
                        m_List_ListAy[T1] = m_Obj_ListPanel.transform.GetChild(T1).GetComponent<MFeats_List>();
                    }
                    m_StartChange++;
                    SetUIListData(EType.Up);
                }
                // Scrolling back: the bottom row moves above the top one and becomes the first
                // child, and Down writes item shift + 1 into it, e.g. shift 1 drops to 0 and row 0
                // shows item 1.
                if (m_StartChange > 0 && _Start < _End_Down)
                {
                    byte T = (byte)(m_List_ListAy.Length - 1);
                    m_List_ListAy[T].transform.localPosition = new Vector3(0, _Down.y + m_CellWidth_Toggl, 0);
                    m_Obj_ListPanel.transform.GetChild(T).SetAsFirstSibling();
                    for (byte T1 = 0; T1 < m_List_ListAy.Length; T1++)
                    {
                        m_List_ListAy[T1] = m_Obj_ListPanel.transform.GetChild(T1).GetComponent<MFeats_List>();
                    }
                    m_StartChange--;
                    SetUIListData(EType.Down);
                }
            }
        }
    }

    /// <summary> 還原細項編號內容 </summary>
    private void ResetView(bool iAutoJump)
    {
        // Undoes one rotation per recursive call, moving the bottom row back to the top until the
        // shift is zero.
        if (m_StartChange > 0)
        {
            Vector3 _Down = m_List_ListAy[0].transform.localPosition;
            byte T = (byte)(m_List_ListAy.Length - 1);
            m_List_ListAy[T].transform.localPosition = new Vector3(0, _Down.y + m_CellWidth_Toggl, 0);
            m_Obj_ListPanel.transform.GetChild(T).SetAsFirstSibling();
            for (byte T1 = 0; T1 < m_List_ListAy.Length; T1++)
            {
                m_List_ListAy[T1] = m_Obj_ListPanel.transform.GetChild(T1).GetComponent<MFeats_List>();
            }
            m_StartChange--;
            ResetView(iAutoJump);
        }
        // With no shift left, rows are rewritten from item 1 and the list panel springs back to
        // its start y.
        if (m_StartChange == 0)
        {
            SetUIListData(EType.Reset);
            m_Obj_ListPanel.GetComponent<SpringPanel>().target = new Vector3(0, m_Ycoordinate_Toggl);
            m_Obj_ListPanel.GetComponent<SpringPanel>().enabled = true;
        }
    }
    #endregion

    #region Tools
    /// <summary> 檢查次頁籤按鈕是否要隱藏/顯示 </summary>
    private void ChickMoveButton_ChildTab(bool iTF = false)
    {
        #region
        SpringPanel _Spring = m_Obj_ChildTab.GetComponent<SpringPanel>();

        float _Now;
        // Compares magnitudes, so the bounds come from the start x whatever its sign.
        float _Start = DoAbs(m_Xcoordinate_ChildTab);

        if (iTF)
        {
             // During a drag the live panel position is used, since the spring target has not
             // moved.
             _Now = DoAbs(m_Obj_ChildTab.transform.localPosition.x);//Panel響應座標值立刻改變的座標
        }
        else
        {
             _Now = DoAbs(_Spring.target.x);
        }
        // Left arrow appears once the panel is half the start offset past it; with start x -100
        // that is at |x| 150.
        float _Left = (_Start + (_Start / 2));
        // Right arrow stays while more than five tabs remain to the right; with start 100, cell
        // 140 and 8 tabs the bound is 100 + 420 - 70 = 450, so three right clicks from -100 to
        // -520 hide it.
        float _Right = (_Start + (m_CellWidth_ChildTab * (m_Number_ChildTab - 5)) - (m_CellWidth_ChildTab / 2));

        if (_Now >= _Left)
        {
            m_Obj_MoveButton_L.SetActive(true);
        }
        else
        {
            m_Obj_MoveButton_L.SetActive(false);
        }

        if (_Now <= _Right)
        {
            m_Obj_MoveButton_R.SetActive(true);
        }
        else
        {
            m_Obj_MoveButton_R.SetActive(false);
        }
        #endregion
    }

    /// <summary> 負數取正 | 此方法是給NGUI滾動時用的 </summary>
    private float DoAbs(float value)
    {
        return (value < 0) ? -value : value;
    }

    /// <summary> 按到按鈕後要對應出的反應 </summary>
    private void PressTab()
    {
        SpringPanel _Spring         = m_Obj_ChildTab.GetComponent<SpringPanel>();
        // A running spring means a button or page jump moved the panel, so its target is the right
        // position to test; otherwise the drag moved it directly.
        if (_Spring.enabled)
        {
            ChickMoveButton_ChildTab();
        }
        else
        {
            ChickMoveButton_ChildTab(true);
        }
    }

    /// <summary> 轉跳判斷 </summary>
    private bool AutoJump(EType iType, out byte[] iIndex)
    {
        // Search scope: None searches every tab, Tab searches the saved tab, ChildTab searches
        // only the saved child tab.
        object[] _Param     = new object[3];
        byte[] _Index       = new byte[3];
        bool TFplace        = false;
        switch (iType)
        {
            case EType.None:
                TFplace     = AutoJumpGetData(iType, out _Param, out _Index);
                break;
            case EType.Tab:
                TFplace     = AutoJumpGetData(iType, out _Param, out _Index, m_ETab_SaveTab);
                break;
            case EType.ChildTab:
                TFplace     = AutoJumpGetData(iType, out _Param, out _Index, m_ETab_SaveTab, m_byte_SaveChildTab);
                break;
            default:
                D.Log("Error:自動轉跳無此列舉!!");
                break;
        };
        // On a hit, iIndex is the shared m_AotoIndex array of tab position, child tab position and
        // entry position, so a later search overwrites it.
        if (TFplace)
        {
            D.Log(string.Format("頁籤:{0}、子頁籤:{1}、資料:{2}", (ETab)(byte)_Param[0], (byte)_Param[1], (byte)_Param[2]));
            D.Log(string.Format("頁籤索引:{0}、子頁籤索引:{1}、資料索引:{2}", _Index[0], _Index[1], _Index[2]));
            iIndex = _Index;
            return TFplace;
        }

        D.Log("沒有領獎資訊可轉跳!!");
        // On a miss the caller gets a fresh all-zero index, which ClickTab uses as the first tab
        // and first positions.
        _Index  = new byte[3];
        iIndex  = _Index;
        return TFplace;
    }
    /// <summary> 搜尋回來有可以領獎東西對應索引值 </summary>
    private bool AutoJumpGetData(EType iType, out object[] iGetparam, out byte[] iGetIndex, ETab iTab = ETab.Sky, byte iChildTab = 1, byte iData = 1)
    {
        bool TF                                             = false;
        byte[] _Index;
        Dictionary<ETab, Dictionary<byte, Dictionary<byte, MainData>>> _MainDataDictionary = m_AllData;
        Dictionary<byte, Dictionary<byte, MainData>> _MainDataDictionary_Tab;
        Dictionary<byte, MainData> _MainDataDictionary_ChildTab;
        MainData _MainData;
        switch ((EType)iType)
        {
            case EType.None:
                // Tab values are taken as 1 to Count, not from the dictionary keys.
                for (byte T = 0; T < _MainDataDictionary.Count; T++)
                {
                    m_AotoParam[0] = (ETab)(byte)(T + 1);
                    m_AotoIndex[0] = T;
                    TF = AutoJumpGetData(EType.Tab, out iGetparam, out iGetIndex, (ETab)(byte)m_AotoParam[0]);
                    if (TF)
                    {
                        D.Log("自動轉跳功能轉跳[" + "頁籤:" + m_UIFeats_TabAy[T].m_Tab + "] " + "頁籤索引 = " + T);
                        return TF;
                    }
                }
                break;

            case EType.Tab:
                _MainDataDictionary_Tab = GetData(iTab);
                m_AotoParam[0] = iTab;
                // Tab position is the enum value minus one, matching the order set on m_Obj_TabAy.
                m_AotoIndex[0] = (byte)((byte)iTab - 1);
                _Index = new byte[_MainDataDictionary_Tab.Count];
                _MainDataDictionary_Tab.Keys.CopyTo(_Index, 0);
                for (byte T = 0; T < _Index.Length; T++)
                {
                    m_AotoParam[1] = _Index[T];
                    m_AotoIndex[1] = T;
                    // E.g. a hit on the third entry of Sky's second child tab with key 3 leaves
                    // keys {Sky, 3, 3} and positions {0, 1, 2}.
                    TF = AutoJumpGetData(EType.ChildTab, out iGetparam, out iGetIndex, (ETab)(byte)m_AotoParam[0], (byte)m_AotoParam[1]);
                    if (TF)
                    {
                        D.Log("自動轉跳功能轉跳[" + "子頁籤索引:" + _Index[T] + "] " + "子頁籤索引 = " + T);
                        return TF;
                    }
                }
                break;

            case EType.ChildTab:
                _MainDataDictionary_ChildTab = GetData(iTab, iChildTab);
                m_AotoParam[0] = iTab;
                m_AotoParam[1] = iChildTab;
                m_AotoIndex[0] = (byte)((byte)iTab - 1);
                // The child tab's position among this tab's keys is recomputed here, since a
                // ChildTab search can start without the Tab level above it.
                m_AotoIndex[1] = GetChildTabIndex(iTab, iChildTab);
                _Index = new byte[_MainDataDictionary_ChildTab.Count];
                _MainDataDictionary_ChildTab.Keys.CopyTo(_Index, 0);
                for (byte T = 0; T < _Index.Length; T++)
                {
                    m_AotoParam[2] = _Index[T];
                    m_AotoIndex[2] = T;
                    TF = AutoJumpGetData(EType.Data, out iGetparam, out iGetIndex, (ETab)(byte)m_AotoParam[0], (byte)m_AotoParam[1], (byte)m_AotoParam[2]);
                    if (TF)
                    {
                        D.Log("自動轉跳功能轉跳[" + "資料索引:" + _Index[T] + "] " + "資料索引 = " + T);
                        return TF;
                    }
                }
                break;

            case EType.Data:
                // Entries are read unfiltered by their original key, so hidden entries are also
                // counted in the positions.
                _MainData = GetData(iTab, iChildTab, iData);
                if (_MainData.Button == EButton.Canaward)
                {
                    iGetparam = m_AotoParam;
                    iGetIndex = m_AotoIndex;
                    return true;
                }
                break;

            default:
                break;
        }
        // On a miss the out values still point at the shared arrays holding the last indices
        // tried; AutoJump discards them.
        iGetparam = m_AotoParam;
        iGetIndex = m_AotoIndex;
        return TF;
    }
    /// <summary> 取得字典Value沒有被選中過的順位 </summary>
    private byte GetChildTabIndex(ETab iTab, byte iChildTab)
    {
        byte[] _KeyAy;
        // Returns the position of iChildTab among the tab's keys in dictionary order, or 0 when
        // the key is missing.
        Dictionary<byte, Dictionary<byte, MainData>> _MainDataDictionary_Tab = GetData(iTab);
        _KeyAy = new byte[_MainDataDictionary_Tab.Count];
        _MainDataDictionary_Tab.Keys.CopyTo(_KeyAy, 0);
        Dictionary<byte, byte> _DicyInfo = new Dictionary<byte, byte>(_KeyAy.Length);
        for (byte T = 0; T < _KeyAy.Length; T++)
        {
            if (_DicyInfo.ContainsValue(_KeyAy[T]))
            {
                continue;
            }
            _DicyInfo.Add(T, _KeyAy[T]);
        }
        _KeyAy = new byte[_KeyAy.Length];
        _DicyInfo.Values.CopyTo(_KeyAy, 0);
        for (byte T = 0; T < _KeyAy.Length; T++)
        {
            if (_KeyAy[T] == iChildTab)
            {
                return T;
            }
        }
        return 0;
    } 
    #endregion

    #region 點擊
    /// <summary> 點擊方法 </summary>
    private void ClickTab(EType iType = EType.None, GameObject iGo = null, byte[] iIndex = null, bool iAutoJump = false)
    {
        byte[] _Index   = null;
        bool TF         = false;
        GameObject _Go  = null;
        if (iType == EType.None)
        {
            // A miss still clicks the tab at position 0, with no jump.
            iAutoJump   = AutoJump(iType, out _Index);
            D.Log(string.Format("[點擊] 頁籤索引:{0}、子頁籤索引:{1}、資料索引:{2}", _Index[0], _Index[1], _Index[2]));
            ClickTab(EType.Tab, m_Obj_TabAy[_Index[0]].gameObject, _Index, iAutoJump);
        }
        if (iType == EType.Tab)
        {
            MFeats_Tab _MFeats_Tab = iGo.GetComponent<MFeats_Tab>();
            m_ETab_SaveTab = _MFeats_Tab.m_Tab;
            if (iAutoJump)
            {
                // A jump from above keeps its index; a direct click searches only this tab.
                _Index      = iIndex;
            }
            else
            {
                iAutoJump   = AutoJump(iType, out _Index);
            }
            // Rebuilds the child tabs and pages the panel to the found child tab position (0 when
            // nothing was found).
            UpdataChildTab(_MFeats_Tab.m_Tab, true, _Index[1]);

            for (byte T = 0; T < m_UIFeats_ChildTabAy.Length; T++)
            {
                if (_Index[1] + T < m_UIFeats_ChildTabAy.Length && m_UIFeats_ChildTabAy[_Index[1] + T].gameObject.activeSelf)
                {
                    _Go     = m_UIFeats_ChildTabAy[_Index[1] + T].gameObject;
                    break;
                }
            }
            ClickTab(EType.ChildTab, _Go, _Index, iAutoJump);
        }
        if (iType == EType.ChildTab)
        {
            // A null child tab object leaves the saved child tab as it was.
            if (iGo != null)
            {
                MFeats_ChildTab _MFeats_ChildTab = iGo.GetComponent<MFeats_ChildTab>();
                m_byte_SaveChildTab = _MFeats_ChildTab.m_byte_ChildTab;
            }
            if (iAutoJump)
            {
                _Index = iIndex;
            }
            else
            {
                iAutoJump = AutoJump(iType, out _Index);
            }
            if (iAutoJump)
            {
                for (byte T = 0; T < m_Obj_ToggleAy.Length; T++)
                {
                    // Clicking a checked toggle again flips it off, so when a jump runs under an
                    // active filter the list is rebuilt unfiltered and the claimable entry can be
                    // found.
                    TF = m_Obj_ToggleAy[T].GetComponent<Toggle>().Check;
                    if (TF)
                    {
                        ClickTab(EType.Toggle, m_Obj_ToggleAy[T], _Index, iAutoJump);
                        break;
                    }
                    // No toggle checked: build the list directly and scroll to the found entry.
                    if (T == m_Obj_ToggleAy.Length - 1)
                    {
                        DoTogglDataList(iAutoJump, _Index[2]);
                    }
                }
            }
            else
            {
                DoTogglDataList(iAutoJump, _Index[2]);
            }
        }
        if (iType == EType.Toggle)
        {
            Toggle _Toggle      = iGo.GetComponent<Toggle>();
            // The Check flag and its mirror in m_bool_TogglAy are flipped together, and the mark
            // tween is played.
            _Toggle.Check       = !_Toggle.Check;
            m_bool_TogglAy[(byte)_Toggle.EToggle] = _Toggle.Check;
            iGo.transform.GetChild(1).GetComponent<TweenAlpha>().Toggle();
            if (_Toggle.Check)
            {
                // Checking one toggle unchecks any other and replays its tween, keeping at most
                // one filter on.
                for (byte T = 0; T < m_Obj_ToggleAy.Length; T++)
                {
                    if (iGo == m_Obj_ToggleAy[T])
                    {
                        continue;
                    }
                    if (m_Obj_ToggleAy[T].GetComponent<Toggle>().Check)
                    {
                        m_Obj_ToggleAy[T].GetComponent<Toggle>().Check = false;
                        m_bool_TogglAy[(byte)m_Obj_ToggleAy[T].GetComponent<Toggle>().EToggle] = false;
                        m_Obj_ToggleAy[T].transform.GetChild(1).GetComponent<TweenAlpha>().Toggle();
                    }
                }
            }
            // A toggle clicked by the player carries no index, so the list starts at item 0 with
            // no jump.
            DoTogglDataList(iAutoJump, iIndex != null ? iIndex[2] : (byte)0);
        }

        // Each nested call colors its own level; a None click has no level of its own to color
        // here.
        ChangeColor(iType, iGo);
    }
    /// <summary> 變色 </summary>
    private void ChangeColor(EType iType, GameObject iGo)
    {
        if (iType == EType.Tab)
        {
            for (byte T = 0; T < m_UIFeats_TabAy.Length; T++)
            {
                UIButton _UIButton = m_UIFeats_TabAy[T].GetComponent<UIButton>();
                if (iGo == m_UIFeats_TabAy[T].gameObject)
                {
                    // Selected tab gets sprite element 1 for normal, disabled and hover states;
                    // the others get element 0.
                    _UIButton.normalSprite      = PICTURENAME_TAB[1];
                    _UIButton.disabledSprite    = PICTURENAME_TAB[1];
                    _UIButton.hoverSprite       = PICTURENAME_TAB[1];
                }
                else
                {
                    _UIButton.normalSprite      = PICTURENAME_TAB[0];
                    _UIButton.disabledSprite    = PICTURENAME_TAB[0];
                    _UIButton.hoverSprite       = PICTURENAME_TAB[0];
                }
            }
        }

        if (iType == EType.ChildTab)
        {
            for (byte T = 0; T < m_UIFeats_ChildTabAy.Length; T++)
            {
                // Each child tab slot carries two UIButton components: the first takes the sprite
                // color and the second the label color.
                UIButton[] _UIButton        = m_UIFeats_ChildTabAy[T].GetComponents<UIButton>();
                if (iGo == m_UIFeats_ChildTabAy[T].gameObject)
                {
                    _UIButton[0].defaultColor   = m_Color_ChildTabChoose;
                    _UIButton[0].hover          = m_Color_ChildTabChoose;
                    _UIButton[1].defaultColor   = m_Color_ChildTabChoose;
                    _UIButton[1].hover          = m_Color_ChildTabChoose;

                    m_UIFeats_ChildTabAy[T].m_Sprite_ChildTab.GetComponent<TweenColor>().to = m_Color_ChildTabChoose;
                    m_UIFeats_ChildTabAy[T].m_Label_ChildTab.GetComponent<TweenColor>().to = m_Color_ChildTabChoose;
                }
                else
                {
                    _UIButton[0].defaultColor   = m_Color_ChildTabPreset_0;
                    _UIButton[0].hover          = m_Color_ChildTabPreset_0;
                    _UIButton[1].defaultColor   = m_Color_ChildTabPreset_1;
                    _UIButton[1].hover          = m_Color_ChildTabPreset_1;

                    m_UIFeats_ChildTabAy[T].m_Sprite_ChildTab.GetComponent<TweenColor>().to = m_Color_ChildTabPreset_0;
                    m_UIFeats_ChildTabAy[T].m_Label_ChildTab.GetComponent<TweenColor>().to = m_Color_ChildTabPreset_1;
                }
            }
        }
        if (iType == EType.Toggle)
        {
            Toggle _Toggle              = iGo.GetComponent<Toggle>();
            TweenAlpha _Tween           = _Toggle.transform.GetChild(1).GetComponent<TweenAlpha>();
            // A checked toggle's mark is set opaque white unless its alpha is already exactly 1,
            // in which case it is cleared; the tween is then enabled either way.
            if (_Toggle.Check)
            {
                if (_Toggle.Mark.color.a != 1)
                {
                    _Toggle.Mark.color  = m_Color_TogglChoose;
                }
                else if (_Toggle.Mark.color.a != 0)
                {
                    _Toggle.Mark.color  = m_Color_TogglCancel;
                }
            }
            _Tween.enabled              = true;
        }
    }
    #endregion

    #region 重新根據串表--開始
    private void SortData()
    {
        // Rebuilds both dictionaries from scratch; m_Childtabmax is not reset, so it keeps the
        // largest child tab number seen.
        m_AllData   = new Dictionary<ETab, Dictionary<byte, Dictionary<byte, MainData>>>();
        m_str_AllTab = new Dictionary<ETab, Dictionary<byte, ChildTabData>>();

        foreach (AchievementData2 _AchievementTable in Singleton<Data>.Inst.achievementData2.Values)
        {
            // Rows with Seitch 0 are left out of every dictionary, screen and count in this class
            // (m_RedPoint and CheckAchievementMatk read the raw table instead).
            if (_AchievementTable.Seitch == 0)
            {
                continue;
            }
            #region Create Dictionary
            if (!m_AllData.ContainsKey(_AchievementTable.ETab))
            {
                //使用頁的串表
                Dictionary<byte, Dictionary<byte, MainData>> _DictionaryAll = new Dictionary<byte, Dictionary<byte, MainData>>();
                m_AllData.Add(_AchievementTable.ETab, _DictionaryAll);

                //頁籤串表
                if (!m_str_AllTab.ContainsKey(_AchievementTable.ETab))
                {
                    Dictionary<byte, ChildTabData>  _DictionaryStr = new Dictionary<byte, ChildTabData>();
                    m_str_AllTab.Add(_AchievementTable.ETab, _DictionaryStr);
                }
            }

            if (!m_AllData[_AchievementTable.ETab].ContainsKey(_AchievementTable.ChildTab))
            {
                //使用子頁的串表
                Dictionary<byte, MainData> _DictionaryChild = new Dictionary<byte, MainData>();
                m_AllData[_AchievementTable.ETab].Add(_AchievementTable.ChildTab, _DictionaryChild);

                //子頁籤串表
                if (!m_str_AllTab[_AchievementTable.ETab].ContainsKey(_AchievementTable.ChildTab))
                {
                    ChildTabData _ChildTabData = new ChildTabData();
                    // A child tab takes its label from the first row seen for it.
                    _ChildTabData.Name = Text.Get(_AchievementTable.ChildTabID);
                    m_str_AllTab[_AchievementTable.ETab].Add(_AchievementTable.ChildTab, _ChildTabData);
                }
            }
            #endregion

            #region Running
            // Entries are numbered 1, 2, 3... per child tab in table enumeration order, and that
            // number also goes into the entry's DataIndex.
            byte _Number = (byte)(m_AllData[_AchievementTable.ETab][_AchievementTable.ChildTab].Count + 1);
            MainData _MainData = new MainData();
            _MainData.Data = _AchievementTable;
            DataIndex _Index = new DataIndex();
            _Index.Tab = _AchievementTable.ETab;
            _Index.ChildTab = _AchievementTable.ChildTab;
            _Index.Number = _Number;
            _MainData.Index = _Index;
            m_AllData[_AchievementTable.ETab][_AchievementTable.ChildTab].Add(_Number, _MainData);

            m_Childtabmax = m_Childtabmax < _AchievementTable.ChildTab ? _AchievementTable.ChildTab : m_Childtabmax;
            #endregion
        }
    }

    private void UpMainData()
    {
        // Every first-claimable marker is cleared first, so a claimed reward's red dot goes away
        // when nothing else is claimable.
        m_FirstIndex                = null;
        for (byte T = 0; T < m_UIFeats_TabAy.Length; T++)
        {
            m_UIFeats_TabAy[T].m_FirstIndex = null;
        }
        foreach (Dictionary<byte, ChildTabData> _Dictionary in m_str_AllTab.Values)
        {
            foreach (ChildTabData _ChildTabData in _Dictionary.Values)
            {
                _ChildTabData.Index = null;
            }
        }
        for (byte T = 0; T < m_UIFeats_ChildTabAy.Length; T++)
        {
            m_UIFeats_ChildTabAy[T].m_FirstIndex = null;
        }

        byte _Tab                   = 0;
        ETab[] _ETabs               = new ETab[m_AllData.Keys.Count];
        // Keys and Values of one Dictionary enumerate in matching order, so position _Tab (and
        // _ChlidTab below) pairs each value with its key.
        m_AllData.Keys.CopyTo(_ETabs, 0);
        foreach (Dictionary<byte, Dictionary<byte, MainData>> _Dictionary_Tab in m_AllData.Values)
        {
            ETab _ETabSelect                    = _ETabs[_Tab];
            byte _ChlidTab                      = 0;
            foreach (Dictionary<byte, MainData> _Dictionary_ChildTab in _Dictionary_Tab.Values)
            {
                byte[] _ChildTabkey             = new byte[_Dictionary_Tab.Keys.Count];
                _Dictionary_Tab.Keys.CopyTo(_ChildTabkey, 0);
                byte _ChildTabSelect            = _ChildTabkey[_ChlidTab];
                foreach (MainData _Dictionary_Data in _Dictionary_ChildTab.Values)
                {
                    //種類
                    _Dictionary_Data.Sort       = _Dictionary_Data.Data.Leve < Consts.AchievementLeve ? ESort.Achievement : ESort.Title;

                    //第幾行
                    _Dictionary_Data.Toggle     = Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, _Dictionary_Data.Data.CompleteMark) ?
                                                  _Dictionary_Data.Sort == ESort.Achievement ? EToggle.Complete : EToggle.ExistingTitle : EToggle.Incomplete;

                    //第幾個
                    bool TF = _Dictionary_Data.Data.Id == Singleton<Role>.Inst.appearanceData.achievementId;
                    // Same button rules as SendDataAward: GoTo, Canaward, None, InstallTitle or
                    // AlreadyInstall.
                    _Dictionary_Data.Button     = _Dictionary_Data.Toggle != EToggle.Incomplete ?
                                                  Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, _Dictionary_Data.Data.AwardMark) ?
                                                  _Dictionary_Data.Sort == ESort.Title ? TF ? EButton.AlreadyInstall : EButton.InstallTitle : EButton.None : EButton.Canaward : EButton.GoTo;

                    //此為實裝稱號
                    if (TF)
                    {
                        // The entry whose id matches the role's achievementId becomes the equipped
                        // title shown by UI_UsingTitle.
                        m_UsingTitleIndex       = _Dictionary_Data.Index;
                    };

                    //是否被隱藏
                    _Dictionary_Data.Hide       = _Dictionary_Data.Data.Hide && _Dictionary_Data.Toggle == EToggle.Incomplete ? true : false;

                    //是否可領獎
                    if (_Dictionary_Data.Button == EButton.Canaward)
                    {
                        #region Main 
                        // The first claimable entry met during the walk becomes the global, tab
                        // and child tab marker.
                        if (m_FirstIndex == null)
                        {
                            m_FirstIndex = _Dictionary_Data.Index;
                        }
                        #endregion
                        #region Tab
                        // Tab markers are stored by position in m_AllData, not by ETab value, and
                        // HideTab reads them from the same slot position.
                        if (_Tab < m_UIFeats_TabAy.Length && m_UIFeats_TabAy[_Tab].m_FirstIndex == null)
                        {
                            m_UIFeats_TabAy[_Tab].m_FirstIndex = _Dictionary_Data.Index;
                        }
                        #endregion
                        #region ChildTab
                        if (m_str_AllTab.ContainsKey(_ETabSelect) && m_str_AllTab[_ETabSelect].ContainsKey(_ChildTabSelect) && m_str_AllTab[_ETabSelect][_ChildTabSelect].Index == null)
                        {
                            m_str_AllTab[_ETabSelect][_ChildTabSelect].Index = _Dictionary_Data.Index;
                            DataIndex _Index                           = m_str_AllTab[_ETabSelect][_ChildTabSelect].Index; //測試用
                        }
                        #endregion
                    }
                }
                _ChlidTab++;
            }
            _Tab++;
        }
    }
    #endregion

    #region 查看串表資料專用方法

    private void DoTogglDataList(bool iAutoJump, byte iIndex)
    {
        // m_CurrentData must be rebuilt before any row is written, since every list step reads it.
        m_CurrentData                   = GetData(m_ETab_SaveTab, m_byte_SaveChildTab, true);
        if (iAutoJump)
        {
            // A jump writes the rows from item 1 and lets the coroutine scroll; otherwise
            // ResetView undoes the row shift first.
            SetUIListData(EType.Reset);
            CoroutineMgr.StartCoroutineEx(AutoJumpScrollView(iIndex));
        }
        else
        {
            ResetView(iAutoJump);
        }
        SetListUI();
    }

    private IEnumerator AutoJumpScrollView(byte iIndex)
    {
        // Target y is row pitch times the entry position plus the start y, e.g. 120 * 4 + 50 =
        // 530; the gap from the panel's y is fixed before any waiting.
        float _Ycoordinate_Toggl = m_CellWidth_Toggl * iIndex + m_Ycoordinate_Toggl;
        float _Ycoordinate_Panel = m_Obj_ListPanel.transform.position.y;
        float _Ygap = DoAbs(_Ycoordinate_Panel - _Ycoordinate_Toggl);
        // Waits for any running spring while recycling rows every 0.01 s, then springs to the gap
        // and keeps recycling until it stops.
        while (m_Obj_ListPanel.GetComponent<SpringPanel>().enabled)
        {
            CheckView();
            yield return new WaitForSeconds(0.01f);
        }
        m_Obj_ListPanel.GetComponent<SpringPanel>().target = new Vector3(0, _Ygap, 0);
        m_Obj_ListPanel.GetComponent<SpringPanel>().enabled = true;
        while (m_Obj_ListPanel.GetComponent<SpringPanel>().enabled)
        {
            CheckView();
            yield return new WaitForSeconds(0.01f);
        }
        yield return 0;
    }

    /// <summary> 開啟UI讓第一筆顯示在最上方 </summary>
    private void SetListUI()
    {
        // Scrolling is turned off for short lists.
        if(m_CurrentData.Count < SHOW_LIST)
        {
            m_Obj_ListPanel.GetComponent<UIScrollView>().enabled    = false;
        }
        else
        {
            m_Obj_ListPanel.GetComponent<UIScrollView>().enabled    = true;
        }

        for (byte T = 0; T < m_List_ListAy.Length; T++)
        {
            // Rows past the item count are hidden; once the items fill the pool, every row is
            // shown.
            if (m_CurrentData.Count < SHOW_LIST)
            {
                if(T < m_CurrentData.Count)
                {
                    m_List_ListAy[T].SetActive(true);
                }
                else
                {
                    m_List_ListAy[T].SetActive(false);
                }
            }
            else if (m_CurrentData.Count < m_List_ListAy.Length)
            {
                if (T < m_CurrentData.Count)
                {
                    m_List_ListAy[T].SetActive(true);
                }
                else
                {
                    m_List_ListAy[T].SetActive(false);
                }
            }
            else
            {
                m_List_ListAy[T].SetActive(true);
            }
        }
    }

    /// <summary> 設置細項內容 </summary>
    private void SetUIListData(EType iType = EType.Reset)
    {
        byte _ListPanelNumber               = 0;
        byte _DataNumber                    = 0;

        // Reset writes items 1 up to the smaller of item count and row count into rows from 0.
        if (iType == EType.Reset)
        {
            for (byte T = 0; T < m_CurrentData.Count && T < m_List_ListAy.Length; T++)
            {
                _ListPanelNumber = T;
                _DataNumber = (byte)(T + 1);
                WriteData(_ListPanelNumber, _DataNumber);
            }
        }
        else if (iType == EType.Up)
        {
            // Up fills only the bottom row with item rows + shift; Down fills only the top row
            // with item shift + 1.
            _ListPanelNumber = (byte)(m_List_ListAy.Length - 1);
            _DataNumber = (byte)(m_List_ListAy.Length + m_StartChange);
            WriteData(_ListPanelNumber, _DataNumber);
        }
        else if (iType == EType.Down)
        {
            _ListPanelNumber = 0;
            _DataNumber = (byte)(m_StartChange + 1);
            WriteData(_ListPanelNumber, _DataNumber);
        }
        else if (iType == EType.UpData) //協定17-2--回來的專用方法
        {
            // UpData keeps the shift: 6 rows at shift 2 get items 3 to 8.
            for (byte T = 0; T < m_CurrentData.Count && T < m_List_ListAy.Length; T++)
            {
                _ListPanelNumber = T;
                _DataNumber = (byte)(T + 1 + m_StartChange);
                WriteData(_ListPanelNumber, _DataNumber);
            }
        }
    }

    /// <summary> 寫入細項資訊 </summary>
    private void WriteData(byte iObjIndex, byte iDataIndex)
    {
        // iDataIndex is a key of m_CurrentData, counted from 1.
        m_List_ListAy[iObjIndex].m_Label_Title.text = m_CurrentData[iDataIndex].Sort == ESort.Achievement ? Text.Get(550060) : Text.Get(550061);
        // Outline color index: 0 for incomplete, 1 for a completed achievement, 2 for a completed
        // title.
        byte _Key = m_CurrentData[iDataIndex].Toggle != EToggle.Incomplete ? m_CurrentData[iDataIndex].Sort == ESort.Achievement ? (byte)1 : (byte)2 : (byte)0;
        m_List_ListAy[iObjIndex].m_Label_Title.effectColor = Consts.Achievement_Title[_Key];
        m_List_ListAy[iObjIndex].m_Label_Achievement.text = Text.Get(m_CurrentData[iDataIndex].Data.PicId);
        m_List_ListAy[iObjIndex].m_Label_Achievement.color = m_CurrentData[iDataIndex].Data.GetColor();
        m_List_ListAy[iObjIndex].m_Label_Achievement.effectColor = Consts.Achievement[0];
        m_List_ListAy[iObjIndex].m_Sprite_Achievement.spriteName = m_CurrentData[iDataIndex].Data.PicStr;
        m_List_ListAy[iObjIndex].m_UISprite_Back.color = m_CurrentData[iDataIndex].Toggle != EToggle.Incomplete ? m_Color_BackColor[0] : m_Color_BackColor[1];

        RewardData[] _RewardDataAy = m_CurrentData[iDataIndex].Data.Reward;
        // Every reward of the entry needs a frame slot in the row, since each reward fills the
        // slot of the same index.
        for (byte T = 0; T < _RewardDataAy.Length; T++)
        {
            m_List_ListAy[iObjIndex].m_Obj_Reward[T].SetActive(true);
            m_List_ListAy[iObjIndex].m_Obj_Reward[T].GetComponent<UIItemFrame>().SetCommonInfoItem(_RewardDataAy[T].itemId, true, _RewardDataAy[T].parameters[1]);
        }

        uint _Current;
        uint _Number;
        // The explanation text is formatted with the target number, whether or not progress is
        // shown.
        bool TF = Condition(m_CurrentData[iDataIndex].Data.Condition, m_CurrentData[iDataIndex].Toggle, m_CurrentData[iDataIndex].Data.ConditionParamete, out _Current, out _Number);
        m_List_ListAy[iObjIndex].m_Label_condition.text = string.Format(Text.Get(m_CurrentData[iDataIndex].Data.Explanation), _Number);
        if (TF)
        {
            // Progress is capped at the target, so 12 of 10 shows "10/10".
            _Current = _Current > _Number ? _Number : _Current;
            string _Str = string.Format("{0}/{1}", _Current, _Number);
            m_List_ListAy[iObjIndex].m_UILabel_Text.text = _Str;
            m_List_ListAy[iObjIndex].m_UILabel_Text.SetActive(true);
        }
        else
        {
            m_List_ListAy[iObjIndex].m_UILabel_Text.SetActive(false);
        }

        EButton _Button                     = m_CurrentData[iDataIndex].Button;
        // AlreadyInstall text is red, Canaward green and the rest beige; the closing "[-]" ends
        // the NGUI color tag.
        EColorcode _EColorcode              = _Button == EButton.AlreadyInstall ? EColorcode.Red2 : _Button == EButton.Canaward ? EColorcode.Green : EColorcode.Beige;
        m_List_ListAy[iObjIndex].m_UILabel_Button.text = string.Format("{0}{1}{2}", Consts.InsertColorAy[(byte)_EColorcode], BUTTONTEXT[(byte)_Button], "[-]");
        // Button None hides the button; AlreadyInstall hides its sprite and turns off its collider
        // so it cannot be clicked.
        m_List_ListAy[iObjIndex].m_UIButton_Button.SetActive((byte)_Button != 0 ? true : false);
        m_List_ListAy[iObjIndex].m_UISprite_Button.SetActive(_Button != EButton.AlreadyInstall ? true : false);
        m_List_ListAy[iObjIndex].m_UIButton_Button.GetComponent<BoxCollider>().enabled = _Button != EButton.AlreadyInstall ? true : false;
        // Rows are reused, so old handlers are cleared first; the lambda keeps this button value
        // but reads the entry from m_CurrentData at click time.
        m_List_ListAy[iObjIndex].m_UIButton_Button.onClick.Clear();
        EventDelegate.Add(m_List_ListAy[iObjIndex].m_UIButton_Button.onClick, delegate
        {
            CompoundButton(_Button, m_CurrentData[iDataIndex].Data.Id, m_CurrentData[iDataIndex].Data.UILinkID, m_CurrentData[iDataIndex].Index);
        });
    }

    /// <summary> 取得成就目前進度與目標數值，回傳是否顯示進度 </summary>
    private bool Condition(EAchievementkind iKind, EToggle iToogle, uint[] Paramete, out uint icurrent, out uint iNumber)
    {
        // Target index 0 by default; HeroGrade uses parameter 2 and Ranking parameter 1, so those
        // rows need that many parameters.
        bool _Show      = true;
        byte _Target    = 0;
        uint _Current;
        switch (iKind)
        {
            case EAchievementkind.Leve:
                _Current = m_Condition.Leve;
                break;
            case EAchievementkind.VIP:
                _Current = m_Condition.VIP;
                break;
            case EAchievementkind.SignIN:
                _Current = m_Condition.SignIN;
                break;
            case EAchievementkind.SignIN_AllDay:
                // The stored total login day count is shown plus one.
                _Current = m_Condition.SignIN_AllDay + 1u;
                break;
            case EAchievementkind.Spend_Silver:
                _Current = m_Condition.Spend_Silver;
                break;
            case EAchievementkind.Spend_Gold:
                _Current = m_Condition.Spend_Gold;
                break;
            case EAchievementkind.Store_Gold:
                _Current = m_Condition.Store_Gold;
                break;
            case EAchievementkind.fail:
                _Current = m_Condition.Fail;
                break;
            case EAchievementkind.TeamPower:
                _Current = m_Condition.TeamPower;
                break;
            case EAchievementkind.Heronumber:
                _Current = m_Condition.Heronumber;
                break;
            case EAchievementkind.HeroMartialArts:
                _Current = m_Condition.HeroMartialArts;
                break;
            case EAchievementkind.HeroGrade:
                // Parameter 1 picks the hero rank and parameter 0 picks the current (0) or initial
                // counts; a missing rank is added to m_Condition with 0.
                EHeroRank _Rank = (EHeroRank)(byte)Paramete[1];
                if (Paramete[0] == 0)
                {
                    if (!m_Condition.HeroRank.ContainsKey(_Rank))
                    {
                        m_Condition.HeroRank.Add(_Rank, (byte)0);
                    }
                    _Current = m_Condition.HeroRank[_Rank];
                }
                else
                {
                    if (!m_Condition.HeroRank_Initial.ContainsKey(_Rank))
                    {
                        m_Condition.HeroRank_Initial.Add(_Rank, (byte)0);
                    }
                    _Current = m_Condition.HeroRank_Initial[_Rank];
                }
                _Target = 2;
                break;
            case EAchievementkind.MarkEternal:
                // MarkEternal shows no progress and uses its first parameter as the value.
                _Show = false;
                _Current = Paramete[0];
                break;
            case EAchievementkind.Ranking:
                _Show = false;
                uint _Place;
                // Parameter 0 selects the ranking board; a board with no stored place counts as 0.
                _Current = m_Condition.Rank.TryGetValue((ERanking)(byte)Paramete[0], out _Place) ? _Place : 0u;
                _Target = 1;
                break;
            case EAchievementkind.Sorts:
                _Current = m_Condition.Sorts;
                break;
            case EAchievementkind.ClothesFraction:
                _Current = m_Condition.ClothesFraction;
                break;
            case EAchievementkind.ClothesSteelCombination:
                _Current = m_Condition.ClothesSteelCombination;
                break;
            case EAchievementkind.ClothesNumber:
                _Current = m_Condition.ClothesNumber;
                break;
            case EAchievementkind.SnatchTreasure:
                _Current = m_Condition.SnatchTreasure;
                break;
            case EAchievementkind.AssistanceTreasure:
                _Current = m_Condition.AssistanceTreasure;
                break;
            case EAchievementkind.WineFraction:
                // Once complete, these kinds show the target as the current value, so the row
                // reads as full.
                _Current = iToogle != EToggle.Incomplete ? Paramete[0] : m_Condition.WineFraction;
                break;
            case EAchievementkind.SteelCombination:
                _Current = iToogle != EToggle.Incomplete ? Paramete[0] : m_Condition.Steelcombination;
                break;
            case EAchievementkind.SteelTime:
                // Stored time is divided by 60 with integer division, so 150 gives 2.
                _Current = iToogle != EToggle.Incomplete ? Paramete[0] : m_Condition.SteelTime / 60u;
                break;
            case EAchievementkind.SteelNumber:
                _Current = m_Condition.SteelNumber;
                break;
            case EAchievementkind.SocietyLeve:
                _Current = m_Condition.SocietyLeve;
                break;
            case EAchievementkind.SocietySignature:
                _Current = m_Condition.SocietySignature;
                break;
            case EAchievementkind.Demonstrate:
                _Current = m_Condition.Demonstrate;
                break;
            case EAchievementkind.Friends:
                _Current = m_Condition.Friends;
                break;
            case EAchievementkind.CarryFriends:
                _Current = m_Condition.CarryFriends;
                break;
            case EAchievementkind.Shake:
                D.Log("撼動天下次數，尚未開放!!");
                _Current = Paramete[0];
                break;
            case EAchievementkind.WineNumber:
                _Current = m_Condition.WineNumber;
                break;
            case EAchievementkind.EyesightNumber:
                _Current = m_Condition.EyesightNumber;
                break;
            case EAchievementkind.EyesightFraction:
                _Current = m_Condition.EyesightFraction;
                break;
            case EAchievementkind.PVP_KillNum:
                _Current = m_Condition.PVP_KillNum;
                break;
            case EAchievementkind.PVP_WinCount_Mix:
                _Current = m_Condition.PVP_WinCount_Mix;
                break;
            case EAchievementkind.PVP_WinCount_Team:
                _Current = m_Condition.PVP_WinCount_Team;
                break;
            case EAchievementkind.PVP_WeekScore:
                _Current = m_Condition.PVP_WeekScore;
                break;
            default:
                // Kinds with no case show no progress and use 0.
                _Show = false;
                _Current = 0;
                break;
        }
        icurrent    = _Current;
        iNumber     = Paramete[_Target];
        return _Show;
    }
    #endregion

    #region 稱號(實裝/脫除)
    /// <summary>將正在使用的稱號寫入 </summary>
    private void UI_UsingTitle()
    {
        // All three fields must be nonzero; the empty index leaves them at 0 and hides the panel.
        if (m_UsingTitleIndex.Tab != 0 && m_UsingTitleIndex.ChildTab != 0 && m_UsingTitleIndex.Number != 0)
        {
            m_Obj_Using.SetActive(true);
            m_Label_Using.text = Text.Get(m_AllData[m_UsingTitleIndex.Tab][m_UsingTitleIndex.ChildTab][m_UsingTitleIndex.Number].Data.PicId);
            m_Label_Using.color = m_AllData[m_UsingTitleIndex.Tab][m_UsingTitleIndex.ChildTab][m_UsingTitleIndex.Number].Data.GetColor();
            m_Sprite_Using.spriteName = m_AllData[m_UsingTitleIndex.Tab][m_UsingTitleIndex.ChildTab][m_UsingTitleIndex.Number].Data.PicStr;
        }
        else
        {
            m_Obj_Using.SetActive(false);
        }
    }
    /// <summary>卸下稱號，發送協定17-3 </summary>
    private void UnloadTitle()
    {
        // With the empty index stored, ChangeTitle after the reply marks nothing equipped; the
        // request carries 0 in place of a title id.
        m_TitleIndex = m_UnloadIndex;
        Packet _Packet = new Packet();
        _Packet.Add(0);
        ClientSocket.Send((byte)17, (byte)3, _Packet, isEncrypt: true, showLoading: true);
    }
    /// <summary> 按鈕寫入處 </summary>
    private void CompoundButton(EButton iEButton, ushort iId, byte iLinkID, DataIndex iIndex)
    {
        Packet _Packet = new Packet();
        switch (iEButton)
        {
            // Claiming sends 17/2 with the id and keeps the entry index for SendDataAward.
            case EButton.Canaward:
                _Packet = new Packet();
                _Packet.Add(iId);
                ClientSocket.Send((byte)17, (byte)2, _Packet, isEncrypt: true, showLoading: true);
                m_TitleIndex = iIndex;
                D.Log("送出領獎協定17-2 ID:"+iId);
                break;
            case EButton.GoTo:
                // GoTo opens the linked screen with this screen as the return point.
                Singleton<UILink>.Inst.OpenUI(iLinkID, false, EWhereToGuild.Feats);
                D.Log("連結UI:" + iLinkID);
                break;
            case EButton.InstallTitle:

                _Packet = new Packet();
                _Packet.Add(iId);
                // Equipping sends 17/3 with the id and keeps the entry index for ChangeTitle.
                ClientSocket.Send((byte)17, (byte)3, _Packet, isEncrypt: true, showLoading: true);
                m_TitleIndex = iIndex;
                D.Log("送出換稱號協定17-3 ID:" + iId);
                break;
            case EButton.AlreadyInstall:
                D.Log("該稱號已實裝:" + iLinkID);
                break;
        }
    }
    /// <summary>更改已實裝稱號與原可實裝稱號 </summary>
    public void ChangeTitle()
    {
        //改成實裝成就(可實裝
        if (m_UsingTitleIndex.Tab != 0 && m_UsingTitleIndex.ChildTab != 0 && m_UsingTitleIndex.Number != 0)
        {
            // The previously equipped title is set back to InstallTitle and the new one to
            // AlreadyInstall, then the index is swapped and rows are rewritten in place.
            m_AllData[m_UsingTitleIndex.Tab][m_UsingTitleIndex.ChildTab][m_UsingTitleIndex.Number].Button = EButton.InstallTitle;
        }
        if (m_TitleIndex.Tab != 0 && m_TitleIndex.ChildTab != 0 && m_TitleIndex.Number != 0)
        {
            m_AllData[m_TitleIndex.Tab][m_TitleIndex.ChildTab][m_TitleIndex.Number].Button = EButton.AlreadyInstall;
        }
        m_UsingTitleIndex = m_TitleIndex;
        UI_UsingTitle();
        SetUIListData(EType.UpData);
    }
    #endregion

    #region Class
    /// <summary>
    /// One entry of the table with its derived state; GetData hands out references, so m_AllData
    /// and m_CurrentData share these objects.
    /// </summary>
    private class MainData
    {
        /// <summary> 串表 </summary>
        public AchievementData2 Data;
        /// <summary> 成就頁類別 </summary>
        public ESort Sort;
        /// <summary> toggl過濾判定 </summary>
        public EToggle Toggle;
        /// <summary> 按鈕名稱 </summary>
        public EButton Button;
        /// <summary> 位置 </summary>
        public DataIndex Index;
        /// <summary> 是否也隱藏 </summary>
        public bool Hide;
    }
    /// <summary>
    /// Index is filled by UpMainData with the first claimable entry of this child tab, and a
    /// non-null Index shows the red dot.
    /// </summary>
    private class ChildTabData
    {
        /// <summary> 次頁籤顯示名稱 </summary>
        public string Name;
        /// <summary> 當前次頁籤內第一筆紅點的位置 </summary>
        public DataIndex Index;
    }
    /// <summary>
    /// A DataIndex with zero fields is treated as no entry by UI_UsingTitle and ChangeTitle.
    /// </summary>
    public class DataIndex
    {
        /// <summary> IEnum-主頁籤 </summary>
        public ETab Tab;
        /// <summary> IEnum-次頁籤 </summary>
        public byte ChildTab;
        /// <summary> IEnum-成就 </summary>
        public byte Number;
    }
    /// <summary>
    /// Added to each filter button in OnLoadComplete.
    /// </summary>
    private class Toggle : MonoBehaviour    //此UIFeats專屬Class ToggleCode
    {
        /// <summary> 列舉對應Toggle </summary>
        public EToggle EToggle;
        /// <summary> 列表切換開/關 </summary>
        public bool Check;
        /// <summary> Toggle顏色 </summary>
        public UISprite Mark;
        /// <summary> 類別功能 </summary>
        public EType EType = EType.Toggle; 
    }
    #endregion

    #region IEnum
    /// <summary>
    /// Values 1 to 5 match the main tab buttons in inspector order.
    /// </summary>
    public enum ETab : byte
    {
        /// <summary>未指名成就</summary>
        None = 0,
        /// <summary>上天表</summary>
        Sky,
        /// <summary>下地表</summary>
        Underworld,
        /// <summary>江湖表</summary>
        Force,
        /// <summary>社交表</summary>
        Socially,
        /// <summary>活動表</summary>
        LuckyChance,
    }
    /// <summary>
    /// Shared mode flag for ClickTab, StartFashion, SetUIListData and AutoJump.
    /// </summary>
    public enum EType : byte
    {
        /// <summary>控制該成就主頁籤</summary>
        None = 0,
        /// <summary>字串(更新頁)UI設置</summary>
        Create,
        /// <summary>控制該成就主頁籤</summary>
        Tab,
        /// <summary>控制該成就次頁籤</summary>
        ChildTab,
        /// <summary>控制該成就toggle</summary>
        Toggle,
        /// <summary>下頁控制</summary>
        Up,
        /// <summary>上頁控制</summary>
        Down,
        /// <summary>重回原頁控制</summary>
        Reset,
        /// <summary>單筆資料</summary>
        Data,
        /// <summary>協定17-2--回來的專用方法</summary>
        UpData,
    }
    private enum ESort : byte
    {
        /// <summary>沒有</summary>
        None = 0,
        /// <summary>成就</summary>
        Achievement,
        /// <summary>稱號</summary>
        Title,
    }
    /// <summary>
    /// Serves as both entry status and filter target; filter button T stores its state at slot T,
    /// while GetData reads slot T as filter T+1.
    /// </summary>
    private enum EToggle : byte
    {
        /// <summary>全部</summary>
        All = 0,
        /// <summary>全部完成</summary>
        Complete,
        /// <summary>未完成</summary>
        Incomplete,
        /// <summary>擁有稱號</summary>
        ExistingTitle,
    }
    /// <summary>
    /// Numeric values index BUTTONTEXT, and 0 hides the row button.
    /// </summary>
    private enum EButton : byte
    {
        /// <summary>按鈕消失</summary>
        None = 0,
        /// <summary>轉跳功能</summary>
        GoTo,
        /// <summary>領獎功能</summary>
        Canaward,
        /// <summary>實裝稱號功能</summary>
        InstallTitle,
        /// <summary>已實裝功能</summary>
        AlreadyInstall,
    }
    private enum EFormula : int
    {
        None = 0,
        EqualMore,
        EqualLess,
        Equal,
        Other,
    }
    #endregion

    #region 參數
    /// <summary>當前使用中的稱號索引</summary>
    private DataIndex m_UsingTitleIndex = new DataIndex();
    /// <summary>協定17-2時的索引</summary>
    private DataIndex m_TitleIndex      = new DataIndex();
    /// <summary>通用索引-空的</summary>
    private DataIndex m_UnloadIndex     = new DataIndex();
    /// <summary>陣列-自動轉跳參數</summary>
    private object[] m_AotoParam        = new object[3];
    /// <summary>陣列-自動轉跳索引</summary>
    private byte[] m_AotoIndex          = new byte[3];
    #endregion

    #region TestMethod
    /// <summary>
    /// Holds the result of the last debug completion check.
    /// </summary>
    private bool[] m_TBAy;
    /// <summary>
    /// Unity calls OnGUI for IMGUI drawing; these debug buttons appear only while m_TestButton is
    /// set.
    /// </summary>
    private void OnGUI()
    {
        if (!m_TestButton)
        {
            return;
        }
        if (GUI.Button(new Rect(650, 80, 150, 40), "列出串表資料"))
        {
            ShowData(0);
        }

        if (GUI.Button(new Rect(650, 120, 150, 40), "列出進度資料"))
        {
            ShowData(1);
        }

        if (GUI.Button(new Rect(650, 160, 150, 40), "列出該頁面資料"))
        {
            ShowData(2);
        }

        if (GUI.Button(new Rect(650, 200, 150, 40), "列出該頁面資料"))
        {
            // Logs the completion flag of every table row whose condition is VIP.
            m_TBAy = CheckAchievementMatk(EAchievementkind.VIP);
            for (byte T = 0; T < m_TBAy.Length; T++)
            {
                D.Log(string.Format("{0}", m_TBAy[T]));
            }
        }
    }

    private void ShowData(byte index)
    {
        // 0 dumps the raw table, 1 the progress values, 2 the selected child tab unfiltered and
        // then the filtered list.
        switch (index)
        {
            case 0://列出串表資料
                D.Log("------串表資料------");
                foreach (AchievementData2 _AchievementTable in Singleton<Data>.Inst.achievementData2.Values)
                {
                    D.Log(string.Format(
                    "序號:{0} 開關:{1} 隱藏:{2} 頁籤:{3} 子頁籤{4} 子頁籤字串編號:{5} 等級:{6} 圖片名稱:{7} 成就字串編號:{8} 成就說明字串編號:{9} 條件種類:{10} 條件參數(1):{11} 條件參數(2):{12} 條件參數(3):{13} 條件參數(4):{14} 連結介面ID:{15} 已完成永標:{16} 已領獎永標:{17} 獎勵種類(1):{18} 獎勵種類(2):{19} 獎勵種類(3):{20}",
                    _AchievementTable.Id, _AchievementTable.Seitch, _AchievementTable.Hide, _AchievementTable.ETab, _AchievementTable.ChildTab, _AchievementTable.ChildTabID, _AchievementTable.Leve, _AchievementTable.PicStr, _AchievementTable.PicId, _AchievementTable.Explanation, _AchievementTable.Condition, _AchievementTable.ConditionParamete[0], _AchievementTable.ConditionParamete[1], _AchievementTable.ConditionParamete[2], _AchievementTable.ConditionParamete[3], _AchievementTable.UILinkID, _AchievementTable.CompleteMark, _AchievementTable.AwardMark, _AchievementTable.Reward[0], _AchievementTable.Reward[1], _AchievementTable.Reward[2]));
                }
                break;

            case 1://列出進度資料
                D.Log("------當前進度資訊------");
                D.Log(string.Format("玩家等級:{0}", m_Condition.Leve));
                D.Log(string.Format("VIP等級:{0}", m_Condition.VIP));
                D.Log(string.Format("連續登入天數:{0}", m_Condition.SignIN));
                D.Log(string.Format("登入總天數:{0}", m_Condition.SignIN_AllDay));
                D.Log(string.Format("銀兩消耗量:{0}", m_Condition.Spend_Silver));
                D.Log(string.Format("金葉消耗量:{0}", m_Condition.Spend_Gold));
                D.Log(string.Format("闖關失敗:{0}", m_Condition.Fail));
                D.Log(string.Format("團隊戰力:{0}", m_Condition.TeamPower));
                D.Log(string.Format("俠客數量:{0}", m_Condition.Heronumber));
                D.Log(string.Format("俠客總練武次數:{0}", m_Condition.HeroMartialArts));
                D.Log(string.Format("奪寶次數:{0}", m_Condition.SnatchTreasure));
                D.Log(string.Format("協寶次數:{0}", m_Condition.AssistanceTreasure));
                D.Log(string.Format("點我加衣分數:{0}", m_Condition.ClothesFraction));
                D.Log(string.Format("點我加衣合成數字:{0}", m_Condition.ClothesSteelCombination));
                D.Log(string.Format("點我加衣遊玩次數:{0}", m_Condition.ClothesNumber));
                D.Log(string.Format("掌門拼酒分數:{0}", m_Condition.WineFraction));
                D.Log(string.Format("百鍊成鋼最佳合成數字:{0}", m_Condition.Steelcombination));
                D.Log(string.Format("百鍊成鋼時間:{0}", m_Condition.SteelTime));
                D.Log(string.Format("百煉成鋼玩的總次數:{0}", m_Condition.SteelNumber));
                D.Log(string.Format("幫會等級:{0}", m_Condition.SocietyLeve));
                D.Log(string.Format("幫會烙人簽到:{0}", m_Condition.SocietySignature));
                D.Log(string.Format("高人指點次數:{0}", m_Condition.Demonstrate));
                D.Log(string.Format("好友數量:{0}", m_Condition.Friends));
                D.Log(string.Format("帶好友出戰的次數:{0}", m_Condition.CarryFriends));

                foreach (var _Rank in m_Condition.Rank)
                {
                    D.Log(string.Format("排行榜:{0}、名次:{1}", _Rank.Key, _Rank.Value));
                }
                // Hero rank counts are read by rank values 1 to Count.
                for (byte T = 0; T < m_Condition.HeroRank.Count; T++)
                {
                    D.Log(string.Format("當前品皆{0}: 數量:{1}", (EHeroRank)(byte)(T + 1), m_Condition.HeroRank[(EHeroRank)(byte)(T + 1)]));
                }
                for (byte T = 0; T < m_Condition.HeroRank_Initial.Count; T++)
                {
                    D.Log(string.Format("初始品皆{0}: 數量:{1}", (EHeroRank)(byte)(T + 1), m_Condition.HeroRank_Initial[(EHeroRank)(byte)(T + 1)]));
                }
                break;

            case 2://列出該頁面資料
                D.Log("------該頁籤資訊------");
                if (m_AllData.ContainsKey(m_ETab_SaveTab) && m_AllData[m_ETab_SaveTab].ContainsKey(m_byte_SaveChildTab))
                {
                    foreach (MainData _MainData in m_AllData[m_ETab_SaveTab][m_byte_SaveChildTab].Values)
                    {
                        D.Log(string.Format("序號:{0} 種類{1} 階段{2}", _MainData.Data.Id, _MainData.Sort, _MainData.Toggle));
                        D.Log(string.Format(
                        "序號:{0} 開關:{1} 隱藏:{2} 頁籤:{3} 子頁籤{4} 子頁籤字串編號:{5} 等級:{6} 圖片名稱:{7} 成就字串編號:{8} 成就說明字串編號:{9} 條件種類:{10} 條件參數(1):{11} 條件參數(2):{12} 條件參數(3):{13} 條件參數(4):{14} 連結介面ID:{15} 已完成永標:{16} 已領獎永標:{17} 獎勵種類(1):{18} 獎勵種類(2):{19} 獎勵種類(3):{20}",
                        _MainData.Data.Id, _MainData.Data.Seitch, _MainData.Data.Hide, _MainData.Data.ETab, _MainData.Data.ChildTab, _MainData.Data.ChildTabID, _MainData.Data.Leve, _MainData.Data.PicStr, _MainData.Data.PicId, _MainData.Data.Explanation, _MainData.Data.Condition, _MainData.Data.ConditionParamete[0], _MainData.Data.ConditionParamete[1], _MainData.Data.ConditionParamete[2], _MainData.Data.ConditionParamete[3], _MainData.Data.UILinkID, _MainData.Data.CompleteMark, _MainData.Data.AwardMark, _MainData.Data.Reward[0], _MainData.Data.Reward[1], _MainData.Data.Reward[2]));
                    }
                }
                D.Log("--------[上:未篩選]------我是分隔線-------[下:已篩選]-----------");
                foreach (MainData _MainData in m_CurrentData.Values)
                {
                    D.Log(string.Format("序號:{0} 種類{1} 階段{2}", _MainData.Data.Id, _MainData.Sort, _MainData.Toggle));
                    D.Log(string.Format(
                    "序號:{0} 開關:{1} 隱藏:{2} 頁籤:{3} 子頁籤{4} 子頁籤字串編號:{5} 等級:{6} 圖片名稱:{7} 成就字串編號:{8} 成就說明字串編號:{9} 條件種類:{10} 條件參數(1):{11} 條件參數(2):{12} 條件參數(3):{13} 條件參數(4):{14} 連結介面ID:{15} 已完成永標:{16} 已領獎永標:{17} 獎勵種類(1):{18} 獎勵種類(2):{19} 獎勵種類(3):{20}",
                    _MainData.Data.Id, _MainData.Data.Seitch, _MainData.Data.Hide, _MainData.Data.ETab, _MainData.Data.ChildTab, _MainData.Data.ChildTabID, _MainData.Data.Leve, _MainData.Data.PicStr, _MainData.Data.PicId, _MainData.Data.Explanation, _MainData.Data.Condition, _MainData.Data.ConditionParamete[0], _MainData.Data.ConditionParamete[1], _MainData.Data.ConditionParamete[2], _MainData.Data.ConditionParamete[3], _MainData.Data.UILinkID, _MainData.Data.CompleteMark, _MainData.Data.AwardMark, _MainData.Data.Reward[0], _MainData.Data.Reward[1], _MainData.Data.Reward[2]));
                }
                break;
        }
    }

    /// <summary>
    /// Returns the completion flags of all table rows with the given condition, in table order,
    /// including rows switched off by Seitch.
    /// </summary>
    public static bool[] CheckAchievementMatk(EAchievementkind iEnume)
    {
        if (_DataDic == null)
        {
            _DataDic = new Dictionary<ushort, bool>();
        }
        foreach (AchievementData2 item in Singleton<Data>.Inst.achievementData2.Values)
        {
            // The scratch dictionary only numbers results 1, 2, 3... in order; it is emptied
            // before returning.
            ushort _String = (ushort)(_DataDic.Count + 1);
            if (iEnume == item.Condition)
            {
                bool _bool = Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, item.CompleteMark) ? true : false;
                _DataDic.Add(_String, _bool);
            }
        }
        bool[] _Str = new bool[_DataDic.Count];
        _DataDic.Values.CopyTo(_Str, 0);
        _DataDic.Clear();
        return _Str;
    }

    /// <summary>
    /// Static scratch storage for CheckAchievementMatk, created on first use.
    /// </summary>
    private static Dictionary<ushort, bool> _DataDic;
    #endregion

}
