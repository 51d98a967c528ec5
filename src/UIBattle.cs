/*
 * Drives the battle HUD: a boss HP display with a trailing damage bar, the auto-battle button,
 * role heads, skill and scroll cooldown fills, a friend button, the stage countdown and real PVP
 * opponent heads. Each frame Update calls UpdateUI, which refreshes all of these from the Stage
 * singleton and the player's AI. SETALL configures a stage's timer, auto-battle availability,
 * visibility flags and icons, and OnOpenUI resets the per-open state. Button handlers act only
 * while the stage is in the Normal state, with auto-battle also accepted during StartShow, and
 * they forward input to the player's AI or to action requests. The selected captain, the static
 * scroll cooldowns and the skill-cooldown lock are shared by many of these methods.
 */
using UnityEngine;
using System.Collections;

public class UIBattle : UIController
{
    /// <summary>
    /// Length of the shared scroll cooldown, used when m_ScrollerGCD is first created and again
    /// each time MysteryScroll_Show handles a scroll use.
    /// </summary>
    private const float SCrollerGCDMAX = 1.5f;

    [SerializeField] private UIPanel m_Panel;
    private bool m_Alpha_HIDE;
    /// <summary>
    /// The setter writes the panel alpha only when the value changes. The backing field starts
    /// false, so the first assignment of true in OnOpenUI sets alpha to 1. Shiny reads this flag,
    /// so a hidden panel never reports itself as shiny.
    /// </summary>
    public bool m_Alpha
    {
        get { return m_Alpha_HIDE; }
        set
        {
            if (m_Alpha_HIDE != value )
            {
                if (value)
                {
                    m_Panel.alpha = 1;
                }
                else
                {
                    m_Panel.alpha = 0;
                }
                m_Alpha_HIDE = value;
            }
        }
    }

    //道具
    [SerializeField]
    private UIProgressBar[] progressBar_GeneralHP = new UIProgressBar[5];   // 生產角色HP的 progressBar

    /// <summary>
    /// Two bars that take turns as the trailing HP layer. m_HPMoveLayer decides which one draws on
    /// top, and m_BOSSHP_Buffer sets their fill.
    /// </summary>
    [SerializeField]
    private UIProgressBar[] progressBar_ShowMoveHP = new UIProgressBar[2];  // 增生角色HP殘影的 progressBar

    [SerializeField]
    private TweenAlpha m_BackgroundTweenAlpha;

    // 關卡左上角資訊
    [SerializeField]
    private UILabel m_Lablel_LeaderADD;

    [SerializeField]
    private UILabel m_Lablel_StageTitle;

    /// <summary>
    /// Remaining stage time in seconds. UpdateTimeLeft lowers it each frame, and SETALL or
    /// UpdateRealPVPTime set it.
    /// </summary>
    private float m_TimeCounterDown_S;

    /// <summary>
    /// Last whole second written to the label. It lets m_showTime skip redundant label writes and
    /// limits the scroll buff check to once per displayed second.
    /// </summary>
    private int _m_ShowTime;
    [SerializeField]
    private UILabel m_Label_Time;

    /// <summary>
    /// Write-only property. For example, 125 gives minute 2 and second 5 and the text "02：05".
    /// While a scroll buff is being tracked, each change of the shown second also checks whether
    /// that buff is still on the player.
    /// </summary>
    private int m_showTime
    {
        set
        {
            if (value != _m_ShowTime )
            {
                _m_ShowTime = value;
	            int minute  = _m_ShowTime / 60;
	            int second  = _m_ShowTime % 60;
                m_Label_Time.text = string.Format("{0:00}：{1:00}", minute, second);
                if (m_CheckScroll)
                {
                    m_CheckScrollerBuff();
                }
            }
        }
    }

    private bool m_TimeLock_HIDE;
    /// <summary>
    /// While true, UpdateTimeLeft does not count down. Reborn and SETALL clear it.
    /// </summary>
    public bool m_WaitReborn = false;
    /// <summary>
    /// Locking only replaces the label with the infinity sign, and UpdateTimeLeft returns early
    /// while the lock is set. Unlocking does not rewrite the label. Because m_showTime skips
    /// unchanged values, the time reappears only once the floored second differs from the cached
    /// one.
    /// </summary>
    private bool m_TimeLock
    {
        get { return m_TimeLock_HIDE; }
        set
        {   
            m_TimeLock_HIDE = value;
            if (m_TimeLock_HIDE)
            {
                m_Label_Time.text = "∞";
            }
        }
    }
    
    private bool _shiny = true;
    /// <summary>
    /// The getter forces false during a skill camera or while the panel is hidden, and the setter
    /// only stores the value. UpdateSkillCD sets the stored value every frame from the stage state,
    /// and the cooldown buttons, the friend button and the auto-battle particle all read the
    /// combined result.
    /// </summary>
    public bool Shiny
    {
        get
        {
            if (m_SKillCam || !m_Alpha)
            {
                return false;
            }
            return _shiny;
        }
        set { _shiny = value; }
    }

    // 按鈕==========================================================

    [SerializeField]
    private GameObject AutoBattleParticle;

    [SerializeField]
    private GameObject AutoBattle;

    [SerializeField]
    private UILabel m_AutoLable;

    private EBattle_Auto m_IsAuto_HIDE;
    /// <summary>
    /// Pending mode picked during the StartShow state. TempNone means nothing is pending.
    /// </summary>
    private EBattle_Auto m_Auto_StartSetTemp = EBattle_Auto.TempNone;
    private EBattle_Auto m_IsAuto
    {
        // During StartShow a pending value wins over the stored mode. In any other state the
        // getter returns the stored mode, even if a temporary value is still set.
        get { return m_Auto_StartSetTemp != EBattle_Auto.TempNone && Singleton<Stage>.Inst.state == EStageState.StartShow ? m_Auto_StartSetTemp : m_IsAuto_HIDE; }
        set
        {
            // Any value above AtkAndSkill, such as the +1 that SetAutoBattle applies after
            // AtkAndSkill, becomes None, so repeated clicks wrap around.
            EBattle_Auto mode = value <= EBattle_Auto.AtkAndSkill ? value : EBattle_Auto.None;
            switch (mode)
            {
                case EBattle_Auto.None:
                    m_AutoLable.text = Text.Get(31165);
                    m_AutoLable.color = Consts.m_Color_Red;
                    break;
                case EBattle_Auto.Atk_Only:
                    m_AutoLable.text = Text.Get(31163);
                    m_AutoLable.color = Consts.Unity_Color_TextWhite;
                    break;
                case EBattle_Auto.AtkAndSkill:
                    m_AutoLable.text = Text.Get(31164);
                    m_AutoLable.color = Consts.m_Color_Red;
                    break;
            }

            // During StartShow only the temporary value changes. AutoValueSet later copies it into
            // the stored mode.
            if (Singleton<Stage>.Inst.state == EStageState.StartShow)
            {
                m_Auto_StartSetTemp = mode;
            }
            else
            {
                m_IsAuto_HIDE = mode;
            }

            // The tweens follow the stored mode, not the pending one, so a change made during
            // StartShow does not start them. The loop relies on m_TweenAutoAy having been filled
            // by OnLoadComplete.
            for (int i = 0; i < m_TweenAutoAy.Length; i++)
            {
                if(m_IsAuto_HIDE !=  EBattle_Auto.None)
                {
                    m_TweenAutoAy[i].enabled = true;
                    m_TweenAutoAy[i].PlayForward();
                }
                else
                {
                    m_TweenAutoAy[i].enabled = false;
                }
            }
        }
    }

    public GameObject m_AutoObj;//自動戰鬥按鈕
    /// <summary>
    /// All UITweener components on m_AutoObj, collected in OnLoadComplete.
    /// </summary>
    private UITweener[] m_TweenAutoAy;

    //=================Boss控制

    [SerializeField]
    private UILabel m_Label_BOSSNAME;

    [SerializeField]
    private Animation m_Ani_BOSS;

    [SerializeField]
    private Transform m_BossAniParant;

    /// <summary>
    /// HP covered by one bar: maxHp divided by the bar count. It is 0 when no boss is shown, and
    /// that disables UpdateGeneralRoleHP.
    /// </summary>
    private float generalRoleMaxHp;

