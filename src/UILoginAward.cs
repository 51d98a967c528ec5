/*
 * Login-reward window: at load it places thirty pooled item frames in a grid and makes one tab per
 * reward kind. On each open it reads the role's login counters and the LoginAward ID lists, and
 * marks each award frame as claimed or not. While today's daily award is unclaimed, Update waits
 * about a second and then sends the daily request. After that claim, ActionUpdateUI can start the
 * same timed request for the continuous-login award. m_CountTime, m_WaitProtocolTime and
 * m_IsSendAction are shared by both timed requests. Clicks are held back until the reply has been
 * missing for over twenty seconds.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class UILoginAward : UIController
{
    /// <summary>
    /// Size of the frame pool built in InitAwardItem; award entries past this count have no frame
    /// to appear in.
    /// </summary>
    private const byte MAX_AWARD_NUM = 30;
    private const byte MAX_TAB_NUM = 4;

    /// <summary>
    /// Grid layout for award frames: eight per row, 100 units apart across and 90 down, starting at
    /// (-250, 153).
    /// </summary>
    private const float AWARD_START_X = -250.0f;
    private const int AWARD_START_Y = 153;
    private const int AWARD_GAP_X = 100;
    private const int AWARD_GAP_Y = 90;
    private const int AWARD_ROW_NUM = 8;
    /// <summary>
    /// A list longer than this turns scrolling on in UpdateScrollViewInfo, and an index past it
    /// moves the panel down.
    /// </summary>
    private const int AWARD_PAGE_NUM = 30; //Object number , let ui item as page

    private const int RECYCLE_DAYS = 30;
    /// <summary>
    /// Divisor applied to the daily index in UpdateScrollViewInfo before it is compared with
    /// AWARD_PAGE_NUM.
    /// </summary>
    private const int MOD_NUM = 31;

    /// <summary>
    /// Target y values for the award panel's spring: the top when the current entry is on the first
    /// page, otherwise further down.
    /// </summary>
    const int SCROLL_UP_POS = -5;
    const int SCROLL_DOWN_POS = 95;

    private const int TAB_START_X = 0; //Local x
    private const int TAB_START_Y = 0;
    /// <summary>
    /// Vertical spacing between stacked tabs in CheckTabOpen.
    /// </summary>
    private const int TAB_GAP_Y = 81;

    /// <summary>
    /// Update compares the accumulated frame time, in seconds, against this before sending a
    /// request.
    /// </summary>
    private const float ANIMATION_TIME = 1.0f; //wait daily login sprite animation
    /// <summary>
    /// Seconds without a reply after which CheckIfNeedToSendActionAgain lets a click re-arm the
    /// request or go through.
    /// </summary>
    private const int WAIT_PROTOCOL_TIME = 20; //防止網路斷線

    public UILabel m_MeLingLabel;
    public UILabel m_CountTimeLabel;
    public UILabel m_dailyLoginLabel;
    public GameObject m_BGObj;
    public GameObject m_GetVIPBonusObj;
    public GameObject m_TabBakObj;
    public GameObject m_TabParent;
    public UIScrollView m_AwardParent;
    public GameObject m_VIPObj;
    public Transform m_3DModelParent;

    /// <summary>
    /// Created once in InitAwardItem and reused; frame i shows the i-th award of the tab being
    /// shown.
    /// </summary>
    private List<GameObject> m_AwardItemObjList;
    /// <summary>
    /// Tab 0 shows daily awards and tab 1 continuous awards; a tab's index plus one is its
    /// ELoginreward value.
    /// </summary>
    private List<GameObject> m_TabObjList;

    /// <summary>
    /// Tab whose awards are shown; UpdateReceiveHint and UpdateScrollViewInfo branch on it, so it
    /// must be set before they run.
    /// </summary>
    public ELoginreward m_NowAwardState;
    /// <summary>
    /// Next daily refresh moment, computed by SetCountTime and counted down in UpdateCountTime.
    /// </summary>
    public DateTime m_ResetTime;


    /// <summary>
    /// Set while the daily award is unclaimed; Update then sends the daily request once
    /// ANIMATION_TIME has passed.
    /// </summary>
    public bool m_IsAutoReceiveDaily;
    /// <summary>
    /// Armed by ActionUpdateUI or CheckIfNeedToSendActionAgain after the daily claim, so the
    /// continuous award is requested the same way.
    /// </summary>
    public bool m_IsAutoReceiveContinue;

    /// <summary>
    /// Shared by both auto-receive paths and reset to zero whenever one of them is armed.
    /// </summary>
    public float m_CountTime; //wait for receive award
    /// <summary>
    /// Zero-based position of today's award in the daily list, taken from dailyLoginDays modulo 30.
    /// </summary>
    public int m_NowDaysIndex;
    /// <summary>
    /// One-based continuous-login day, compared against each continuous award's days value.
    /// </summary>
    public int m_ContinueDays;
    public GameObject m_BackBtnObj;
    //temp
    public ModelController m_ModelController;
    private EGender m_NowModelGender;

    /// <summary>
    /// Guards Update so one request goes out per arming; clearing it makes Update send again.
    /// </summary>
    public bool m_IsSendAction;

    /// <summary>
    /// Grows only while an auto-receive flag is set, and is compared with WAIT_PROTOCOL_TIME.
    /// </summary>
    private float m_WaitProtocolTime; //防止網路斷線




    /// <summary>
    /// Runs once on load: hooks the buttons, builds the pooled award frames and the tabs, then loads
    /// the 3D model.
    /// </summary>
    protected override void OnLoadComplete()
    {

        transform.localPosition = new Vector3(0, 0, AWARD_START_X);
        // OnOpenUI indexes m_AwardItemObjList and m_TabObjList, so both must be built here first.
        InitEvent();
        InitAwardItem();
        InitTab();
        CoroutineMgr.StartCoroutineEx(Get3DModel());
    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        RenderSettingsController.SetRender(ERenderKind.UI3D, EQuality.None, eWeatherType.None);

        m_NowAwardState = ELoginreward.None;
        // The modulo wraps the count into a thirty-day cycle; for example a count of 31 gives
        // index 1.
        m_NowDaysIndex = Singleton<Role>.Inst.roleData.dailyLoginDays % 30;
        // Adding one turns the stored count into the day number compared with award days, so a
        // stored 2 makes day 3 current.
        m_ContinueDays = Singleton<Role>.Inst.roleData.continueLoginDays + 1; //Start from 0
        m_CountTime = 0.0f;
        m_WaitProtocolTime = 0.0f;

        SetCountTime();
        // The award ID lists are refreshed before the tabs and frames read them.
        Singleton<LoginAward>.Inst.CollactionAward();
        CheckTabOpen();

        RenderSettingsController.SetRender(ERenderKind.UI3D, EQuality.None, eWeatherType.None);

        UIs.current.m_UILightController.SetUILight(m_3DModelParent, 0.75f, 0f, 200, 0.5f, Consts.UILightColor_Yellow);

        ShowDailyAward();
        // Flag 1 clear means today's daily award is unclaimed, so Update will claim it
        // automatically.
        if (!Function.GetFlag(Singleton<Role>.Inst.roleData.dailyAwardFlag, 1))
        {
            m_IsAutoReceiveDaily = true;
        }



        //temp : if gender differ , update
        if (m_NowModelGender != Singleton<Role>.Inst.appearanceData.gender)
        {

            // The model is rebuilt only when the role's gender has changed since Get3DModel last
            // ran.
            CoroutineMgr.StartCoroutineEx(Get3DModel());
        }


        // Cleared after ShowDailyAward so the armed auto-receive in Update sends its request once.
        m_IsSendAction = false; //update send activity 

        base.OnOpenUI(callByPrevius, paramList);

    }

    protected override bool OnCloseUI(object[] paramList)
    {
        Singleton<MTenshaDanData>.Inst.GetDanTip(true);

        return base.OnCloseUI(paramList);
    }

    IEnumerator Get3DModel()
    {
        // Picks one of two model IDs by whether the gender is Boy, and records the gender so
        // OnOpenUI can detect a change.
        ushort _ModelID = Singleton<Role>.Inst.appearanceData.gender == EGender.Boy ? Consts.m_NpcD_BMPlayerID : Consts.m_NpcD_BWPlayerID;
        m_NowModelGender = Singleton<Role>.Inst.appearanceData.gender;


        Appearance _Appearance = new Appearance(0, EModelKind.Npc, _ModelID);
        // The coroutine ends only after UpdateBody's own coroutine has finished.
        yield return CoroutineMgr.StartCoroutineEx(m_ModelController.UpdateBody(m_ModelController.transform, _Appearance, EModelUseKind.User2D, EModelMotionKind.Idle)).coroutine;

    }

    private void InitEvent()
    {
        UIEventListener.Get(m_BGObj).onClick = OnBGClick;
        UIEventListener.Get(m_GetVIPBonusObj).onClick = OnReceiveClick;
        // The back button shares the background's close handler, including its wait check.
        UIEventListener.Get(m_BackBtnObj).onClick = OnBGClick;

    }

    private void InitAwardItem()
    {
        m_AwardItemObjList = new List<GameObject>();

        UIFrame iUIFrame = UIs.GetUI<UIFrame>();

        int i;
        for (i = 0; i < MAX_AWARD_NUM; i++)
        {
            // Each frame comes from UIFrame and is reparented under the scroll view.
            GameObject _FramObj = iUIFrame.GetItemFrameObj();

            _FramObj.transform.parent = m_AwardParent.transform;
            _FramObj.transform.localScale = Vector3.one;
            // Column is i % 8 and row is i / 8; for example i = 10 lands at x = -250 + 2 * 100 =
            // -50, y = 153 - 1 * 90 = 63.
            _FramObj.transform.localPosition = new Vector3(AWARD_START_X + (i % AWARD_ROW_NUM) * AWARD_GAP_X, AWARD_START_Y - (i / AWARD_ROW_NUM) * AWARD_GAP_Y, 0.0f);
            m_AwardItemObjList.Add(_FramObj);
        }
    }

    private void InitTab()
    {
        m_TabObjList = new List<GameObject>();

        int i;
        // Starting at 1 skips the enum's first value, so one tab is made for each later
        // ELoginreward value; CheckTabOpen sets their positions and visibility.
        for (i = 1; i < Enum.GetNames(typeof(ELoginreward)).Length; i++)
        {
            GameObject _TabObj = Instantiate(m_TabBakObj, Vector3.zero, Quaternion.identity) as GameObject;
            _TabObj.transform.parent = m_TabParent.transform;

            _TabObj.transform.localScale = Vector3.one;

            UIEventListener.Get(_TabObj).onClick = OnTabClick;

            m_TabObjList.Add(_TabObj);
        }


    }

    private void SetCountTime()
    {
        DateTime _CurDate = Singleton<Role>.Inst.serverDateTime;

        // At or after the refresh hour the next reset is tomorrow; for example, with a refresh
        // hour of 5, 23:00 gives 05:00 the next day, while 03:00 gives 05:00 the same day.
        if (Singleton<Role>.Inst.serverDateTime.Hour >= Consts.DAILY_REFRESH_HOUR) //Already to next day
        {
            _CurDate = _CurDate.Add(new TimeSpan(1, 0, 0, 0));
        }

        m_ResetTime = new DateTime(_CurDate.Year, _CurDate.Month, _CurDate.Day, (int)Consts.DAILY_REFRESH_HOUR, 0, 0);

    }


    private void CheckTabOpen()
    {
        LoginRewareData _Data;
        // _TabIndex counts the tabs shown so far, so each shown tab sits one TAB_GAP_Y below the
        // last; with no daily awards the continuous tab moves up to y = 0.
        int _TabIndex = 0;

        if (Singleton<LoginAward>.Inst.m_DailyAwardIDList.Count > 0)
        {
            // The caption comes from the first award's activityTab text; an ID missing from the
            // table leaves it blank.
            if (Singleton<Data>.Inst.loginRewareData.TryGetValue(Singleton<LoginAward>.Inst.m_DailyAwardIDList[0], out _Data))
            {
                m_TabObjList[0].FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(_Data.activityTab);
            }
            else
            {
                m_TabObjList[0].FindChild("Animation/Label").GetComponent<UILabel>().text = string.Empty;
            }


            // The z value is copied from the template so the tabs keep its depth.
            m_TabObjList[0].transform.localPosition = new Vector3(TAB_START_X, TAB_START_Y - _TabIndex * TAB_GAP_Y, m_TabBakObj.transform.localPosition.z);
            m_TabObjList[0].SetActive(true);
            _TabIndex++;
        }
        else
        {
            m_TabObjList[0].SetActive(false);
        }

        if (Singleton<LoginAward>.Inst.m_ContinueAwardIDList.Count > 0)
        {
            if (Singleton<Data>.Inst.loginRewareData.TryGetValue(Singleton<LoginAward>.Inst.m_ContinueAwardIDList[0], out _Data))
            {
                m_TabObjList[1].FindChild("Animation/Label").GetComponent<UILabel>().text = Text.Get(_Data.activityTab);
            }
            else
            {
                m_TabObjList[1].FindChild("Animation/Label").GetComponent<UILabel>().text = string.Empty;
            }


            m_TabObjList[1].transform.localPosition = new Vector3(TAB_START_X, TAB_START_Y - _TabIndex * TAB_GAP_Y, m_TabBakObj.transform.localPosition.z);
            m_TabObjList[1].SetActive(true);
            _TabIndex++;
        }
        else
        {
            m_TabObjList[1].SetActive(false);
        }


    }

    void Update()
    {
        // The countdown label is refreshed every frame, whether or not a claim is pending.
        UpdateCountTime();

        if (m_IsAutoReceiveDaily)
        {

            m_CountTime += Time.deltaTime;//Animation play 1 few second , then receive

            // This timer keeps running after the request is sent, which lets
            // CheckIfNeedToSendActionAgain notice a reply that never came.
            m_WaitProtocolTime += Time.deltaTime;

            if (m_CountTime > ANIMATION_TIME)
            {
                // m_IsSendAction makes the request go out once, not on every frame after the
                // delay.
                if (!m_IsSendAction)
                {
                    m_IsSendAction = true;
                    Singleton<LoginAward>.Inst.SendDailyLoginAction();
                }


            }


        }


        if (m_IsAutoReceiveContinue)
        {
            m_CountTime += Time.deltaTime;//Animation play 1 few second , then receive
            m_WaitProtocolTime += Time.deltaTime;


            if (m_CountTime > ANIMATION_TIME)
            {
                if (!m_IsSendAction)
                {
                    m_IsSendAction = true;
                    // The view switches to the continuous tab before sending; m_NowAwardState must
                    // be set before UpdateReceiveHint and UpdateScrollViewInfo read it.
                    UpdateTabBanner(m_TabObjList[1]);
                    m_NowAwardState = ELoginreward.ContinueLogin;
                    UpdateAward(ELoginreward.ContinueLogin);
                    UpdateReceiveHint();
                    UpdateScrollViewInfo();

                    Singleton<LoginAward>.Inst.SendContinueLoginAction();
                }

            }

        }

    }

    private void UpdateTabBanner(GameObject iObj)
    {
        int i;
        for (i = 0; i < m_TabObjList.Count; i++)
        {
            UIButton _TabUIButton = m_TabObjList[i].GetComponent<UIButton>();

            // Tabs are matched by instance ID; the chosen one gets the button_001_D sprites and
            // every other tab button_001_N.
            if (m_TabObjList[i].GetInstanceID() == iObj.GetInstanceID())
            {
                iObj.GetComponent<UIButton>().normalSprite = "button_001_D";
                iObj.GetComponent<UIButton>().hoverSprite = "button_001_D";
            }
            else
            {
                _TabUIButton.normalSprite = "button_001_N";
                _TabUIButton.hoverSprite = "button_001_N";
            }



        }
    }

    private void UpdateCountTime()
    {
        // Remaining time until the reset; only its hours, minutes and seconds fill the three slots
        // of text 148.
        TimeSpan _TS = m_ResetTime - Singleton<Role>.Inst.serverDateTime;

        m_CountTimeLabel.text = string.Format(Text.Get(148), _TS.Hours, _TS.Minutes, _TS.Seconds);
    }

    private void UpdateAward(ELoginreward iType)
    {
        switch (iType)
        {
            case ELoginreward.DailyLogin:
                UpdateDailyLoginAward();
                break;

            case ELoginreward.ContinueLogin:
                UpdateContinueLoginAward();
                break;

            default:
                break;
        }
    }

    private void UpdateDailyLoginAward()
    {
        int i;
        for (i = 0; i < m_AwardItemObjList.Count; i++)
        {
            // Frames past the list's end are hidden, so a shorter list leaves the trailing frames
            // inactive.
            if (i < Singleton<LoginAward>.Inst.m_DailyAwardIDList.Count)
            {
                UIItemFrame _ItemFrame = m_AwardItemObjList[i].GetComponent<UIItemFrame>();

                // Earlier days show as claimed, today follows flag 1, later days as unclaimed;
                // with index 3, frames 0 to 2 are claimed, frame 3 follows the flag, and frame 4
                // onward is not claimed.
                if (i < m_NowDaysIndex)
                {
                    _ItemFrame.SetLoginAwardInfo(Singleton<LoginAward>.Inst.m_DailyAwardIDList[i], true, m_AwardParent);
                }
                else if (i == m_NowDaysIndex)
                {
                    if (Function.GetFlag(Singleton<Role>.Inst.roleData.dailyAwardFlag, 1))
                    {
                        _ItemFrame.SetLoginAwardInfo(Singleton<LoginAward>.Inst.m_DailyAwardIDList[i], true, m_AwardParent);
                    }
                    else
                    {
                        _ItemFrame.SetLoginAwardInfo(Singleton<LoginAward>.Inst.m_DailyAwardIDList[i], false, m_AwardParent);
                    }

                    LoginRewareData _Data;
                    if (Singleton<Data>.Inst.loginRewareData.TryGetValue(Singleton<LoginAward>.Inst.m_DailyAwardIDList[i], out _Data))
                    {
                        // The hint text takes the award's days value as its single format
                        // argument.
                        m_dailyLoginLabel.text = string.Format(Text.Get(_Data.activityHint), _Data.days.ToString());
                    }

                }
                else
                {
                    _ItemFrame.SetLoginAwardInfo(Singleton<LoginAward>.Inst.m_DailyAwardIDList[i], false, m_AwardParent);
                }



                m_AwardItemObjList[i].SetActive(true);
            }
            else
            {
                m_AwardItemObjList[i].SetActive(false);
            }


        }

    }


    private void UpdateContinueLoginAward()
    {
        int i;
        for (i = 0; i < m_AwardItemObjList.Count; i++)
        {
            if (i < Singleton<LoginAward>.Inst.m_ContinueAwardIDList.Count)
            {
                UIItemFrame _ItemFrame = m_AwardItemObjList[i].GetComponent<UIItemFrame>();

                LoginRewareData _Data;


                // An ID missing from the table skips the state update, but the frame is still
                // shown with whatever it displayed before.
                if (Singleton<Data>.Inst.loginRewareData.TryGetValue(Singleton<LoginAward>.Inst.m_ContinueAwardIDList[i], out _Data))
                {
                    // Award days below the current day are claimed, and the current day is claimed
                    // only once flag 3 is set; for example m_ContinueDays 3 marks days 1 and 2
                    // claimed and day 3 by the flag.
                    if (_Data.days < m_ContinueDays)
                    {
                        _ItemFrame.SetLoginAwardInfo(Singleton<LoginAward>.Inst.m_ContinueAwardIDList[i], true, m_AwardParent);
                    }
                    else
                    {
                        _ItemFrame.SetLoginAwardInfo(Singleton<LoginAward>.Inst.m_ContinueAwardIDList[i], false, m_AwardParent);
                    }

                    if (_Data.days == m_ContinueDays)
                    {
                        if (Function.GetFlag(Singleton<Role>.Inst.roleData.dailyAwardFlag, 3))
                        {
                            _ItemFrame.SetLoginAwardInfo(Singleton<LoginAward>.Inst.m_ContinueAwardIDList[i], true, m_AwardParent);
                        }

                    }

                }

                m_AwardItemObjList[i].SetActive(true);
            }
            else
            {
                m_AwardItemObjList[i].SetActive(false);
            }
        }
    }

    private void UpdateReceiveHint()
    {
        LoginRewareData _Data;
        _Data = new LoginRewareData();


        int tempKind = 0;
        string _ItemName = string.Empty;

        // The VIP marker is hidden first, so only the VIP branch below can show it.
        m_VIPObj.gameObject.SetActive(false);

        // Flag 1 is tested for the daily tab and flag 3 for the continuous tab; the continuous
        // award is read at list position m_ContinueDays - 1, which takes each list position as
        // that award's day minus one.
        switch (m_NowAwardState)
        {
            case ELoginreward.DailyLogin:
                tempKind = 1;
                _Data = Singleton<Data>.Inst.loginRewareData[Singleton<LoginAward>.Inst.m_DailyAwardIDList[m_NowDaysIndex]];
                break;

            case ELoginreward.ContinueLogin:
                tempKind = 3;
                _Data = Singleton<Data>.Inst.loginRewareData[Singleton<LoginAward>.Inst.m_ContinueAwardIDList[m_ContinueDays - 1]];
                break;

            default:
                break;
        }

        // While the selected award is unclaimed, its item name and stack count fill text 153; an
        // unknown item leaves the name empty.
        if (!Function.GetFlag(Singleton<Role>.Inst.roleData.dailyAwardFlag, tempKind))//Not Receive
        {

            if (Singleton<Data>.Inst.itemData.ContainsKey(_Data.rewardData.itemId))
            {
                _ItemName = Text.Get(Singleton<Data>.Inst.itemData[_Data.rewardData.itemId].name);

            }
            //only count
            m_MeLingLabel.text = string.Format(Text.Get(153), _ItemName, _Data.rewardData.stackCount);
            m_VIPObj.gameObject.SetActive(false);

        }
        else
        {
            // Once the selected award is claimed, the hint falls back to today's daily award.
            _Data = Singleton<Data>.Inst.loginRewareData[Singleton<LoginAward>.Inst.m_DailyAwardIDList[m_NowDaysIndex]];

            if (Singleton<Data>.Inst.itemData.ContainsKey(_Data.rewardData.itemId))
            {
                _ItemName = Text.Get(Singleton<Data>.Inst.itemData[_Data.rewardData.itemId].name);

            }

            //show double , but nowday not receive
            if (!Function.GetFlag(Singleton<Role>.Inst.roleData.dailyAwardFlag, 1))
            {
                m_MeLingLabel.text = string.Format(Text.Get(153), _ItemName, _Data.rewardData.stackCount);
                m_VIPObj.gameObject.SetActive(false);
            }
            else
            {
                // With today's daily award claimed, the hint and the VIP marker appear only when
                // the award needs a VIP level and flag 2 is still clear; otherwise the label keeps
                // its earlier text.
                if (_Data.vipLevel != 0 && !Function.GetFlag(Singleton<Role>.Inst.roleData.dailyAwardFlag, 2))
                {
                    m_MeLingLabel.text = string.Format(Text.Get(153), _ItemName, _Data.rewardData.stackCount);
                    m_VIPObj.gameObject.SetActive(true);
                }
            }



        }


    }


    private void UpdateScrollViewInfo()
    {
        int _DataCount = 0;

        int _NowIndex = 0;


        int _ScrollPosY = SCROLL_UP_POS;


        switch (m_NowAwardState)
        {
            case ELoginreward.DailyLogin:
                _DataCount = Singleton<LoginAward>.Inst.m_DailyAwardIDList.Count;

                // The daily index is reduced modulo 31 before the page comparison below.
                _NowIndex = m_NowDaysIndex % MOD_NUM;
                break;

            case ELoginreward.ContinueLogin:
                _DataCount = Singleton<LoginAward>.Inst.m_ContinueAwardIDList.Count;
                _NowIndex = m_ContinueDays;
                break;

            default:
                break;
        }


        // A list that fits on one page of thirty frames turns the scroll view off.
        if (_DataCount <= AWARD_PAGE_NUM)
        {
            m_AwardParent.enabled = false;
        }
        else
        {
            m_AwardParent.enabled = true;
        }

        // An entry past the first page springs the panel to SCROLL_DOWN_POS; for example daily
        // index 12 stays at or below 30 and springs to y = -5.
        if (_NowIndex <= AWARD_PAGE_NUM)
        {
            _ScrollPosY = SCROLL_UP_POS;
        }
        else
        {
            _ScrollPosY = SCROLL_DOWN_POS;
        }


        // SpringPanel animates the panel to the chosen y instead of jumping there.
        SpringPanel _SPTemp = SpringPanel.Begin(m_AwardParent.gameObject, new Vector3(0, _ScrollPosY, 0), 13.0f);
        _SPTemp.strength = 8.0f;



    }

    public void ActionUpdateUI()
    {

        // Redraws the hint with the new flags, then plays the seal animation on the frame at
        // today's daily index.
        UpdateReceiveHint();
        m_AwardItemObjList[m_NowDaysIndex].GetComponent<UIItemFrame>().PlaySealAni();

        //check whether both daily and continue awards are present
        if (m_NowAwardState == ELoginreward.DailyLogin)
        {
            // After the daily claim, if an unclaimed continuous award exists, the shared timers
            // and send guard are reset and the continuous auto-receive is armed, so Update claims
            // it about a second later.
            if (Singleton<LoginAward>.Inst.m_ContinueAwardIDList.Count != 0 && !Function.GetFlag(Singleton<Role>.Inst.roleData.dailyAwardFlag, 3))
            {
                m_CountTime = 0.0f;
                m_WaitProtocolTime = 0.0f;
                m_IsSendAction = false;
                m_IsAutoReceiveContinue = true;
            }
        }
        else if (m_NowAwardState == ELoginreward.ContinueLogin)
        {
            // After the continuous claim, the timers are reset and the continuous auto-receive
            // stops.
            m_CountTime = 0.0f;
            m_WaitProtocolTime = 0.0f;
            m_IsAutoReceiveContinue = false;
        }
    }


    /// <summary>
    /// Clears only the auto-receive flag of the given kind; this is the one place in this class
    /// that clears the daily flag.
    /// </summary>
    public void ActionChangeBool(ELoginreward iType)
    {
        switch (iType)
        {
            case ELoginreward.DailyLogin:
                m_IsAutoReceiveDaily = false;
                break;

            case ELoginreward.ContinueLogin:
                m_IsAutoReceiveContinue = false;
                break;
        }
    }


    /// <summary>
    /// Recomputes the day counters, reset time, lists and daily view as OnOpenUI does, but leaves
    /// the tab layout and model as they are.
    /// </summary>
    public void CrossDayActionUpdateUI() //call crossday
    {

        m_NowDaysIndex = Singleton<Role>.Inst.roleData.dailyLoginDays % 30;
        m_ContinueDays = Singleton<Role>.Inst.roleData.continueLoginDays + 1; //Start from 0
        m_CountTime = 0.0f;

        SetCountTime();
        Singleton<LoginAward>.Inst.CollactionAward();
        ShowDailyAward();
        if (!Function.GetFlag(Singleton<Role>.Inst.roleData.dailyAwardFlag, 1))
        {
            m_IsAutoReceiveDaily = true;
        }




    }


    public void OnBGClick(GameObject iObj)
    {
        // While a claim is pending, the window stays open until CheckIfNeedToSendActionAgain
        // returns false.
        if (m_IsAutoReceiveDaily || m_IsAutoReceiveContinue)
        {
          if( CheckIfNeedToSendActionAgain())
          {
              return;
          }
        }

        UIs.CloseUI<UILoginAward>();
    }


    //Tabs
    public void OnTabClick(GameObject iObj)
    {
        if (m_IsAutoReceiveDaily || m_IsAutoReceiveContinue)
        {
            if (CheckIfNeedToSendActionAgain())
            {
                return;
            }
        }

        // FindIndex gives the tab's list position; adding one turns it into its ELoginreward
        // value, matching InitTab's skip of the first value.
        int _TabIndex = m_TabObjList.FindIndex(delegate(GameObject Item) { return Item.GetInstanceID() == iObj.GetInstanceID(); });
        _TabIndex = _TabIndex + 1;


        // Clicking the tab already shown does nothing.
        if (m_NowAwardState == (ELoginreward)_TabIndex)
        {
            return;
        }

        UpdateTabBanner(iObj);

        m_NowAwardState = (ELoginreward)_TabIndex;
        UpdateAward((ELoginreward)_TabIndex);
        UpdateReceiveHint();
        UpdateScrollViewInfo();
    }

    private void ShowDailyAward()
    {
        m_NowAwardState = ELoginreward.DailyLogin;
        UpdateAward(ELoginreward.DailyLogin); ;
        UpdateReceiveHint();
        UpdateScrollViewInfo();
    }

    public void OnReceiveClick(GameObject iObj)
    {
        if (m_IsAutoReceiveDaily || m_IsAutoReceiveContinue)
        {
            if (CheckIfNeedToSendActionAgain())
            {
                return;
            }
        }

        LoginRewareData _DailyLoginData;

        // The daily request is sent only if the role's VIP level meets the award's; otherwise the
        // deposit window opens, and an ID missing from the table does nothing.
        if (Singleton<Data>.Inst.loginRewareData.TryGetValue(Singleton<LoginAward>.Inst.m_DailyAwardIDList[m_NowDaysIndex], out _DailyLoginData))
        {
            if (_DailyLoginData.vipLevel <= Singleton<Role>.Inst.roleData.vip)
            {
                Singleton<LoginAward>.Inst.SendDailyLoginAction();
            }
            else
            {
                UIs.OpenUI<UIDeposit>();
            }
        }

    }

    /// <summary>
    /// Re-arms the receive action when the server has not answered for too long
    /// </summary>
    /// <returns>true when the click should be ignored</returns>
    private bool CheckIfNeedToSendActionAgain()
    {
        bool mNeedCloseUI = false;
        // Within twenty seconds of arming, every click is swallowed.
        if (m_WaitProtocolTime > WAIT_PROTOCOL_TIME)
        {
            // After the timeout, an unclaimed daily award or an unclaimed continuous award re-arms
            // the request and the click is still swallowed; otherwise false is returned and the
            // click proceeds.
            if (m_NowAwardState == ELoginreward.DailyLogin && !Function.GetFlag(Singleton<Role>.Inst.roleData.dailyAwardFlag, 1))
            {
                mNeedCloseUI = true;
            }
            else if (m_NowAwardState == ELoginreward.DailyLogin && Function.GetFlag(Singleton<Role>.Inst.roleData.dailyAwardFlag, 1))
            {
                if (Singleton<LoginAward>.Inst.m_ContinueAwardIDList.Count != 0 && !Function.GetFlag(Singleton<Role>.Inst.roleData.dailyAwardFlag, 3))
                {
                    mNeedCloseUI = true;
                    m_CountTime = 0.0f;
                    m_WaitProtocolTime = 0.0f;
                    m_IsSendAction = false;
                    m_IsAutoReceiveContinue = true;
                }
            }
            else if (m_NowAwardState == ELoginreward.ContinueLogin && !Function.GetFlag(Singleton<Role>.Inst.roleData.dailyAwardFlag, 3))
            {
                mNeedCloseUI = true;
            }
            if (mNeedCloseUI)
            {
                // Clearing m_IsSendAction makes Update send again, and the wait timer restarts so
                // the next timeout counts from this resend.
                m_WaitProtocolTime = 0.0f;
                m_IsSendAction = false;
            }
        }
        else
        {
            mNeedCloseUI = true;
        }

        return mNeedCloseUI;

    }

}
