/*
 * Drives one entry of an activity list. SetItemPic records the activity index, caches its
 * ActivityData in m_DataTemp and lays out the reward frames. IsOpenActivity, ActivityNeed,
 * ShowLevelLabel, ShowTime and ShowRedDot fill the rest of the entry from that data and from
 * m_GetDataTime. OnClickBtn checks open state, level and used times. It then either offers a paid
 * reset through a UICheckBox, answered by BuyActivityCheckCallback, or calls StartActivity, which
 * applies further checks before it opens the activity's UI or sends its start packet. SetItemPic
 * has to run first, because ShowTime and IsTimes read m_DataTemp.
 */
#define DEBUG_LEVEL_LOG

using UnityEngine;
using System.Collections.Generic;

public class MActivityGUI : MonoBehaviour
{

    /// <summary>
    /// One reward frame is built per entry and placed under that sprite's parent at its local
    /// position. The frame arrays hold four slots, and the activity's rewards are indexed the same
    /// way, so both bound how many entries SetItemPic can serve.
    /// </summary>
    public List<UISprite> m_RewardItem;
    public UILabel m_ActivityName;
    public UITexture m_ActivePicBG;
    public UILabel m_ActivityInfo;
    public UILabel m_Time;
    public UISprite m_NeedItemPic;
    public UILabel m_NeedItemCount;
    public UILabel m_LimitLevel;
    public Transform m_RedDot;
    public GameObject m_Tip;
    public GameObject m_FriendRank;
    public UISprite m_TitleBox;

    /// <summary>
    /// Read as one-based: OnClickInfo passes it minus one to UIActivity.OpenAvtivity.
    /// </summary>
    public int m_GetDataIndex = 0; //此物件是讀取的哪個活動資料

    /// <summary>
    /// Set only by SetItemPic. It keys m_DactivityData and is cast to EActivityType; minus one, it
    /// indexes Role.activityTimes and the red-dot slot. ShowRedDot treats 0 as no activity.
    /// </summary>
    public byte m_GetActivityIndex = 0;   //讀取出來活動資料的索引值

    /// <summary>
    /// Supplies the open flag, the remaining seconds and the close time. Only ShowTime checks it
    /// for null; the other methods read it directly, so it has to be assigned before they run.
    /// </summary>
    public ActivitySaveTime m_GetDataTime;

    /// <summary>
    /// Total width that the remaining-buys line is left-padded to in OnClickBtn, less
    /// m_DifferenceVaule; OnClickBtn has a worked case.
    /// </summary>
    const byte m_CheckLabelSpace = 52; //比較冗長的Label按鈕需要換行間格
    const byte m_ChangeDataTime = 5; // 更換資料時間

    private ActivityData m_DataTemp;
    private GameObject[] m_ItemFrameObj;
    private GameObject m_ActivityNeedObj;
    private ItemData m_ItemData;
    private UIItemFrame[] m_FrameData;
    /// <summary>
    /// Two per digit of buyLimit beyond the first, so a limit of 5 gives 0 and a limit of 10 gives
    /// 2. Wider numbers therefore get less padding.
    /// </summary>
    private int m_DifferenceVaule; // in GUI 差值

    /// <summary>
    /// Gray tint for the picture of a closed activity; IsOpenActivity resets the picture to white
    /// before applying it.
    /// </summary>
    private Color32 m_ActivityCloseState = new Color32(100, 100, 100, 255);

    [SerializeField]
    UIButton m_BtnPractice;

    /// <summary>
    /// Text IDs for the seven weekdays used by OpenWeekSTR, where entry i goes with week flag i+1.
    /// </summary>
    private uint[] WeekWord = { 550143, 550144, 550145, 550146, 550147, 550148, 550149 };

	public void Title_Back (Color32 iColor) 
	{
        m_TitleBox.color = iColor;
	}