    private int m_HPMoveLayer_HIDE;
    /// <summary>
    /// The setter gives the current layer's bar a depth one step above the other bar. For example,
    /// layer 3 sets bar 1 to depth 6 and bar 0 to depth 4, so the newer partial bar draws over the
    /// full one behind it.
    /// </summary>
    private int m_HPMoveLayer
    {
        get { return m_HPMoveLayer_HIDE; }
        set
        {
            if (value != m_HPMoveLayer_HIDE)
            {
                m_HPMoveLayer_HIDE = value;
                progressBar_ShowMoveHP[m_HPMoveLayer_HIDE % 2].foregroundWidget.depth = m_HPMoveLayer_HIDE * 2;
                progressBar_ShowMoveHP[(m_HPMoveLayer_HIDE + 1) % 2].foregroundWidget.depth = (m_HPMoveLayer_HIDE - 1) * 2;
            }
        }
    }

    private float m_BOSSHP_Buffer_HIDE;
    /// <summary>
    /// Trailing HP that lags behind generalRoleCurrentHp. The setter splits it into a whole layer
    /// and a fraction. For example, with 1000 HP per bar a buffer of 2350 gives layer 2, bar 0 at
    /// 0.35 and bar 1 at 1. At layer 0 the other bar is emptied, so nothing shows below the last
    /// partial bar.
    /// </summary>
    private float m_BOSSHP_Buffer
    {
        get
        {
            return m_BOSSHP_Buffer_HIDE;
        }
        set
        {
            m_BOSSHP_Buffer_HIDE = value;
            float val = m_BOSSHP_Buffer_HIDE % generalRoleMaxHp;
            m_HPMoveLayer = (int)(m_BOSSHP_Buffer_HIDE / generalRoleMaxHp);
            progressBar_ShowMoveHP[m_HPMoveLayer % 2].value = val / generalRoleMaxHp;
            if (m_HPMoveLayer != 0)
            {
                progressBar_ShowMoveHP[(m_HPMoveLayer + 1) % 2].value = 1;
            }
            else
            {
                progressBar_ShowMoveHP[(m_HPMoveLayer + 1) % 2].value = 0;
            }
        }
    }

    /// <summary>
    /// HP currently drawn on progressBar_GeneralHP. It follows the controller's real HP, dropping
    /// at once on damage and rising gradually on heal.
    /// </summary>
    private float generalRoleCurrentHp;

    [SerializeField]
    private UILabel m_Label_GeneralLv;

    [SerializeField]
    private UILabel m_Label_GeneralName;

    [SerializeField]
    private GameObject m_BossBlood;

    //道具======================
    public Animation m_Ani_SkillInfo;
    public UILabel m_Label_SkillInfo;
    public UISprite m_Sprite_SkillBG;
    public UISprite m_Sprite_SkillCloud;
    public GameObject m_Eff_SkillCompletion;
    public GameObject m_Eff_SkillTrick;
    /// <summary>
    /// Both tables are indexed by the stage's m_HardLevel, so only levels 0 to 3 are valid. An
    /// entry of 0 in StageLeveWords means no difficulty word is appended. The colour prefix is NGUI
    /// markup that SETALL closes with "[-]".
    /// </summary>
    private string[] StageLevelColor = { "", "[ffffff]", "[6cff00]", "[5fb4ff]" };
    private uint[] StageLeveWords = { 0, 0, 31155, 31156 };      //關卡難度文字TextID
    [SerializeField]
    public GameObject m_SrollSkillroot;

    private bool _m_CheckScroll;
    [SerializeField]
    private GameObject m_ScrollT;
    /// <summary>
    /// True while a used scroll's status buff is being watched. Setting it false also hides every
    /// small scroll indicator.
    /// </summary>
    private bool m_CheckScroll
    {
        get { return _m_CheckScroll; }
        set
        {
            if (value == false)
            {
                for (int i = 0; i < m_ScrollT_Small.Length; i++)
                {
                    m_ScrollT_Small[i].SetActive(false);   
                }
            }
            _m_CheckScroll = value;            
        }
    }

    /// <summary>
    /// Small indicators shown by MysteryScroll_Show, one for each scroll page: attack, defense and
    /// support.
    /// </summary>
    [SerializeField]
    private GameObject[] m_ScrollT_Small = new GameObject[3];

    /// <summary>
    /// Status ID watched by m_CheckScrollerBuff. It is 0 when nothing is tracked.
    /// </summary>
    private ushort m_PlayID;
    /// <summary>
    /// Stage types for which SETALL shows the stage title. Any other type clears the title.
    /// </summary>
    private readonly byte[] m_ShowStageTitle = {2,4,6,7,8,9,10,11,14,15,16,17,18};

    // 真實PVP隊伍控制======================
    private MUIRealPVPItem[] m_RealPVPTeam;

    [SerializeField]
    private GameObject m_TeamHead_OBG;

    [SerializeField]
    private GameObject m_TeamHead_O;

    [SerializeField]
    private GameObject m_RealPvP;

    [SerializeField]
    private GameObject m_PVPExit;

    private static string RealPVPObjName1 = "Team_";

    /// <summary>
    /// Own team index, returned by GetPlayName. Opponent teams are mapped to head slots by skipping
    /// this index.
    /// </summary>
    private byte m_SelfIndex = 0;

    /// <summary>
    /// Set once RealPVP_HEAD(true) has built the opponent heads. Until then GETappearanceID only
    /// buffers role IDs.
    /// </summary>
    private bool m_RealPVPTypeComplete = false;

    /// <summary>
    /// Role IDs by team (4) and member slot (3). OnOpenUI allocates the inner arrays, and 0 marks
    /// an empty slot. RealPVP_HEAD replays these entries when it builds the heads.
    /// </summary>
    private uint[][] m_RealpvpTemp = new uint[4][];

    // 角色區==========================
    [SerializeField]
    public MBtnRole[] m_BtnRoleAy = new MBtnRole[3];

    private MBtnRole _m_Captain;
    /// <summary>
    /// Exactly one button ends up selected, matched by GameObject instance ID. ShowSkillInfo uses
    /// the captain's m_Sect to pick colours.
    /// </summary>
    private MBtnRole m_Captain
    {
        get { return _m_Captain; }
        set
        {
            _m_Captain = value;
            value.Select = true;
            for (int i = 0; i < m_BtnRoleAy.Length; i++)
            {
                 m_BtnRoleAy[i].Select = m_BtnRoleAy[i].gameObject.GetInstanceID() == value.gameObject.GetInstanceID() ? true : false;
            }
        }
    }

    // 技能區==========================
    private bool m_SKillCam;
    /// <summary>
    /// Set by the attack press and release handlers and cleared in OnOpenUI.
    /// </summary>
    private bool holdAttack;

    //========各技能CD
    private bool m_ScrollSkill_Show = true;
    private bool m_Chat_Show = true;
    /// <summary>
    /// Static, so the scroll cooldowns are shared by all instances and survive reopening the UI. A
    /// slot stays null until a scroll in that slot is used.
    /// </summary>
    public static CastDelay[] m_ScrollSkillCD = new CastDelay[3];
    private bool m_Skillcdlock_HIDE;
    
    public bool m_Skillcdlock
    {
        get { return m_Skillcdlock_HIDE; }
        set
        {
            // Unlocking while locked restarts each scroll cooldown from the remaining time saved
            // at the lock and clears the saved value. Locking while unlocked records how much time
            // is left.
            if(value == false && m_Skillcdlock_HIDE)
            {
                for (int i = 0; i < m_ScrollSkillCD.Length; i++)
                {
                    if (m_ScrollSkillCD[i] != null)
                    {
                        // Example: a cooldown locked at t=100 with 4.2 s left and unlocked at
                        // t=130 gets a completeTime of 134.2. A slot that was complete when locked
                        // gets 0 added and reads as complete.
                        m_ScrollSkillCD[i].completeTime = Time.time + m_scroll_leftTime[i];
                        m_scroll_leftTime[i] = 0;
                    }
                }
            }
            else if(value == true && !m_Skillcdlock_HIDE)
            {
                for (int i = 0; i < m_ScrollSkillCD.Length; i++)
                {
                    if (m_ScrollSkillCD[i] != null && !m_ScrollSkillCD[i].complete)
                    {
                        // Completed cooldowns keep their previously saved remaining time, which is
                        // 0 after an unlock has cleared it.
                        m_scroll_leftTime[i] = m_ScrollSkillCD[i].completeTime - Time.time;
                    }
                }

            }
            // The flag is stored last because both branches above test its old value.
            m_Skillcdlock_HIDE = value;
        }
    }

    [SerializeField]
    public MBtnSkill[] m_BtnSkillAy = new MBtnSkill[4];
    [SerializeField]
    public MBtnSkill[] m_BtnSrollSkillAy = new MBtnSkill[3];

    //==============================================
    private CastDelay m_ScrollerGCD = new CastDelay(SCrollerGCDMAX);

    /// <summary>
    /// Remaining scroll cooldown seconds saved when the lock is set, one entry per scroll slot.
    /// </summary>
    private float[] m_scroll_leftTime = new float[3];

