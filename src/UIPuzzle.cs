/*
 * Drives the chapter ("stage") screen, where the player picks a chapter and a difficulty, sees
 * that chapter's puzzle icons, star progress and star-reward chests, and moves between chapters.
 * OnLoadComplete builds a fixed pool of puzzle icons once. Each time the screen opens, OnOpenUI
 * may first wait for an asset download, then Init picks the chapter and difficulty from the first
 * open parameter and calls InitPuzzlesData. That call fills the pool and assigns m_PuzzleLevel,
 * whose setter redraws every dependent widget. Moving forward past the saved chapter runs a timed
 * Invoke chain (ChangeStage, title, stage name, fade-out, end) that swaps the chapter data while
 * the overlay covers the screen.
 */
#define DEBUG_LEVEL_LOG
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary> 遊戲關卡 </summary>
public class UIPuzzle : UIController
{

#region Field

    /// <summary>
    /// Size of the icon pool built in OnLoadComplete; every per-puzzle loop walks all of these
    /// entries, including those with no puzzle in the current chapter.
    /// </summary>
    const byte MaxPuzzleCount = 24;
    const string SName_PresentNotOpen = "ICON_029_N";
    const string SName_PresentCanOpen = "ICON_029_D";
    const string SName_PresentOpen = "ICON_146_N";
    const byte MaxQuickBtnCount = 4;
    /// <summary>
    /// Pixel width of the star progress bar when the star count equals the last reward's condition.
    /// </summary>
    const int m_StartPresentLength = 315;
    /// <summary>
    /// Must match the name of Repeat_RedDotTick, because InvokeRepeating and CancelInvoke find the
    /// method by this string.
    /// </summary>
    public const string InvokeNameStr_RedDotTick = "Repeat_RedDotTick";

    /// <summary>
    /// Indexed by difficulty level; OnClick_LevelSwitch checks the flag at the target level's index
    /// before allowing a switch.
    /// </summary>
    private readonly ushort[] SwitchLevelSigns = new ushort[] { 0, 10, 603 };    //切換困難、英雄模式flag
    /// <summary>
    /// Indexed by the current difficulty; entry 0 is not read by OnClick_ChangeStage, because that
    /// check runs only above Normal.
    /// </summary>
    public readonly uint[] TEXT_IDAY_CHECKNEXT = new uint[] { 0, 2111, 2112};   //切換困難、英雄模式提示Text
    public readonly uint[] Text_Check_Normal = new uint[] { 0, 2124, 2125};   //檢查必做

    #region Unity

    [SerializeField]
    private UILabel m_Label_StageName;
    [SerializeField]
    private UITexture m_TexctureBG;
    [SerializeField]
    private UIPanel m_ScrollPanel;
    [SerializeField]
    private UIButton[] m_Btn_Level = new UIButton[3];
    [SerializeField]
    private UISprite[] m_SpriteLevelAy = new UISprite[3];
    [SerializeField]
    private GameObject m_AnchorObj;
    [SerializeField]
    private GameObject m_PuzzleTmpObj;
    [SerializeField]
    private UIButton m_Btn_PreStage;
    [SerializeField]
    private UIButton m_Btn_NextStage;

    [SerializeField]
    private GameObject m_CurPuzzleEffect;
    [SerializeField]
    private GameObject m_CurPuzzleArrow;

    /// <summary>
    /// 章名，顯示上方
    /// </summary>
    [SerializeField]
    private UILabel m_Label_Chapters;
    /// <summary>
    /// 獲得總提星數，顯示標題區
    /// </summary>
    [SerializeField]
    private UILabel m_Label_AllStar;

    /// <summary>
    /// 星星進度或星數進度
    /// </summary>
    public UISprite m_SpriteStarHint;
    /// <summary>
    /// 文字 目前星數
    /// </summary>
    public UILabel m_Label_StarPresentCount;
    /// <summary>
    /// 贈品 寶箱圖
    /// </summary>
    public UISprite[] m_SpritePresentAy;
    /// <summary>
    /// 贈品 條件
    /// </summary>
    public UILabel[] m_Label_SpritePresentAy;
    /// <summary>
    /// 寶箱物件
    /// </summary>
    [SerializeField]
    private GameObject m_BoxObjs;
    /// <summary>
    /// 寶箱特效
    /// </summary>
    [SerializeField]
    private GameObject m_BoxEffect;

    /// <summary>
    /// 切換章節的物件，把它藏在這裡運算，有運算到就是遊戲勝利
    /// </summary>
    [SerializeField]
    private GameObject m_ChangeStageObj;
    /// <summary>
    /// 章節文字淡入淡出
    /// </summary>
    [SerializeField]
    private GameObject m_Effect_Ink;
    /// <summary>
    /// 切換章節時的alpha
    /// </summary>
    [SerializeField]
    private TweenAlpha m_TweenA;
    /// <summary>
    /// 切換章節時的alpha，章節名稱
    /// </summary>
    [SerializeField]
    private UILabel m_Label_ChangeTitle;
    /// <summary>
    /// 切換章節時的alpha，章節小標
    /// </summary>
    [SerializeField]
    private UILabel m_Label_ChangeStage;

    [SerializeField]
    private GameObject m_WorldMapRedDot;
    [SerializeField]
    private GameObject m_WorldMapParticle;

    #endregion