	/// <summary>
	/// The index is cast to byte, so only its low eight bits are kept. Frames are fetched from
	/// UIFrame once per slot and reused on later calls. Each call re-parents, rescales and
	/// repositions them, loads the reward's item and count, and hides the count label when the
	/// stack count is 0.
	/// </summary>
	public void SetItemPic (ushort iIndex) 
	{
        m_GetActivityIndex = (byte)iIndex;
        m_DataTemp = Singleton<Data>.Inst.m_DactivityData[m_GetActivityIndex];

        // Created once and kept, so later calls reuse the same frame objects instead of fetching
        // new ones.
        if (m_ItemFrameObj == null)
        {
            m_ItemFrameObj = new GameObject[4];
            m_FrameData = new UIItemFrame[4];
        }

        for (byte i = 0; i < m_RewardItem.Count; i++)
        {
            if (m_ItemFrameObj[i] == null)
            {
                m_ItemFrameObj[i] = UIs.GetUI<UIFrame>().GetItemFrameObj(true, true, true, true, true, true, true, true);
                m_FrameData[i] = m_ItemFrameObj[i].GetComponent<UIItemFrame>();


            }
            // The parent is set before scale and position so that both are taken relative to the
            // reward sprite's parent.
            m_ItemFrameObj[i].transform.parent = m_RewardItem[i].transform.parent;
            m_ItemFrameObj[i].transform.localScale = Vector3.one;
            m_ItemFrameObj[i].transform.localPosition = m_RewardItem[i].transform.localPosition;
            m_FrameData[i].SetCommonInfoItem(m_DataTemp.rewards[i].itemId, true, m_DataTemp.rewards[i].stackCount);

            // A zero stack count hides the label, but its text is still written as 0.
            Extension.SetActive(m_FrameData[i].m_ItemNumLabel, m_DataTemp.rewards[i].stackCount != 0);
            m_FrameData[i].m_ItemNumLabel.text = m_DataTemp.rewards[i].stackCount.ToString();
            m_ItemFrameObj[i].SetActive(true);
            Destroy(m_FrameData[i].m_SelectContinuous);
          

        }
	}

    /// <summary>
    /// Always starts from white, and only a closed activity is grayed. The red dot is refreshed
    /// only in that case, so an open activity's red dot is left as it was.
    /// </summary>
    public void IsOpenActivity()
    {
        m_ActivePicBG.color = Color.white;
        if (!m_GetDataTime.m_isOnOff)
        { 
            m_ActivePicBG.color = m_ActivityCloseState; 

            ShowRedDot();

            return;
        }
    }

    /// <summary>
    /// Both widgets first follow iIsSet. When set, an unknown item ID leaves the sprite name
    /// unchanged, an ID of 0 hides the picture, and a count of 0 hides the count.
    /// </summary>
    public void ActivityNeed(bool iIsSet, ushort iItemID = 0,uint iTimes = 0)
    {
        Extension.SetActive(m_NeedItemPic, iIsSet);
        Extension.SetActive(m_NeedItemCount, iIsSet);

        if (iIsSet)
        {
            if (Singleton<Data>.Inst.itemData.TryGetValue(iItemID, out m_ItemData))
            {
                m_NeedItemPic.spriteName = string.Format("{0:00000}", m_ItemData.icon.ToString());
            }
            m_NeedItemPic.gameObject.SetActive(iItemID > 0);
            m_NeedItemCount.text = iTimes.ToString();
            Extension.SetActive(m_NeedItemCount, iTimes != 0);
        }
        

    }

    /// <summary>
    /// Index 0 returns without touching anything. Otherwise the activity's entry is cleared through
    /// ActivityRedDot. The widget is then driven through RedDotMessage with the zero-based slot
    /// when the activity is open, or hidden when it is closed.
    /// </summary>
    public void ShowRedDot()
    {
        if (m_GetActivityIndex == 0)
        {
            return;
        }

        // Enum.ToObject maps the byte to the EActivityType member with the same numeric value.
        EActivityType iActType = (EActivityType)System.Enum.ToObject(typeof(EActivityType), m_GetActivityIndex);

        Singleton<ActivityRedDot>.Inst.UpActivityRedDot(false, iActType);

        if (m_GetDataTime.m_isOnOff)
        {
            Singleton<RedDotMessage>.Inst.SetRedDot(m_RedDot, ERedDotInfo.SingelActivity, false, m_GetActivityIndex-1);
        }
        else
        {
            // m_isOnOff is false here, so this always hides the red dot.
            Extension.SetActive(m_RedDot, m_GetDataTime.m_isOnOff);
        }
    }