    /// <summary>
    /// Passes true so that HP smoothing and the countdown, which run only on per-frame calls, take
    /// effect.
    /// </summary>
    void Update()
    {
        UpdateUI(true);
    }

    /// <summary>
    /// On stages where SETALL set m_Chat_Show false, both opening and closing requests are ignored.
    /// </summary>
    public void ChatBtnShow(bool i_Show)
    {
        if (m_Chat_Show == false) return;
        if (i_Show) UIs.OpenUI<UIChat>();
        if (!i_Show) UIs.CloseUI<UIChat>();
    }

    //進入戰場時呼叫
    protected override void OnLoadComplete()
    {
        //初始化非我方隊伍Head//
        if (m_RealPVPTeam == null)
        {
            // The opponent heads are built only once per instance. Slot 0 reuses the template
            // itself. Slots 1 and 2 are clones under m_RealPvP, placed 100 units lower each (y 25,
            // then -75) and scaled to 0.7.
            m_RealPVPTeam = new MUIRealPVPItem[3];
            m_RealPVPTeam[0] = m_TeamHead_O.GetComponent<MUIRealPVPItem>();
            for (int i = 0; i < m_RealPVPTeam.Length; i++)
            {
                if (i != 0)
                {
                    GameObject obj = Object.Instantiate(m_TeamHead_O, Vector3.zero, Quaternion.identity) as GameObject;
                    obj.name = RealPVPObjName1 + (i + 1);
                    m_RealPvP.AddChild(obj);
                    obj.LocalPostion(new Vector3(-482, 125 - (100 * i), 0));
                    obj.LocalScale(new Vector3(0.7f, 0.7f, 0.7f));
                    m_RealPVPTeam[i] = obj.GetComponent<MUIRealPVPItem>();
                    // The team colour table is read at i + 1, and the background keeps that colour
                    // at alpha 0.25.
                    Color Color1 = Function.HexColor(Consts.RealPVPTeamColor[(i + 1)]);
                    Color Color2 = new Color(Color1.r, Color1.g, Color1.b, 0.25f);
                    m_RealPVPTeam[i].SetBG(Color2);
                }
            }
        }

        m_TweenAutoAy = m_AutoObj.GetComponents<UITweener>();
    }

    //死亡重生
    public void Reborn()
    {        
        // After revival the first role button becomes the captain again, and its skill icons and
        // role heads are redrawn.
        m_Captain = m_BtnRoleAy[0];
        SetSkillIcon();
        SetRoleHeadIcon();
        m_WaitReborn = false;
    }
    
    //區域設定
    public void SETALL(StageData istagedata)
    {
        // The label is seeded from the stage limit here. The real PVP branch below replaces both
        // the counter and the label.
        m_TimeCounterDown_S = istagedata.m_LimitTime;
        m_showTime = Mathf.FloorToInt(m_TimeCounterDown_S);
        m_WaitReborn = false;

        // A setting of 1 disables the auto-battle button. Any other value enables it.
        bool i_hanggingSetting = istagedata.m_InternalHanggingSetting == 1 ? false : true; // 判斷該關卡能否開啟掛機模式

        // The saved setting becomes the current mode. The next line drops any value this produced
        // for StartShow, so the getter falls back to the stored mode.
        m_IsAuto = Singleton<Setting>.Inst.AutoBattle; // 由設定檔來判斷自動戰鬥是否開啟;
        m_Auto_StartSetTemp = EBattle_Auto.TempNone;
        if (Singleton<Stage>.Inst.player && Singleton<Stage>.Inst.player.AI)
        {
            Singleton<Stage>.Inst.player.AI.AutoBattle = Singleton<Setting>.Inst.AutoBattle;
        }

        if (i_hanggingSetting) // 表示該關卡能開啟掛機模式
        {
            AutoBattle.SetActive(true);
        }
        else   // 該關卡無法開啟掛機模式
        {
            AutoBattle.SetActive(false);
            // On stages that disable auto-battle, the saved setting is changed to None as well, so
            // the choice does not carry forward.
            if (Singleton<Setting>.Inst.AutoBattle != EBattle_Auto.None)
            {
                Singleton<Setting>.Inst.AutoBattle = EBattle_Auto.None;
                m_IsAuto = Singleton<Setting>.Inst.AutoBattle;
                if (Singleton<Stage>.Inst.player && Singleton<Stage>.Inst.player.AI)
                {
                    Singleton<Stage>.Inst.player.AI.AutoBattle = Singleton<Setting>.Inst.AutoBattle;
                }
            }
        }

        // The first role button is selected before the icons below are drawn.
        m_Captain = m_BtnRoleAy[0];
        // Stage type 6 locks the timer display at infinity. The default and real PVP branches
        // unlock it, and the other PVP branches leave the lock as it was.
        switch (istagedata.m_StageType)
        {
            case 6://real
                m_Chat_Show = false;
                m_ShowPause = false;
                m_ScrollSkill_Show = false;
                UIs.CloseUI<UIChat>(); //聊天視窗關閉
                m_TimeLock = true;
                RealPVP_HEAD(false);
                break;
            case 15://pvp
            case 8://pvp
                m_ScrollSkill_Show = false;
                RealPVP_HEAD(false);
                break;
            case 18://realpvp
                m_TimeLock = false;
                m_ScrollSkill_Show = false;
                m_ShowPause = false;
                // The time limit comes from the manager's start and stop times. For example, a
                // fight window of three minutes gives 180 seconds.
                System.TimeSpan TimeDifference = Singleton<MRealPVPManage>.Inst.StopFightTime - Singleton<MRealPVPManage>.Inst.StartFightTime;
                m_TimeCounterDown_S = (float)TimeDifference.TotalSeconds;
                m_showTime = Mathf.FloorToInt(m_TimeCounterDown_S);
                RealPVP_HEAD(true);
                break;
            default:
                m_TimeLock = false;
                m_Chat_Show = true;
                m_ShowPause = true;
                m_ScrollSkill_Show = true;
                RealPVP_HEAD(false);
                break;
        }

        // The friend button is initialised from the stage's expert setting.
        m_Friend.init(istagedata.m_expertSetting);

        SetSkillIcon();
        SetRoleHeadIcon();
        SetScrollSkill();

        bool i_Check = false;
        
        //小隊加成
        ETeamIndex team_index = ETeamIndex.Stage;
        // The team whose captain bonus is shown is picked by stage kind. Unlisted kinds use the
        // normal stage team.
        switch (Singleton<Stage>.Inst.kind)
        {
            case EStage.Activity_AtkCity: team_index = ETeamIndex.AtkCity; break;
            case EStage.Activity_BattleWL: team_index = ETeamIndex.BattleWL; break;
            case EStage.Activity_Expedition: team_index = ETeamIndex.Expedition; break;
            default: team_index = ETeamIndex.Stage; break;
        }
        //單人布陣時，不能取得長度2以上
        if (Singleton<Stage>.Inst.stageId != 102)
        {
            // The bonus text is built from the first hero ID of the chosen team, followed by a
            // fixed suffix text.
            m_Lablel_LeaderADD.text = Singleton<Warrior>.Inst.GETLeaderADD((ushort)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[(int)team_index].HeroIDAy[0]) + Text.Get(429);
        }
        else
        {
            // This branch reads fixed hero ID 48 at captain star level 4. Since the level is
            // always 4, both captain effects are joined with " ; ". If the hero entry is missing,
            // the label is emptied.
            byte id = 48;
            HeroData hero = null;
            string attributeText = string.Empty;
            byte captainStarLevel = 4;
            if (Singleton<Data>.Inst.m_HeroData.ContainsKey(id))
            {
                hero = Singleton<Data>.Inst.m_HeroData[id];
                AttributeEffect[] captainEffect = new AttributeEffect[2];
                hero.GetCaptainEffect(ref captainEffect, captainStarLevel);
                attributeText = Extension.GetAttributeText(captainEffect[0], "[FCFAD2]");
                if (captainStarLevel >= 4)
                {
                    attributeText = attributeText + " ; " + Extension.GetAttributeText(captainEffect[1],"[FCFAD2]");
                }
            }

            m_Lablel_LeaderADD.text = attributeText;
        }

        // The loop keeps scanning after a match, and i_Check only records whether the stage type
        // is listed.
        foreach (byte stagelevel in m_ShowStageTitle)
        {
            if (istagedata.m_StageType == stagelevel)
            {
                i_Check = true;
            }
        }

        if (i_Check)
        {
            string i_HardLevel = string.Empty;
            // The difficulty word is appended only when the table entry is non-zero. Entries 0 and
            // 1 add only the colour prefix, or nothing at all.
            if (StageLeveWords[(int)istagedata.m_HardLevel] != 0)
            {
                i_HardLevel = Text.Get(StageLeveWords[(int)istagedata.m_HardLevel]);
            }
            m_Lablel_StageTitle.text = StageLevelColor[(int)istagedata.m_HardLevel] + Text.Get(istagedata.m_Name) + i_HardLevel + "[-]";
        }
        else
        {
            m_Lablel_StageTitle.text = "";
        }

    }

