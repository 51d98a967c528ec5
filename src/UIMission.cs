/*
 * Drives the daily mission screen. OnLoadComplete clones 30 mission rows and 8 score-reward tiles
 * from templates, wires row buttons, caches texts and builds m_MaxScore, the highest score per
 * mission Type2. Each opening reads an optional scroll flag and calls UpUIMissionData, which first
 * recomputes every daily entry's result in Sequence, then fills rows, tiles, receive button,
 * special missions and the progress bar, and unless m_ResetOrGoToOtherUI is set, scrolls to the
 * most relevant row. Button handlers send claim (11,51), reset (11,52) and score-reward (11,53)
 * packets or open other interfaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;




#region 每日任務 - UIMissionController

public class UIMission : UIController
{
    #region Serializable - 序列化欄位
    [SerializeField] private bool TestButton;   // Debug

    [SerializeField] private GameObject m_Object_Mission;   // 每日任務物件
    [SerializeField] private GameObject m_Object_SpecialReward;  // 積分獎勵物件
    [SerializeField] private UIGrid m_Grid_MissionObj;  // Grid - 每日任務物件
    [SerializeField] private UIGrid m_Grid_SpecialRewardObj; // Grid - 積分獎勵物件
    [SerializeField] private UILabel m_Label_SpecialFraction;   // UILabel - 積分獎勵的積分值
    [SerializeField] private UILabel m_Label_TotalFraction; // UILabel - 累積積分值
    [SerializeField] private UILabel m_Label_Title;   // UILabel - 左上Title
    [SerializeField] private UILabel m_Label_prompt;   // UILabel - 左上補充說明
    [SerializeField] private UILabel[] m_Label_SpecialMission = new UILabel[3];   // 特別任務名稱
    [SerializeField] private UISprite[] m_Sprite_SpecialMission = new UISprite[3];   // 特別任務完成

    [SerializeField] private UISprite m_Sprite_RedLine; // 每日任務進度條
    [SerializeField] private UILabel m_Label_Surplus; // 剩餘任務數量
    [SerializeField] private UILabel m_Label_Cost;  // Tips - 刷新提示        
    [SerializeField] private UIPanel m_Panel_Mission;   // Panel - 每日任務
    [SerializeField] private GameObject m_Object_Backplane; // 背景

    [SerializeField] private UISprite m_UISprite_Receive;   // 領獎按鈕圖片
    [SerializeField] private UIButton m_UIButton_Receive;   // 領獎按鈕
    #endregion

    // 傳遞給每日任務物件的陣列
    private MMissionElement[] m_MissionObj;
    // 傳遞給積分獎勵物件的陣列
    private MMissionSpecialElement[] m_SpecialObj;
    // 每次顯示的剩餘任務
    private string m_MissionSurplus;
    // 每次刷新的金額
    private string m_ResetPrice;
    // 消耗的次數
    private string m_ResetCont;
    // 每日任務刷新索引
    private int m_Index;
    /// <summary>
    /// 開啟UI時，是否強制滑動到任務區塊
    /// </summary>
    public bool m_PanelToTop;
    /// <summary>
    // 判斷Key鍵
    /// </summary>
    public struct Record
    {
        /// <summary>
        /// Highest Fraction seen for one Type2 value.
        /// </summary>
        public byte MaxScore;
        /// <summary>
        /// FlagId of the first mission seen with that Type2; a higher score found later does not
        /// change it.
        /// </summary>
        public ushort FlagId;
    }
    /// <summary>
    /// Keyed by Type2; only nonzero Type2 values are added, so a row's Type must be one of them
    /// before it is looked up.
    /// </summary>
    public Dictionary<byte, Record> m_MaxScore;
    /// <summary>
    /// 重製任務旗標 或是 去往其他UI
    /// </summary>
    public static bool m_ResetOrGoToOtherUI;

    public string m_str = "輸入數值";

    #region override

    /// <summary>
    /// Runs once after loading; the clones made here are reused by every later refresh.
    /// </summary>
    protected override void OnLoadComplete()
    {
        m_PanelToTop = true;
        // 修改icon擺放位置 - 右下角
        GameObject obj = UIs.GetUI<UIFrame>().GetItemFrameObj();
        // The shared item frame is placed where the template's reward icon sits and scaled to 0.8.
        obj.transform.parent = m_Object_Mission.GetComponent<MMissionElement>().Sprite_RewardIcon.transform.parent;
        obj.transform.localPosition = m_Object_Mission.GetComponent<MMissionElement>().Sprite_RewardIcon.transform.localPosition;
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        obj.SetActive(true);
        
        // 給予ItemFrame
        m_Object_Mission.GetComponent<MMissionElement>().ItemFrame_Reward = obj.GetComponent<UIItemFrame>();

        // 將原本物件設為false - (配成icon)
        m_Object_Mission.GetComponent<MMissionElement>().Sprite_RewardIcon.SetActive(false);

        // 每日任務物件 - 初始化
        m_MissionObj = new MMissionElement[30];
        // Each clone copies the template's parent, position and scale, and is named Bin_0 to
        // Bin_29; the grid lays them out afterwards.
        for (int i = 0; i < m_MissionObj.Length; i++)
        {
            // 複製
            obj = (GameObject)Instantiate(m_Object_Mission, m_Object_Mission.transform.position, m_Object_Mission.transform.rotation);
            // 設定父子關係
            obj.transform.parent = m_Object_Mission.transform.parent;
            // 參考原本物件的Position
            obj.transform.localPosition = m_Object_Mission.transform.localPosition;
            // 參考原本物件的Scale
            obj.transform.localScale = m_Object_Mission.transform.localScale;
            // 物件名稱 ex: Bin_XX
            obj.name = "Bin_" + i;
            // 獎勵物件序列轉換
            m_MissionObj[i] = obj.GetComponent<MMissionElement>();

            // 監聽 OnClick - 刷新Button
            UIEventListener listener = UIEventListener.Get(m_MissionObj[i].Button_Reset);
            // All rows share the same handlers, which find the row by comparing the clicked
            // object.
            listener.onClick = OnClickReset;
            // 監聽 OnClick - 前往/領獎Button
            listener = UIEventListener.Get(m_MissionObj[i].Butto_LinkOrReward);
            listener.onClick = OnClickLinkOrReward;

            // 監聽 OnClick - 開啟Hint
            m_MissionObj[i].Hint_RewqrdIcon.GetComponent<UIEventListener>().onClick = OnClickShowHint;
        }
        // 傳遞結束後將物件關閉
        m_Object_Mission.SetActive(false);
        // 為了斷開重疊到另一個物件, Grid有開到Mission , 才會使Special物件擺放正常
        m_Grid_MissionObj.enabled = true;

        // 積分獎勵物件 - 初始化
        m_SpecialObj = new MMissionSpecialElement[8];
        // Eight tiles named ranking_0 to ranking_7; UpUIMissionData fills them in dictionary order
        // of the reward missions.
        for (int i = 0; i < m_SpecialObj.Length; i++)
        {
            obj = (GameObject)Instantiate(m_Object_SpecialReward, m_Object_SpecialReward.transform.position, m_Object_SpecialReward.transform.rotation);
            obj.transform.parent = m_Object_SpecialReward.transform.parent;
            obj.transform.localPosition = m_Object_SpecialReward.transform.localPosition;
            obj.transform.localScale = m_Object_SpecialReward.transform.localScale;
            obj.name = "ranking_" + i;

            m_SpecialObj[i] = obj.GetComponent<MMissionSpecialElement>();
        }
        // The template is hidden and the grid enabled so it lays out the clones.
        m_Object_SpecialReward.SetActive(false);        
        m_Grid_SpecialRewardObj.enabled = true;

        // 從Mall拿出刷新價格
        // If the key is missing, the price label shows 0.
        m_ResetPrice = string.Format(Text.Get(550044u), Singleton<Mall>.Inst.GetUIConsumerNextPrice(EUISell.BuyMissionReset));
        // 刷新價格描述
        m_ResetCont = Text.Get(550048u);
        // 每次顯示的剩餘任務
        m_MissionSurplus = Text.Get(550045u);

        // 紀錄各別任務的最大分數 - 因為這些任務同屬於一種類型
        byte type, maxScore;
        ushort flagId;
        Record Regsiter;
        byte AnnounceCount = 0;
        // Rebuilt from scratch on each load.
        m_MaxScore = new Dictionary<byte, Record>();        
        foreach (MissionData data in Singleton<Data>.Inst.missionData.Values)
        {
            // 判斷類型        ex: 登入(1), 商店(3), ...
            if (data.Type2 != 0)
            {
                type = data.Type2;          // 每日任務類型為byte
                maxScore = data.Fraction;   // 分數
                flagId = data.FlagId;  // 取得旗標

                // Keeps the highest Fraction per type: Type2 3 with Fractions 5, 10 and 8 ends
                // with MaxScore 10.
                if (m_MaxScore.ContainsKey(type))
                {
                    m_MaxScore.TryGetValue(type, out Regsiter);
                    if (maxScore > Regsiter.MaxScore)
                    {
                        Regsiter.MaxScore = maxScore;
                        m_MaxScore[type] = Regsiter;                        
                    }
                }
                else
                {
                    Regsiter = new Record();
                    Regsiter.FlagId = flagId;
                    Regsiter.MaxScore = maxScore;                    
                    m_MaxScore.Add(type, Regsiter);                    
                }                
            }

            // 儲存該任務公告的物件
            if (AnnounceCount < Consts.Mission_RewardFlagId.Length)
                for (byte j = 0; j < Consts.Mission_RewardFlagId.Length; j++)
                {
                    // Missions whose FlagId is in Mission_RewardFlagId have their reward's first
                    // parameter and Fraction stored in the announce array, in the order found.
                    if (data.FlagId == Consts.Mission_RewardFlagId[j])
                    {
                        // 儲存每日任務內的公告ID
                        Mission.AnnounceData aData = new Mission.AnnounceData();
                        aData.RewardID = data.Reward.parameters[0];
                        aData.Fraction = data.Fraction;
                        Singleton<Mission>.Inst.GetAnnounceData[AnnounceCount] = aData;
                        AnnounceCount++;
                    }
                }
        }
    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);

        D.Log("開啟每日任務介面");

        // The first parameter, if any, sets whether to scroll to a row.
        if ( paramList.Length > 0 )
        {
            this.m_PanelToTop = (bool)paramList[0];
            // Overwritten in the caller's array so the same array passed again later does not
            // force the scroll.
            paramList[0] = false;
        }

        UpUIMissionData();

        Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson( ERGCheckKind.RGC_UI, 12, 0 );
    }
    
    protected override bool OnCloseUI(object[] paramList)
    {
        // Coming from the puzzle screen and not guided in from missions, closing clears the link
        // and reopens the puzzle if at most one interface is stacked.
        if (Singleton<Mission>.Inst.M_INUIName != EWhereToGuild.Mission &&
            Singleton<Mission>.Inst.m_UIName == ELinkUIName.UIPuzzle)
        {
            Singleton<Mission>.Inst.m_UIName = ELinkUIName.None;
            if (UIs.prevUIStackNum <= 1)
                UIs.OpenUI<UIPuzzle>(true);
        }
        D.Log("關閉每日任務物務");
        return base.OnCloseUI(paramList);
    }
    #endregion
    #region Methods
    /// <summary>
    /// Marks each daily entry Conform when it has a nonzero Condition and its progress reaches the
    /// required count, and Undone otherwise; the scroll and click handlers read this.
    /// </summary>
    private void Sequence()
    {
        for (int i = 0; i < Singleton<Mission>.Inst.GetDailyMissionData.Length; i++)
        {
            MissionData MData;
            Singleton<Data>.Inst.missionData.TryGetValue(Singleton<Mission>.Inst.GetDailyMissionData[i].DailyMission.Id, out MData);
            if (MData.Condition != 0 &&
                Singleton<Mission>.Inst.GetDailyMissionData[i].DailyMission.Number >= Singleton<Mission>.Inst.GetConditionNumber( MData.Condition, MData.Parametric ) )
            {
                Singleton<Mission>.Inst.GetDailyMissionData[i].Reward = Mission.EMissionResult.Conform;
            }
            else
                Singleton<Mission>.Inst.GetDailyMissionData[i].Reward = Mission.EMissionResult.Undone;
        }
    }
    
    private System.Collections.IEnumerator CheckSpringPanelStatus()
    {
        // The grid switches itself off once it has laid out its children, so waiting for that
        // means row positions are final.
        while (m_Grid_MissionObj.enabled)
        {
            yield return new WaitForSeconds(0.01f);
        }

        CheckPaneltoTop();
    }

    private enum eToTop
    {
        None = 0,
        Success = 1,
        Unsuccess = 2,
        Close = 3,
    }

    /// <summary>
    ///  判斷ScrollView滑到哪個位置
    /// </summary>
    private void CheckPaneltoTop()
    {
        // Picks a target row and sets the spring target so the list scrolls there.
        SpringPanel springPanel = m_Grid_MissionObj.GetComponent<SpringPanel>();

        Vector3 v;
        v = new Vector3();
        eToTop isType = eToTop.None;

        // 前17個對應到每日任務都只有17個 - 排序是依照每日任務的旗標順序來
        for (byte i = 0; i < 17; i++)
        {
            // Rows showing the second backplane have their flag set and are skipped.
            if (m_MissionObj[i].UISprite_Backplane2.gameObject.activeSelf) continue;

            switch (Singleton<Mission>.Inst.GetDailyMissionData[i].Reward)
            {
                // The first claimable row wins at once; the loop ends below.
                case Mission.EMissionResult.Conform:
                    v = m_MissionObj[i].transform.localPosition;
                    isType = eToTop.Success;
                    break;
                case Mission.EMissionResult.Undone:
                    MissionData md;
                    if (!Singleton<Data>.Inst.missionData.TryGetValue(Singleton<Mission>.Inst.GetDailyMissionData[i].DailyMission.Id, out md))                    
                    {
                        D.Log("查無此 key :" + Singleton<Mission>.Inst.GetDailyMissionData[i].DailyMission.Id);                        
                        break;
                    }

                    // An unlocked unfinished row replaces a level-locked pick but not an earlier
                    // unlocked one.
                    if (Singleton<Role>.Inst.roleData.level >= md.Level)
                    {
                        if(isType == eToTop.None || isType == eToTop.Close)
                        {
                            v = m_MissionObj[i].transform.localPosition;
                            isType = eToTop.Unsuccess;
                        }                                                                        
                    }
                    else
                    {
                        // A level-locked row is taken only if nothing was picked yet.
                        if (isType == eToTop.None)
                        {
                            v = m_MissionObj[i].transform.localPosition;
                            isType = eToTop.Close;
                        }
                    }
                    break;                
            }

            // Only a claimable row stops the scan; other picks can still be replaced by a later
            // claimable row.
            if (isType == eToTop.Success) break;
        }

        // 配成完成的，因為10次有可能全部都完成了
        if (isType == eToTop.None)
        {
            //找到最後一個往上位移
            v = new Vector3(m_Grid_MissionObj.transform.localPosition.x, 6f, m_Grid_MissionObj.transform.localPosition.z);
        }
        // The row's y is used as a positive offset: a row at y -240 gives a target y of 240.
        springPanel.target = new Vector3(v.x, DoAbs(v.y), v.z);
        m_PanelToTop = false;
        //當成ScrollView來使用
        springPanel.enabled = true;
    }

    //取絕對值
    private float DoAbs(float value)
    {
        // Returns the absolute value: -240 gives 240, 12 gives 12.
        return value < 0f ? -value : value;
    }

    /// <summary>
    /// 顯示每日任務物件Elements
    /// </summary>
    /// <returns></returns>
    public void UpUIMissionData()
    {
        // 確認條件
        Sequence();
        // 為了斷開重疊到另一個物件,  Gird有開到SpecialObjData , 才會讓Mission物件擺放正常    
        m_Grid_MissionObj.enabled = true;

        // A reset or link request sets the flag before asking the server, so the refresh that
        // follows keeps the current scroll; it is cleared on every call.
        if (!m_ResetOrGoToOtherUI)
        {
            CoroutineMgr.StartCoroutineEx(CheckSpringPanelStatus());
        }
        m_ResetOrGoToOtherUI = false;
        
        // 初始化
        Singleton<Mission>.Inst.SetSpecialReward = Mission.EMissionResult.Undone;

        // Refilled by TryGetValue for each row, then reused for the special mission.
        MissionData mData;

        // 剩餘任務數量
        byte _Count = (byte)(17 - Singleton<Mission>.Inst.GetCompleteCount);
        // 判斷是否剩餘的為0，如為0則代表已到200積分
        bool CheckCompleteCount = _Count > 0 ? false : true;
        // 每日任務積分分數
        m_Label_TotalFraction.text = Singleton<Mission>.Inst.GetScore.ToString();

        // 剩餘任務文字
        m_Label_Surplus.text = string.Format(
            Singleton<Mission>.Inst.InsertColorcode(m_MissionSurplus, EColorcode.Beige),
            Singleton<Mission>.Inst.InsertColorcode(_Count.ToString(), EColorcode.Blue_green)
        );

        // 刷新花費文字
        m_Label_Cost.text = Singleton<Mission>.Inst.GetRefreshCount < 1 ?
            Singleton<Mission>.Inst.InsertColorcode(m_ResetPrice, EColorcode.Beige) : string.Format(Singleton<Mission>.Inst.InsertColorcode(m_ResetCont, EColorcode.Beige),
            Singleton<Mission>.Inst.InsertColorcode(Singleton<Mission>.Inst.GetRefreshCount.ToString(), EColorcode.Blue_green));

        // 判斷積分是否已達到顯示
        if (!CheckCompleteCount)
        {
            // While missions remain the list is drawn at sorting order 11 with the backplane
            // hidden; with all 17 done it drops to 9 and shows the backplane with another prompt.
            m_Panel_Mission.sortingOrder = 11;
            m_Object_Backplane.SetActive(false);
            m_Label_prompt.text = Text.Get(550023u);
        }
        else
        {
            m_Panel_Mission.sortingOrder = 9;
            m_Object_Backplane.SetActive(true);
            m_Label_prompt.text = Text.Get(550057u);
        }

        // 開始為每日任務物件elements
        for (int i = 0; i < Singleton<Mission>.Inst.GetDailyMissionData.Length; i++)
        {
            // Entries with Id 0 hide their row; the daily data must have no more entries than the
            // 30 rows.
            if (Singleton<Mission>.Inst.GetDailyMissionData[i].DailyMission.Id == 0)
            {                
                m_MissionObj[i].Obj.SetActive(false);               
            }
            else
            {
                m_MissionObj[i].Obj.SetActive(true);
                Singleton<Data>.Inst.missionData.TryGetValue(Singleton<Mission>.Inst.GetDailyMissionData[i].DailyMission.Id, out mData);

                // 任務icon
                m_MissionObj[i].Sprite_MissionIcon.spriteName = mData.ICon;
                // 任務並分數
                m_MissionObj[i].Label_Fraction.text = mData.Fraction.ToString();
                // 取得任務數量
                uint _MissionCount = Singleton<Mission>.Inst.GetConditionNumber(mData.Condition, mData.Parametric);
                // 每日任務數量 - 是指已完成多少或當前為0
                m_MissionObj[i].Label_MissionCount.text = string.Format("{0}/{1}",
                    Singleton<Mission>.Inst.GetDailyMissionData[i].DailyMission.Number, _MissionCount);
                // 每日任務內容
                m_MissionObj[i].Label_MissionProject.text = string.Format(Singleton<Mission>.Inst.InsertColorcode(Text.Get(mData.Explanation), EColorcode.Beige),
                    Singleton<Mission>.Inst.InsertColorcode(_MissionCount.ToString(), EColorcode.Blue_green),
                    Singleton<Mission>.Inst.InsertColorcode(Singleton<Mission>.Inst.GetSpecialCont.ToString(),EColorcode.Blue_green)
                    );
                // 刷新按鈕
                m_MissionObj[i].Label_Reset.text = Text.Get(347u);
                // 前往/領取
                m_MissionObj[i].Label_LinkOrReward.text = Singleton<Mission>.Inst.GetDailyMissionData[i].DailyMission.Number >= _MissionCount ?    
                    Singleton<Mission>.Inst.InsertColorcode(Text.Get(349u), !CheckCompleteCount ? EColorcode.Green : EColorcode.Beige) :
                    Singleton<Mission>.Inst.InsertColorcode(Text.Get(346u), EColorcode.Beige);

                // 背板底圖
                m_MissionObj[i].UISprite_Backplane.spriteName = Singleton<Mission>.Inst.GetDailyMissionData[i].DailyMission.Number >= _MissionCount ? "button_007_D" : "button_007_N";

                // 判斷每日任務物件的數量是否有 大於或等於 所需任務物件的數量根據串表內的Vaule
                m_MissionObj[i].UISprite_Backplane.gameObject.transform.GetChild(0).SetActive
                    (Singleton<Mission>.Inst.GetDailyMissionData[i].DailyMission.Number >= _MissionCount ? true : false);

                // 任務獎勵Icon
                m_MissionObj[i].ItemFrame_Reward.SetCommonInfoItem(mData.Reward.itemId, true);

                // 獎勵ICON數量
                m_MissionObj[i].Label_Rewardnumber.text = string.Format("{0}{1}",
                    Singleton<Mission>.Inst.InsertColorcode("x", EColorcode.Beige),
                    Singleton<Mission>.Inst.InsertColorcode(mData.Reward.parameters[1].ToString(), EColorcode.Blue_green));

                m_MissionObj[i].UISprite_NEWMark.SetActive(false);



                # region 獎勵ICON數量條件判斷

                // 判斷是否有獎勵
                if (mData.Reward.kind != 0)
                {
                    m_MissionObj[i].ItemFrame_Reward.SetActive(true);
                    m_MissionObj[i].Label_Rewardnumber.enabled = true;
                }
                else
                {
                    m_MissionObj[i].ItemFrame_Reward.SetActive(false);
                    m_MissionObj[i].Label_Rewardnumber.enabled = false;
                }
                #endregion

                // 類型取得
                m_MissionObj[i].Type = mData.Type2;                

                // 判斷是否完成                
                if ( Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, mData.FlagId ) )
                {
                    m_MissionObj[i].UISprite_Backplane.SetActive(false);
                    m_MissionObj[i].UISprite_Backplane2.SetActive(true);
                }
                else
                {                    
                    m_MissionObj[i].UISprite_Backplane.SetActive(true);
                    m_MissionObj[i].UISprite_Backplane2.SetActive(false);
                }

                #region 判斷等級                
                m_MissionObj[i].Label_Live.text = string.Format("[ffb996]{0}[-]",  (string.Format(Text.Get(80048u), mData.Level)));

                // Below the required level, both buttons are hidden and the level text is shown.
                if ( Singleton<Role>.Inst.roleData.level < mData.Level )
                {

                    m_MissionObj[i].Button_Reset.SetActive(false);
                    m_MissionObj[i].Butto_LinkOrReward.SetActive(false);
                    m_MissionObj[i].Label_Live.SetActive(true);
                }
                else
                {
                    #region 碰到最大值時刷新按鈕要更改顏色並將Box關閉
                    // Button_Reset is deactivated for unlocked rows as well; the code below only
                    // sets its button state, collider and label.
                    m_MissionObj[i].Button_Reset.SetActive(false);

                    // The score is parsed back from the row label; a row already at its type's top
                    // score gets a greyed reset with no collider.
                    if (StringUtil.ToInt(m_MissionObj[i].Label_Fraction.text) == m_MaxScore[m_MissionObj[i].Type].MaxScore)
                    {
                        m_MissionObj[i].Button_Reset.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);     // 關閉物件的UIButton
                        m_MissionObj[i].Button_Reset.GetComponent<BoxCollider>().enabled = false;       // 將Collider關閉
                        m_MissionObj[i].Label_Reset.color = new Color32(122, 122, 122, 255);
                    }
                    else
                    {
                        MissionData md;
                        // The next Id is used as the mission a reset leads to, and its level
                        // decides whether reset is offered.
                        ushort ToNext = (ushort)(mData.Id + 1);
                        if (Singleton<Data>.Inst.missionData.ContainsKey(ToNext))
                        {
                            Singleton<Data>.Inst.missionData.TryGetValue(ToNext, out md);
                            // Lv未到開啟新的每日任務
                            if (Singleton<Role>.Inst.roleData.level < md.Level)
                            {
                                m_MissionObj[i].Button_Reset.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);     // 關閉物件的UIButton
                                m_MissionObj[i].Button_Reset.GetComponent<BoxCollider>().enabled = false;       // 將Collider關閉
                                m_MissionObj[i].Label_Reset.color = new Color32(122, 122, 122, 255);
                            }
                            // 可開啟新的每日任務
                            else
                            {
                                m_MissionObj[i].Button_Reset.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
                                m_MissionObj[i].Button_Reset.GetComponent<BoxCollider>().enabled = true;
                                m_MissionObj[i].Label_Reset.text = Text.Get(347u);
                                m_MissionObj[i].Label_Reset.color = new Color32(255, 255, 255, 255);
                            }
                        }
                        else
                        {
                            D.Log("Error!! No missionData index");
                        }
                    }
                    #endregion

                    m_MissionObj[i].Butto_LinkOrReward.SetActive(true);                        
                    m_MissionObj[i].Label_Live.SetActive(false);
                }
                #endregion
            }
        }

        

        #region  每日積分任務獎勵
        // Tile index, advanced for every reward mission found.
        int NewCount = 0;
        foreach (MissionData md in Singleton<Data>.Inst.missionData.Values)
        {
            // 判斷是否為獎勵 non獎勵段
            if (md.Sort != EMissionSort.Reward) continue;
            
            // 防呆
            if (m_SpecialObj[NewCount] != null)
            {
                // 獎勵取得
                m_SpecialObj[NewCount].RewardData = md.Reward;

                // 特別任務或是每日任務的積分icon
                // 因每個積分任務的圖片都不同，所以要透過index加上icon來判斷
                m_SpecialObj[NewCount].Sprite_ObjIcon.spriteName = Singleton<Data>.Inst.itemData[md.Reward.itemId].icon.ToString();
                // 積分獎勵名子
                m_SpecialObj[NewCount].Label_ObjName.text = string.Format("{0}{1}{2}",
                    Singleton<Mission>.Inst.InsertColorcode(md.Reward),
                    Singleton<Mission>.Inst.InsertColorcode("x",EColorcode.Beige),
                    Singleton<Mission>.Inst.InsertColorcode(md.Reward.parameters[1].ToString(), EColorcode.Blue_green));
                // 特別任務數量
                m_SpecialObj[NewCount].Label_Fraction.text = md.Fraction.ToString();

                // 判斷領取 - 如等於 - 領取
                if (md.Fraction <= Singleton<Mission>.Inst.GetScore)
                {
                    // 判斷是否有點擊過該積分獎勵                   
                    if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, md.FlagId))
                    {
                        m_SpecialObj[NewCount].Label_ObjName.text = string.Format("{0}{1}{2}",
                   Singleton<Mission>.Inst.InsertColorcode(md.Reward),
                   Singleton<Mission>.Inst.InsertColorcode("x", EColorcode.Beige),
                   Singleton<Mission>.Inst.InsertColorcode(md.Reward.parameters[1].ToString(), EColorcode.Blue_green));
                        m_SpecialObj[NewCount].Sprite_BackgroundColor_1.color = new Color(0.07843138f, 0.05882353f, 0.03529412f);
                        m_SpecialObj[NewCount].Sprite_BackgroundColor_2.color = new Color(0.07843138f, 0.05882353f, 0.03529412f);
                        m_SpecialObj[NewCount].Label_Fraction.color = new Color(0.4509804f, 0.4509804f, 0.4431373f);

                        // 判斷狀態                        
                        m_SpecialObj[NewCount].Status = MMissionSpecialElement.RewardStatus.Complete;
                    }
                    else
                    {
                        m_SpecialObj[NewCount].Label_ObjName.text = string.Format("{0}{1}{2}",
                  Singleton<Mission>.Inst.InsertColorcode(md.Reward),
                  Singleton<Mission>.Inst.InsertColorcode("x", EColorcode.Beige),
                  Singleton<Mission>.Inst.InsertColorcode(md.Reward.parameters[1].ToString(), EColorcode.Red));
                        m_SpecialObj[NewCount].Sprite_BackgroundColor_1.color = new Color(0.2862745f, 0.6156863f, 0.5568628f);
                        m_SpecialObj[NewCount].Sprite_BackgroundColor_2.color = new Color(0.2862745f, 0.6156863f, 0.5568628f);
                        m_SpecialObj[NewCount].Label_Fraction.color = new Color(0.09019608f, 0.07843138f, 0.04705882f);
                        Singleton<Mission>.Inst.SetSpecialReward = Mission.EMissionResult.Conform;

                        // 判斷狀態                        
                        m_SpecialObj[NewCount].Status = MMissionSpecialElement.RewardStatus.Conform;
                    }
                }
                else
                {
                    // Score not reached: default brown colours with Undone status.
                    m_SpecialObj[NewCount].Label_ObjName.text = string.Format("{0}{1}{2}",
                 Singleton<Mission>.Inst.InsertColorcode(md.Reward),
                 Singleton<Mission>.Inst.InsertColorcode("x", EColorcode.Beige),
                 Singleton<Mission>.Inst.InsertColorcode(md.Reward.parameters[1].ToString(), EColorcode.Blue_green));
                    m_SpecialObj[NewCount].Sprite_BackgroundColor_1.color = new Color(0.2666667f, 0.2156863f, 0.1254902f);
                    m_SpecialObj[NewCount].Sprite_BackgroundColor_2.color = new Color(0.2666667f, 0.2156863f, 0.1254902f);
                    m_SpecialObj[NewCount].Label_Fraction.color = new Color(0.09019608f, 0.07843138f, 0.04705882f);

                    // 判斷狀態
                    m_SpecialObj[NewCount].Status = MMissionSpecialElement.RewardStatus.Undone;    
                }
                // 修改預設顏色
                if (m_SpecialObj[NewCount].Sprite_BackgroundColor_1.GetComponent<TweenColor>())
                    m_SpecialObj[NewCount].Sprite_BackgroundColor_1.GetComponent<UIButton>().defaultColor = m_SpecialObj[NewCount].Sprite_BackgroundColor_1.GetComponent<UISprite>().color;
            }
            else
            {
                D.Log("Error:積分獎勵的物件 小於 資料筆數");
            }
            NewCount++;
        }
        // Reset so the count starts from zero next time.
        NewCount = 0;
        #endregion

        #region 檢查是否有積分獎勵                
        // Lights the receive button only when at least one tile was claimable.
        if (Singleton<Mission>.Inst.GetSpecialReward == Mission.EMissionResult.Conform)
        {
            m_UISprite_Receive.spriteName = "button_005_N";
        }
        else
        {
            m_UISprite_Receive.spriteName = "button_4or5_D";
        }
        // Hover and normal sprites match, so hovering does not change the button's look.
        m_UIButton_Receive.hoverSprite = m_UISprite_Receive.spriteName;
        m_UIButton_Receive.normalSprite = m_UISprite_Receive.spriteName;        
        #endregion

        #region 特別任務
        Singleton<Data>.Inst.missionData.TryGetValue(Singleton<Mission>.Inst.GetSpecialMission.Id, out mData);
        // 特別任務 - 積分
        m_Label_SpecialFraction.text = mData.Fraction.ToString();

        // Three special mission lines; an entry with Type 0 hides its line.
        for (int i = 0; i < 3; i++)
        {
            if (Singleton<Mission>.Inst.GetSpecialMission._Data[i].Type != 0)
            {      // 確認每個數值 EMissionSpecialType
                // The first mission with a matching Type supplies the name, shown as 1.name,
                // 2.name, 3.name.
                foreach (MissionData md in Singleton<Data>.Inst.missionData.Values)
                {
                    if (Singleton<Mission>.Inst.GetSpecialMission._Data[i].Type == md.Type)
                    {

                        m_Label_SpecialMission[i].text = string.Format("{0}.{1}", i + 1, Text.Get(md.Name));
                        // Nonzero Result turns the line yellow, and only Result 2 shows the done
                        // mark.
                        if (Singleton<Mission>.Inst.GetSpecialMission._Data[i].Result != 0)
                        {
                            m_Label_SpecialMission[i].color = new Color(0.9725490f, 0.9254902f, 0.4f);
                            if (Singleton<Mission>.Inst.GetSpecialMission._Data[i].Result == 2)
                            {
                                m_Sprite_SpecialMission[i].SetActive(true);
                            }
                            else
                            {
                                m_Sprite_SpecialMission[i].SetActive(false);
                            }
                        }
                        else
                        {
                            m_Label_SpecialMission[i].color = new Color(0.4509804f, 0.4509804f, 0.4431373f);
                            m_Sprite_SpecialMission[i].SetActive(false);
                        }

                        m_Label_SpecialMission[i].SetActive(true);
                        break;
                    }
                }
            }
            else
            {
                m_Label_SpecialMission[i].SetActive(false);
            }
        }
        #endregion

        #region  每日任務 - 達成進度條
        // 先將1除於N string UIProgress                                                    
        float nMath = (float)1 / m_SpecialObj.Length;
        // Each tile owns an equal share of the bar, nMath = 1/8 = 0.125, filled in proportion to
        // its score span.
        ushort specialScore;
        // 開始加上超過的積分
        for (int i = m_SpecialObj.Length - 1; i >= 0; i--)
        {
            // 判斷是否超過最大值 
            if (i < m_SpecialObj.Length - 1 && i != 0)
            {
                // 紅線取得獎勵物件裡的積分                        
                specialScore = (ushort)(StringUtil.ToInt(m_SpecialObj[i + 1].Label_Fraction.text) - StringUtil.ToInt(m_SpecialObj[i].Label_Fraction.text));
            }
            else
            {
                // The last and first tiles use their own score as span; the others use the gap to
                // the next tile.
                specialScore = (ushort)StringUtil.ToInt(m_SpecialObj[i].Label_Fraction.text);
            }

            // Bar fill per score point within the span.
            float UIMath = nMath / specialScore;

            // 判斷是否為0 為了怕有超過會與上一個數值相減
            if (Singleton<Mission>.Inst.GetScore >= (ushort)StringUtil.ToInt(m_SpecialObj[i].Label_Fraction.text))
            {
                // 並運算                       
                m_Sprite_RedLine.fillAmount = nMath * (i + 1) + (UIMath * (Singleton<Mission>.Inst.GetScore - (ushort)StringUtil.ToInt(m_SpecialObj[i].Label_Fraction.text)));
                // Leaves UpUIMissionData, so any step added after this block would be skipped once
                // the score reaches a tile.
                return;
            }
            else
            {
                // 將除出來的數值乘上該次積分
                m_Sprite_RedLine.fillAmount = UIMath * Singleton<Mission>.Inst.GetScore;
            }
        }
        #endregion
    }


    // <summary>
    /// 關閉 - OnClickEvent
    /// </summary>
    public void OnClickCloseUI()
    {
        // 關閉UI
        UIs.CloseUI<UIMission>();
        // 將UIName調置初始值
        Singleton<Mission>.Inst.m_UIName = ELinkUIName.None;
    }

    /// <summary>
    /// OnClick - 前往/獲取
    /// </summary>
    /// <param name="iGo"></param>
    public void OnClickLinkOrReward(GameObject iGo)
    {
        // The row index is found by matching the clicked button.
        D.Log("前往/領獎");

        // 蒐尋前往/獲取 ，補齊自身Index
        for (int i = 0; i < m_MissionObj.Length; i++)
        {
            if (iGo == m_MissionObj[i].Butto_LinkOrReward)
            {
                // Undone opens the mission's linked interface; any other result sends a claim for
                // the entry's mission index.
                if (Singleton<Mission>.Inst.GetDailyMissionData[i].Reward == Mission.EMissionResult.Undone)
                {
                    MissionData md;
                    Singleton<Data>.Inst.missionData.TryGetValue(Singleton<Mission>.Inst.GetDailyMissionData[i].DailyMission.Id, out md);
                    Singleton<UILink>.Inst.OpenUI(md.GoUI, false, EWhereToGuild.Mission);
                    return;
                }
                else
                {
                    D.Log("這是第[" + i + "]個前往/領獎按鈕 , 領獎的任務索引:" + Singleton<Mission>.Inst.GetDailyMissionData[i].index);
                    Packet packet = new Packet();
                    // 任務索引
                    packet.Add((byte)Singleton<Mission>.Inst.GetDailyMissionData[i].index);
                    // The server reply is expected to refresh the screen; nothing is updated here.
                    ClientSocket.Send(11, 51, packet);                   
                    return;
                }
            }
        }
    }

    public void OnClickReset(GameObject iGo)
    {
        D.Log("刷新任務");

        // 蒐尋刷新按鈕 ，補齊自身Index
        for (int i = 0; i < m_MissionObj.Length; i++)
        {
            if (iGo == m_MissionObj[i].Button_Reset)
            {

                D.Log("這是第[" + i + "]個刷新按鈕 , C:11_52 刷新的任務索引:["+ Singleton<Mission>.Inst.GetDailyMissionData[i].index+ "]");

                // Reset is only requested while the row's score is below its type's maximum; at
                // the maximum a centre message is shown instead.
                if (StringUtil.ToInt(m_MissionObj[i].Label_Fraction.text) < m_MaxScore[m_MissionObj[i].Type].MaxScore)
                {
                    StartReset(Singleton<Mission>.Inst.GetDailyMissionData[i].index);
                    return;
                }
                else
                {
                    // 文字顯示
                    UIs.AddCenterMessage(Text.Get(550290u), false);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 開啟重置小視窗
    /// </summary>
    /// <param name="iGo"></param>
    private void StartReset(int iIndex)
    {                
        // With no free refreshes left, a reset is bought; under 5 cash a box offers to go to
        // deposit, handled by Store.
        if (Singleton<Mission>.Inst.GetRefreshCount < 1)
        {
            if (Singleton<Role>.Inst.roleData.cash < 5)
            {
                UIs.OpenUI<UICheckBox>(Text.Get(348u), Text.Get(550007u), Text.Get(139), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(this.Store));                
            }
            else
            {
                // The mission index travels as the consumer parameter.
                UIConsumerParams[] consumerParams = new UIConsumerParams[]{ new UIConsumerParams((uint)iIndex, 0)};
                m_ResetOrGoToOtherUI = true;
                Singleton<Mall>.Inst.Send_UIConsume(EUISell.BuyMissionReset, 1, 0, consumerParams);
            }
            return;
        }
        else
        {
            Packet pPacket = new Packet();
            pPacket.Add((byte)iIndex);
            // Set before sending so the refresh that follows keeps the scroll position.
            m_ResetOrGoToOtherUI = true;
            ClientSocket.Send(11, 52, pPacket);            
        }        
    }

    /// <summary>
    /// OnClick - 領取 - SpecialReward
    /// </summary>
    public void OnClickSpecialReward()
    {
        D.Log("領取積分");
        // 狀態判斷   
        if (Singleton<Mission>.Inst.GetSpecialReward == Mission.EMissionResult.Conform)
        {
            ClientSocket.Send(11, 53, true, true);
            D.Log("Client Send[11,53] To Server");
        }
    }

    /// <summary>
    /// 特別獎勵物件切換顏色
    /// </summary>
    /// <param name="iGo"></param>
    public void ChangeColor(GameObject iGo)
    {
        // The clicked tile gets the highlight colour; every other tile gets back the colour of its
        // Status, matching UpUIMissionData.
        for (int i = 0; i < m_SpecialObj.Length; i++)
        {
            // 判斷目前所點擊物件序號
            if (iGo == m_SpecialObj[i].Obj)
            {
                // 目前所點擊的顏色            
                m_SpecialObj[i].Sprite_BackgroundColor_1.GetComponent<UISprite>().color = new Color(0.7176471f, 0.6392157f, 0.4823529f);

            }
            else
            {
                // 當圖片為 領獎 的顏色
                if (m_SpecialObj[i].Status == MMissionSpecialElement.RewardStatus.Conform)
                {
                    m_SpecialObj[i].Sprite_BackgroundColor_1.GetComponent<UISprite>().color = new Color(0.2862745f, 0.6156863f, 0.5568628f);
                }
                // 當圖片狀態為 已領取 顏色
                else if (m_SpecialObj[i].Status == MMissionSpecialElement.RewardStatus.Complete)
                {
                    m_SpecialObj[i].Sprite_BackgroundColor_1.GetComponent<UISprite>().color = new Color(0.07843138f, 0.05882353f, 0.03529412f);
                }
                // 當圖片狀態為 前往 的顏色
                else
                {
                    m_SpecialObj[i].Sprite_BackgroundColor_1.GetComponent<UISprite>().color = new Color(0.2666667f, 0.2156863f, 0.1254902f);  // 原來顏色
                }
            }
        }
    }

    /// <summary>
    /// 點擊則顯示物品hint
    /// </summary>
    public void OnClickShowHint(GameObject iGo)
    {     
        D.Log("顯示獎勵Hint");

        // Sized for the tiles; filled only in the tile branch.
        BoxCollider[] tempCollider = new BoxCollider[m_SpecialObj.Length];

        // While the 0.3 s wait runs, all clicks are ignored.
        if (!CheckWaiting)
        {
            // 每日任務 - 點擊則顯示應獎勵 - 不做Cookdown
            if (iGo.GetComponent<MMissionElement>())
            {
                D.Log("MMissionElement");
                // 判斷目前點擊是第幾則
                for (int i = 0; i < m_MissionObj.Length; i++)
                {
                    // Opens the reward hint of the daily row whose hint object was clicked.
                    if (iGo == m_MissionObj[i].Hint_RewqrdIcon)
                    {
                        MissionData mData;
                        Singleton<Data>.Inst.missionData.TryGetValue(Singleton<Mission>.Inst.GetDailyMissionData[i].DailyMission.Id, out mData);
                        D.Log("這是第[" + i + "]個Icon , RewardID[" + mData.Reward.itemId + "]");
                        UIs.current.OpenPropsHint(iGo, mData.Reward.itemId);
                    }
                }
            }
            // 積分物件 - 點擊cookdown
            if (iGo.GetComponent<MMissionSpecialElement>())
            {
                D.Log("MMissionSpecialElement");
                // Every tile's collider is switched off and collected so all can be switched back
                // on together.
                for (int i = 0; i < m_SpecialObj.Length; i++)
                {
                    // cookdwon
                    CheckWaiting = true;
                    // 為了防止在cookdown時點擊獎勵時階段，將collider關閉手指為T型
                    m_SpecialObj[i].Collider.enabled = false;
                    // 暫時放在陣列內
                    tempCollider[i] = m_SpecialObj[i].Collider;

                    // 判斷目前點擊是第幾則
                    if (iGo == m_SpecialObj[i].Obj)
                    {
                        D.Log("這是第[" + i + "]個獎勵 , ItemID[" + m_SpecialObj[i].RewardData.itemId + "]");
                        UIs.current.OpenPropsHint(m_SpecialObj[i].Sprite_BackgroundColor_1.gameObject, m_SpecialObj[i].RewardData.itemId);
                    }
                }

                // 開始判斷
                CoroutineMgr.StartCoroutineEx(WaitTime());
                // 將數值still回去
                CoroutineMgr.StartCoroutineEx(SwitchCollider(tempCollider));
            }
        }
        else
        {
            D.Log("Click_CDing...");
        }
    }


    /// <summary>
    /// True during the 0.3 s after a tile hint is opened.
    /// </summary>
    private bool CheckWaiting = false;
    private IEnumerator WaitTime()
    {
        yield return new WaitForSeconds(0.3f);
        CheckWaiting = false;
    }

    /// <summary>
    /// 展現Cookdown階段，避免手指會出現T型
    /// </summary>
    /// <returns></returns>
    private IEnumerator SwitchCollider(BoxCollider[] Collider)
    {
        yield return new WaitForSeconds(0.3f);
        for (byte i = 0; i < Collider.Length; i++) Collider[i].enabled = true;
    }


    /// <summary>
    /// 由UIUiConsumer 返回給特定功能的結果
    /// </summary>
    /// <param name="result"></param>
    /// <param name="param"></param>
    /// <param name="extraCheck"></param>
    public void Store(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // Confirm closes the box and opens deposit; cancel only closes it.
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                {
                    UIs.CloseUI<UICheckBox>();
                    UIs.OpenUI<UIDeposit>();                    
                }
                break;
            case UICheckBox.ECheckResult.False:
                {
                    UIs.CloseUI<UICheckBox>();                    
                }
                break;
        }
    }

    /// <summary>
    /// 重置Function
    /// </summary>
    /// <param name="result"></param>
    /// <param name="param"></param>
    /// <param name="extraCheck"></param>
    public void Reset(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // Confirm starts a reset for m_Index; cancel only closes the box.
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                {
                    UIs.CloseUI<UICheckBox>();

                    // 刷新功能
                    StartReset(m_Index);
                }
                break;
            case UICheckBox.ECheckResult.False:
                {
                    UIs.CloseUI<UICheckBox>();
                }
                break;
        }
    }
    #endregion

    /// <summary>
    /// 教學內容
    /// </summary>    
    public bool TeachAward(byte iIndex)
    {
        // iIndex is one-based; as a byte, 0 wraps to 255 and fails the range check below.
        byte _iIndex = (byte)(iIndex - 1);

        MissionData mData;

        // 判斷是否為0~9
        if (_iIndex >= 0 && _iIndex <= m_MissionObj.Length - 1)
        {
            // 判斷是否有可以領獎
            if (Singleton<Mission>.Inst.GetDailyMissionData[_iIndex].Reward == Mission.EMissionResult.Conform)
            {
                // 防呆
                if (Singleton<Data>.Inst.missionData.ContainsKey(Singleton<Mission>.Inst.GetDailyMissionData[_iIndex].DailyMission.Id))
                {
                    Singleton<Data>.Inst.missionData.TryGetValue(Singleton<Mission>.Inst.GetDailyMissionData[_iIndex].DailyMission.Id, out mData);

                    // Returns false when the reward was already taken; otherwise sends the claim
                    // through the row's button and returns true.
                    if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, mData.FlagId))
                    {
                        return false;
                    }
                    else
                    {
                        OnClickLinkOrReward(m_MissionObj[_iIndex].Butto_LinkOrReward);
                        return true;
                    }                    
                }
                else
                {
                    D.Log("Error!! 無串表資料ID");
                    return false;
                }
            }
            else return false;

        }
        else
        {
            D.Log("Error!! Out Range!, Enter 1~10");
            return false;
        }
    }
}
#endregion