    EPuzzleLevel PuzzleLevel;
    List<MPuzzleData> m_PuzzleDataList = new List<MPuzzleData>();
    /// <summary>
    /// Per difficulty, the ID of the chapter's last puzzle; InitPuzzlesData sets the Normal entry
    /// to the last generated ID and the other two to that value plus one.
    /// </summary>
    ushort[] m_EndPuzzleID = new ushort[3];
    /// <summary>
    /// Total stars the player has earned in the current chapter at the shown difficulty, summed by
    /// SetStar and compared to each reward condition.
    /// </summary>
    int m_StarPresentCount = 0;     //星數贈品
    TownPuzzleRewardData m_RewardData = default(TownPuzzleRewardData);
    [SerializeField]
    private Transform[] m_RedDotAy = new Transform[MaxQuickBtnCount];
    /// <summary>
    /// True while the opening chapter transition runs; the title and stage Invoke steps then show
    /// chapter 1 instead of the next chapter.
    /// </summary>
    bool m_IsFirst = false;
    /// <summary>
    /// Index of the first unfinished puzzle, set by SetEffect; ResetScrollView scrolls to that
    /// icon.
    /// </summary>
    byte m_EffectIndex = 0;
    /// <summary>
    /// The open parameters are kept and rewritten in place (index 0), so the next open of this
    /// screen reads the chapter or level left here.
    /// </summary>
    object[] m_ParamList;
    bool m_CallByPrevius;
    bool m_IsHoldData = true;   //是否管理xml的ResBase資料

    /// <summary>
    /// Refreshed every second by Repeat_RedDotTick; OnClick_WorldMap reads it to decide which HUD
    /// to open.
    /// </summary>
    bool m_HasRandomEvent;
    WorldRandomEventData m_OpenEventData;
    bool m_IsWorldBossStart;
    /// <summary>
    /// Reused for every world map entry; only the target type and ID are overwritten per click.
    /// </summary>
    WorldStageData _EnterWorldMapData = new WorldStageData();

#endregion

#region Property
    /// <summary> 遊戲關卡 </summary>
    public EPuzzleLevel m_PuzzleLevel
    {
        get { return PuzzleLevel; }
        set
        {
            // Every assignment, even of the same value, redraws the whole screen. SetLevel runs
            // first so the icons hold the new level before SetStar sums their stars and
            // SetPreNextBtn and SetEffect read their finished state.
            PuzzleLevel = value;

            // The enum value indexes the colour table directly.
            m_TexctureBG.color = Consts.PUZZLE_LEVEL_BGCOLOR[(byte)PuzzleLevel];    //背景色差
            SetLevel();
            SetLevelBtn();
            SetStar();
            SetPreNextBtn();
            SetEffect();
        }
    }
#endregion

#region Callback
    /// <summary> 加入場景時呼叫 </summary>
    protected override void OnLoadComplete()
    {
        //產 prefabs
        m_BoxObjs.SetActive(true);
        GameObject tmpGameObj = null;
        for (int i = 0; i < MaxPuzzleCount; i++)
        {
            // Clones the template and parents it under the anchor. It is named by its 1-based
            // position (first clone "1", last "24") and hidden until InitPuzzlesData gives it
            // data.
            tmpGameObj = GameObject.Instantiate(m_PuzzleTmpObj) as GameObject;
            m_AnchorObj.AddChild(tmpGameObj);
            m_PuzzleDataList.Add(tmpGameObj.GetComponent<MPuzzleData>());
            tmpGameObj.name = (i + 1).ToString();
            tmpGameObj.LocalPostion(Vector3.one);
            tmpGameObj.SetActive(false);
        }
        // The template is hidden once so that only the clones are shown.
        m_PuzzleTmpObj.SetActive(false);


        //------------------------------------------------

        m_Btn_PreStage.InitColdDown(0);
        m_Btn_NextStage.InitColdDown(0);
        for (byte i = 0; i < 3; i++)
        {
            m_Btn_Level[i].InitColdDown(0);
        }
        m_IsCheckAni = false;
    }
    /// <summary> 開UI </summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // Kept for Init, which may run later as a download callback rather than straight away.
        m_CallByPrevius = callByPrevius;
        m_ParamList = paramList;

        // Refreshes the star total and the highest-chapter progress that Init and the checks below
        // read.
        Role.Inst.GetPuzzleStarCount();
        Role.Inst.GetHighestStage();

        if (!RMSGlobal.m_IsDownLoadAll)
        {
            // Example: highest Normal chapter 5 with saved chapter 3 gives 2, so pending packages
            // are downloaded before the screen is shown.
            int stageOffsetValue = Role.Inst.m_HighestStageID[0] - Setting.Inst.SaveStageID;
            if (stageOffsetValue > 1)
            {
                EBundlePackage[] checkList = RMSGlobal.GetDLPackage();
                if (checkList.Length >= 1)
                {
                    // Init is passed as the download-finished callback, and the return skips
                    // HideScenes and the direct Init call on this path.
                    RMSGlobal.DLPackage(new UIDLAssetsBundle.Callback(Init), EUILink.UIPuzzle, checkList);
                    return;
                }
            }
        }
        UIs.GetUI<UIMain>().HideScenes(false);