    /// <summary>
    /// The label starts hidden and stays hidden when m_GetDataTime is null. With no remaining
    /// seconds, or with a close time set, it shows the weekday schedule; otherwise it shows the
    /// remaining time as a countdown.
    /// </summary>
    public void ShowTime()
    {
        m_Time.gameObject.SetActive(false);
        if (m_GetDataTime == null)
        {
            return;
        }
        if (m_GetDataTime.m_LastTime <= 0 || m_GetDataTime.m_CloseTime > 0)
	    {
            // Hidden when the role's level is below requireLv, otherwise visible only while the
            // activity is closed. The schedule branch below can still force it visible.
            if (m_DataTemp.requireLv > Singleton<Role>.Inst.roleData.level)
            {
                m_Time.gameObject.SetActive(false);
            }
            else
            {
                m_Time.gameObject.SetActive(!m_GetDataTime.m_isOnOff);
            }


            //5點以前continous為星期幾
            int isTordayRefresh = 0;

            // The offset added to DayOfWeek makes each day begin at 05:00. From 05:00 on, flag
            // DayOfWeek+1 is checked; before 05:00 the offset is 0, so the previous day's flag is
            // used, and Sunday (0) maps to 7. Example: Wednesday 10:00 checks flag 4, Wednesday
            // 03:00 checks flag 3 like Tuesday, and Sunday 03:00 checks flag 7 like Saturday.
            // Second is never negative, so only the hour decides.
            if (Singleton<Role>.Inst.serverDateTime.Hour >= 5 && Singleton<Role>.Inst.serverDateTime.Second >= 0)
                isTordayRefresh = 1;
            else if (Singleton<Role>.Inst.serverDateTime.Hour < 5 && Singleton<Role>.Inst.serverDateTime.DayOfWeek == 0)
                isTordayRefresh = 7;

            // When today's flag is set, the text marked below is shown and the visibility chosen
            // above stays. Otherwise the label lists every flagged weekday followed by text 550142
            // and is forced visible.
            if (Function.GetFlag(m_DataTemp.weekFlag.flag, (int)Singleton<Role>.Inst.serverDateTime.DayOfWeek + isTordayRefresh))
            {
                m_Time.text = Text.Get(550003);// 不開放文字
            }
            else
            {
                m_Time.text = OpenWeekSTR(m_DataTemp.weekFlag.flag) + Text.Get(550142);
                
                m_Time.gameObject.SetActive(true);
            }

            return;
	    }

        // Example: 3725 seconds gives hou 1, min 125 / 60 = 2 and sec 3725 - 3720 = 5, passed in
        // that order to format text 148.
        int iTimeSTR = m_GetDataTime.m_LastTime;

        int hou = iTimeSTR / 3600;
        int min = iTimeSTR % 3600 / 60;
        int sec = iTimeSTR - (hou * 3600 + min * 60);

        m_Time.text = string.Format(Text.Get(148), hou, min, sec);
        m_Time.gameObject.SetActive(true);

    }

    /// <summary>
    /// Walks flags 1 to 7 and appends the WeekWord[i] text for each set flag, with 、 only between
    /// entries. No set flags gives an empty string.
    /// </summary>
    private string OpenWeekSTR(byte iflag)
    {
        string ret = string.Empty;
        for (int i = 0; i < 7; i++)
        {
            if (Function.GetFlag(iflag, i+1))
                {
                    if (ret != string.Empty)
                    {
                        ret += "、";
                    }
                    ret += Text.Get(WeekWord[i]);
                }
        }
        return ret;


    }

