/*
 * Drives the arena menu for one arena mode. OnOpenUI takes a mode number and an activity type,
 * picks the team kind, loads the cooldown limits from the activity table and sends requests for
 * arena info and opponents. The public IntoEnemyData and TeamSet read CArenaData to fill the three
 * opponent slots, the leader portrait, power, rank and remaining challenges. LastTimes and
 * ChangeEnemy start two countdowns, one for challenges and one for refreshing opponents. Update
 * ticks both once a second and calls those methods again when a countdown ends. Purchase buttons
 * open a confirm box whose callbacks check the price and send the purchase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIArena : UIController
{
    /// <summary>
    /// Mode 3, 6 and 9 give index 0, 1 and 2. It indexes per-arena arrays such as m_RankData, and
    /// index + 1 is what eKind maps to a team kind.
    /// </summary>
    private int m_ArenaIndex { get { return m_ArenaMode / 3 - 1; } }
    private const byte m_ShowEnemy = 3;
    private const ushort m_EnemyXDistance = (ushort)260;
    /// <summary>
    /// Ranks above this are shown as "10000+" by RankSet.
    /// </summary>
    private const ushort m_RankMax = (ushort)10000;
    public UILabel m_Title;
    public GameObject m_PlayerIcon;
    public UILabel m_PlayerFire;
    public UILabel m_PlayerRank;
    public UILabel m_LastTimes;
    public UILabel m_ShowLastTimeWord;
    public UILabel m_ChangeEnemyWord;
    private GameObject m_SaveICON;
    public GameObject m_EnemyObj;
    private GameObject[] m_EnemyArray;
    private int m_ArenaMode;
    private WarriorSaveData[] m_HeroDataList;
    private EActivityType m_eSaveActivityKind;
    private byte m_LastTotalTimes;
    private TimeSpan m_ChallengeTS;
    private bool m_IsChallengeCDSW;
    private int m_CDChallengeMin;
    private int m_CDChallengeSec;
    private TimeSpan m_ResetTS;
    private bool m_IsResetCDSW;
    private int m_CDResetMin;
    private int m_CDResetSec;
    /// <summary>
    /// Default cooldown limits, replaced by eKind from the activity table when the UI opens.
    /// </summary>
    private byte m_ChallengeCDTimeM = 15;
    private byte m_ResetCDTimeS = 30;
    private EOtherTeamIndex m_eSaveKind;
    private string[] m_BuyCDSTR;
    private string[] m_BuyTimes;
    private UIConsumerParams m_BuyParams;
    private ActivityData m_Data;
    public GameObject m_ResetCDTimesBtn;
    public GameObject m_ChangeEnemyBtn;
    public UISprite m_ResetCDTimesPic;
    public UISprite m_ChangeEnemyPic;
    public GameObject m_HistoryRedDot;          //紅點_背景
    public UILabel m_HistoryRedText;            //紅點_文字
    private Color32 m_HistoryRawColor;          //紅點_預設文字顏色
    private Color m_BtnColorLock = new Color32(100, 100, 100, 255);//CD鎖定色階
    private Color m_BtnColorOpen = new Color(1,1,1,1);
    private Color32 m_HistoryTipColor = new Color32(0, 255, 0, 255);//紅點_提示文字顏色
    /// <summary>
    /// Seconds gathered since the last tick. It is shared by both countdowns and reset whenever
    /// either one starts.
    /// </summary>
    private float m_TimeCountfloat = 0;
    /// <summary>
    /// Tick length in seconds: Update counts a timer down once this much time has gathered.
    /// </summary>
    private int m_TimeCountint = 1;
    protected override void OnLoadComplete()
    {
        base.OnLoadComplete();
        // The three opponent slots are cloned once per load and reused on every open.
        m_EnemyArray = new GameObject[m_ShowEnemy];
        EnemyObjIns(m_EnemyObj, m_ShowEnemy);
        // The starting text colour is kept so FireRedDot can restore it when the hint is off.
        m_HistoryRawColor = m_HistoryRedText.color;
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        m_PlayerRank.text = string.Empty;
        m_PlayerRank.SetActive(true);
        m_PlayerFire.text = string.Empty;
        m_PlayerFire.SetActive(true);
        // The UI opens without arena data unless both parameters are present, and the second must
        // be an EActivityType. Any state from an earlier open is left as it was.
        if (paramList.Length < 1)
            return;

        //競技場模式
        if (paramList.Length < 2 || !(paramList[1] is EActivityType))
            return;
        // The unboxing cast needs a boxed int in paramList[0].
        m_ArenaMode = (int)paramList[0];
        m_eSaveActivityKind = (EActivityType)paramList[1];
        // eKind must run before NewInfoData and the later buy and countdown code, because it loads
        // m_Data and the cooldown limits they read.
        m_eSaveKind = eKind(m_ArenaIndex + 1);
        //競技場資料初始化
        NewInfoData();
        NewEnemyData();

        // These purchase parameters go with the cooldown purchase and the opponent refresh.
        m_BuyParams = new UIConsumerParams((uint)m_ArenaIndex + 1, 0);
        UIs.GetUI<UIMain_interface>().TopStatus((int)eTopUIType.Arena);
        FireRedDot(Singleton<CArenaData>.Inst.m_IsFireReddot);
        base.OnOpenUI(callByPrevius, paramList);

        Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, (byte)ERookieGuideUI.UI_ArenaMenu, (ushort)m_ArenaMode);//新手引導_開啟競技場
    }

    private EOtherTeamIndex eKind(int iIndex)
    {
        // With no activity row, Non is returned before m_Data, the cooldown limits or the title
        // are set.
        if (!Singleton<Data>.Inst.m_DactivityData.ContainsKey((byte)m_eSaveActivityKind))
        {
            D.LogError("沒串表資料");
            return EOtherTeamIndex.Non;
        }
        m_Data = Singleton<Data>.Inst.m_DactivityData[(byte)m_eSaveActivityKind];
        // parameter[0] is the challenge cooldown in seconds, split into whole minutes here and
        // leftover seconds two lines below: 930 gives 15 and 30. parameter[1] is the refresh
        // cooldown in seconds.
        m_ChallengeCDTimeM = (byte)(m_Data.parameter[0] / 60);
        m_ResetCDTimeS = (byte)(m_Data.parameter[1]);
        m_CDChallengeSec = m_Data.parameter[0] % 60;
        m_Title.text = Text.Get(m_Data.name);
        switch (iIndex)
        {
            case 1: //3v3
                return EOtherTeamIndex.Arena3;
            case 2: //6v6
                return EOtherTeamIndex.Arena6;
            case 3: //9v9
                return EOtherTeamIndex.Arena9;
        }
        return EOtherTeamIndex.Non;
    }

    public void NewInfoData()
    {
        // The byte sent is the mode divided by the number of entries CatchTableData returns.
        Singleton<CArenaData>.Inst.SendProtocol_31_006((byte)(m_ArenaMode / Singleton<CArenaData>.Inst.CatchTableData().Count));//對戰資料
    }

    public void NewEnemyData()
    {
        Singleton<CArenaData>.Inst.SendProtocol_31_004((byte)(m_ArenaMode / Singleton<CArenaData>.Inst.CatchTableData().Count));//對手資料
    }

    private void CatchStr()
    {
        // Builds both confirm-box texts from current prices and purchase counts, so it runs again
        // on every buy click.
        uint price = Singleton<Mall>.Inst.GetUISellPrice(EUISell.ArenaResetCDTime, 1);
        m_BuyCDSTR = new string[] { Text.Get(80001), String.Format(Text.Get(80002), price), Text.Get(700052), Text.Get(700053) };

        price = Singleton<Mall>.Inst.GetUISellPrice((EUISell)m_Data.UiSellId, 1);
        var tempUISellReference = Singleton<Data>.Inst.uiSellData[(EUISell)m_Data.UiSellId];
        Mall.UIConsumerData tempUIConsumer = Singleton<Mall>.Inst.uiConsumer[(EUISell)m_Data.UiSellId];
        var ResetTimess = m_ResetTimes();
        string tempString1;
        string tempString2;
        // With purchases left, the text shows price, remaining and limit, and a fourth string
        // fills the fourth field. With none left, a text without a price is used and the fourth
        // field stays empty.
        if (ResetTimess > 0)
        {         
            tempString1 = String.Format(Text.Get(80006), price,ResetTimess, tempUISellReference.buyLimit);
            tempString2 = Text.Get(700053);
        }
        else
        {
            tempString1 = String.Format(Text.Get(80043), ResetTimess, tempUISellReference.buyLimit);
            tempString2 = string.Empty;
        }
        m_BuyTimes = new string[] 
        {
            Text.Get(80005),tempString1,
            Text.Get(700052),tempString2
        };
    }

    private int m_ResetTimes()
    {
        var tempUISellReference = Singleton<Data>.Inst.uiSellData[(EUISell)m_Data.UiSellId];
        Mall.UIConsumerData tempUIConsumer = Singleton<Mall>.Inst.uiConsumer[(EUISell)m_Data.UiSellId];
        // Remaining purchases are the table limit minus the count bought. 0 or less means none are
        // left.
        var CountTIme = tempUISellReference.buyLimit - tempUIConsumer.count;
        
        return CountTIme;
    }

    private void EnemyObjIns(GameObject iObj, byte iCount)
    {
        for (byte i = 0; i < iCount; i++)
        {
            // Each clone is placed under the template's parent, 260 units further right than the
            // one before: a template at x = -260 gives -260, 0 and 260. The clones stay hidden
            // until opponent data arrives.
            m_EnemyArray[i] = NGUITools.AddChild(iObj.transform.parent.gameObject, iObj);
            m_EnemyArray[i].transform.localPosition = new Vector2(iObj.transform.localPosition.x + m_EnemyXDistance * i, iObj.transform.localPosition.y);
            m_EnemyArray[i].SetActive(false);
        }
    }

    public void IntoEnemyData()
    {
        if (Singleton<CArenaData>.Inst.m_EnemyData == null)
        {
            D.Log("沒有對手資料");
            return;
        }
        SArenaEnemyData tArenaEnemyData = Singleton<CArenaData>.Inst.m_EnemyData[m_ArenaIndex];

        // m_EnemyCount is used directly as an index into the three slots, so it must not exceed 3.
        for (byte i = 0, iCount = tArenaEnemyData.m_EnemyCount; i < iCount; i++)
        {
            SArenaPlayerData emnemy = tArenaEnemyData.m_EnemyInfo[i];
            m_EnemyArray[i].GetComponent<MCompetitor>().SetEnemyData(i, emnemy);
            m_EnemyArray[i].GetComponent<MCompetitor>().SetArenaIndex((byte)m_eSaveKind);
        }
        // The slots are shown one short delay after their data is set. CloseEnemyObj(true)
        // activates all three slots, however many opponents were filled.
        StartCoroutine(WaitEnemyData());
    }

    private IEnumerator WaitEnemyData()
    {
        yield return new WaitForSeconds(0.01f);
        CloseEnemyObj(true);
    }

    private void Rotation(bool IsLR)
    {
        int tRotation;
        int tScaleTurn;
        // true tweens each slot to a 90° Y turn with Y scale 0 over half a second, and false
        // tweens it back to 0° and scale 1. The loop stops at the first empty slot.
        if (IsLR)
        {
            tRotation = 90;
            tScaleTurn = 0;
        }
        else
        {
            tRotation = 0;
            tScaleTurn = 1;
        }

        for (byte i = 0; i < m_EnemyArray.Length; i++)
        { 
            if (m_EnemyArray[i] == null)
                return;
            Quaternion rotation = Quaternion.Euler(0, tRotation, 0);
            TweenRotation.Begin(m_EnemyArray[i], 0.5f, rotation);
            TweenScale.Begin(m_EnemyArray[i], 0.5f, new Vector3(1, tScaleTurn));
        }
    }

    public void CloseEnemyObj(bool IsSW = false)
    {
        if (m_EnemyArray == null)
        {
            D.Log("沒有抓到物件");
            return;
        }
        
        for (byte i = 0; i < m_EnemyArray.Length; i++)
        {
            // Every slot is assumed created, which OnLoadComplete does.
            m_EnemyArray[i].SetActive(IsSW);
        }
    }
   
    private void RankSet(byte iIndex)
    {
        ushort tRank = Singleton<CArenaData>.Inst.m_RankData[iIndex].m_NowRank;
        // 1 to 10000 shows the number, 0 shows a fixed text, and anything higher is capped: 12345
        // shows "10000+".
        if (tRank > 0 && tRank <= m_RankMax)
        {
            m_PlayerRank.text = tRank.ToString();
        }
        else if (tRank == 0)
        {
            m_PlayerRank.text = Text.Get(80039);            //未掛牌
        }
        else if (tRank > m_RankMax)
        {
            m_PlayerRank.text = m_RankMax.ToString() + "+";
        }
    }
   
    public void TeamSet()
    {
        // Nothing is drawn until the arena team has at least one member. Its first entry is the
        // leader whose portrait is shown.
        ushort[] emnemySaveMemberArray = Singleton<CArenaData>.Inst.m_RankData[m_ArenaIndex].m_ArenaTeam;
        if (emnemySaveMemberArray == null || emnemySaveMemberArray.Length == 0)
        {
            D.Log("沒有俠客ID");
            return;
        }

        //大頭貼 & 戰力 數字設定
        if (m_HeroDataList == null)
        {
            // The warrior list is copied once per open and cleared in Click_Back, so warriors
            // changed while the UI is open keep their old power.
            m_HeroDataList = new WarriorSaveData[Singleton<Warrior>.Inst.warriors.Count];
            Singleton<Warrior>.Inst.warriors.Values.CopyTo(m_HeroDataList, 0);
        }
        SetHaedPic(m_PlayerIcon, ref m_SaveICON, (byte)emnemySaveMemberArray[0]); //隊長頭像
        m_PlayerFire.text = TotalFire(emnemySaveMemberArray).ToString();          //戰力

        //身價
        RankSet((byte)m_ArenaIndex);
        // ChangeEnemy and LastTimes also start their countdowns when a cooldown is still running.
        ChangeEnemy();
        //剩餘次數
        LastTimes();
    }

    private void TeamCallback(uint[] Team)
    {
    }

    //團隊總戰力
    private uint TotalFire(ushort[] iSaveMemberArray)
    {
        uint tTotalFrie = 0;
        for (byte j = 0; j < iSaveMemberArray.Length; j++)
        {
            // An entry of 0 is an empty team slot and adds nothing.
            if (iSaveMemberArray[j] == uint.MinValue)
                continue;
            for (byte i = 0; i < m_HeroDataList.Length; i++)
            {
                // The power of every warrior whose npcId matches is added. An ID with no match
                // adds 0.
                if (m_HeroDataList[i].npcId == iSaveMemberArray[j])
                {
                    tTotalFrie += m_HeroDataList[i].Fighting;
                }
            }
        }
        return tTotalFrie;
    }
    
    private void SetHaedPic(GameObject iObj, ref GameObject iSavePicObj, byte iICONID, ushort iLV = 0)
    {
        // The portrait frame is created on first use and then reused. It takes the placeholder's
        // position under the same parent, its collider is turned off, and the placeholder is
        // hidden.
        if (iSavePicObj == null)
            iSavePicObj = UIs.GetUI<UIFrame>().GetHeroFrameObj();
        iSavePicObj.transform.parent = iObj.transform.parent;
        iSavePicObj.transform.localScale = Vector3.one;
        iSavePicObj.transform.localPosition = iObj.transform.localPosition;
        iSavePicObj.GetComponent<BoxCollider>().enabled = false;
        var tSetInfo = iSavePicObj.GetComponent<UIHeroFrame>();
        
        // Without an arena team there is no leader yet, and the role's own portrait stands in.
        if (iICONID > 0)
            tSetInfo.SetOnlyHeroIcon(iICONID);
        else
            tSetInfo.SetLeaderBoardRoleInfo();

        iSavePicObj.SetActive(true);
        iObj.SetActive(false);
    }
    
    //挑戰次數
    public void LastTimes()
    {
        // activityTimes is indexed by the activity kind minus one.
        byte LastTotalTimes = Singleton<Role>.Inst.activityTimes[(byte)((byte)m_eSaveActivityKind - 1)];
        byte vipCount = Singleton<Data>.Inst.vipData[(ushort)Singleton<Role>.Inst.roleData.vip].PVPExtraCount;

        // Remaining challenges are the VIP count minus the times used, and 0 once they are all used.
        m_LastTotalTimes = (byte)Math.Max(0, vipCount - LastTotalTimes);

        //Check CD
        m_ChallengeTS = Singleton<CArenaData>.Inst.m_RankData[m_ArenaIndex].m_DifferentNowTime(Singleton<CArenaData>.Inst.m_RankData[m_ArenaIndex].m_LastChallengeTime);
        // The count "left/total" is shown when the cooldown has passed, when the elapsed time is
        // negative, or when no challenges and no resets are left. Otherwise a countdown starts,
        // unless one is already running.
        if (m_ChallengeTS.TotalMinutes >= m_ChallengeCDTimeM || m_ChallengeTS.TotalMinutes < 0 || (m_LastTotalTimes == 0 && m_ResetTimes() <= 0))
        {

             m_LastTimes.SetActive(true);
            m_LastTimes.text = Text.Get(80029) + " [D6CB59]" + m_LastTotalTimes.ToString() + "/" + vipCount.ToString() + "[-]";
            m_IsChallengeCDSW = false;
        }
        else if (!m_IsChallengeCDSW)
        {
            // TimeSpan.Minutes and Seconds are the parts of the elapsed time, not totals, so this
            // works for cooldowns under an hour.
            m_CDChallengeMin = m_ChallengeCDTimeM - m_ChallengeTS.Minutes;
            // The period's leftover seconds plus 60, less the elapsed ones; below 60 a minute is
            // borrowed. For 15:30 with 2:10 elapsed, min 13 and sec 80 become 13:20.
            m_CDChallengeSec = m_Data.parameter[0] % 60 + 60 - m_ChallengeTS.Seconds;

            // With a leftover of 0 and 10 s elapsed, the sum is 50, so a minute is taken away
            // instead of 60 seconds.
            if (m_CDChallengeSec >= 60)
            {
                m_CDChallengeSec -= 60;
            }
            else if (m_CDChallengeSec > 0)
            {
                m_CDChallengeMin -= 1;
            }
            m_TimeCountfloat = 0;
            m_IsChallengeCDSW = true;
            m_LastTimes.text = String.Format(Text.Get(80042), m_CDChallengeMin, m_CDChallengeSec);
        }
        // Its result is not used here.
        m_IsResetCDTimesBtn();
    }

    public bool IsCheckChallengeCD()
    {
        return m_IsChallengeCDSW;
    }

    public byte m_CheckLastTimes
    {
        get { return m_LastTotalTimes; }
    }

    //刷新對手CD時間
    public void ChangeEnemy()
    {
        uint tPrice = Singleton<Mall>.Inst.GetUISellPrice(EUISell.ArenaSilverReset, 1);
        m_ResetTS = Singleton<CArenaData>.Inst.m_RankData[m_ArenaIndex].m_DifferentNowTime(Singleton<CArenaData>.Inst.m_RankData[m_ArenaIndex].m_LastResetEnemyTime);
        //刷對手CD時間
        if (m_ResetTS.TotalSeconds >= m_ResetCDTimeS || m_ResetTS.TotalSeconds < 0)
        {
            m_ChangeEnemyWord.text = tPrice.ToString();
            m_IsResetCDSW = false;
        }
        else if (!m_IsResetCDSW)
        {
            m_CDResetMin = 0;
            // One extra second is added before truncating: a 30 s limit with 12.4 s elapsed gives
            // 18.
            m_CDResetSec = (int)(m_ResetCDTimeS - m_ResetTS.TotalSeconds + 1);
            m_TimeCountfloat = 0;
            m_IsResetCDSW = true;
            m_ChangeEnemyWord.text = string.Format("{0:00}:{1:00}",m_CDResetMin,m_CDResetSec);
        }
        m_IsChangeEnemyBtn();
    }
    
    public void Click_Back()
    {
        CloseEnemyObj(false);
        // The warrior list is dropped so the next TeamSet copies it again.
        m_HeroDataList = null;
        UIs.CloseUI<UIArena>();
        D.Log("關閉");
    }
    
    public void Click_PVP_Team()
    {
        UIs.OpenUI<UITeam>(m_eSaveKind, Singleton<CArenaData>.Inst.m_RankData[m_ArenaIndex].m_ArenaTeam, (UITeam.TeamCallback)TeamCallback);
        D.Log("競技隊伍");
    }
    public void Click_Rank()
    {
        Singleton<Leaderboard>.Inst.Send_Leaderboard((Leaderboard.RankInfo)m_eSaveKind);
        D.Log("排行榜");
    }
    public void Click_Reward()
    {
        UIs.OpenUI<UIArena_Reward>(m_ArenaIndex + 1);
        D.Log("競技獎勵");
    }
    public void Click_Record()
    {
        D.Log("對戰紀錄");
    }
    public void Click_AddTime()
    {
        CatchStr();
        // With no challenges left and either no cooldown or no resets left, the buy-times box
        // opens. During a cooldown, the buy-cooldown box opens. In any other case nothing opens.
        if ((m_LastTotalTimes == 0 && !m_IsChallengeCDSW) || (m_LastTotalTimes == 0 && m_ResetTimes() <=0))
        {
            ArenaChackBox(m_BuyTimes, BuyTimesReset);
        }
        else if (m_IsChallengeCDSW)
        {
            ArenaChackBox(m_BuyCDSTR, BuyChallengeCDTime);
        }
        D.Log("購買即時挑戰");
    }
    public void Click_ChangeEnemy()
    {
        if (m_IsResetCDSW)
        {
            D.Log("CD中");
            return;
        }
        if (!m_IsResetCDSW)
        {
            uint tPrice = Singleton<Mall>.Inst.GetUISellPrice(EUISell.ArenaSilverReset, 1);
            // A failed price check stops the purchase. What CheckPrice shows to the player is
            // handled inside it.
            if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Money, tPrice, true, null))
                return;
            Singleton<Mall>.Inst.Send_UIConsume(EUISell.ArenaSilverReset, 1, 0, m_BuyParams);
            
        }        
        D.Log("換一批");
    }

    public void Click_History()
    {
        // Battle reports are requested again when the red dot is on, when the history UI has not
        // been created, or when the cached reports belong to another role. The role ID is stored
        // so a later click can tell.
        if (Singleton<CArenaData>.Inst.m_IsFireReddot || UIs.GetUI<UIBattle_History>() == null
            || Singleton<CArenaData>.Inst.m_DataRoleID != Singleton<Role>.Inst.roleId)
        {
            ClientSocket.Send((byte)(EActivityID.ARENA), (byte)(EProtocolID.ARENA_07), true, true);
            Singleton<CArenaData>.Inst.SendProtocol_31_008();
            Singleton<CArenaData>.Inst.m_DataRoleID = Singleton<Role>.Inst.roleId;
            D.Log("C:31_4 <競技場-取得戰報>");
        }
        else if (!Singleton<CArenaData>.Inst.m_IsFireReddot)
        {
            UIs.OpenUI<UIBattle_History>();
        }
    }

    private bool m_IsResetCDTimesBtn()
    {
        // true when no challenges are left or the challenge cooldown is running.
        if (m_LastTotalTimes == 0 || m_IsChallengeCDSW == true)
            return true;
        return false;
    }

    private bool m_IsChangeEnemyBtn()
    {
        // During the refresh cooldown the button takes no clicks and is greyed out.
        m_ChangeEnemyBtn.GetComponent<BoxCollider>().enabled = !m_IsResetCDSW;
        if (!m_IsResetCDSW)
        {
            m_ChangeEnemyPic.color = m_BtnColorOpen;
            return true;
        }
        m_ChangeEnemyPic.color = m_BtnColorLock;
        return false;
    }

    public void ChangeEnemyEffect()
    {
        Audio.PlaySound((int)eSound.ChallengeListBtn, null, 0);
    }

    //時間到 該特效
    public void TimeUPResetEffect()
    {
        Effect.Play((ushort)eEffect.Item_Star, false, (byte)eEffectLayer.UIForeground, m_LastTimes.transform, new Vector3(-100,0,0), Vector3.zero, 1, 1, 0);
        Audio.PlaySound((int)eSound.ChallengeListBtn, null, 0);
    }

    protected override bool OnCloseUI(params object[] paramList)
    {
        UIs.GetUI<UIMain_interface>().TopStatus((int)eTopUIType.Normal);
        // Both flags are cleared so Update stops ticking while the UI is closed. LastTimes and
        // ChangeEnemy start countdowns only while their flag is false, so this lets the next open
        // compute fresh ones.
        m_IsChallengeCDSW = false;
        m_IsResetCDSW = false;
            
        return base.OnCloseUI(paramList);
    }

    public void ResetArenaTImes()
    {
        Singleton<ActivityRedDot>.Inst.UpdateActivtiyTimes(m_eSaveActivityKind, 0);
    }

    void Update()
    {
        m_TimeCountfloat += Time.deltaTime;
        // Both timers advance only after more than one second has gathered.
        if (m_TimeCountint < m_TimeCountfloat)
        {
            //計時
            //挑戰間隔
            if (m_IsChallengeCDSW)
            {
                // When the countdown reaches 0:00, LastTimes redraws the remaining count and the
                // effect plays. The return skips the reset of the gathered time for this frame.
                if (m_CDChallengeSec <= 0 && m_CDChallengeMin <= 0)
                {
                    m_IsChallengeCDSW = false;
                    LastTimes();
                    TimeUPResetEffect();
                    return;
                }
                else
                {

                    // When the seconds reach 0 with minutes left, a minute is taken: 3:00 becomes
                    // 2:59 after the shared decrement below.
                    if (m_CDChallengeSec <= 0 && m_CDChallengeMin > 0)
                    {
                        m_CDChallengeMin -= 1;
                        m_CDChallengeSec = 60;
                    }
                    m_CDChallengeSec -= 1;
                    m_LastTimes.text = String.Format(Text.Get(80042), m_CDChallengeMin, m_CDChallengeSec);
                }
            }
            //刷新對手間隔
            if (m_IsResetCDSW)
            {
                // When the refresh countdown ends, ChangeEnemy shows the price again and unlocks
                // the button.
                if (m_CDResetSec <= 0)
                {
                    m_IsResetCDSW = false;
                    ChangeEnemy();
                    ChangeEnemyEffect();
                    return;
                }
                else
                {
                    m_CDResetSec -= 1;
                    m_ChangeEnemyWord.text = string.Format("{0:00}:{1:00}", m_CDResetMin, m_CDResetSec);
                }
            }
            m_TimeCountfloat = 0; 
        }
    }

    private void ArenaChackBox(string[] iString, UICheckBox.CheckCallback iCallback)
    {
        // The box always gets five strings, and missing ones are padded with empty strings.
        string[] tString = new string[5];
        for (byte i = 0; i < tString.Length; i++)
        {
            if (iString.Length > i)
                tString[i] = iString[i];
            else
                tString[i] = string.Empty;
        }
        UIs.OpenUI<UICheckBox>(tString[0], tString[1], tString[2], tString[3], tString[4], iCallback);
    }
    
    private void BuyChallengeCDTime(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();

        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                uint tPrice = Singleton<Mall>.Inst.GetUISellPrice(EUISell.ArenaResetCDTime, 1);
                if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, tPrice, true, null))
                    return;
                Singleton<Mall>.Inst.Send_UIConsume(EUISell.ArenaResetCDTime, 1, 0, m_BuyParams);
                D.Log("購買挑戰CD確定");
                break;
            case UICheckBox.ECheckResult.False:
                D.Log("取消");
                break;
        }
    }

    private void BuyTimesReset(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();

        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                // Nothing is sent once the purchase limit is reached. This check runs before the
                // price check.
                if (Singleton<Mall>.Inst.uiConsumer[(EUISell)m_Data.UiSellId].count >= Singleton<Data>.Inst.uiSellData[(EUISell)m_Data.UiSellId].buyLimit)
                    break;
                uint price = Singleton<Mall>.Inst.GetUISellPrice((EUISell)m_Data.UiSellId, 1);
                if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, price, true, null))
                    return;
                // This purchase is sent without m_BuyParams, unlike the cooldown purchase above.
                Singleton<Mall>.Inst.Send_UIConsume((EUISell)Singleton<Data>.Inst.m_DactivityData[(byte)m_eSaveActivityKind].UiSellId, 1, 0, null);
               
                D.Log("購買重置次數確定");
                break;
            case UICheckBox.ECheckResult.False:
                D.Log("取消");
                break;
        }
    }

    public void FireRedDot(bool iIsSW = false)
    {
        m_HistoryRedDot.SetActive(iIsSW);
        // The hint colour is used while the dot is shown, otherwise the colour saved in
        // OnLoadComplete.
        m_HistoryRedText.color = iIsSW ? m_HistoryTipColor : m_HistoryRawColor;
    }


    public void ChallengeGuide()
    {
        // This clicks the challenge button of the third opponent slot.
        m_EnemyArray[2].GetComponent<MCompetitor>().Click_Challenge();
    }
}