        Init();
    }
    private void Init()
    {
        // Reuses the function bar if it is already visible and otherwise opens it with the same
        // layout.
        if (UIs.GetUI<UIFunctionColumns>() != null && UIs.Visible<UIFunctionColumns>())
        { UIs.GetUI<UIFunctionColumns>().UpdateBtn(Consts.Puzzle_Horizontal, Consts.Puzzle_Vertical, new Vector3(90f, 0f, 0f)); }
        else
        { UIs.OpenUI<UIFunctionColumns>(Consts.Puzzle_Horizontal, Consts.Puzzle_Vertical, new Vector3(90f, 0f, 0f)); }

        RenderSettingsController.SetRender(ERenderKind.UI3D, EQuality.None);
        UIs.current.m_UILightController.SetUILight(this.transform, 0.5f, 0f, 200f, 0.3f, Consts.UILightColor_Yellow);

        m_Label_AllStar.text = string.Format("x{0}", Role.Inst.m_AllStarCount);

        ushort iStageID = 0;
        EPuzzleLevel diffcult = EPuzzleLevel.Max;
        bool isExit = false;
        // A bool first parameter: true opens Normal at the highest Normal chapter; false keeps the
        // current level and chapter. Either way the chapter is clamped to that level's progress,
        // and the flag is reset so a later reopen does not repeat the exit behaviour.
        if (m_ParamList.Length >= 1 && m_ParamList[0] is bool)
        {
            isExit = ((bool)m_ParamList[0]);
            diffcult = (isExit) ? EPuzzleLevel.Normal : this.m_PuzzleLevel;
            iStageID = (isExit) ? Role.Inst.m_HighestStageID[(int)EPuzzleLevel.Normal] : Role.Inst.m_CurStageID;
            CheckStageIDProgress(ref iStageID, diffcult);
            m_ParamList[0] = false;
        }
        else if (m_ParamList.Length >= 1 && m_ParamList[0] is ushort)
        {
            iStageID = (ushort)m_ParamList[0];
            if (iStageID == 99)
            { iStageID = Role.Inst.m_CurStageID; }
            else
            { m_ParamList[0] = (ushort)99; } 
            CheckStageIDProgress(ref iStageID, m_PuzzleLevel);
            // The difficulty is derived from progress, so it may drop to a lower level when the
            // chapter is beyond the current level's reach.
            diffcult = Query_PuzzleDiffucult(iStageID);
        }
        else if (m_ParamList.Length >= 1 && m_ParamList[0] is EPuzzleLevel)
        {
            diffcult = (EPuzzleLevel)m_ParamList[0];
            iStageID = Role.Inst.m_HighestStageID[(byte)diffcult];
        }

        //章節一 &小於最新進度章節 需要特殊設定
        if (diffcult == EPuzzleLevel.Normal)
        {
            // Example: highest Normal chapter 4 with saved chapter 3 gives 1, so the saved chapter
            // 3 is shown. The advance to 4 then happens through the transition started by the
            // next-chapter button, not directly.
            int tValue = Role.Inst.m_HighestStageID[(int)EPuzzleLevel.Normal] - Setting.Inst.SaveStageID;
            if (tValue == 1)//若已經打完章節一 則繼續進入保留章節
            { iStageID = Setting.Inst.SaveStageID; }
        }


        // Only when the current puzzle is 102, no dialogue has been shown yet and that puzzle's
        // stage flag is set does the screen hide its contents and play the chapter transition from
        // chapter 0. The later Invoke steps restore the contents and load chapter 1.
        if (Role.Inst.m_CurPuzzleID == 102)
        {
            if (!Role.Inst.m_IsDialogueSign)
            {
                if (Role.Inst.GetRDBFlag(Data.Inst.stageData[Role.Inst.m_CurPuzzleID].m_StageSign))
                {
                    m_IsFirst = true;
                    Extension.SetActive(Extension.FindChild(this.gameObject, "Contents"), false); //隱藏章節內容
                    Extension.SetActive(Extension.FindChild(this.gameObject, "BackplaneObject2"), false);//隱藏章節名稱
                    Role.Inst.m_CurStageID = 0;
                    Role.Inst.m_CurPuzzleID = 0;
                    this.ChangeStage(); //換到新章節，主角到此卻沒玩過
                }
            }
            // Runs straight away whether or not the transition started, so the icons exist under
            // the overlay; InvokeKeyIn_Stage reloads chapter 1 later.
            InitPuzzlesData(iStageID, diffcult);  //顯示目標章節
        }
        else
        {
            m_IsFirst = false;
            InitPuzzlesData(iStageID, diffcult);
            CheckDialog();  //如果是從戰鬥結束回來的話，此句才有效
        }

        // Only the exit path snaps the scroll view to the current puzzle.
        if (isExit)
        { this.ResetScrollView(); }

        // Called after the data is in place, with the possibly rewritten parameter array.
        base.OnOpenUI(m_CallByPrevius, m_ParamList);
        this.CheckRedDot();
        this.UpdateWorldMap();
    }
    public void CheckDialog()
    {
        StageData stageData;
        // With no current puzzle, or one not found in the stage table, only the guide check runs.
        if (Role.Inst.m_CurPuzzleID > 0 && Data.Inst.stageData.TryGetValue(Role.Inst.m_CurPuzzleID, out stageData))
        {
            // A dialogue opens once, when the player returns with the stage flag set and no
            // dialogue yet shown; the guide check then runs as the dialog's callback. The sign is
            // set even when no dialogue ID exists, so it does not run again.
            if (!Role.Inst.m_IsDialogueSign && Role.Inst.GetRDBFlag(stageData.m_StageSign))            //從戰鬥回來的話就會不讀此行
            {
                if (stageData.m_DialogueID > 0)
                { UIs.OpenUI<UIDialog>(stageData.m_DialogueID, (uint)0, new UIDialog.UIDialogCallback(this.RookieGuideTigger), false); }
                else if (!m_IsFirst)
                { this.RookieGuideTigger(); }

                Role.Inst.m_IsDialogueSign = true;
                
            }
            else
            { this.RookieGuideTigger(); }
        }
        else
        { this.RookieGuideTigger(); }
    }
    private void RookieGuideTigger()
    { Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, (byte)EUIKind.UI_Puzzle); }
    private void DialogCallback()
    {

    }


    /// <summary>
    /// 是否拉動章節
    /// </summary>
    private bool CheckChangeStage(EPuzzleLevel iLevel)
    {
        // True only on Normal when the saved chapter is exactly one below the highest Normal
        // chapter, the case that Init also redirects to the saved chapter.
        if (iLevel == EPuzzleLevel.Normal && Setting.Inst.SaveStageID == (ushort)(Role.Inst.m_HighestStageID[(int)EPuzzleLevel.Normal] - 1))
        {        
            return true;
        }
        return false;
    }
    /// <summary> 取得關卡的資訊 </summary>
    void InitPuzzlesData(ushort iStageID, EPuzzleLevel iLevel = EPuzzleLevel.Normal)
    {
        // Set first, because SetStar, RefreshPresent and SetPreNextBtn read the current chapter
        // from Role rather than from the parameter.
        Role.Inst.m_CurStageID = iStageID;

        WorldData worldData = Data.Inst.WorldDataDic[iStageID];

        m_Label_StageName.text = Text.Get(worldData.AreaName);
        TextureManager.Load(worldData.StageBGName, m_TexctureBG);
        m_Label_Chapters.text = Text.Get(worldData.ChaptersStr);

        //取得此章 最多有幾個關卡
        Role.Inst.m_CurPuzzleCount = 0;
        // Puzzle IDs start at chapter*1000+1 and step by 10 before each use. Example: chapter 3
        // with 5 puzzles gives 3011, 3021, 3031, 3041, 3051, and the remaining 19 pool entries get
        // 0.
        ushort rID = (ushort)(iStageID * 1000 + 1);
        for (ushort i = 0; i < MaxPuzzleCount; i++)
        {
            if (i < worldData.StageCount)
            {
                rID += 10;
                Role.Inst.m_CurPuzzleCount++;
                // Written on every in-range pass, so after the loop it holds the last real puzzle
                // ID (3051 in the example above).
                m_EndPuzzleID[(int)EPuzzleLevel.Normal] = rID;
            }
            else
            {
                rID = 0;
            }
            m_PuzzleDataList[i].InitData(rID, iLevel);  //建立目前章節圖標
        }

        m_EndPuzzleID[(int)EPuzzleLevel.Hard] = (ushort)(m_EndPuzzleID[(int)EPuzzleLevel.Normal]+1);
        m_EndPuzzleID[(int)EPuzzleLevel.Hero] = (ushort)(m_EndPuzzleID[(int)EPuzzleLevel.Normal]+1);
        // Goes through the property setter, so this assignment triggers the full redraw.
        m_PuzzleLevel = iLevel;     //因章節生成結束，切換到目標難度並顯示出來
    }
    /// <summary> 關閉UI </summary>
    protected override bool OnCloseUI(object[] paramList)
    {
        Role.Inst.m_CurPuzzleLevel = m_PuzzleLevel;
        // Stores the level in use as the parameter, so reopening with the same array restores this
        // level.
        if (m_ParamList.Length >= 1 && m_ParamList[0] is EPuzzleLevel)
        { m_ParamList[0] = Role.Inst.m_CurPuzzleLevel; }

        this.DestoryModel();
        // Stops the once-per-second red dot refresh started by UpdateWorldMapRedDot.
        CancelInvoke(InvokeNameStr_RedDotTick);

        //--離開大廳
        UIs.GetUI<UIMain>().HideScenes(true);
        UIs.CloseUI<UIFunctionColumns>();

        return base.OnCloseUI(paramList);
    }
