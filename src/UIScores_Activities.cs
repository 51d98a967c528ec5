/*
 * Shows the result screen after one of four mini activities: PinJiu, Steel, ClickAddOne and
 * HeroEatHamburger. OnLoadComplete builds ten reward slots and one title row per entry of the
 * longest list in UIStar_Activities.m_DicTitle; OnOpenUI and OpenRewardPage use these objects.
 * OnOpenUI reads the type, score strings and callback from paramList, opens the ranking UI, starts
 * on the score page and animates the star bar. OpenRewardPage then switches to the reward page,
 * raises the shared best-title count in UIStar_Activities.m_IdsCount, lays out the titles and
 * reveals rewards one by one in a coroutine. OnClick_RewardOK closes the game's UI and returns to
 * the main interface.
 */
#define DEBUG_LEVEL_LOG

#region

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion

public class UIScores_Activities : UIController
{
    /// <summary>
    /// Pairs a reward slot with the tween that drops it into place when revealed.
    /// </summary>
    private struct ItemFrame
    {
        public UIItemFrame m_Item;
        public TweenPosition m_TweenPos;
    }

    /// <summary>
    /// An item id and count, taken from a reward to build its center message.
    /// </summary>
    private struct Reward
    {
        public ushort m_ItemId;
        public uint m_Count;
    }

    public delegate void GetRewardCallBack();

    /// <summary>
    /// Vertical spacing between title rows, in local units. It is used both to place the cloned
    /// rows and to scroll the panel in TitleInit.
    /// </summary>
    private const int OneTitleHeigth = 70;
    public static readonly UnityEngine.Color32 EffectColor = new UnityEngine.Color32(255, 233, 159, 170);
    public static readonly UnityEngine.Color32[] LabelColor = { new UnityEngine.Color32(247, 209, 82, 255), new UnityEngine.Color32(244, 163, 85, 255), new UnityEngine.Color32(131, 58, 4, 255) };
    /// <summary>
    /// Index 0 shows the score string from paramList[1], which BarInit also tests and parses. Index
    /// 1 shows paramList[2] after a localized prefix.
    /// </summary>
    public UILabel[] m_LabelHighScore = new UILabel[2];
    public UILabel[] m_LabelReward;
    public GameObject m_TmpTitleGbj;
    public UISlider m_SliderBar;

    private List<Reward> m_ListRewardID = new List<Reward>();
    private float m_Time;
    /// <summary>
    /// Ten reward slots laid out five per row, so two rows. Rewards past the tenth are not shown by
    /// ShowItem.
    /// </summary>
    private ItemFrame[] m_ArrayItem = new ItemFrame[10];
    private GetRewardCallBack m_GetRewardCallBack;

    private EActivityType m_Type;

    public GameObject m_RewardPage;
    public GameObject m_GetScorePage;

    public UILabel m_LabelGetTitle;
    public UISprite m_SpriteGetTilte;

    public UILabel m_LabelActivityName;
    public UIPanel m_PanelScroview;
    /// <summary>
    /// One row per title of the longest title list across all types. Built in OnLoadComplete;
    /// TitleInit hides the rows a type does not use.
    /// </summary>
    private MTitleManager[] m_TitleManager = null;

    public int m_Score;
    private int m_OneCharTweenCount;

    /// <summary>
    /// Each array splits the star bar into four quarters, and the score fills each quarter by its
    /// own span in turn. For Steel, 500 + 500 + 2000 + 12000 = 15000 fills all four stars.
    /// </summary>
    private int[] m_StellScoreRange = { 500, 500, 2000, 12000 };
    private int[] m_AddScoreRange = { 15000, 15000, 35000, 135000 };
    private int[] m_EyeSighthtScoreRange = { 10000, 10000, 45000, 85000 };

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // paramList layout: [0] activity type as a byte, [1] high score string, [2] second score
        // string, [3] reward callback, [4] name, [5] id. Missing trailing entries fall back to
        // defaults.
        m_Type = (EActivityType)(paramList.Length >= 1 ? (byte)paramList[0] : 0);
        m_LabelHighScore[0].text = paramList.Length >= 2 ? (string)paramList[1] : string.Empty;