    /// <summary>
    /// The text is written even when the label is hidden; iLevel defaults to 0.
    /// </summary>
    public void ShowLevelLabel(bool iIsLevelOnOff,ushort iLevel = 0)
    {
        Extension.SetActive(m_LimitLevel, iIsLevelOnOff);
        m_LimitLevel.text = string.Format(Text.Get(550039), iLevel);
    }

    /// <summary>
    /// For an open activity, a paid reset is offered when used times have reached timesLimit and a
    /// sell ID exists; otherwise StartActivity runs with items taken. For a closed activity, a
    /// level message appears if the role is below requireLv, and otherwise the text marked below.
    /// </summary>
    public void OnClickBtn()
    {

        D.Log("確定紐");
        D.Log("------------------" + m_GetActivityIndex + "-----------------");


        ActivityData iDataTemp = Singleton<Data>.Inst.m_DactivityData[m_GetActivityIndex];

        if (m_GetDataTime.m_isOnOff)
        {
            // With a UiSellId of 0 no reset can be offered, so StartActivity runs and its own
            // checks decide.
            if (Singleton<Role>.Inst.activityTimes[m_GetActivityIndex - 1] >= iDataTemp.timesLimit && iDataTemp.UiSellId > 0)   //當次數填滿以後？要買次數  
            {
                UISellData iUISellData = Singleton<Data>.Inst.uiSellData[(EUISell)iDataTemp.UiSellId];
                Mall.UIConsumerData iUIConsumer = Singleton<Mall>.Inst.uiConsumer[(EUISell)iDataTemp.UiSellId];

                uint iCost = Singleton<Mall>.Inst.GetUISellPrice((EUISell)iDataTemp.UiSellId, 1);
                string iText = string.Format(Text.Get(550008),iCost) +"\n\n";
                // Second line of the dialog: purchases left (buyLimit minus count) out of
                // buyLimit.
                string iText1 = string.Format(Text.Get(550021), iUISellData.buyLimit - iUIConsumer.count, iUISellData.buyLimit);


                // With no purchases left, the dialog is not opened and a message is shown instead.
                if (iUIConsumer.count == iUISellData.buyLimit)        
                {
                    UIs.AddCenterMessage(Text.Get(550043), false);
                    return;
                }
                // Example: buyLimit 5 has one digit, so the line is padded to 52 characters;
                // buyLimit 10 gives 2 and a width of 50. PadLeft adds nothing when the line is
                // already that long.
                m_DifferenceVaule = (iUISellData.buyLimit.ToString().Length-1) * 2;
                string iText2 = iText + iText1.PadLeft(m_CheckLabelSpace-m_DifferenceVaule, ' ');

                // The answer arrives in BuyActivityCheckCallback.
                UIs.OpenUI<UICheckBox>(Text.Get(550005), iText2, Text.Get(640005), Text.Get(640014), string.Empty, new UICheckBox.CheckCallback(BuyActivityCheckCallback));

                D.Log("有開是有開問你要不要買重置啦");
            }
            else
            {
                StartActivity();
                D.Log("開關卡 要到MactivityGUI.cs 裡面的 StartActivity()控制");
                D.Log("有開有開有開有開有開有開有開有開有開有開有開有開有開");
            }


        }
        else
        {
            D.Log("沒開沒開沒開沒開沒開沒開沒開沒開沒開沒開沒開沒開沒開");
            if (iDataTemp.requireLv > Singleton<Role>.Inst.roleData.level)
            {
                string iText = string.Format(Text.Get(2073), iDataTemp.requireLv);
                UIs.AddCenterMessage(iText, false);
                return;
            }
            UIs.AddCenterMessage(Text.Get(550003), false);
            //不開放文字
        }
    }

    public void OnClickInfo()
    {
        UIs.GetUI<UIActivity>().OpenAvtivity(m_GetDataIndex - 1);

        D.Log("說明" + this.name);
        D.Log("---------目前資料索引 : " + m_GetDataIndex + " ---------------");
    }