#endregion

#region Set Data
    /// <summary> ScrollView 調整 </summary>
    void ResetScrollView()
    { 
        // Base scroll offset. A puzzle whose X position is beyond 1024 pushes the view further;
        // for example X 1300 gives 1300-1024+182 = 458, and the panel is shifted by -458.
        int iOffset = 182;
        byte tIndex = m_EffectIndex;
        // When every puzzle is finished, the index equals the count and falls back to the first
        // icon.
        if (tIndex >= Role.Inst.m_CurPuzzleCount)
        { tIndex = 0; }
        StageData data = Data.Inst.stageData[m_PuzzleDataList[tIndex].m_ID];
        if (data.m_PosX > 1024)
        {
            iOffset = data.m_PosX - 1024 + iOffset;
        }
        m_ScrollPanel.clipOffset = new Vector2(iOffset, 0);
        m_ScrollPanel.LocalPostion( new Vector3(-iOffset, 0, 0));
        SpringPanel sp = m_ScrollPanel.GetComponent<SpringPanel>();
        // Disables any running SpringPanel, so it does not animate the panel away from the
        // position just set.
        if (sp != null) { sp.enabled = false; }
    }
    /// <summary> 星星數 贈品 </summary>
    void SetStar()
    {
        //取總獲得星數
        m_StarPresentCount = 0;
        // Each icon adds its own stars to the running total passed by reference; empty pool
        // entries are included.
        for (int i = 0; i < m_PuzzleDataList.Count; i++)
        { m_PuzzleDataList[i].GetStarCount(ref m_StarPresentCount); }

        D.Log("此章節星數: " + m_StarPresentCount);

        //取資料
        m_RewardData = Data.Inst.townPuzzleRewardData[(int)Role.Inst.m_CurStageID];

        // The third reward's condition is the full-bar target. Example: 12 stars against a
        // condition of 30 shows "12/30" and a bar width of 0.4*315 = 126.
        byte lastIndex = 2;
        m_Label_StarPresentCount.text = string.Format("{0}/{1}", m_StarPresentCount, m_RewardData.reward[lastIndex].condition);
        float cc = (float)m_StarPresentCount / m_RewardData.reward[lastIndex].condition;
        m_SpriteStarHint.width = (int)((float)cc * m_StartPresentLength);
        this.RefreshPresent();
    }

    /// <summary>
    /// 重新顯示寶箱狀態(有可領狀態或可跳轉)
    /// </summary>
    public void RefreshPresent()
    {
        bool isOpen = false;//顯示還有可領的贈品
        bool isOpenAll = false;//是否全部領取，有的話就不隱藏寶箱圖

        // A reward index i is marked claimed by bit i+1 of this chapter's town flags. Each chest
        // shows one of three sprites: claimable (not claimed and stars reached), already claimed,
        // or not yet reached.
        for (int i = 0; i < m_RewardData.reward.Length; i++)//3
        {
            isOpenAll = Function.GetFlag(Role.Inst.towns[(byte)Role.Inst.m_CurStageID], i + 1);
            bool isCan = !isOpenAll && m_StarPresentCount >= m_RewardData.reward[i].condition;
            isOpen = isOpen || isCan;

            m_SpritePresentAy[i].spriteName = (isCan) ? SName_PresentCanOpen : ((isOpenAll) ? SName_PresentOpen : SName_PresentNotOpen);
            m_Label_SpritePresentAy[i].text = m_RewardData.reward[i].condition.ToString();

            // Only claimable chests keep their scale animation; the others are reset to full size
            // so a stopped tween does not leave them mid-scale.
            m_SpritePresentAy[i].GetComponent<TweenScale>().enabled = isCan;
            if (!isCan)
            { m_SpritePresentAy[i].transform.localScale = new Vector2(1, 1); }
        }

        // The chest effect shows if at least one reward can be claimed.
        m_BoxEffect.SetActive(isOpen);
    }

    /// <summary> 顯示出目前模式 </summary>
    void SetLevelBtn()
    {
        for (int i = 0; i < 3; i++)
        {
            // Compares the button index to the level's numeric value, so button order has to
            // follow the enum order.
            if (i == (byte)m_PuzzleLevel)
            {
                m_Btn_Level[i].normalSprite = "button_024_A";
                m_Btn_Level[i].disabledSprite = "button_024_A";
                m_Btn_Level[i].GetComponent<UILabel>("Label").color = Consts.Unity_Color_White;
            }
            else
            {
                m_Btn_Level[i].normalSprite = "button_024_B";
                m_Btn_Level[i].disabledSprite = "button_024_B";
                m_Btn_Level[i].GetComponent<UILabel>("Label").color = Consts.Unity_Color_Brown;
            }
        }
    }
    /// <summary> 所有關卡改成 目標難度 顯示獲得星星數 </summary>
    void SetLevel()
    {
        for (int i = 0; i < 24; i++)
        {
            m_PuzzleDataList[i].SetLevelData(PuzzleLevel);
        }
    }
    /// <summary> 是否能往下個章節 or 上個章節 </summary>
    void SetPreNextBtn()
    {
        // Both buttons are shown again first, because each call hides them only by the rules
        // below.
        m_Btn_PreStage.SetActive(true);
        m_Btn_NextStage.SetActive(true);
        //章節一則隱藏前個章節
        if (Role.Inst.m_CurStageID == 1)
        { m_Btn_PreStage.SetActive(false); }
        //所有關都通關了
        else if (Role.Inst.m_CurStageID == Data.Inst.m_WorldStageCount)
        { m_Btn_NextStage.SetActive(false); }

        switch (m_PuzzleLevel)
        {
        // On Normal, next is offered only when the chapter's last puzzle is finished at Normal.
        case EPuzzleLevel.Normal:
            //普通 & 非英雄&困難進度
            if (!m_PuzzleDataList[Role.Inst.m_CurPuzzleCount - 1].m_IsPuzzleFinishAy[(byte)m_PuzzleLevel])
                m_Btn_NextStage.SetActive(false);
            break;
        case EPuzzleLevel.Hard:
        case EPuzzleLevel.Hero:
            // On Hard or Hero, next is hidden at that level's highest chapter, or when the last
            // puzzle is not finished at the level below.
            if (Role.Inst.m_CurStageID == Role.Inst.m_HighestStageID[(byte)m_PuzzleLevel])
                m_Btn_NextStage.SetActive(false);
            if (!m_PuzzleDataList[Role.Inst.m_CurPuzzleCount - 1].m_IsPuzzleFinishAy[(byte)(m_PuzzleLevel - 1)])
                m_Btn_NextStage.SetActive(false);
            break;
        }
    }

    /// <summary> 上次結束標記 </summary>
    void SetEffect()
    {
        m_EffectIndex = 0;
        // Counts finished puzzles from the start and stops at the first unfinished one. Example:
        // puzzles 1-4 finished and 5 not gives index 4, so the marker and arrow go on the fifth
        // icon.
        for (int i = 0; i < MaxPuzzleCount; i++)
        {
            if (m_PuzzleDataList[i].CheckFinish(m_PuzzleLevel))
            { m_EffectIndex++; }
            else
            { break; }
        }
        if (m_EffectIndex < m_PuzzleDataList.Count)
        {
            m_PuzzleDataList[m_EffectIndex].SetIcontEffect(m_CurPuzzleEffect);
            m_PuzzleDataList[m_EffectIndex].SetIcontArrow(m_CurPuzzleArrow);
        }
        else
        {
            m_CurPuzzleEffect.SetActive(false);
            m_CurPuzzleArrow.SetActive(false);
        }
    }
    /// <summary>
    /// 刪除模型（避免換章節還停留在同頁）
    /// </summary>
    void DestoryModel()
    {
        for (int i = 0; i < MaxPuzzleCount; i++)
        {
            m_PuzzleDataList[i].DestoryModel();
        }
    }
