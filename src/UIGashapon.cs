/*
 * Runs the gashapon draw screen. A main page shows three boxes (VIP, hero, tael), each with
 * single-draw, ten-draw, info and adjunct buttons, and an info page, an adjunct page, a 36-slot
 * roulette board and a result page sit beside it. OnLoadComplete builds every page once, and
 * OnOpenUI then refreshes prices, coupon and free states, and countdowns. A purchase goes through
 * OnClick_Expend, then Send_ExpendToServer, then ConsumptionExport. The server's reply enters
 * through Rcv_ObtianInfo: a single draw plays RunningMario on the board before the result page,
 * while a ten-draw opens the results directly. OnClick_CloseUI is the shared back button, and the
 * running and revealing flags block purchases and closing while animations play.
 */
#define DEBUG_LEVEL_LOG
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//////引用///////////////////////////////
using Stopwatch = System.Diagnostics.Stopwatch;
////////////////////////////////////////

public class UIGashapon : UIController
{
    /// <summary>
    /// Chooses the branch in ConsumptionExport. Pay checks the price and sends a mall purchase,
    /// Free builds and sends its own packet, and Tickets uses a coupon item from the bag.
    /// </summary>
    enum ConsumptionType{Pay = 0, Free = 1, Tickets = 2}

    #region const 階數
    /// <summary>
    /// Sizes every per-box array. Box arrays are indexed by gashapon kind minus one, so kinds 1, 2
    /// and 3 use slots 0, 1 and 2.
    /// </summary>
    const int BOX_MAX = 3;                                      //滾輪數量
    /// <summary>
    /// Number of preview frames built in InitBoxInfoPanel. With REVEAL_POS_X and REVEAL_GAP, frame
    /// i starts at x = -175 + 88*i, giving -175, -87, 1, 89 and 177.
    /// </summary>
    const byte REVEAL_MAX = 5;                                  //上面揭露物品個數
    const int REVEAL_POS_X = -175;                              //揭露物品的起始間距位置
    const int REVEAL_PSO_Y = 0;                                 //揭露物品的Y軸偏移
    const int REVEAL_GAP = 88;                                  //揭露物品的間距大小
    /// <summary>
    /// OpenBoxInfoPanel shows this value minus the box's accumulation count from the mall. For
    /// example, 10 - 3 shows that 7 draws remain.
    /// </summary>
    const byte ACCUMULATION = 10;                               //保底累積次數
    const int CONTEXT_POS_Y1 =  -44;                            //10抽Btn 2Label Y軸
    const int CONTEXT_POS_Y2 =  -60;                            //10抽Btn 1Sprite Label Y軸
    /// <summary>
    /// OpenObtianPanel returns without showing anything unless a single draw yields exactly this
    /// many entries and a ten-draw yields exactly TENTH_ITEM_MAX entries.
    /// </summary>
    const byte ONCE_ITEM_MAX = 1;                               //一次抽獲得物品個數
    const byte TENTH_ITEM_MAX = 10;                             //十次抽獲得物品個數
    const ushort OBTIAN_OPENSOUND = 3036;                       //抽卡開啟音效
    #endregion

    #region const 方塊位置
    /// <summary>
    /// Sizes m_MarioNdx and m_MarioFrame: slot 0 is for the main item and slots 1 and 2 are for the
    /// two adjunct items.
    /// </summary>
    const byte BLOCK_NUM = 3;                                  //方塊數量
    /// <summary>
    /// IntiMarioPanel uses this as the number of three-item rows in one block. After four rows, the
    /// layout moves on to the next block.
    /// </summary>
    const byte BLOCK_COL_NUM = 4;                              //方塊列數
    const byte BLOCK_ROW_NUM = 3;                              //方塊行數
    /// <summary>
    /// Step in board units between neighbouring items, used both across a row and down from one row
    /// to the next.
    /// </summary>
    const int ITEM_GAP_SIZE = 100;                             //方塊間距
    /// <summary>
    /// Block origins indexed by the layout's col counter. IntiMarioPanel fills index 1 first, then
    /// index 0, then index 2, so the first twelve slots form the middle block.
    /// </summary>
    internal static readonly int[] BLOCK_POS_X = new int[]{-424,-93,239};//X位置
    internal static readonly int[] BLOCK_POS_Y = new int[]{163,163,163};//Y位置
    /// <summary>
    /// Sound ids passed to Audio.PlaySound: one for each roulette hop, one when the main item
    /// lands, and one when the adjunct items land.
    /// </summary>
    const ushort MARIO_RUNSOUND = 3038;                        //超馬閃爍音效
    const ushort MARIO_GETSOUND1 = 3004;                       //超馬結果音效
    const ushort MARIO_GETSOUND2 = 3043;                       //超馬附加物品結果音效
    #endregion



    #region Mario Setting (Unity Object)
    /// <summary>
    /// Timings read by RunningMario. The struct is serializable and held in the public field
    /// m_MarioSetting, so Unity stores the values with the component.
    /// </summary>
    [System.Serializable]
    public struct MarioSetting
    {
        /// <summary>
        /// One phase of the roulette. The fast phase lasts until the stopwatch passes the fast
        /// RunTimes, and the slow phase then continues until fast plus slow RunTimes have elapsed.
        /// </summary>
        [System.Serializable]
        //struct mario 每一次閃爍的時間延遲(speed) 與 參數變化(SwitchTimes)
        public struct MarioSwitch
        {
            public float RunTimes;                                 //運行時間 單位:秒
            /// <summary>
            /// The pause after each hop is the phase's elapsed stopwatch seconds divided by this
            /// ratio, so pauses lengthen as the phase goes on. With a ratio of 40, the pause is
            /// 0.025 s at 1 s and 0.075 s at 3 s; a larger ratio gives shorter pauses.
            /// </summary>
            public float SpaceRatio;                               //每次撥放的間格時間    f(x) = (累積撥放時間)/(SpaceRatio)
            /// <summary>
            /// The run sound plays when SwitchTimes is a multiple of this value. A value of 0 also
            /// plays the sound on every hop.
            /// </summary>
            public byte SoundDalay;                                //1: every time, 2: every 2 times, etc.
            /// <summary>
            /// RunningMario resets this count to zero at the start of each roulette, so the modulo
            /// sound check restarts from the first hop.
            /// </summary>
            public int SwitchTimes;                                //撥放了幾次(自動撥放時 第一次必須設為零 當做初始化)
        };
        public MarioSwitch ObtianFast;
        public MarioSwitch ObtianSlow;
        public MarioSwitch AdjunctFast;
        public MarioSwitch AdjunctSlow;
        /// <summary>
        /// Seconds between the main item landing and the adjunct frames starting to spin.
        /// </summary>
        public float AdjunctDelayTime;                  //主物和附加物的切換延遲時間
        /// <summary>
        /// Besides the timed close, OpenMarioPanel shows the Previous button during the roulette
        /// only when this value is 0.
        /// </summary>
        public float AutoCloseTime;                             //自動關閉目前視窗的時間, 如果等於零則不會自動關閉
    };
    #endregion

    #region 目前購買的轉蛋轉蛋種類
    /// <summary>
    /// Set from the last byte of each result packet in Rcv_ObtianInfo.
    /// </summary>
    private EGashaponKind m_GashaponKind;
    #endregion

    #region (新的超馬物件)
    GameObject m_MarioPanel;                                                            //超馬頁面
    List<UIItemFrame> m_MarioList;                                                      //超馬item list
    /// <summary>
    /// Read-only view of m_IsMarioRunning. The flag is true from the start of RunningMario until
    /// the roulette lands or is skipped.
    /// </summary>
    public bool m_GetMarioRunning { get { return m_IsMarioRunning; } }                  //超馬是否正在跑
    bool m_IsMarioRunning;
    /// <summary>
    /// Board slots, as indices into m_MarioList, where OpenMarioPanel placed the main item [0] and
    /// the adjunct items [1] and [2]. RunningMario lands each highlight frame on its slot.
    /// </summary>
    int[] m_MarioNdx;                                                                   //超馬物品index
    GameObject[] m_MarioFrame;                                                          //超馬光圈
    /// <summary>
    /// Set by OnClick_CloseUI while the roulette runs. RunningMario checks it before every hop,
    /// then clears it and ends early.
    /// </summary>
    bool m_MarioSkip;                                                                   //超馬結果提前跳出
    public MarioSetting m_MarioSetting;                                                 //超馬設定檔
    #endregion

    #region 可取得物品揭露資料
    /// <summary>
    /// Index 0 is used for Cash and VCash prices, and index 1 for Money prices.
    /// </summary>
    static readonly string[] CurrencyMatName = new string[]{"ICON_023","ICON_022"};                     //10連抽需求貨幣圖片名稱
    /// <summary>
    /// Indexed by the adjunct DisCount minus one, and only for DisCount values 1 to 5.
    /// </summary>
    static readonly string[] AdjunctDiscountMatName = new string[]
    {"ICON_110","ICON_109","ICON_094","ICON_108",string.Empty};                                         //抽獎加碼折數圖示名稱
    List<UIItemFrame> m_RevealList;                                                                     //揭露item list
    #endregion

    #region 頁面1轉蛋
    GameObject m_MainPanel;
    GameObject m_PreviosBtn;
    GameObject m_QuestionBtn;
    GameObject[] m_BoxInfoBtn;
    GameObject[] m_AdjunctBtn;
    GameObject[] m_OnceBtn;
    GameObject[] m_TenthBtn;
    /// <summary>
    /// The enum arrays and data arrays run in parallel by box slot. A data entry stays null when
    /// the mall has no consumer entry for that id, which leaves the price label empty and makes the
    /// purchase a no-op.
    /// </summary>
    EUISell[] m_OnceSellEnum;
    Mall.UIConsumerData[] m_OnceSellData;
    EUISell[] m_TentheSellEnum;
    Mall.UIConsumerData[] m_TentheSellData;
    EUISell[] m_AdjunctSellEnum;
    Mall.UIConsumerData[] m_AdjunctSellData;
    /// <summary>
    /// Three alternative faces of each single-draw button. UpdateCouponOrAdjunctHint leaves exactly
    /// one of them active: the free face when the box's free flag is set, otherwise the coupon face
    /// when a coupon is held, otherwise the price face.
    /// </summary>
    GameObject[] m_OnceConsumer;
    GameObject[] m_OnceCoupon;
    GameObject[] m_OnceFree;
    UILabel[] m_OnceFreeTime;
    /// <summary>
    /// Filled by CheckFirsTenth, with index 0 for the VIP box, 1 for the hero box and 2 for the
    /// tael box, so it needs at least three labels.
    /// </summary>
    public UILabel[] m_EnsureContext;
    #endregion

    #region 頁面2 資訊
    GameObject m_BoxInfoPanel;
    UILabel m_BoxInfoTitle;
    UILabel m_BoxInfoContext;
    UILabel m_BoxInfoAccumulation;
    #endregion

    #region 頁面5 附加資訊
    GameObject m_AdjunctPanel;
    GameObject m_AdjunctCloseBtn;
    GameObject m_AdjunctBuyBtn;
    UILabel m_AdjunctBuyLabel;
    UISprite m_AdjunctCurrencySprite;
    UISprite m_AdjunctDiscountSprite;
    /// <summary>
    /// Shared by OpenAdjunctPanel, OpenObtianPanel and OnClick_Expend. An adjunct purchase uses
    /// whichever box's data was loaded last.
    /// </summary>
    GashaponAdjunctInfo m_AdjunctData;
    /// <summary>
    /// Two particle effects per adjunct slot, [i,0] and [i,1]. Both are switched on together for
    /// items with color 4 or higher.
    /// </summary>
    GameObject[,] m_AdjunctEffect;
    UILabel[,] m_AdjunctItemInfo; 
    List<UIItemFrame> m_AdjunctList;    
    #endregion

    #region 頁面4 獲得物品
    GameObject m_ObtianPanel;
    GameObject m_OnceListObj;
    GameObject m_TenthListObj;

    List<UIItemFrame> m_OnceList;

    /// <summary>
    /// Set in Rcv_ObtianInfo. It selects the ten-slot or three-slot result list and the single or
    /// ten-draw price for the Again button.
    /// </summary>
    bool m_IsTenth;
    /// <summary>
    /// True while ShowObtianItem is still revealing slots. During that time purchases, the hero
    /// invite and closing the result page are all ignored.
    /// </summary>
    bool m_IsShowObtianItem;
    bool m_HasObtianAdjunct;                                //一抽是否有附加物可購買

