/*
 * Runs a shard-combining screen. On load it asks the server for page state and builds per-category
 * recipe lists from static data. A recipe is listed only if the player has the shards or heroes
 * its kind requires. It then fills a category button row, a pooled item list and a panel of needed
 * shards around a center item. Picking a category or item refreshes that panel and the combine
 * button. Clicking a missing shard leads through dialogs to the friend or foe sub-screens, and a
 * successful combine reply runs a coroutine that plays effects, rebuilds the lists and reselects
 * the item. Static members let packet handlers reach the open instance and keep the combine count
 * and the pre-action level.
 */
#define DEBUG_LEVEL_ERROR
#define DEBUG_LEVEL_LOG

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Screen controller driven by the UIController hooks OnLoadComplete and OnOpenUI. Recipe lists
/// come from static data, while combine count, protection time and history flags come from server
/// replies.
/// </summary>
public class UIIndiana : UIController
{
  #region Const
  
  // 大類 Scroll Display Max
  private const int Type_ScrollView_DisplayMax = 3;
  
  // 碎片 Scroll Display Max
  private const int Item_ScrollView_DisplayMax = 3;
  
  // ItemScrollViewEx 的列數量
  private const int Item_ScrollViewEx_RowObjNum = 1;
  // ItemScrollViewEx 的欄數量
  private const int Item_ScrollViewEx_ColObjNum = 6;
  // ItemScrollViewEx 一開始初始化建的外框數量
  private const int Item_ScrollViewEX_InitNum = 10;
  
  // 大類選取貼圖
  private const string Type_Selected_SpriteName = "button_001_D";
  // 大類非選取貼圖
  private const string Type_Deselected_SpriteName = "button_001_N";

  // 合成按鈕 Enable 下灰底色貼圖
  private const string Combine_EnableSpriteName  = "button_004_N";
  // 合成按鈕 Disable 下灰底色貼圖
  private const string Combine_DisableSpriteName = "button_4or5_D";

  // 大類 Scroll Item 物件名稱開頭字
  private const string Type_ScrollViewObj_Prefix = "Type_";
  // 碎片 Scroll Item 物件名稱開頭字
  private const string Item_ScrollViewObj_Prefix = "Item_";
  // 碎片 Center 物件名稱開頭字
  private const string CenterObj_Prefix = "Center_";
  // 碎片 Shard 物件名稱開頭字
  private const string ShardObj_Prefix  = "Shard_";

  #region Animation
  // 合成花瓣 Effect 長度
  private const float CombineEffect_Length = 1f;
  
  // 合成後會播放的閃光 Effect 編號
  private const ushort ItemLight_PlayEffect = 5144;
  // 合成後會播放的閃光  Effect 長度
  private const float ItemLightEffect_Length = 1.7f;
  // 合成後會播放的閃光 Effect 的縮放比例
  private const float ItemLightEffect_ScaleRatio = 1.5f;
  
  // 選取大類播放的音效 - 點擊
  private const ushort ItemClick_Sound = 3039;
  // 合成成功時播放的音效 - 骰子
  private const ushort ItemCombine_Sound = 10021;
  #endregion Animation

  // Invoke 倒數用方法
  public const string InvokeNameStr_ProtectLeft = "Repeat_ProtectLeftTime";
  
  // 每日通知旗標
  private const int DailyNoticeFlag = 2412;
  // 碎片列表滑動動畫名稱
  private const string ItemSVSlideAnimationName = "BackplaneObject1_Animation_1";
  // 碎片選取動畫名稱
  private const string ItemSelectAnimationName = "Box dynamic";
  #endregion Const
  
  #region Editor Variables : UI
  /// <summary>大類的 Scroll 範例物件</summary>
  public UnityEngine.GameObject m_TypeSampleObj;
  /// <summary>大類的 Scroll View 物件</summary>
  public UIScrollView m_TypeScrollView;
  PanelStatRecorder m_TypePanelRecord;
  
  /// <summary>碎片的 Scroll範例物件</summary>
  public UnityEngine.GameObject m_ItemSampleObj;
  /// <summary>碎片的 Scroll View 物件</summary>
  public UIScrollView m_ItemScrollView;
  /// <summary>碎片的 ScrollEx2 物件</summary>
  public UIScrollViewEx m_ItemScrollViewEx;
  /// <summary>
  /// Restored in UpdateItemScrollView every time the list content changes, so each newly shown
  /// category starts from the panel state captured at load.
  /// </summary>
  PanelStatRecorder m_ItemPanelRecord;

  /// <summary>尋寶系統的標題</summary>
  public UILabel m_LabelTitle;
  /// <summary>合成次數</summary>
  public UILabel m_LabelCombineLeftTimes;
  /// <summary>保護時間</summary>
  public UILabel m_LabelProtectLeftTime;

  /// <summary>合成所需碎片</summary>
  public UnityEngine.GameObject[] m_NeededShardsPos;
  /// <summary>
  /// One frame per placeholder in m_NeededShardsPos, with the same index as a recipe's
  /// materialData. The index also becomes part of the object name (Shard_i), and OnClick_ShardObj
  /// parses it back.
  /// </summary>
  private UIItemFrame[] m_NeededShardObj;
  
  /// <summary>合成中之物品名稱</summary>
  public UILabel m_LabelCenterItemName;
  
  /// <summary>合成的物品位置</summary>
  public UnityEngine.GameObject m_ShardCenterPos;
  /// <summary>
  /// Frame created in place of the m_ShardCenterPos placeholder; it shows the item the selected
  /// recipe produces.
  /// </summary>
  UIItemFrame m_ShardCenterObj;
  
  /// <summary>歷史按鈕</summary>
  public UIButton m_History;
  /// <summary>歷史按鈕的標題</summary>
  public UILabel m_LabelHistory;
  /// <summary>歷史按鈕的未讀記錄</summary>
  public UnityEngine.GameObject m_HistoryNoticeDot;

  /// <summary>合成按鈕</summary>
  public UIButton m_Combine;
  /// <summary>合成按鈕的標題</summary>
  public UILabel m_LabelCombine;
  
  /// <summary>保護按鈕</summary>
  public UIButton m_Protect;
  /// <summary>保護按鈕的標題</summary>
  public UILabel m_LabelProtect;

  /// <summary>主介面</summary>
  public UnityEngine.GameObject m_MainEntrance;
  /// <summary>次介面</summary>
  public UnityEngine.GameObject m_SubEntrance;
  /// <summary>次介面背景物件</summary>
  public UnityEngine.GameObject m_SubBackgroundObj;

  /// <summary>對手選擇</summary>
  public MSelectFriendOrFoe m_SelectFriendOrFoeUI;
  /// <summary>尋寶進行中的畫面</summary>
  public MIndianaFindTreasure m_IndianaFindTreasureUI;
  /// <summary>尋寶歷史的畫面</summary>
  public MIndianaHistory m_IndianaHistoryUI;
  /// <summary>尋寶獎勵的畫面</summary>
  public MIndianaReward m_IndianaRewardUI;
  #endregion Editor Variables : UI
  
  #region Editor Variables : Other
  /// <summary>
  /// 合成碎片成功時播放的特效物件
  /// </summary>
  public UnityEngine.GameObject m_CombineShardsEffectObj;
  #endregion Editor Variables : Other

  #region Runtime Variables
  /// <summary>是否初始化完成</summary>
  private bool m_IsInit = false;
  /// <summary>用來確認是否可進行互動 - 暫時性控管，主要是控制右方點擊碎片時的動畫表現</summary>
  private bool m_CanPlay;
  /// <summary>確認是否正在播放合成動畫的狀況</summary>
  private bool m_IsCombinePlaying;
  
  /// <summary>目前的類別</summary>
  EItemType m_CurrentType;
  /// <summary>目前選取之物品 ID</summary>
  ushort m_CurrentItemID;
  /// <summary>目前選取的物件編號</summary>
  int m_CurrentSelectID;
  /// <summary>目前物品的合成資料</summary>
  IndianaMergeData m_CurrentMergeData;

  /// <summary>行動前的角色等級</summary>
  static ushort PlayerLevelBeforeAct;
  /// <summary>合成次數</summary>
  static byte Combine_Left_Times;
  /// <summary>請求的合成碎片數量</summary>
  byte m_RequestCombineNum;
  /// <summary>保護時間 (Seconds - UInt)</summary>
  uint m_ProtectLeftTime;
  /// <summary>判斷角色是否有歷史記錄</summary>
  bool m_HasHistroyLog;
  /// <summary>判斷角色是否有未讀歷史記錄</summary>
  bool m_HasUnreadLog;