    /// <summary>
    /// Records the role in its team slot so it can be drawn later. If the opponent heads already
    /// exist, the role is drawn immediately.
    /// </summary>
    public void GETappearanceID(uint i_ID)
    {
        InTeam i_InTeam = BattleManager_ClientMixedVerify.GetInTeam(i_ID);
        
        GETRoleControllerID((byte)i_InTeam.TeamIndex, (byte)i_InTeam.MemberIndex, i_ID);

        if (m_RealPVPTypeComplete)
        {
            WarriorSaveData wsd = BattleManager_ClientMixedVerify.GetWarrior(i_InTeam.TeamIndex, i_InTeam.MemberIndex);
            SetHead_R_PVP((byte)i_InTeam.TeamIndex, (byte)i_InTeam.MemberIndex, wsd, i_ID);
        }
    }

    /// <summary>
    /// The team and member indexes come straight from GetInTeam and index a 4 by 3 table.
    /// </summary>
    private void GETRoleControllerID(byte i_Team, byte i_member, uint i_role)
    {
        m_RealpvpTemp[i_Team][i_member] = i_role;
    }

    /// <summary>
    /// With false, all real PVP widgets are hidden. With true, the exit button stays hidden, names
    /// are assigned, and any roles buffered before this call are drawn.
    /// </summary>
    private void RealPVP_HEAD(bool i_PVPmode = false)
    {
        if (!i_PVPmode)
        {
            m_TeamHead_OBG.SetActive(false);
            m_RealPvP.SetActive(false);
            m_PVPExit.SetActive(false);
        }
        else
        {
            m_PVPExit.SetActive(false);
            m_TeamHead_OBG.SetActive(true);
            m_RealPvP.SetActive(true);
            // The returned names include the player's own team, and m_SelfIndex is filled in
            // through the out parameter.
            string[] i_GroupName = Singleton<MRealPVPManage>.Inst.GetPlayName(out m_SelfIndex);

            // Opponent heads are one fewer than the names. Example with 3 names and self at 1:
            // head 2 is hidden, head 1 shows name 2, and head 0 shows name 0.
            for (int j = m_RealPVPTeam.Length - 1; j >= 0; j--)
            {
                int k = 0;
                if (j < i_GroupName.Length - 1)
                {
                    k = j >= m_SelfIndex ? j + 1 : j;
                    m_RealPVPTeam[j].SetName(i_GroupName[k]);
                    m_RealPVPTeam[j].gameObject.SetActive(true);
                    m_RealPVPTeam[j].InitCheckHead();
                }
                else
                {
                    m_RealPVPTeam[j].gameObject.SetActive(false);
                }
            }
            // Set before the replay so that later GETappearanceID calls draw directly.
            m_RealPVPTypeComplete = true;
            for (int i = 0; i < m_RealpvpTemp.Length; i++)
            {
                for (int j = 0; j < m_RealpvpTemp[i].Length; j++)
                {
                    if (m_RealpvpTemp[i][j] != 0)
                    {
                        InTeam i_InTeam = BattleManager_ClientMixedVerify.GetInTeam(m_RealpvpTemp[i][j]);
                        WarriorSaveData wsd = BattleManager_ClientMixedVerify.GetWarrior(i_InTeam.TeamIndex, i_InTeam.MemberIndex);
                        SetHead_R_PVP((byte)i_InTeam.TeamIndex, (byte)i_InTeam.MemberIndex, wsd, m_RealpvpTemp[i][j]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Skips the player's own team and shifts teams above it down by one. With self at 1, team 0
    /// goes to head 0, team 2 to head 1, and team 3 to head 2.
    /// </summary>
    private void SetHead_R_PVP(byte i_Team, byte i_member_INDEX, WarriorSaveData i_WSD, uint i_RoleID)
    {
        int j = 0;
        if (i_Team == m_SelfIndex)
        {
            return;
        }
        if (i_Team < m_RealpvpTemp.Length)
        {
            j = i_Team > m_SelfIndex ? i_Team - 1 : i_Team;
            m_RealPVPTeam[j].m_RoleHead[i_member_INDEX].initBtn(i_RoleID, i_WSD);        
        }

    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        UIs.OpenUI<UICameraEffect>();
        // Alpha is set before Refresh so the panel redraws visible.
        m_Alpha = true;
        m_Panel.Refresh();
        base.OnOpenUI(callByPrevius, paramList);
        // Shiny is cleared here, and UpdateSkillCD sets it again on the next frame from the stage
        // state.
        Shiny = false;
        m_SKillCam = false;

        // 通知Button解除HoldAttack狀態
        holdAttack = false;

        UpdateGeneralRoleAppear();
        UpdateUI(false);
        m_Ani_SkillInfo.gameObject.SetActive(false);
        m_UI_Pause.m_Show_Pause = false;

        for (int i = 0; i < m_BtnSkillAy.Length; i++)
        {
            m_BtnSkillAy[i].CreatEff();
            m_BtnSkillAy[i].Release();
        }

        for (int i = 0; m_RealPVPTeam.Length > i; i++)
        {
            m_RealPVPTeam[i].InitCloseHead();
        }

        // Fresh per-team arrays drop role IDs from the previous battle. Clearing the flag and the
        // self index means RealPVP_HEAD must run again before heads are drawn.
        for (int i = 0; m_RealpvpTemp.Length > i; i++)
        {
            m_RealpvpTemp[i] = new uint[3];
        }
        m_RealPVPTypeComplete = false;
        m_SelfIndex = 0;
    }

    /// <summary>
    /// Destroys the skill button effects created in OnOpenUI before the base close runs.
    /// </summary>
    protected override bool OnCloseUI(object[] paramList)
    {
        for (int i = 0; i < m_BtnSkillAy.Length; i++)
        {
            m_BtnSkillAy[i].DestoryEff();
        }

        return base.OnCloseUI(paramList);
    }

    /// <summary>
    /// Called with true from Update and with false from OnOpenUI. A false call refreshes the
    /// display without smoothing HP or advancing the countdown.
    /// </summary>
    public void UpdateUI(bool inUpdate = false)
    {
        UpdateGeneralRoleHP(inUpdate);
        UpdateAutoBattle(inUpdate);
        UpdateRoleHead();
        UpdateSkillCD();
        UpdateScrollSkillCD();
        m_Friend.UpdateCD(Shiny);
        UpdateTimeLeft(inUpdate);
    }

    public void UpdateAutoBattle(bool inUpdate = false)
    {
        // The particle follows the saved setting, not m_IsAuto, and is hidden whenever Shiny is
        // false.
        if (Shiny && Singleton<Setting>.Inst.AutoBattle != EBattle_Auto.None)// 判斷自動戰鬥是否開啟
        {
            AutoBattleParticle.SetActive(true);
        }
        else
        {
            AutoBattleParticle.SetActive(false);
        }

        if (inUpdate)
        {
            return;
        }
    }

    /// <summary>
    /// 角色出現時更新
    /// </summary>
    public void UpdateGeneralRoleAppear()
    {
        // 初始化顯示
        generalRoleCurrentHp = 0;
        // Both trailing bars start full at layer 0. Because the backing field is written directly,
        // the depth setter does not run.
        progressBar_ShowMoveHP[0].value = 1;
        progressBar_ShowMoveHP[1].value = 1;
        m_HPMoveLayer_HIDE = 0;
        // The boss display appears only for a living controller whose npcStageId has stage data.
        if (Singleton<Stage>.Inst.GeneralRoleController &&
            Singleton<Stage>.Inst.GeneralRoleController.CurrentHP > 0 &&
            Singleton<Data>.Inst.npcStageData.ContainsKey(Singleton<Stage>.Inst.GeneralRoleController.npcStageId))
        {
            m_BossBlood.SetActive(true);
            m_Label_GeneralName.text = Singleton<Stage>.Inst.GeneralRoleController.RoleName;
            m_Label_GeneralLv.text = Singleton<Stage>.Inst.GeneralRoleController.level.ToString();
            byte hpBarCount = Singleton<Data>.Inst.npcStageData[Singleton<Stage>.Inst.GeneralRoleController.npcStageId].hpBarCount;
            // Example: maxHp 30000 with 3 bars gives 10000 per bar. A bar count of 0 is treated as
            // 1, so the whole maxHp becomes one bar.
            generalRoleMaxHp = Singleton<Stage>.Inst.GeneralRoleController.maxHp / Mathf.Max(1, hpBarCount);
            generalRoleCurrentHp = Singleton<Stage>.Inst.GeneralRoleController.CurrentHP;
            // The buffer starts at the real HP, so no trailing damage shows on appearance.
            m_BOSSHP_Buffer = Singleton<Stage>.Inst.GeneralRoleController.CurrentHP;
            // Only the first hpBarCount bars, at most 5, are reset and shown. Any other bars keep
            // their current state.
            for (int i = 0; i < progressBar_GeneralHP.Length && i < hpBarCount; ++i)
            {
                progressBar_GeneralHP[i].value = 1;
                progressBar_GeneralHP[i].gameObject.SetActive(true);
            }
        }
        else
        {
            m_BossBlood.SetActive(false);
            m_Label_GeneralName.text = string.Empty;
            generalRoleMaxHp = 0;
            for (int i = 0; i < progressBar_GeneralHP.Length; ++i)
            {
                progressBar_GeneralHP[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 角色血量更新，為了顯示數值平滑而不會讓數值跳動，因此每個 Frame 隨時更新
    /// </summary>
    public void UpdateGeneralRoleHP(bool inUpdate)
    {
        // Runs only on per-frame calls, while a boss controller exists and a per-bar HP has been
        // set.
        if (inUpdate && Singleton<Stage>.Inst.GeneralRoleController && generalRoleMaxHp > 0)
        {
            if (m_BOSSHP_Buffer > generalRoleCurrentHp)
            {
                // The trailing speed is at least a third of a bar per second, or the whole gap if
                // that is larger. A gap of 5000 with 10000 per bar moves at 5000 per second, so it
                // closes in about a second.
                float diffVelocity = Mathf.Max(generalRoleMaxHp / 3, m_BOSSHP_Buffer - generalRoleCurrentHp);
                m_BOSSHP_Buffer = Mathf.MoveTowards(m_BOSSHP_Buffer, generalRoleCurrentHp, diffVelocity * Time.deltaTime);
            }

            // On heal, the displayed HP rises by at most two bars per second, and the trailing
            // buffer jumps to the real HP so it never trails below the display.
            if (Singleton<Stage>.Inst.GeneralRoleController.CurrentHP > generalRoleCurrentHp)
            {
                generalRoleCurrentHp += Mathf.Min(Singleton<Stage>.Inst.GeneralRoleController.CurrentHP - generalRoleCurrentHp, generalRoleMaxHp * Time.deltaTime * 2);
                m_BOSSHP_Buffer = Singleton<Stage>.Inst.GeneralRoleController.CurrentHP;
            }
            else if (Singleton<Stage>.Inst.GeneralRoleController.CurrentHP < generalRoleCurrentHp)
            {
                // Damage snaps the displayed HP down at once, leaving the gap for the buffer to
                // drain.
                generalRoleCurrentHp = Singleton<Stage>.Inst.GeneralRoleController.CurrentHP;
            }
            else
            {
                // With no change in displayed HP the bars are not rewritten, though the buffer may
                // already have moved above.
                return;
            }

            for (int i = 0; i < progressBar_GeneralHP.Length; ++i)
            {
                // Bar i shows the HP above i full bars. With 1000 per bar and 2350 HP, bars 0 and
                // 1 get ratios above 1 and are skipped, keeping their full value. Bar 2 gets 0.35,
                // and bars 3 and 4 get 0.
                float currentHpRatio = Mathf.Max(0.0f, generalRoleCurrentHp - generalRoleMaxHp * i) / generalRoleMaxHp;
                if (currentHpRatio > 1)
                {
                    continue;
                }
                progressBar_GeneralHP[i].value = currentHpRatio;
            }
        }
    }

    //======================================================================================

    public void UpdateRealPVPTime(System.DateTime i_time)
    {
        // Resynchronises the countdown to the manager's stop time. The label updates on the next
        // per-frame countdown step.
        System.TimeSpan TimeDifference = Singleton<MRealPVPManage>.Inst.StopFightTime - i_time;
        m_TimeCounterDown_S = (float)TimeDifference.TotalSeconds;
    }

    public void UpdateTimeLeft(bool inUpdate = false)
    {
        if (m_TimeLock)
        {
            return;
        }

        if (m_WaitReborn)
        {
            return;
        }

        // The countdown runs only in the Normal state and outside a guide lesson.
        if (Singleton<Stage>.Inst.state == EStageState.Normal && !Singleton<RookieGuideMgr>.Inst.IsInLesson)
        {
            if (m_TimeCounterDown_S > 0)
            {
                m_TimeCounterDown_S -= Time.deltaTime;
                // Once the counter reaches 0, the stage is left a single time. The outer check
                // then stops further decrements, and the label keeps its last value.
                if (m_TimeCounterDown_S > 0)
                {
                    m_showTime = Mathf.FloorToInt(m_TimeCounterDown_S);
                }
                else
                {
                    // Time Out Means Leave Stage
                    BattleManager.Inst.LeaveStage(false);
                }
            }
        }
    }

    public void UpdateSkillCD()
    {
        // Shiny is refreshed before the early returns, so it stays correct even while time is
        // frozen or the lock is set.
        Shiny = Singleton<Stage>.Inst.state == EStageState.Normal ? true : false;

        if (Time.timeScale == 0)
        {
            return;
        }
        if (Singleton<Stage>.Inst.state != EStageState.Normal)
        {
            return;
        }
        if (m_Skillcdlock)
        {
            return;
        }
        // Index 0 is skipped here, and SetSkillIcon locks it.
        for (int i = 1; i < m_BtnSkillAy.Length; ++i)
        {
            CastDelay castDelay = Singleton<Stage>.Inst.player != null && Singleton<Stage>.Inst.player.AI != null ? Singleton<Stage>.Inst.player.AI.GetSkillCD(m_BtnSkillAy[i].m_SKillID) : null;
            float completeRate = 1;
            if (castDelay != null)
            {
                // The fill follows whichever of the skill cooldown and the global cooldown ends
                // later. With no skill cooldown, only the global cooldown counts, and with neither
                // the button shows ready.
                completeRate = castDelay.completeTime > Singleton<Stage>.Inst.player.AI.GetGCD().completeTime ? castDelay.completeRate : Singleton<Stage>.Inst.player.AI.GetGCD().completeRate;
            }
            else if (Singleton<Stage>.Inst.player != null && Singleton<Stage>.Inst.player.AI != null && Singleton<Stage>.Inst.player.AI.GetGCD() != null)
            {
                completeRate = Singleton<Stage>.Inst.player.AI.GetGCD().completeRate;
            }
            // The fill is the remaining share: 0 when ready and 1 just after a cast.
            m_BtnSkillAy[i].SetFillAmount(1 - completeRate, Shiny);
        }
    }

    public void UpdateScrollSkillCD()
    {
        // While locked, the scroll particles are stopped every frame and the fills are left as
        // they were.
        if (m_Skillcdlock)
        {
            for (int i = 0; i < m_BtnSrollSkillAy.Length; i++)
            {
                m_BtnSrollSkillAy[i].StopPartical();
            }
            return;
        }
        for (int i = 0; i < m_BtnSrollSkillAy.Length; i++)
        {
            float gcdcompleteRate = m_ScrollerGCD == null ? 1 : m_ScrollerGCD.completeRate;

            float completeRate = 1;
            if (m_ScrollSkillCD[i] == null)
            {
                if (m_ScrollerGCD != null)
                {
                    completeRate = m_ScrollerGCD.completeRate;
                }
            }
            else
            {
                // As with skills, the later-ending of the slot cooldown and the shared scroll
                // cooldown drives the fill.
                completeRate = m_ScrollSkillCD[i].completeTime > m_ScrollerGCD.completeTime ? m_ScrollSkillCD[i].completeRate : m_ScrollerGCD.completeRate;
            }
            m_BtnSrollSkillAy[i].SetFillAmount(1 - completeRate, Shiny);
        }
    }

    //========================================技能區

    public void Attack_OnPress()  // 通知Button持續Attack
    {
        holdAttack = true;
    }

    public void Attack_OnRelease()  // 通知Button解除HoldAttack狀態
    {
        holdAttack = false;
    }

    private float sendAttackTime = 0;
    public void Attack_OnClick()
    {

        if (Singleton<Stage>.Inst.state != EStageState.Normal)
        {
            return;
        }
        if (Singleton<Stage>.Inst.player == null)
        {
            return;
        }
        if (Singleton<Stage>.Inst.player.AI == null)
        {
            return;
        }

        // Sends hotkey 0 to the player's AI, the same slot that UpdateSkillCD and SetSkillIcon
        // leave out.
        sendAttackTime = Time.time + 0.5f;
        Singleton<Stage>.Inst.player.AI.UseHotKey(0, false);

    }

    public void Friend_OnClick()
    {
        if (Singleton<Stage>.Inst.player == null)
        {
            return;
        }
        if (Singleton<Stage>.Inst.player.AI == null)
        {
            return;
        }
        if (Singleton<Stage>.Inst.state != EStageState.Normal)
        {
            return;
        }

        //速度很快,可能會造成CD沒更新
        if (m_Friend.CallFriend() == true)
        {
            // The call request and the role update happen only when the friend button accepts the
            // call.
            ActionParas paras = new ActionParas();
            RoleAction_CallFriend.Inst.AskToDo(null, ref paras, ProtocolIndex.CallFriend);
            m_Friend.SetFriendRole();
        }
    }

    /// <summary>
    /// Passes the given completion time to the friend button's reset.
    /// </summary>
    public void FriendExit(float i_completeTime = 0)
    {
        m_Friend.ResetHero(i_completeTime);
    }

    //按 離開 出現警告
    private void CloseCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // The dialog is closed first. Only Yes clears the waiting UI and leaves the stage, and any
        // other result does nothing.
        UIs.CloseUI<UICheckBox>();
        switch (result)
        {
            case UICheckBox.ECheckResult.Yes:
                UIs.ClearWaitUI();
                BattleManager.Inst.LeaveStage(false);
                break;
            default:
                // 不做任何動作
                break;
        }
    }

    [SerializeField]
    private GameObject m_BtnPause;
    /// <summary>
    /// The setter shows or hides the pause button together with storing the flag.
    /// </summary>
    public bool m_ShowPause
    {
        get { return _ShowPause; }
        set
        {
            m_BtnPause.SetActive(value);
            _ShowPause = value;
        }
    }
    private bool _ShowPause = true;

    [SerializeField]
    private MBtnFriend m_Friend;

    /// <summary>
    /// Reads the pause panel's own flag, so it reflects whether the pause panel is showing.
    /// </summary>
    public bool m_Pause { get { return m_UI_Pause.m_Show_Pause; } }
    [SerializeField]
    private MUIBattlePause m_UI_Pause;
    public void OnClick_Pause()
    {
        D.Log("OnClick_Pause");
        if (Singleton<Stage>.Inst.state != EStageState.Normal)
        {
            return;
        }
        // Pausing happens only in the Normal state. The panel flag is set before chat is closed
        // and the panel refreshed.
        BattleManager.Inst.Pause();
        m_UI_Pause.m_Show_Pause = true;
        //聊天視窗關閉
        ChatBtnShow(false);
        m_UI_Pause.Click_Update();
    }

    public void OnClick_ExitRealPVP()
    {
        // Opens a confirmation dialog with fixed text IDs and routes its answer to
        // CloseCheckCallback.
        UIs.OpenUI<UICheckBox>(Text.Get(681), Text.Get(682), Text.Get(683), Text.Get(684), "", new UICheckBox.CheckCallback(CloseCheckCallback));
    }

    public void SetAutoBattle(bool i_playerClick)
    {
        // 自動戰鬥按鈕模式改變時
        if (i_playerClick)
        {
            // A click moves to the next mode, and the setter wraps any value above AtkAndSkill
            // back to None.
            m_IsAuto = (EBattle_Auto)m_IsAuto + 1;
        }
        else
        {
            // Forced calls always select AtkAndSkill.
            m_IsAuto = EBattle_Auto.AtkAndSkill;
        }
        // The getter result is saved, so during StartShow the pending value is what reaches the
        // setting and the AI.
        Singleton<Setting>.Inst.AutoBattle = m_IsAuto;
        // 通知角色的AI(UseHotKey)
        if (Singleton<Stage>.Inst.player && Singleton<Stage>.Inst.player.AI)
        {
            Singleton<Stage>.Inst.player.AI.AutoBattle = Singleton<Setting>.Inst.AutoBattle;
        }
    }

    public void OnClick_AutoBattle()
    {
        // Clicks are accepted only in the Normal and StartShow states.
        switch (Singleton<Stage>.Inst.state)
        {
            case EStageState.Normal:
            case EStageState.StartShow:
                break;
            default:
                return;
        }
        SetAutoBattle(true);
    }

    public void Force_AutoBattle()
    {
        SetAutoBattle(false);
    }

    public void AutoValueSet()
    {
        // Copies a pending StartShow choice into the stored mode. This takes effect only once the
        // stage has left StartShow, because during StartShow the setter would just rewrite the
        // pending value. The pending value is not cleared here.
        if (m_Auto_StartSetTemp != EBattle_Auto.TempNone)
        {
            m_IsAuto = m_Auto_StartSetTemp;
            // The stored mode is used directly, because the getter could still return the pending
            // value.
            Singleton<Setting>.Inst.AutoBattle = m_IsAuto_HIDE;
            if (Singleton<Stage>.Inst.player && Singleton<Stage>.Inst.player.AI)
            {
                Singleton<Stage>.Inst.player.AI.AutoBattle = Singleton<Setting>.Inst.AutoBattle;
            }
        }
    }

    public void ShowSkillInfo(string iSkillName, bool i_Scam = false)
    {
        if (iSkillName == string.Empty || iSkillName == null)
        {
            return;
        }

        // A skill camera makes Shiny false and hides the auto-battle particle until SkillinfoBack.
        if (i_Scam)
        {
            m_SKillCam = true;
            AutoBattleParticle.SetActive(false);
        }
        m_Label_SkillInfo.text = iSkillName;

        // Background, cloud and label colours come from the captain's sect, so m_Captain must be
        // set.
        m_Sprite_SkillBG.color = Consts.m_SkillColorAy[(int)m_Captain.m_Sect].Color_BG;
        m_Sprite_SkillCloud.color = Consts.m_SkillColorAy[(int)m_Captain.m_Sect].Color_Cloud;

        m_Label_SkillInfo.gradientTop = Consts.m_SkillColorAy[(int)m_Captain.m_Sect].Color_LabelTop;
        m_Label_SkillInfo.effectColor = Consts.m_SkillColorAy[(int)m_Captain.m_Sect].Color_LabelSide;

        // Rewinding before activation restarts the banner even if it is still playing.
        m_Ani_SkillInfo.Rewind();
        m_Ani_SkillInfo.gameObject.SetActive(true);
        m_Ani_SkillInfo.Play();
    }

    public void SkillinfoBack()
    {
        m_SKillCam = false;
        Shiny = true;
    }

    public void ShowBOSSNAME(string iBOSSName)
    {
        // The pause panel is hidden even when the name turns out to be empty.
        if (m_Pause)
        {
            m_UI_Pause.PausePanel_Show(false);
        }

        if (iBOSSName == string.Empty || iBOSSName == null)
        {
            return;
        }
        m_Label_BOSSNAME.text = iBOSSName;
        m_Ani_BOSS.gameObject.SetActive(true);
        m_Ani_BOSS.Play();
        // The animation is stopped after 0.5 seconds, and the object stays active until
        // BOSSNameHide.
        CoroutineMgr.StartCoroutineEx(BOSSShowOver());
    }

    private IEnumerator BOSSShowOver()
    {
        yield return new WaitForSeconds(0.5f);
        m_Ani_BOSS.Stop();
    }

    public void BOSSNameHide()
    {
        m_Ani_BOSS.gameObject.SetActive(false);
    }

    public void SetRoleHeadIcon()
    {
        ushort iRoleaAppearId = 0;
        ESect iSect = (ESect)0;
        uint iRoleAppearance = 0;
        for (int i = 0; i < m_BtnRoleAy.Length; i++)
        {
            // A zero ID means no role in that slot, and its button is closed.
            iRoleAppearance = Singleton<Stage>.Inst.GetHeroHeadIconID(i);
            if (iRoleAppearance != 0)
            {
                iRoleaAppearId = Singleton<Stage>.Inst.roles[iRoleAppearance].appearance.m_DataIndex;
                // Data indexes below 5000 are read from the hero and warrior tables. Higher ones
                // build icon data from the role's appearance, with specific IDs mapped to a sect.
                if (iRoleaAppearId < 5000)
                {
                    WarriorSaveData wdsd = Singleton<Warrior>.Inst.GetWarriorByID((byte)iRoleaAppearId);
                    iSect = (ESect)Singleton<Data>.Inst.m_HeroData[(byte)iRoleaAppearId].Sect;
                    m_BtnRoleAy[i].initBtn(iRoleAppearance, iSect, wdsd);
                }
                else
                {
                    WarriorIconData wid = new WarriorIconData();
                    wid.Icon = Singleton<Stage>.Inst.roles[iRoleAppearance].appearance.characterData.GetIconIndex();
                    wid.Level = (byte)Singleton<Stage>.Inst.roles[iRoleAppearance].appearance.level;
                    wid.Rank = Singleton<Stage>.Inst.roles[iRoleAppearance].appearance.star;
                    wid.Death = false;

                    switch (iRoleaAppearId)
                    {
                        case 5035:
                        case 5036://狩殺門
                            iSect = ESect.ShiuanJianMen;
                            break;
                        case 5037://神秘人
                            iSect = ESect.Other;
                            break;
                    }
                    m_BtnRoleAy[i].initBtn(iRoleAppearance, wid, false, iSect);
                }
            }
            else
            {
                m_BtnRoleAy[i].CloseBtn();
            }
        }
    }

    private void SetSkillIcon()
    {
        ushort iSkillID = 0;
        for (int i = 0; i < m_BtnSkillAy.Length; i++)
        {
            if (Singleton<Stage>.Inst.player != null && Singleton<Stage>.Inst.player.AI != null)
            {
                // A button's m_TriggerInfo is a 1-based index into the AI's settingSkills. Button
                // 0 always takes the locked branch. If there is no player or AI, nothing is
                // changed.
                if (m_BtnSkillAy[i].m_TriggerInfo <= Singleton<Stage>.Inst.player.AI.settingSkills.Length && i > 0)
                {
                    iSkillID = Singleton<Stage>.Inst.player.AI.settingSkills[m_BtnSkillAy[i].m_TriggerInfo - 1];
                    SkillData iskill_data;
                    uint iskill_icon = 0;
                    if (Singleton<Data>.Inst.m_SkillData.TryGetValue(iSkillID, out iskill_data))
                    {
                        iskill_icon = iskill_data.icon;
                    }

                    // A skill missing from the skill table gets icon name "0".
                    if (m_BtnSkillAy[i].gameObject.FindChild("Animation/ICON") != null)
                    {
                        m_BtnSkillAy[i].gameObject.FindChild("Animation/ICON").GetComponent<UISprite>().spriteName = iskill_icon.ToString();
                    }
                    m_BtnSkillAy[i].m_IsLock = false;
                    m_BtnSkillAy[i].m_SKillID = iSkillID;
                    m_BtnSkillAy[i].SetFillAmount(0, Shiny);
                }
                else
                {
                    //上鎖
                    m_BtnSkillAy[i].m_IsLock = true;
                    // Locked buttons keep their previous skill ID and icon.
                    continue;
                }
            }
        }
    }

    private void SetScrollSkill()
    {
        m_SrollSkillroot.SetActive(true);

        // The scroll tween's end is set to its current value, and tracking is cleared so no old
        // buff indicator stays visible.
        m_ScrollT.GetComponent<TweenAlpha>().SetEndToCurrentValue();
        m_CheckScroll = false;
        m_PlayID = 0;

        ushort i_CurrentActivedSkillID = 0;

        for (int i = 0; i < m_BtnSrollSkillAy.Length; i++)
        {
            // When scroll skills are hidden for this stage, every button is hidden and locked.
            m_BtnSrollSkillAy[i].gameObject.SetActive(m_ScrollSkill_Show);
            if (!m_ScrollSkill_Show)
            {
                m_BtnSrollSkillAy[i].m_IsLock = true;
                continue;
            }

            //尚未解鎖
            if (Singleton<Role>.Inst.m_MysteryScrollActive[i] == 0)
            {
                // Unused slots appear as empty frames by player level: all slots from level 20,
                // slots 0 and 1 from level 10, slot 0 from level 1, and none below that.
                if (Singleton<Role>.Inst.roleData.level >= 20)
                {
                    m_BtnSrollSkillAy[i].m_ShowEmpty = true;
                }

                if (Singleton<Role>.Inst.roleData.level < 20 &&
                    Singleton<Role>.Inst.roleData.level >= 10)
                {
                    m_BtnSrollSkillAy[i].m_ShowEmpty = i > 1 ? false : true;
                }

                if (Singleton<Role>.Inst.roleData.level < 10 &&
                    Singleton<Role>.Inst.roleData.level >= 1)
                {
                    m_BtnSrollSkillAy[i].m_ShowEmpty = i > 0 ? false : true;
                }

                if (Singleton<Role>.Inst.roleData.level < 1)
                {
                    m_BtnSrollSkillAy[i].m_ShowEmpty = false;
                }

                m_BtnSrollSkillAy[i].m_IsLock = true;
                m_BtnSrollSkillAy[i].gameObject.FindChild("Icon").SetActive(false);
                continue;
            }

            // An active slot stores a 1-based series number. The skill ID is that series' final ID
            // minus (4 − series level). For example, a final ID of 368 at level 2 gives 366.
            m_BtnSrollSkillAy[i].m_IsLock = false;
            m_BtnSrollSkillAy[i].gameObject.FindChild("Icon").SetActive(true);

            //已演階
            byte i_Serial = (byte)(Singleton<Role>.Inst.m_MysteryScrollActive[i] - 1);

            //顯示卷軸圖片
            ushort i_CurrentActivedSkill = (ushort)(Consts.MysteryScroll_Series_Final[i_Serial] - (4 - Singleton<Role>.Inst.m_MysteryScrollLevel[i_Serial]));
            SkillData skill_data;
            if (Singleton<Data>.Inst.m_SkillData.TryGetValue(i_CurrentActivedSkill, out skill_data))
            {
                i_CurrentActivedSkillID = skill_data.icon;
            }

            if (m_BtnSrollSkillAy[i].gameObject.FindChild("Icon") != null)
            {
                m_BtnSrollSkillAy[i].gameObject.FindChild("Icon").GetComponent<UISprite>().spriteName = i_CurrentActivedSkillID.ToString();
            }


            m_BtnSrollSkillAy[i].m_IsLock = false;
            
            m_BtnSrollSkillAy[i].m_SKillID = i_CurrentActivedSkill;
            m_BtnSrollSkillAy[i].SetFillAmount(0, Shiny);

            // Existing cooldowns are set to finish now, so the fills start ready.
            if (m_ScrollSkillCD[i] != null)
            {
                m_ScrollSkillCD[i].completeTime = Time.time;
            }
        }
    }

    //卷軸處理：
    public void MysteryScroll_Show(ushort i_Scroll_Skill_ID, int i_CDSEC)
    {
        // The last button with a matching skill ID is used. If none matches, slot 0 receives the
        // cooldown.
        int btnindex = 0;
        for (int i = 0; i < m_BtnSrollSkillAy.Length; i++)
        {
            if (i_Scroll_Skill_ID == m_BtnSrollSkillAy[i].m_SKillID)
            {
                btnindex = i;
            }
        }
        m_ScrollSkillCD[btnindex] = new CastDelay(i_CDSEC);

        //使用卷軸！
        UIMysteryScroll.EActivePage i_Page = UIMysteryScroll.EActivePage.Talent_Attack;
        // The skill ID range picks the page. IDs outside the three ranges keep the attack page.
        if (i_Scroll_Skill_ID >= 361 && i_Scroll_Skill_ID < 369)
        {
            i_Page = UIMysteryScroll.EActivePage.Talent_Attack;
        }

        if (i_Scroll_Skill_ID >= 369 && i_Scroll_Skill_ID < 377)
        {
            i_Page = UIMysteryScroll.EActivePage.Talent_Defense;
        }

        if (i_Scroll_Skill_ID >= 377 && i_Scroll_Skill_ID < 385)
        {
            i_Page = UIMysteryScroll.EActivePage.Talent_Support;
        }

        UITexture t = m_ScrollT.GetComponent<UITexture>();
        SkillData skillData;
        // If the skill has no data, the function returns after setting the cooldown but before the
        // visuals and the shared cooldown restart.
        if (!Singleton<Data>.Inst.m_SkillData.TryGetValue(i_Scroll_Skill_ID, out skillData))
        {
            D.LogError(" SkillData Is Not Find: " + i_Scroll_Skill_ID);
            return;
        }

        bool check = true;

        StatusData status;
        // Only the first status the skill adds is checked. If that status has no data, the
        // indicator and buff tracking are skipped.
        if(!Singleton<Data>.Inst.m_StatusData.TryGetValue(skillData.statusAdds[0].statusID, out status))
        {
            check = false;
        }

        // Each page loads its own texture and sets a fixed size before the tweens replay.
        switch (i_Page)
        {
            case UIMysteryScroll.EActivePage.Talent_Attack:
                TextureManager.Load("dense_b", t);
                t.width = 223;
                t.height = 237;
                if (check)
                {
                    m_ScrollT_Small[0].SetActive(true);
                }
                break;
            case UIMysteryScroll.EActivePage.Talent_Defense:
                TextureManager.Load("dense_c", t);
                t.width = 199;
                t.height = 204;
                if (check)
                {
                    m_ScrollT_Small[1].SetActive(true);
                }
                break;
            case UIMysteryScroll.EActivePage.Talent_Support:
                TextureManager.Load("dense_a", t);
                t.width = 312;
                t.height = 196;
                if (check)
                {
                    m_ScrollT_Small[2].SetActive(true);
                }
                break;
        }

        // Both tweens are reset and re-enabled so the scroll art animates again on every use.
        m_ScrollT.GetComponent<TweenAlpha>().ResetToBeginning();
        m_ScrollT.GetComponent<TweenAlpha>().enabled = true;
        
        m_ScrollT.GetComponent<TweenScale>().ResetToBeginning();
        m_ScrollT.GetComponent<TweenScale>().enabled = true;

        Audio.PlaySound(skillData.roleSoundId);
        // The status ID is tracked so m_CheckScrollerBuff can hide the indicator when the buff
        // ends.
        if (check)
        {
            m_CheckScroll = true;
            m_PlayID = status.Id;
        }
        // Every scroll use restarts the shared scroll cooldown.
        m_ScrollerGCD = new CastDelay(SCrollerGCDMAX);
    }

    private void m_CheckScrollerBuff()
    {
        // Runs from the m_showTime setter about once per second and keeps tracking while the
        // player still has the status.
        foreach (ushort i_status in Singleton<Stage>.Inst.player.status)
        {
            if (i_status == m_PlayID)
            {
                return;
            }
        }
        // Clearing tracking also hides every small indicator.
        m_CheckScroll = false;
        m_PlayID = 0;
    }

    //======================================================================================
    
    public void OnClick_SkiillBtn()
    {
        if (Singleton<Stage>.Inst.player == null)
        {
            return;
        }
        if (Singleton<Stage>.Inst.player.AI == null)
        {
            return;
        }

        if (Singleton<Stage>.Inst.state != EStageState.Normal)
        {
            return;
        }

        // UIButton.current is NGUI's button that is firing this click, so one handler serves every
        // skill button.
        MBtnSkill i_SkillBtn = UIButton.current.GetComponent<MBtnSkill>();
        // The hotkey is sent only when the button reports ready.
        if (i_SkillBtn._CD == EBtnCDType.OK)
        {
            Singleton<Stage>.Inst.player.AI.UseHotKey(i_SkillBtn.m_TriggerInfo, false);
        }
    }

    public void OnClick_ScrollSkillBtn()
    {
        if (Singleton<Stage>.Inst.player == null)
        {
            return;
        }
        if (Singleton<Stage>.Inst.player.AI == null)
        {
            return;
        }

        if (Singleton<Stage>.Inst.state != EStageState.Normal)
        {
            return;
        }

        // Unlike normal skills, a scroll is also accepted in the StopPartical state.
        MBtnSkill i_SkillBtn = UIButton.current.GetComponent<MBtnSkill>();
        //OK 和等比載入中
        if (i_SkillBtn._CD == EBtnCDType.OK || i_SkillBtn._CD == EBtnCDType.StopPartical)
        {
            // The scroll is requested as a UseSkill action with the button's skill ID, not sent as
            // a hotkey.
            ActionParas paras = new ActionParas(i_SkillBtn.m_SKillID);
            RoleAction_UseSkill.Inst.AskToDo(null, ref paras, ProtocolIndex.UseSkill);
        }
    }


    /// <summary>
    /// Fades the background in from 0 to 1 over 0.5 seconds. Swapping the finish handlers means
    /// only the matching completion callback runs.
    /// </summary>
    public void CurtainUP()
    {
        m_BackgroundTweenAlpha.duration = 0.5f;
        m_BackgroundTweenAlpha.from = 0;
        m_BackgroundTweenAlpha.to = 1;
        m_BackgroundTweenAlpha.gameObject.SetActive(true);
        m_BackgroundTweenAlpha.enabled = true;
        EventDelegate.Remove(m_BackgroundTweenAlpha.onFinished, CurtainDownOVER);
        EventDelegate.Add(m_BackgroundTweenAlpha.onFinished, CurtainUPOVER);
    }

    public void CurtainDown()
    {
        m_BackgroundTweenAlpha.delay = 0;
        // The tween is reset before its target changes. It fades from its current from value,
        // which is 1 after CurtainUPOVER, down to 0.
        m_BackgroundTweenAlpha.ResetToBeginning();
        m_BackgroundTweenAlpha.duration = 0.5f;
        m_BackgroundTweenAlpha.to = 0;
        EventDelegate.Remove(m_BackgroundTweenAlpha.onFinished, CurtainUPOVER);
        EventDelegate.Add(m_BackgroundTweenAlpha.onFinished, CurtainDownOVER);
        m_BackgroundTweenAlpha.enabled = true;
    }

    public void CurtainUPOVER()
    {
        m_BackgroundTweenAlpha.gameObject.SetActive(true);
        m_BackgroundTweenAlpha.enabled = true;
        // Prepares the next play to start at 1 after a 10-second delay.
        m_BackgroundTweenAlpha.from = 1;
        m_BackgroundTweenAlpha.delay = 10f;
    }

    public void CurtainDownOVER()
    {
        m_BackgroundTweenAlpha.gameObject.SetActive(false);
        m_BackgroundTweenAlpha.enabled = false;
        m_BackgroundTweenAlpha.ResetToBeginning();
        // Once the fade-out ends and the background is hidden, the stage's WaitStart coroutine
        // begins.
        CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.WaitStart());
    }

    public void OnClick_RoleBtn(GameObject iObj)
    {
        if (Singleton<Stage>.Inst.state != EStageState.Normal)
        {
            return;
        }
        // Switching is refused while the switch cooldown is non-zero, when the target is already
        // selected or dead, and during guide control locks.
        if (Singleton<Stage>.Inst.ChangePlayerCD != 0)
        {
            return;
        }
        MBtnRole op = iObj.GetComponent<MBtnRole>();
        // 等待復活中 或是 被選定
        if (op.Select || op.m_isDead)
        {
            return;
        }
        if (Singleton<RookieGuideMgr>.Inst.IsLockBattleControl)
        {
            return;
        }

        // m_TriggerInfo is 1-based, and the stage expects a 0-based hero index.
        Singleton<Stage>.Inst.ChangePlayerControlHero(op.m_TriggerInfo - 1);

        for (int i = 0; i < m_BtnRoleAy.Length; i++)
        {
            if (m_BtnRoleAy[i].gameObject.GetInstanceID() == iObj.GetInstanceID())
            {
                m_Captain = m_BtnRoleAy[i];
            }
        }
        SetSkillIcon();
    }

    public void ChangeToNEXT()
    {
        for (int i = 0; i < m_BtnRoleAy.Length; i++)
        {
            // Picks the first living, unlocked button, which can be the current captain, and
            // redraws skills only for that choice. If none qualifies, nothing changes.
            if (!m_BtnRoleAy[i].m_isDead && !m_BtnRoleAy[i].m_IsLock)
            {
                m_Captain = m_BtnRoleAy[i];
                Singleton<Stage>.Inst.ChangePlayerControlHero(m_BtnRoleAy[i].m_TriggerInfo - 1);
                SetSkillIcon();
                break;
            }

        }
    }

    private void UpdateRoleHead()
    {
        // All heads share the single switch cooldown rate.
        float iRate = Singleton<Stage>.Inst.ChangPlayerCDRate;
        for (int i = 0; i < m_BtnRoleAy.Length; i++)
        {
            m_BtnRoleAy[i].SetFillAmount(iRate);
        }
    }

    /// <summary>
    /// The controller is passed to every role head, to the opponent heads when i_RealPVP is true,
    /// and to the friend button.
    /// </summary>
    public void UpdateRoleheadHP(RoleController iRoleCon, bool i_RealPVP = false)
    {
        for (int i = 0; i < m_BtnRoleAy.Length; i++)
        {
            m_BtnRoleAy[i].UpdateHP(iRoleCon);
        }

        if (i_RealPVP)
        {
            for (int i = 0; i < m_RealPVPTeam.Length; i++)
            {
                for (int k = 0; k < m_RealPVPTeam[i].m_RoleHead.Length; k++)
                {
                    m_RealPVPTeam[i].m_RoleHead[k].UpdateHP(iRoleCon);
                }
            }
        }

        m_Friend.UpdateHP(iRoleCon);
    }
}
