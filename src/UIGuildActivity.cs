/*
 * Runs the guild activity window, which shows one of five activities at a time: salary, hero
 * donation, mentoring, the gathering sign-up and support heroes. OnLoadComplete builds the
 * repeated info rows, the panel helper classes and the two recycled hero lists once. OnOpenUI
 * reads the activity kind from the first parameter and rejects unknown kinds. InitDanamicUI then
 * hides every panel and shows the chosen one, either drawing it from Society's state or asking the
 * server for fresh data. Update polls the countdown of the open activity, and the nested helpers
 * read Society's state to redraw labels, hero frames and button sprites.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 軍團活動介面
/// </summary>
public class UIGuildActivity : UIController
{
    /// <summary>
    /// Shown as the denominator beside the GuildPraiseCource action-flag count in UpdateSupCount.
    /// </summary>
    public const int MAX_SUP_COUNT = 24; // <--幫派每天召喚次數
    public GameObject m_SupHeoroUIObj;

    public UIPanel m_HeroListUIPanel;
    public UILabel m_LabSupCount;   //剩餘徵召次數
    public DateTime m_PlzEndTime;   //請求徵召結束時間
    public UILabel m_LabPlzTimeCount;//徵召時間倒數
    public bool m_IsCanPlzSup = false;//是否掃描過
    public List<MSupHeroData> m_SupHeroData_List = new List<MSupHeroData>();    //最多可見 7個實體
    /// <summary>
    /// Only its count is read here, as the initial data count in InitSupHeroLoop. Rows are bound
    /// from Society's m_SupHeroDataList.
    /// </summary>
    private List<SupHeroData> m_CurSupHeroList = new List<SupHeroData>();  //目前徵召名單
    /// <summary>
    /// Row pitch of the support list, taken from m_SpriteData's height in InitSupHeroLoop, with no
    /// extra gap.
    /// </summary>
    public int MAX_TABLE_H;
    /// <summary>
    /// True once m_PlzEndTime is earlier than the role's server time.
    /// </summary>
    public bool m_IsEnd
    {
        get { return m_PlzEndTime < Singleton<Role>.Inst.serverDateTime; }
    }

    public List<UIHeroFrame> m_PlzSupHero_List = new List<UIHeroFrame>();         //實體英雄頭像
    public List<PlzSupHeroData> m_CurPlzSupHeroList = new List<PlzSupHeroData>(); //英雄列表

    public GameObject m_SupHeroDataObj;
    public MSupHeroData m_TmpSupHeroData;
    public UISprite m_SpriteData;

    public UIScrollViewEx m_SupHeroLoop;
    public GameObject m_SupHeroListObj;
    public GameObject m_SupHeroIconTmp;
    public GameObject m_SupHeroIconObj;
    public UIScrollViewEx m_PlzSupHeroLoop;
    /// <summary>
    /// Brand id of the hero last clicked in the request grid. OnClickHero sets it, and
    /// CheckHeroCallback sends it when the box returns True.
    /// </summary>
    private UInt32 m_CurClickHeroBrandId;

    #region SupHero
    public UIButton m_BtnPlzSup;
    #endregion

    #region Public Public_UI
    public UILabel m_Label_ActivityTitle;               // 活動名稱(Title)
    public UILabel[] m_Label_Award = new UILabel[2];    //獎勵 0:CustomString , 1:Value
    public UILabel[] m_Label_ConditionOfParticipation = new UILabel[2]; //參與條件
    public UILabel[] m_Label_GamePlay = new UILabel[2];                 //玩法 

    #endregion

    #region Salary
    public GameObject m_Salary;
    #endregion

    #region GiveOtherMoney
    public GameObject m_GiveOtherMoney;
    #endregion

    #region MasterTeachMe
    public GameObject m_MasterTeachMe;
    #endregion

    #region GaterGroupOfPeople
    public GameObject m_GaterGroupOfPeople;
    #endregion

    #region Mession
    public GameObject m_Mession;
    #endregion

    /// <summary>
    /// Activity currently shown, set in OnOpenUI. Update and InitDanamicUI branch on it.
    /// </summary>
    private EActivityType m_Kind;

    /// <summary>
    /// Time of the last accepted click for CheckSendTime. OnLoadComplete starts it one hour back so
    /// the first click passes.
    /// </summary>
    private DateTime m_SendTime;

    /// <summary>
    /// Countdown driver for the donation panel. Its callback is attached in Start and polled from
    /// Update.
    /// </summary>
    private GetEndTime m_ClassEndTimeGiveOtherMoney;

    /// <summary>
    /// Countdown driver for the mentoring panel, wired and polled the same way as the donation
    /// timer.
    /// </summary>
    private GetEndTime m_ClassEndTimeMasterTeamchMe;

    public GuildActivityMasterTeachMe m_ClassMasterTeachMe;

    public GuildActivityGiveOtherMoney m_ClassGiveOtherMoney;

    public GuildActivitySalary m_ClassSalary;

    public GuildActivityGatherGroundOfPeople m_ClassGatherGroundOfPeople;

    /// <summary>
    /// 初始化徵召列表
    /// </summary>
    private void InitSupHeroLoop()
    {
        MAX_TABLE_H = this.m_SpriteData.height;

        // One column, five visible lines, rows stepped by the sprite height. Rows are cloned from
        // the m_SupHeroDataObj template and bound through OnSetSupHeroData.
        m_SupHeroLoop.InitGetComponent<MSupHeroData>(
            colSize: 1, linSize: 5, horSpace: new Vector2(0, this.MAX_TABLE_H), tablePos: this.m_SupHeroDataObj.transform.localPosition,
            iDataCount: m_CurSupHeroList.Count, tra_DataTmp: this.m_SupHeroDataObj.transform, // <---需放上Tmp
            set_Data: this.OnSetSupHeroData, objectList: ref m_SupHeroData_List);
    }

    /// <summary>
    /// Takes two hero frames from UIFrame. The first is placed at the request-grid template
    /// position, and InitPlzSupHeroLoop clones it as its cell template. The second is named
    /// HeroIcon and placed under the support-row template's head, where MSupHeroData.GetHeroFrame
    /// finds it by that name. This must run before both loop inits.
    /// </summary>
    private void InitHeroIcon()
    {
        UIFrame ui = UIs.GetUI<UIFrame>();
        GameObject go = ui.GetHeroFrameObj();
        go.transform.parent = m_SupHeroListObj.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = m_SupHeroIconTmp.transform.localPosition;
        m_SupHeroIconObj = go;

        GameObject go1 = ui.GetHeroFrameObj();
        go1.transform.parent = m_TmpSupHeroData.m_HeadParent.transform;
        // The support-row icon is drawn at 0.8 scale inside its head parent.
        go1.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
        go1.transform.localPosition = Vector3.zero;
        // The name must stay HeroIcon, because GetHeroFrame looks it up by that string.
        go1.name = "HeroIcon";
        go1.SetActive(true);
    }

    /// <summary>
    /// 徵召英雄列表
    /// </summary>
    private void InitPlzSupHeroLoop()
    {
        // A grid of 3 columns by 6 lines with 91-pixel spacing in both directions, starting at the
        // template frame's position. Clicks on a cell go to OnClickHero.
        m_PlzSupHeroLoop.InitGetComponent<UIHeroFrame>(
            colSize: 3, linSize: 6, horSpace: new Vector2(91, 91), tablePos: m_SupHeroIconObj.transform.localPosition,
            iDataCount: m_CurPlzSupHeroList.Count, tra_DataTmp: this.m_SupHeroIconObj.transform, // <---需放上Tmp
            set_Data: this.OnSetPlzSupHeroData, objectList: ref m_PlzSupHero_List, onClick: this.OnClickHero);
        
    }

    //目前徵召列表
    public void OnSetSupHeroData(int iDataIndex, int iObjIndex)
    {
        // The bound is Society's list, not m_CurSupHeroList, and pooled rows past its end are
        // hidden.
        if (iDataIndex < Singleton<Society>.Inst.m_SupHeroDataList.Count)
        {
            // A pooled row finds its hero frame lazily, once, before its first SetData.
            if (this.m_SupHeroData_List[iObjIndex].m_HeroFrame == null)
            {
                m_SupHeroData_List[iObjIndex].GetHeroFrame();
            }
            m_SupHeroData_List[iObjIndex].SetData(Singleton<Society>.Inst.m_SupHeroDataList[iDataIndex]);
            m_SupHeroData_List[iObjIndex].SetActive(true);
        }
        else
        {
            m_SupHeroData_List[iObjIndex].SetActive(false);
        }
    }

    /// <summary>
    /// 設定徵召英雄列表
    /// </summary>
    /// <param name="iDataIndex"></param>
    /// <param name="iObjIndex"></param>
    public void OnSetPlzSupHeroData(int iDataIndex, int iObjIndex)
    {
        // Pooled cells past the end of m_CurPlzSupHeroList are hidden instead of bound.
        if (iDataIndex < m_CurPlzSupHeroList.Count)
        {
          
            m_PlzSupHero_List[iObjIndex].SetPlzHero(m_CurPlzSupHeroList[iDataIndex]);
            
            m_PlzSupHero_List[iObjIndex].SetActive(true);
        }
        else
        {
            m_PlzSupHero_List[iObjIndex].SetActive(false);
        }
    }


    public void OnClickHero(GameObject iObj)
    {
        // The hero id is offset by 42000 to form the brand item id, which is used for the coloured
        // name and for the later request.
        m_CurClickHeroBrandId = (UInt32)(iObj.GetComponent<UIHeroFrame>().m_HeroID + 42000);
        string heroName = ItemUtil.SetItemNameAndColor((UInt16)m_CurClickHeroBrandId);
        
        // Asks for confirmation, naming the hero. CheckHeroCallback receives the answer.
        UIs.OpenUI<UICheckBox>(Text.Get(515011), string.Format(Text.Get(515012), heroName), Text.Get(640005), Text.Get(640004), string.Empty, new UICheckBox.CheckCallback(CheckHeroCallback));
    }

    //確定徵召
    private void CheckHeroCallback(UICheckBox.ECheckResult result, 
                                        object param, 
                                        bool extraCheck)
    {

        // On True it hides the request panel first and then sends the request for the stored brand
        // id. Every result closes the checkbox.
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                OnClick_Other();
                Singleton<Society>.Inst.Send_INeedHero(m_CurClickHeroBrandId);
                break;
            case UICheckBox.ECheckResult.False:
                break;
        }
        UIs.CloseUI<UICheckBox>();
    }


    /// <summary>
    /// 更新徵召英雄
    /// </summary>
    void UpdatePlzHeroList()
    {
        m_CurPlzSupHeroList.Clear();
        // Takes Society's current request list and resizes the grid to its count, so cells rebind
        // from the new data.
        m_CurPlzSupHeroList = Singleton<Society>.Inst.GetPlzSupportHeroList();
        m_PlzSupHeroLoop.RsInit(m_CurPlzSupHeroList.Count);
    }


    /// <summary>
    /// 呼叫介面
    /// </summary>
    public void UpdateSupHeroDataList()
    {

        // Resizes the support list to Society's data, then refreshes the count label and the
        // request button sprites.
        m_SupHeroLoop.RsInit(Singleton<Society>.Inst.m_SupHeroDataList.Count);
        UpdateSupCount();
        UpdateBtnState();
    }

    void UpdateBtnState()
    {
        // Only the sprites change here. OnClick_PlzSup checks m_IsCanPlzSup again when the button
        // is pressed.
        m_BtnPlzSup.normalSprite = Singleton<Society>.Inst.m_IsCanPlzSup == true ? "button_004_N" : "button_4or5_D";
        m_BtnPlzSup.hoverSprite = Singleton<Society>.Inst.m_IsCanPlzSup == true ? "button_004_N" : "button_4or5_D";
    }

    /// <summary>
    /// 徵召次數，更新ui
    /// </summary>
    public void UpdateSupCount()
    {
        // Shows the GuildPraiseCource action-flag count over MAX_SUP_COUNT, for example 3 of 24.
        m_LabSupCount.text = string.Format(Text.Get(515027),  Function.GetFlag(Singleton<Role>.Inst.m_DicActionFlag, (UInt16)EActionFlagType.GuildPraiseCource), (byte)MAX_SUP_COUNT);
    }


    /// <summary>
    /// 打開徵召UI
    /// </summary>
    public void OnClick_PlzSup()
    {
        // While the request cooldown is running, a click only shows a message and the hero panel
        // stays hidden.
        if (!Singleton<Society>.Inst.m_IsCanPlzSup)
        {
            UIs.AddCenterMessage(Text.Get(515018),false);
            return;
        }
        // The hero panel is shown and hidden through panel alpha (1 here, 0 in OnClick_Other), not
        // through SetActive.
        m_HeroListUIPanel.alpha = 1f;
        UpdatePlzHeroList();
        
    }

    /// <summary>
    /// 關閉徵召UI
    /// </summary>
    public void OnClick_Other()
    {
        m_HeroListUIPanel.alpha = 0f;
    }

    protected override void OnLoadComplete()
    {
        // One hour back guarantees that the first CheckSendTime call passes the half-second gap.
        this.m_SendTime = DateTime.Now.AddHours(-1);
       
        #region Salary
       // Salary gets 9 info rows, donation 3 and gathering 4. These counts must not exceed the
       // position arrays CreateUI builds for each kind. The salary rows must exist before
       // GuildActivitySalary sizes its VIP array from Info_Title's children.
       CreateUI(Extension.FindChild(m_Salary, "Info_Title/SalaryInfo"), 9, EActivityType.Salary);
       m_ClassSalary = new GuildActivitySalary(m_Salary);
        #endregion

        #region GiveOtherMoney
       CreateUI(Extension.FindChild(m_GiveOtherMoney, "Info_Title/GiveOtherMoneyInfo"), 3, EActivityType.GiveOtherMoney);
       // Both countdown timers are built with 1000. Start attaches their callbacks.
       m_ClassEndTimeGiveOtherMoney = new GetEndTime(1000);
       m_ClassGiveOtherMoney = new GuildActivityGiveOtherMoney(m_GiveOtherMoney);
        #endregion

        #region MasterTeachMe
       m_ClassEndTimeMasterTeamchMe = new GetEndTime(1000);
       // Mentoring has no cloned info rows; its helper builds its own reward lines through
       // ShowLucky.
       m_ClassMasterTeachMe = new GuildActivityMasterTeachMe(m_MasterTeachMe);
        #endregion

        #region GaterGroupOfPeople
       CreateUI(Extension.FindChild(m_GaterGroupOfPeople, "Info_Title/GaterGroupOfPeopleInfo"), 4, EActivityType.GatherGroundOfPeople);
       m_ClassGatherGroundOfPeople = new GuildActivityGatherGroundOfPeople(m_GaterGroupOfPeople);
        #endregion

        //建立徵召英雄Icon
        InitHeroIcon();
        //初始化徵召名單
        InitSupHeroLoop();
        //初始化徵召英雄
        InitPlzSupHeroLoop();
    }

    /// <summary>
    /// 打開UI時重置
    /// </summary>
    /// <param name="callByPrevius"></param>
    /// <param name="paramList"></param>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
        // A missing first parameter falls back to 0. The value passed to Enum.ToObject must be an
        // integral or enum value.
        this.m_Kind = (EActivityType)Enum.ToObject(typeof(EActivityType),((paramList.Length > 0) ? paramList[0] : 0));
        // A kind outside the accepted five closes this window, reopens UISociety on the Party tab
        // and logs the number.
        if (!(GUtil.In(m_Kind, EActivityType.GiveOtherMoney, 
                              EActivityType.MasterTeachMe, 
                              EActivityType.Salary, 
                              EActivityType.GatherGroundOfPeople, EActivityType.SupHero)))
        {
            UIs.CloseUI<UIGuildActivity>();
            UIs.OpenUI<UISociety>(EGuildChildUIType.Party);
            D.Log("軍團活動無此編號" + (int)m_Kind);
            return;
        }

        Singleton<Society>.Inst.m_IsOpenActivity = true;

        // UISociety is closed once the kind is accepted, so the activity window replaces it.
        UIs.CloseUI<UISociety>();
        // Sets top status 2 while this window is open; OnCloseUI restores 1.
        UIs.GetUI<UIMain_interface>().TopStatus(2, EMain_InterfaceStatusType.None);
        this.InitDanamicUI();
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        UIs.GetUI<UIMain_interface>().TopStatus(1, EMain_InterfaceStatusType.None);

        return base.OnCloseUI(paramList);
    }

    /// <summary>
    /// Needs both timers created in OnLoadComplete, since it assigns their callbacks. The donation
    /// callback redraws the countdown only while that panel is active. The mentoring callback
    /// redraws only while the pairing page, kind 2, is shown.
    /// </summary>
    private void Start()
    {
      
        this.m_ClassEndTimeGiveOtherMoney.m_Func = delegate
        {
            if ((this.m_ClassGiveOtherMoney != null) && this.m_GiveOtherMoney.activeSelf)
            {
                this.m_ClassGiveOtherMoney.SurplusTime();
            }
        };
        this.m_ClassEndTimeMasterTeamchMe.m_Func = delegate
        {
            if ((this.m_MasterTeachMe.activeSelf && (Singleton<Society>.Inst.m_MasterTeachMe != null)) && (Singleton<Society>.Inst.m_MasterTeachMe.m_PageKind == 2))
            {
                this.m_ClassMasterTeachMe.SurplusTime();
            }
        };
    }



    private void Update()
    {
        // Polls only the timer of the open activity. The callbacks set in Start do the redrawing.
        if (this.m_Kind == EActivityType.GiveOtherMoney)
        {
            this.m_ClassEndTimeGiveOtherMoney.TimeisUP();
        }
        else if (this.m_Kind == EActivityType.MasterTeachMe)
        {
            this.m_ClassEndTimeMasterTeamchMe.TimeisUP();
        }else if (this.m_Kind == EActivityType.SupHero)
        {
            //徵召冷卻倒數
            if (!Singleton<Society>.Inst.m_IsCanPlzSup)
            {
                // Remaining cooldown is m_PlzSupTime minus server time, shown as hours, minutes
                // and seconds. TimeSpan.Hours drops whole days, so 26 hours shows as 2.
                TimeSpan _time = Singleton<Society>.Inst.m_PlzSupTime.Subtract(Singleton<Role>.Inst.serverDateTime);
                m_LabPlzTimeCount.text = string.Format(Text.Get(515028), _time.Hours, _time.Minutes, _time.Seconds);
            }
            else
            {
                // Once a request is allowed again, the label and the button sprites are refreshed
                // every frame.
                m_LabPlzTimeCount.text = Text.Get(515034);
                UpdateBtnState();
            }
        }
    }

    #region Method
    #region Salary
    public void OnClick_Salary()
    {
        // Clicks within half a second of the last accepted one are ignored.
        if (!this.CheckSendTime())
        {
            return;
        }
        GuildActivityRewardData data = Singleton<Data>.Inst.guildActivityRewardData[0x15]; //索引21開始顯示等級
        // Below the level minimum of row 21, or under the reputation threshold, a message is
        // shown. Otherwise the claim request is sent, but only while flag 2403 is still clear.
        // GetSalary is the separate step that shows and records the reward.
        if ((Singleton<Role>.Inst.roleData.level < data.condition[0]) || (Singleton<Role>.Inst.roleData.m_GuildReputation < 200)) // 200為領取軍團俸祿的門檻
        {

            UIs.AddCenterMessage(Text.Get(511033), false);
        }
        else if (!Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2403))
        {
            ClientSocket.Send(0x15, 0x3f, true, true);
        }
    }
    public void GetSalary()
    {
        // Scans the level brackets in rows 21 to 29 for the one that holds the role's level, then
        // adds the VIP bonus percent to the base amount. Example: a base of 1000 with a 20 percent
        // bonus adds 200, for 1200 in all. The float bonus is truncated to uint before adding.
        for (int i = 0x15; i < 0x1e; i++)
        {
            GuildActivityRewardData data = Singleton<Data>.Inst.guildActivityRewardData[i];
            if (((data.conditionKind == EGuildRewardConditionKind.Level) && (Singleton<Role>.Inst.roleData.level >= data.condition[0])) && (Singleton<Role>.Inst.roleData.level <= data.condition[1]))
            {
                float num1 = (float)data.rewardData[0].parameters[1] * (Singleton<Data>.Inst.vipData[(ushort)Singleton<Role>.Inst.roleData.vip].GuildActivitySalaryAddtion / 100f);
                RewardData data1 = new RewardData(data.rewardData[0].kind, 
                    data.rewardData[0].parameters[0],
                    (uint)num1 + data.rewardData[0].parameters[1]);

                // Opens UIObtain, posts the chat line, sets flag 2403 locally and redraws the
                // salary panel. Only the first matching bracket is used, and if no bracket matches
                // nothing happens.
                UIs.OpenUI<UIObtain>(new RewardData[] { data1 }, UIObtain.EIntent.GetReward, UIObtain.ELimitKind.None, UIObtain.EBonusKind.None, string.Empty, null, new UIObtain.CloseButtonCallback(this.obtaincallback));
                AddSystemChannel(data1);
                Function.SetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2403, true);
                this.m_ClassSalary.UpDateUI();
                break;
            }
        }
    }
    private void obtaincallback(object[] iobj)
    {
        Audio.PlaySound(3016, null, 0f);
        // Sound 3016 and effect 5036 are played on the salary panel when the obtain window closes.
        Effect.Play(5036, false, 5, this.m_Salary.transform, Vector3.zero, Vector3.zero, 1f, 1f, 3f, 0f, null, 0, false, 0);
    }
    #endregion

    #region GiveOtherMoney
    public void PlayGiveotherMoneySuccessEffect()
    {
        Audio.PlaySound(3016, null, 0f);
        // Same sound as the salary claim, with effect 5040 on the donation panel.
        // GiveOtherMoneyData.DonatedSuccess calls this while the window is visible.
        Effect.Play(5040, false, 5, this.m_GiveOtherMoney.transform, Vector3.zero, Vector3.zero, 1f, 1f, 3f, 0f, null, 0, false, 0);
    }
    public void OnClick_GiveOtherMoneyRefresh()
    {
        // When today's donations are used up, the limit message appears at most once per half
        // second. Otherwise a paid refresh of the hero set is offered.
        if (Singleton<Society>.Inst.m_GiveOtherMoney.m_DoanteCount >= Singleton<Society>.Inst.m_GiveOtherMoney.MaxDonateCount)
        {
            if (UIs.GetUI<UIGuildActivity>().CheckSendTime())
            {
                UIs.AddCenterMessage(Text.Get(512028), false);
            }
        }
        else
        {
            UIs.OpenUI<UICheckBox>(Text.Get(512024), Text.Get(512025), Text.Get(512026), Text.Get(512027), string.Empty, new UICheckBox.CheckCallback(this.GiveOtherMoneyRefreshCallback));
        }
    }
    public void GiveOtherMoneyRefreshCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // The box is closed first. On True, cash is compared with the refresh price: if short, the
        // top-up prompt opens; otherwise the purchase is sent through Mall.
        UIs.CloseUI<UICheckBox>();
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                {
                    ulong cash = Singleton<Role>.Inst.roleData.cash;
                    UISellData data = Singleton<Data>.Inst.uiSellData[EUISell.GiveOtherMoneyHeroFresh];
                    if ((long)cash < data.price)
                    {
                        ShowCheck();
                        return;
                    }
                    Singleton<Mall>.Inst.Send_UIConsume(EUISell.GiveOtherMoneyHeroFresh, 1, 0, null);
                    return;
                }
            case UICheckBox.ECheckResult.False:
                return;
        }       
    }
    #endregion

    #region MasterTeachMe
    public void OnClick_MasterTeachMe()
    {
        // Page 1 offers the paid sign-in unless it is already done. Page 2 sends the offering
        // request unless it is already done, the bag is full, or the partner is the role itself.
        switch (Singleton<Society>.Inst.m_MasterTeachMe.m_PageKind)
        {
            case 1:
                    if (Singleton<Society>.Inst.m_MasterTeachMe.m_Zendean == 1)
                    {
                        return;
                    }
                    UIs.OpenUI<UICheckBox>(Text.Get(513014), string.Format(Text.Get(513019), Singleton<Data>.Inst.uiSellData[EUISell.BuyMasterTeachMe].price), Text.Get(512026), Text.Get(512027), string.Empty, new UICheckBox.CheckCallback(this.MasterTeachMeCallback));
                    break;
            case 2:
                    if (Singleton<Society>.Inst.m_MasterTeachMe.m_Baijin == 1)
                    {
                        return;
                    }
                    if (Singleton<Bag>.Inst.IsBagFull())
                    {
                        Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
                    }
                    else if (Singleton<Society>.Inst.m_MasterTeachMe.m_ZedeanID == Singleton<Role>.Inst.roleId)
                    {
                        UIs.AddCenterMessage(Text.Get(513025), false);
                    }
                    else
                    {
                        ClientSocket.Send(0x15, 0x3d, false, true);
                    }
                    break;
        }
    }
    public void MasterTeachMeCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // The box is closed first. On True it refuses when cash is below the price or the bag is
        // full, and otherwise buys through Mall.
        UIs.CloseUI<UICheckBox>();
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                {

                    ulong cash = Singleton<Role>.Inst.roleData.cash;
                    UISellData data = Singleton<Data>.Inst.uiSellData[EUISell.BuyMasterTeachMe];
                    if ((long)cash < data.price)
                    {
                        ShowCheck();
                    }
                    else if (Singleton<Bag>.Inst.IsBagFull())
                    {
                        Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
                    }
                    else
                    {
                        Singleton<Mall>.Inst.Send_UIConsume(EUISell.BuyMasterTeachMe, 1, 0, null);
                    }
                    return;
                }
            case UICheckBox.ECheckResult.False:
                return;
        }       
    }
    #endregion

    #region GaterGroupOfPeople
    public void OnClick_GatherGroundOfPeopleSign()
    {
        // Stops when sign flag 2803 is set. Body byte 1 marks a sign-up; byte 2 claims the reward
        // and byte 3 asks for an update, all sent with the same command pair.
        if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2803))
        {
            return;
        }
        Packet temp = Packet.GetTemp();
        temp.Add((byte)1);
        ClientSocket.Send(0x15, 0x34, temp, true, true);
    }
    public void OnClick_GatherGroundOfPeopleReward()
    {
        // 0x384 is flag index 900, the same reward flag that the gathering panel reads. A
        // lucky-bag count of 0 or a full bag blocks the claim.
        if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 0x384))
        {
            return;
        }
        if (Singleton<Society>.Inst.m_GatherGroundOfPeople.GetLuckyBagCount() == 0)
        {
            UIs.AddCenterMessage(Text.Get(514036), false);
        }
        else if (Singleton<Bag>.Inst.IsBagFull())
        {
            Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
        }
        else
        {
            Packet temp = Packet.GetTemp();
            temp.Add((byte)2);
            ClientSocket.Send(0x15, 0x34, temp, true, true);
        }
    }
    /// <summary>
    /// Posts a system chat line with the item's coloured name and the amount from parameters[1]. It
    /// is static and is called from GiveOtherMoneyData and MasterTeachMeData as well as from
    /// GetSalary.
    /// </summary>
    public static void AddSystemChannel(RewardData iRewarddata)
    {
        Singleton<Chat>.Inst.Chat_SystemMsg(string.Format(Text.Get(622047), ItemUtil.SetItemNameAndColor(iRewarddata.itemId), iRewarddata.parameters[1]));
    }

    #endregion

    public void OnClick_CloseThisUI()
    {
        UIs.CloseUI<UIGuildActivity>();
        UIs.OpenUI<UISociety>(EGuildChildUIType.Party);
        // Reopens the society window on the Party tab and records that tab on Society.
        Singleton<Society>.Inst.m_OpenType = EGuildChildUIType.Party;
    }
   
    /// <summary>
    /// 依照迴圈數量創建UI
    /// </summary>
    /// <param name="iTransForm">-->要複製對象的Transform</param>
    /// <param name="iLength">-->複製的次數</param>
    /// <param name="iActivity">活動類型</param>
    private void CreateUI(Transform iTransForm, int iLength, EActivityType iActivity)
    {
        // Clones the template row iLength - 1 times under the same parent, and the template itself
        // becomes row 1. Rows are named with the prefix plus a 1-based number and placed at a
        // preset y while keeping the template's x. Salary y values run -68, -98, -128 and so on,
        // 30 apart; gathering rows start at -64 and are 34 apart.
        float[] mPosition = null;
        // A null template returns silently, so that activity gets no rows.
        if (iTransForm == null)
        {
            return;
        }
        GameObject obj;
        string name = string.Empty;
        if (iActivity == EActivityType.Salary)
        {
            name = "SalaryInfo_";
            mPosition = new float[9];
            for (int i = 0; i < mPosition.Length; i++)
            {
                mPosition[i] = -68f + ((i * (-30f)));
            }
        }
        else if (iActivity == EActivityType.GiveOtherMoney)
        {
            name = "GiveOtherMoneyInfo_";
            mPosition = new float[] { -64f, -96.6f, -126.4f };
        }
        else if (iActivity == EActivityType.GatherGroundOfPeople)
        {
            mPosition = new float[4];
            for (int i = 0; i < mPosition.Length; i++)
            {
                mPosition[i] = -64f + ((i * (-(34f))));
            }
            // Gathering rows take their third label text from this queue in order, one id per row,
            // so the queue is filled before the loop.
            uint[] iQueue = {514019,514010,514020,514011};
            for (int i = 0; i < iQueue.Length; i++)
            {
                m_QueueStr.Enqueue(iQueue[i]);    
            }
            name = "GatherGroundOfPeople_";
        }
        for (int i = 0; i < iLength; i++)
        {
            // Row 0 reuses the template object, so the template's own position, not mPosition[0],
            // is kept.
            if (i != 0)
            {
                obj = UnityEngine.Object.Instantiate(iTransForm.gameObject) as GameObject;
                obj.name = name + (i + 1);
                obj.transform.parent = iTransForm.transform.parent;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = new Vector3(iTransForm.transform.localPosition.x, mPosition[i], 0f);
            }
            else
            {
                iTransForm.name = name + (i + 1);
                obj = iTransForm.gameObject;
            }
            if (iActivity == EActivityType.Salary)
            {
                SetGuildActivitySalaryLabel(obj, i);
            }
            else if (iActivity == EActivityType.GiveOtherMoney)
            {
                SetGuildActivityGiveOtherMoneyLabel(obj, i);
            }
            else if (iActivity == EActivityType.GatherGroundOfPeople)
            {
                SetGuildActivityGatherGroundOfPeopleLabel(obj, i);
            }
        }
        // The queue is emptied so a later call starts with no leftover ids.
        this.m_QueueStr.Clear();
    }
    /// <summary>
    /// 購買介面按鈕.....購買完畢
    /// </summary>
    private void BuyInterfaceCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // On True it leaves for the deposit screen through IntoVIP; other results only close the
        // box.
        UIs.CloseUI<UICheckBox>();
        D.Log("CheckBox : " + result.ToString());
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                IntoVIP();
                return;

            case UICheckBox.ECheckResult.False:
                return;
        }
    }
    private void IntoVIP()
    {
        // Opens the deposit screen, then closes this window together with UISociety and
        // UIActivity.
        UIs.OpenUI<UIDeposit>();
        UIs.CloseUI<UIGuildActivity>();
        UIs.CloseUI<UISociety>();
        UIs.CloseUI<UIActivity>();
    }

    public void ShowCheck()
    {
        // Top-up prompt used when cash is short. BuyInterfaceCheckCallback handles the answer.
        UIs.OpenUI<UICheckBox>(Text.Get(640025), Text.Get(640077), Text.Get(512026), Text.Get(640014), string.Empty, new UICheckBox.CheckCallback(this.BuyInterfaceCheckCallback));
    }
    /// <summary>
    /// 初始化UI
    /// </summary>
    public void InitDanamicUI()
    {
        // Every panel is hidden first, so only the selected activity stays visible.
        m_Salary.SetActive(false);
        m_MasterTeachMe.SetActive(false);
        m_GiveOtherMoney.SetActive(false);
        m_GaterGroupOfPeople.SetActive(false);
        m_SupHeoroUIObj.SetActive(false);
        switch (this.m_Kind)
        {
            case EActivityType.Salary:
                BaseInitDanamicUI(511001, 511007, 511008, 511009);
                m_ClassSalary.Self.SetActive(true);
                // Salary and donation are drawn straight from local state.
                m_ClassSalary.UpDateUI();
                return;

            case EActivityType.GiveOtherMoney:
                BaseInitDanamicUI(512001, 512007, 512008, 512009);
                m_ClassGiveOtherMoney.Self.SetActive(true);              
                m_ClassGiveOtherMoney.UpdateUI();
                return;

            case EActivityType.MasterTeachMe:
                BaseInitDanamicUI(513001, 513008, 513009, 513010);
                m_ClassMasterTeachMe.Self.SetActive(true);
                // Mentoring only sends a request here; the panel is drawn when the mentoring data
                // is updated.
                ClientSocket.Send(0x15, 0x3e, true, true);
                return;

            case EActivityType.GatherGroundOfPeople:
                m_ClassGatherGroundOfPeople.Self.SetActive(true);
                BaseInitDanamicUI(514001, 514004, 514006, 514008);
                // Gathering asks for an update with body byte 3, the same command the sign and
                // reward buttons use.
                Packet temp = Packet.GetTemp();
                temp.Add((byte)3);
                ClientSocket.Send(0x15, 0x34, temp, true, true);
                return;
            case EActivityType.SupHero:
                m_SupHeoroUIObj.SetActive(true);
                BaseInitDanamicUI(515001, 515004, 515006, 515008);
                // Support heroes ask Society for fresh data. UpdateSupHeroDataList redraws the
                // list.
                Singleton<Society>.Inst.Send_GetSupHeroData();
                return;
        }
    }
    /// <summary>
    /// Sets only the value label, slot 1, of each pair; slot 0 keeps whatever the prefab holds.
    /// </summary>
    private void BaseInitDanamicUI(UInt32 iTitle, UInt32 iReward, UInt32 iParticipation, UInt32 iGamePlay)
    {
        m_Label_ActivityTitle.text = Text.Get(iTitle);
        m_Label_Award[1].text = Text.Get(iReward);
        m_Label_ConditionOfParticipation[1].text = Text.Get(iParticipation);
        m_Label_GamePlay[1].text = Text.Get(iGamePlay);
    }

    /// <summary>
    /// 檢查滑鼠點擊間隔
    /// </summary>
    /// <returns></returns>
    private bool CheckSendTime()
    {
        // Accepts a click only if more than half a second has passed since the last accepted one,
        // and then restarts the interval. Rejected clicks do not reset it. It uses local
        // DateTime.Now, not server time.
        if ((DateTime.Now - this.m_SendTime).TotalSeconds > 0.5f)
        {
            this.m_SendTime = DateTime.Now;
            return true;
        }
        return false;
    }


    /// <summary>
    /// //設定軍團福利........等級、貢獻度、軍團金幣
    /// </summary>
    /// iGbj
    private void SetGuildActivitySalaryLabel(GameObject iGbj, int iIndex)
    {
        // Text ids are offset by the row index, so row 0 gets 511013 and 511023, and row 1 gets
        // 511014 and 511024.
        iGbj.FindChild("Label_Lv").GetComponent<UILabel>().text = Text.Get((uint)(511013 + iIndex));
        iGbj.FindChild("Label_Contribution").GetComponent<UILabel>().text = Text.Get(511022);//"要求貢獻度"
        iGbj.FindChild("Label_GuildMoney").GetComponent<UILabel>().text = Text.Get((uint)(511023 + iIndex));
    }
    /// <summary>
    ///  設定ㄏㄏ//等級、俠客數量、貢獻度
    /// </summary>
    /// <param name="iGbj"></param>
    private void SetGuildActivityGiveOtherMoneyLabel(GameObject iGbj, int iIndex)
    {
        // Three text ranges offset by row index, starting at 512013, 512016 and 512019.
        iGbj.FindChild("Label_GuildLevel").GetComponent<UILabel>().text = Text.Get((uint)(512013 + iIndex));
        iGbj.FindChild("Label_HeroCount").GetComponent<UILabel>().text = Text.Get((uint)(512016 + iIndex));
        iGbj.FindChild("Label_DonateCount").GetComponent<UILabel>().text = Text.Get((uint)(512019 + iIndex));
    }
    /// <summary>
    /// //設定..............等級、幸運袋數量、經驗金錢數量、加成比率
    /// </summary>
    /// <param name="iGbj"></param>
    private void SetGuildActivityGatherGroundOfPeopleLabel(GameObject iGbj, int iIndex)
    {
        iGbj.FindChild("Label_LuckyBagMenCount").GetComponent<UILabel>().text = Text.Get((uint)(514010 + iIndex));//"等級划");
        iGbj.FindChild("Label_LuckyBagCount").GetComponent<UILabel>().text = Text.Get((uint)(514015 + iIndex)); //"隊伍幸運袋數量");
        // This label takes the next queued id instead of an offset, so it needs one queued entry
        // per row.
        iGbj.FindChild("Label_ExpMoenyMenCount").GetComponent<UILabel>().text = Text.Get(m_QueueStr.Dequeue()); //"隊伍經驗與金錢加成數量"); 
        iGbj.FindChild("Label_ExpMoenyPersent").GetComponent<UILabel>().text = Text.Get((uint)(514022 + iIndex)); //"經驗與金錢加成");
    }
    /// <summary>
    /// Text ids queued by CreateUI for gathering rows and consumed one per row.
    /// </summary>
    private Queue<UInt32> m_QueueStr = new Queue<uint>();
    #endregion

   
    /// <summary>
    /// Panel for hero donations. Five hero frames, each with its own particle effect, sit in a row
    /// under HeroParent. Open heroes are shown in order and centred by moving the parent. Clicking
    /// a frame opens a confirm box, and the purchase goes through Mall.
    /// </summary>
    public class GuildActivityGiveOtherMoney
    {
        public GameObject Self;

        public UIHeroFrame[] m_HeroFrame = new UIHeroFrame[5];

        public UILabel m_Label_Time;

        public UILabel m_Label_DonateContent;

        private bool m_IsTimeUp = false;

        private Transform m_HeroParent;

        private Vector3 m_OriginPos;

        public GuildActivityGiveOtherMoney(GameObject iGbj)
        {
            this.Self = iGbj;
            this.m_Label_Time = Self.FindChild("Label_Time").GetComponent<UILabel>();
            this.m_Label_DonateContent = Self.FindChild("Label_DonateCount").GetComponent<UILabel>();

            m_HeroParent = Self.FindChild("HeroParent");
            // The parent's starting position is kept so every recentring starts from the same
            // origin.
            m_OriginPos = m_HeroParent.localPosition;
            GameObject iDonateEffect = m_HeroParent.FindChild("PARTICLE_05031").gameObject;
            GameObject iTemp_Effect;
            Vector3 pos;
            float iTemp = -73;
            float iScale = 1f;
            // Replaces each of the first five placeholder children with a pooled hero frame at the
            // same position. The new frames are appended after the placeholders, so GetChild(i)
            // still reaches the placeholders, and HeroParent needs at least five of them.
            for (int i = 0; i < 5; i++)
            {
                pos = m_HeroParent.transform.GetChild(i).localPosition;
                m_HeroParent.transform.GetChild(i).gameObject.SetActive(false);

                m_HeroFrame[i] = UIs.GetUI<UIFrame>().GetHeroFrameObj().GetComponent<UIHeroFrame>();
                m_HeroFrame[i].transform.parent = m_HeroParent;
                m_HeroFrame[i].transform.localScale = new Vector3(iScale, iScale, iScale);
                m_HeroFrame[i].LocalPostion(pos);
                m_HeroFrame[i].gameObject.SetActive(true);
                m_HeroFrame[i].AddComponent<UIEventListener>().onClick = OnClick_HeroGiveOtherMoney;      //贈品英雄

                // The scene's single effect moves under the first frame, and frames 2 to 5 get
                // clones with the same name.
                if (i == 0)
                {
                    iDonateEffect.transform.parent = m_HeroFrame[i].transform;
                    iDonateEffect.transform.localPosition = Vector3.zero;
                    iDonateEffect.LocalScale(Vector3.one);
                }
                else
                {
                    iTemp_Effect = UnityEngine.Object.Instantiate(iDonateEffect) as GameObject;
                    iTemp_Effect.name = iDonateEffect.name;
                    iTemp_Effect.transform.parent = m_HeroFrame[i].transform;
                    iTemp_Effect.transform.localPosition = Vector3.zero;
                    iTemp_Effect.LocalScale(Vector3.one);
                }
            }
        }


        public void UpdateUI()
        {
            if (!Self.activeSelf)
            {
                return;
            }
            else
            {
                // When the end time has passed and no expiry request is pending, it sends one
                // request with body byte 1, sets m_IsTimeUp and returns without drawing.
                // GiveOtherMoneyData.Refresh clears the flag again.
                if (Singleton<Society>.Inst.m_GiveOtherMoney.m_EndDataTime <= Singleton<Role>.Inst.serverDateTime && !Singleton<Society>.Inst.m_GiveOtherMoney.m_IsTimeUp)
                {
                    Packet iTemp = Packet.GetTemp();
                    iTemp.Add((byte)1);
                    ClientSocket.Send((byte)21, (byte)57, iTemp, true, true);
                    Singleton<Society>.Inst.m_GiveOtherMoney.m_IsTimeUp = true;
                    return;
                }
                else
                {
                    if (Singleton<Society>.Inst.m_GiveOtherMoney.m_EndDataTime > Singleton<Role>.Inst.serverDateTime)
                    {
                        TimeSpan mTimeSpan = Singleton<Society>.Inst.m_GiveOtherMoney.m_EndDataTime - Singleton<Role>.Inst.serverDateTime;
                        // Hours come from TotalHours, so a 26-hour span shows 26. Minutes are
                        // TotalMinutes mod 60, and seconds are the Seconds part.
                        m_Label_Time.text = string.Format(Text.Get(512023), Mathf.FloorToInt((float)mTimeSpan.TotalHours), Mathf.FloorToInt((float)(mTimeSpan.TotalMinutes % 60)), mTimeSpan.Seconds);
                    }
                }
            }
            DanamicGiveOtherMoney();
            m_Label_DonateContent.text = string.Format(Text.Get(512022), Singleton<Society>.Inst.m_GiveOtherMoney.m_DoanteCount, Singleton<Society>.Inst.m_GiveOtherMoney.MaxDonateCount);
            Self.SetActive(true);
        }
        #region 倒數到期行為
        public void SurplusTime()
        {
            TimeSpan mTimeSpan = Singleton<Society>.Inst.m_GiveOtherMoney.m_EndDataTime - Singleton<Role>.Inst.serverDateTime;
            // At exactly zero seconds neither branch runs. The next tick is negative and sends the
            // expiry request once.
            if (mTimeSpan.TotalSeconds > 0)
            {
                m_Label_Time.text = string.Format(Text.Get(512023), Mathf.FloorToInt((float)mTimeSpan.TotalHours), Mathf.FloorToInt((float)(mTimeSpan.TotalMinutes % 60)), mTimeSpan.Seconds);
            }
            else if (mTimeSpan.TotalSeconds < 0 && !Singleton<Society>.Inst.m_GiveOtherMoney.m_IsTimeUp)
            {
                Packet iTemp = Packet.GetTemp();
                iTemp.Add((Byte)1);
                Singleton<Society>.Inst.m_GiveOtherMoney.m_IsTimeUp = true;
                ClientSocket.Send((Byte)21, (Byte)57, iTemp, true, true);
            }
        }
        #endregion

        #region 動態行為
        public void DanamicGiveOtherMoney()
        {
            int iTemp = 0;
            for (int i = 0; i < m_HeroFrame.Length; i++)
            {
                // All five frames are hidden first, then one is shown per open hero, in data
                // order.
                m_HeroFrame[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < Singleton<Society>.Inst.m_GiveOtherMoney.m_MenData.Length; i++)
            {
                if ((Singleton<Society>.Inst.m_GiveOtherMoney.m_MenData[i].m_ID > 1) && Singleton<Society>.Inst.m_GiveOtherMoney.m_MenData[i].m_donation == 0)
                {
                    m_HeroFrame[iTemp].gameObject.SetActive(true);
                    // OnClick_HeroGiveOtherMoney parses the hero id back from this name.
                    m_HeroFrame[iTemp].gameObject.name = Singleton<Society>.Inst.m_GiveOtherMoney.m_MenData[i].m_ID.ToString(); //記錄ID會用到
                    // iTemp counts the frames shown; the array holds five, so at most five open
                    // heroes fit.
                    m_HeroFrame[iTemp++].SetGuildActivityGiveOtherMoney(Singleton<Society>.Inst.m_GiveOtherMoney.m_MenData[i].m_ID);//設定英雄圖示
                }
            }
            float iSpace = 0;
            GiveOtherMoneyData iData = Singleton<Society>.Inst.m_GiveOtherMoney;
            // With one hero, the parent is shifted by that frame's x so it sits at the origin.
            // With several, it is shifted by the midpoint of the first and last shown frames.
            // Example: frames at -146 and 146 have a midpoint of 0, so the parent stays at its
            // origin. With no open hero the parent keeps its last position.
            if (iData.m_MenCount == 1)
            {
                m_HeroParent.localPosition = new Vector3(m_OriginPos.x - m_HeroFrame[0].transform.localPosition.x, m_OriginPos.y, 0);
            }
            else if(iData.m_MenCount > 1)
            {
                iSpace = (m_HeroFrame[iData.m_MenCount - 1].transform.localPosition.x + m_HeroFrame[0].transform.localPosition.x) / 2;
                iSpace = m_OriginPos.x - iSpace;
                m_HeroParent.localPosition = new Vector3(iSpace, m_OriginPos.y, 0);
            }
        }
        #endregion

        /// <summary>
        /// 點到了哪一位?
        /// </summary>
        public void OnClick_HeroGiveOtherMoney(GameObject iGbj)
        {
            int iPrice = 0;
            int iFund = 0;
            int iContribution = 0;


            // The frame name holds the hero id. Reward row id - 1 gives the sell entry in
            // condition[0], the contribution in rewardData[1] and the fund in rewardData[0].
            iPrice = Singleton<Data>.Inst.uiSellData[(EUISell)Singleton<Data>.Inst.guildActivityRewardData[(StringUtil.ToInt(iGbj.name) - 1)].condition[0]].price;
            iContribution = (int)Singleton<Data>.Inst.guildActivityRewardData[(StringUtil.ToInt(iGbj.name) - 1)].rewardData[1].parameters[1];

            // Once today's cap is reached, the limit message is debounced through CheckSendTime.
            // Too little money opens the silver purchase window instead.
            if (Singleton<Society>.Inst.m_GiveOtherMoney.m_DoanteCount >= Singleton<Society>.Inst.m_GiveOtherMoney.MaxDonateCount)
            {
                if (UIs.GetUI<UIGuildActivity>().CheckSendTime())
                {
                    UIs.AddCenterMessage(Text.Get(512028), false);
                }
                return;
            }
            else if ((long)Singleton<Role>.Inst.roleData.money < iPrice)
            {
                UIs.OpenUI<UIBuy_interface>(new object[] { EUISell.BuySilver });
                return;
            }
            D.Log("俠客ID : " + iGbj.name);
            int iIndex = (StringUtil.ToInt(iGbj.name) - 2) / 5;
            iFund = (int)Singleton<Data>.Inst.guildActivityRewardData[(StringUtil.ToInt(iGbj.name) - 1)].rewardData[0].parameters[1];
            string iGiveOtherString = string.Format(string.Format(Text.Get(Singleton<Data>.Inst.guildActivityRewardData[(StringUtil.ToInt(iGbj.name) - 1)].rewardString), iPrice, iContribution, iFund));
            // The title id is 512056 plus the hero id minus 2, so hero 2 uses 512056. The hero id
            // travels to GiveOtherMoneyCallback as the Byte parameter.
            UIs.OpenUI<UICheckBox>(Text.Get((uint)(512056 + StringUtil.ToInt(iGbj.name) - 2)),                      //贈品俠客
                                   iGiveOtherString,                                                                //貢獻度等information
                                   Text.Get(512026),                                                                //確定
                                   Text.Get(512027),                                                                //取消
                                   string.Empty,
                                   new UICheckBox.CheckCallback(GiveOtherMoneyCallback), (Byte)StringUtil.ToInt(iGbj.name));

        }
        public void GiveOtherMoneyCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
        {
            UIs.CloseUI<UICheckBox>();
            // param is the boxed Byte from OnClick_HeroGiveOtherMoney; unboxing as any other type
            // would throw.
            Byte index = (Byte)param;
            EUISell iTemp = (EUISell)((int)Singleton<Data>.Inst.guildActivityRewardData[index - 1].condition[0]);
            switch (result)
            {
                case UICheckBox.ECheckResult.True:

                    ulong money = Singleton<Role>.Inst.roleData.money;
                    UISellData iData = Singleton<Data>.Inst.uiSellData[iTemp];

                    // Money is checked again at confirmation time, because it may have changed
                    // while the box was open.
                    if ((long)money < iData.price)
                    {
                        UIs.OpenUI<UIBuy_interface>(EUISell.BuySilver);
                    }
                    else
                    {
                        // The hero id rides along in UIConsumerParams, so the purchase is tied to
                        // that hero.
                        Singleton<Mall>.Inst.Send_UIConsume(iTemp, 1, 0, new UIConsumerParams[] { new UIConsumerParams(index, 0) });
                    }
                    return;

                case UICheckBox.ECheckResult.False:
                    return;
            }

        }
    }

   
    /// <summary>
    /// Panel for mentoring. While a pairing lasts it shows the offering side with the partner's
    /// frame, name and countdown. Afterwards it shows the paid sign-in side. Button sprites follow
    /// the 0/1 flags held in Society's m_MasterTeachMe.
    /// </summary>
    public class GuildActivityMasterTeachMe
    {
        public GameObject Self;

        public UILabel m_Label_Title;

        public UILabel m_Label_Btn_MasterTeachMe;

        public UILabel m_Label_SurplusTime;

        public GameObject m_Baizen;
        public GameObject m_Zendean;

        public UILabel m_Label_BaizenReward;
        public UILabel m_Label_ZendeanReward;
        /// <summary>
        /// 一鍵啟動
        /// </summary>
        private UIButton[] m_BtnArray_MasterTeamchMe;
        /// <summary>
        /// 顯示英雄頭像
        /// </summary>
        public UIHeroFrame m_MasterTeamchMeFrame;

        public GuildActivityMasterTeachMe(GameObject iGbj)
        {
            Self = iGbj;
            this.m_Baizen = this.Self.FindChild("MasterTeachMeInfo/Baizen").gameObject;
            this.m_Zendean = Self.FindChild("MasterTeachMeInfo/Zendean").gameObject;
            this.m_Label_SurplusTime = m_Baizen.FindChild("Label_SurplusTime").GetComponent<UILabel>();
            this.m_Label_Title = Self.FindChild("MasterTeachMeInfo/Label_Title").GetComponent<UILabel>();
            this.m_Label_BaizenReward = m_Baizen.FindChild("Rewards/Label_Reward").GetComponent<UILabel>();
            this.m_Label_ZendeanReward = m_Zendean.FindChild("Label_Reward").GetComponent<UILabel>();
            this.m_Label_Btn_MasterTeachMe = Self.FindChild("MasterTeachMeInfo/Btn_MasterTeachMe/Animation/Label").GetComponent<UILabel>();
            // Takes every UIButton on the button object, so all of them change sprite together.
            m_BtnArray_MasterTeamchMe = Self.FindChild("MasterTeachMeInfo/Btn_MasterTeachMe").GetComponents<UIButton>();
            // The sign-in cost label shows the BuyMasterTeachMe sell price.
            this.m_Zendean.FindChild("Label_Cost").GetComponent<UILabel>().text = string.Format(Text.Get(513023),Singleton<Data>.Inst.uiSellData[EUISell.BuyMasterTeachMe].price);
            float iSize = 1.2f;
            // A pooled hero frame placed under the offering side at 1.2 scale and position (360,
            // 65).
            m_MasterTeamchMeFrame = UIs.GetUI<UIFrame>().GetHeroFrameObj().GetComponent<UIHeroFrame>();
            m_MasterTeamchMeFrame.transform.parent = m_Baizen.transform;
            m_MasterTeamchMeFrame.LocalScale(new Vector3(iSize, iSize, iSize));
            m_MasterTeamchMeFrame.LocalPostion(new Vector3(360f, 65f, 0f));
            m_MasterTeamchMeFrame.SetActive(true);

            // Fills the sign-in reward list from lucky bag 639 and the offering list from bag 640.
            ShowLucky(639, this.m_Label_ZendeanReward);
            ShowLucky(640, this.m_Label_BaizenReward);
        }
      
        
        /// <summary>
        /// Goes through the bag's rewards until the first zero item id. On the first one it writes
        /// a header into iLabel using the amounts from reward row 0. Each reward then becomes a
        /// clone of iLabel reading name×amount under the same parent, 38 pixels below the previous
        /// line for the first and 30 for later ones. Example: a label at y 0 with three rewards
        /// gives lines at -38, -68 and -98.
        /// </summary>
        private void ShowLucky(UInt16 iluckyid, UILabel iLabel)
        {
            GuildActivityRewardData iActivityRewardData = Singleton<Data>.Inst.guildActivityRewardData[0];
            string iTemp = "{0}×{1}";
            int i = 0;
            RewardData iRewardData = new RewardData();
            GameObject iGameobject = null;
            Vector3 iPostion = iLabel.transform.localPosition;
            int iTempValue = 0;
            for (int j = 0; j < Singleton<Data>.Inst.luckyBagData[iluckyid].rewards.Length; j++)
            {
                if (Singleton<Data>.Inst.luckyBagData[iluckyid].rewards[j].itemId == 0)
                {
                    break;
                }

                iRewardData = Singleton<Data>.Inst.luckyBagData[iluckyid].rewards[j];
                if (i == 0)
                {
                    // 0x27f is 639, so bag 639 uses text 513017 with two amounts and any other bag
                    // uses 513016 with one.
                    UInt32 mID = (UInt32)(iluckyid == 0x27f ? 513017 : 513016);
                    string iString = Text.Get(mID);
                    if (mID == 513016) //comsume
                    {
                        iLabel.text = string.Format(Text.Get(mID), iActivityRewardData.rewardData[2].parameters[1]);
                    }
                    else if (mID == 513017) //zendean
                    {
                        iLabel.text = string.Format(Text.Get(mID), iActivityRewardData.rewardData[0].parameters[1], iActivityRewardData.rewardData[1].parameters[1]);
                    }
                }
                i++;
                iGameobject = UnityEngine.Object.Instantiate(iLabel.gameObject) as GameObject;
                iGameobject.GetComponent<UILabel>().text = string.Format(iTemp, Text.Get(Singleton<Data>.Inst.itemData[iRewardData.itemId].name), iRewardData.parameters[1]);
                Extension.AddChild(iLabel.transform.parent, iGameobject);
                iGameobject.LocalScale(Vector3.one);
                if (i == 1)
                {
                    iTempValue = 38;
                }
                else
                {
                    iTempValue = 30;
                }
                iGameobject.LocalPostion(new Vector3(iPostion.x, iPostion.y - iTempValue, 0f));
                iPostion = iGameobject.transform.localPosition;
            }
            // For bag 639, ICON4 moves 15 below the last line, and the cost label moves twice the
            // last step below it: 60 after several lines, or 76 after a single line.
            if (iluckyid == 639) // zendean
            {
                Vector3 zendean_pos = m_Zendean.FindChild("ICON4").localPosition;
                m_Zendean.FindChild("ICON4").localPosition = new Vector3(zendean_pos.x, iPostion.y - 15f ,0f);
                zendean_pos = m_Zendean.FindChild("Label_Cost").localPosition;
                m_Zendean.FindChild("Label_Cost").localPosition = new Vector3(zendean_pos.x, iPostion.y - (iTempValue *2), 0f);
            }

        }
        /// <summary>
        /// Picks a side by remaining time: the offering side while the pairing lasts, otherwise the
        /// sign-in side. button_004_N marks an action still available, and button_4or5_D one
        /// already done.
        /// </summary>
        public void UpdateUI()
        {
            if (!this.Self.activeSelf)
            {
                return;
            }
            GuildActivityRewardData iData = Singleton<Data>.Inst.guildActivityRewardData[0];
            TimeSpan mTimeSpan = Singleton<Society>.Inst.m_MasterTeachMe.m_EndDataTime - Singleton<Role>.Inst.serverDateTime;
            if (mTimeSpan.TotalSeconds > 0)
            {
                this.m_Baizen.gameObject.SetActive(true);
                // A flag value other than 0 or 1 leaves the reward block, the done label and the
                // sprites as they were.
                if (Singleton<Society>.Inst.m_MasterTeachMe.m_Baijin == 0)
                {
                    m_Baizen.FindChild("Label_AlreadyBaizen").gameObject.SetActive(false);
                    m_Label_BaizenReward.transform.parent.SetActive(true);
                    for (int i = 0; i < m_BtnArray_MasterTeamchMe.Length; i++)
                    {
                        m_BtnArray_MasterTeamchMe[i].hoverSprite = "button_004_N";
                        m_BtnArray_MasterTeamchMe[i].normalSprite = "button_004_N";
                    }
                }
                else if (Singleton<Society>.Inst.m_MasterTeachMe.m_Baijin == 1)
                {
                    m_Label_BaizenReward.transform.parent.SetActive(false);
                    m_Baizen.FindChild("Label_AlreadyBaizen").gameObject.SetActive(true);
                    for (int j = 0; j < m_BtnArray_MasterTeamchMe.Length; j++)
                    {
                        m_BtnArray_MasterTeamchMe[j].hoverSprite = "button_4or5_D";
                        m_BtnArray_MasterTeamchMe[j].normalSprite = "button_4or5_D";
                    }
                }
                m_MasterTeamchMeFrame.SetGuiladActivityMasterTeachMe();
                m_Baizen.FindChild("Label_Master").GetComponent<UILabel>().text = string.Format(Text.Get(513004), Singleton<Society>.Inst.m_MasterTeachMe.m_ZedeanName);
                this.m_Label_SurplusTime.text = string.Format(Text.Get(513011), Mathf.FloorToInt((float)mTimeSpan.TotalHours), Mathf.FloorToInt((float)(mTimeSpan.TotalMinutes % 60)), mTimeSpan.Seconds);
                this.m_Zendean.gameObject.SetActive(false);
                // Shows the flag value over 1, so 0/1 before the offering and 1/1 after.
                this.m_Label_Btn_MasterTeachMe.text = string.Format(Text.Get(513012), Singleton<Society>.Inst.m_MasterTeachMe.m_Baijin, 1);
                this.m_Label_Title.text = Text.Get(513015);
            }
            else
            {
                this.m_Baizen.gameObject.SetActive(false);
                if (Singleton<Society>.Inst.m_MasterTeachMe.m_Zendean == 1)
                {
                    for (int i = 0; i < m_BtnArray_MasterTeamchMe.Length; i++)
                    {
                        m_BtnArray_MasterTeamchMe[i].hoverSprite = "button_4or5_D";
                        m_BtnArray_MasterTeamchMe[i].normalSprite = "button_4or5_D";
                    }
                }
                else if(Singleton<Society>.Inst.m_MasterTeachMe.m_Zendean == 0)
                {
                    for (int i = 0; i < m_BtnArray_MasterTeamchMe.Length; i++)
                    {
                        m_BtnArray_MasterTeamchMe[i].hoverSprite = "button_004_N";
                        m_BtnArray_MasterTeamchMe[i].normalSprite = "button_004_N";
                    }
                }
                this.m_Zendean.gameObject.SetActive(true);
               
                // Shows the sign-in flag over 1, in the same way as the offering progress.
                this.m_Label_Btn_MasterTeachMe.text = string.Format(Text.Get(513013), Singleton<Society>.Inst.m_MasterTeachMe.m_Zendean, 1);
                this.m_Label_Title.text = Text.Get(513014);
            }
        }

        /// <summary>
        /// Runs on each mentoring timer tick. Once time runs out, or the page is no longer 2, it
        /// sets m_PageKind to 1 and redraws the sign-in side.
        /// </summary>
        public void SurplusTime()
        {
            TimeSpan mTimeSpan = Singleton<Society>.Inst.m_MasterTeachMe.m_EndDataTime - Singleton<Role>.Inst.serverDateTime;
            if ((mTimeSpan.TotalSeconds > 0f) && (Singleton<Society>.Inst.m_MasterTeachMe.m_PageKind == 2))
            {
                this.m_Label_SurplusTime.text = string.Format(Text.Get(513011), Mathf.FloorToInt((float)mTimeSpan.TotalHours), Mathf.FloorToInt((float)(mTimeSpan.TotalMinutes % 60)), mTimeSpan.Seconds);
            }
            else
            {
                Singleton<Society>.Inst.m_MasterTeachMe.m_PageKind = 1;
                this.UpdateUI();
            }
        }
    }
    /// <summary>
    /// Salary panel. It shows a VIP badge and bonus on the info row of the role's level bracket,
    /// colours the bonus text by VIP status, and switches the claim button by flag 2403.
    /// </summary>
    public class GuildActivitySalary
    {
        /// <summary>
        /// Colours: index 0 is the default dark tone, 1 is red for a VIP bonus, and 2 is gold for a
        /// VIP badge.
        /// </summary>
        private static Color32[] m_Color = { new Color32(101, 76, 51, 217), new Color32(255, 85, 85, 255), new Color32(251, 239, 104, 255) };
        #region 基本型態
        public GameObject Self;
        /// <summary>
        /// VIP widgets of one info row. When shown, the bonus is written as X followed by 100 plus
        /// the VIP percent, so a 20 percent bonus reads X120%.
        /// </summary>
        public struct SalaryVip
        {
            public UISprite m_Vippic;
            public UILabel m_Vipaddition;

            public UILabel m_VipLv;

            public void Show(bool iIsShow)
            {
                this.m_Vippic.SetActive(iIsShow);
                this.m_Vipaddition.SetActive(iIsShow);
                if (iIsShow)
                {
                    string iTemp_01 = "X{0}%";
                    string iTemp_02 = "VIP";
                    this.m_Vipaddition.text = string.Format(iTemp_01, Singleton<Data>.Inst.vipData[(ushort)Singleton<Role>.Inst.roleData.vip].GuildActivitySalaryAddtion + 100);

                    m_Vippic.color = Singleton<Role>.Inst.roleData.vip > 0 ? m_Color[2] : m_Color[0]; //金 or 黑
                    m_VipLv.text = Singleton<Role>.Inst.roleData.vip > 0 ? iTemp_02 + Singleton<Role>.Inst.roleData.vip.ToString() : iTemp_02; //金 or 黑
                }
            }
        }
        #endregion

        // Fields
        private UILabel m_Label_BtnTitle;
        private UIButton m_BtnGet;
        private Vector3 m_VipPos;
        private UILabel m_LabTodayReputation;//今日聲望
        private SalaryVip[] m_SalaryVip;
        public GuildActivitySalary(GameObject iGbj)
        {
            Self = iGbj;
            Transform iTransform = this.Self.FindChild("Info_Title");
            this.m_Label_BtnTitle = this.Self.FindChild("Btn_Get/Animation/Label").GetComponent<UILabel>();
            this.m_BtnGet = this.Self.FindChild("Btn_Get").GetComponent<UIButton>();
            // Sized by Info_Title's child count, so it covers every row CreateUI made, because
            // OnLoadComplete runs CreateUI before this constructor.
            SalaryVip[] iArraySalaryVip = new SalaryVip[iTransform.childCount];
            for (int i = 0; i < iTransform.childCount; i++)
            {
                iArraySalaryVip[i].m_VipLv = iTransform.GetChild(i).FindChild("Sprite_Vip/Label_Viplv").GetComponent<UILabel>();
                iArraySalaryVip[i].m_Vippic = iTransform.GetChild(i).FindChild("Sprite_Vip").GetComponent<UISprite>();
                iArraySalaryVip[i].m_Vipaddition = iTransform.GetChild(i).FindChild("Label_VipAddition").GetComponent<UILabel>();
                iArraySalaryVip[i].m_Vippic.SetActive(false);
                iArraySalaryVip[i].m_Vipaddition.SetActive(false);
            }
            m_SalaryVip = iArraySalaryVip;
            m_LabTodayReputation = Self.FindChild("Label_reputation").GetComponent<UILabel>();
        }

        /// <summary>
        /// Colours every row's bonus label red for a VIP role and in the default tone otherwise.
        /// </summary>
        private void SetVipAddition()
        {
            for (int i = 0; i < m_SalaryVip.Length; i++)
            {
                if (Singleton<Role>.Inst.roleData.vip != 0)//有vip
                {
                    m_SalaryVip[i].m_Vipaddition.color = m_Color[1];
                }
                else
                {
                    m_SalaryVip[i].m_Vipaddition.color = m_Color[0];
                }
            }
        }
        /// <summary>
        /// Hides the first row currently showing a badge, then finds the bracket among rows 21 to
        /// 29 that holds the role's level and shows the badge on the matching row, 0 to 8. With no
        /// match and a level below row 21's minimum, nothing is shown; with no match otherwise, row
        /// 0 is shown.
        /// </summary>
        private void SetVipSprite()
        {
            for (int i = 0; i < this.m_SalaryVip.Length; i++)
            {
                if (this.m_SalaryVip[i].m_Vippic.gameObject.activeSelf)
                {
                    this.m_SalaryVip[i].Show(false);
                    break;
                }
            }
            int iCompare = 0;
            for (int i = 0x15; i < 30; i++)
            {
                GuildActivityRewardData data = Singleton<Data>.Inst.guildActivityRewardData[i];
                if (((data.conditionKind == EGuildRewardConditionKind.Level) && (Singleton<Role>.Inst.roleData.level >= data.condition[0])) && (Singleton<Role>.Inst.roleData.level <= data.condition[1]))
                {
                    iCompare = i - 0x15;
                    break;
                }
            }
            if ((iCompare == 0) && (Singleton<Role>.Inst.roleData.level < Singleton<Data>.Inst.guildActivityRewardData[0x15].condition[0]))
            {
                return;
            }
            this.m_SalaryVip[iCompare].Show(true);
        }

        #region METHOD
        public void UpDateUI()
        {
            if (!this.Self.gameObject.activeSelf)
            {
                return;
            }
            SetVipAddition();
            SetVipSprite();

            // Flag 2403 marks the salary as claimed today. It picks both the button text and the
            // greyed or normal sprite.
            this.m_Label_BtnTitle.text = Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2403) ? Text.Get(511032) : Text.Get(511034);
            this.m_LabTodayReputation.text = string.Format(Text.Get(511035), Singleton<Role>.Inst.roleData.m_GuildReputation);
            if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2403))
            {
                this.m_BtnGet.normalSprite = "button_4or5_D";
                this.m_BtnGet.hoverSprite = "button_4or5_D";
            }
            else
            {
                this.m_BtnGet.normalSprite = "button_004_N";
                this.m_BtnGet.hoverSprite = "button_004_N";
            }
        }
        #endregion
    }

    /// <summary>
    /// Gathering panel. It enables the sign and reward buttons by time window and done flags, and
    /// shows the member count, lucky-bag count and bonuses computed by Society's
    /// m_GatherGroundOfPeople.
    /// </summary>
    public class GuildActivityGatherGroundOfPeople
    {
        // Fields
        public GameObject Self;
        private UILabel m_Label_ReachMenCount;
        private UILabel m_Label_LuckyBagCount;
        private UILabel m_Label_Expaddition;
        private UILabel m_Label_Moneyaddition;
        //簽到
        private UILabel m_Label_BtnSign;
        //領幸運袋
        private UILabel m_Label_BtnReward;

        private UIButton[] m_BtnArraySign;
        private UIButton[] m_BtnArrayReward;

        private int Sign_Flag;        //打卡當下紀錄的Falg

        private int Reward_Falg;    //偵測紀錄的Falg

        private bool m_IsFake = true;

        public GuildActivityGatherGroundOfPeople(GameObject iGbj)
        {
            Self = iGbj;
            // GetComponents returns every UIButton on each object, so one logical button may carry
            // several components that are switched together.
            m_BtnArraySign = Self.FindChild("Btn_Sign").GetComponents<UIButton>();
            m_BtnArrayReward = Self.FindChild("Btn_Reward").GetComponents<UIButton>();
            m_Label_BtnSign = m_BtnArraySign[0].FindChild("Animation/Label").GetComponent<UILabel>();
            m_Label_BtnReward = m_BtnArrayReward[0].FindChild("Animation/Label").GetComponent<UILabel>();

            m_Label_ReachMenCount = Self.FindChild("Info_Bottom/Label_ReachMenCount").GetComponent<UILabel>();
            m_Label_LuckyBagCount = Self.FindChild("Info_Bottom/Label_LuckyBagCount").GetComponent<UILabel>();
            m_Label_Expaddition = Self.FindChild("Info_Bottom/Label_Expaddition").GetComponent<UILabel>();
            m_Label_Moneyaddition = Self.FindChild("Info_Bottom/Label_Moneyaddition").GetComponent<UILabel>();
        }
        //幸運袋

        #region METHOD
        public void UpdateUI()
        {
           
            if (!this.Self.activeSelf)
            {
                return;
            }
            
            this.m_Label_BtnSign.text = !Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2803) ? Text.Get(514030) : Text.Get(514031);
            this.m_Label_BtnReward.text = !Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 900) ? Text.Get(514032) : Text.Get(514032);
            // The sign button is enabled only inside the sign-up window while flag 2803 is clear.
            // The reward button is enabled only inside the reward window while flag 900 is clear.
            if (Singleton<Society>.Inst.IsOnSignTime())
            {
                D.Log("是否為簽到開放時間 = YES");
                if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2803))
                {
                    D.Log("是否已簽 = YES");
                    SighBtnControl(false);
                }
                else
                {
                    D.Log("是否已簽 = NO");
                    SighBtnControl(true);
                }
            }
            else
            {
                D.Log("是否為簽到開放時間 = NO");
                SighBtnControl(false);
            }
            if (Singleton<Society>.Inst.IsOnGetRewardTime())
            {
                D.Log("是否為領獎開放時間 = YES");
                if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 900))
                {
                    D.Log("是否已領 = YES");
                    GetRewardBtnControl(false);
                }
                else
                {
                    GetRewardBtnControl(true);
                }
            }
            else
            {
                D.Log("是否為領獎開放時間 = NO");
                GetRewardBtnControl(false);
            }
            m_Label_ReachMenCount.text = string.Format(Text.Get(514026), Singleton<Society>.Inst.m_GatherGroundOfPeople.m_SingMenCount);
            // Both bonus labels show the same GetExpMoneyAddition value, one for experience and
            // one for money.
            m_Label_LuckyBagCount.text = string.Format(Text.Get(514027), Singleton<Society>.Inst.m_GatherGroundOfPeople.GetLuckyBagCount());
            m_Label_Expaddition.text = string.Format(Text.Get(514028), Singleton<Society>.Inst.m_GatherGroundOfPeople.GetExpMoneyAddition());
            m_Label_Moneyaddition.text = string.Format(Text.Get(514029), Singleton<Society>.Inst.m_GatherGroundOfPeople.GetExpMoneyAddition());
        }

        //簽到
        public void SighBtnControl(Boolean iIsOpen)
        {
            // Sets isEnabled and the visual state on every UIButton component of the sign button.
            for (int i = 0; i < m_BtnArraySign.Length; i++)
            {
                m_BtnArraySign[i].isEnabled = iIsOpen;
                BtnSetState(m_BtnArraySign[i], iIsOpen);
            }
        }
        /// <summary>
        /// 領取幸運袋
        /// </summary>
        public void GetRewardBtnControl(Boolean iIsOpen)
        {
            for (int i = 0; i < m_BtnArraySign.Length; i++)
            {
                m_BtnArrayReward[i].isEnabled = iIsOpen;
                BtnSetState(m_BtnArrayReward[i], iIsOpen);
            }
        }
        /// <summary>
        ///  防呆按鈕啟動與關閉
        /// </summary>
        /// <param name="iIsSign"></param>
        private void BtnAction(Boolean iIsSign)
        {
            // Enables one button and disables the other, then forces each one off when its done
            // flag is set: 2803 for signing and 900 for the reward.
            for (int i = 0; i < m_BtnArraySign.Length; i++)
            {
                m_BtnArraySign[i].isEnabled = iIsSign;
                m_BtnArrayReward[i].isEnabled = !iIsSign;
                BtnSetState(m_BtnArraySign[i], iIsSign);
                BtnSetState(m_BtnArrayReward[i], !iIsSign);
            }

            if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2803))
            {
                for (int i = 0; i < m_BtnArraySign.Length; i++)
                {
                    m_BtnArraySign[i].isEnabled = false;
                    BtnSetState(m_BtnArraySign[i], false);
                }
            }

            if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 900))
            {
                for (int i = 0; i < m_BtnArraySign.Length; i++)
                {
                    m_BtnArrayReward[i].isEnabled = false;
                    BtnSetState(m_BtnArrayReward[i], false);
                }
            }
        }


        private void BtnActionHKver(Boolean iIsSign)
        {
            for (int i = 0; i < m_BtnArraySign.Length; i++)
            {
                m_BtnArraySign[i].isEnabled = iIsSign;
                m_BtnArrayReward[i].isEnabled = !iIsSign;
                BtnSetState(m_BtnArraySign[i], iIsSign);
                BtnSetState(m_BtnArrayReward[i], !iIsSign);
            }

            if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2803))
            {
                for (int i = 0; i < m_BtnArraySign.Length; i++)
                {
                    m_BtnArraySign[i].isEnabled = false;
                    BtnSetState(m_BtnArraySign[i], false);
                }
            }

            if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 900))
            {
                for (int i = 0; i < m_BtnArraySign.Length; i++)
                {
                    m_BtnArrayReward[i].isEnabled = false;
                    BtnSetState(m_BtnArrayReward[i], false);
                }
            }
        }

        /// <summary>
        /// Maps enabled to the Normal state and disabled to Disabled, passing true as the second
        /// argument of SetState.
        /// </summary>
        private void BtnSetState(UIButton iBtn, Boolean iIsEnable)
        {
            UIButtonColor.State iState = iIsEnable == true ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
            iBtn.SetState(iState, true);
        }

        #endregion
    }
    //=================================================================
    /// <summary>
    /// 派遣、出兵任務
    /// </summary>
    public class GuildActivityMession
    {
        MessionUint[] m_MessionUint;
        GameObject m_BtnRefreshMession;
        GameObject Self;
        public UILabel m_LabelComplishCount;
        public GuildActivityMession()
        {
            m_MessionUint = new MessionUint[5];// 預設五
            GameObject tmp = null;
            for (int i = 0; i < m_MessionUint.Length; i++)
            {
                m_MessionUint[i] = new MessionUint(tmp);
            }
        }

        /// <summary>
        /// Binds one unit per mission up to Society's m_MessionCount, then shows the completed
        /// count.
        /// </summary>
        public void UpdateUI()
        {
            if (!Self.activeSelf) { return; }

            for (int i = 0; i < Singleton<Society>.Inst.m_Mession.m_MessionCount; i++)
            {
                m_MessionUint[i].SetData(Singleton<Society>.Inst.m_Mession.m_ArrayMessionData[i]);
            }
            m_LabelComplishCount.text = Singleton<Society>.Inst.m_Mession.m_ComplishedCount.ToString();
        }



        #region 單一任務

        public class MessionUint
        {
            /// <summary>
            /// Star tiers from 1 to 5, cast directly from the mission's star byte in SetData.
            /// </summary>
            private enum EStar : byte
            {
                White = 1,//白色星...........
                Green = 2,//綠色............
                Blue = 3,//藍色
                Purple = 4, //紫色
                Golden = 5,//金色
            }
            GameObject Self;
            public UIItemFrame m_ItemFram;

            GameObject m_BtnAccept;

            UILabel m_LabelGiveItem;

            EStar m_Star;
            public MessionUint(GameObject iGbj)
            {
                Self = iGbj;
                m_ItemFram = UIs.GetUI<UIItemFrame>().GetComponent<UIItemFrame>();
                m_ItemFram.transform.parent = Self.transform;
                m_ItemFram.LocalPostion(Vector3.one);
                m_BtnAccept.AddComponent<UIEventListener>().onClick = OnClick_AcceptMession;
            }

            public void SetData(GuildActivityMessionData.MessionData iData)
            {
                m_Star = (MessionUint.EStar)iData.m_StarCount;
                switch (m_Star)
                {
                    case EStar.White:
                        break;
                    case EStar.Green:
                        break;
                    case EStar.Blue:
                        break;
                    case EStar.Purple:
                        break;
                    case EStar.Golden:
                        break;
                }
            }

            private void OnClick_AcceptMession(GameObject iGbj)
            {
                Packet temp = Packet.GetTemp();
                ClientSocket.Send(0, 0, false, true);
            }
        }
        #endregion
    } 
}