  /// <summary>尋寶用資料 - 合成種類</summary>
  List<IndianaPageData> m_CompositeTypeList;
  /// <summary>類別物件</summary>
  List<MTreasureTypeComponent> m_ShowTypeList;
  /// <summary>合成物件清單，用於獲取每個種類 Scroll View 中的個別物件</summary>
  List<UnityEngine.GameObject> m_CompositeTypeObjList;
  /// <summary>類別按鈕群組的控制器</summary>
  NGUIButtonGroupController m_BtnTypeGroupControll;

  /// <summary>尋寶用資料 - 物品碎片的清單</summary>
  List<List<IndianaMergeData>> m_CompositeItemList;
  /// <summary>目前顯示的合成物清單</summary>
  List<IndianaMergeData>       m_ShowCompositeData;
  /// <summary>碎片 Item Frame 物件</summary>
  List<MTreasureItemComponent> m_ShowItemFrameList;
  
  /// <summary>
  /// 常駐 Collider 大小
  /// </summary>
  readonly Vector3 Item_Collider_Size_With_Selection = new Vector3(110f, 110f, 1f);
  
  /// <summary>
  /// Item 閃光表現位置
  /// </summary>
  readonly Vector3 ItemLightEffect_Pos = new Vector3(-180f , 0f , 0f);
  /// <summary>
  /// Item 閃光表現角度
  /// </summary>
  readonly Vector3 ItemLightEffect_Rot = Vector3.zero;
  #endregion Runtime Variables
  
  #region Enum
  private enum ENoticeKind : byte
  {
    /// <summary>每日通知</summary>
    DailyNotice = 1 ,
  }
  
  /// <summary> Item 大種類 </summary>
  private enum EItemType {
    /// <summary> 全部 </summary>
    All = 0,
    /// <summary> 技能書 </summary>
    Skill,
    /// <summary> 秘石 </summary>
    Gem,
  }
  
  /// <summary>
  /// Compared against IndianaMergeData.SubKind in Init_ItemList. NotOpen recipes are never listed
  /// and AllTime recipes always are. NeedShard needs at least one of its shards in the bag, and
  /// NeedWarriorOrShard needs such a shard or an owned hero whose ID is the recipe ID.
  /// </summary>
  private enum EShardType { 
    /// <summary> 尚未開放 </summary>
    NotOpen = 0,
    
    /// <summary> 無限制 </summary>
    AllTime,
    
    /// <summary> 需要碎片 </summary>
    NeedShard,
    