    /// <summary>
    /// Notifies UIActivity first, then opens the ranking UI for the activity mapped from
    /// m_GetActivityIndex, at a fixed offset and 0.8 scale.
    /// </summary>
    public void OnClickFriendRank()
    {
        UIs.GetUI<UIActivity>().FriendRankOpen();
        UIs.OpenUI<UIActivitiesRanking>(Singleton<ScoreRank>.Inst.e_ActivityEnum(m_GetActivityIndex), 0, new Vector3(193, 20, 0), new Vector3(0.8f, 0.8f, 0.8f));


        D.Log("好友排名: " + this.name);
        D.Log("---------目前資料索引 : " + m_GetDataIndex + " ---------------");
    }

    /// <summary>
    /// Takes the same path as the main button but with iTakeitem false. The branches that store
    /// m_IsGameGetItme pass that value on to Role.
    /// </summary>
    public void OnClick_Practice()
    {
        D.Log("練習模式 Go!");
        StartActivity(false);
    }

    /// <summary>
    /// Hiding always applies. Showing applies only when the activity is open and the role meets
    /// requireLv; otherwise the button keeps its current state.
    /// </summary>
    public void SetPractice(bool iActive)
    {

        if (iActive)
        {
            //判斷該活動是否有開啟練習模式
            ActivityData iDataTemp = Singleton<Data>.Inst.m_DactivityData[m_GetActivityIndex];

            if (m_GetDataTime.m_isOnOff && Singleton<Role>.Inst.roleData.level >= iDataTemp.requireLv)
            {
                Extension.SetActive(m_BtnPractice, iActive);
            }

        }
        else
        {
            Extension.SetActive(m_BtnPractice, iActive);
        }
       
    }

