/*
 * Hosts a matching mini-game (UIMatching) inside an activity screen. On open, it goes through the
 * activity intro UI while the first-watch tutorial flag is unset, and otherwise shows the tip
 * panel directly. Clicking the tip background starts a coroutine that plays two effects 1.5
 * seconds apart and then starts the stage. The high score is mirrored into the game script through
 * the m_HistoryScore setter. Reward data received through GetRewardData is later passed, with a
 * tier index, to the scores UI.
 */
using UnityEngine;
using System.Collections;

public class UIEyeSight : UIController
{
    [SerializeField]
    private GameObject m_GameTipObj;                //提示介面
    [SerializeField]
    private GameObject m_ShowTipBGObj;              //提示BG    
    private RewardData[] m_RewardDataAy_Temp;            //成就資料    

    [SerializeField]
    private UIMatching m_GameScript;                //小遊戲腳本

    [SerializeField]
    private GameObject m_ModeShow;


    public uint m_Score
    {
        get { return m_GameScript.m_TotleScore; }
    }

    public uint m_HistoryScore_HIDE;
    /// <summary>
    /// The setter writes the backing field and the game script together. Assigning
    /// m_HistoryScore_HIDE directly would leave the game script's copy unchanged.
    /// </summary>
    public uint m_HistoryScore
    {
        get { return m_HistoryScore_HIDE; }
        set
        {
            m_HistoryScore_HIDE = value;
            m_GameScript.m_HistoryScore = m_HistoryScore_HIDE;
        }
    }
    
	void Start() {}


    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);

        //活動尚未開始
        if (!Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray,(uint)ActivityFlags.EyeSight_TutorialFirstWatch))
            {
            UIs.OpenUI<UIStar_Activities>(EActivityType.HeroEatHamburger, new UIStar_Activities.UIStarCallBack(UIActivitiesCallback));
        }
        else
        {
            ShowGameTip();
        }


        // OnOpenUI runs on every open, so the handler is assigned only when none exists and an
        // existing one is kept.
        if (UIEventListener.Get(m_ShowTipBGObj).onClick == null)
        {
            UIEventListener.Get(m_ShowTipBGObj).onClick = OnShowTipBGClicked;
        }

        m_GameScript.onOpen();

        // Cleared on every open, so ShowReward called before GetRewardData passes null to the
        // scores UI.
        m_RewardDataAy_Temp = null;

        m_ModeShow.SetActive(!Singleton<Role>.Inst.m_IsGameGetItme);
    }

    

    protected override bool OnCloseUI(params object[] paramList)
    {
        m_GameScript.CloseUI();     //關閉小遊戲
        return base.OnCloseUI(paramList);
    }



    /// <summary>
    /// 打開活動提示回Call用 (第一次打開才會有Call)
    /// </summary>
    private void UIActivitiesCallback()
    {
        // When the flag checked here is clear, dialog 30035 is shown first and ShowGameTip runs as
        // its callback. Otherwise the tip appears at once.
        if (!Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 1213))
        {
            //活動倒數結束
            UIs.OpenUI<UIDialog>((ushort)30035, 0u, new UIDialog.UIDialogCallback(ShowGameTip), false);
        }
        else
        {
            ShowGameTip();
        }
    }



    /// <summary>
    /// 按下開始
    /// </summary>
    public void OnShowTipBGClicked(GameObject iObj)
    {
        CoroutineMgr.StartCoroutineEx(ShowStartGame());
    }



    /// <summary>
    /// 顯示開始攻略
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowStartGame()
    {
        // The tip is hidden before the effects. Two 1.5-second waits put StageStartWait about 3
        // seconds after the click.
        m_GameTipObj.SetActive(false);

        //顯示開始
        Effect.Play(5023, false, 5, transform, Vector3.zero, Vector3.zero);
        Audio.PlaySound((ushort)AudioSound_UI.Start_Button005);

        yield return new WaitForSeconds(1.5f);
        Effect.Play(5024, false, 5, transform, Vector3.zero, Vector3.zero);

        yield return new WaitForSeconds(1.5f);
 
        m_GameScript.StageStartWait();
    }



    /// <summary>
    /// 顯示小遊戲提示
    /// </summary>
    private void ShowGameTip()
    {
        //成就資料
        m_HistoryScore = Singleton<ScoreRank>.Inst.m_MyScore(EActivityType.HeroEatHamburger);
        // The history score is set through the setter first, so the game script already holds it
        // when today's score is sent.
        m_GameScript.SendTodayScore();       //傳送今日最高分

        m_GameTipObj.SetActive(true);
    }



#region 成就用
    /// <summary>
    /// 取得成就陣列
    /// </summary>
    public void GetRewardData(RewardData[] i_RewardDataay)
    {
        m_RewardDataAy_Temp = i_RewardDataay;
    }

    

    /// <summary>
    /// 秘笈加分
    /// </summary>
    public void Gold_Finger_AddScore(uint i_AddScore)
    {
        m_GameScript.Gold_Finger(i_AddScore);
    }



    /// <summary>
    /// 顯示成就
    /// </summary>
    public void ShowReward()
    {
        // Scans the thresholds from the last one down and takes one past the first threshold the
        // history score reaches. Example: thresholds {100, 500, 1000} and score 600 give Index 2,
        // and a score below 100 leaves Index at 0. The stored history score is compared here, not
        // the current m_Score.
        int Index = 0;
        uint[] StrAy = Singleton<FeatsData>.Inst.GetFeatsData(EAchievementkind.EyesightFraction);

        for (int i = StrAy.Length - 1; i >= 0; i--)
        {
            if (m_HistoryScore >= StrAy[i])
            {
                Index = i + 1;
                break;
            }
        }

        UIs.GetUI<UIScores_Activities>().OpenRewardPage(m_RewardDataAy_Temp, Index);
    }
    #endregion
} //Class