    /// <summary> 需要英雄或碎片 </summary>
    NeedWarriorOrShard,
  }
  #endregion Enum
  
  
  #region Override
  /// <summary>
  /// Sends the page request, resets m_IsInit, then builds data, main UI and sub-screens in that
  /// order. With m_IsInit false, the next OnOpenUI skips its own request and refresh because the
  /// lists were just built here.
  /// </summary>
  protected override void OnLoadComplete() {
    base.OnLoadComplete();
    
    // Recorders capture the scroll panels' state before any content is generated into them, so
    // later restores return to this empty layout.
    m_TypePanelRecord = new PanelStatRecorder(m_TypeScrollView.gameObject);
    m_ItemPanelRecord = new PanelStatRecorder(m_ItemScrollView.gameObject);
    
    {// 發送請求資料的 Protocol - 包含 Is Init 的記錄。
      // The reply arrives through Static_ReceiveProtocol_IndianaPageData. Building the lists below
      // does not wait for it, and the labels it drives are updated when it comes.
      SendProtocol_RequestIndianaPageData();
      
      m_IsInit = false;
    }
    
    ///////////////////////////////////////////////////////////////////////////
    InitData();
    ///////////////////////////////////////////////////////////////////////////
    InitUI();
    ///////////////////////////////////////////////////////////////////////////
    InitSubUI();
    ///////////////////////////////////////////////////////////////////////////
    
    D.Log("Base.OnLoadComplete() at UITreasureHunt.");
  }
  
  
  #region Override
  /// <summary>
  /// Every open after the first re-requests server state and rebuilds the lists. The bag or hero
  /// roster may have changed while the screen was closed.
  /// </summary>
  protected override void OnOpenUI( bool callByPrevius , object[] paramList ) {
    base.OnOpenUI( callByPrevius , paramList );
    D.Log("Base.OnOpenUI() at UITreasureHunt.");
    
    if (m_IsInit) {// 初始化完成後收到 Open UI Call 的處理方式
      
      {// 發送請求資料的 Protocol
        SendProtocol_RequestIndianaPageData();
      }
      
      // Keeps the previously selected item selected if it is still listed; otherwise a
      // neighbouring entry is chosen.
      RefreshToTargetMergeItem(m_CurrentItemID);

    }
    
    // From here on, each OnOpenUI call is treated as a reopen.
    m_IsInit = true;
    
    #region FTE 18 從選單 Open 才做，所以額外處理
    // Skipped while tutorial lesson 18 is active. Otherwise history opens automatically once, when
    // unread records exist. OpenIndiana is set first, so it will not reopen automatically while
    // that flag stays true. m_HasUnreadLog here is whatever the last page data reply set.
    if (!Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, 18, 0))
    {
      if (!Singleton<Setting>.Inst.OpenIndiana && m_HasUnreadLog)
      {
        Singleton<Setting>.Inst.OpenIndiana = true;
        OnClick_History();
      }
    }
    #endregion
  }
  #endregion Override
  
  
  /// <summary>
  /// 初始化其他 SubUI :
  /// 
  ///     * Select Friend or Foe
  ///     * Indiana Find Treasure
  ///     * Indiana History
  ///     * Indiana Reward
  /// </summary>
  private void InitSubUI() {
    // Each sub-screen is initialised once at load. SwitchToMainUI later hides them all again.
    m_SelectFriendOrFoeUI.Init();
    m_IndianaFindTreasureUI.Init();
    m_IndianaHistoryUI.Init();
    m_IndianaRewardUI.Init();
  }
  
  #region 初始化資料
  /// <summary>
  /// 初始化資料
  /// </summary>
  private void InitData() {
    // Order matters: Init_ItemList creates one bucket per entry of m_CompositeTypeList, so the
    // type list must be filtered first.
    Init_TypeList();
    Init_ItemList();
  }
  
  /// <summary>
  /// 初始化 Type 資料
  /// </summary>
  private void Init_TypeList() {
    // Only pages with Open == 1 are kept. A page's position in this filtered list becomes its type
    // index, the bucket index and the EItemType value its button selects.
    var _TempSourceData = new List<IndianaPageData>(Singleton<Data>.Inst.indianaPageData);
    m_CompositeTypeList = _TempSourceData.FindAll( x=>x.Open == 1);
  }
  
  /// <summary>
  /// 初始化 Item 列表
  /// </summary>
  private void Init_ItemList() {
    
    // Rebuilt from scratch on every call, which lets RefreshToTargetMergeItem re-run it after
    // shards or heroes change.
    m_CompositeItemList = new List<List<IndianaMergeData>>();
    
    var _TempSourceData = new List<IndianaMergeData>(Singleton<Data>.Inst.indianaMergeData);
    
    #region Add New List to CompositeItemList
    
    {
      // One empty bucket per opened page. Bucket 0 later becomes the All list, matching
      // EItemType.All = 0.
      for ( int iTypeID = 0 ; iTypeID < m_CompositeTypeList.Count ; iTypeID++ ) {
        
        // 新增到資料中，目前應為全部加上 子類別數量 add New List.
        var _NewList = new List<IndianaMergeData>();
        m_CompositeItemList.Add(_NewList);
      }
    }
    
    #endregion Add New List to CompositeItemList
    
    #region Set All Datas
    
    bool _HasAnyShard  = false;
    bool _HasAnyWarrior = false;
    bool _IsNeedSave = false;
    
    IndianaMergeData _RawData;
    
    for (int i = 0 ; i < _TempSourceData.Count ; i++ ) {
      _RawData = _TempSourceData[i];
      // Reset per record, so a record whose SubKind matches no EShardType case keeps false and is
      // dropped.
      _IsNeedSave = false;
      
      if (_RawData.SubKind == (byte)EShardType.NotOpen) {
        
        continue;
      }
      else if (_RawData.SubKind == (byte)EShardType.AllTime) {
      
        _IsNeedSave = true;

      } else if (_RawData.SubKind == (byte)EShardType.NeedShard) {
     
        // Example: a recipe needing shards A and B, with one B in the bag, is listed even though
        // it cannot be combined yet.
        _HasAnyShard = Query_HasAnyShard(_RawData);
        
        if (!_HasAnyShard) {
          continue;
        }
        
        _IsNeedSave = true;
        
      } else if (_RawData.SubKind == (byte)EShardType.NeedWarriorOrShard) {
      
        _HasAnyShard   = Query_HasAnyShard(_RawData);
        _HasAnyWarrior = Query_HasAnyWarrior( _RawData );
        
        // Dropped only when neither a matching hero nor any of its shards is owned.
        if ( (!_HasAnyWarrior) && (!_HasAnyShard) ) {
          continue;
        }
        
        _IsNeedSave = true;
      }
      
      
      if (_IsNeedSave) {
        // MainKind is used directly as the bucket index. With three opened pages, MainKind 3 is
        // rejected and logged instead of being added.
        if (_RawData.MainKind < m_CompositeItemList.Count) {
          m_CompositeItemList[_RawData.MainKind].Add(_RawData);
        } else {
          D.LogError("串檔資料異常.");
        }
      }
    } // End For - Collect Data By Type
    #endregion Set All Datas
    
    
    #region Sort By Rarity
    
    // Starts at 1 because bucket 0 receives the other buckets only afterwards. Lists of 0 or 1
    // entries need no sort.
    for (int i = 1 ; i < m_CompositeItemList.Count ; i++) {
      if (m_CompositeItemList[i].Count < 2) {
        continue;
      }
      m_CompositeItemList[i].Sort(SortMergeDataByItemRarity);
    }
    #endregion Sort By Rarity
    
    #region 技能書與秘石都有，則把項目一起放到全部的列表當中。
    // The All list keeps its own MainKind 0 records first, unsorted, then appends each sorted
    // bucket in bucket order. It is grouped by category rather than sorted as a whole.
    for (int i = 1 ; i < m_CompositeItemList.Count ; i++) {
    
      m_CompositeItemList[0].AddRange(m_CompositeItemList[i]);
    }
    #endregion 技能書與秘石都有，則把項目一起放到全部的列表當中。
    
    // 顯示目前是大種類 Type 的情況
    m_ShowCompositeData = m_CompositeItemList[0];
    
    D.Log("Build_ItemList Finish.");
  }
  
  /// <summary>
  /// Comparator for List.Sort. Recipes whose ID is in the first team's hero array come first, then
  /// recipes whose hero is owned, then higher item color, then ascending item ID.
  /// </summary>
  private int SortMergeDataByItemRarity(IndianaMergeData iMergeDataX , IndianaMergeData iMergeDataY) {
    #region 初始化資料
    
    ItemData _ItemDataX;
    bool _Found_ItemDataX = Singleton<Data>.Inst.itemData.TryGetValue(iMergeDataX.ItemID , out _ItemDataX);
    
    ItemData _ItemDataY;
    bool _Found_ItemDataY = Singleton<Data>.Inst.itemData.TryGetValue(iMergeDataY.ItemID , out _ItemDataY);
    
    // If neither item is in itemData, the pair is logged and reported equal.
    if (!_Found_ItemDataX && !_Found_ItemDataY) {
      D.LogError("Data Error.");
      return 0;
    }
    
    #endregion 初始化資料
    
    int _CompareResult = 0;
    
    # region Deploy
    
    // Example: X deployed and Y not gives _DeployX = 1 and _DeployY = -1. 1.CompareTo(-1) is 1,
    // and negating it gives -1, so X sorts ahead.
    int _DeployX = System.Array.IndexOf(Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy, (uint)iMergeDataX.ID) < 0 ? -1 : 1;
    int _DeployY = System.Array.IndexOf(Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy, (uint)iMergeDataY.ID) < 0 ? -1 : 1;
    
    _CompareResult = -_DeployX.CompareTo(_DeployY);
    
    if (_CompareResult == 0){ // 第二深度 - 是否擁有該俠客
      
    # endregion Deploy
      
      // Same negated comparison, so recipes whose hero is owned move ahead of those whose hero is
      // not.
      int _HasX = Singleton<Warrior>.Inst.warriorsIndex.ContainsKey(iMergeDataX.ID) ? 1 : -1;
      int _HasY = Singleton<Warrior>.Inst.warriorsIndex.ContainsKey(iMergeDataY.ID) ? 1 : -1;
      
      _CompareResult = -_HasX.CompareTo(_HasY);
      
      if (_CompareResult == 0){ // 第三深度 - 稀有度
        byte _RarityX = (byte)_ItemDataX.color;
        byte _RarityY = (byte)_ItemDataY.color;
        // Negated so the higher color value comes first, e.g. color 4 sorts before color 2.
        _CompareResult = -_RarityX.CompareTo(_RarityY);
        if (_CompareResult == 0) { // 第四深度 - 物品 ID
          // Final tiebreaker, ascending item ID, so the order is stable across rebuilds.
          _CompareResult = _ItemDataX.Id.CompareTo(_ItemDataY.Id);
        }
      }
    }
    
    return _CompareResult;
  }
  #endregion 初始化資料
  
  #region 初始化 UI
  /// <summary>
  /// Type buttons and the item list must exist before UpdateSelectType uses the button group and
  /// fills the list. The shard frames must exist before UpdateSelectItem writes into them.
  /// </summary>
  private void InitUI() {
    
    Init_TypeScrollView();
    
    Init_ItemScrollView();
    
    Init_ShardContainer();
    
    UpdateSelectType(EItemType.All);
  }
  
  private void Init_TypeScrollView() {
    
    m_ShowTypeList          = new List<MTreasureTypeComponent>();
    m_CompositeTypeObjList = new List<UnityEngine.GameObject>();
    
    // One button per opened page; button i shows page i's text. OnClick_TypeObj reads the type
    // index back from the button name after stripping Type_.
    int _AddingCount = m_CompositeTypeList.Count;
    
    Function.GenerateObjsToScrollViewParent(
      _AddingCount, 
      m_TypeScrollView.gameObject, 
      m_TypeSampleObj, 
      EMovementDirection.Horizontal, 
      Type_ScrollViewObj_Prefix, 
      m_ShowTypeList);
    
    for (int i = 0 ; i < m_ShowTypeList.Count ; i++) {
      m_ShowTypeList[i].m_Label.text = Text.Get(m_CompositeTypeList[i].TextIndex);
      
      m_CompositeTypeObjList.Add(m_ShowTypeList[i].gameObject);
      
      UIEventListener.Get(m_ShowTypeList[i].gameObject).onClick = OnClick_TypeObj;
    }
    
    // Objects are passed in the same order as m_ShowTypeList, so button index equals the type
    // index given to SelectButton.
    m_BtnTypeGroupControll = new NGUIButtonGroupController(m_CompositeTypeObjList);
    
    #region 超過顯示上限才開啟捲動
    
    // Three or fewer buttons fit without scrolling (the value of Type_ScrollView_DisplayMax), so
    // dragging is turned off for them.
    if (m_ShowTypeList.Count > 3) {
      m_TypeScrollView.enabled = true;
    } else {
      m_TypeScrollView.enabled = false;
    }
    #endregion 超過顯示上限才開啟捲動
  }
  
  /// <summary>
  /// Prepares the sample object as the template passed to InitGetComponent. SetSingleItemData
  /// becomes the fill callback, OnClick_ItemObj the click handler, and m_ShowItemFrameList receives
  /// the item components.
  /// </summary>
  private void Init_ItemScrollView() {
  
    MTreasureItemComponent _DummyComponent = m_ItemSampleObj.GetComponent<MTreasureItemComponent>();
    
    UnityEngine.GameObject _ItemFrameObj = UIs.GetUI<UIFrame>().GetItemFrameObj(true, false, true, false, false, false, false, false);
    
    _ItemFrameObj.SetActive(true);
    _ItemFrameObj.FollowParent( _DummyComponent.m_SprItemPos.gameObject , "ItemFrameObj" );
    _DummyComponent.m_ItemFrame        = _ItemFrameObj.GetComponent<UIItemFrame>();
    _DummyComponent.m_SelectAnimation  = _DummyComponent.m_ItemFrame.m_SelectObj.GetComponent<Animation>();
    _DummyComponent.m_ItemFrame.AdjustToSize( _DummyComponent.m_SprItemPos );

    // With the frame's own collider off, the sample's BoxCollider remains the click area. Its x
    // and y are passed below as the cell size, and m_SprItemPos is only a placement guide, so it
    // is hidden.
    _DummyComponent.m_ItemFrame.GetComponent<BoxCollider>().enabled = false;
    _DummyComponent.m_SprItemPos.SetActive(false);
    
    // 取出原物件的 Size 放入 ColliderSize
    Vector3 _ItemColliderSize = m_ItemSampleObj.GetComponent<BoxCollider>().size;
    Vector2 _ColliderSize     = new Vector2(_ItemColliderSize.x, _ItemColliderSize.y);
    
    
    m_ShowItemFrameList = new List<MTreasureItemComponent>();
    
    // Layout is one row of six columns, starting with ten objects.
    m_ItemScrollViewEx.InitGetComponent<MTreasureItemComponent>(
      Item_ScrollViewEx_RowObjNum,
      Item_ScrollViewEx_ColObjNum,
      _ColliderSize,
      m_ItemSampleObj.transform.localPosition,
      Item_ScrollViewEX_InitNum,
      m_ItemSampleObj.transform,
      SetSingleItemData, 
      ref m_ShowItemFrameList, 
      OnClick_ItemObj
    );
  }
  
  private void Init_ShardContainer() {
  
    #region Init Obj
    
    m_NeededShardObj = new UIItemFrame[ m_NeededShardsPos.Length ];
    
    {// Need Shard Obj.
      // 基本的 Frame 檔，直接指定。

      {
        for (int i = 0 ; i < m_NeededShardsPos.Length ; i++) {
          // Each placeholder is replaced by a real frame that copies its parent, local position
          // and scale; the placeholder is then hidden.
          GameObject _NewObj = UIs.GetUI<UIFrame>().GetItemFrameObj(true, true, false, false, false, false, false, false);
          
          _NewObj.transform.parent        = m_NeededShardsPos[i].transform.parent;
          _NewObj.transform.localPosition = m_NeededShardsPos[i].transform.localPosition;
          _NewObj.transform.localScale    = m_NeededShardsPos[i].transform.localScale;
          // Names Shard_0, Shard_1, … carry the slot index that OnClick_ShardObj uses to pick
          // materialData.
          _NewObj.name                    = string.Format("{0}{1}" , ShardObj_Prefix , i);
          
          _NewObj.SetActive(true);
          m_NeededShardsPos[i].SetActive(false);
          
          m_NeededShardObj[i] = _NewObj.GetComponent<UIItemFrame>();
          
          UIEventListener.Get(m_NeededShardObj[i].gameObject).onClick = OnClick_ShardObj;
        }
      }    
    }
    
    {// Composite Shard Obj.
      
      {
        GameObject _NewObj = UIs.GetUI<UIFrame>().GetItemFrameObj(true, false, false, false, false, false, false, false);
        
        _NewObj.transform.parent        = m_ShardCenterPos.transform.parent;
        _NewObj.transform.localPosition = m_ShardCenterPos.transform.localPosition;
        _NewObj.transform.localScale    = m_ShardCenterPos.transform.localScale;
        _NewObj.name                    = string.Format("{0}" , CenterObj_Prefix);
        
        _NewObj.SetActive(true);
        m_ShardCenterPos.SetActive(false);
        
        m_ShardCenterObj = _NewObj.GetComponent<UIItemFrame>();
      }
    }
    #endregion Init Obj
  }
  #endregion 初始化 UI
  #endregion Override
  
  #region Update UI
  /// <summary>
  /// 刷新特定類型的清單
  /// </summary>
  /// <param name="iSelectType"></param>
  private void UpdateSelectType(EItemType iSelectType){
    // An index past the existing buckets falls back to All. With only two opened pages, Gem (2)
    // shows All.
    if ((byte)iSelectType >= m_CompositeItemList.Count) {
      iSelectType = EItemType.All;
    }
    
    m_CurrentType = iSelectType;
    
    m_BtnTypeGroupControll.SelectButton((int)m_CurrentType, m_BtnTypeGroupControll.UIIndiana_LightType);
    
    #region Switch UI Display
    // 把資料先和顯示 Scroll 同步，確認是否需要隱藏 Collider.
    UpdateItemScrollView();
    
    // A non-empty list selects its first entry at object index 0. An empty list shows blank slots
    // and clears m_CanPlay, so shard clicks are ignored, and it disables the combine button.
    if (m_ShowCompositeData.Count > 0) {
      Helper_CloseAllItemSelect();
      UpdateSelectItem(0 , m_ShowCompositeData[0].ItemID);
      
      m_CanPlay = true;
      m_Combine.enabled = true;
    } else {
      DisplayEmptyContainer();
      m_CanPlay = false;
      m_Combine.enabled = false;
    }
    
    #endregion Switch UI Display
  }
  
  #region Helpers
  /// <summary>
  /// 來更新 Scroll 資料
  /// </summary>
  private void UpdateItemScrollView() {
    
    // Points at the bucket list itself rather than a copy; InitData replaces these lists on
    // rebuild.
    m_ShowCompositeData = m_CompositeItemList[(int)m_CurrentType];
    m_ItemPanelRecord.RestoreToInit();
    m_ItemScrollViewEx.RsInit(m_ShowCompositeData.Count);
    
    #region 超過顯示上限才開啟捲動
    
    // Same three-item threshold as the type row.
    if (m_ShowCompositeData.Count > 3) {
      m_ItemScrollView.enabled = true;
    } else {
      m_ItemScrollView.enabled = false;
    }
    #endregion 超過顯示上限才開啟捲動
  }
  
  /// <summary>
  /// Fill callback from the pooled scroll view: iDataIndex is a position in m_ShowCompositeData and
  /// iObjIndex a pooled object. Data indexes past the list hide the object.
  /// </summary>
  private void SetSingleItemData(int iDataIndex , int iObjIndex) {
    
    MTreasureItemComponent _Dummy = m_ShowItemFrameList[iObjIndex];
    
    if (iDataIndex < m_ShowCompositeData.Count) {
    
      IndianaMergeData _MergeData = m_ShowCompositeData[iDataIndex];
      
      _Dummy.m_LabItemName.text = string.Format(Text.Get(517) , Text.Get(Singleton<Data>.Inst.itemData[_MergeData.ItemID].name));
      _Dummy.m_LabItemDesc.text = Text.Get(_MergeData.ItemDescribe);
      _Dummy.m_ItemFrame.SetIndianaMergeListItem(_MergeData.ItemID);
      
      // Highlight is decided by item ID, so it follows the selected item when pooled objects are
      // refilled with other data.
      _Dummy.m_ItemFrame.SetSelect( _MergeData.ItemID == m_CurrentItemID ? true : false );
      
      bool _IsEnableCombine = Query_HasAllShards(_MergeData);
      _Dummy.m_RedDotObj.SetActive(_IsEnableCombine);
      
      _Dummy.SetActive(true);
    } else {
      
      _Dummy.SetActive(false);
    }
  }
  /// <summary>
  /// 根据选择资料更新
  /// </summary>
  /// <param name="iSelectID">新选择的选项 ID</param>
  /// <param name="iItemID">要切换至新选项的 ObjID</param>
  private void UpdateSelectItem(int iSelectID , ushort iItemID) {
   
    // m_CurrentSelectID is an object index into m_ShowItemFrameList, not a data index. The old
    // object's highlight is cleared before the field is overwritten.
    m_ShowItemFrameList[m_CurrentSelectID].m_ItemFrame.SetSelect(false);

    m_CurrentSelectID = iSelectID;
    m_CurrentItemID   = iItemID;

    m_ShowItemFrameList[m_CurrentSelectID].m_ItemFrame.SetSelect(true);

    
    // Merge data is found by item ID in the shown list. An unknown ID falls back to the first
    // entry; callers only get here with a non-empty list.
    int _findIndex = m_ShowCompositeData.FindIndex( x=>x.ItemID == m_CurrentItemID);
    
    if (_findIndex < 0) {
      _findIndex = 0;
    }
    
    m_CurrentMergeData = m_ShowCompositeData[_findIndex];

    // 檢查是否可以合成，是則要開啟提示紅點，否則關閉紅點。
    bool _IsEnableCombine = Query_HasAllShards(m_CurrentMergeData); 
    m_ShowItemFrameList[m_CurrentSelectID].m_RedDotObj.SetActive(_IsEnableCombine);
    
    // Both the shard panel and the button sprite are driven by the same recipe.
    UpdateCombinePanel(m_CurrentMergeData);
    UpdateCombineButton(m_CurrentMergeData);
  }
  
  /// <summary>
  /// 更新右邊合成介面的 UI
  /// </summary>
  private void UpdateCombinePanel(IndianaMergeData iMergeData) {
    
    // Walks every slot and reads materialData[i], so each recipe needs at least as many entries as
    // there are slots. Material ID 0 marks an unused slot: IDs {A, B, 0, 0} show two slots.
    for (int i = 0 ; i < m_NeededShardObj.Length ; i++ ) {
      if (iMergeData.materialData[i].materialID == 0) {
        
        
        m_NeededShardObj[i].gameObject.SetActive(false);
        continue;
      } else {
        m_NeededShardObj[i].gameObject.SetActive(true);
      }
    
      m_NeededShardObj[i].SetIndianaShards( iMergeData.materialData[i].materialID , iMergeData.materialData[i].num );
    }
    
    m_LabelCenterItemName.text = Text.Get(Singleton<Data>.Inst.itemData[iMergeData.ItemID].name);
    m_LabelCenterItemName.SetActive(true);
    
    m_ShardCenterObj.SetIndianaMergeItem(iMergeData.ItemID);
  }
  
  /// <summary>
  /// Shows every slot, including ones hidden by an earlier recipe, as empty, and clears the center
  /// item and its name.
  /// </summary>
  private void DisplayEmptyContainer() {
    for(int i = 0 ; i < m_NeededShardObj.Length ; i++ ) {
      m_NeededShardObj[i].SetActive(true);
      m_NeededShardObj[i].SetEmpty();
    }
    
    m_ShardCenterObj.SetEmpty();
    
    m_LabelCenterItemName.SetActive(false);
  }
  
  /// <summary>
  /// Changes only the sprite. Clicking still reaches OnClick_Combine, which checks the shards again
  /// and shows a message if they are short.
  /// </summary>
  private void UpdateCombineButton(IndianaMergeData iMergeData){
    bool _IsEnableCombine = Query_HasAllShards(iMergeData);
    
    if (_IsEnableCombine) {
      m_Combine.SetNonePressSprite_Same(Combine_EnableSpriteName);
    }
    else {
      m_Combine.SetNonePressSprite_Same(Combine_DisableSpriteName);
    }
  }
  
  /// <summary>
  /// 更新合成介面的 UI
  /// </summary>
  private void UpdateCombineLeftTimes() {
    // Label is text 316 followed by the static remaining count.
    m_LabelCombineLeftTimes.text = Text.Get(316) + Combine_Left_Times;
  }
  
  /// <summary>
  /// 更新目前保護時間 UI
  /// </summary>
  private void UpdateProtectLeftTime() {
    // 倒數計時
    if (m_ProtectLeftTime > 0) {
      // Text stays blank until the first countdown tick writes the time.
      m_LabelProtectLeftTime.SetActive(true);
      m_LabelProtectLeftTime.text = string.Empty;
      
      // Cancelled before restarting, so repeated page replies do not stack several countdowns
      // decrementing the same counter.
      CancelInvoke(InvokeNameStr_ProtectLeft);
      InvokeRepeating(InvokeNameStr_ProtectLeft , 0f , 1f);
      
      // Buying more protection is blocked while protection is running.
      m_Protect.enabled           = false;
      m_LabelProtect.text         = Text.Get(293); // 保護中
    }
    
    if (m_ProtectLeftTime == 0) {
      m_LabelProtectLeftTime.SetActive(false);
      
      m_Protect.enabled           = true;
      m_LabelProtect.text         = Text.Get(292); // 保護
      
    }
  }
  
  /// <summary>
  /// Called by name once per second through InvokeRepeating, so InvokeNameStr_ProtectLeft must
  /// match this method's name.
  /// </summary>
  private void Repeat_ProtectLeftTime() {
    // At zero it restores the protect button and stops the repeat.
    if (m_ProtectLeftTime == 0) {
      m_LabelProtectLeftTime.SetActive(false);

      m_Protect.enabled      = true;
      m_LabelProtect.text    = Text.Get(292); // 保護

      CancelInvoke(InvokeNameStr_ProtectLeft);
      return;
    }
    
    // Decrements first, then formats. 3725 becomes 3724, giving 1 hour, 62 % 60 = 2 minutes and 4
    // seconds: "01:02:04". Hours are not wrapped.
    m_ProtectLeftTime--;
    
    uint _Hour   = m_ProtectLeftTime / 3600;
    uint _Minute = (m_ProtectLeftTime / 60) % 60;
    uint _Second = m_ProtectLeftTime % 60;
    
    m_LabelProtectLeftTime.text = string.Format("{0:00}:{1:00}:{2:00}" , _Hour , _Minute , _Second);
  }
  
  /// <summary>
  /// Sets only the unread flag; whether the history button shows still depends on m_HasHistroyLog
  /// from the last page reply.
  /// </summary>
  public void SetHasHistoryLog(bool iHasLog) {
    m_HasUnreadLog = iHasLog;
    
    UpdateHistoryButton();
  }
  
  private void UpdateHistoryButton() {
    m_History.SetActive(m_HasHistroyLog);
    m_HistoryNoticeDot.SetActive(m_HasUnreadLog);
  }
  #endregion Helpers
  #endregion Update UI
  
  #region Function
  // 關閉當前碎片表中所有物件的選取動畫
  private void Helper_CloseAllItemSelect() {
    // Clears the highlight on every pooled object, including hidden ones.
    for (int i = 0 ; i < m_ShowItemFrameList.Count ; i++) {
      m_ShowItemFrameList[i].m_ItemFrame.SetSelect(false);
    }
  }
  
  // 查詢有沒有任何碎片是存在於背包中的
  private bool Query_HasAnyShard(IndianaMergeData iCompositeData) {
    // Returns true at the first material with a positive bag count. An empty material array gives
    // false.
    MaterialData[] _Materials = iCompositeData.materialData;
    
    byte _MaterialNum = 0;
    for (int i = 0 ; i < _Materials.Length ; i++) {
      _MaterialNum = Singleton<Bag>.Inst.GetIndianaShardCount(_Materials[i].materialID);
      
      if (_MaterialNum > 0) {
        return true;
      }
    }
    
    return false;
  }
  
  /// <summary>
  /// 查詢有任何英雄是與該合成列表的英雄 ID 相同的。
  /// 
  ///   Query return yes or no.
  /// </summary>
  /// <param name="iCompositeData"></param>
  /// <returns></returns>
  private bool Query_HasAnyWarrior(IndianaMergeData iCompositeData) {
    // Hero ownership is checked by the recipe ID, not the item ID; each hit is logged as a
    // warning.
    if (Singleton<Warrior>.Inst.warriorsIndex.ContainsKey(iCompositeData.ID)) {
      D.LogWarning(string.Format("有此俠客 ID = {0}", iCompositeData.ID));
      return true;
    }
    return false;
  }
  
  // 查詢是否能合成，如果不能則保持灰色背景
  private bool Query_HasAllShards(IndianaMergeData iMergeData) {
    // Slots with ID 0 are skipped and the first short material ends the loop. Needing 3 of A while
    // holding 2 gives false, and a recipe with no required materials gives true.
    bool _CanCombine            = true;
    ushort _NeedShardID         = 0;
    
    for (int j = 0; j < iMergeData.materialData.Length; j++) {
      _NeedShardID = iMergeData.materialData[j].materialID;
      
      if (_NeedShardID == 0){continue;} // 沒有碎片要求。
      
      if (Singleton<Bag>.Inst.GetIndianaShardCount(_NeedShardID) < iMergeData.materialData[j].num) {
        _CanCombine = false;
        break;
      }
    }
    
    return _CanCombine;
  }
  
  /// <summary>
  /// 尋找合成次數有多少。由材料(碎片)之最少數量而定。
  /// </summary>
  /// <param name="iMergeData">合成資料</param>
  /// <returns>可合成次數</returns>
  private byte Query_ShardSetNumber(IndianaMergeData iMergeData) {
    // Starts at 255, the byte maximum, and lowers it to the smallest held count among required
    // materials, then caps it at the remaining combines. Holding A=4 and B=2 with 3 combines left
    // gives 2; a recipe with no materials gives the remaining count.
    byte _CanCombineTime = 255;
    
    {
      byte _CurrentShardNum;
      MaterialData _CurrentShard;
      for (int i = 0; i < iMergeData.materialData.Length; i++) {
        _CurrentShard = iMergeData.materialData[i];
        
        if (_CurrentShard.materialID == 0){continue;} // 沒有碎片要求。
        
        _CurrentShardNum = Singleton<Bag>.Inst.GetIndianaShardCount(_CurrentShard.materialID);
        
        if (_CanCombineTime > _CurrentShardNum) {
          _CanCombineTime = _CurrentShardNum;
        }
      }
    }
    
    if (_CanCombineTime > Combine_Left_Times) {
      _CanCombineTime = Combine_Left_Times;
    }
    
    return _CanCombineTime;
  }

  /// <summary>
  /// Returns the first pooled object whose frame shows iFindItemID. With no match the loop ends on
  /// the last object examined, so null comes back only for an empty pool.
  /// </summary>
  private GameObject Query_ObjInShowList(ushort iFindItemID) {
    GameObject _TargetObj = null;
    
    {
      MTreasureItemComponent _Component;
      for(int i = 0 ; i < m_ShowItemFrameList.Count ; i++) {
        _TargetObj = m_ShowItemFrameList[i].gameObject;
        _Component = _TargetObj.GetComponent<MTreasureItemComponent>();
        
        if (_Component.m_ItemFrame.ItemID == iFindItemID) {
          break;
        }
      }
    }
    
    return _TargetObj;
  }
  #endregion Function
  
  #region Control Self UI
  
  // 切換回主介面
  public void SwitchToMainUI(bool iIsNeedRefresh = false) {
    // 是否需要重刷畫面。
    if (iIsNeedRefresh) {
      // Rebuilds lists before returning, for sub-screens whose actions change shards or heroes.
      RefreshToTargetMergeItem(m_CurrentItemID);
    }
    
    // 開啟尋寶本篇介面。
    m_MainEntrance.SetActive(true);
    m_SubEntrance.SetActive(true);
    m_SubBackgroundObj.SetActive(true);
    
    // 關閉子介面。
    m_SelectFriendOrFoeUI.SetActive(false);
    // Every sub-screen is hidden, whichever one was open.
    m_IndianaFindTreasureUI.SetActive(false);
    m_IndianaHistoryUI.SetActive(false);
    m_IndianaRewardUI.SetActive(false);
  }
  
  /// <summary>
  /// Rebuilds every list and then reselects iMergeItemID. If that item is no longer listed, the
  /// entry before its old position is chosen instead.
  /// </summary>
  public void RefreshToTargetMergeItem(ushort iMergeItemID) {
    // Old position captured before InitData replaces the lists; it is needed if the item
    // disappears.
    var _LastID = m_ShowCompositeData.FindIndex( x=>x.ItemID == iMergeItemID);
    
    #region 重定大清單結構與資料，新串檔結構是否存在
    InitData();
    
    // Rebuilds the current category and already selects its first entry; the code below overrides
    // that selection.
    UpdateSelectType(m_CurrentType);
    #endregion 新串檔結構是否存在
    
    if (m_ShowCompositeData.Count == 0) {
      return;
    }
    
    #region Find Target
    bool _IsExist   =  true;
    int _DataIndex = m_ShowCompositeData.FindIndex( x=>x.ItemID == iMergeItemID);
    
    // Example: the item sat at old index 4 and is now gone, so index 3 is used. An old index of 0,
    // or an item not previously listed (-1), gives 0.
    if (_DataIndex == -1) { // 不存在時重定，最後一個要在第 1 個以上來判斷
      _IsExist   = false;
      _DataIndex = _LastID - 1;
      if (_DataIndex < 0) {
        _DataIndex = 0; 
      }
    }
    
    D.LogWarning("※ JumpData DataIndex : " + _DataIndex);
    
    // 找出設定跳至哪個數值。
    m_ItemScrollViewEx.JumpData(_DataIndex);
    
    Helper_CloseAllItemSelect();
    
    ushort _SelectItemID;
    
    if (_IsExist) {
      _SelectItemID = iMergeItemID;
    } else {
      _SelectItemID = m_ShowCompositeData[_DataIndex].ItemID;
    }

    D.LogWarning("_SelectItemID : " + _SelectItemID ,EUnityDefaultColor.Yellow);
    
    // Searched after JumpData, so the pooled objects now hold the data around the target index.
    GameObject _TargetObj = Query_ObjInShowList(_SelectItemID);
    
    if (_TargetObj != null) {
      // The object's name is parsed as the object index that UpdateSelectItem expects for
      // m_CurrentSelectID.
      UpdateSelectItem(
        StringUtil.ToInt(_TargetObj.name) , 
        _SelectItemID
      );
    }
    #endregion Find Target
    
    #region not exitst.
    if (_TargetObj == null) {
      D.LogWarning("Find iTargetObj Error.");
    }
    #endregion not exitst.
  }
  #endregion Control Self UI
  
  #region UI - Func - OnClick
  // 點擊類別物件按鈕
  public void OnClick_TypeObj(GameObject iButton) {
    
    // Strips the Type_ prefix and parses the rest as the type index. Out-of-range values fall back
    // to All in UpdateSelectType.
    byte _SectIndex      = (byte)StringUtil.ToInt( iButton.name.Replace( Type_ScrollViewObj_Prefix , string.Empty));
    UpdateSelectType((EItemType)_SectIndex);
    
  }
  
  public void OnClick_ItemObj(GameObject iButton) {
    
    // Ignored while the combine coroutine runs. It later looks up m_CurrentItemID, so changing the
    // selection would move the effect to another item.
    if (m_IsCombinePlaying) {
      return;
    }
    
    int _SelectId     = StringUtil.ToInt(iButton.name);
    ushort _SelectItemID = iButton.GetComponent<MTreasureItemComponent>().m_ItemFrame.ItemID;
    
    D.Log("Select New Item, ItemID : " + _SelectItemID);
    
    UpdateSelectItem(_SelectId, _SelectItemID);
  }
  
  // Need Shard Obj.
  // 合成物觸發碎片
  public void OnClick_ShardObj(GameObject iShard) {
    
    // Blocked when the list is empty, since m_CurrentMergeData may then belong to an earlier list.
    if (m_CanPlay == false) {return;}
    
    Audio.PlaySound(ItemClick_Sound, null, 0f);
    
    // 取得點擊的碎片編號
    int _ShardID = (ushort)StringUtil.ToInt( iShard.name.Replace(ShardObj_Prefix , string.Empty));
    D.Log("Shard ID : " + _ShardID);
    
    
    // The slot index parsed from the name picks the material of the currently selected recipe.
    MaterialData _MaterialData = m_CurrentMergeData.materialData[_ShardID];
    
    // Enough of this material means no dialog. If every other material is also complete, message
    // 2299 is shown; either way it returns.
    if (Singleton<Bag>.Inst.GetIndianaShardCount(_MaterialData.materialID) >= _MaterialData.num) {
      bool _Is_HasAllShards = Query_HasAllShards(m_CurrentMergeData);
      
      if (_Is_HasAllShards) {
        UIs.AddCenterMessage(Text.Get(2299));
      }
      
      return;
    }
    
    // 提示視窗
    UIs.OpenUI<UICheckBox>(
      Text.Get(322) , // 主標題
      Text.Get(2170) , // 內容
      Text.Get(295) , // 左 Button - 尋寶
      Text.Get(294) , // 右 Button - 奪寶
      string.Empty ,
      new UICheckBox.CheckCallback(CheckBoxReact_ClickShardObj) , // 觸發 CallBack
      _MaterialData.materialID , // 需要回傳回來的資料
      string.Empty ,
      false ,
      true
    );
  }
  
  /// <summary>
  /// Dialog result for a missing shard: True goes to the friend list for that shard, and False goes
  /// to the foe list. The False path first asks for confirmation through CheckBoxReact_ClickHunt
  /// while protection time remains.
  /// </summary>
  private void CheckBoxReact_ClickShardObj(UICheckBox.ECheckResult iClick , object iParam , bool iExtraCheck) {
    
    D.Log("CheckBoxReact_ClickShardObj - 玩家 CheckBox 操作結果：" + iClick.ToString());
    
    // Unboxes the material ID passed as the dialog parameter in OnClick_ShardObj.
    ushort _SelectShardID = (ushort)iParam;
    UIs.CloseUI<UICheckBox>();
    
    if (iClick == UICheckBox.ECheckResult.False) {
      if (m_ProtectLeftTime > 0 ) {
        UIs.OpenUI<UICheckBox>(

          Text.Get(303) , // "get title" , // 主標題
          Text.Get(2133) , // "get content" , // 內容
          Text.Get(111) , // "Back" , 
          Text.Get(112) , // "Yes" , 
          string.Empty , 
          new UICheckBox.CheckCallback(CheckBoxReact_ClickHunt) , // 觸發 CallBack
          _SelectShardID , // 需要回傳回來的資料
          string.Empty ,
          false ,
          true
        );
        
      }
      
      
      // m_ProtectLeftTime is unsigned, so exactly one of this check and the one above applies.
      if (m_ProtectLeftTime == 0) {
        D.Log("奪寶.");
        
        m_SelectFriendOrFoeUI.Request_ShowFoe(_SelectShardID);
      }
    } else if (iClick == UICheckBox.ECheckResult.True) {
      D.Log("尋寶.");
      
      m_SelectFriendOrFoeUI.Request_ShowFriend(_SelectShardID);
    }
  }
  
  /// <summary>
  /// Only a True answer to the protection warning continues to the foe list.
  /// </summary>
  private void CheckBoxReact_ClickHunt(UICheckBox.ECheckResult iClick , object iParam , bool iExtraCheck) {
    D.Log("CheckBoxReact_ClickHunt - 玩家 CheckBox 操作結果：" + iClick.ToString());
    
    ushort _SelectShardID = (ushort)iParam;
    UIs.CloseUI<UICheckBox>();

    if (iClick == UICheckBox.ECheckResult.True) {
      D.Log("奪寶.");
      
      m_SelectFriendOrFoeUI.Request_ShowFoe(_SelectShardID);
    }
  }
  
  // 點擊保護
  public void OnClick_Protect() {
    // Price for one protection purchase, passed through the dialog so the callback can send it
    // with the consume request.
    uint _Cost                 = Singleton<Mall>.Inst.GetUISellPrice(EUISell.IndianaProtectTime, 1);
    
    // 提示視窗
    UIs.OpenUI<UICheckBox>(
      Text.Get(321) , // "Title" , // 主標題
      Text.Get(2132) , // "Text" , // 內容
      Text.Get(111) , // "Back" , 
      Text.Get(112) , // "Yes" , 
      string.Empty , 
      new UICheckBox.CheckCallback(CheckBoxReact_ClickProtectBtn) , // 觸發 CallBack
      _Cost , // 需要回傳回來的資料
      string.Empty ,
      false ,
      true
    );
  }

  void CheckBoxReact_ClickProtectBtn(UICheckBox.ECheckResult iClick , object iParam , bool iExtraCheck) {
    D.Log("CheckBoxReact_ClickProtectBtn - 玩家 CheckBox 操作結果：" + iClick.ToString());
    // 提示視窗
    UIs.CloseUI<UICheckBox>();
    
    // 當點選購買時
    if (iClick == UICheckBox.ECheckResult.True) {
      // After a successful purchase, Receive_BuyProtectSuccess re-requests page data, and the
      // reply restarts the countdown.
      Singleton<Mall>.Inst.Send_UIConsume(EUISell.IndianaProtectTime, 1, (uint)iParam);
    }
  }
  
  public void Receive_BuyProtectSuccess() {
    SendProtocol_RequestIndianaPageData();
  }
  
  // 按鈕：合成
  public void OnClick_Combine() {
    
    // A free slot is needed only when none of the item is held yet. A full bag opens the expand
    // prompt instead of combining.
    if (Singleton<Bag>.Inst.GetItemCount(m_CurrentItemID) == 0 && Singleton<Bag>.Inst.IsBagFull()) {
      Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByBag);
      return;
    }
    
    // Stops at the stack limit with message 700022 carrying the colored item name.
    if (Singleton<Bag>.Inst.IsItemStackOver(m_CurrentItemID)) {
      // 道具已達堆疊上限
      string _Message = string.Empty;
      _Message = ItemUtil.SetItemNameAndColor(_Message, m_CurrentItemID);
      string _Text = string.Format(Text.Get(700022), _Message);
      UIs.AddCenterMessage(_Text);
      return;
    }

    // With combines left and every shard present, sends the recipe ID with as many sets as bag
    // counts and remaining combines allow. Missing shards show message 322.
    if (Combine_Left_Times > 0) {
      // 查詢碎片是否足夠。
      bool _Is_CanCombine = Query_HasAllShards(m_CurrentMergeData);
      
      // 不足則提示顯示 - Where Are My Shard?
      if (_Is_CanCombine == false) {
        UIs.AddCenterMessage(Text.Get(322));
        return;
      }
      
      // 號碼轉換
      ushort _ItemID = m_CurrentItemID;
      
      // The server takes the recipe ID (IndianaMergeData.ID), not the item ID, so the selected
      // item ID is mapped back through the shown list.
      ushort _CombineItemID
        = m_ShowCompositeData.Find(x=>x.ItemID == _ItemID).ID;
      // Stored for the completion message built in ServerActive_CombineShards.
      m_RequestCombineNum = Query_ShardSetNumber(m_CurrentMergeData);
      SendProtocol_CombineItem(_CombineItemID, m_RequestCombineNum);
    }
    
    // With no combines left, offers to buy one at the mall price instead of combining.
    if (Combine_Left_Times == 0) {
      uint _Cost            = Singleton<Mall>.Inst.GetUISellPrice(EUISell.IndianaCombineTime, 1);
      
      // 提示視窗
      UIs.OpenUI<UICheckBox>(
        Text.Get(304) , // "Title" , // 主標題
        Text.Get(2142) , // "Text" , // 內容
        Text.Get(111) , // "Back" , 
        Text.Get(112) , // "Yes" , 
        string.Empty , 
        new UICheckBox.CheckCallback(CheckBoxReact_ClickCombineBtn) , // 觸發 CallBack
        _Cost, // 需要回傳回來的資料
        string.Empty ,
        false ,
        true
      );
    }
  }
  
  private void CheckBoxReact_ClickCombineBtn(UICheckBox.ECheckResult iClick , object iParam , bool iExtraCheck) {
    D.Log("CheckBoxReact_ClickProtectBtn - 玩家 CheckBox 操作結果：" + iClick.ToString());
    // 關閉提示視窗
    UIs.CloseUI<UICheckBox>();

    // 當點選購買時
    if (iClick == UICheckBox.ECheckResult.True) {
      // After purchase, Receive_BuyCombineSuccess re-requests page data to refresh the count.
      Singleton<Mall>.Inst.Send_UIConsume(EUISell.IndianaCombineTime, 1, (uint)iParam);
    }
  }
  
  public void Receive_BuyCombineSuccess() {
    SendProtocol_RequestIndianaPageData();
  }
  
  // 歷史
  public void OnClick_History() {
    D.Log("OnClick_History() at UITreasureHunt.");
    m_IndianaHistoryUI.ShowHistory();
  }
  
  // 回主介面
  public void OnClick_ReturnPreviousUI() {
    // Leaves by closing this screen and opening the role info screen.
    UIs.CloseUI<UIIndiana>();
    // 回到角色資訊
    UIs.OpenUI<UIRoleMoreInfo>();
    D.Log("OnClick_ReturnPreviousUI() at UITreasureHunt.");
  }
  
  // 關閉介面
  public void OnClick_CloseUI() {
    // Stops the countdown before closing so the repeating call does not outlive the screen.
    CancelInvoke(InvokeNameStr_ProtectLeft);
    UIs.CloseUI<UIIndiana>();
  }
  #endregion UI - Func - OnClick
  
  #region SendProtocol
  /// <summary>
  /// 發送要求 - 尋寶系統 Server 資料來源
  /// </summary>
  private void SendProtocol_RequestIndianaPageData() {
    // The request carries no body; the command and sub-command identify it.
    Packet _tPacket = new Packet();
    
    ClientSocket.Send(
        (byte)ClientCmd.UInActCmd,
        (byte)UInActSubCmd.RequestIndianaPageData,
        _tPacket,
        true, 
        true
    );
  }
  
  /// <summary>
  /// 通知 - 最新的 Server 尋寶系統資料來源 - 在切換場景 or 開啟介面才會發送，發送失敗則使用前次資料
  /// </summary>
  /// <param name="iRequestResult">Request Result : 請求回傳結果</param>
  /// <param name="iPacket">內容封包資料</param>
  public static void Static_ReceiveProtocol_IndianaPageData(byte iRequestResult , Packet iPacket) {
    // Static entry point for the packet handler. The reply is dropped when no UIIndiana instance
    // exists.
    if (UIs.GetUI<UIIndiana>() != null) {
      UIs.GetUI<UIIndiana>().ReceiveProtocol_IndianaPageData(iRequestResult , iPacket);
    }
  }
  
  public void ReceiveProtocol_IndianaPageData(byte iRequestResult , Packet iPacket) {
    D.Log("ReceiveProtocol_IndianaPageData.");
    D.Log("iRequestResult : " + iRequestResult);
    
    // Values are cleared first, so any result other than 1 shows zero combines, protection off and
    // the history button hidden.
    Combine_Left_Times = 0;
    m_ProtectLeftTime = 0;
    m_HasHistroyLog = false;
    m_HasUnreadLog = false;
    
    if (iRequestResult == 1) {
      // Fields must be read in this order: protection seconds (uint), remaining combines (byte),
      // has history (byte), has unread (byte).
      m_ProtectLeftTime = iPacket.Get<uint>();
      
      Combine_Left_Times = iPacket.Get<byte>();
      
      m_HasHistroyLog = Convert.ToBoolean(iPacket.Get<byte>());
      m_HasUnreadLog  = Convert.ToBoolean(iPacket.Get<byte>());
    }
    
    if (iRequestResult != 1) {
      D.LogWarning("Request Indiana Data Error.");
    }
    
    // Labels, countdown and history button are redrawn after every reply, failed or not.
    UpdateCombineLeftTimes();
    UpdateProtectLeftTime();
    UpdateHistoryButton();
  }
  #region Send - 合成請求
  /// <summary>
  /// 發送合成資料
  /// </summary>
  /// <param name="iItemID">合成的物品之 ID</param>
  private void SendProtocol_CombineItem(ushort iItemID , byte iCombineNum = 1) {
    Packet _tPacket = new Packet();

    // Body is the recipe ID (ushort) followed by the set count (byte), matching what
    // OnClick_Combine passes.
    _tPacket.Add(iItemID);
    _tPacket.Add(iCombineNum);
    
    ClientSocket.Send(
        (byte)ClientCmd.UInActCmd,
        (byte)UInActSubCmd.CombineItem,
        _tPacket,
        true, 
        true
    );
  }
  
  /// <summary>
  /// 接收 - 合成結果
  /// </summary>
  /// <param name="iCombineReuslt">Combine Result : 請求回傳結果</param>
  /// <param name="iPacket">內容封包資料</param>
  public void ReceiveProtocol_CombineResult(byte iCombineReuslt , Packet iPacket) {
    
    if (iCombineReuslt != 1) {
      D.LogWarning("Combine Result Error.");
    }
    
    if (iCombineReuslt == 1) {
      // Quality, item ID and count are read in packet order; only the animation below uses the
      // result.
      byte _Quality = iPacket.Get<byte>();
      ushort _ItemID   = iPacket.Get<ushort>();
      byte _CombineNum = iPacket.Get<byte>();
      CoroutineMgr.StartCoroutineEx(ServerActive_CombineShards());
    }
  }
  #endregion Send - 合成請求
  #endregion SendProtocol
  
  #region ServerActive
  /// <summary>
  /// Locks the combine button, list scrolling and item clicks, plays the shard effect and then a
  /// flash on the combined item. It then rebuilds the lists and shows the result message before
  /// unlocking.
  /// </summary>
  private System.Collections.IEnumerator ServerActive_CombineShards() {
    
    #region 初始化
    // The completion message below is built now, because RefreshToTargetMergeItem later may switch
    // m_CurrentItemID to a neighbour.
    m_Combine.SetNonePressSprite_Same(Combine_DisableSpriteName);
    m_Combine.enabled          = false;
    m_ItemScrollView.enabled   = false;
    m_IsCombinePlaying          = true;
    
    // 待會回應的字串要先捕捉狀態。
    string _CombineMsg = string.Format(Text.Get(2416) ,
                                       ItemUtil.SetItemNameAndColor(m_CurrentItemID) ,
                                       m_RequestCombineNum);
    
    #endregion 初始化

    #region 合成動畫
    // Waits for CombineShardsEffect to finish, which lasts CombineEffect_Length seconds.
    yield return CoroutineMgr.StartCoroutineEx(CombineShardsEffect()).coroutine;
    #endregion 合成動畫
    
    #region 左方撤掉展開狀態
    for( int i = 0 ; i < m_ShowItemFrameList.Count ; i++) {
    
      m_ShowItemFrameList[i].m_ItemFrame.SetSelect(false);
    }
    #endregion 左方撤掉展開狀態
    
    #region 找出目前合成的目標
    // Looks up the pooled object showing the combined item and takes its frame's GameObject as the
    // flash parent.
    GameObject _TargetObj = Query_ObjInShowList(m_CurrentItemID)
      .GetComponent<MTreasureItemComponent>().m_ItemFrame.gameObject;
    #endregion 找出目前合成的目標
    
    #region 表現
    if (_TargetObj != null) {
      // Flash plays under the item frame at offset (-180, 0, 0), scale 1.5, for 1.7 seconds.
      Effect.Play(ItemLight_PlayEffect , 
                  false , 
                  5 , 
                  _TargetObj.transform, 
                  ItemLightEffect_Pos, 
                  ItemLightEffect_Rot, 
                  ItemLightEffect_ScaleRatio, 
                  1f, 
                  ItemLightEffect_Length,
                  0f,
                  null, 
                  ItemLight_PlayEffect);
    }
    // Waits the full flash length before unlocking and rebuilding, so the flash is not interrupted
    // by the list refresh.
    yield return new WaitForSeconds(ItemLightEffect_Length);
    
    m_ItemScrollView.enabled   = true;
    // Enabled before the refresh, so UpdateSelectType can still disable the button if the rebuilt
    // list is empty.
    m_Combine.enabled          = true;
    #endregion 表現
    
    #region 更新資料
    RefreshToTargetMergeItem(m_CurrentItemID);
    #endregion 更新資料
    
    #region 表現 - 跳系統訊息
    UIs.AddCenterMessage(_CombineMsg);
    #endregion 表現 - 跳系統訊息
    
    // Clicks on items are accepted again only after the refresh and message.
    m_IsCombinePlaying = false;
  }
  #endregion ServerActive
  
  #region 水晶球的合成數量
  /// <summary>
  /// 更新合成次數
  /// </summary>
  /// <param name="iLeftTimes">剩餘次數</param>
  public static void Static_ReceiveProtocol_SetCombineLeftTimes(byte iLeftTimes) {
    // Stored statically even when the screen is not open, so the next instance shows the current
    // count.
    Combine_Left_Times = iLeftTimes;
    
    if (UIs.GetUI<UIIndiana>() != null) {
      UIs.GetUI<UIIndiana>().ReceiveProtocol_UpdateCombineLeftTimes();
    }
  }
  
  public void ReceiveProtocol_UpdateCombineLeftTimes(){
    UpdateCombineLeftTimes();
  }
  #endregion 水晶球的合成數量
  
  #region Combine Effect
  /// <summary>
  /// 碎片合成動畫表現
  /// </summary>
  IEnumerator CombineShardsEffect() {
    // Shows the effect object and plays the combine sound for CombineEffect_Length seconds, then
    // hides the object.
    D.Log("碎片合成特效開始,長度：" + CombineEffect_Length);

    m_CombineShardsEffectObj.SetActive(true);
    Audio.PlaySound(ItemCombine_Sound, null, 0f);
    yield return new WaitForSeconds(CombineEffect_Length);
    m_CombineShardsEffectObj.SetActive(false);
    
    D.Log("碎片合成特效結束.");
  }
  #endregion Combine Effect
  
  #region 升級
  /// <summary>
  /// Snapshots level and exp before an action, creating m_PlayerInfo if needed, and keeps the level
  /// in PlayerLevelBeforeAct. It must run before CheckLevelUp; otherwise the baseline is 0 and any
  /// level counts as a level-up.
  /// </summary>
  public static void SavePlayerInfo() {
    if (Singleton<Role>.Inst.m_PlayerInfo == null) {
      Singleton<Role>.Inst.m_PlayerInfo = new InfoTmpData();
    }
    
    Singleton<Role>.Inst.m_PlayerInfo.SetData(0, Singleton<Role>.Inst.roleData.level, Singleton<Role>.Inst.roleData.exp, 0);
    
    PlayerLevelBeforeAct = Singleton<Role>.Inst.roleData.level;
  }
  
  public static void CheckLevelUp() {
    bool _Is_LevelUp = Singleton<Role>.Inst.roleData.level > PlayerLevelBeforeAct;
    
    if (_Is_LevelUp) {
      // Level-up screen receives the saved player info's level and the current level.
      UIs.OpenUI<UILevelUp>(Singleton<Role>.Inst.m_PlayerInfo.m_Lv, Singleton<Role>.Inst.roleData.level);
    }
  }
  #endregion 升級
}