    /// <summary>
    /// Closes the dialog before acting. On confirm, the purchase count and cash are checked again
    /// here rather than taken from OnClickBtn. A failed CheckPrice returns; otherwise one reset is
    /// requested from Mall. Cancel and other results only close the dialog.
    /// </summary>
    private void BuyActivityCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                ActivityData iDataTemp = Singleton<Data>.Inst.m_DactivityData[m_GetActivityIndex];
                if (Singleton<Mall>.Inst.uiConsumer[(EUISell)iDataTemp.UiSellId].count < Singleton<Data>.Inst.uiSellData[(EUISell)iDataTemp.UiSellId].buyLimit)
                {
                    uint iCost = Singleton<Mall>.Inst.GetUISellPrice((EUISell)iDataTemp.UiSellId, 1);

                    if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, iCost, true))
	                {
		                return;
	                }
                    Singleton<Mall>.Inst.Send_UIConsume((EUISell)Singleton<Data>.Inst.m_DactivityData[m_GetActivityIndex].UiSellId, 1, 0);   //立即購買
                    D.Log("確定");
                }
                break;
            case UICheckBox.ECheckResult.False:
                D.Log("取消");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Guards run in order: the UIActivity click lock, then the data entry (a missing entry
    /// returns), then level and entry conditions. A low level does not return here; it records
    /// iIsLevelEnough and its text, and only the PinJiu, Steel, ClickAddOne and HeroEatHamburger
    /// branches act on them.
    /// </summary>
    void StartActivity(bool iTakeitem = true)
    {

        //防連點
        if (UIs.GetUI<UIActivity>().m_IsActivityStop == false)
        {
            D.Log("防連點1.5秒不要一直點");
            UIs.AddCenterMessage(Text.Get(2256), false);
            return;
        }

        bool iIsLevelEnough = true;
        string iLevelText = string.Empty;
        //判斷等級是否足夠開啟
        ActivityData iData;
        if (Singleton<Data>.Inst.m_DactivityData.ContainsKey(m_GetActivityIndex))
        {
            iData = Singleton<Data>.Inst.m_DactivityData[m_GetActivityIndex];
            if (Singleton<Role>.Inst.roleData.level < iData.requireLv)
	        {
                D.Log(string.Format("活動:{0} 等級不足",m_GetDataIndex));
                iIsLevelEnough = false;
                iLevelText = Text.Get(2210); 
	        }
            //活動條件需要判斷
            else if (iData.ActivityNeed.kind != 0 && iData.Id != 4)
            {
                //判斷過後不開啟
                if (!Singleton<ActivityRedDot>.Inst.IsCheckItemCount(iData.ActivityNeed.kind, iData.ActivityNeed.parameters[1], true))
                {
                    // Reached only when the level suffices, ActivityNeed.kind is non-zero and the
                    // Id is not 4. A false result from IsCheckItemCount stops the start.
                    return;
                }
            }
        }
        else
        {
            D.Log(string.Format("活動:{0} 無此資料",m_GetDataIndex));
            return;
        }
        //資料索引
        EActivityType iActType = (EActivityType)m_GetActivityIndex;
        //活動切換領
        switch (iData.activityKind)
        {

            // 材料
            case EActivityTag.MAterial:
                //判斷次數是否足夠
                if (!IsTimes())
                    return;
                //判斷背包是否滿了

                if (Singleton<Bag>.Inst.IsBagFull())
                {
                    // Material runs check used times first, then bag space. Each failure shows its
                    // prompt and stops.
                    Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
                    return;
                }
                // The activity Id is stored on the material UI and the start request is sent only
                // while that UI exists and is visible.
                if (UIs.GetUI<UIActivity_Matreial>() != null && UIs.Visible<UIActivity_Matreial>())
                {
                    UIs.GetUI<UIActivity_Matreial>().m_SaveActivityID = iData.Id;
                    Packet iPacket = new Packet();
                    iPacket.Add(iData.Id);
                    ClientSocket.Send((byte)20, (byte)60, iPacket);
                }
                D.Log("Material");

                break;


            default:
                //以資料索引作判斷
                switch (iActType)
                {
                    // 城池笑話 - > 攻城選人介面
                    case EActivityType.AtkCity:

                        // Stage-based activities only open UIStageInfo with the matching stage
                        // type and the activity type; no checks are made here.
                        UIs.OpenUI<UIStageInfo>(EStageInfoType.Activity_AtkCity, iActType);
                        break;

                    // 真假武將 - > 選武將介面
                    case EActivityType.BattleWL:

                        UIs.OpenUI<UIStageInfo>(EStageInfoType.Activity_BattleWL, iActType);
                        break;
                    // 武神挑戰 -> 選主角一人獨戰介面
                    case EActivityType.Master_1:
                    case EActivityType.Master_2:
                    case EActivityType.Master_3:

                        UIs.OpenUI<UIStageInfo>(EStageInfoType.Activity, iActType);

                        break;

                    // 試酒大會 -> 戰鬥中
                    case EActivityType.PinJiu:
                        // Checks level, then bag space. The take-item flag is stored on Role
                        // before the start request is sent.
                        if (!iIsLevelEnough)
                        {
                            UIs.AddCenterMessage(iLevelText, false);
                            return;
                        }
                        //判斷背包是否滿了
                        if (Singleton<Bag>.Inst.IsBagFull())
                        {
                            Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
                            return;
                        }

                        Singleton<Role>.Inst.m_IsGameGetItme = iTakeitem;
                        ClientSocket.Send((byte)22, (byte)17);

                        break;

                    // 印第安那吉亞 -> 遊戲頁面
                    case EActivityType.Indiana:

                        UIs.OpenUI<UIIndiana>();

                        break;

                    //一騎當千 -> 選角鬥魂
                    case EActivityType.PVP:

                        // PVP has no action.
                        break;

                    //招財獎金
                    case EActivityType.SupHero:
                    case EActivityType.GiveOtherMoney:
                    case EActivityType.MasterTeachMe:
                    case EActivityType.Salary:
                    case EActivityType.GatherGroundOfPeople:

                        // These five types share UIGuildActivity, which is told the activity by
                        // the raw index.
                        UIs.OpenUI<UIGuildActivity>(m_GetActivityIndex);
                        break;

                    //遠征
                    case EActivityType.Expedition:

                        UIs.OpenUI<UIExpedition>();

                        break;
                    //快樂黃金週
                    case EActivityType.GuildChallenge:
                        // Needs a guild level of at least 1. The break has the same effect as a
                        // return, since nothing runs after the switch.
                        if (Singleton<Society>.Inst.GetGuildlvToNum() < 1)
                        {
                            UIs.AddCenterMessage(string.Format(Text.Get(518068), 1), false);

                            break;
                        }


                        // Flags Society before closing UISociety and opening the challenge UI in
                        // mode 1; the Pro case below uses mode 2.
                        Singleton<Society>.Inst.m_IsOpenActivity = true;
                        UIs.CloseUI<UISociety>();
                        UIs.OpenUI<UIGuildChallengeMain>(1);
                        break;

                    case EActivityType.GuildChallengePro:
                        if (Singleton<Society>.Inst.GetGuildlvToNum() < 1)
                        {
                            UIs.AddCenterMessage(string.Format(Text.Get(518068), 1), false);

                            break;
                        }

                        Singleton<Society>.Inst.m_IsOpenActivity = true;
                        UIs.CloseUI<UISociety>();

                        UIs.OpenUI<UIGuildChallengeMain>(2);
                        break;
                    //20週年活動->20吋刺青
                    case EActivityType.Steel:

                        // Uses text 2210 directly, the same ID that iLevelText holds.
                        if (!iIsLevelEnough)
                        {
                            UIs.AddCenterMessage(Text.Get(2210), false);
                            return;
                        }
                        //判斷背包是否滿了
                        if (Singleton<Bag>.Inst.IsBagFull())
                        {
                            Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
                            return;
                        }

                        //Login.2401 今日第一次
                        //Login.1209 第一次
                        if (!Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2401))
                        {
                            // Each Twenty flag is the inverse of the role flag named above, so an
                            // unset role flag marks a first open.
                            Singleton<Twenty>.Inst.m_IsTodayFirstOpen = true;
                        }
                        else
                            Singleton<Twenty>.Inst.m_IsTodayFirstOpen = false;

                        if (!Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 1209))
                        {
                            Singleton<Twenty>.Inst.m_IsLifeFirstOpen = true;
                        }
                        else
                            Singleton<Twenty>.Inst.m_IsLifeFirstOpen = false;
	                    
                        // The take-item flag and both Twenty flags are set before SendSteelDeduct
                        // is called.
                        Singleton<Role>.Inst.m_IsGameGetItme = iTakeitem;
                        Singleton<Twenty>.Inst.SendSteelDeduct();

                        break;

                    case EActivityType.ClickAddOne:

                        if (!iIsLevelEnough)
                        {
                            UIs.AddCenterMessage(Text.Get(2210), false);
                            return;
                        }
                        //判斷背包是否滿了
                        if (Singleton<Bag>.Inst.IsBagFull())
                        {
                            Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
                            return;
                        }
                        Singleton<Role>.Inst.m_IsGameGetItme = iTakeitem;
                        // Same checks as PinJiu, followed by this activity's own start request.
                        ClientSocket.Send((byte)22, (byte)43);

                        break;

                     case EActivityType.HeroEatHamburger:

                        if (!iIsLevelEnough)
                        {
                            UIs.AddCenterMessage(Text.Get(2210), false);
                            return;
                        }
                        //判斷背包是否滿了
                        if (Singleton<Bag>.Inst.IsBagFull())
                        {
                            Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
                            return;
                        }
                        Singleton<Role>.Inst.m_IsGameGetItme = iTakeitem;
                        ClientSocket.Send((byte)20, (byte)71);

                        break;
                    default:
                        break;
                }
                break;
        }
        }

        /// <summary>
        /// Reads m_DataTemp from SetItemPic, not the entry StartActivity looked up. Returns true
        /// while used times are below timesLimit; for example, a limit of 3 with 3 used gives false
        /// and a message.
        /// </summary>
        bool IsTimes()
        {
            bool iType = Singleton<Role>.Inst.activityTimes[m_GetActivityIndex - 1] < m_DataTemp.timesLimit;
            if (!iType)
            {
                D.Log("次數不足");
                UIs.AddCenterMessage(Text.Get(550302), false);
            }
            return iType;
        }
    }