        string tScore = (string)paramList[1];
        // m_Score is parsed from the same string and later consumed by BarInit, which reduces it
        // toward zero as it fills quarters.
        m_Score = StringUtil.ToInt(tScore);
        // Stops any star-fill repeat left from a previous open before a new bar tween starts.
        EndEffectsPlay();
        // Types not listed in the switch send Non to the ranking UI.
        EActivityScore tType = EActivityScore.Non;
        switch (m_Type)
        {
            case EActivityType.PinJiu:
                tType = EActivityScore.ActivityPinJiuScore;
                break;

            case EActivityType.ClickAddOne:
                tType = EActivityScore.ActivityClickAddOneScore;
                break;

            case EActivityType.Steel:
                tType = EActivityScore.ActivitySteelScore;
                break;

            case EActivityType.HeroEatHamburger:
                tType = EActivityScore.ActivityHeroEatHamburgerScore;
                break;
        }

        UIs.OpenUI<UIActivitiesRanking>(tType, m_Score);

        m_LabelHighScore[1].text = paramList.Length >= 3 ? Text.Get(231) + ":" + (string)paramList[2] : string.Empty;
        m_GetRewardCallBack = paramList.Length >= 4 ? (GetRewardCallBack)paramList[3] : null;
        string name = paramList.Length >= 5 ? (string)paramList[4] : string.Empty;
        uint id = paramList.Length >= 6 ? (uint)paramList[5] : 0u;

        m_ListRewardID.Clear();
        m_Time = 0f;
        // Ensures this type's title ids are in UIStar_Activities.m_DicTitle before TitleInit reads
        // them.
        UIStar_Activities.CheckTitle(m_Type);
        base.OnOpenUI(callByPrevius, paramList);

        m_OneCharTweenCount = 0;

        switch (m_Type)
        {
            case EActivityType.PinJiu:
                m_LabelActivityName.text = Text.Get(305);
                break;

            case EActivityType.Steel:
                m_LabelActivityName.text = Text.Get(352);
                break;

            case EActivityType.ClickAddOne:
                m_LabelActivityName.text = Text.Get(435);
                break;

            case EActivityType.HeroEatHamburger:
                m_LabelActivityName.text = Text.Get(523);
                break;
        }

        // Hides every reward slot so nothing from an earlier result shows before the reward page
        // is filled.
        for (int i = 0; i < m_ArrayItem.Length; i++)
        {
            m_ArrayItem[i].m_Item.gameObject.SetActive(false);
        }

        ChangePage(true);