#endregion

#region Button

   
    public void OnClick_WorldMap()
    {
        // Leaving the world map goes back to the town it was entered from.
        Singleton<WorldMap>.Inst.m_EnterFromScene = Singleton<Stage>.Inst.m_IsTownSize;
        // An open random event takes priority over the chapter as the camera target.
        if (m_HasRandomEvent)
        { _EnterWorldMapData.CameraTargetType = EWorldMapObjType.RandomEvent; _EnterWorldMapData.TargetStageID = this.m_OpenEventData.EventID; UIs.OpenUI<UIWorldRandomEventHUD>(_EnterWorldMapData); }

        if (!m_HasRandomEvent)
        { _EnterWorldMapData.CameraTargetType = EWorldMapObjType.Stage; _EnterWorldMapData.TargetStageID = Role.Inst.m_CurStageID; UIs.OpenUI<UIWorldStageHUD>(_EnterWorldMapData); }

        // Remembers this chapter, so the next open takes the ushort branch of Init and returns
        // here.
        m_ParamList[0] = Role.Inst.m_CurStageID;
    }

    /// <summary> 贈品 </summary>
    public void OnClick_StarPresent()
    {
        // Toggles the chest panel on each click.
        m_BoxObjs.SetActive(!m_BoxObjs.activeSelf);
    }

    /// <summary> 開啟贈品 </summary>
    public void OnClick_OpenStarPresent()
    {
        // The clicked object's name carries the 1-based reward index after the first '_' (the part
        // "2" selects reward 1 in the zero-based reward array). It is checked against the same
        // flag bit RefreshPresent uses.
        byte iIDx = Byte.Parse((UIEventTrigger.current).name.Split('_')[1]);
        if (Function.GetFlag(Role.Inst.towns[(byte)Role.Inst.m_CurStageID], iIDx))
        { return; }

        // Below the condition, the chest only previews its lucky-bag rewards, and only if that bag
        // exists. Otherwise the claim request is sent with the chapter and the 1-based index, and
        // no local state changes here.
        if (m_StarPresentCount < m_RewardData.reward[iIDx - 1].condition)
        {
            if (Data.Inst.luckyBagData.ContainsKey(m_RewardData.reward[iIDx - 1].reward))
            {
                UIs.OpenUI<UIObtain>(Data.Inst.luckyBagData[m_RewardData.reward[iIDx - 1].reward].rewards,
                    UIObtain.EIntent.ViewReward, UIObtain.ELimitKind.None, UIObtain.EBonusKind.None, Text.Get(2143), Text.Get(2144));
            }
        }
        else
        {
            Packet packet = Packet.GetTemp();
            packet.Add((byte)Role.Inst.m_CurStageID);
            packet.Add(iIDx);   //index
            ClientSocket.Send((byte)EGameService.Exploit, (byte)EGameRoleExploit.Puzzle_Get_Present, packet);
        }
    }
    /// <summary> 離開遊戲關卡 </summary>
    public void OnClick_Close()
    {
        UIs.CloseUI<UIPuzzle>();
        UIs.OpenUI<UIJoystick>();
        UIs.GetUI<UIMain>().UpdataUI(true, true);
    }
    /// <summary> 變更關卡模式 </summary>
    public void OnClick_LevelSwitch()
    {
        (UIButton.current).ColdDown();
        // The button name's third '_' part is a 1-based level number, turned into a 0-based level;
        // clicking the level already shown does nothing.
        byte iCurLevel = (byte)Byte.Parse((UIButton.current).name.Split('_')[2]);
        iCurLevel--;
        if (iCurLevel == (byte)m_PuzzleLevel)
        { return; }

        StageData tmp;
        Data.Inst.stageData.TryGetValue(Consts.PUZZLE_STAGE_CHECK_LV[(int)iCurLevel], out tmp);
        // The player must reach the entry level of the checking stage for the target difficulty.
        if (Role.Inst.roleData.level < tmp.m_LevelOfEnter)
        {
            UIs.AddCenterMessage(Text.Get(Consts.TEXT_IDAY_NEED_LV[(int)iCurLevel]), false);
            return;
        }

        // While either higher level's progress is still at chapter 1, switching up also needs that
        // level's sign flag.
        if (Role.Inst.m_HighestStageID[(int)EPuzzleLevel.Hard] == 1 
            || Role.Inst.m_HighestStageID[(int)EPuzzleLevel.Hero] == 1)                //如果打到困難或英雄
        {
            if (iCurLevel >= 1 && !Role.Inst.GetRDBFlag(SwitchLevelSigns[iCurLevel]))  //英雄模式時檢查困難flag
            {
                UIs.AddCenterMessage(Text.Get(Text_Check_Normal[iCurLevel]), false);
                return;
            }
        }


        // Opens the target level at its highest chapter, but never past the saved chapter.
        ushort iStageID = Role.Inst.m_HighestStageID[iCurLevel];
        if (iStageID > Setting.Inst.SaveStageID)
        { iStageID = Setting.Inst.SaveStageID; }
        this.InitPuzzlesData(iStageID, (EPuzzleLevel)iCurLevel);
        this.ResetScrollView();
    }
    /// <summary> 變換章節 </summary>
    public void OnClick_ChangeStage(GameObject iBtn = null, bool iIsShow = false)
    {
        // Called with no object, the clicked button drives the action and starts its cooldown;
        // called with an object, that object's name picks the direction and no cooldown starts.
        if (iBtn == null)
        { (UIButton.current).ColdDown(); }


        switch (iBtn == null ? (UIButton.current).name : iBtn.name)
        {
        case "Btn_PreStage":
            Role.Inst.m_CurStageID--;
            break;
        case "Btn_NextStage":
            //判斷是否正常關卡完成？且此關非普通章節時才判斷
            if (PuzzleLevel > EPuzzleLevel.Normal && !this.CheckNext((ushort)(Role.Inst.m_CurStageID + 1), (byte)(PuzzleLevel - 1)))
            {
                if (!iIsShow)   //不顯示提示時
                { UIs.AddCenterMessage(Text.Get(this.TEXT_IDAY_CHECKNEXT[(byte)this.PuzzleLevel]), false); }
                return;
            }

            //玩家等級必須到達一定等級才能進入下個章節
            ushort tmpValue = Data.Inst.WorldDataDic[(ushort)(Role.Inst.m_CurStageID + 1)].LevelLimit;
            if (Role.Inst.roleData.level < tmpValue)
            {
                D.Log("目前等級 = "+Role.Inst.roleData.level);
                if (!iIsShow)   //不顯示提示時
                { UIs.AddCenterMessage(string.Format(Text.Get(2123), tmpValue), false); }
                return;
            }

            if (PuzzleLevel == EPuzzleLevel.Normal)
            {
                
                if (!RMSGlobal.m_IsDownLoadAll)
                {
                    // On Normal, the package enum value equals the next chapter number. A missing
                    // package asks the player first, and the advance resumes in DLPackageFinish.
                    EBundlePackage iCheckPackage = (EBundlePackage)(Role.Inst.m_CurStageID + 1);
                    if (!RMSGlobal.IsDLPackage(iCheckPackage))
                    {
                        UIs.OpenUI<UICheckBox>(Text.Get(544), Text.Get(558), Text.Get(560), Text.Get(559), string.Empty, new UICheckBox.CheckCallback(Callback_DLResources), new EBundlePackage[] { iCheckPackage });
                        return;
                    }
                }
            }

            // Reaching the saved chapter boundary plays the transition instead, which advances the
            // chapter itself.
            if (this.CheckChangeStage(PuzzleLevel))
            {
                this.ChangeStage();
                return;
            }
            Role.Inst.m_CurStageID++;
            break;
        }
        // Both directions reload the chapter at the current level and snap the scroll view.
        m_EffectIndex = 0;
        InitPuzzlesData(Role.Inst.m_CurStageID, m_PuzzleLevel);
        
        this.ResetScrollView();
    }
    public void Callback_DLResources(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (iResult)
        {
        case UICheckBox.ECheckResult.True:
            // A confirm downloads the next chapter's package; a decline downloads the normal
            // package set. Both continue in DLPackageFinish.
            UIs.OpenUI<UIDLAssetsBundle>((EBundlePackage[])iParam, new UIDLAssetsBundle.Callback(this.DLPackageFinish), 560u, 547u);
            break;
        case UICheckBox.ECheckResult.False:
            UIs.OpenUI<UIDLAssetsBundle>(RMSGlobal.NormalPackage, new UIDLAssetsBundle.Callback(this.DLPackageFinish), 559u, 545u);
            break;
        }
    }
    private void DLPackageFinish()
    {
        // Repeats the tail of the next-chapter path after a download, but does not reset the
        // scroll view.
        if (CheckChangeStage(PuzzleLevel))
        {
            this.ChangeStage();
            return;
        }
        Role.Inst.m_CurStageID++;
        m_EffectIndex = 0;
        InitPuzzlesData(Role.Inst.m_CurStageID, m_PuzzleLevel);
    }

    /// <summary> 確認是否能進入下個章節 </summary>
    public bool CheckNext(ushort iStageID, byte iLevel)
    {
        
        if (Data.Inst.WorldDataDic.ContainsKey(iStageID))
        {
            // Builds the last puzzle ID for a level. Example: chapter 4 with 5 puzzles at level 1
            // gives 4001 + 50 + 1 = 4052. A missing chapter, a missing stage or an unset stage
            // flag all return false.
            ushort iLastStageID = (ushort)(iStageID * 1000 + 1);
            iLastStageID += (ushort)(Data.Inst.WorldDataDic[iStageID].StageCount * 10);
            iLastStageID += (ushort)iLevel;
            if (Data.Inst.stageData.ContainsKey(iLastStageID))
            {
                StageData data = Data.Inst.stageData[iLastStageID];
                //判斷就算過且通關？檢查 flag
                if (!Role.Inst.GetRDBFlag(data.m_StageSign))
                { return false; }
            }
            else
            { return false; }
        }
        else
        { return false; }

        return true;
    }
    /// <summary>
    /// 切換章節開始
    /// </summary>
    void ChangeStage()
    {
        // Moves the saved chapter up to the highest Normal chapter, so CheckChangeStage and Init's
        // redirect stop matching until progress moves ahead again.
        Setting.Inst.SaveStageID = Role.Inst.m_HighestStageID[(int)EPuzzleLevel.Normal];
        m_ChangeStageObj.SetActive(true);
        m_Effect_Ink.SetActive(true);
        m_TweenA.Play();
        // Starts a timed chain: title after 0.8 s, stage name 1 s later, fade-out 1.35 s after
        // that, and the end 1.5 s later.
        Invoke("InvokeKeyIn_Title", 0.8f);
        UIs.GetUI<UIMain_interface>().LocalPostion(new Vector3(0f, 70f, 0f));
        UIs.CloseUI<UIChat>();
    }
    /// <summary> 章節名稱顯示 </summary>
    void InvokeKeyIn_Title()
    {
        CancelInvoke("InvokeKeyIn");
        // The title shows the next chapter's name, or chapter 1 during the opening transition.
        // When the current chapter is not below the chapter count, nothing further is scheduled.
        if (Role.Inst.m_CurStageID < Data.Inst.WorldDataDic.Count)
        {
            ushort rID = (ushort)(Role.Inst.m_CurStageID + 1);
            if (m_IsFirst) { rID = 1; }
            WorldData data = Data.Inst.WorldDataDic[rID];

            m_Label_ChangeTitle.text = Text.Get(data.ChaptersStr);
            m_Label_ChangeTitle.GetComponent<TweenAlpha>().Play();
            Invoke("InvokeKeyIn_Stage", 1f);
        }
    }
    /// <summary> 小章節名稱顯示 </summary>
    void InvokeKeyIn_Stage()
    {
        CancelInvoke("InvokeKeyIn_Stage");
        if (Role.Inst.m_CurStageID < Data.Inst.WorldDataDic.Count)
        {
            ushort rID = (ushort)(Role.Inst.m_CurStageID + 1);
            if (m_IsFirst) { rID = 1; }
            WorldData data = Data.Inst.WorldDataDic[rID];

            m_Label_ChangeStage.text = Text.Get(data.AreaName);
            m_Label_ChangeStage.GetComponent<TweenAlpha>().Play();
            Invoke("InvokeFadeOut", 1.35f);
            
            // The chapter data is swapped here, while the overlay is fully shown.
            if (!m_IsFirst)
            {
                Role.Inst.m_CurStageID++;
                m_EffectIndex = 0;
                InitPuzzlesData(Role.Inst.m_CurStageID, m_PuzzleLevel);
            }
            else
            {
                Extension.SetActive(Extension.FindChild(this.gameObject, "Contents"), true); //顯示章節內容
                Extension.SetActive(Extension.FindChild(this.gameObject, "BackplaneObject2"), true);//顯示章節名稱
                InitPuzzlesData(1, EPuzzleLevel.Normal);
            }

            this.ResetScrollView();
        }
    }
    /// <summary> Fade out </summary>
    void InvokeFadeOut()
    {
        CancelInvoke("InvokeFadeOut");
        m_TweenA.PlayReverse();
        m_Label_ChangeTitle.GetComponent<TweenAlpha>().PlayReverse();
        m_Label_ChangeStage.GetComponent<TweenAlpha>().PlayReverse();
        // Waits for the reverse fades before hiding the overlay and restoring the chat and
        // interface position.
        Invoke("InvokeEnd", 1.5f);
    }
    void InvokeEnd()
    {
        m_ChangeStageObj.SetActive(false);
        m_Effect_Ink.SetActive(false);
        UIs.GetUI<UIMain_interface>().LocalPostion(Vector3.zero);

        UIs.OpenUI<UIChat>();

        // Runs the dialogue and guide check that Init deferred during the opening transition.
        if (m_IsFirst)
            this.CheckDialog();
    }

    /// <summary> 快速進入頁面 [過場] </summary>
    public void OnClick_QuickGo()
    {
        // Button names "Btn_0" to "Btn_3" map to the four quick-open screens.
        switch ((UIButton.current).name)
        {
        case "Btn_0": UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIBag); break;
        case "Btn_1": UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIRoleMoreInfo_Equipment); break;
        case "Btn_2": UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMysteryScroll); break;
        case "Btn_3": UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMyRoles_List); break;
        }
    }
    /// <summary> 檢查要不要顯示紅點 </summary>
    public void CheckRedDot()
    {
        RedDotMessage.Inst.SetRedDot(m_RedDotAy[0], ERedDotInfo.Bag);
        RedDotMessage.Inst.SetRedDot(m_RedDotAy[1], ERedDotInfo.Equipment);
        RedDotMessage.Inst.SetRedDot(m_RedDotAy[3], ERedDotInfo.MainWarrior);
        RedDotMessage.Inst.SetRedDot(m_RedDotAy[3], ERedDotInfo.MainUIWarrior);
    }

    private void UpdateWorldMap()
    {
        WorldMapFunction.Inst.Show_NewRandomEventMessage();
        this.UpdateWorldMapRedDot();
    }
    private void UpdateWorldMapRedDot()
    {
        CancelInvoke(InvokeNameStr_RedDotTick);
        // Polls at once and then every second until the screen closes or this method runs again;
        // cancelling first avoids stacking repeats.
        InvokeRepeating(InvokeNameStr_RedDotTick, 0, 1f);
    }
    private void Repeat_RedDotTick()
    {
        m_HasRandomEvent = WorldMap.Inst.Query_HasAnyOpenEvent(out m_OpenEventData);
        m_IsWorldBossStart = BloodyOctagonSetting.Inst.Query_IsBloodyOctagonStart() && WorldMap.Inst.Query_CanEnterWorldBossFight();
        // Either an open random event or a running world boss that can be entered lights the map's
        // red dot and particles.
        bool openRedDot = (m_HasRandomEvent || m_IsWorldBossStart);
        m_WorldMapRedDot.SetActive(openRedDot);
        m_WorldMapParticle.SetActive(openRedDot);
    }

    /// <summary>
    /// //判斷目前難度打到哪裡？若有打的話順便切換到目標難度
    /// </summary>
    private EPuzzleLevel Query_PuzzleDiffucult(ushort iStageID)
    {
        EPuzzleLevel value = EPuzzleLevel.Normal;
        // Returns the highest level whose progress reaches the chapter, but stops early once the
        // result matches the current level. Example: chapter 5, progress [10, 8, 2], current Hero
        // gives Hard; with current Normal it stops at Normal.
        for (byte i = 0; i <= (byte)EPuzzleLevel.Hero; i++)
        {
            bool tmp = iStageID <= Role.Inst.m_HighestStageID[i];
            if (tmp)
            {
                value = (EPuzzleLevel)i;
            }
            if (value == m_PuzzleLevel)
            { break; }
        }
        return value;
    }
#endregion

#region      Public

    /// <summary> 進入的章節指定 (For UIMain)</summary>
    public void Set_EnterChapter(ushort iChapters)
    {
        // Needs a parameter array of at least one entry; the next Init takes the ushort branch
        // with this chapter.
        this.m_ParamList[0] = iChapters;
    }

    /// <summary>
    /// 檢查玩家目前難度的流程設定有沒有打到指定進度同類型難度的章節，沒有的話就切換到該難度章節
    /// </summary>
    /// <param name="iStageID">指定章節</param>
    /// <param name="iLevel">玩家目前難度</param>
    private void CheckStageIDProgress(ref ushort iStageID, EPuzzleLevel iLevel)
    {
        // Clamps a requested chapter to the level's progress and also makes it the current
        // chapter. Example: 7 requested with progress 4 gives 4.
        if (iStageID > Role.Inst.m_HighestStageID[(byte)iLevel])
        {
            iStageID = Role.Inst.m_HighestStageID[(byte)iLevel];
            Role.Inst.m_CurStageID = iStageID;
        }
    }
    #endregion
    
}
