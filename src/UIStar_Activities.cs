/*
 * Keeps the shared title-id lists per activity type and shows a short-lived title panel. Static
 * code builds m_DicTitle from achievement data by condition kind and counts how many leading
 * titles of each type are completed; InitTitle stores those counts in m_IdsCount, which
 * UIScores_Activities reads and raises. The UI instance builds six title rows in OnLoadComplete.
 * On open it shows up to six titles around the latest earned one and closes the main interface and
 * chat. It closes itself after three seconds, or at once on exit, after running the callback
 * passed in paramList[1].
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class UIStar_Activities : UIController
{
    #region Public Delegates

    public delegate void UIStarCallBack();

    #endregion Public Delegates

    #region Public Enums

    public enum StarGames
    {
        Pinjiu,
        Stell,
        ClickAddOne,
        EyeSight,
        Max,
    }

    #endregion Public Enums

    #region Public Fields

    /// <summary>
    /// Title achievement ids per activity type, in the order achievementData2 enumerates them. Each
    /// type is filled at most once, by GetTitleIds, and the lists are read by UIScores_Activities
    /// too.
    /// </summary>
    public static Dictionary<EActivityType, ushort[]> m_DicTitle = new Dictionary<EActivityType, ushort[]>();

    public UILabel m_LabelActionName;
    public UILabel m_LabelCondition;
    public static EActivityType m_Type;

    public GameObject m_TmpTitilGbj;

    #endregion Public Fields

    #region Private Fields

    /// <summary>
    /// Six rows, so the panel shows at most six titles at once.
    /// </summary>
    private MTitleManager[] m_TitelManager = new MTitleManager[6];
    /// <summary>
    /// This order fixes the indices of m_IdsCount, which UIScores_Activities.OpenRewardPage maps
    /// its types onto.
    /// </summary>
    private static readonly EActivityType[] m_GamesTypes = new EActivityType[] { EActivityType.PinJiu, EActivityType.Steel, EActivityType.ClickAddOne, EActivityType.HeroEatHamburger };
    private float m_SurplusTime;

    public UIScrollView m_Scroview;
    public UIPanel m_Panel;
    private float m_Time;
    private int m_GetTitleIndex;

    #endregion Private Fields

    #region Private Methods

    private UIStarCallBack m_CallBack;
    public static int[] m_IdsCount;

    private void Start()
    {
    }

    private void Update()
    {
        m_Time = m_Time + Time.deltaTime;
        // m_SurplusTime is set to 3 on open. OnClickExit pushes m_Time past it so the next frame
        // runs the callback and closes the panel.
        if (m_Time > m_SurplusTime)
        {
            if(m_CallBack!=null)
            {
                m_CallBack();
            }
            UIs.CloseUI<UIStar_Activities>();
        }
    }

    protected override void OnLoadComplete()
    {
        base.OnLoadComplete();
        Twenty.Inst.InitCubePicData();
        int tOneTitleSize = 80;
        {
            GameObject tObj;
            for (int i = 0; i < m_TitelManager.Length; i++)
            {
                if (i == 0)
                {
                    m_TitelManager[i] = m_TmpTitilGbj.GetComponent<MTitleManager>();
                }
                else
                {
                    tObj = Instantiate(m_TmpTitilGbj) as GameObject;
                    tObj.name = "Title" + (i + 1);
                    tObj.transform.parent = m_TmpTitilGbj.transform.parent;
                    tObj.LocalScale(Vector3.one);
                    tObj.LocalPostion(new Vector3(m_TmpTitilGbj.transform.localPosition.x, m_TmpTitilGbj.transform.localPosition.y - tOneTitleSize * i, 0f));
                    m_TitelManager[i] = tObj.GetComponent<MTitleManager>();
                }
            }
        }
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);

        // paramList[0] is the activity type as a byte; paramList[1] is an optional callback run
        // just before closing.
        m_Type = (EActivityType)(paramList.Length > 0 ? (byte)paramList[0] : 0);
        m_SurplusTime = 3f;

        m_CallBack = paramList.Length > 1 ? (UIStarCallBack)paramList[1] : null;

        CheckTitle(m_Type);
        GetTitleIndex(m_Type);
        ChangePage();
    }

    public static void InitTitle()
    {
        // Must run before UIScores_Activities.OpenRewardPage, which reads and writes m_IdsCount by
        // type index.
        m_IdsCount = new int[m_GamesTypes.Length];
        GetTitleIds(EAchievementkind.WineFraction, EActivityType.PinJiu);
        GetTitleIds(EAchievementkind.SteelCombination, EActivityType.Steel);
        GetTitleIds(EAchievementkind.ClothesFraction, EActivityType.ClickAddOne);
        GetTitleIds(EAchievementkind.EyesightFraction, EActivityType.HeroEatHamburger);
        for (int i = 0; i < m_GamesTypes.Length; i++)
        {
            m_IdsCount[i] = GetTitleIndex(m_GamesTypes[i]);
        }
    }

    private static int GetTitleIndex(EActivityType iType)
    {
        int tReturnInt = 0; //0為未達成

        if (!UIStar_Activities.m_DicTitle.ContainsKey(iType))
        {
            D.Log("未設置稱號");
            return 0;
        }

        // Counting stops at the first incomplete title, so the result is how many leading titles
        // are done; ids without achievement data are skipped.
        for (int i = 0; i < UIStar_Activities.m_DicTitle[iType].Length; i++)
        {
            if (Data.Inst.achievementData2.ContainsKey(UIStar_Activities.m_DicTitle[iType][i]))
            {
                if (Function.GetFlag(Role.Inst.m_RDBFlagS.m_FlagsByteArray, Data.Inst.achievementData2[UIStar_Activities.m_DicTitle[iType][i]].CompleteMark))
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

    private static void GetTitleIds(EAchievementkind iCondition, EActivityType iType)
    {
        // Lists are built once per type. A type with no matching achievement gets no entry, so
        // later lookups log and return early or count 0.
        if (m_DicTitle.ContainsKey(iType))
        {
            return;
        }

        List<ushort> tList = new List<ushort>();
        foreach (KeyValuePair<ushort, AchievementData2> item in Data.Inst.achievementData2)
        {
            if (item.Value.Condition == iCondition)
            {
                tList.Add(item.Key);
            }
        }
        if (tList.Count != 0)
        {
            UIStar_Activities.m_DicTitle.Add(iType, tList.ToArray());
        }
    }

    public static void CheckTitle(EActivityType iType)
    {
        // Builds the list for a type not yet in m_DicTitle, using the same condition kinds as
        // InitTitle. Types outside the four games are ignored.
        if (!m_DicTitle.ContainsKey(iType))
        {
            switch (iType)
            {
                case EActivityType.PinJiu:
                    GetTitleIds(EAchievementkind.WineFraction, iType);
                    break;

                case EActivityType.Steel:
                    GetTitleIds(EAchievementkind.SteelCombination, iType);
                    break;

                case EActivityType.ClickAddOne:
                    GetTitleIds(EAchievementkind.ClothesFraction, iType);
                    break;

                case EActivityType.HeroEatHamburger:
                    GetTitleIds(EAchievementkind.EyesightFraction, iType);
                    break;

                default:
                    break;
            }
        }
    }

    public void ChangePage()
    {
        switch (m_Type)
        {
            case EActivityType.PinJiu:
                m_LabelActionName.text = Text.Get(305);
                m_LabelCondition.text = Text.Get(239);
                break;

            case EActivityType.Steel:
                m_LabelActionName.text = Text.Get(352);
                m_LabelCondition.text = Text.Get(560002);
                break;

            case EActivityType.ClickAddOne:
                m_LabelActionName.text = Text.Get(435);
                m_LabelCondition.text = Text.Get(384);
                break;

            case EActivityType.HeroEatHamburger:
                m_LabelActionName.text = Text.Get(523);
                m_LabelCondition.text = Text.Get(230);
                break;
        }
        ShowTitle();
        // UIScores_Activities.OnClick_RewardOK reopens these two.
        UIs.CloseUI<UIMain_interface>();
        UIs.CloseUI<UIChat>();
        // The clip offset is reset and the close timer restarted on every open.
        m_Panel.clipOffset = new Vector2(0f, 0f);
        m_Time = 0;
    }

    public void ShowTitle()
    {
        if (!UIStar_Activities.m_DicTitle.ContainsKey(m_Type))
        {
            D.Log("錯誤,未設置稱號");
            return;
        }
        m_GetTitleIndex = GetTitleIndex(m_Type);
        bool tIsGet = false;
        int tTotalType = 0;
        tTotalType = UIStar_Activities.m_DicTitle[m_Type].Length;
        byte tTmpTitleIdx = 0;
        // The window starts one title before the earned count and spans up to six. With 3 of 10
        // earned, indices 2 to 7 show and only row 0, the latest earned, is marked got. With none
        // earned, the first five titles show and none is marked.
        for (int i = Mathf.Max(m_GetTitleIndex, 1) - 1, e = Mathf.Min(m_GetTitleIndex + 5, tTotalType); i < e; i++)
        {
            m_TitelManager[tTmpTitleIdx].gameObject.SetActive(true);

            if (tTmpTitleIdx == 0 && m_GetTitleIndex > 0)
            {
                tIsGet = true;
            }
            else
            {
                tIsGet = false;
            }
            m_TitelManager[tTmpTitleIdx].Init(m_Type, Data.Inst.achievementData2[UIStar_Activities.m_DicTitle[m_Type][i]], tIsGet);
            tTmpTitleIdx++;
        }

        // Rows left unused by a short window are hidden.
        if (tTmpTitleIdx != m_TitelManager.Length)
        {
            for (int i = tTmpTitleIdx; i < m_TitelManager.Length; i++)
            {
                m_TitelManager[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnClickExit()
    {
        m_Time = 999f;
    }

    #endregion Private Methods
}