        BarInit();
    }

    protected override void OnLoadComplete()
    {
        base.OnLoadComplete();
        Twenty.Inst.InitCubePicData();
        m_LabelGetTitle.effectColor = Consts.Achievement[0];
        Vector3 tStartPos = Vector3.zero;
        Vector3 tAfterChangePos = Vector3.zero;
        // The first child of this container gives the grid origin for the slots.
        Transform tRewardObjectTransform =
            m_RewardPage.FindChild("Object/Obtain_title/Object");
        tStartPos = tRewardObjectTransform.GetChild(0).transform.localPosition;
        UIFrame tFrame = UIs.GetUI<UIFrame>();
        float tScale = 0.95f;
        // Cell pitch is 80 × 0.95 × 1.13 ≈ 85.9 units between slots, both across and down.
        float tScaleValue = 80f * tScale * 1.13f;
        int tWidthCount = 0;
        int tHeightCount = 0;
        for (int i = 0; i < m_ArrayItem.Length; i++)
        {
            // After five slots the column resets and the row steps down. Slot 5 lands at column 0,
            // row 1.
            if (tWidthCount > 4)
            {
                tHeightCount++;
                tWidthCount = 0;
            }
            m_ArrayItem[i].m_Item = tFrame.GetItemFrameObj().GetComponent<UIItemFrame>();
            m_ArrayItem[i].m_TweenPos = m_ArrayItem[i].m_Item.gameObject.AddComponent<TweenPosition>();
            tRewardObjectTransform.AddChild(m_ArrayItem[i].m_Item.gameObject);
            m_ArrayItem[i].m_Item.LocalScale(new Vector3(tScale, tScale, tScale));
            m_ArrayItem[i].m_Item.LocalPostion(new Vector3(tStartPos.x + tScaleValue * tWidthCount,
                tStartPos.y - tHeightCount * tScaleValue, 0f));
            tAfterChangePos = m_ArrayItem[i].m_Item.transform.localPosition;
            // Each slot tweens from 5 units right and 20 up to its grid position over half a
            // second.
            m_ArrayItem[i].m_TweenPos.from = new Vector3(tAfterChangePos.x + 5f, tAfterChangePos.y + 20f, 0f);
            m_ArrayItem[i].m_TweenPos.to = new Vector3(tAfterChangePos.x, tAfterChangePos.y, 0f);
            m_ArrayItem[i].m_TweenPos.duration = 0.5f;
            tWidthCount++;
        }

        tStartPos = m_TmpTitleGbj.transform.localPosition;
        GameObject tObj;

        int tCount = 0;
        // Rows are sized to the longest title list so one set serves any activity. If no lists
        // exist yet, no rows are made.
        foreach (var VARIABLE in UIStar_Activities.m_DicTitle)
        {
            if (VARIABLE.Value.Length > tCount)
                tCount = VARIABLE.Value.Length;
        }

        m_TitleManager = new MTitleManager[tCount];
        for (int i = 0; i < m_TitleManager.Length; i++)
        {
            // The template itself becomes row 0. Clones are parented beside it, each
            // OneTitleHeigth lower than the previous one.
            if (i == 0)
            {
                m_TitleManager[i] = m_TmpTitleGbj.GetComponent<MTitleManager>();
            }
            else
            {
                tObj = Instantiate(m_TmpTitleGbj) as GameObject;
                tObj.name = "Title" + (i + 1);
                tObj.transform.parent = m_TmpTitleGbj.transform.parent;
                tObj.transform.localScale = Vector3.one;
                tObj.transform.localPosition = new Vector3(tStartPos.x, tStartPos.y - OneTitleHeigth * i, 0f);
                m_TitleManager[i] = tObj.GetComponent<MTitleManager>();
            }
        }
    }

    private void ChangePage(bool iIsScorePage)
    {
        m_GetScorePage.SetActive(iIsScorePage);
        m_RewardPage.SetActive(!iIsScorePage);
    }

    //顯示獲得物品等
    public void OpenRewardPage(RewardData[] iRewardData, int iCurrentIndex)
    {
        Audio.PlaySound(3031);

        // Maps the type to its slot in UIStar_Activities.m_IdsCount. This order matches that
        // class's game type array: PinJiu 0, Steel 1, ClickAddOne 2, HeroEatHamburger 3.
        int tMaxIndex = 0;
        int tIndex = 0;
        switch (m_Type)
        {
            case EActivityType.PinJiu:
                tIndex = 0;
                break;

            case EActivityType.Steel:
                tIndex = 1;
                break;

            case EActivityType.ClickAddOne:
                tIndex = 2;
                break;

            case EActivityType.HeroEatHamburger:
                tIndex = 3;
                break;
        }

        tMaxIndex = UIStar_Activities.m_IdsCount[tIndex];
        bool tIsNewTitle = false;
        // A higher index than the stored best means a new title was reached. The shared count is
        // raised so later results compare against it. For example, stored 2 and current 3 give
        // tMaxIndex 3 and show the new-title banner.
        if (iCurrentIndex > tMaxIndex)
        {
            UIStar_Activities.m_IdsCount[tIndex] = iCurrentIndex;
            tMaxIndex = iCurrentIndex;
            tIsNewTitle = true;
        }

        ChangePage(false);

        string tStrRewardTitle = string.Empty;
        string tStrRewardButtonTitle = string.Empty;
        switch (m_Type)
        {
            case EActivityType.PinJiu:
                tStrRewardTitle = Text.Get(237);
                tStrRewardButtonTitle = Text.Get(239);
                break;

            case EActivityType.Steel:
                tStrRewardTitle = Text.Get(560005);
                tStrRewardButtonTitle = Text.Get(560002);
                break;

            case EActivityType.ClickAddOne:
                tStrRewardTitle = Text.Get(560069);
                tStrRewardButtonTitle = Text.Get(384);
                break;
            case EActivityType.HeroEatHamburger:
                tStrRewardTitle = Text.Get(560069);
                tStrRewardButtonTitle = Text.Get(230);
                break;
        }
        TitleInit(tMaxIndex, tIsNewTitle);
        m_LabelReward[0].text = tStrRewardTitle;
        m_LabelReward[1].text = tStrRewardButtonTitle;

        // The banner is placed 85 units below the row of the last used slot. With six rewards,
        // slot 5 sits on row 1, so the banner goes under the second row. With no rewards it goes
        // to a fixed height.
        if (iRewardData != null && iRewardData.Length > 0)
        {
            float tAfterYPos = m_ArrayItem[iRewardData.Length - 1].m_Item.transform.localPosition.y;
            float tObligeX = m_LabelGetTitle.transform.parent.localPosition.x;
            m_LabelGetTitle.transform.parent.localPosition = new Vector3(tObligeX, tAfterYPos - 85f, 0f);
        }
        else
        {
            float tAffterYPos = -276.5f;
            float tObligeX = m_LabelGetTitle.transform.parent.localPosition.x;
            m_LabelGetTitle.transform.parent.localPosition = new Vector3(tObligeX, tAffterYPos, 0f);
        }
        // Items are revealed as a coroutine, so each slot appears half a second after the previous
        // one.
        CoroutineMgr.StartCoroutineEx(ShowItem(iRewardData));
    }

    [SerializeField]
    private UILabel m_Label_NoItem;

    private IEnumerator ShowItem(RewardData[] iDatas)
    {
        // With no rewards, only the no-item label shows and no slots are revealed.
        if (iDatas == null || iDatas.Length <= 0)
        {
            m_Label_NoItem.SetActive(true);
            yield break;
        }
        else
        {
            m_Label_NoItem.SetActive(false);
        }

        for (int i = 0; i < m_ArrayItem.Length; i++)
        {
            // Slots past the reward count stay hidden, but the loop still waits on each. When
            // rewards exist, the coroutine therefore runs ten half-second steps.
            if (i < iDatas.Length)
            {
                m_ArrayItem[i].m_Item.gameObject.SetActive(true);
                m_ArrayItem[i].m_Item.SetAwardItem(iDatas[i]);
                Reward tData;
                tData.m_ItemId = iDatas[i].itemId;
                // The count is the second entry of the reward's parameters.
                tData.m_Count = (uint)iDatas[i].parameters[1];
                m_ListRewardID.Add(tData);
                // The reward just added is read from the head of the list for a center message
                // with its colored name and count, then removed.
                UIs.AddCenterMessage(ItemUtil.SetItemNameAndColor(m_ListRewardID[0].m_ItemId) + "x" + m_ListRewardID[0].m_Count);
                m_ListRewardID.RemoveAt(0);
                Audio.PlaySound(3005);
                m_ArrayItem[i].m_TweenPos.enabled = true;
                // Resetting before PlayForward restarts the drop from its offset position on every
                // reveal.
                m_ArrayItem[i].m_TweenPos.ResetToBeginning();
                m_ArrayItem[i].m_TweenPos.PlayForward();
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    //回傳現在Title的索引
    private int GetTitleIndex()
    {
        // Counts completed titles from the start of the list and stops at the first incomplete
        // one, so titles completed after a gap are not counted. Ids with no achievement entry are
        // skipped. For example, flags done, done, not done give 2.
        int tReturnInt = 0; //0為未達成

        if (!UIStar_Activities.m_DicTitle.ContainsKey(m_Type))
        {
            D.Log("錯誤,未設置稱號");
            return 0;
        }

        for (int i = 0; i < UIStar_Activities.m_DicTitle[m_Type].Length; i++)
        {
            if (Data.Inst.achievementData2.ContainsKey(UIStar_Activities.m_DicTitle[m_Type][i]))
            {
                if (Function.GetFlag(Role.Inst.m_RDBFlagS.m_FlagsByteArray,
                        Data.Inst.achievementData2[UIStar_Activities.m_DicTitle[m_Type][i]].CompleteMark))
                {
                    tReturnInt++;
                }
                else
                {
                    break;
                }
            }
        }
        return tReturnInt;
    }

    private void TitleInit(int _CurrentTitleIndex, bool iGetNewTitle)
    {
        if (!UIStar_Activities.m_DicTitle.ContainsKey(m_Type))
        {
            D.Log("錯誤,未設置稱號");
            return;
        }

        int tCount = UIStar_Activities.m_DicTitle[m_Type].Length; //MAX index
        // Small offset applied to the panel position and, with the opposite sign, to its clip
        // offset.
        float tStartValue = 1f;

        // Scrolls so the latest earned title sits at the top. For index 3, the panel moves to y =
        // -1 + 70 × 2 = 139 and the clip offset to -139, so the third row lands about where row 0
        // was.
        if (_CurrentTitleIndex > 1)
        {
            m_PanelScroview.transform.localPosition = new Vector3(0, -tStartValue + OneTitleHeigth * (_CurrentTitleIndex - 1), 0f);
            m_PanelScroview.clipOffset = new Vector2(0f, tStartValue - OneTitleHeigth * (_CurrentTitleIndex - 1));
        }
        else
        {
            m_PanelScroview.transform.localPosition = new Vector3(0, -tStartValue, 0f);
            m_PanelScroview.clipOffset = new Vector2(0f, tStartValue);
        }

        for (int i = 0; i < m_TitleManager.Length; i++)
        {
            // Rows past this type's list length are hidden, since the rows are sized to the
            // longest list.
            if (i > tCount - 1)
            {
                m_TitleManager[i].gameObject.SetActive(false);
            }
            else
            {
                m_TitleManager[i].gameObject.SetActive(true);
                // Rows before the current index are shown as earned; the rest as not yet earned.
                if (_CurrentTitleIndex > i)
                {
                    m_TitleManager[i].Init(m_Type, Data.Inst.achievementData2[UIStar_Activities.m_DicTitle[m_Type][i]],
                        true);
                }
                else
                {
                    m_TitleManager[i].Init(m_Type, Data.Inst.achievementData2[UIStar_Activities.m_DicTitle[m_Type][i]],
                        false);
                }
            }
        }

        // The banner and reward title appear only when OpenRewardPage found a new best. The banner
        // shows the most recent earned title, at _CurrentTitleIndex - 1.
        if (!iGetNewTitle)
        {
            m_LabelGetTitle.transform.parent.gameObject.SetActive(false);
            m_LabelReward[0].gameObject.SetActive(false);
        }
        else
        {
            m_LabelGetTitle.transform.parent.gameObject.SetActive(true);
            m_LabelGetTitle.text = Text.Get(Data.Inst.achievementData2[UIStar_Activities.m_DicTitle[m_Type][_CurrentTitleIndex - 1]].PicId);
            m_LabelGetTitle.color = Data.Inst.achievementData2[UIStar_Activities.m_DicTitle[m_Type][_CurrentTitleIndex - 1]].GetColor();
            m_SpriteGetTilte.spriteName = Data.Inst.achievementData2[UIStar_Activities.m_DicTitle[m_Type][_CurrentTitleIndex - 1]].PicStr;
            m_LabelReward[0].gameObject.SetActive(true);
        }
    }

    private void BarInit()
    {
        m_SliderBar.value = 0;
        int[] tArray = null;
        float tValue = 0f;
        // The bar animates only when a high score string was passed. PinJiu fills linearly up to
        // 50000; the other types walk their four ranges.
        if (m_LabelHighScore[0].text != string.Empty)
        {
            switch (m_Type)
            {
                case EActivityType.PinJiu:
                    tValue = StringUtil.ToInt(m_LabelHighScore[0].text) / 50000f;
                    break;

                case EActivityType.ClickAddOne:
                    tArray = m_AddScoreRange;
                    break;

                case EActivityType.Steel:
                    tArray = m_StellScoreRange;
                    break;

                case EActivityType.HeroEatHamburger:
                    tArray = m_EyeSighthtScoreRange;
                    break;
            }
            if (m_Score != 0)
            {
                Audio.PlaySound(3034);
            }

            if (tArray != null)
            {
                // For Steel with a score of 2500: 2500 > 500 gives 0.25 with 2000 left, 2000 > 500
                // gives 0.5 with 1500 left, then 1500 / 2000 / 4 adds 0.1875, for a total of
                // 0.6875.
                for (int i = 0; i < tArray.Length; i++)
                {
                    if (m_Score > tArray[i])
                    {
                        tValue = tValue + 0.25f;
                        m_Score = m_Score - tArray[i];
                    }
                    else
                    {
                        tValue = tValue + (((float)m_Score) / tArray[i]) / 4f;
                        m_Score = 0;
                        break;
                    }
                }
            }
            //播狀態列
            TweenPosition tweenPos = TweenPosition.Begin(m_SliderBar.FindChild("Tween").gameObject, 3f, Vector3.zero);
            // The hidden Tween child's x position carries the fill fraction from 0 to tValue over
            // three seconds. EffectsPlay reads it every 0.01 s after a 0.1 s delay, and
            // EndEffectsPlay stops that when the tween finishes.
            tweenPos.from = Vector3.zero;
            tweenPos.to = new Vector3(tValue, 0f, 0f);
            tweenPos.SetOnFinished(new EventDelegate.Callback(this.EndEffectsPlay));
            tweenPos.enabled = true;
            InvokeRepeating("EffectsPlay", .1f, .01f);
        }
    }

    public void EffectsPlay()
    {
        // Each of the four stars covers a quarter of the fraction. At 0.6, star 3 gets (0.6 - 0.5)
        // × 4 = 0.4 and star 4 gets 0, while stars 1 and 2 get values of 1 or more.
        float tValue = m_SliderBar.FindChild("Tween").localPosition.x;
        for (int i = 0; i < 4; i++)
        {
            if (tValue > 0.25f * i)
            {
                m_SliderBar.GetComponent<UISprite>("Star" + (i + 1)).fillAmount = (tValue - (0.25f * i)) * 4;
            }
            else
            {
                m_SliderBar.GetComponent<UISprite>("Star" + (i + 1)).fillAmount = 0;
            }
        }
    }

    public void EndEffectsPlay()
    {
        CancelInvoke("EffectsPlay");
    }

    public void OnClick_RewardOK()
    {
        // Closes the game's UI for this type, clearing its UI stack first for ClickAddOne and
        // HeroEatHamburger. It then closes this screen and reopens the main interface and chat,
        // which UIStar_Activities.ChangePage closes.
        switch (m_Type)
        {
            case EActivityType.PinJiu:
                UIs.CloseUI<UIActivity_Pinjiu>();
                break;
            case EActivityType.Steel:
                UIs.CloseUI<UISteel>();
                break;
            case EActivityType.ClickAddOne:
                UIs.ClearUIStack("UIClickAddOne");
                UIs.CloseUI<UIClickAddOne>();
                break;
            case EActivityType.HeroEatHamburger:
                UIs.ClearUIStack("UIEyeSight");
                UIs.CloseUI<UIEyeSight>();
                break;
        }
        UIs.CloseUI<UIScores_Activities>();
        UIs.OpenUI<UIMain_interface>();
        UIs.OpenUI<UIChat>();
    }

    public void OnClick_GetReward()
    {
        // The ranking UI opened in OnOpenUI is closed before the caller's reward callback runs.
        // Without a callback, only the ranking closes.
        UIs.CloseUI<UIActivitiesRanking>();
        if (m_GetRewardCallBack != null)
            m_GetRewardCallBack();
    }

    bool ActivityOpen()
    {
        bool tIsOpen = false;
        // Open requires a data entry for the type, the flag for today's weekday, and a server time
        // between start and end that also falls within the start and end hours.
        if (!Data.Inst.m_DactivityData.ContainsKey((byte)m_Type))
        {
            D.Log("錯誤，請檢查");
            return false;
        }

        ActivityData tData = Data.Inst.m_DactivityData[(byte)m_Type];
        DateTime tStartData = new DateTime(tData.startYear, tData.startMonth, tData.startDay, tData.startHour, tData.startMinute, 0);
        DateTime tEndtData = new DateTime(tData.endYear, tData.endMonth, tData.endDay, tData.endHour, tData.endMinute, 0);
        switch (Role.Inst.serverDateTime.DayOfWeek)
        {
            case DayOfWeek.Sunday:
                tIsOpen = tData.weekFlag.sunday;
                break;
            case DayOfWeek.Monday:
                tIsOpen = tData.weekFlag.monday;
                break;
            case DayOfWeek.Tuesday:
                tIsOpen = tData.weekFlag.tuesday;
                break;
            case DayOfWeek.Wednesday:
                tIsOpen = tData.weekFlag.wednesday;
                break;
            case DayOfWeek.Thursday:
                tIsOpen = tData.weekFlag.thursday;
                break;
            case DayOfWeek.Friday:
                tIsOpen = tData.weekFlag.friday;
                break;
            case DayOfWeek.Saturday:
                tIsOpen = tData.weekFlag.saturday;
                break;
            default:
                break;
        }
        if (tIsOpen)
        {
            if (Role.Inst.serverDateTime > tStartData && Role.Inst.serverDateTime.Hour >= tData.startHour && Role.Inst.serverDateTime < tEndtData && Role.Inst.serverDateTime.Hour < tData.endHour)
            {
                return true;
            }
        }
        return false;
    }

    private void Update()
    {
        // m_Time advances only while rewards remain in the list, and resets once it passes half a
        // second.
        if (m_ListRewardID.Count > 0)
        {
            m_Time = m_Time + Time.deltaTime;
        }
        if (m_Time > 0.5f && m_ListRewardID.Count > 0)
        {
            m_Time = 0f;
        }
    }
}