    List<UIItemFrame> m_TenthList;

    EUISell m_ObtianConsumerID;                             //獲得物ID
    /// <summary>
    /// Four parallel lists, filled per entry from the result packet. Index i across all four
    /// describes one reward, and CheckAndShoGetHero reads them pairwise.
    /// </summary>
    List<ushort> m_ObtianIDs = null;
    List<ushort> m_ObtianNums = null;
    List<ushort> m_BeforeItemIDs = null;                    //轉換前伙伴ID
    List<ushort> m_BeforeItemNums = null;                    //轉換前伙伴數量
    UILabel m_ObtianOnceLabel;                              //XX抽可獲得物品提示

    GameObject m_ObtianAgainBtn;
    UILabel m_ObtianAgainLabel1;
    UILabel m_ObtianAgainLabel2;
    UILabel m_ObtianAgainLabel3;
    UISprite m_ObtianAgainSprite;

    GameObject m_ObtianAdjunctBtn;                          //一抽附加物按鈕
    UISprite m_ObtianAdjunctSprite1;                        //附加物按鈕元寶圖標
    UISprite m_ObtianAdjunctSprite2;                        //附加物按鈕折數圖標
    UILabel m_ObtianAdjunctLabel;                           //附加物按鈕文字

    /// <summary>
    /// The first hero in the current results that is not yet owned and already has enough shards. A
    /// value of 0 means none, which hides the invite object and model.
    /// </summary>
    ushort m_ObtianHeroID;

    GameObject m_ObtianHeroInviteObj;                       //邀請Btn物件

    public GameObject m_GetObtianHeroInviteObj              //邀請Btn物件
    {
        get{ return m_ObtianHeroInviteObj; }
        set{ m_ObtianHeroInviteObj = value;}
     }
    GameObject m_ObtianHeroInviteBtn;
    MNewRoleManager m_ObtianHeroModel;

    c_AnimatorData m_AnimatorData;
    UILabel m_ObtianHeroNameLabel;
    /// <summary>
    /// Voice clip id that is currently playing, so the next click on the hero stops it before
    /// starting another.
    /// </summary>
    ushort m_LastAudioID = 0;

    UILabel[] m_OnceListItemName;                           //一抽揭露物品名稱
    UILabel[] m_OnceListItemNum;
    GameObject[,] m_TenthListEffectFourLevel;
    GameObject[,] m_OnceListEffectFourLevel;

    GameObject m_ObtianCloseInfo;                           //點擊返回公告
    UISprite m_ObtianBackplane;                             //點擊返回底板
 
    BoxCollider m_OnCloseUIClder;                       //黑幕關閉collider

    /// <summary>
    /// Coupon counts refreshed as a side effect of GetCouponItemID. The code that builds labels
    /// calls that method before reading these counts.
    /// </summary>
    int m_HeroCoupon;
    int m_VipCoupon;

    #endregion

    /// <summary>
    /// Builds every page and caches its widgets once. All later handlers rely on these fields being
    /// set.
    /// </summary>
    protected override void OnLoadComplete()
    {
        InitMainPanel();
        InitBoxInfoPanel();
        InitAdjunctPanel();
        InitObtianPanelPanel();
        IntiMarioPanel();
	}

    /// <summary>
    /// Each open lights the hero model backplate, refreshes the button faces and countdowns, lets
    /// the rookie guide check its trigger, updates the guarantee labels and reloads the box
    /// textures.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList) //callByPrevious是否是返回上一個界面
    {
        base.OnOpenUI(callByPrevius, paramList);
        //加背板發光
        UIs.current.m_UILightController.SetUILight(m_ObtianHeroModel.transform, 
            0.5f, 0.0f, 200.0f, 0.5f, new Color32((byte)255, (byte)241, (byte)216, (byte)255));
        // May start the one-second countdown loop if any box is still waiting for its free draw.
        UpdateCouponOrAdjunctHint();

        Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, 4,0);

        CheckFirsTenth();

        //用於異步加载转蛋贴图
        foreach(GashaponKindDataType gashapon in Singleton<Data>.Inst.m_GashaponKindData.Values)
        {
            // Kind minus one selects Object_0, Object_1 or Object_2 under the main page. Textures
            // are requested on demand each time the UI opens.
            int iCount = (byte)gashapon.Kind - 1;
            UITexture gashaponTexture = Extension.FindChild(m_MainPanel, string.Format("G01/Animation/Object_{0}/Object/Texture", iCount)).GetComponent<UITexture>();
            TextureManager.Load(gashapon.Material, gashaponTexture, ResourceManagement.ResAllocKind.OnDemand);
        }
    }
    /// <summary>
    /// For the VIP (0) and hero (1) boxes, shows the one-time text while the matching role flag is
    /// unset and GashaponMgr's guarantee text once it is set. The tael box always shows its
    /// guarantee text. The method runs on open and again when the result page closes, so the label
    /// switches after the flag changes.
    /// </summary>
    void CheckFirsTenth()
    {
        for(byte i = 0; i < ONCE_IN_A_LIFETIME_MARK.Length; i++)
        {
            switch(i)
            {
                case 0:
                    if (!Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, ONCE_IN_A_LIFETIME_MARK[i]))
                    {
                        m_EnsureContext[0].text = Text.Get(ONCE_IN_A_LIFETIME_STRING[i]);
                    }
                    else
                    {
                        m_EnsureContext[0].text = Singleton<GashaponMgr>.Inst.GetEnsureContext(EGashaponKind.VipBox);
                    }
                    break;
                case 1:
                    if (!Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, ONCE_IN_A_LIFETIME_MARK[i]))
                    {
                        m_EnsureContext[1].text = Text.Get(ONCE_IN_A_LIFETIME_STRING[i]);
                    }
                    else
                    {
                        m_EnsureContext[1].text = Singleton<GashaponMgr>.Inst.GetEnsureContext(EGashaponKind.HeroBox);
                    }
                    break;
            }
        }
        m_EnsureContext[2].text = Singleton<GashaponMgr>.Inst.GetEnsureContext(EGashaponKind.TaelBox);
    }

    protected override bool OnCloseUI(params object[] paramList)
    {
        
        return base.OnCloseUI(paramList);
    }

    /// <summary>
    /// Role flag ids, paired by index with the text ids in ONCE_IN_A_LIFETIME_STRING: index 0 is
    /// the VIP box and index 1 is the hero box.
    /// </summary>
    static readonly ushort[] ONCE_IN_A_LIFETIME_MARK = new ushort[]{1236,1214};
    static readonly uint[] ONCE_IN_A_LIFETIME_STRING = new uint[]{620048,620049};
    /// <summary>
    /// Coupon item per box, indexed by kind minus one.
    /// </summary>
    public static readonly uint[] COUPON_ITEM_ID = new uint[]{33036,33037,0};

    #region 頁面1轉蛋
    /// <summary>
    /// 滾輪名稱
    /// </summary>
    static string[] BoxName;

    /// <summary>
    /// 初始化主面板
    /// 主要設定轉蛋種類出現機率等
    /// </summary>
    private void InitMainPanel()
    {
        // Refreshes the guarantee data before any label reads it in CheckFirsTenth.
        Singleton<GashaponMgr>.Inst.RefreshEnsureContext();

        // Rebuilt on each load. Each name is wrapped in a color prefix and the NGUI closing tag
        // "[-]", with the order VIP, hero, tael using color entries 5, 4 and 3.
        BoxName = new string[BOX_MAX];
        BoxName[0] = string.Format("{0}{1}[-]",Consts.Rare_InsertColorAy[5],Text.Get(620016));
        BoxName[1] = string.Format("{0}{1}[-]",Consts.Rare_InsertColorAy[4],Text.Get(620017));
        BoxName[2] = string.Format("{0}{1}[-]",Consts.Rare_InsertColorAy[3],Text.Get(620018));

        m_MainPanel = Extension.FindChild(this,"Mall/Page1").gameObject;
        m_PreviosBtn = Extension.FindChild(this,"Mall/button/Animation/Btn_Previous").gameObject;
        m_QuestionBtn = Extension.FindChild(this,"Mall/button/Animation/Btn_Question").gameObject;

        // TryGetValue leaves an entry null when the mall lacks that consumer id. Every later use
        // of these arrays checks for null or passes the null on to Send_ExpendToServer, which then
        // ignores it.
        m_OnceSellEnum = new EUISell[]{EUISell.GashaponVip,EUISell.GashaponHero,EUISell.GashaponTael};
        m_OnceSellData = new Mall.UIConsumerData[3];
        for(int i = 0; i < m_OnceSellEnum.Length; i++)
        {
            Singleton<Mall>.Inst.uiConsumer.TryGetValue(m_OnceSellEnum[i], out m_OnceSellData[i]);
        }
        m_TentheSellEnum = new EUISell[]{EUISell.GashaponVip10,EUISell.GashaponHero10,EUISell.GashaponTael10};
        m_TentheSellData = new Mall.UIConsumerData[3];
        for(int i = 0; i < m_TentheSellEnum.Length; i++)
        {
            Singleton<Mall>.Inst.uiConsumer.TryGetValue(m_TentheSellEnum[i], out m_TentheSellData[i]);
        }
        m_AdjunctSellEnum = new EUISell[]{EUISell.GashaponVipAdjunct,EUISell.GashaponHeroAdjunct,EUISell.GashaponTaelAdjunct};
        m_AdjunctSellData = new Mall.UIConsumerData[3];
        for (int i = 0; i < m_AdjunctSellEnum.Length; i++)
        {
            Singleton<Mall>.Inst.uiConsumer.TryGetValue(m_AdjunctSellEnum[i], out m_AdjunctSellData[i]);
        }

        m_BoxInfoBtn = new GameObject[BOX_MAX];
        m_AdjunctBtn = new GameObject[BOX_MAX];
        m_OnceBtn = new GameObject[BOX_MAX];
        m_TenthBtn = new GameObject[BOX_MAX];
        m_OnceConsumer = new GameObject[BOX_MAX];
        m_OnceCoupon = new GameObject[BOX_MAX];
        m_OnceFree = new GameObject[BOX_MAX];
        m_OnceFreeTime = new UILabel[BOX_MAX];
        // Each kind in the data must be between 1 and 3, since kind minus one indexes the
        // three-slot arrays and names the Object_N node.
        foreach(GashaponKindDataType gashapon in Singleton<Data>.Inst.m_GashaponKindData.Values)
        {
            int iCount = (byte)gashapon.Kind - 1;

            Extension.FindChild(m_MainPanel, string.Format("G01/Animation/Object_{0}/Object/Label2",iCount)).GetComponent<UILabel>().text
                = BoxName[iCount];

            m_BoxInfoBtn[iCount] = Extension.FindChild(m_MainPanel, string.Format("G01/Animation/Object_{0}/button/BoxInfo",(byte)iCount)).gameObject;
            // All info, once and tenth buttons share handlers that tell boxes apart by comparing
            // the clicked object with these arrays.
            UIEventListener.Get(m_BoxInfoBtn[iCount]).onClick = OnClick_BoxInfoBtn;

            m_AdjunctBtn[iCount] = Extension.FindChild(m_MainPanel, string.Format("G01/Animation/Object_{0}/button/Adjunct",(byte)iCount)).gameObject;
            UIEventListener.Get(m_AdjunctBtn[iCount]).onClick = OnClick_AdjunctBtn;
            
            m_OnceBtn[iCount] = Extension.FindChild(m_MainPanel, string.Format("G01/Animation/Object_{0}/button/Once",(byte)iCount)).gameObject;
            Extension.FindChild(m_OnceBtn[iCount],"Animation/Consumer/Label2").GetComponent<UILabel>().text =  m_OnceSellData[iCount] != null ? m_OnceSellData[iCount].nextPrice.ToString() : string.Empty;
            UIEventListener.Get(m_OnceBtn[iCount]).onClick = OnClick_Expend;
            
            m_TenthBtn[iCount] = Extension.FindChild(m_MainPanel, string.Format("G01/Animation/Object_{0}/button/Tenth",(byte)iCount)).gameObject;
            Extension.FindChild(m_TenthBtn[iCount],"Animation/Label2").GetComponent<UILabel>().text = m_TentheSellData[iCount] != null ? m_TentheSellData[iCount].nextPrice.ToString() : string.Empty;
            UIEventListener.Get(m_TenthBtn[iCount]).onClick = OnClick_Expend;
            m_OnceConsumer[iCount] = Extension.FindChild(m_OnceBtn[iCount],"Animation/Consumer").gameObject;
            m_OnceCoupon[iCount] = Extension.FindChild(m_OnceBtn[iCount],"Animation/Coupon").gameObject;
            m_OnceFree[iCount] = Extension.FindChild(m_OnceBtn[iCount],"Animation/Free").gameObject;
            m_OnceFreeTime[iCount] = Extension.FindChild(m_MainPanel, string.Format("G01/Animation/Object_{0}/Object/Label3",iCount)).GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// Sets, for each box, which single-draw face is shown, the coupon count, the free-draw
    /// countdown and whether the adjunct button is visible. The method then reschedules itself
    /// while any countdown is running.
    /// </summary>
    public void UpdateCouponOrAdjunctHint()
    {
        uint couponItemID;
        bool isServerTime = false;
        foreach(GashaponKindDataType gashapon in Singleton<Data>.Inst.m_GashaponKindData.Values)
        {
            // Only kinds 1 to 3 have widgets, so any other kind is skipped.
            if((byte)gashapon.Kind > 0 && (byte)gashapon.Kind < 4)
            {
                // Calling GetCouponItemID here also refreshes m_VipCoupon and m_HeroCoupon before
                // the coupon label below reads them.
                m_OnceConsumer[(byte)gashapon.Kind - 1].SetActive(GetCouponItemID(gashapon.Kind) == 0 && !Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, Consts.FREEBOX_FLAGS[(byte)gashapon.Kind - 1]));
                m_OnceCoupon[(byte)gashapon.Kind - 1].SetActive(!m_OnceConsumer[(byte)gashapon.Kind - 1].activeSelf && !Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, Consts.FREEBOX_FLAGS[(byte)gashapon.Kind - 1]));
                m_OnceFree[(byte)gashapon.Kind - 1].SetActive(!m_OnceConsumer[(byte)gashapon.Kind - 1].activeSelf && !m_OnceCoupon[(byte)gashapon.Kind - 1].activeSelf);
                if(m_OnceCoupon[(byte)gashapon.Kind - 1].activeSelf)
                {
                    couponItemID = GetCouponItemID((EGashaponKind)((byte)gashapon.Kind - 1));
                    // The hero box shows the hero coupon count, and every other box shows the VIP
                    // coupon count.
                    Extension.FindChild(m_OnceCoupon[(byte)gashapon.Kind - 1],"Label").GetComponent<UILabel>().text =
                    gashapon.Kind == EGashaponKind.HeroBox ? string.Format("{0}x{1}", Text.Get(701048),m_HeroCoupon) : string.Format("{0}x{1}", Text.Get(701047),m_VipCoupon);
                }

                // The remaining time until BoxTime is shown with days folded into hours. For
                // example, 1 day 2 h 5 min 9 s shows as "26:05:09".
                if(!m_OnceFree[(byte)gashapon.Kind - 1].activeSelf)
                {
                    m_OnceFreeTime[(byte)gashapon.Kind - 1].gameObject.SetActive(true);
                    System.TimeSpan timeSpan = Singleton<Role>.Inst.BoxTime[(byte)gashapon.Kind - 1] - Singleton<Role>.Inst.serverDateTime;
                    int iDay = timeSpan.Days;
                    int iHour = timeSpan.Hours + iDay * 24;
                    int iMunite = timeSpan.Minutes;
                    int iSecond = timeSpan.Seconds;
                    m_OnceFreeTime[(byte)gashapon.Kind - 1].text = string.Format("{0:00}:{1:00}:{2:00}", iHour, iMunite, iSecond);
                    // Once any box shows a countdown, this stays true for the rest of the loop.
                    isServerTime =  m_OnceFreeTime[(byte)gashapon.Kind - 1].gameObject.activeSelf;
                }
                else
                {
                    m_OnceFreeTime[(byte)gashapon.Kind - 1].gameObject.SetActive(false);
                }

                m_AdjunctBtn[(byte)gashapon.Kind - 1].SetActive(Singleton<Mall>.Inst.IsHasAdjunctItem(gashapon.Kind));

            }
            
        }

        // Each pass starts a new one-second coroutine that calls this method again. The countdown
        // therefore ticks once a second for as long as a countdown is visible and the object is
        // active.
        if(isServerTime && gameObject.activeSelf)
            StartCoroutine(Repeat_Time());
    }
    /// <summary>
    /// Waits one second and then refreshes all hints, which closes the countdown loop.
    /// </summary>
    IEnumerator Repeat_Time()
    {
        yield return new WaitForSeconds(1);
        UpdateCouponOrAdjunctHint();
    }

    #region 頁面2 轉蛋資訊
    /// <summary>
    /// Caches the info page labels and builds REVEAL_MAX preview frames under Head, each carrying
    /// its own copy of the page's particle effect.
    /// </summary>
    void InitBoxInfoPanel()
    {
        m_BoxInfoPanel = Extension.FindChild(this,"Mall/Page2").gameObject;
        m_BoxInfoTitle = Extension.FindChild(m_BoxInfoPanel,"G01/Animation/Object/Label").GetComponent<UILabel>();
        m_BoxInfoContext = Extension.FindChild(m_BoxInfoPanel,"G01/Animation/Object/Label1").GetComponent<UILabel>();
        m_BoxInfoAccumulation = Extension.FindChild(m_BoxInfoPanel,"G01/Animation/Object/Label2").GetComponent<UILabel>();
        // The backdrop click goes to OnClick_CloseUI, which returns to the main page while this
        // page is active.
        UIEventListener.Get(Extension.FindChild(m_BoxInfoPanel,"G02/Animation/Sprite_2/Sprite_2").GetComponent<BoxCollider>().gameObject).onClick = OnClick_CloseUI;

        m_RevealList = new List<UIItemFrame>();
        GameObject item = null;
        Transform headTransform = Extension.FindChild(m_BoxInfoPanel,"G01/Animation/Object/Head");
        UIFrame ui = UIs.GetUI<UIFrame>();
        Transform particle = Extension.FindChild(m_BoxInfoPanel,"G01/Animation/Object/PARTICLE_05031");
        for(int i=0; i < REVEAL_MAX; i++)
        {
            item = ui.GetItemFrameObj(false,false,false,false,false,false,false,false);  //GameObject Instantiate
            item.transform.parent = headTransform;                                  //mario物件加入parent(為了讓lua ui元件能看到)
            Extension.SetActive(item.transform,true);
            item.transform.localScale = Vector3.one;                           //mario物件設為原比例
            item.transform.localPosition = new Vector3(REVEAL_POS_X + i * REVEAL_GAP,0,0);    //mario物件設為init pos

            // Each frame gets its own instance of the particle, parented at its centre with unit
            // scale.
            Transform texture = Instantiate(particle) as Transform;
            Extension.AddChild(item,texture);
            Extension.SetActive(texture,true);
            texture.localScale = Vector3.one;
            texture.localPosition = Vector3.zero;
            m_RevealList.Add(item.GetComponent<UIItemFrame>());
        }

        // The grid is enabled only after all frames are parented and positioned.
        headTransform.GetComponent<UIGrid>().enabled = true;
    }
    #endregion

    #region 頁面3 特殊加碼資訊
    /// <summary>
    /// Builds the adjunct page: close and buy buttons, the price and currency sprites, and two item
    /// frames with their name labels, shard labels and effects.
    /// </summary>
    void InitAdjunctPanel()
    {
        m_AdjunctPanel = Extension.FindChild(this,"Mall/Page5").gameObject;
        UIEventListener.Get(Extension.FindChild(m_AdjunctPanel,"G01/Animation/Btn_1").gameObject).onClick = OnClick_CloseUI;
        m_AdjunctBuyBtn = Extension.FindChild(m_AdjunctPanel,"G01/Animation/Btn_2").gameObject;
        UIEventListener.Get(m_AdjunctBuyBtn).onClick = OnClick_Expend;
        m_AdjunctBuyLabel = Extension.FindChild(m_AdjunctBuyBtn,"Animation/Label2").GetComponent<UILabel>();
        m_AdjunctCurrencySprite = Extension.FindChild(m_AdjunctBuyBtn,"Animation/ICON").GetComponent<UISprite>();
        m_AdjunctDiscountSprite = Extension.FindChild(m_AdjunctBuyBtn,"Animation/ICON2").GetComponent<UISprite>();

        Transform animationTransform = Extension.FindChild(m_AdjunctPanel,"G01/Animation");
        UIFrame ui = UIs.GetUI<UIFrame>();
        GameObject item;
        // The two frames are placed at x -100 and x 100, both at y -30.
        float iStratX = -100f;
        m_AdjunctEffect = new GameObject[2,2];
        m_AdjunctItemInfo = new UILabel[2,2];
        m_AdjunctList = new List<UIItemFrame>();
        for(int i=0; i < 2; i++)
        {
            item = ui.GetItemFrameObj(true,false,false,false,false,false,false,false);  //GameObject Instantiate
            Extension.SetActive(item.transform,true);
            item.transform.parent = animationTransform;                                  //mario物件加入parent(為了讓lua ui元件能看到)
            item.transform.localScale = Vector3.one;                           //mario物件設為原比例
            item.transform.localPosition = new Vector3(iStratX,-30);    //mario物件設為init pos
            iStratX += 200f;
            m_AdjunctList.Add(item.GetComponent<UIItemFrame>());

            // The effects and labels for slot i are found under Animation_i, so the panel needs
            // Animation_0 and Animation_1.
            m_AdjunctEffect[i,0] = animationTransform.FindChild(string.Format("Animation_{0}/PARTICLE_05006",i)).gameObject;
            m_AdjunctEffect[i,1] = animationTransform.FindChild(string.Format("Animation_{0}/PARTICLE_05012",i)).gameObject;
            m_AdjunctItemInfo[i,0] = animationTransform.FindChild(string.Format("Animation_{0}/Label1",i)).GetComponent<UILabel>();
            m_AdjunctItemInfo[i,1] = animationTransform.FindChild(string.Format("Animation_{0}/Label2",i)).GetComponent<UILabel>();
        } 
    }


    #endregion

    #region 頁面4 超馬

    //超馬運行區間
    public void RandomUnRepeatNumber(List<int> iList, int iNumberCount, int iRangMin = 0, int iRangMax = 0)
    {
        // With iRangMax left at 0, the values drawn are iRangMin through iRangMin + iNumberCount -
        // 1. For example, count 24 with min 12 gives 12 to 35.
        if (iRangMax == 0)
        {
            iRangMax = iRangMin + iNumberCount - 1;
        }

        // The pool of candidate values, filled in order before the draw.
        int[] rNdx = new int[iNumberCount];

        for (int i = 0; i < iNumberCount; i++)
        {
            rNdx[i] = i + iRangMin;
        }

        int iCount = rNdx.Length;

        int ndx;

        // Each draw picks a random slot from the remaining pool, appends its value, moves the last
        // remaining value into that slot and shrinks the pool, so no value is appended twice.
        // iList is never cleared, so consecutive calls append after one another.
        for (int i = 0; i < iNumberCount; i++)
        {
            ndx = UnityEngine.Random.Range(0, iCount - 1);
            iList.Add(rNdx[ndx]);
            rNdx[ndx] = rNdx[iCount - 1];
            iCount--;
        }
    }





    //初始化breakout物件    
    private void IntiMarioPanel() 
    {
        // Builds the 36 roulette frames and the three highlight frames. All board clicks go to
        // OnClick_CloseUI, which skips or leaves the roulette.
        m_MarioPanel = Extension.FindChild(this, "Mall/Page3").gameObject;
       
        m_MarioList = new List<UIItemFrame>();

        GameObject markFrame = null;                                        //藍道具圖示         
        Transform markFrameTransform = Extension.FindChild(m_MarioPanel, "G01/Animation/ItemFrame");                    //道具圖示父物件     
        UIFrame markFrameUI = UIs.GetUI<UIFrame>();                                        //使用UIframe物件    
        // 36 frames means three blocks of four rows with three items each.
        byte iMarioNum = 36;                                                 //道具數量
        byte col = 1;                                                        //方塊Block中的行(max = 4)       
        byte row = 0;                                                        //方塊Block中的列(max = 3)      
        byte block = 0;                                                      //行數(max = 3)      
        int blockPosX =BLOCK_POS_X[col];                                         //block 行列方向x軸起始位置      
        int blockPosY = BLOCK_POS_Y[col];                                        //block 行列方向y軸起始位置            
        
        for (byte i = 1; i <= iMarioNum; i++)
        {
            markFrame = markFrameUI.GetItemFrameObj( false,true, false, false,false, false, false, false);  //GameObject Instantiate          
            markFrame.transform.parent = markFrameTransform;                                  //mario物件加入parent(為了讓lua ui元件能看到)        
            Extension.SetActive(markFrame.transform, true);
            markFrame.transform.localScale = Vector3.one;                           //mario物件設為原比例
            UIEventListener.Get(markFrame).onClick = OnClick_CloseUI;            //物件設定click

            // Trace: i=1 gives (-93,163), i=3 gives (107,163), and i=4 moves down a row to
            // (-93,63). After i=12 the col counter switches, so i=13 starts the left block at
            // (-424,163).
            blockPosX = BLOCK_POS_X[col] + ITEM_GAP_SIZE * row;                          //計算items的起始x軸位置
            blockPosY = BLOCK_POS_Y[col] - ITEM_GAP_SIZE * block;                        //計算items的起始y軸位置

            markFrame.transform.localPosition = new Vector3(blockPosX, blockPosY);    //mario物件設為init pos
            //假如為上述最後一個，必須設為row=0; 且block++
            if ((i % 3) != 0)
            {
                row++;
            }
            else
            {
                row = 0;
                block++;

                // The col counter runs 1, then 0, then 2. The else branch keeps it at 2 after the
                // third block, but the loop ends at 36 before that matters.
                if (block == BLOCK_COL_NUM) //運行四次new blocko
                {
                    block = 0;
                    if (col == 1)
                    {
                        col = 0;
                    }
                    else
                    {
                        col = 2;
                    }
                }
            }
            m_MarioList.Add(markFrame.GetComponent<UIItemFrame>());
        }


        m_MarioNdx = new int[BLOCK_NUM];
        m_MarioFrame = new GameObject[BLOCK_NUM];

        for (int i = 0; i < m_MarioFrame.Length; i++)
        {
            // The highlight frames are the children PARTICLE_0 to PARTICLE_2 of the board's
            // ItemFrame node.
            m_MarioFrame[i] = Extension.FindChild(m_MarioPanel, string.Format("G01/Animation/ItemFrame/PARTICLE_{0}", i)).gameObject;
        }


        UIEventListener.Get(Extension.FindChild(m_MarioPanel, "G01/Animation/CloseInfo/Sprite_BG").gameObject).onClick = OnClick_CloseUI;

        
    }

    #endregion    

    #region 頁面5 獲得物品
    /// <summary>
    /// Builds the result page: the Again, adjunct and hero invite buttons, the hero model, three
    /// single-draw slots and ten ten-draw slots, each slot with its name and shard labels and two
    /// effects.
    /// </summary>
    void InitObtianPanelPanel()  //初始化得到物件
    {
        m_ObtianPanel = Extension.FindChild(this,"Mall/Page4").gameObject;
        m_OnceListObj = Extension.FindChild(m_ObtianPanel,"G01/OnceList").gameObject;
        m_TenthListObj = Extension.FindChild(m_ObtianPanel,"G01/TenthList").gameObject;
        m_ObtianOnceLabel = Extension.FindChild(m_OnceListObj,"Animation_0/Label1").GetComponent<UILabel>();

        m_ObtianCloseInfo = Extension.FindChild(m_ObtianPanel,"G01/Animation/CloseInfo").gameObject;
        m_ObtianBackplane = Extension.FindChild(m_ObtianPanel,"G02/Animation/Sprite_1/Sprite_1").GetComponent<UISprite>();

        m_ObtianAgainBtn = Extension.FindChild(m_ObtianPanel,"G01/Animation/Btn_1").gameObject;
        UIEventListener.Get(m_ObtianAgainBtn).onClick = OnClick_Expend;
        m_ObtianAgainLabel1 =Extension.FindChild(m_ObtianAgainBtn,"Animation/Label").GetComponent<UILabel>();
        m_ObtianAgainLabel2 =Extension.FindChild(m_ObtianAgainBtn,"Animation/Label2").GetComponent<UILabel>();
        m_ObtianAgainLabel3 =Extension.FindChild(m_ObtianAgainBtn,"Animation/Coupon").GetComponent<UILabel>();
        m_ObtianAgainSprite = Extension.FindChild(m_ObtianAgainBtn,"Animation/ICON").GetComponent<UISprite>();


        m_ObtianAdjunctBtn = Extension.FindChild(m_ObtianPanel,"G01/Animation/Btn_2").gameObject;
        UIEventListener.Get(m_ObtianAdjunctBtn).onClick = OnClick_Expend;
        m_ObtianAdjunctSprite1 =Extension.FindChild(m_ObtianAdjunctBtn,"Animation/ICON").GetComponent<UISprite>();
        m_ObtianAdjunctSprite2 =Extension.FindChild(m_ObtianAdjunctBtn,"Animation/ICON2").GetComponent<UISprite>();
        m_ObtianAdjunctLabel =Extension.FindChild(m_ObtianAdjunctBtn,"Animation/Label2").GetComponent<UILabel>();

        m_ObtianHeroInviteObj = Extension.FindChild(m_ObtianPanel,"G01/Animation/HeroInvite").gameObject;
        m_ObtianHeroInviteBtn = Extension.FindChild(m_ObtianHeroInviteObj,"Btn").gameObject;
        UIEventListener.Get(m_ObtianHeroInviteBtn).onClick = OnClick_HeroBtn;

		m_ObtianHeroNameLabel = Extension.FindChild(m_ObtianHeroInviteObj,"Name").GetComponent<UILabel>();
        m_ObtianHeroModel = Extension.FindChild(m_ObtianHeroInviteObj,"Role").GetComponent<MNewRoleManager>();
        // Size and position the hero model uses when Load3DModel initialises it.
        m_ObtianHeroModel.m_RoleSize = 0.95f;
        m_ObtianHeroModel.m_RolePos = new Vector3(50,-140,-500);

        // Animator settings handed to the model: idle type 2, and the attack animation on click.
        m_AnimatorData = new c_AnimatorData();
        m_AnimatorData.m_IdleType = 2;
        m_AnimatorData.m_Click = Consts.MecanimT_Attack;

        m_OnCloseUIClder = Extension.FindChild(m_ObtianPanel,"G02/Animation/Sprite_2").GetComponent<BoxCollider>();
        UIEventListener.Get(m_OnCloseUIClder.gameObject).onClick = OnClick_CloseUI;

        GameObject item;
        UIFrame ui = UIs.GetUI<UIFrame>();

        // Single-draw slot 0 holds the main item, and slots 1 and 2 hold the adjunct items added
        // by OpenObtianPanel.
        byte[] itemIndex = new byte[]{0,1,2};
        m_OnceListItemName = new UILabel[itemIndex.Length];
        m_OnceListItemNum = new UILabel[itemIndex.Length];
        m_OnceListEffectFourLevel = new GameObject[itemIndex.Length,2];
        m_TenthListEffectFourLevel = new GameObject[TENTH_ITEM_MAX,2];
        m_OnceList = new List<UIItemFrame>();
        for(int i = 0; i < 3; i++)
        {
            item = ui.GetItemFrameObj(true,false,false,false,false,false,false,false);  //GameObject Instantiate
            Extension.SetActive(item.transform,true);
 
            item.transform.parent = Extension.FindChild(m_OnceListObj,string.Format("Animation_{0}",itemIndex[i]));                                  //mario物件加入parent(為了讓lua ui元件能看到)
            item.transform.localScale = Vector3.one;                           //mario物件設為原比例
            item.transform.localPosition = Vector3.zero;    //mario物件設為init pos
            m_OnceList.Add(item.GetComponent<UIItemFrame>());
            m_OnceListItemName[i] = Extension.FindChild(m_OnceListObj,string.Format("Animation_{0}/Label1",itemIndex[i])).GetComponent<UILabel>();
            m_OnceListItemNum[i] = Extension.FindChild(m_OnceListObj,string.Format("Animation_{0}/Label2", itemIndex[i])).GetComponent<UILabel>();
            m_OnceListEffectFourLevel[i,0] = Extension.FindChild(m_OnceListObj,string.Format("Animation_{0}/PARTICLE_05006", itemIndex[i])).gameObject;
            m_OnceListEffectFourLevel[i, 1] = Extension.FindChild(m_OnceListObj, string.Format("Animation_{0}/PARTICLE_05012", itemIndex[i])).gameObject;
        }   

        m_TenthList = new List<UIItemFrame>();
        for(int i = 0; i < TENTH_ITEM_MAX; i++)
        {
            item = ui.GetItemFrameObj(true,false,false,false,false,false,false,false);  //GameObject Instantiate
            Extension.SetActive(item.transform,true);
            item.transform.parent = Extension.FindChild(m_TenthListObj,string.Format("Animation_{0}",i));                                  //mario物件加入parent(為了讓lua ui元件能看到)
            item.transform.localScale = Vector3.one;                           //mario物件設為原比例
            item.transform.localPosition = Vector3.zero;    //mario物件設為init pos
            m_TenthList.Add(item.GetComponent<UIItemFrame>());
            m_TenthListEffectFourLevel[i,0] = Extension.FindChild(m_TenthListObj,string.Format("Animation_{0}/PARTICLE_05006", i)).gameObject;
            m_TenthListEffectFourLevel[i, 1] = Extension.FindChild(m_TenthListObj, string.Format("Animation_{0}/PARTICLE_05012", i)).gameObject;
        }
        // Offset applied to the ten-draw list after its slots are built.
        m_TenthListObj.transform.localPosition = new Vector3(10,-40,-400);
    }
    #endregion
    #region 玩家抽獎流程風格
    /// <summary>
    /// A VIP box draw needs a VIP level above 0. Otherwise the method returns false and, when
    /// asked, opens a dialog that can lead to the deposit UI.
    /// </summary>
    bool CheckCanExpendBox(EGashaponKind iBoxKind, bool iOpenCheckBox = true)  //檢查玩家Vip等級
    {
        if(iBoxKind == EGashaponKind.VipBox && Singleton<Role>.Inst.roleData.vip == 0)
        {
            if(iOpenCheckBox)
                UIs.OpenUI<UICheckBox>(string.Empty,Text.Get(620013),Text.Get(640008),string.Empty,string.Empty,new UICheckBox.CheckCallback(GoToDepositUI));
            return false;
        }

        return true;
    }
    /// <summary>
    /// The dialog closes either way, and the deposit UI opens only on Yes.
    /// </summary>
    void GoToDepositUI(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        if(result == UICheckBox.ECheckResult.Yes)
        {
            UIs.OpenUI<UIDeposit>();
        }
        UIs.CloseUI<UICheckBox>();
    }
    /// <summary>
    /// Returns the coupon item id for kinds 1 to 3 when the bag holds one, and 0 otherwise. As a
    /// side effect it stores the held count in m_VipCoupon for the VIP box and in m_HeroCoupon for
    /// any other kind.
    /// </summary>
    uint GetCouponItemID(EGashaponKind iBoxKind)
    {
        if((byte)iBoxKind > 0 && (byte)iBoxKind < 4 && Singleton<Bag>.Inst.IsBagHasItem((ushort)COUPON_ITEM_ID[(byte)iBoxKind-1]))
        {
            if(iBoxKind == EGashaponKind.VipBox)
            {
                m_VipCoupon = Singleton<Bag>.Inst.GetItemCount((ushort)COUPON_ITEM_ID[(byte)iBoxKind-1]);
            }
            else
            {
                m_HeroCoupon = Singleton<Bag>.Inst.GetItemCount((ushort)COUPON_ITEM_ID[(byte)iBoxKind-1]);
            }
            return COUPON_ITEM_ID[(byte)iBoxKind-1];
        }

        return 0;
    }

    /// <summary>
    /// Routes a purchase: a null consumer is ignored, a full bag opens the bag prompt, a set free
    /// flag takes the Free path, and VIP or hero single draws with a coupon take the Tickets path.
    /// Everything else takes the Pay path with the given price.
    /// </summary>
    void Send_ExpendToServer(Mall.UIConsumerData iConsumerData, uint iPirce)
    {
        if(iConsumerData == null)
            return;

        if(Singleton<Bag>.Inst.IsBagFull())
        {
            Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
            return;
        }

        EGashaponKind iBoxKind = Singleton<Mall>.Inst.GetGashaponKindByConsumerID(iConsumerData.consumerId);
        EUISell consumerId = iConsumerData.consumerId;
        // The free path applies only to the three single-draw ids, each checking its own box's
        // free flag in FREEBOX_FLAGS[0], [1] or [2].
        if(consumerId == EUISell.GashaponVip && Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, Consts.FREEBOX_FLAGS[0])
        || consumerId == EUISell.GashaponHero && Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, Consts.FREEBOX_FLAGS[1])
        || consumerId == EUISell.GashaponTael && Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, Consts.FREEBOX_FLAGS[2]))
        {
            ConsumptionExport(iConsumerData,ConsumptionType.Free);
        }
        else if(iConsumerData.consumerId == EUISell.GashaponVip || iConsumerData.consumerId == EUISell.GashaponHero)
        {
            uint couponItemID = GetCouponItemID(iBoxKind);
            if(couponItemID != 0)
            {
                ConsumptionExport(iConsumerData,ConsumptionType.Tickets,0,couponItemID);
            }
            else
            {
                ConsumptionExport(iConsumerData,ConsumptionType.Pay,iPirce);
            }
        }
        else
        {
            ConsumptionExport(iConsumerData,ConsumptionType.Pay,iPirce);
        }
    }
    #endregion


    #region 收封包取得物品ID做轉換;主物關聯附加物關聯超馬

    //主物和附加物;超馬關連
    public void Rcv_ObtianInfo(Packet iPak)
    {
        // Packet layout: byte consumer id, byte entry count, then per entry four ushorts (item id,
        // item count, pre-conversion id, pre-conversion count). Single draws then carry the
        // adjunct block, and all draws end with a byte kind.
        m_ObtianConsumerID = (EUISell)iPak.Get<byte>();
        byte iObtainNum = iPak.Get<byte>();
        m_ObtianIDs = new List<ushort>(iObtainNum);
        m_ObtianNums = new List<ushort>(iObtainNum);
        m_BeforeItemIDs = new List<ushort>(iObtainNum);
        m_BeforeItemNums = new List<ushort>(iObtainNum);
        for(int i = 0; i < iObtainNum; i++)
        {
            m_ObtianIDs.Add(iPak.Get<ushort>());   //主物ID
            m_ObtianNums.Add(iPak.Get<ushort>());  //主物數量
            m_BeforeItemIDs.Add(iPak.Get<ushort>());    //伙伴ID
            m_BeforeItemNums.Add(iPak.Get<ushort>());   //伙伴數量
        }

        // Unity's int Random.Range(0, 9) yields 0 to 8. The VIP ten-draw swaps the tenth entry
        // with that index across all four lists, so the last entry does not always appear last;
        // with 0 it moves to the first slot.
        if(m_ObtianConsumerID == EUISell.GashaponVip10)
        {
            var iRand = UnityEngine.Random.Range(0, 9);
            var iK = 10;
            var addItemID = m_ObtianIDs[iK - 1];
            var addItemNum = m_ObtianNums[iK - 1];
            var addTransfID = m_BeforeItemIDs[iK - 1];
            var addTransfNum = m_BeforeItemNums[iK - 1];
            
            m_ObtianIDs[iK - 1] = m_ObtianIDs[iRand];
            m_ObtianNums[iK - 1] = m_ObtianNums[iRand];
            m_BeforeItemIDs[iK - 1] = m_BeforeItemIDs[iRand];
            m_BeforeItemNums[iK - 1] = m_BeforeItemNums[iRand];
            
            m_ObtianIDs[iRand] = addItemID;
            m_ObtianNums[iRand] = addItemNum;
            m_BeforeItemIDs[iRand] = addTransfID;
            m_BeforeItemNums[iRand] = addTransfNum;
        }
        // The hero ten-draw swaps the eighth entry (index 7) with index 0 to 8. A draw of 7 leaves
        // the order unchanged, and the packet must hold at least nine entries.
        if (m_ObtianConsumerID == EUISell.GashaponHero10)
        {
            var iRand = UnityEngine.Random.Range(0, 9);
            var iK = 8;
            var addItemID = m_ObtianIDs[iK - 1];
            var addItemNum = m_ObtianNums[iK - 1];
            var addTransfID = m_BeforeItemIDs[iK - 1];
            var addTransfNum = m_BeforeItemNums[iK - 1];
            
            m_ObtianIDs[iK - 1] = m_ObtianIDs[iRand];
            m_ObtianNums[iK - 1] = m_ObtianNums[iRand];
            m_BeforeItemIDs[iK - 1] = m_BeforeItemIDs[iRand];
            m_BeforeItemNums[iK - 1] = m_BeforeItemNums[iRand];
            
            m_ObtianIDs[iRand] = addItemID;
            m_ObtianNums[iRand] = addItemNum;
            m_BeforeItemIDs[iRand] = addTransfID;
            m_BeforeItemNums[iRand] = addTransfNum;
        }
        // Only the three ten-draw ids count as ten-draws. Every other id goes through the
        // single-draw branch.
        m_IsTenth = m_ObtianConsumerID == EUISell.GashaponVip10 || m_ObtianConsumerID == EUISell.GashaponHero10 || m_ObtianConsumerID == EUISell.GashaponTael10;

        if(!m_IsTenth)
        {
            //主物關聯附加物資料
            iObtainNum = iPak.Get<byte>(); //附加物資料ID數量
            // Only a count of exactly 2 reads the adjunct pairs and the following uint and byte.
            // C# evaluates arguments left to right, so the uint is read before the byte.
            if(iObtainNum == 2) //有資料
            {
                ushort[] iAdjunctResult = new ushort[iObtainNum];  //附加ID
                ushort[] iAdjunctNum = new ushort[iObtainNum]; //附加數量
                for(int i = 0; i < iObtainNum; i++)
                {
                    iAdjunctResult[i] = iPak.Get<ushort>();
                    iAdjunctNum[i] = iPak.Get<ushort>();
                }
                
                Singleton<Mall>.Inst.UpdateGashaponAdjunctData(m_ObtianConsumerID,iAdjunctResult,iAdjunctNum,iPak.Get<uint>(),iPak.Get<byte>());
            }

            // Single draws show the roulette first and the result page afterwards, while ten-draws
            // go straight to the result page.
            m_GashaponKind = (EGashaponKind)iPak.Get<byte>();
            OpenMarioPanel();
        }
        else
        {
            m_GashaponKind = (EGashaponKind)iPak.Get<byte>();
            OpenObtianPanel();
        }
    }

    /// <summary>
    /// Hides the other pages, shows the board, shuffles the box's roulette list onto the 36 frames,
    /// records where the main and adjunct items landed, and starts RunningMario.
    /// </summary>
    void OpenMarioPanel()
    {
        EGashaponKind iBoxKind = Singleton<Mall>.Inst.GetGashaponKindByConsumerID(m_ObtianConsumerID);
        // Only kinds 1 to 3 are handled, and other kinds leave the pages untouched.
        if((byte)iBoxKind <= 0 || (byte)iBoxKind >= 4)
            return;
        m_ObtianPanel.SetActive(false);
        m_MainPanel.SetActive(false);
        m_PreviosBtn.SetActive(m_MarioSetting.AutoCloseTime == 0);
        m_QuestionBtn.SetActive(false);
        m_MarioPanel.SetActive(true);

        // The roulette list must hold at least 36 ids, since every frame takes one entry.
        List<ushort> list = Singleton<GashaponMgr>.Inst.GetMarioList(iBoxKind);
        if(list == null)
            return;

        GashaponAdjunctInfo adjunctInfo;
        if(!Singleton<Mall>.Inst.GetGashaponAdjunctData(iBoxKind,out adjunctInfo))
            return;

        #region 隨機亂數決策主物和助物位置
        int iMarioRandomNum = 12;
        List<int> randList = new List<int>();
        // randList becomes list indices 0–11 in random order, followed by 12–35 in random order.
        // The first twelve roulette entries therefore always fill the middle block, and the rest
        // fill the outer blocks.
        RandomUnRepeatNumber(randList, iMarioRandomNum, 0);
        RandomUnRepeatNumber(randList, iMarioRandomNum * 2, iMarioRandomNum);
        for (int j = 0; j < randList.Count; j++)
        {
            // A slot is recorded when its id equals the first result id or one of the two adjunct
            // ids. If an id appears in several slots, the last matching slot is the one kept.
            m_MarioList[j].SetCommonInfoItem(list[randList[j]], false, 1); 
            if (list[randList[j]] == m_ObtianIDs[0])
                m_MarioNdx[0] = j;
            if (list[randList[j]] == adjunctInfo.ItemID[0])
                m_MarioNdx[1] = j;
            if (list[randList[j]] == adjunctInfo.ItemID[1])
                m_MarioNdx[2] = j;
        }
        #endregion

        StartCoroutine(RunningMario());
    }

    /// <summary>
    /// Plays the roulette in two timed stages. Frame 0 hops between random slots and lands on
    /// m_MarioNdx[0], then frames 1 and 2 alternate hops and land on m_MarioNdx[1] and [2]. A skip
    /// at any hop ends the coroutine through OnClick_CloseUI.
    /// </summary>
    IEnumerator RunningMario()
    {
        m_IsMarioRunning = true;

        Stopwatch sw = new Stopwatch();
        int[] _RandNdx = new int[m_MarioNdx.Length];
        int[] _PreRandNdx = new int[m_MarioNdx.Length];

        for (int i = 0; i < _RandNdx.Length; i++)
        {
            _RandNdx[i] = 0;
            _PreRandNdx[i] = 0;
        }

        // Hides all highlight frames and their lights from any earlier run before covering every
        // slot with its mask.
        for (int i = 0; i < m_MarioFrame.Length; i++)
        {
            m_MarioFrame[i].SetActive(false);
            if (i == 0)
                Extension.SetActive(Extension.FindChild(m_MarioFrame[i], "Light11"), false);
            Extension.SetActive(Extension.FindChild(m_MarioFrame[i], "Light07"), false);
        }

        for (int i = 0; i < m_MarioList.Count; i++)
        {
            m_MarioList[i].m_MaskObj.SetActive(true);
        }

        sw.Reset();
        sw.Start();
        m_MarioSetting.ObtianFast.SwitchTimes = 0;
        m_MarioSetting.ObtianSlow.SwitchTimes = 0;
        float _WaitSeconds = 0;
        bool _IsPlaySound;
        // The stopwatch drives both phases: below the fast RunTimes the fast settings apply, and
        // up to the fast plus slow total the slow settings apply.
        while (sw.Elapsed.TotalSeconds < (m_MarioSetting.ObtianFast.RunTimes + m_MarioSetting.ObtianSlow.RunTimes))
        {
            // Clearing the running flag before calling OnClick_CloseUI makes that call open the
            // result page instead of setting the skip flag again.
            if (m_MarioSkip)
            {
                m_IsMarioRunning = false;
                m_MarioSkip = false;
                OnClick_CloseUI(null);
                yield break;
            }

            // The previous slot is masked again, and a new slot below Count - 1 is drawn that
            // differs from it. Unity's int Range excludes its upper bound.
            m_MarioList[_PreRandNdx[0]].m_MaskObj.SetActive(true);
            while (_RandNdx[0] == _PreRandNdx[0])
            {
                _RandNdx[0] = UnityEngine.Random.Range(0, m_MarioList.Count - 1);
            }

            m_MarioList[_RandNdx[0]].m_MaskObj.SetActive(false);
            _PreRandNdx[0] = _RandNdx[0];
            m_MarioFrame[0].SetActive(true);
            m_MarioFrame[0].transform.parent = m_MarioList[_RandNdx[0]].transform;
            m_MarioFrame[0].transform.localPosition = Vector3.zero;

            if (sw.Elapsed.TotalSeconds < m_MarioSetting.ObtianFast.RunTimes)
            {
                m_MarioSetting.ObtianFast.SwitchTimes++;
                _WaitSeconds = (float)sw.Elapsed.TotalSeconds / m_MarioSetting.ObtianFast.SpaceRatio;
                _IsPlaySound = m_MarioSetting.ObtianFast.SoundDalay == 0 || (m_MarioSetting.ObtianFast.SwitchTimes % m_MarioSetting.ObtianFast.SoundDalay) == 0;
            }
            else
            {
                m_MarioSetting.ObtianSlow.SwitchTimes++;
                _WaitSeconds = (float)sw.Elapsed.TotalSeconds / m_MarioSetting.ObtianSlow.SpaceRatio;
                _IsPlaySound = m_MarioSetting.ObtianSlow.SoundDalay == 0 || (m_MarioSetting.ObtianSlow.SwitchTimes % m_MarioSetting.ObtianSlow.SoundDalay) == 0;
            }

            if (_IsPlaySound)
                Audio.PlaySound(MARIO_RUNSOUND);
            // The pause is elapsed seconds divided by the active phase's SpaceRatio, so hops slow
            // down as time passes.
            yield return new UnityEngine.WaitForSeconds(_WaitSeconds);
        }

        // The last flashed slot is masked again unless it is already the main item's slot.
        if (_PreRandNdx[0] != m_MarioNdx[0])
            m_MarioList[_RandNdx[0]].m_MaskObj.SetActive(true);

        // Frame 0 lands only when the recorded slot is a valid board index.
        if (m_MarioNdx[0] >= 0 && m_MarioNdx[0] < m_MarioList.Count)
        {
            m_MarioList[m_MarioNdx[0]].m_MaskObj.SetActive(false);
            m_MarioFrame[0].SetActive(true);
            m_MarioFrame[0].transform.parent = m_MarioList[m_MarioNdx[0]].transform;
            m_MarioFrame[0].transform.localPosition = Vector3.zero;
        }

        // Only frame 0 has its Light11 effect switched on; the adjunct frames get only Light07.
        Extension.SetActive(Extension.FindChild(m_MarioFrame[0], "Light11"), true);
        Extension.SetActive(Extension.FindChild(m_MarioFrame[0], "Light07"), true);
        Audio.PlaySound(MARIO_GETSOUND1);

        yield return new UnityEngine.WaitForSeconds(m_MarioSetting.AdjunctDelayTime);

        sw.Reset();
        sw.Start();
        m_MarioSetting.AdjunctFast.SwitchTimes = 0;
        m_MarioSetting.AdjunctSlow.SwitchTimes = 0;
        // Each pass of the inner loop moves frame 1 and then frame 2 and yields after each, so the
        // skip check runs before every single hop.
        while (sw.Elapsed.TotalSeconds < (m_MarioSetting.AdjunctFast.RunTimes + m_MarioSetting.AdjunctSlow.RunTimes))
        {
            for (int i = 1; i < _RandNdx.Length; i++)
            {
                if (m_MarioSkip)
                {
                    m_IsMarioRunning = false;
                    m_MarioSkip = false;
                    OnClick_CloseUI(null);
                    yield break;
                }

                // The main item's slot stays uncovered while the adjunct frames move across it.
                if (_PreRandNdx[i] != m_MarioNdx[0])
                    m_MarioList[_PreRandNdx[i]].m_MaskObj.SetActive(true);

                while (_RandNdx[i] == _PreRandNdx[i])
                {
                    _RandNdx[i] = UnityEngine.Random.Range(0, m_MarioList.Count - 1);
                }

                m_MarioList[_RandNdx[i]].m_MaskObj.SetActive(false);
                _PreRandNdx[i] = _RandNdx[i];
                m_MarioFrame[i].SetActive(true);
                m_MarioFrame[i].transform.parent = m_MarioList[_RandNdx[i]].transform;
                m_MarioFrame[i].transform.localPosition = Vector3.zero;                

                if (sw.Elapsed.TotalSeconds < m_MarioSetting.AdjunctFast.RunTimes)
                {
                    m_MarioSetting.AdjunctFast.SwitchTimes++;
                    _WaitSeconds = (float)sw.Elapsed.TotalSeconds / m_MarioSetting.AdjunctFast.SpaceRatio;
                    _IsPlaySound = m_MarioSetting.AdjunctFast.SoundDalay == 0 || (m_MarioSetting.AdjunctFast.SwitchTimes % m_MarioSetting.AdjunctFast.SoundDalay) == 0;
                }
                else
                {
                    m_MarioSetting.AdjunctSlow.SwitchTimes++;
                    _WaitSeconds = (float)sw.Elapsed.TotalSeconds / m_MarioSetting.AdjunctSlow.SpaceRatio;
                    _IsPlaySound = m_MarioSetting.AdjunctSlow.SoundDalay == 0 || (m_MarioSetting.AdjunctSlow.SwitchTimes % m_MarioSetting.AdjunctSlow.SoundDalay) == 0;
                }

                if (_IsPlaySound)
                    Audio.PlaySound(MARIO_RUNSOUND);
                yield return new UnityEngine.WaitForSeconds(_WaitSeconds);
            }
        }


        // Masks the adjunct frames' last slots again unless a slot is that frame's target or the
        // main item's slot.
        for (int i = 1; i < _RandNdx.Length; i++)
        {
            if (_PreRandNdx[i] != m_MarioNdx[i] && _PreRandNdx[i] != m_MarioNdx[0])
                m_MarioList[_RandNdx[i]].m_MaskObj.SetActive(true);
        }

        for (int i = 1; i < _RandNdx.Length; i++)
        {
            if (m_MarioNdx[i] >= 0 && m_MarioNdx[i] < m_MarioList.Count)
            {
                m_MarioList[m_MarioNdx[i]].m_MaskObj.SetActive(false);
                m_MarioFrame[i].SetActive(true);
                m_MarioFrame[i].transform.parent = m_MarioList[m_MarioNdx[i]].transform;
                m_MarioFrame[i].transform.localPosition = Vector3.zero;
            }
        }
        
        for (int i = 1; i < _RandNdx.Length; i++)
        {
            Extension.SetActive(Extension.FindChild(m_MarioFrame[i], "Light07"), true);
        }

        Audio.PlaySound(MARIO_GETSOUND2);

        m_IsMarioRunning = false;
        m_MarioSkip = false;
        // Once the roulette finishes, with a positive AutoCloseTime the board moves on to the
        // result page by itself after that many seconds.
        if (m_MarioSetting.AutoCloseTime > 0)
        {
            yield return new UnityEngine.WaitForSeconds(m_MarioSetting.AutoCloseTime);
            OnClick_CloseUI(null);
        }

    }

    /// <summary>
    /// Shows the given system message only after the roulette has stopped, so it does not appear
    /// over the running animation.
    /// </summary>
    public void WaitMarioStop(string iStr)
    {
        StartCoroutine(MarioInfo(iStr));
    }

    IEnumerator MarioInfo(string iStr)
    {
        // Polls once per second, so the message can appear up to a second after the roulette
        // stops.
        while (m_IsMarioRunning)
        {
            yield return new WaitForSeconds(1);
        }
        UIs.AddTopSysMessage(iStr, UIMessage.ETopMsgType.System);
    }


    /// <summary>
    /// Fills and shows the result page: item frames, names, rarity effects, hero shard counts, the
    /// invite hero, the Again button's price or coupon, and for single draws the adjunct offer. It
    /// then starts the staggered reveal.
    /// </summary>
    void OpenObtianPanel()
    {
        if((!m_IsTenth && m_ObtianIDs.Count != ONCE_ITEM_MAX)
        || (m_IsTenth && m_ObtianIDs.Count != TENTH_ITEM_MAX))
            return;

        EGashaponKind iBoxKind = Singleton<Mall>.Inst.GetGashaponKindByConsumerID(m_ObtianConsumerID);
        if((byte)iBoxKind == 0)
            return;
        // The result page is switched off and then on again, so it reopens from a hidden state.
        m_ObtianPanel.SetActive(false);
        m_MainPanel.SetActive(false);
        m_PreviosBtn.SetActive(true);
        m_QuestionBtn.SetActive(false);
        m_MarioPanel.SetActive(false);
        m_ObtianPanel.SetActive(true);
        m_OnceListObj.SetActive(!m_IsTenth);
        m_TenthListObj.SetActive(m_IsTenth);
        m_ObtianHeroInviteObj.SetActive(false);
        m_ObtianHeroInviteBtn.SetActive(false);
        m_ObtianAgainBtn.SetActive(false);
        m_ObtianAdjunctBtn.SetActive(false);
        m_HasObtianAdjunct = false;

        Audio.PlaySound(OBTIAN_OPENSOUND);
        // Single draws show a line naming the box, and ten-draws show none.
        m_ObtianOnceLabel.text = m_IsTenth ? string.Empty : string.Format(Text.Get(620014),BoxName[(byte)iBoxKind-1]);

        ItemData itemData = new ItemData();

        m_ObtianHeroID = 0;
        bool iIsFourLevel;
        int iHeroID = 0;
        // Ten-draws use the ten result slots, while single draws use slot 0 for the result and
        // slots 1–2 for the adjunct items.
        List<UIItemFrame> objIdList = m_IsTenth ? m_TenthList :m_OnceList;
        for (int i = 0; i < m_ObtianIDs.Count; i++)
        {
            objIdList[i].SetCommonInfoItem(m_ObtianIDs[i],true, m_ObtianNums[i]);

            {//揭露物品資訊與超稀有以上提示效果
                if (!m_IsTenth)
                {
                    m_ObtianCloseInfo.SetActive(true);
                    m_ObtianBackplane.gameObject.SetActive(true);

                    if(Singleton<Data>.Inst.itemData.TryGetValue(m_ObtianIDs[i],out itemData))
                    {
                        m_OnceListItemName[i].text = Singleton<Mission>.Inst.InsertHeroColorcode(itemData);
                        iIsFourLevel = (byte)itemData.color >= 4;
                        m_OnceListEffectFourLevel[i,0].SetActive(iIsFourLevel); 
                        m_OnceListEffectFourLevel[i,1].SetActive(iIsFourLevel);
                        iHeroID = m_ObtianIDs[i];
                    }
                }
                else
                {
                    m_ObtianCloseInfo.SetActive(false);
                    m_ObtianBackplane.gameObject.SetActive(false);

                    if (Singleton<Data>.Inst.itemData.TryGetValue(m_ObtianIDs[i], out itemData))
                    {
                        iIsFourLevel = (byte)itemData.color >= 4;
                        m_TenthListEffectFourLevel[i,0].SetActive(iIsFourLevel);
                        m_TenthListEffectFourLevel[i,1].SetActive(iIsFourLevel);
                        iHeroID = m_ObtianIDs[i];
                    }
                }

                 // Item ids from 42001 to 42500 count as heroes. For example, item 42015 is hero
                 // 15, and its held and needed shards are shown on single draws.
                 iHeroID = m_ObtianIDs[i] - 42000;
                if(m_ObtianHeroID == 0 && iHeroID > 0 && iHeroID <= 500)
                {

                    if (!m_IsTenth)
                    {

                        m_OnceListItemNum[i].gameObject.SetActive(true);
                        int HaveShardNum = Function.Query_ShardNum((ushort)iHeroID);
                        int NeedShardNum = Function.Query_NeedShardNum((ushort)iHeroID);

                        D.Log("目前持有俠客令數量 : " + HaveShardNum);
                        D.Log("升階所需俠客令數量 : " + NeedShardNum);

                        if (itemData.color == EItemColor.MAX)  // 清過品質之後為 MAX
                            m_OnceListItemNum[i].text = string.Format("[02F9F6]{0}/{1}", HaveShardNum,"Max");
                        else
                            m_OnceListItemNum[i].text = string.Format("[02F9F6]{0}/{1}", HaveShardNum, NeedShardNum);
                    }


                    // Only an unowned hero with enough shards becomes the invite candidate, and
                    // only the first such hero in the results.
                    if(Singleton<Warrior>.Inst.GetWarriorIndex((ushort)iHeroID) == 0
                    && Function.Query_ShardNum((ushort)iHeroID) >= Function.Query_NeedShardNum((ushort)iHeroID))
                    {
                        m_ObtianHeroID = (ushort)iHeroID;
                    }
                }
                else if(!m_IsTenth)
                {
                    m_OnceListItemNum[i].gameObject.SetActive(false);
                }
            }
        }

        //↓↓↓超稀有以上提示↓↓↓
        if(m_ObtianHeroID != 0)
        {
            HeroData heroData;
            // When the hero table has no entry, the method returns here without enabling the Again
            // button or starting the reveal.
            if(!Singleton<Data>.Inst.m_HeroData.TryGetValue((byte)m_ObtianHeroID,out heroData))
            {
                m_ObtianHeroInviteObj.SetActive(false);
                return;
            }
            else
			{
                m_ObtianHeroNameLabel.text = Text.Get(heroData.NameStrIndex);
                Load3DModel(0);
			}
        }

        // The Again button repeats the same draw size for the same box, reading the ten-draw or
        // single-draw price entry for it.
        Mall.UIConsumerData consumerData = m_IsTenth ? m_TentheSellData[(byte)iBoxKind - 1] : m_OnceSellData[(byte)iBoxKind - 1];
        if(consumerData != null && consumerData.nextPrice != 0)
        {
            uint couponItemID = GetCouponItemID(iBoxKind);
            // A held coupon replaces the price only on single draws. The label shows the VIP count
            // for the VIP coupon and the hero count for any other coupon.
            if(!m_IsTenth&&couponItemID != 0)
            {
                m_ObtianAgainLabel1.gameObject.SetActive(false);
                m_ObtianAgainLabel2.gameObject.SetActive(false);
                m_ObtianAgainSprite.gameObject.SetActive(false);
                m_ObtianAgainLabel3.gameObject.SetActive(true);
                m_ObtianAgainLabel3.text = couponItemID == COUPON_ITEM_ID[0] ? string.Format("{0}x{1}", Text.Get(701047),m_VipCoupon) : string.Format("{0}x{1}", Text.Get(701048),m_HeroCoupon);    
            }
            else
            {
                m_ObtianAgainLabel3.gameObject.SetActive(false);
                m_ObtianAgainLabel1.gameObject.SetActive(true);
                m_ObtianAgainLabel2.gameObject.SetActive(true);
                m_ObtianAgainSprite.gameObject.SetActive(true);
                m_ObtianAgainLabel1.text = !m_IsTenth ? Text.Get(620023) : Text.Get(620025); 
                m_ObtianAgainLabel2.text = string.Format("X{0}",consumerData.nextPrice); 
            }

            // Cash and VCash use currency sprite 0, Money uses sprite 1, and any other currency
            // logs a message and keeps sprite 0.
            if(consumerData.kind >= 0)
            {
                byte currencyType = 0;
                switch((ECurrency)(byte)consumerData.kind)
                {
                    case ECurrency.Cash:
                    case ECurrency.VCash:
                        currencyType = 0;
                        break;
                    case ECurrency.Money:
                        currencyType = 1;
                        break;
                    default:
                        D.Log("尚未定義的消費類型，預設金葉");
                        break;
                }
                m_ObtianAgainSprite.spriteName = CurrencyMatName[currencyType];
                m_ObtianAdjunctSprite1.spriteName = CurrencyMatName[currencyType];
            }
        }

        // For single draws, the adjunct offer comes from the mall's adjunct consumer entry for the
        // same box and its current adjunct data.
        if(!m_IsTenth)
        {
            Mall.UIConsumerData adjuctConsumerData = new Mall.UIConsumerData();
            switch(m_ObtianConsumerID)
            {
                case EUISell.GashaponVip:
                    Singleton<Mall>.Inst.uiConsumer.TryGetValue(EUISell.GashaponVipAdjunct,out adjuctConsumerData);
                    break;
                case EUISell.GashaponHero:
                    Singleton<Mall>.Inst.uiConsumer.TryGetValue(EUISell.GashaponHeroAdjunct,out adjuctConsumerData);
                    break;
                case EUISell.GashaponTael:
                    Singleton<Mall>.Inst.uiConsumer.TryGetValue(EUISell.GashaponTaelAdjunct,out adjuctConsumerData);
                    break;
            }
            Singleton<Mall>.Inst.GetGashaponAdjunctData(Singleton<Mall>.Inst.GetGashaponKindByConsumerID(m_ObtianConsumerID),out m_AdjunctData);
            // The offer appears only with a consumer entry and a nonzero adjunct price. It fills
            // slots 1 and 2 with the adjunct items and marks the adjunct button to show after the
            // reveal.
            if(adjuctConsumerData != null && m_AdjunctData.Price != 0)
            {
                for(int i = 0; i < 2; i++)
                {
                    objIdList[i + 1].SetCommonInfoItem((ushort)m_AdjunctData.ItemID[i],true, m_AdjunctData.ItemNum[i]);
                    if(Singleton<Data>.Inst.itemData.TryGetValue(m_AdjunctData.ItemID[i],out itemData))
                    {
                        m_OnceListItemName[i + 1].text = Singleton<Mission>.Inst.InsertHeroColorcode(itemData);
                        iIsFourLevel = (byte)itemData.color >= 4;
                        m_OnceListEffectFourLevel[i+1,0].SetActive(iIsFourLevel); 
                        m_OnceListEffectFourLevel[i+1,1].SetActive(iIsFourLevel);
                        iHeroID = m_AdjunctData.ItemID[i] - 42000;

                        if(iHeroID > 0 && iHeroID <= 500)
                        {

                            m_OnceListItemNum[i + 1].gameObject.SetActive(true);
                            int HaveShardNum = Function.Query_ShardNum((ushort)iHeroID);
                            int NeedShardNum = Function.Query_NeedShardNum((ushort)iHeroID);
                            D.Log("目前持有俠客令數量 : " + HaveShardNum);
                            D.Log("升階所需俠客令數量 : " + NeedShardNum);

                            if (itemData.color == EItemColor.MAX)  // 清過品質之後為 MAX
                                m_OnceListItemNum[i + 1].text = string.Format("[02F9F6]{0}/{1}", HaveShardNum,"Max");
                            else
                                m_OnceListItemNum[i+1].text = string.Format("[02F9F6]{0}/{1}", HaveShardNum, NeedShardNum);
                        }
                        else
                        {
                            m_OnceListItemNum[i + 1].gameObject.SetActive(false);
                        }
                    }
                }
                m_ObtianAdjunctLabel.text = string.Format("X{0}",m_AdjunctData.Price); 
                m_HasObtianAdjunct = true;
                // DisCount values 1 to 5 select a discount sprite; any other value leaves the
                // sprite unchanged.
                if((byte)m_AdjunctData.DisCount > 0 && (byte)m_AdjunctData.DisCount < 6)
                    m_ObtianAdjunctSprite2.spriteName = AdjunctDiscountMatName[(byte)m_AdjunctData.DisCount - 1];
            }
            else
            {
                m_ObtianAdjunctBtn.SetActive(false);
            }
        }

        // The reveal runs on the list that matches the draw size.
        StartCoroutine(ShowObtianItem(m_IsTenth ? m_TenthListObj : m_OnceListObj));
    }


    /// <summary>
    /// Hides every child named Animation_0 up to the last child index, then shows them one by one
    /// every 0.3 s, so ten children take 3 s. Only after that are the buttons shown and rewards
    /// reported to GetHero.
    /// </summary>
    IEnumerator ShowObtianItem(GameObject iObj)
    {
        for(int i = 0; i < iObj.transform.childCount; i++)
        {
            Extension.FindChild(iObj,string.Format("Animation_{0}",i)).gameObject.SetActive(false);
        }
        // From here until the reveal ends, purchases, the hero button and closing the result page
        // are all ignored.
        m_IsShowObtianItem = true;
        for(int i = 0; i < iObj.transform.childCount; i++)
        {
            Extension.FindChild(iObj,string.Format("Animation_{0}",i)).gameObject.SetActive(true);
            yield return new WaitForSeconds(0.3f);
        }
        m_IsShowObtianItem = false;
        m_ObtianAgainBtn.SetActive(true);
        m_ObtianAdjunctBtn.SetActive(!m_IsTenth && m_HasObtianAdjunct);
        m_ObtianHeroInviteObj.SetActive(m_ObtianHeroID != 0);
        m_ObtianHeroInviteBtn.SetActive(m_ObtianHeroID != 0);

        // Rewards are reported only after the reveal, once per completed result page.
        CheckAndShoGetHero();
    }
    #endregion
    #endregion

    #region UIGridMario

    /// <summary>
    /// Ignored during the reveal. Otherwise it asks for confirmation and passes the hero id to the
    /// warrior invite callback.
    /// </summary>
    void OnClick_HeroBtn(GameObject iObj)
    {
        if(m_IsShowObtianItem)
            return;
        HeroData heroData;
        if(!Singleton<Data>.Inst.m_HeroData.TryGetValue((byte)m_ObtianHeroID,out heroData))
            return;

        UIs.OpenUI<UICheckBox>(Text.Get(334), string.Format(Text.Get(5134), Function.GetHeroName(heroData.ID, true, true) + "[-]"), Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(Singleton<Warrior>.Inst.InviteWarriorCheckCallback), (ushort)heroData.ID);
    }

    public void OnPressHero(GameObject iObj)
    {
        m_ObtianHeroModel.OnPressNPC(iObj);
    }

    public void HeorRotation(GameObject iObj)
	{
        m_ObtianHeroModel.NPCRotation(iObj);
	}

    #region model 3D
    /// <summary>
    /// Builds the invite hero's model from m_ObtianHeroID with the animator settings prepared in
    /// InitObtianPanelPanel.
    /// </summary>
    public void Load3DModel(byte iRoleStar)
    {
        m_ObtianHeroModel.Init((int)m_ObtianHeroID, EModelKind.Hero, m_ObtianHeroModel.transform, 5, m_AnimatorData, iRoleStar,false);
    }

    /// <summary>
    /// After an invite, the button is hidden and the model plays its click reaction and voice.
    /// </summary>
    public void AfterInviteHero()
    {
        m_ObtianHeroInviteBtn.SetActive(false); 
        OnClickHero(m_ObtianHeroModel.gameObject);
    }

    /// <summary>
    /// Stops the previous voice, then plays entry 0 or 1 of the hero's Voice array, since Unity's
    /// int Range(0,2) excludes 2.
    /// </summary>
    public void OnClickHero(GameObject iObj)
    {
        HeroData heroData;
        if(!Singleton<Data>.Inst.m_HeroData.TryGetValue((byte)m_ObtianHeroID,out heroData))
            return;
        if(m_LastAudioID != 0)
        {
            Audio.StopSound(m_LastAudioID);
            m_LastAudioID = 0;
        }
        m_LastAudioID = heroData.Voice[UnityEngine.Random.Range(0,2)];
	    Audio.PlaySound(m_LastAudioID);

        m_ObtianHeroModel.GetComponent<MNewRoleManager>().OnClickNPC(iObj);
    }
    #endregion
	#endregion
    #region 頁面1按鈕
    /// <summary>
    /// The clicked button's index i selects the box through m_OnceSellEnum[i], the same order used
    /// to build the buttons.
    /// </summary>
    void OnClick_BoxInfoBtn(GameObject iObj)
    {
        for(int i = 0; i < m_BoxInfoBtn.Length; i++)
        {
            if(m_BoxInfoBtn[i] == iObj)
            {
                OpenBoxInfoPanel(Singleton<Mall>.Inst.GetGashaponKindByConsumerID(m_OnceSellEnum[i]));
            }
        }
    }
    /// <summary>
    /// Kinds outside 1 to 3, or kinds missing from the data, leave the main page unchanged.
    /// </summary>
    void OpenBoxInfoPanel(EGashaponKind iKind)
    {
        if((byte)iKind <= 0 || (byte)iKind >= 4) return;
        GashaponKindDataType gashaponKind;
        if(!Singleton<Data>.Inst.m_GashaponKindData.TryGetValue(iKind,out gashaponKind))
            return;
        m_MainPanel.SetActive(false);
        m_QuestionBtn.SetActive(false);
        m_BoxInfoPanel.SetActive(true);
        m_BoxInfoTitle.text = BoxName[(byte)iKind-1];
        List<ushort> items = Singleton<GashaponMgr>.Inst.GetRevealList(iKind);
        if(items != null)
        {
            for(int i = 0; i < m_RevealList.Count; i++)
            {
                // Frames past the end of the reveal list are hidden, and at most REVEAL_MAX items
                // are shown.
                m_RevealList[i].gameObject.SetActive(i < items.Count);
                if(m_RevealList[i].gameObject.activeSelf)
                {
                    m_RevealList[i].SetCommonInfoItem(items[i], true);
                }
            }
        }
        m_BoxInfoContext.text = Text.Get(gashaponKind.Illustrate);
        // The tael box has no guarantee count, so its accumulation line is hidden.
        m_BoxInfoAccumulation.gameObject.SetActive(iKind != EGashaponKind.TaelBox);
        if(m_BoxInfoAccumulation.gameObject.activeSelf)
        {
            m_BoxInfoAccumulation.text = string.Format(Text.Get(gashaponKind.Ensure),ACCUMULATION - Singleton<Mall>.Inst.m_GashaponAccumulation[(byte)iKind - 1]);
        }
    }

    /// <summary>
    /// Finds the clicked adjunct button and opens that box's adjunct page, stopping at the first
    /// match.
    /// </summary>
    void OnClick_AdjunctBtn(GameObject iObj)
    {
        for(int i = 0; i < m_AdjunctBtn.Length; i++)
        {
            if(m_AdjunctBtn[i] == iObj)
            {
                OpenAdjunctPanel(Singleton<Mall>.Inst.GetGashaponKindByConsumerID(m_AdjunctSellEnum[i]));
                return;
            }
        }
    }

    /// <summary>
    /// Opens the adjunct page only when the box has adjunct data with a nonzero price. It fills
    /// both frames with names, rarity effects and hero shard counts, then sets the price, currency
    /// and discount sprites.
    /// </summary>
    void OpenAdjunctPanel(EGashaponKind iKind)  //點擊第一界面加碼按鈕
    {
        if(Singleton<Mall>.Inst.GetGashaponAdjunctData(iKind,out m_AdjunctData))
        {
            if(m_AdjunctData.Price == 0)
                return;
            m_AdjunctPanel.SetActive(true);
            m_MainPanel.SetActive(false);
            m_PreviosBtn.SetActive(false);
            m_QuestionBtn.SetActive(false);

            ItemData itemData = new ItemData();
            for(int i = 0; i < m_AdjunctList.Count; i++)
            {
                m_AdjunctList[i].SetCommonInfoItem((ushort)m_AdjunctData.ItemID[i],true, m_AdjunctData.ItemNum[i]);

                if(Singleton<Data>.Inst.itemData.TryGetValue(m_AdjunctData.ItemID[i],out itemData))
                {
                    m_AdjunctItemInfo[i,0].text =Singleton<Mission>.Inst.InsertHeroColorcode(itemData);
                    bool iIsFourLevel = (byte)itemData.color >= 4;
                    m_AdjunctEffect[i,0].SetActive(iIsFourLevel);//超稀有以上提示光效果
                    m_AdjunctEffect[i,1].SetActive(iIsFourLevel);//超稀有以上提示光效果                    
                
                    int HeroID = m_AdjunctData.ItemID[i] - 42000;
                    if(HeroID > 0 && HeroID <= 500)
                    {
                        m_AdjunctItemInfo[i,1].gameObject.SetActive(true);
                        int HaveShardNum = Function.Query_ShardNum((ushort)HeroID);
                        int NeedShardNum = Function.Query_NeedShardNum((ushort)HeroID);
                        D.Log("目前持有俠客令數量 : " + HaveShardNum);
                        D.Log("升階所需俠客令數量 : " + NeedShardNum);
                        if (itemData.color == EItemColor.MAX)  // 清過品質之後為 MAX
                            m_AdjunctItemInfo[i,1].text = string.Format("[02F9F6]{0}/{1}", HaveShardNum,"Max");
                        else
                            m_AdjunctItemInfo[i,1].text = string.Format("[02F9F6]{0}/{1}", HaveShardNum, NeedShardNum);
                    }
                    else
                    {
                        m_AdjunctItemInfo[i,1].gameObject.SetActive(false);
                    }

                }
            }
            

            m_AdjunctBuyLabel.text = string.Format("X{0}",m_AdjunctData.Price); 
            // The currency comes from the box's adjunct consumer entry in m_AdjunctSellData,
            // mapped to a sprite in the same way as on the result page.
            int kind = m_AdjunctSellData[(byte)iKind-1].kind;
            if(kind >= 0)
            {
                byte currencyType = 0;
                switch((ECurrency)(byte)kind)
                {
                    case ECurrency.Cash:
                    case ECurrency.VCash:
                        currencyType = 0;
                        break;
                    case ECurrency.Money:
                        currencyType = 1;
                        break;
                    default:
                        D.Log("尚未定義的消費類型，預設金葉");
                        break;
                }
                m_AdjunctCurrencySprite.spriteName = CurrencyMatName[currencyType];
            }
            if((byte)m_AdjunctData.DisCount > 0 && (byte)m_AdjunctData.DisCount < 6)
                m_AdjunctDiscountSprite.spriteName = AdjunctDiscountMatName[(byte)m_AdjunctData.DisCount - 1];
        }
    }

    /// <summary>
    /// Shared handler for every purchase button; it does nothing while the roulette runs or items
    /// are being revealed.
    /// </summary>
    void OnClick_Expend(GameObject iObj)
    {
        if(m_IsMarioRunning || m_IsShowObtianItem)
            return;
        Mall.UIConsumerData consumerData = null;
        uint price = 0;
        // Both adjunct buttons buy from whichever box m_AdjunctData was last loaded for, at its
        // adjunct price.
        if(iObj == m_AdjunctBuyBtn || iObj == m_ObtianAdjunctBtn)
        {
            EGashaponKind iKind = Singleton<Mall>.Inst.GetGashaponKindByConsumerID(m_AdjunctData.ConsumerID);
            if((byte)iKind > 0 && (byte)iKind < 4)
            {
                consumerData = m_AdjunctSellData[(byte)iKind - 1];
                price = m_AdjunctData.Price;
            }
        }
        else
        {
            // The single-draw buttons are checked first, then the ten-draw buttons, then the Again
            // button, which repeats the last draw's box and size.
            for(int i = 0; i < m_OnceBtn.Length; i++) 
            {
                if(m_OnceBtn[i] == iObj)
                {
                    consumerData = m_OnceSellData[i];
                    break;
                }
            }
            if(consumerData == null)
            {
                for(int i = 0; i < m_TenthBtn.Length; i++)
                {
                    if(m_TenthBtn[i] == iObj)
                    {
                        consumerData = m_TentheSellData[i];
                        break;
                    }
                }
            }
            if(consumerData == null)
            {
                if(iObj == m_ObtianAgainBtn)
                {
                    EGashaponKind kind = Singleton<Mall>.Inst.GetGashaponKindByConsumerID(m_ObtianConsumerID);
                    if((byte)kind > 0 && (byte)kind < 4)
                    {
                        consumerData = m_IsTenth ? m_TentheSellData[(byte)kind - 1] : m_OnceSellData[(byte)kind - 1];
                    }
                }
            }

            if(consumerData != null)
            {
                // The three single-draw ids keep a price of 0 here, while every other id takes the
                // consumer's nextPrice.
                if(consumerData.consumerId == EUISell.GashaponVip
                || consumerData.consumerId == EUISell.GashaponHero
                || consumerData.consumerId == EUISell.GashaponTael)
                {
                    EGashaponKind boxKind = Singleton<Mall>.Inst.GetGashaponKindByConsumerID(consumerData.consumerId);
                    if((byte)boxKind > 0 && (byte)boxKind < 4 && Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, Consts.FREEBOX_FLAGS[(byte)boxKind - 1]))
                    {
                        price = 0;
                    }
                }
                else
                {
                    price = (uint)consumerData.nextPrice;
                }
            }
        }
        // A null consumer, when no button matched, is ignored by Send_ExpendToServer.
        Send_ExpendToServer(consumerData,price);
    }
    #endregion

    #region 關閉各個視窗 (主視窗將值set null)
    /// <summary>
    /// Acts as the back button, with its effect chosen by the active page. The main page closes the
    /// UI, and the info, result and adjunct pages return to the main page unless a props popup is
    /// visible. A finished roulette opens the result page, and a running roulette gets a skip
    /// request.
    /// </summary>
    public void OnClick_CloseUI(GameObject iObj)
    {
        UIPropsItem ui = UIs.GetUI<UIPropsItem>();
        UIPropsFudai uiPropsFudai = UIs.GetUI<UIPropsFudai>();
        // While UIPropsItem or UIPropsFudai is visible, the info, result and adjunct pages stay
        // open.
        bool closeControl = (ui != null && ui.isVisible) || (uiPropsFudai != null && uiPropsFudai.isVisible);
        if(m_MainPanel.activeSelf)
        {
            StopCoroutine(Repeat_Time());
            UIs.CloseUI<UIGashapon>();
        }
        else if(m_BoxInfoPanel.activeSelf && !closeControl)
        {
            m_BoxInfoPanel.SetActive(false);
            m_MainPanel.SetActive(true);
            m_PreviosBtn.SetActive(true);
            m_QuestionBtn.SetActive(true);
        }
        else if(m_MarioPanel.activeSelf && !m_IsMarioRunning)
        {
            // Reached after the roulette ends or is skipped, this moves on from the board to the
            // result page.
            OpenObtianPanel();
        }
        else if(m_ObtianPanel.activeSelf && !closeControl && !m_IsShowObtianItem)
        {
            m_ObtianPanel.SetActive(false);
            m_MainPanel.SetActive(true);
            m_QuestionBtn.SetActive(true);
            // Returning to the main page rechecks the one-time labels, which may have changed
            // after the draw.
            CheckFirsTenth();
        }
        else if(m_AdjunctPanel.activeSelf && !closeControl)
        {
            m_AdjunctPanel.SetActive(false);
            m_MainPanel.SetActive(true);
            m_PreviosBtn.SetActive(true);
            m_QuestionBtn.SetActive(true);
        }
        else if(m_MarioPanel.activeSelf && m_IsMarioRunning == true && !m_MarioSkip)
        {
            // Only requests the skip; RunningMario acts on it at its next hop.
            m_MarioSkip = true;
            D.Log("點擊Skip");
        }

    }
    #endregion

    #region 通知Lua檢查/取得武將
    /// <summary>
    /// Reports each reward to GetHero twice: the item id as a whole reward and the pre-conversion
    /// id as scrap, both with the item count.
    /// </summary>
    void CheckAndShoGetHero()
    {
        if(m_ObtianIDs != null)
        {
            int heroAchieveCount = m_ObtianIDs.Count;
            for(int i=0; i< heroAchieveCount ;i++)
            {
                Singleton<GetHero>.Inst.AddHero(m_ObtianIDs[i], m_ObtianNums[i], EGetHero.Intact);
                Singleton<GetHero>.Inst.AddHero(m_BeforeItemIDs[i], m_ObtianNums[i], EGetHero.Scrap);
            }
        }
    }
    #endregion



    #region Data
    /// <summary>
    /// Daily purchase counts of 255 or more block the Pay and Free paths, but the coupon path still
    /// goes ahead. Pay spends currency only if the role can afford it, while Free sends its own
    /// packet.
    /// </summary>
    void ConsumptionExport(Mall.UIConsumerData iConsumerData, ConsumptionType iType, uint iPirce = 0, uint iCouponID = 0)
    {
        byte iTimes = Singleton<Mall>.Inst.uiConsumer[iConsumerData.consumerId].count;
        if(iType != ConsumptionType.Tickets && iTimes >= 255)
        {
            UIs.AddCenterMessage(Text.Get(620050));
            D.Log("今日購買次數已達最大上限\"255\"次");
            return;
        }
        Packet packet = new Packet();

        switch(iType)
        {
            case ConsumptionType.Pay:
                if(Singleton<Role>.Inst.CheckPrice((ECurrency)(byte)iConsumerData.kind,iPirce))
                {
                    Singleton<Mall>.Inst.Send_UIConsume(iConsumerData.consumerId,1,iPirce);
                }
                break;
            case ConsumptionType.Free:
                // The Free packet carries the consumer id byte, the sell data's currency byte, the
                // price as a uint and a byte of 1, sent with codes 5 and 90.
                byte iCurrency = (byte)Singleton<Data>.Inst.uiSellData[iConsumerData.consumerId].currency;   //目前ConsumerId是GashaponVip

                packet.Add((byte)iConsumerData.consumerId);
                packet.Add(iCurrency);
                packet.Add(iPirce);
                packet.Add((byte)1);
                ClientSocket.Send((byte)5,(byte)90,packet);
                break;
            case ConsumptionType.Tickets:
                // The coupon path only uses the coupon item from the bag.
                Singleton<Bag>.Inst.SendUseBagItem((ushort)iCouponID); 
                break;
        }
    }
    /// <summary>
    /// Opens the tutorial linked to the question button's MOpenTutorial component.
    /// </summary>
    public void OnClick_Question(GameObject iObj)
    {
        MOpenTutorial tutorial = this.m_QuestionBtn.GetComponent<MOpenTutorial>();
        tutorial.OnClick_OpenUI();
    }

    /// <summary>
    /// Index 1 is the hero box's single-draw button, so this goes through the normal purchase path,
    /// including its free and coupon checks.
    /// </summary>
    public void RookieGuideUseCoupn()
    {
        OnClick_Expend(m_OnceBtn[1]);
    }

    /// <summary>
    /// Calls the back button twice. From the result page, the first call returns to the main page
    /// and the second closes the UI.
    /// </summary>
    public void RookieGuide_CloseUI()
    {
        OnClick_CloseUI(null);
        OnClick_CloseUI(null);
    }

    #endregion
}
