using UnityEngine;
using System;
using Holoville.HOTween;

public class UIStageInfo : UIController
{
    const byte MAX_ITEM_COUNT = 5;
    const UInt16 QuickItemID = 33002;
    const byte Max_Quick_Count = 10;
    const byte MAX_SHOWNPC_COUNT = 5;
    const float ChangePuzzleTime = 15f;

    public UInt16 AS_PUZZLE_STARTID;
    public UInt16 AS_PUZZLE_ENDID;

    [SerializeField]
    UITexture m_TextureBG;
    [SerializeField]
    UILabel m_Label_Title;
    [SerializeField]
    UILabel m_Label_TitleInfo;
    UIItemFrame[] m_ItemAy = new UIItemFrame[MAX_ITEM_COUNT];
    [SerializeField]
    GameObject m_NormalObj;
    [SerializeField]
    UILabel m_Label_Info_Puzzle;
    [SerializeField]
    UIButton m_Btn_Question;
    [SerializeField]
    GameObject m_WLCostGroup;
    [SerializeField]
    GameObject m_ItemsObj;
    [SerializeField]
    GameObject m_FireGroup;
    [SerializeField]
    GameObject m_EffectFire;
    [SerializeField]
    GameObject m_FireHerosObj;
    [SerializeField]
    MStageInfoHero[] m_FireHeroAy = new MStageInfoHero[3];
    [SerializeField]
    UILabel[] m_FireSectName = new UILabel[3];
    [SerializeField]
    UISprite[] m_FireSectPicName = new UISprite[3];
    [SerializeField]
    UILabel m_Label_Power;
    [SerializeField]
    UILabel m_Label_Addition;
    [SerializeField]
    GameObject m_HerosObj;
    [SerializeField]
    MStageInfoHero[] m_TeamHeroAy = new MStageInfoHero[3];
    [SerializeField]
    MStageInfoHero m_FriendHero;
    [SerializeField]
    GameObject m_RedDot_EditTeam;
    [SerializeField]
    UILabel m_Label_Challenge;
    [SerializeField]
    UILabel m_Label_Quick;
    [SerializeField]
    UILabel m_Label_QuickMore;
    [SerializeField]
    UILabel m_Label_DeEnergy;
    [SerializeField]
    public UILabel m_Label_ChallengeCount;
    [SerializeField]
    public UILabel m_Label_QuickCount;
    [SerializeField]
    public UIButton m_Btn_Quick;
    [SerializeField]
    public UIButton m_Btn_QuickMore;
    [SerializeField]
    UIButton m_Btn_Next;
    [SerializeField]
    UIButton m_Btn_Pre;
    [SerializeField]
    GameObject m_ASObj;
    [SerializeField]
    MStageInfo3DModle m_3DModle_Player;
    [SerializeField]
    MStageInfo3DModle m_3DModle_Npc;
    [SerializeField]
    Transform m_Light;

    bool m_IsTip;

    EStageInfoType m_Type;
    EActivityType m_Activity_Type;
    StageData m_StageData;
    byte m_LeaderIndex;
    byte m_QuickMoreNeedVipLv;
    bool m_IsSaveIntoUI = true;

    object[] m_ParamList;
    bool m_CallByPrevius;

    float m_TimeCountfloat = 0.9f;
    float m_TimeCountint = 0.9f;

    UInt32[] m_CurTeamAy = new UInt32[3];
    UInt32[] m_FireAy = new UInt32[3];
    byte m_RemainCount;
    UInt16 m_PRC_Index;

    HelpFriend m_HelpFriend = new HelpFriend();
    byte m_FreeChallengeCount;
    byte m_FreeResetCount;

    ESect[] AtkCityUse = new ESect[] { ESect.ShingTianMen, ESect.FengYunGu, ESect.WuJiYiGung, ESect.DuLungJiau };
    ESect[] BattleWLUse = new ESect[] { ESect.ShiuanJianMen, ESect.Other };
    readonly Byte[,] Reset_Need_VIPLV_Ay =
    {
        {3,6,9},
        {4,7,10}
    };
    string[] m_ActivityBGAy = new string[] { "BG_9007", "BG_9001", "BG_9031" };
    uint[] m_SectStrID = new uint[] { 20049, 20050, 20051, 20052, 20053, 20054 };
    string[] m_SectPicName = new string[] { "ICON_056", "ICON_057", "ICON_058", "ICON_066", "ICON_065", "ICON_064" };

    [SerializeField]
    GameObject m_ShowNpcObj;
    [SerializeField]
    MStageInfoHero[] m_ShowNPCAy = new MStageInfoHero[MAX_SHOWNPC_COUNT];
    [SerializeField]
    GameObject m_ASLeftObj;
    public UILabel m_LabelFinish;

    public GameObject m_3DRoot;
    [SerializeField]
    Transform m_3DObj;

    UInt16 m_Basenumber = 587;
    #region ActivityOther
    [SerializeField]
    GameObject m_Master_Propose;
    [SerializeField]
    UILabel m_LabelMaster_Propose_Type;
    [SerializeField]
    UILabel m_LabelMaster_Declaration;
    [SerializeField]
    TypewriterEffect m_TypeWriter;
    [SerializeField]
    GameObject m_Master_DeclarationHead;
    UIHeroFrame m_NPCHead;
    bool m_IsColse;
    bool m_IsLeaderSW;
    #endregion

    #region Activity

    /// <summary>
    /// 公會戰
    /// </summary>
    [SerializeField]
    UILabel m_Label_AS_Challenge;
    [SerializeField]
    UILabel m_Label_AS_ChallengeTimes;
    [SerializeField]
    UILabel m_Label_AS_CountDown;
    [SerializeField]
    UILabel m_Label_AS_Remain;
    [SerializeField]
    UILabel m_Label_AS_DeEnergy;
    [SerializeField]
    UILabel m_Label_AS_Quick;
    [SerializeField]
    UILabel m_Label_AS_Reset;
    public UILabel m_Label_Finish;

    [SerializeField]
    UIButton m_Btn_AS_Challenge;
    [SerializeField]
    UIButton m_Btn_AS_Quick;
    [SerializeField]
    UIButton m_Btn_AS_Finish;
    [SerializeField]
    UIButton m_Btn_AS_Reset;

    [SerializeField]
    GameObject m_CostObj;
    [SerializeField]
    UISprite m_Sprite_Cash;

    [SerializeField]
    UISprite m_Sprite_Mask;
    [SerializeField]
    UISprite m_Sprite_3DMask;

    [SerializeField]
    UILabel m_Label_IDInfo;
    [SerializeField]
    GameObject m_NpcsObj;
    [SerializeField]
    GameObject m_SelectObj;

    /// <summary>
    /// 魔人戰
    /// </summary>    
    [SerializeField]
    UISprite m_Sprite_Boss;
    [SerializeField]
    TweenPosition m_Sprite_Terasure;
    [SerializeField]
    GameObject m_MasterTerasure;

    bool m_IsDrag3DObj;

    Vector3 m_StartPos;
	#endregion

    Color EventButtonColor_Open
    {
        get { return Singleton<WorldMap>.Inst.EventButtonColor_Open; }
    }

    Color EventButtonColor_Close
    {
        get { return Singleton<WorldMap>.Inst.EventButtonColor_Close; }
    }

    int m_QuickItemCount
    {
        get { return Singleton<Bag>.Inst.GetItemCount(QuickItemID); }
    }

    void Update()
    {
        m_TimeCountfloat += Time.deltaTime;

        if (m_TimeCountint <= m_TimeCountfloat)
        {
            for (byte i = (byte)ERandomEventType.Boss; i <= (byte)ERandomEventType.Zaku; ++i)
            {
                if (Singleton<WorldMap>.Inst.Query_IsRandomEventOpen((ERandomEventType)i))
                {
                    WorldRandomEventData data = Singleton<WorldMap>.Inst.Query_RandomEventData((ERandomEventType)i);
                    WorldTime(data, (i - 2));
                }
                WorldBtnShowLight(Singleton<WorldMap>.Inst.Query_IsRandomEventOpen((ERandomEventType)i), (i - 2));
            }
            m_IsSaveIntoUI = false;
            m_TimeCountfloat = 0f;
        }

        if (m_Activity_Type != EActivityType.None && m_3DObj.gameObject.activeSelf && !m_IsDrag3DObj)
        {
            m_3DObj.Rotate(new Vector3(0, m_RotateValue * 8f * Time.deltaTime, 0));
        }
    }

    protected override void OnLoadComplete()
    {
        GameObject itemGo;
        var root = UIs.GetUI<UIFrame>();
        for (int i = 0; i < MAX_ITEM_COUNT; ++i)
        {
            itemGo = root.GetItemFrameObj();
            m_ItemsObj.FindChild("Item_" + i).AddChild(itemGo);
            itemGo.LocalPostion(Vector3.zero);
            itemGo.LocalScale(Vector3.one);
            itemGo.SetActive(true);
            m_ItemAy[i] = itemGo.GetComponent<UIItemFrame>();
        }

        m_Str_Remain = Text.Get(550027);
        m_Btn_Quick.InitColdDown();
        m_Btn_QuickMore.InitColdDown();
        for (int i = 0; i < Singleton<Data>.Inst.vipData.Count; i++)
        {
            if (Function.GetFlag(Singleton<Data>.Inst.vipData[(UInt16)i].flag, 7))
                break;

            m_QuickMoreNeedVipLv++;
        }

        m_IsCheckAni = false;
    }

    protected override void OnOpenUI(bool iCallByPrevius, object[] iParamList)
    {
        m_CallByPrevius = iCallByPrevius;
        m_ParamList = iParamList;

        m_Type = (EStageInfoType)m_ParamList[0];

        if (m_Type == EStageInfoType.Activity_AtkCity || m_Type == EStageInfoType.Activity_BattleWL || m_Type == EStageInfoType.Activity)
            m_Activity_Type = (EActivityType)(byte)m_ParamList[1];
        else
            m_Activity_Type = EActivityType.None;

        if (m_Type == EStageInfoType.MergeInfo || ((int)m_Type == (int)EStageInfoType.Puzzle))
        {
            if (!RMSGlobal.m_IsDownLoadAll)
            {
                UInt16 puzzleID = (UInt16)m_ParamList[1];
                UInt16 puzzleNumber = (ushort)(puzzleID / 1000);
#if (UNITY_EDITOR || UNITY_STANDALONE_WIN) && (DEBUG_LEVEL_ERROR || DEBUG_LEVEL_LOG)
                D.LogError("當前進度: " + (Singleton<Setting>.Inst.SaveStageID % 100) + "  " + Singleton<Setting>.Inst.SaveStageID + " / " + "點選進度: " + puzzleNumber + "  " + puzzleID);
#endif
                int theStage = (int)puzzleNumber - Singleton<Setting>.Inst.SaveStageID;
                if (theStage > 1)
                {
                    EBundlePackage[] dlPack = RMSGlobal.GetDLPackage();
                    if (dlPack.Length >= 1)
                    {
#if (UNITY_EDITOR || UNITY_STANDALONE_WIN) && (DEBUG_LEVEL_ERROR || DEBUG_LEVEL_LOG)
                        D.LogError("封包狀況: " + dlPack.Length);
#endif
                        RMSGlobal.DLPackage(Init, EUILink.UIStageInfo, dlPack);
                        return;
                    }
                }
            }
        }
        Init();
    }

    void Init()
    {
        m_NormalObj.SetActive(false);
        m_ASObj.SetActive(false);
        m_Type = (EStageInfoType)m_ParamList[0];
        bool helpName_bool = m_Type == EStageInfoType.Puzzle ? true : false;

        m_HelpHeroName.SetActive(helpName_bool);
        m_HelpHeroType.SetActive(helpName_bool);

        UInt16 puzzleID = 0;
        byte puzzleValue = 0;

        switch (m_Type)
        {
            case EStageInfoType.Activity_AtkCity:
            case EStageInfoType.Activity_BattleWL:
                if (Singleton<Data>.Inst.m_DactivityData.ContainsKey((byte)m_Activity_Type))
                {
                    var ActivityData = Singleton<Data>.Inst.m_DactivityData[(byte)m_Activity_Type];
                    m_FreeChallengeCount = ActivityData.timesLimit;
                    AS_PUZZLE_STARTID = ActivityData.parameter[0];
                    AS_PUZZLE_ENDID = ActivityData.parameter[1];
                    m_FreeResetCount = (byte)ActivityData.parameter[2];
                    m_Label_Title.text = Text.Get(ActivityData.name);
                }

                SetRemainSec();

                if (Singleton<Role>.Inst.m_ASDataAy[(byte)m_Type - 1].m_IsQuick)
                {
                    if (Singleton<Role>.Inst.m_ASDataAy[(byte)m_Type - 1].m_RemainSec <= 0)
                        Singleton<Role>.Inst.m_ASDataAy[(byte)m_Type - 1].m_IsQuick = false;

                    QuickASPuzzleID();
                    GetASPuzzleID(out puzzleID, out puzzleValue);
                }
                else
                {
                    GetASPuzzleID(out puzzleID, out puzzleValue);
                    Singleton<Role>.Inst.m_CurPuzzleID = (UInt16)(puzzleID + puzzleValue);
                }

                bool isFinish = false;
                if (Singleton<Role>.Inst.m_CurPuzzleID > AS_PUZZLE_ENDID)
                {
                    isFinish = true;
                    puzzleID = AS_PUZZLE_ENDID;
                }

                if (Singleton<Data>.Inst.stageData.TryGetValue((UInt16)(puzzleID + puzzleValue), out m_StageData))
                {
                    InitASInfo(puzzleValue, puzzleID, isFinish);
                    m_TerasureStageID = (UInt16)(puzzleID + (5 - (puzzleID % 5)));
                }

                Singleton<Role>.Inst.Send_20_060((byte)m_Activity_Type);

                m_Btn_AS_Reset.SetActive(true);
                             
                break;
            case EStageInfoType.Activity:
                if (Singleton<Data>.Inst.m_DactivityData.ContainsKey((byte)m_Activity_Type))
                {
                    var ActivityData = Singleton<Data>.Inst.m_DactivityData[(byte)m_Activity_Type];
                    m_FreeChallengeCount = ActivityData.timesLimit;
                    AS_PUZZLE_STARTID = ActivityData.parameter[0];
                    AS_PUZZLE_ENDID = ActivityData.parameter[1];
                    m_FreeResetCount = (byte)ActivityData.parameter[2];
                    m_Label_Title.text = Text.Get(ActivityData.name);
                }

                puzzleID = (UInt16)AS_PUZZLE_STARTID;
                puzzleValue = (byte)m_CurStage;
#if UNITY_EDITOR || UNITY_STANDALONE_WIN
                D.LogWarning("當前開啟進度: " + puzzleID);
#endif
                Singleton<Role>.Inst.m_CurPuzzleID = (UInt16)(AS_PUZZLE_STARTID + puzzleValue);
#if UNITY_EDITOR || UNITY_STANDALONE_WIN
                D.LogWarning("當前開啟進度: " + puzzleID + " / " + puzzleValue + " 進度級別: " + m_CurStage);
#endif
                bool isFinish_b = false;
                if (Singleton<Role>.Inst.m_CurPuzzleID > AS_PUZZLE_ENDID)
                {
                    isFinish_b = true;
                    puzzleID = AS_PUZZLE_ENDID;
                }

                if (Singleton<Data>.Inst.stageData.TryGetValue((UInt16)(puzzleID + puzzleValue), out m_StageData))
                {
                }

                InitMasterInfo(puzzleValue, puzzleID, isFinish_b);
                m_TerasureStageID = (UInt16)(puzzleID + (puzzleValue));
                SetRedDot_EditTeam();
                break;
            default:
                puzzleID = (UInt16)m_ParamList[1];
                m_StageData = Singleton<Data>.Inst.stageData[puzzleID];
                Singleton<Role>.Inst.m_CurPuzzleID = (UInt16)(puzzleID + puzzleValue);
                InitNormalInfo();
                CheckASDialog();
                break;
        }

        base.OnOpenUI(m_CallByPrevius, m_ParamList);
    }

    /// <summary>
    /// 普通介面
    /// </summary>
    void InitNormalInfo()
    {
        m_NormalObj.SetActive(true);
        m_TextureBG.color = Consts.PUZZLE_LEVEL_BGCOLOR[m_StageData.m_HardLevel - 1];
        TextureManager.Load(Singleton<Data>.Inst.WorldDataDic[Singleton<Role>.Inst.m_CurStageID].StageBGName, m_TextureBG);
        SetTitle();

        m_WLCostGroup.SetActive(true);
        for (int i = 0; i < MAX_ITEM_COUNT; i++)
        {
            if (i < m_StageData.m_ArrayTresureInfo.Length)
                m_ItemAy[i].SetStageInfoItem(m_StageData.m_ArrayTresureInfo[i]);
        }

        //初始化好友陣型
        Singleton<Team>.Inst.FireAyReset();
        //紀錄陣型資料
        for (int i = 0; i < 3; i++)
        {
            m_FireAy[i] = m_StageData.m_ArrayFriendOfWar[i].m_Sect;
            if (m_FireAy[i] == 0)
                continue;

            Singleton<Team>.Inst.RecommendHero(Singleton<Team>.Inst.TeamRecommend_Converter((ESect)m_FireAy[i]));
        }
        SetFireHero();

        m_LeaderIndex = 0;
        m_CurTeamAy = Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy;

        SetTeamHero();
        SetTeamLeaderSkillInfo();
        SetFriendHero(99);
        SetRedDot_EditTeam();

        Singleton<F_TEAMData>.Inst.CheckHelp(Callback_CheckHelpFriend);
        SetQuickItem();
        m_Label_DeEnergy.text = "-" + m_StageData.m_Energy;
        SetNormalBtn();

        m_PRC_Index = (UInt16)(300 * (m_StageData.m_HardLevel - 1) + (m_StageData.m_WhatNumberIsBigStage - 1));
        D.Log("PRC Index = " + m_PRC_Index);
        m_Btn_Question.SetActive(true);

        if (m_Type == EStageInfoType.Puzzle)
            SetNextPreBtnActive();
        else
        {
            m_Btn_Next.SetActive(false);
            m_Btn_Pre.SetActive(false);
        }
    }
    #region MerGe ActivityOhter
    public void Callback_CheckHelpFriend(FriendSaveData iData, byte iIndex = 0, bool iIsJoinFriend = false)
    {
        if (iData != null)
        {
            m_HelpFriend.Set(iIndex, iData, iIsJoinFriend);
            m_FriendHero.RefreshFriend(iData);
            m_FriendHero.CheckFire(m_FireAy);

            ShowHeroState(iData.LeaderHero[0].HeroID, iData.LeaderHero[0].HeroGrade);
        }
        else if (iData == null)
        {
            m_FriendHero.RefreshFriend(iData);
            ShowHeroState(0, 0);
        }
    }

    void SetFireHero()
    {
        bool isFire = false;
        int j = 2;
        int index = 0;
        for (int i = j; i >= 0; i--)
        {
            m_FireHeroAy[i].Init((UInt16)m_FireAy[index], null, true, false, null, false, false);
            FireSect((ESect)(byte)m_FireAy[index], i);
            if (m_FireAy[index] > 0)
                isFire = true;

            index++;
        }
        m_FireGroup.SetActive(isFire);
    }

    void SetASFireHero()
    {
        var ActivityData = Singleton<Data>.Inst.m_DactivityData[(byte)m_Activity_Type];

        var teamId = ActivityData.parameter[3];
        var team = Singleton<Team>.Inst.RecommendData((ETeamRecommend)(byte)teamId);

        m_IsTip = true;
        HeroData data;
        for (int i = 0; i < 3; i++)
        {
            switch (m_Activity_Type)
            {
                case EActivityType.AtkCity:
                case EActivityType.BattleWL:
                    if (Singleton<Data>.Inst.m_HeroData.TryGetValue((byte)m_CurTeamAy[i], out data))
                    {
                        m_TeamHeroAy[i].SetFire(false);
                        if (team.IndexOf((UInt16)data.ID) >= 0)
                            m_TeamHeroAy[i].SetFire(true);
                        else
                            m_IsTip = false;
                    }
                    break;
                case EActivityType.Master_1:
                    if (m_TeamHeroAy[i] != null)
                        m_TeamHeroAy[i].SetFire(Singleton<Team>.Inst.RecommendData(ETeamRecommend.Defend).IndexOf((UInt16)m_CurTeamAy[i]) >= 0);
                    break;
                case EActivityType.Master_2:
                    if (m_TeamHeroAy[i] != null)
                        m_TeamHeroAy[i].SetFire(Singleton<Team>.Inst.RecommendData(ETeamRecommend.Attack).IndexOf((UInt16)m_CurTeamAy[i]) >= 0);
                    break;
                case EActivityType.Master_3:
                    if (m_TeamHeroAy[i] != null)
                        m_TeamHeroAy[i].SetFire(Singleton<Team>.Inst.RecommendData(ETeamRecommend.Support).IndexOf((UInt16)m_CurTeamAy[i]) >= 0);
                    break;
            }
        }
    }

    UInt16 SetMasterDeclaration()
    {
        NpcData data;
        if(!Singleton<Data>.Inst.npcData.TryGetValue(m_StageData.m_BossTextrue, out data))
            return 0;

        if (m_NPCHead == null)
        {
            GameObject temp = UIs.GetUI<UIFrame>().GetHeroFrameObj();
            temp.name = "NPCHEAD";
            m_Master_DeclarationHead.AddChild(temp);
            m_NPCHead = temp.GetComponent<UIHeroFrame>();
            temp.LocalPostion(Vector3.zero);
            temp.LocalScale(Vector3.one);
            temp.SetActive(true);
        }

        var warriorIconData = new WarriorIconData();
        warriorIconData.Icon = data.icon;
        warriorIconData.Level = 0;
        warriorIconData.Rank = 5;
        warriorIconData.Death = false;

        m_NPCHead.SetPVPHeadBTN(warriorIconData, true);
        return data.Combat_power_limit;
    }

    public void SetTeamHero(bool iIsFire = true, bool iIsJustLeader = false, byte iStep = 0)
    {
        UInt16 heroID;
        int i = 0;
        int j = 0;
        int count = 0;
        UInt32 oPower = 0;
        WarriorSaveData warrior;
        for (i = 0; i < 3; i++)
        {
            heroID = (UInt16)m_CurTeamAy[i];

            m_TeamHeroAy[i].Init(heroID, iIsFire == true ? m_EffectFire : null, true, false, OnClick_SetLeader);
            m_TeamHeroAy[i].SetActive(true);
            if (iIsFire == true)
                m_TeamHeroAy[i].CheckFire(m_FireAy);
            m_TeamHeroAy[i].SetLeader(i == m_LeaderIndex ? true : false);

            if (iIsJustLeader == true)
            {
                if (i > 0)
                    m_TeamHeroAy[i].SetActive(false);
            }
            if (m_TeamHeroAy[i].gameObject.activeSelf && heroID > 0)
            {
                warrior = Singleton<Warrior>.Inst.GetWarriorByID(heroID);
                oPower += warrior.Fighting;
                j += warrior.level;
                ++count;
            }
        }
        m_Label_Power.text = oPower.ToString();

        if (m_Type == EStageInfoType.Activity)
        {
            UInt32 num = m_Basenumber;
            UInt32 enemypower = (UInt32)SetMasterDeclaration() * 30;

            switch (m_Activity_Type)
            {
                case EActivityType.Master_2:
                    num += 3;
                    break;
                case EActivityType.Master_3:
                    num += 6;
                    break;
            }
            if (Mathf.Abs((float)oPower - (float)enemypower) < 10000)
            {
                num += 2;
                m_LabelMaster_Declaration.color = new Color32(255, 255, 90, 255);
            }
            else if (oPower < enemypower)
            {
                num++;
                m_LabelMaster_Declaration.color = new Color32(255, 0, 0, 255);
            }
            else if (oPower > enemypower)
            {
                num += 3;
                m_LabelMaster_Declaration.color = new Color32(0, 255, 0, 255);
            }
            m_TypeWriter.ResetToBeginning();
            m_LabelMaster_Declaration.text = Text.Get(num);
        }

        if ((int)m_Type == (int)EStageInfoType.Puzzle || m_Type == EStageInfoType.MergeInfo)
        {
            j = (int)Mathf.Floor((float)(j / count));
            m_Label_TitleInfo.text = string.Format(Text.Get(2029), m_StageData.m_AdviceLevel.ToString());
            m_Label_TitleInfo.text += string.Format("　　{0}", string.Format(Text.Get(2274), j));
        }
    }

    void SetTeamLeaderSkillInfo()
    {
        UInt16 heroID = (UInt16)m_CurTeamAy[m_LeaderIndex];
        WarriorSaveData warrior = Singleton<Warrior>.Inst.GetWarriorByID(heroID);
        HeroData data = null;
        if (Singleton<Data>.Inst.m_HeroData.ContainsKey((byte)heroID))
        {
            string buff = string.Empty;
            data = Singleton<Data>.Inst.m_HeroData[(byte)heroID];
            var AE = new AttributeEffect[2];
            data.GetCaptainEffect(ref AE, warrior.star);
            buff = Extension.GetAttributeText(AE[0], "[FCFAD2]");
            if (warrior.star >= 4)
                buff = buff + " ; " + Extension.GetAttributeText(AE[1], "[FCFAD2]");
            m_Label_Addition.text = buff;
        }
    }

    void SetFriendHero(UInt16 iFriendID)
    {
        m_FriendHero.Init(iFriendID, m_EffectFire, false, false, null);
        m_FriendHero.SetFriend();
        m_FriendHero.InitOnClick(OnClick_FriendFrame);
        m_FriendHero.CheckFire(m_FireAy);
    }

    void OnClick_FriendFrame(GameObject iObj)
    {
        m_3DRoot.SetActive(false);
        UIs.OpenUI<UIF_TEAM>(new object[] { new UIF_TEAM.HelpFriendCallback(CallBack_HelpFriend) });
    }

    void CallBack_HelpFriend(FriendSaveData iData, byte iIndex = 0, bool iIsJoinFriend = false)
    {
        m_HelpFriend.Set(iIndex, iData, iIsJoinFriend);
        m_FriendHero.RefreshFriend(iData);
        m_FriendHero.CheckFire(m_FireAy);
        m_3DRoot.SetActive(true);
        byte tempID = (iData == null) ? (byte)0 : iData.LeaderHero[0].HeroID;
        byte tempGrade = 0;
        if (iData != null) tempGrade = iData.LeaderHero[0].HeroGrade;
        ShowHeroState(tempID, tempGrade);
    }
	#endregion

    public void SetQuickItem()
    {
        m_Label_QuickCount.text = string.Format(Text.Get(2245), m_QuickItemCount.ToString());
    }

    /// <summary>
    /// 設定普通按鈕狀態
    /// </summary>
    public void SetNormalBtn()
    {
        m_Label_ChallengeCount.SetActive(false);
        m_RemainCount = (byte)(m_StageData.m_ChallengCount - Function.GetFlag(Singleton<Role>.Inst.m_DicActionFlag, m_StageData.m_StageSignCount));
        if (m_StageData.m_ChallengCount > 0)
        {
            m_Label_ChallengeCount.SetActive(true);
            m_Label_ChallengeCount.text = Text.Get(2039) + m_RemainCount + "/" + m_StageData.m_ChallengCount;
        }
        int q = 10;
        if (m_StageData.m_StageTypeToBigorSmall == 2)
        {
            if (m_RemainCount < 10)
                q = m_RemainCount;
            m_Label_Challenge.text = Text.Get(q == 0 ? 550015u : 2038u);
        }
        else
            m_Label_Challenge.text = Text.Get(2038);
        m_Label_QuickMore.text = string.Format(Text.Get(2037), q);

        if (Singleton<Role>.Inst.GetRDBFlag(m_StageData.m_StageSign))
        {
            m_Btn_Quick.isEnabled = true;
            m_Label_Quick.color = Consts.Color_BtnLabel_Normal;

            m_Btn_QuickMore.isEnabled = true;
            m_Label_QuickMore.color = Consts.Color_BtnLabel_Normal;
        }
        else
        {
            m_Btn_Quick.isEnabled = false;
            m_Label_Quick.color = Consts.Color_BtnLabel_Disabled;

            m_Btn_QuickMore.isEnabled = false;
            m_Label_QuickMore.color = Consts.Color_BtnLabel_Disabled;
        }
    }

    public void SetObtainCallBack(object[] iParam)
    {
        CoroutineMgr.StartCoroutineEx(UILevelUp.ShortPauseForLevelUp(Singleton<Role>.Inst.m_PlayerInfo.m_Lv));
    }

    public void SetTitle()
    {
        m_Label_Title.text = Text.Get(m_StageData.m_Name);

        m_Label_TitleInfo.SetActive(true);
        m_Label_TitleInfo.text = string.Format(Text.Get(2029), m_StageData.m_AdviceLevel.ToString());
        m_Label_Info_Puzzle.text = Text.Get(m_StageData.m_StorySummary);
    }

    void InitASInfo(byte iCurStep, UInt16 iStartPuzzleID, bool iIsFinish = false)
    {
        UIs.CloseUI<UIChat>();

        {
            UIs.current.m_UILightController.SetUILight(m_Light, 0.5f, 0f, 200f, 0.35f, new Color32(144, 105, 64, 255));
        }

        byte index = (byte)(m_Activity_Type - 1);
        if (m_Type == EStageInfoType.Activity)
        {
            index = 2;         
        }
        m_ASObj.SetActive(true);

        RenderSettingsController.SetRender(ERenderKind.ModelShow);
        {

            m_3DRoot.SetActive(true);
            m_3DRoot.camera.enabled = true;
        }

        TextureManager.Load(m_ActivityBGAy[index], m_TextureBG);

        m_WLCostGroup.SetActive(false);
        SetRemainSec();

        SetNpcShow(iCurStep, iStartPuzzleID);

        m_Master_Propose.SetActive(false);

        byte index2 = 0;
        if (m_Activity_Type == EActivityType.AtkCity)
        {
            index2 = 4;
            m_Sprite_Boss.SetActive(false);
            m_Sprite_Terasure.SetActive(true);
        }
        else if (m_Activity_Type == EActivityType.BattleWL)
        {
            index2 = 0;
            if (iCurStep == 4)
            {
                m_Sprite_Boss.SetActive(false);
                m_Sprite_Terasure.SetActive(true);
            }
            else
            {
                m_Sprite_Boss.SetActive(true);
                m_Sprite_Terasure.SetActive(false);
                m_Sprite_Boss.LocalPostion(m_ShowNPCAy[index2].transform.localPosition + new Vector3(-27, 0, 0));
            }
        }

        Vector3 pos = m_ShowNPCAy[index2].transform.localPosition + new Vector3(-40, 49, 0);
        m_Sprite_Terasure.LocalPostion(pos);
        m_Sprite_Terasure.from = pos;
        m_Sprite_Terasure.to = pos + new Vector3(0, 10, 0);

        m_Label_TitleInfo.SetActive(false);
        m_Label_IDInfo.SetActive(Singleton<Role>.Inst.m_ASDataAy[(byte)m_Type - 1].m_Level_Cur <= (AS_PUZZLE_ENDID - AS_PUZZLE_STARTID) ? true : false);
        m_Label_IDInfo.text = Text.Get(m_StageData.m_StorySummary);
        m_MasterTerasure.SetActive(false);

        ETeamIndex eti = (ETeamIndex)m_Type;
        m_3DModle_Player.InitData(MStageInfo3DModle.EType.Player, 0, eti);
        m_3DModle_Npc.InitData(MStageInfo3DModle.EType.NPC, m_StageData.m_BossTextrue, ETeamIndex.Stage);
        m_LeaderIndex = 0;
        m_CurTeamAy = Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[(int)m_Type].HeroIDAy;

        for (int i = 0; i < 3; i++)
        {
            m_FireAy[i] = 0;
        }

        SetTeamHero(true, m_Activity_Type == EActivityType.BattleWL);

        SetASFireHero();
        SetTeamLeaderSkillInfo();
        if (m_Activity_Type == EActivityType.AtkCity)
        {
            m_FriendHero.Init(0, null, false, false, null);
            m_RedDot_EditTeam.SetActive(false);
        }
        else if (m_Activity_Type == EActivityType.BattleWL)
        {
            m_FriendHero.Init(0, null, false, false, null);
            m_RedDot_EditTeam.SetActive(false);
        }

        SetASBtn(iIsFinish);
        m_ASLeftObj.SetActive(!iIsFinish);
        m_LabelFinish.SetActive(iIsFinish);
        m_Label_Finish.SetActive(iIsFinish);

        m_3DRoot.SetActive(!iIsFinish);
        CheckASDialog(m_Activity_Type);
        m_Btn_Question.SetActive(false);
    }

    void InitMasterInfo(byte iCurStep, UInt16 iStartPuzzleID, bool iIsFinish = false)
    {
        UIs.CloseUI<UIChat>();

        {
            UIs.current.m_UILightController.SetUILight(m_Light, 0.5f, 0f, 200f, 0.35f, new Color32(144, 105, 64, 255));
        }

        byte index = (byte)(m_Activity_Type - 1);
        if (m_Type == EStageInfoType.Activity)
        {
            index = 2;
        }
        m_ASObj.SetActive(true);

        RenderSettingsController.SetRender(ERenderKind.ModelShow);
        {

            m_3DRoot.SetActive(true);
            m_3DRoot.camera.enabled = true;
        }

        TextureManager.Load(m_ActivityBGAy[index], m_TextureBG);

        m_WLCostGroup.SetActive(false);

        m_Label_TitleInfo.SetActive(false);
        m_Label_IDInfo.SetActive(iCurStep <= (AS_PUZZLE_ENDID - AS_PUZZLE_STARTID) ? true : false);
        m_Label_IDInfo.text = Text.Get(m_StageData.m_StorySummary);

        m_3DModle_Player.InitData(m_Activity_Type);
        m_3DModle_Npc.InitData(MStageInfo3DModle.EType.NPC, m_StageData.m_BossTextrue, ETeamIndex.Stage);
        m_MasterTerasure.SetActive(true);

        m_LeaderIndex = 0;
        m_CurTeamAy = Singleton<Team>.Inst.GetMasterTeam(m_Activity_Type);

        for (int i = 0; i < 3; i++)
        {
            m_FireAy[i] = 0;
        }

        m_NpcsObj.SetActive(false);

        m_Master_Propose.SetActive(true);

        #region MasterPropose
        string masterType = string.Empty;
        switch (m_Activity_Type)
        {
            case EActivityType.Master_1:
                masterType = Text.Get(31215);
                break;
            case EActivityType.Master_2:
                masterType = Text.Get(31216);
                break;
            case EActivityType.Master_3:
                masterType = Text.Get(31217);
                break;
        }
        m_LabelMaster_Propose_Type.text = masterType;
        #endregion

        SetTeamHero(true, false, iCurStep);

        SetASFireHero();
        SetTeamLeaderSkillInfo();

        m_FriendHero.Init(0, null, false, false, null);
        m_RedDot_EditTeam.SetActive(false);

        SetMasterBtn(iIsFinish);
        m_ASLeftObj.SetActive(!iIsFinish);
        m_LabelFinish.SetActive(iIsFinish);
        m_Label_Finish.SetActive(iIsFinish);

        m_3DRoot.SetActive(!iIsFinish);
        CheckASDialog(m_Activity_Type);
        m_Btn_Question.SetActive(false);
    }

    /// <summary>
    /// 公會戰-重置
    /// </summary>
    public void ResetASStage()
    {
        HOTween.To(m_Sprite_Mask, 2f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(EaseType.Linear).OnComplete(ResetFlyStay));
        HOTween.To(m_Sprite_3DMask, 2f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(EaseType.Linear));
    }

    public void ResetFlyStay()
    {
        HOTween.To(m_Sprite_Mask, 0.2f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(EaseType.Linear).OnComplete(RestFlyIn));

        Singleton<Role>.Inst.m_CurPuzzleID = AS_PUZZLE_STARTID;
        m_StageData = Singleton<Data>.Inst.stageData[Singleton<Role>.Inst.m_CurPuzzleID];
        UInt16 puzzleID;
        byte puzzleValue;
        GetASPuzzleID(out puzzleID, out puzzleValue);
        InitASInfo(puzzleValue, puzzleID);
    }

    void RestFlyIn()
    {
        HOTween.To(m_Sprite_Mask, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.Linear));
        HOTween.To(m_Sprite_3DMask, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.Linear));
    }

    public void ResetASStage_Finish()
    {
        Singleton<Role>.Inst.Send_20_060((byte)m_Type);
        HOTween.To(m_Sprite_Mask, 2f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(EaseType.Linear).OnComplete(RestFlyIn_Finish));
        HOTween.To(m_Sprite_3DMask, 2f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(EaseType.Linear));
        CancelInvoke();
    }

    void RestFlyIn_Finish()
    {
        UInt16 puzzleID;
        byte puzzleValue;
        bool isFinish = false;
        GetASPuzzleID(out puzzleID, out puzzleValue);
        if (puzzleID > AS_PUZZLE_ENDID)
        {
            isFinish = true;
            puzzleID = AS_PUZZLE_ENDID;
        }

        Singleton<Role>.Inst.m_CurPuzzleID = (UInt16)(puzzleID + puzzleValue);
        m_StageData = Singleton<Data>.Inst.stageData[Singleton<Role>.Inst.m_CurPuzzleID];
        InitASInfo(puzzleValue, puzzleID, isFinish);
        HOTween.To(m_Sprite_Mask, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.Linear));
        HOTween.To(m_Sprite_3DMask, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.Linear));
    }

    public void ChangeASPuzzle()
    {
        UInt16 puzzleID;
        byte puzzleValue;

        GetASPuzzleID(out puzzleID, out puzzleValue);
        Singleton<Role>.Inst.m_CurPuzzleID = (UInt16)(puzzleID + puzzleValue);
        SetNpcShow(puzzleValue, puzzleID);

        if (Singleton<Data>.Inst.stageData.TryGetValue((UInt16)(puzzleID + puzzleValue), out m_StageData))
        {
            RefreshUI();
        }
    }

    void GetASPuzzleID(out UInt16 iID, out byte iValue)
    {
        byte index = (byte)(m_Type - 1);
        UInt16 value = 0;
        byte PuzzleValue = 0;

        PuzzleValue = (byte)(Singleton<Role>.Inst.m_ASDataAy[index].m_Level_Cur / 5);

        value = (UInt16)((PuzzleValue) * 5 + AS_PUZZLE_STARTID);
        PuzzleValue = (byte)(Singleton<Role>.Inst.m_ASDataAy[index].m_Level_Cur % 5);

        iID = value;
        iValue = PuzzleValue;
    }

    public void SetNpcShow(byte iCurValue, UInt16 iStartPuzzleID)
    {
        if (Singleton<Role>.Inst.m_ASDataAy[(byte)m_Type - 1].m_Level_Cur <= (AS_PUZZLE_ENDID - AS_PUZZLE_STARTID) == false)
        {
            m_NpcsObj.SetActive(false);
            m_Label_Finish.SetActive(true);
            return;
        }

        m_NpcsObj.SetActive(true);
        m_Label_Finish.SetActive(false);

        byte index = (byte)(m_Type - 1);
        bool bBreak = false;
        if (m_Activity_Type == EActivityType.AtkCity)
        {
            for (int i = 0; i < MAX_SHOWNPC_COUNT; i++)
            {
                if (Singleton<Data>.Inst.stageData.ContainsKey(iStartPuzzleID))
                {
                    if (i < iCurValue)
                    {
                        bBreak = true;
                    }
                    else if (i >= iCurValue)
                        bBreak = false;

                    m_ShowNPCAy[i].Init(Singleton<Data>.Inst.stageData[iStartPuzzleID].m_BossTextrue, null, false, bBreak, null);
                    m_ShowNPCAy[i].SetBreakLabel(bBreak);
                    m_ShowNPCAy[i].SetActive(true);
                }
                else
                {
                    m_ShowNPCAy[i].Init(0, null, false, false, null);
                    m_ShowNPCAy[i].SetBreakLabel(false);
                    m_ShowNPCAy[i].SetActive(true);
                }

                iStartPuzzleID++;
            }

            m_SelectObj.SetActive(true);
            m_SelectObj.LocalPostion(m_ShowNPCAy[iCurValue].transform.localPosition);
        }
        else if (m_Activity_Type == EActivityType.BattleWL)
        {
            UInt16[] BuildNpcID = new UInt16[MAX_SHOWNPC_COUNT];
            int ii = 0;
            for (int i = iCurValue; i >= 0; i--)
            {
                BuildNpcID[ii] = (UInt16)(iStartPuzzleID + i);
                if (BuildNpcID[ii] > AS_PUZZLE_ENDID)
                    BuildNpcID[ii] = 0;

                ii++;
            }

            for (int i = 0; i < MAX_SHOWNPC_COUNT; i++)
            {
                if (Singleton<Data>.Inst.stageData.ContainsKey(BuildNpcID[i]))
                {
                    if (BuildNpcID[i] > 0)
                    {
                        m_ShowNPCAy[i].Init(Singleton<Data>.Inst.stageData[BuildNpcID[i]].m_BossTextrue, null, false, false, null);
                        m_ShowNPCAy[i].SetBreakLabel(i == 0 ? false : true);
                    }
                    else
                    {
                        m_ShowNPCAy[i].Init(0, null, false, false, null);
                        m_ShowNPCAy[i].SetBreakLabel(false);
                    }
                }
                else
                {
                    m_ShowNPCAy[i].Init(0, null, false, false, null);
                    m_ShowNPCAy[i].SetBreakLabel(false);
                }
            }
            m_SelectObj.SetActive(false);
        }

    }

    /// <summary>
    /// 挑戰
    /// </summary>
    public void OnClick_Challenge()
    {
        if (Singleton<Bag>.Inst.IsBagFull())
        {
            D.Log("背包滿");
            Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
            return;
        }
        if (!CheckChallengCount())
        {
            D.Log("次數不夠");
            return;
        }

        if (!CheckPhysical())
        {
            D.Log("體力不夠");
            return;
        }

        SetPreData();
        Send_8_10_SetTeam();
    }
    void SetPreData()
    {
        if (Singleton<Role>.Inst.m_PlayerInfo == null)
            Singleton<Role>.Inst.m_PlayerInfo = new InfoTmpData();

        Singleton<Role>.Inst.m_PlayerInfo.SetData(0, Singleton<Role>.Inst.roleData.level, Singleton<Role>.Inst.roleData.exp, 0);

        byte deployIndex = 0;
        deployIndex = (byte)m_Type;
        if (m_Type == EStageInfoType.MergeInfo)
            deployIndex = 0;

        WarriorSaveData warrior;
        for (int i = 0; i < 3; i++)
        {
            if (Singleton<Role>.Inst.m_WarriorInfoAy[i] == null)
                Singleton<Role>.Inst.m_WarriorInfoAy[i] = new InfoTmpData();

            warrior = Singleton<Warrior>.Inst.GetWarriorByID((UInt16)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[deployIndex].HeroIDAy[i]);
            Singleton<Role>.Inst.m_WarriorInfoAy[i].SetData(warrior.npcId, warrior.level, warrior.exp, warrior.star);
        }
    }

    bool CheckPhysical(byte iCount = 1)
    {
        if (Singleton<Role>.Inst.roleData.physical < m_StageData.m_Energy * iCount)
        {
            for (int i = 0; i < Consts.USE_ITEMID_PHYSICAL.Length; i++)
            {
                if (Singleton<Bag>.Inst.GetItemCount(Consts.USE_ITEMID_PHYSICAL[i]) > 0)
                {
                    UIs.OpenUI<UIObtain>(new object[] { 
                        Consts.USE_ITEMID_PHYSICAL,
                        UIObtain.EIntent.UseItem,
                        UIObtain.ELimitKind.StaminaLimit,
                        UIObtain.EBonusKind.None,
                        Text.Get(2148),
                        Text.Get(2149)
                    });
                    return false;
                }
            }
            UIs.GetUI<UIMain_interface>().OnClickPhysical();
            return false;
        }
        return true;
    }

    bool CheckChallengCount()
    {
        if (m_StageData.m_StageTypeToBigorSmall == 2 && m_RemainCount == 0)
        {
            byte Vip_limit = (byte)(Singleton<Data>.Inst.vipData[Singleton<Role>.Inst.roleData.vip].resetMissionCount - Singleton<Role>.Inst.m_Flags_PuzzleResetCountAy[m_PRC_Index]);
            string BoxMsg = string.Format(Text.Get(2156), Vip_limit, Singleton<Data>.Inst.vipData[Singleton<Role>.Inst.roleData.vip].resetMissionCount);
            if (Vip_limit == 0)
            {
                UIs.OpenUI<UICheckBox>(new object[] { Text.Get(2154), Text.Get(2258), Text.Get(640008), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(Callback_NeedVipLv), null, BoxMsg });
                return false;
            }

            uint price = 0;
            byte battleNumber = Singleton<Role>.Inst.m_Flags_PuzzleResetCountAy[m_PRC_Index];
            for (int i = battleNumber + 1; i <= battleNumber + 1; i++)
            {
                price = (uint)Function.GetFormulaResult(Singleton<Data>.Inst.uiSellData[EUISell.BuyChallengCount].formulaId, new int[] { i });
            }
            string msg = string.Format(Text.Get(2155), price);
            UIs.OpenUI<UICheckBox>(new object[] { Text.Get(2154), msg, Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(Callback_ChallengCount), price, BoxMsg });
            return false;
        }
        return true;
    }

    public void Callback_ChallengCount(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (iResult)
        {
            case UICheckBox.ECheckResult.True:
                if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, (uint)iParam))
                {
                    break;
                }
                Singleton<Mall>.Inst.Send_UIConsume(EUISell.BuyChallengCount, 1, (uint)iParam, new UIConsumerParams(Singleton<Role>.Inst.m_CurPuzzleID));
                break;
            case UICheckBox.ECheckResult.False:
                break;
            case UICheckBox.ECheckResult.Cancel:
                break;
        }
    }

    /// <summary>
    /// 是否掃蕩道具不夠
    /// </summary>
    /// <param name="iCount"></param>
    /// <returns></returns>
    bool CheckQuickItemCount(byte iCount = 1)
    {
        if (m_QuickItemCount < iCount)
        {
            uint price = Singleton<Mall>.Inst.GetUISellPrice(EUISell.BuyQuickItem, 1);
            UIs.OpenUI<UICheckBox>(new object[] { Text.Get(2151), string.Format(Text.Get(2152), price), Text.Get(111), Text.Get(112), string.Empty, new UICheckBox.CheckCallback(Callback_QuickItem), price, null });
            return false;
        }
        return true;
    }

    public void Callback_QuickItem(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (iResult)
        {
            case UICheckBox.ECheckResult.True:
                if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, (uint)iParam))
                {
                    break;
                }
                Singleton<Mall>.Inst.Send_UIConsume(EUISell.BuyQuickItem, 1, (uint)iParam);
                break;
            case UICheckBox.ECheckResult.False:
                break;
            case UICheckBox.ECheckResult.Cancel:
                break;
        }
    }

    public void OnClick_Quick()
    {
        byte count = 1;
        switch (UIButton.current.name)
        {
            case "Btn_Quick":
                if (Singleton<Role>.Inst.roleData.level < 9)
                {
                    UIs.AddCenterMessage(Text.Get(2283));
                    m_Btn_Quick.ColdDown();
                    return;
                }
                break;
            case "Btn_QuickMore":
                UInt32 errorText = 0;
                if (Singleton<Role>.Inst.roleData.level < 15 && Singleton<Role>.Inst.roleData.vip < m_QuickMoreNeedVipLv)
                    errorText = 2284;
                else if (Singleton<Role>.Inst.roleData.vip < m_QuickMoreNeedVipLv)
                    errorText = 2285;
                else if (Singleton<Role>.Inst.roleData.level < 15)
                    errorText = 2286;

                if (errorText != 0)
                {
                    m_Btn_QuickMore.ColdDown();
                    UIs.AddCenterMessage(Text.Get(errorText));
                    return;
                }

                if (m_StageData.m_StageTypeToBigorSmall == 1)
                    count = 10;
                else
                if (m_StageData.m_StageTypeToBigorSmall == 2)
                    count = m_RemainCount;
                break;
        }

        //******背包滿******
        if (Singleton<Bag>.Inst.IsBagFull())
        {
            D.Log("背包滿");
            Singleton<Bag>.Inst.ShowCheckBagFull(Bag.EExpandBagType.ByStageInfo);
            return;
        }
        //******掃蕩卷******
        if (!CheckQuickItemCount(count))
        {
            D.Log("掃蕩令不夠");
            return;
        }
        //******次數******
        if (!CheckChallengCount())
        {
            D.Log("次數不夠");
            return;
        }
        if (!CheckPhysical(count))
        {
            D.Log("體力不夠");
            return;
        }

        SetPreData();
        Packet packet = Packet.GetTemp();
        packet.Add(count);
        packet.Add(Singleton<Role>.Inst.m_CurPuzzleID);
        ClientSocket.Send(10, 58, packet, true);
    }

    public void OnClick_SetLeader(GameObject iObj)
    {
        byte index = 0;
        string iTargetString = iObj.name.Split('_')[1];
        index = byte.Parse(iTargetString);

        if (index == m_LeaderIndex)
            return;

        for (int i = 0; i < 3; i++)
            m_TeamHeroAy[i].SetLeader(false);

        m_LeaderIndex = index;
        m_TeamHeroAy[m_LeaderIndex].SetLeader(true);
        m_IsLeaderSW = true;

        SetTeamLeaderSkillInfo();
        WarriorSaveData warrior = Singleton<Warrior>.Inst.GetWarriorByID((UInt16)m_CurTeamAy[m_LeaderIndex]);
        UIs.AddCenterMessage(string.Format(Text.Get(2377), WarriorUtil.NpcName(warrior)));
    }

    public void OnClick_EditorTeam()
    {
        SetTeamAy();
        if (m_Activity_Type != EActivityType.None)
        {
            var acData = Singleton<Data>.Inst.m_DactivityData[(byte)m_Activity_Type];
            switch (m_Activity_Type)
            {
                case EActivityType.BattleWL:
                    UInt32[] tempTeam = new UInt32[1];
                    tempTeam[0] = m_CurTeamAy[0];
                    Singleton<Team>.Inst.RecommendHero((ETeamRecommend)(byte)acData.parameter[3]);
                    UIs.OpenUI<UITeam>(new object[] { ETeamIndex.BattleWL, tempTeam });
                    break;
                case EActivityType.AtkCity:
                    Singleton<Team>.Inst.RecommendHero((ETeamRecommend)(byte)acData.parameter[3]);
                    UIs.OpenUI<UITeam>(new object[] { ETeamIndex.AtkCity, m_CurTeamAy });
                    break;
                case EActivityType.Master_1:
                    Singleton<Team>.Inst.RecommendHero((ETeamRecommend)(byte)acData.parameter[2]);
                    UIs.OpenUI<UITeam>(new object[] { EOtherTeamIndex.Master_1, m_CurTeamAy });
                    break;
                case EActivityType.Master_2:
                    Singleton<Team>.Inst.RecommendHero((ETeamRecommend)(byte)acData.parameter[2]);
                    UIs.OpenUI<UITeam>(new object[] { EOtherTeamIndex.Master_2, m_CurTeamAy });
                    break;
                case EActivityType.Master_3:
                    Singleton<Team>.Inst.RecommendHero((ETeamRecommend)(byte)acData.parameter[2]);
                    UIs.OpenUI<UITeam>(new object[] { EOtherTeamIndex.Master_3, m_CurTeamAy });
                    break;
            }
        }
        else
            UIs.OpenUI<UITeam>(new object[] { ETeamIndex.Stage, m_CurTeamAy });
    }

    /// <summary>
    /// UITeam編輯隊伍關閉後回傳
    /// </summary>
    /// <param name="iTeamAy"></param>
    public void TeamHeroCallback(UInt32[] iTeamAy)
    {
        m_LeaderIndex = 0;

        if (m_Activity_Type == EActivityType.BattleWL)
        {
            m_CurTeamAy[0] = iTeamAy[0];
        }
        else
            m_CurTeamAy = iTeamAy;

        // The stage team is slot 0, and an AtkCity or BattleWL page's team the slot of its page
        // type; a master's team is kept in the settings, where UITeam saves it.
        if (m_Activity_Type == EActivityType.None)
            Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy = m_CurTeamAy;
        else if (m_Type != EStageInfoType.Activity)
            Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[(int)m_Type].HeroIDAy = m_CurTeamAy;

        bool j = m_Type != EStageInfoType.Puzzle ? true : false;
        SetTeamHero(iIsJustLeader: j);
        SetFireHero();
        SetTeamLeaderSkillInfo();
        SetRedDot_EditTeam();
    }

    private void SetRedDot_EditTeam()
    {
        bool sw = false;
        m_RedDot_EditTeam.SetActive(sw);
    }

    public void SendChallenge()
    {
        Packet packet = Packet.GetTemp();
        packet.Add(Singleton<Role>.Inst.m_CurPuzzleID);

        if ((int)m_Type == (int)EStageInfoType.Puzzle || m_Type == EStageInfoType.MergeInfo)
        {
            if (Singleton<Role>.Inst.roleData.level < m_StageData.m_LevelOfEnter)
            {
                UIs.AddCenterMessage(Text.Get(Consts.TEXT_IDAY_NEED_LV[m_StageData.m_HardLevel - 1]));
                return;
            }

            if ((m_StageData.m_PreposStageSignOne > 0 && !Singleton<Role>.Inst.GetRDBFlag(m_StageData.m_PreposStageSignOne))
                || (m_StageData.m_PreposStageSignTwo > 0 && !Singleton<Role>.Inst.GetRDBFlag(m_StageData.m_PreposStageSignTwo)))
            {
                UIs.AddCenterMessage(Text.Get(2178));
                return;
            }

            packet.Add(m_HelpFriend.m_Index);
            packet.Add(m_HelpFriend.m_Data != null ? m_HelpFriend.m_Data.roleId : (UInt32)0);
            packet.Add(m_HelpFriend.m_HeroID);

            ClientSocket.Send(10, 51, packet);

            if (m_HelpFriend.m_Data != null && m_HelpFriend.m_IsJoin == true)
            {
                //軟援助 加好友方式
                Singleton<Friends>.Inst.SendApplyFriend(m_HelpFriend.m_Data.roleId);
            }
        }
        else if (m_Type == EStageInfoType.Activity_AtkCity || m_Type == EStageInfoType.Activity_BattleWL)
        {
            if (m_Activity_Type == EActivityType.AtkCity)
            {
                packet.Add((byte)0);
                packet.Add((UInt32)0);
                packet.Add((byte)0);
                ClientSocket.Send(20, 61, packet);
            }
            else if (m_Activity_Type == EActivityType.BattleWL)
                ClientSocket.Send(20, 66, packet);
        }

        Singleton<Role>.Inst.m_IsDialogueSign = Singleton<Role>.Inst.GetRDBFlag(m_StageData.m_StageSign);
    }

    public bool IsHelpFriend()
    {
        if (m_HelpFriend.m_Data != null)
        {
            UIs.AddCenterMessage(string.Format("[3470ca]{0}[-] {1}", m_HelpFriend.m_Data.name, Text.Get(2333)));
            return true;
        }
        return false;
    }

    void SetNextPreBtnActive()
    {
        m_Btn_Pre.SetActive(true);
        m_Btn_Next.SetActive(true);
        int puzzleID_End = Singleton<Role>.Inst.m_CurPuzzleID % 1000 / 10;

        if (Singleton<Role>.Inst.m_CurPuzzleLevel == EPuzzleLevel.Normal)
        {
            if (puzzleID_End == 1)
                m_Btn_Pre.SetActive(false);
        }
        else if (puzzleID_End == 3 || puzzleID_End == 4 || puzzleID_End == 5)
            m_Btn_Pre.SetActive(false);

        if ((int)puzzleID_End == Singleton<Role>.Inst.m_CurPuzzleCount)
            m_Btn_Next.SetActive(false);

        if (Singleton<Role>.Inst.GetRDBFlag(m_StageData.m_StageSign) == false)
            m_Btn_Next.SetActive(false);
    }

    public void OnClick_NextPreBtn()
    {
        bool isNext = false;
        switch (UIButton.current.name)
        {
            case "Btn_NextPuzzle":
                isNext = true;
                break;
            case "Btn_PrePuzzle":
                isNext = false;
                break;
        }
        UInt16 ID = GetPreNextID(isNext);
        StageData data;
        if (Singleton<Data>.Inst.stageData.TryGetValue(ID, out data))
        {
            m_StageData = data;
            Singleton<Role>.Inst.m_CurPuzzleID = ID;
            InitNormalInfo();
            SetNextPreBtnActive();
        }

    }

    UInt16 GetPreNextID(bool iIsNext = true)
    {
        int puzzleID = Singleton<Role>.Inst.m_CurPuzzleID;

        if (Singleton<Role>.Inst.m_CurPuzzleLevel == EPuzzleLevel.Normal)
        {
            puzzleID = iIsNext ? (puzzleID + 10) : (puzzleID - 10);
        }
        else
        {
            StageData data;
            if (iIsNext)
            {
                for (int i = 0; i < Singleton<Role>.Inst.m_CurPuzzleCount; i++)
                {
                    puzzleID += 10;
                    if (Singleton<Data>.Inst.stageData.TryGetValue((UInt16)puzzleID, out data))
                    {
                        if (data.m_StageTypeToBigorSmall == 2)
                            break;
                    }
                }
            }
            else
            {
                for (int i = Singleton<Role>.Inst.m_CurPuzzleID % 1000 / 10; i >= 0; i--)
                {
                    puzzleID -= 10;
                    if (Singleton<Data>.Inst.stageData.TryGetValue((UInt16)puzzleID, out data))
                    {
                        if (data.m_StageTypeToBigorSmall == 2)
                            break;
                    }
                }
            }
        }
        return (UInt16)puzzleID;
    }

    /// <summary>
    /// 公會戰-設定倒數結算時間
    /// </summary>
    public void SetRemainSec()
    {
        if (m_Type == EStageInfoType.Activity)
            return;

        byte index = (byte)(m_Type - 1);

        TimeSpan ts = Singleton<Role>.Inst.m_ASDataAy[index].m_EndTime - Singleton<Role>.Inst.serverDateTime;
        Singleton<Role>.Inst.m_ASDataAy[index].m_RemainSec = (int)ts.TotalSeconds;

        if (Singleton<Role>.Inst.m_ASDataAy[index].m_RemainSec > 0)
        {
            int surplus = Singleton<Role>.Inst.m_ASDataAy[index].m_RemainSec % (int)ChangePuzzleTime;
            if (surplus > 0 && surplus < (int)ChangePuzzleTime)
                Singleton<Role>.Inst.m_ASDataAy[index].m_RemainSec += 1;

            Singleton<Role>.Inst.m_ASDataAy[index].m_IsQuick = true;
            ts = new TimeSpan(0, 0, Singleton<Role>.Inst.m_ASDataAy[index].m_RemainSec);
            m_Label_AS_CountDown.text = string.Format(m_Str_Remain, Function.ToTimeString(ts));
        }
        else
            Singleton<Role>.Inst.m_ASDataAy[index].m_RemainSec = 0;
    }

    string m_Str_Remain = string.Empty;
    uint m_CurStage
    {
        get
        {
            uint result = 0;

            switch (m_Activity_Type)
            {
                case EActivityType.Master_1:
                    result = Function.GetFlag(Singleton<Role>.Inst.m_DicActionFlag, (UInt16)10465);
                    break;
                case EActivityType.Master_2:
                    result = Function.GetFlag(Singleton<Role>.Inst.m_DicActionFlag, (UInt16)10466);
                    break;
                case EActivityType.Master_3:
                    result = Function.GetFlag(Singleton<Role>.Inst.m_DicActionFlag, (UInt16)10467);
                    break;
            }

            return result;
        }
    }

    

    /// <summary>
    /// 設定魔人戰按鈕
    /// </summary>
    /// <param name="iIsFinish"></param>
    public void SetMasterBtn(bool iIsFinish = false)
    {
        byte index = (byte)(m_Type - 1);

        m_CostObj.SetActive(false);

        bool isSkip = Singleton<Role>.Inst.activityTimes[(byte)m_Activity_Type -1] == 0;
        if (isSkip)
        {
            m_Label_AS_Challenge.text = Text.Get(550013);
            m_Label_AS_Challenge.LocalPostion(Vector3.zero);
            m_Label_AS_ChallengeTimes.SetActive(true);
            m_Label_AS_ChallengeTimes.text = string.Format(Text.Get(550042), 1);
        }
        else
        {
            m_Label_AS_Challenge.text = Text.Get(2038);
            m_Label_AS_Challenge.LocalPostion(Vector3.zero);
            m_Label_AS_ChallengeTimes.SetActive(false);
        }

        m_Btn_AS_Finish.SetActive(false);
        m_Btn_AS_Quick.SetActive(false);
        m_Btn_AS_Reset.SetActive(false);
        m_Label_AS_CountDown.SetActive(false);

        if (m_CurStage > (AS_PUZZLE_ENDID - AS_PUZZLE_STARTID) || !isSkip)
        {
            m_Btn_AS_Challenge.isEnabled = false;
            m_Label_AS_Challenge.color = Consts.Color_BtnLabel_Disabled;
        }
        else
        {
            m_Btn_AS_Challenge.isEnabled = true;
            m_Label_AS_Challenge.color = Consts.Color_BtnLabel_Normal;
        }

        if (iIsFinish)
        {
            m_Btn_AS_Challenge.isEnabled = false;
            m_Label_AS_Challenge.color = Consts.Color_BtnLabel_Disabled;
        }
    }

    public void SetASBtn(bool iIsFinish = false)
    {
        byte index = (byte)(m_Type - 1);

        UInt32 price = 0;
        if (Singleton<Role>.Inst.m_ASDataAy[index].m_AlreadyCount < m_FreeChallengeCount)
        {
            m_CostObj.SetActive(false);
            m_Label_AS_Challenge.text = Text.Get(550013);
            m_Label_AS_Challenge.LocalPostion(Vector3.zero);
            m_Label_AS_ChallengeTimes.SetActive(true);
            m_Label_AS_ChallengeTimes.text = string.Format(Text.Get(550042), (m_FreeChallengeCount - Singleton<Role>.Inst.m_ASDataAy[index].m_AlreadyCount));
        }
        else
        {
            m_CostObj.SetActive(true);
            price = GetASAChallengCountPrice();
            m_Label_AS_DeEnergy.text = "-" + price;
            m_Label_AS_Challenge.text = Text.Get(2038);
            m_Label_AS_Challenge.LocalPostion(new Vector3(43.5f, 0, 0));
            m_Label_AS_ChallengeTimes.SetActive(false);
        }

        if (Singleton<Role>.Inst.m_ASDataAy[index].m_RemainSec > 0)
        {
            m_Btn_AS_Finish.SetActive(true);

            m_Btn_AS_Quick.SetActive(false);
            m_Label_AS_CountDown.SetActive(true);
            InvokeRepeating("InverseQuick", 1, 1);


            m_Btn_AS_Challenge.isEnabled = false;
            m_Sprite_Cash.color = Consts.Color_BtnLabel_Disabled;
            m_Label_AS_DeEnergy.color = Consts.Color_BtnLabel_Disabled;
            m_Label_AS_Challenge.color = Consts.Color_BtnLabel_Disabled;


            m_Btn_AS_Reset.isEnabled = false;
            m_Label_AS_Reset.color = Consts.Color_BtnLabel_Disabled;
        }
        else
        {
            m_Btn_AS_Finish.SetActive(false);

            m_Btn_AS_Quick.SetActive(true);
            if (Singleton<Role>.Inst.m_ASDataAy[index].m_Level_History == 0)
            {
                m_Btn_AS_Quick.isEnabled = false;
                m_Label_AS_Quick.color = Consts.Color_BtnLabel_Disabled;
            }
            else
            {
                m_Btn_AS_Quick.isEnabled = true;
                m_Label_AS_Quick.color = Consts.Color_BtnLabel_Normal;
            }

            m_Label_AS_CountDown.SetActive(false);

            m_Btn_AS_Challenge.isEnabled = true;
            m_Sprite_Cash.color = Consts.Color_BtnLabel_Normal;
            m_Label_AS_DeEnergy.color = Consts.Color_BtnLabel_Normal;
            m_Label_AS_Challenge.color = Consts.Color_BtnLabel_Normal;

            m_Btn_AS_Reset.isEnabled = true;
            m_Label_AS_Reset.color = Consts.Color_BtnLabel_Normal;
        }

        if (Singleton<Role>.Inst.m_ASDataAy[index].m_Level_Cur > (AS_PUZZLE_ENDID - AS_PUZZLE_STARTID))
        {
            m_Btn_AS_Challenge.isEnabled = false;
            m_Label_AS_Challenge.color = Consts.Color_BtnLabel_Disabled;
        }
        else
        {
            m_Btn_AS_Challenge.isEnabled = true;
            m_Label_AS_Challenge.color = Consts.Color_BtnLabel_Normal;
        }

        EUISell type = EUISell.None;
        byte j = 0;
        if (m_Activity_Type == EActivityType.AtkCity)
        {
            type = EUISell.AC_ResetCount;
            j = 0;
        }
        else if (m_Activity_Type == EActivityType.BattleWL)
        {
            type = EUISell.BWL_ResetCount;
            j = 1;
        }

        UInt16 needVipLv = NeedVipLv(index);
        int maxCount = Singleton<Data>.Inst.vipData[(UInt16)Reset_Need_VIPLV_Ay[index, 2]].eventExtraCount[j];
        int buyCount = Singleton<Mall>.Inst.uiConsumer[type].count;
        if (Singleton<Role>.Inst.roleData.vip >= needVipLv && buyCount == maxCount)
        {
            m_Btn_AS_Reset.isEnabled = false;
            
            m_Label_AS_Reset.color = Consts.Color_BtnLabel_Disabled;
            m_Label_AS_Remain.text = Text.Get(550043);
        }

        if (Singleton<Role>.Inst.m_ASDataAy[index].m_ResetCount < m_FreeResetCount)
        {
            m_Label_AS_Remain.text = string.Format(Text.Get(550034), (m_FreeResetCount - Singleton<Role>.Inst.m_ASDataAy[index].m_ResetCount));
        }
        else
        {
            price = GetASAResetCountPrice();
            m_Label_AS_Remain.text = string.Format(Text.Get(550004), price);

            if (buyCount == maxCount)
                m_Label_AS_Remain.text = Text.Get(550043);
        }

        if (iIsFinish)
        {
            m_Btn_AS_Challenge.isEnabled = false;
            m_Label_AS_Challenge.color = Consts.Color_BtnLabel_Disabled;
        }
    }

    byte NeedVipLv(byte iIndex)
    {
        for (int i = 2; i >= 0; --i)
        {
            if (Singleton<Role>.Inst.roleData.vip >= Reset_Need_VIPLV_Ay[iIndex, i])
                return Reset_Need_VIPLV_Ay[iIndex, i];
        }
        return Reset_Need_VIPLV_Ay[iIndex, 0];
    }

    byte NextVipLv(byte iIndex)
    {
        for (int i = 0; i < 2; i++)
        {
            if (Singleton<Role>.Inst.roleData.vip < Reset_Need_VIPLV_Ay[iIndex, i])
                return Reset_Need_VIPLV_Ay[iIndex, i];
        }
        return Reset_Need_VIPLV_Ay[iIndex, 2];
    }

    uint GetASAChallengCountPrice()
    {
        EUISell type = EUISell.AC_ChallengCount;
        switch (m_Activity_Type)
        {
            case EActivityType.AtkCity:
                type = EUISell.AC_ChallengCount;
                break;
            case EActivityType.BattleWL:
                type = EUISell.BWL_ChallengCount;
                break;
        }

        return Singleton<Mall>.Inst.GetUISellPrice(type, 1);
    }

    uint GetASAResetCountPrice()
    {
        EUISell type = EUISell.AC_ChallengCount;

        switch (m_Activity_Type)
        {
            case EActivityType.AtkCity:
                type = EUISell.AC_ResetCount;
                break;
            case EActivityType.BattleWL:
                type = EUISell.BWL_ResetCount;
                break;
        }

        return Singleton<Mall>.Inst.GetUISellPrice(type, 1);
    }

    uint GetASAQuickFinishPrice(EStageInfoType iType)
    {
        EUISell tEUISell = EUISell.AC_ChallengCount;
        switch (m_Activity_Type)
        {
            case EActivityType.AtkCity:
                tEUISell = EUISell.AC_QuickFinish;
                break;
            case EActivityType.BattleWL:
                tEUISell = EUISell.BWL_QuickFinish;
                break;
        }

        TimeSpan ts = Singleton<Role>.Inst.m_ASDataAy[(byte)iType - 1].m_EndTime - Singleton<Role>.Inst.serverDateTime;
        Int32 remainMinute = Mathf.CeilToInt((float)ts.TotalMinutes);
        uint price = (uint)Function.GetFormulaResult(Singleton<Data>.Inst.uiSellData[tEUISell].formulaId, new int[] { remainMinute });

        return price;
    }

    void InverseQuick()
    {
        byte index = (byte)(m_Type - 1);
        Singleton<Role>.Inst.m_ASDataAy[index].m_RemainSec--;

        if (Singleton<Role>.Inst.m_ASDataAy[index].m_RemainSec >= 0)
        {
            TimeSpan ts = new TimeSpan(0, 0, Singleton<Role>.Inst.m_ASDataAy[index].m_RemainSec);
            m_Label_AS_CountDown.text = string.Format(m_Str_Remain, Function.ToTimeString(ts));
        }

        if (Singleton<Role>.Inst.m_ASDataAy[index].m_RemainSec % ChangePuzzleTime == 0)
        {
            QuickASPuzzleID();
            Singleton<Data>.Inst.stageData.TryGetValue(Singleton<Role>.Inst.m_CurPuzzleID, out m_StageData);

            if (Singleton<Role>.Inst.m_ASDataAy[index].m_RemainSec <= 0)
            {
                Singleton<Role>.Inst.m_ASDataAy[index].m_RemainSec = 0;
                CancelInvoke("InverseQuick");
                InvokeRepeating("QuickRepeatingSend", 1, 0.5f);
                return;
            }

            HOTween.To(m_Sprite_Mask, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(EaseType.Linear).OnComplete(FlyStay));
            HOTween.To(m_Sprite_3DMask, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(EaseType.Linear));
        }
    }

    void QuickRepeatingSend()
    {
        Singleton<Role>.Inst.Send_20_060((byte)m_Type);
    }

    public void QuickFinish()
    {
        CancelInvoke("QuickRepeatingSend");

        HOTween.To(m_Sprite_Mask, 2f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(EaseType.Linear).OnComplete(DelaySendEnd));

        HOTween.To(m_Sprite_3DMask, 2f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(EaseType.Linear));
        UIs.AddCenterMessage(Text.Get(550030));
    }

    void DelaySendEnd()
    {
        HOTween.To(m_Sprite_Mask, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.Linear));
        HOTween.To(m_Sprite_3DMask, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.Linear));

        ChangeASPuzzle();
        bool iIsEnd = false;
        if (Singleton<Role>.Inst.m_CurPuzzleID > AS_PUZZLE_ENDID)
            iIsEnd = true;
        SetASBtn(iIsEnd);
        m_ASLeftObj.SetActive(!iIsEnd);
        m_LabelFinish.SetActive(iIsEnd);
        m_Label_Finish.SetActive(iIsEnd);
    }

    void FlyStay()
    {
        HOTween.To(m_Sprite_Mask, 0.1f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)).Ease(EaseType.Linear).OnComplete(FlyIn));
    }

    void FlyIn()
    {
        HOTween.To(m_Sprite_Mask, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.Linear));
        HOTween.To(m_Sprite_3DMask, 1f, new TweenParms().Prop("color", new Color(1, 1, 1, 0)).Ease(EaseType.Linear));
        ChangeASPuzzle();
    }

    public void RefreshUI()
    {
        m_3DModle_Npc.InitData(MStageInfo3DModle.EType.NPC, m_StageData.m_BossTextrue, ETeamIndex.Stage);
        m_Label_IDInfo.text = Text.Get(m_StageData.m_StorySummary);
        m_Label_IDInfo.SetActive(Singleton<Role>.Inst.m_ASDataAy[(byte)m_Type - 1].m_Level_Cur <= (AS_PUZZLE_ENDID - AS_PUZZLE_STARTID) ? true : false);
    }

    void QuickASPuzzleID()
    {
        byte index = (byte)(m_Type - 1);
        int Value = Singleton<Role>.Inst.m_ASDataAy[index].m_RemainSec / (int)ChangePuzzleTime;

        if (Singleton<Role>.Inst.m_ASDataAy[index].m_RemainSec % (int)ChangePuzzleTime > 0)
            Value += 1;

        int replaceID = Singleton<Role>.Inst.m_ASDataAy[index].m_Level_History - Value;

        Singleton<Role>.Inst.m_CurPuzzleID = (UInt16)(AS_PUZZLE_STARTID + replaceID);
        Singleton<Role>.Inst.m_ASDataAy[index].m_Level_Cur = (byte)replaceID;
    }

    public void OnClick_AS_Challenge()
    {
        if (!Singleton<ActivityRedDot>.Inst.IsActivityOpen(Singleton<Data>.Inst.m_DactivityData[(byte)m_Activity_Type]))
        {
            UIs.AddCenterMessage(Text.Get(550121));
            OnClick_Close();
            return;
        }

        if (m_Type == EStageInfoType.Activity)
        {
            var packet = Packet.GetTemp();
            packet.Add(m_Activity_Type);
            ClientSocket.Send(34, 10, packet);
            return;
        }

        var index = (byte)(m_Type - 1);

        if (Singleton<Role>.Inst.m_ASDataAy[index].m_RemainSec > 0)
        {
            UIs.AddCenterMessage(Text.Get(550018));
            D.Log("掃蕩中");
            return;
        }

        if (m_IsTip == false)
        {
            var param = new string[5];
            param[0] = Text.Get(550132);

            if ((byte)m_Type == 1)
                param[1] = Text.Get(550133);
            else if ((byte)m_Type == 2)
                param[1] = Text.Get(550134);

            param[2] = Text.Get(550013);
            param[3] = Text.Get(550135);
            param[4] = string.Empty;

            UIs.OpenUI<UICheckBox>(new object[] { param[0], param[1], param[2], param[3], param[4], new UICheckBox.CheckCallback(CheckAngryHero) });
            return;
        }

        ActivityChallenge(index);
    }

    void CheckAngryHero(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                ActivityChallenge((byte)(m_Type - 1));
                D.Log("就挑戰啦~~");
                break;
            case UICheckBox.ECheckResult.False:
                OnClick_EditorTeam();
                D.Log("編輯隊伍");
                break;
            default:
                break;
        }

    }

    void ActivityChallenge(byte iIndex)
    {
        uint price = 0;
        if (Singleton<Role>.Inst.m_ASDataAy[iIndex].m_AlreadyCount < m_FreeChallengeCount)
        {
            price = 0;
        }
        else
        {
            price = GetASAChallengCountPrice();
            if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, price)) 
                return;        
        }

        SetPreData();

        if (price == 0)
        {
            Send_8_10_SetTeam();
            return;
        }
        EUISell type = (EUISell)(byte)(m_Activity_Type == EActivityType.AtkCity ? 7 : 10);
        Singleton<Mall>.Inst.Send_UIConsume(type, 1, price); 
    }

    public void SendASChallenge()
    {
        Send_8_10_SetTeam();
    }

    void SetTeamAy()
    {
        UInt32 tempID = m_CurTeamAy[0];
        UInt32 leaderID = m_CurTeamAy[m_LeaderIndex];

        m_CurTeamAy[0] = leaderID;
        m_CurTeamAy[m_LeaderIndex] = tempID;
    }

    public void Send_8_10_SetTeam()
    {
        SetTeamAy();
        byte deployType = (byte)((byte)m_Type + 1);
        if (m_Type == EStageInfoType.MergeInfo)
            deployType = 1;
        Packet packet = Packet.GetTemp();
        packet.Add(deployType);
        for (int i = 0; i < 3; i++)
        {
            packet.Add(m_CurTeamAy[i]);
        }
        ClientSocket.Send(8, 10, packet);
    }

    public void GoAStage()
    {
        m_3DRoot.SetActive(false);
        Singleton<Stage>.Inst.ChangeStage(Singleton<Role>.Inst.m_CurPuzzleID, 0, m_Activity_Type);
        CoroutineMgr.StartCoroutineEx(Main.ToGame(EOtherTeamIndex.Non));
        Singleton<Stage>.Inst.ShowChangeScene(EStaticScene.World, true, true);

        if (m_Activity_Type == EActivityType.BattleWL)
            BattleManager.EnterStage(Singleton<Role>.Inst.m_CurPuzzleID, Extension.GetLeaveStageProtocol(Singleton<Role>.Inst.m_CurPuzzleID), EVerifier.Client, 1);
        else
            BattleManager.EnterStage(Singleton<Role>.Inst.m_CurPuzzleID, Extension.GetLeaveStageProtocol(Singleton<Role>.Inst.m_CurPuzzleID), EVerifier.Client, 3);

        if (m_Type == EStageInfoType.Activity)
        {
            WarriorSaveData warrior;
            for (int i = 0; i < 3; i++)
            {
                if (Singleton<Role>.Inst.m_WarriorInfoAy[i] == null)
                    Singleton<Role>.Inst.m_WarriorInfoAy[i] = new InfoTmpData();

                warrior = Singleton<Warrior>.Inst.GetWarriorByID((UInt16)m_CurTeamAy[i]);
                Singleton<Role>.Inst.m_WarriorInfoAy[i].SetData(warrior.npcId, warrior.level, warrior.exp, warrior.star);
            }

            if (Singleton<Role>.Inst.m_PlayerInfo == null)
                Singleton<Role>.Inst.m_PlayerInfo = new InfoTmpData();

            Singleton<Role>.Inst.m_PlayerInfo.SetData(0, Singleton<Role>.Inst.roleData.level, Singleton<Role>.Inst.roleData.exp, 0);

        }
    }

    void CheckASDialog(EActivityType iType = EActivityType.None)
    {
        int iD = 0;
        UInt16 dialogueIndex = 0;
        switch (iType)
        {
            case EActivityType.AtkCity:
                iD = 1201;
                dialogueIndex = 30001;
                break;
            case EActivityType.BattleWL:
                iD = 1202;
                dialogueIndex = 30005;
                break;
        }

        if (iD != 0)
        {
            if (Singleton<Role>.Inst.GetRDBFlag(iD) == false)
            {
                UIs.OpenUI<UIDialog>(new object[] { dialogueIndex, 0u, new UIDialog.UIDialogCallback(Callback_Dialog), false });
                Singleton<Role>.Inst.SetRDBFlag(iD, true);
                m_3DRoot.SetActive(false);
            }
        }
        else
        {
            Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, 3, (ushort)m_Type);
        }
    }

    void Callback_Dialog()
    {
        m_3DRoot.SetActive(true);
        Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, 3, (ushort)m_Type);
    }
    #region onClick_Activity
    public void OnClick_AS_Quick()
    {
        if (!Singleton<ActivityRedDot>.Inst.IsActivityOpen(Singleton<Data>.Inst.m_DactivityData[(byte)m_Type]))
        {
            UIs.AddCenterMessage(Text.Get(550121));
            OnClick_Close();
            return;
        }

        byte index = (byte)(m_Type - 1);

        if (Singleton<Role>.Inst.m_ASDataAy[index].m_Level_Cur >= Singleton<Role>.Inst.m_ASDataAy[index].m_Level_History)
        {
            UIs.AddCenterMessage(Text.Get(550009));
            return;
        }

        Packet packet = Packet.GetTemp();

        if (m_Activity_Type == EActivityType.AtkCity)
            ClientSocket.Send(20, 63, packet);
        else if (m_Activity_Type == EActivityType.BattleWL)
            ClientSocket.Send(20, 68, packet);
    }

    public void OnClick_AS_Finish()
    {
        byte index = (byte)(m_Type - 1);
        UInt16 needVipLv = NeedVipLv(index);

        if (Singleton<Role>.Inst.roleData.vip >= needVipLv)
        {
            uint price = GetASAQuickFinishPrice(m_Type);
            string infoText = string.Format(Text.Get(550031), price);
            UIs.OpenUI<UICheckBox>(new object[] {
                Text.Get(550010), 
                infoText,
                Text.Get(111),
                Text.Get(112), 
                string.Empty, 
                new UICheckBox.CheckCallback(Callback_QuickFinish),
                price});
            return;
        }
        UIs.OpenUI<UICheckBox>(new object[] {
            Text.Get(550005),
            string.Format(Text.Get(550006), needVipLv),
            Text.Get(139),
            Text.Get(112),
            string.Empty,
            new UICheckBox.CheckCallback(Callback_NeedVipLv),
            null,
            null});
    }

    public void Callback_QuickFinish(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (iResult)
        {
            case UICheckBox.ECheckResult.True:
                uint price = GetASAQuickFinishPrice(m_Type);
                if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, price))
                {
                    break;
                }
                EUISell type = EUISell.AC_ResetCount;
                if (m_Activity_Type == EActivityType.AtkCity)
                    type = EUISell.AC_QuickFinish;
                else if (m_Activity_Type == EActivityType.BattleWL)
                    type = EUISell.BWL_QuickFinish;
                Singleton<Mall>.Inst.Send_UIConsume(type, 1, price);
                break;
            case UICheckBox.ECheckResult.False:
                break;
            case UICheckBox.ECheckResult.Cancel:
                break;
        }
    }

    public void OnClick_AS_Reset()
    {
        if (m_IsOpenWord)
            return;
        if (!Singleton<ActivityRedDot>.Inst.IsActivityOpen(Singleton<Data>.Inst.m_DactivityData[(byte)m_Type]))
        {
            UIs.AddCenterMessage(Text.Get(550121));
            OnClick_Close();
            return;
        }

        byte index = (byte)(m_Type - 1);
        if (Singleton<Role>.Inst.m_CurPuzzleID == AS_PUZZLE_STARTID)
        {
            UIs.AddCenterMessage(Text.Get(550016));
            return;
        }

        uint price = GetASAResetCountPrice();

        if (Singleton<Role>.Inst.m_ASDataAy[index].m_ResetCount == m_FreeResetCount)
        {
            Byte needVipLv = NeedVipLv(index);

            if (Singleton<Role>.Inst.roleData.vip >= needVipLv)
            {
                string infoText = string.Format(Text.Get(550008), price);
                EUISell type = EUISell.None;
                byte j = 0;
                if (m_Activity_Type == EActivityType.AtkCity)
                {
                    type = EUISell.AC_ResetCount;
                    j = 0;
                }
                else if (m_Activity_Type == EActivityType.BattleWL)
                {
                    type = EUISell.BWL_ResetCount;
                    j = 1;
                }

                int maxCount = Singleton<Data>.Inst.vipData[Singleton<Role>.Inst.roleData.vip].eventExtraCount[j];

                byte nextNeedVipLv = NextVipLv(index);
                int nextmaxCount = Singleton<Data>.Inst.vipData[(UInt16)nextNeedVipLv].eventExtraCount[j];
                int buyCount = Singleton<Mall>.Inst.uiConsumer[type].count;
                if (buyCount < maxCount)
                {
                    string boxMsg = string.Format(Text.Get(550021), maxCount - buyCount, maxCount);
                    UIs.OpenUI<UICheckBox>(new object[] { 
                        Text.Get(550005), 
                        infoText, 
                        Text.Get(111),
                        Text.Get(112), 
                        string.Empty, 
                        new UICheckBox.CheckCallback(Callback_ASReset),
                        price,
                        boxMsg});
                    return;
                }
                else if(buyCount <= nextmaxCount)
                {
                    UIs.OpenUI<UICheckBox>(new object[] {
                        Text.Get(550005),
                        string.Format(Text.Get(550006), nextNeedVipLv),
                        Text.Get(139),
                        Text.Get(112),
                        string.Empty,
                        new UICheckBox.CheckCallback(Callback_NeedVipLv),
                        null,
                        null});
                    return;
                }
            }
            else
            {
                UIs.OpenUI<UICheckBox>(new object[] {
                    Text.Get(550005),
                    string.Format(Text.Get(550006), needVipLv),
                    Text.Get(139),
                    Text.Get(112),
                    string.Empty,
                    new UICheckBox.CheckCallback(Callback_NeedVipLv),
                    null,
                    null});
                return;
            }
        }

        switch (m_Activity_Type)
        {
            case EActivityType.AtkCity:
                ClientSocket.Send(20, 64, Packet.GetTemp());
                break;
            case EActivityType.BattleWL:
                ClientSocket.Send(20, 69, Packet.GetTemp());
                break;
        }
    }

    public void Callback_ASReset(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (iResult)
        {
            case UICheckBox.ECheckResult.True:
                if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, (uint)iParam))
                {
                    break;
                }
                EUISell type = EUISell.AC_ResetCount;
                if (m_Activity_Type == EActivityType.AtkCity)
                    type = EUISell.AC_ResetCount;
                else if (m_Activity_Type == EActivityType.BattleWL)
                    type = EUISell.BWL_ResetCount;
                Singleton<Mall>.Inst.Send_UIConsume(type, 1, (uint)iParam);
                break;
            case UICheckBox.ECheckResult.False:
                break;
            case UICheckBox.ECheckResult.Cancel:
                break;
        }
    }  

    public void Callback_NeedVipLv(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (iResult)
        {
            case UICheckBox.ECheckResult.True:
                UIs.OpenUI<UIDeposit>();
                break;
            case UICheckBox.ECheckResult.False:
                break;
            case UICheckBox.ECheckResult.Cancel:
                break;
        }
    }
    #endregion
    protected override bool OnCloseUI(object[] paramList)
    {
        for (int i = 0; i < 3; i++)
        {
            m_FireHeroAy[i].DestoryEff();
            m_TeamHeroAy[i].DestoryEff();
        }
        m_FriendHero.DestoryEff();

        CancelInvoke();

        m_3DModle_Player.SetActive(false);
        m_3DModle_Npc.SetActive(false);

        #region MergeQuit && ActivityQuit
        if (m_IsColse == true)
        {
            m_IsColse = false;
            if(m_IsLeaderSW == true)
            {
                m_IsLeaderSW = false;
                Send_8_10_SetTeam();
            }
        }
	    #endregion
        m_HelpFriend.Clear();

        UIs.OpenUI<UIChat>();

        m_IsSaveIntoUI = true;
        m_TimeCountfloat = 1f;
        for (byte i = (byte)ERandomEventType.Boss; i <= (byte)ERandomEventType.Zaku; ++i)
        {
            WorldBtnShowLight(Singleton<WorldMap>.Inst.Query_IsRandomEventOpen((ERandomEventType)i), (i - 2));
        }

        return base.OnCloseUI(paramList);
        
    }

    #region MergeQuit && ActivityQuit
    public void OnClick_Close()
    {
        m_IsColse = true;
        UIs.CloseUI<UIStageInfo>();
    }

    public EActivityType GetActivityType()
    {
        return m_Activity_Type;
    }

    public EStageInfoType GetOpenType()
    {
        return m_Type;
    }

    public void On3DDragStart()
    {
        m_IsDrag3DObj = true;
        m_StartPos = Input.mousePosition;        
    }

    public void On3DDrag()
    {
        float temp = m_StartPos.x - Input.mousePosition.x;
        if (temp > 0)
        {
            m_RotateValue = -1f;
            temp = -50f;
        }
        else if (temp < 0)
        {
            m_RotateValue = 1f;
            temp = 50f;
        }
        else
            temp = 0f;

        m_3DObj.Rotate(new Vector3(0, temp * Time.deltaTime, 0));
        m_StartPos = Input.mousePosition;
    }

    public void On3DDragEnd()
    {
        m_IsDrag3DObj = false;
        m_StartPos = Vector3.zero;
    }
    #endregion

    UInt16 m_TerasureStageID;
    float m_RotateValue = 1f;

    public void OnClick_Treasure()
    {
        StageData data;
        if (Singleton<Data>.Inst.stageData.TryGetValue(m_TerasureStageID, out data))
        {
            if (m_Type == EStageInfoType.Activity)
            {
                int rewardCount = 0;
                for (int i = 0; i < data.m_ArrayTresureInfo.Length; i++)
                {
                    if (data.m_ArrayTresureInfo[i].m_ID != 0)
                        rewardCount++;
                }

                RewardData[] rewards = new RewardData[rewardCount];
                for (int i = 0; i < rewardCount; i++)
                {
                    rewards[i] = new RewardData(EReward.Item, data.m_ArrayTresureInfo[i].m_ID, data.m_ArrayTresureInfo[i].m_Count);
                }

                UIs.OpenUI<UIObtain>(new object[] {
                    rewards,
                    UIObtain.EIntent.ViewReward,
                    UIObtain.ELimitKind.None,
                    UIObtain.EBonusKind.None,
                    Text.Get(550119),
                    Text.Get(550120),
                    new UIObtain.CloseButtonCallback(CallBack_ShowLuckyBag)});
                m_3DRoot.SetActive(false);
                return;
            }

            UInt16 itemID = (UInt16)data.m_ArrayTresureInfo[0].m_ID;
            ItemData itemData;
            LuckyBagData luckyBagData;
            if (Singleton<Data>.Inst.itemData.TryGetValue(itemID, out itemData) && Singleton<Data>.Inst.luckyBagData.TryGetValue(itemData.effects[0].kind, out luckyBagData))
            {
                UIs.OpenUI<UIObtain>(new object[] {
                    luckyBagData.rewards,
                    UIObtain.EIntent.ViewReward,
                    UIObtain.ELimitKind.None,
                    UIObtain.EBonusKind.None,
                    Text.Get(550119),
                    Text.Get(550120),
                    new UIObtain.CloseButtonCallback(CallBack_ShowLuckyBag)});
                m_3DRoot.SetActive(false);
            }
        }
    }

    void CallBack_ShowLuckyBag(object[] iParam)
    {
        m_3DRoot.SetActive(true);
    }

    public void RookieGuideTeammate()
    {
        OnClick_FriendFrame(null);
    }

    void FireSect(ESect ieKind, int iIndex = 0)
    {
        bool isSw = (byte)ieKind > 0 ? true : false;
        m_FireSectPicName[iIndex].SetActive(isSw);
        m_FireSectName[iIndex].SetActive(isSw);

        if (isSw == false)
            return;

        m_FireSectPicName[iIndex].spriteName = m_SectPicName[(byte)ieKind - 1];
        m_FireSectName[iIndex].text = Text.Get(m_SectStrID[(byte)ieKind - 1]);
    }
    #region WorldRandomEvent
    void WorldTime(WorldRandomEventData iRandomEventData, int iIndex = 0)
    {
        if (iRandomEventData == null)
            return;

        m_RandomEventData[iIndex] = iRandomEventData;

        TimeSpan ts = iRandomEventData.GetTimeSpan();
        if (ts.TotalSeconds > 0)
        {
            string t = string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
            m_WorldLabelArray[iIndex].text = t;
        }
    }

    public string WorldTimeStr(ERandomEventType iEventType)
    {
        int index = (int)iEventType - 2;
        if (m_RandomEventData[index] == null)
        {
            D.LogError("資料錯誤");
            return "Error";
        }

        var data = m_RandomEventData[index];
        TimeSpan ts = data.GetTimeSpan();
        if (ts.TotalSeconds > 0)
        {
            string t = string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
            return t;
        }
        else
            return string.Empty;
    }

    void WorldBtnShowLight(bool iIsOpen = false, int iIndex = 0)
    {
        Color color = iIsOpen ? EventButtonColor_Open : EventButtonColor_Close;
        if (m_WorldBtnPic[iIndex].color != color || m_IsSaveIntoUI)
        {
            m_WorldBtnPic[iIndex].color = color;
            m_WorldObjArray[iIndex].GetComponent<UIButton>().SetButtonColor(color, color, color, color);
            RingEffect(m_WorldBtnPic[iIndex].transform, iIsOpen);
            m_WorldLabelArray[iIndex].SetActive(iIsOpen);
        }
    }

    void RingEffect(Transform iTransform, bool iIsSW = false)
    {
        if (iIsSW)
            Effect.Play(5108, true, 5, iTransform, new Vector3(0, 0, 0));
        else
            Effect.Stop(5108, iTransform);
    }

    public void Click_WorldBtn(GameObject iObj)
    {
        int index = -1;
        for (byte i = 0; i < m_WorldObjArray.Length; i++)
        {
            if (iObj == m_WorldObjArray[i]) { index = i; break; }
        }

        if (index >= 0 && Singleton<WorldMap>.Inst.Query_IsRandomEventOpen((ERandomEventType)(index + 2)))
        {
            UIs.OpenUI<UIWorldRandomEventInfo>(new object[] { m_RandomEventData[index], EWorldBossOpenUIType.StageInfo });
            D.Log(index);
        }
        else
        {
            UIs.AddCenterMessage(Text.Get(310504));
        }
    }

    public void UpdateWorldMapInfo()
    {
        Singleton<WorldMapFunction>.Inst.Show_NewRandomEventMessage();
    }

    [SerializeField]
    UILabel[] m_WorldLabelArray;
    [SerializeField]
    GameObject[] m_WorldObjArray;
    [SerializeField]
    UISprite[] m_WorldBtnPic;
    WorldRandomEventData[] m_RandomEventData = new WorldRandomEventData[3];

    bool[] m_IsObjStatus;
    GameObject[] m_SaveChildObj;
    bool m_IsOpenWord;
    /// <summary>
    /// 當按下3D按鈕時。偵彈窗啟動
    /// </summary>
    /// <param name="iIsObjSW"></param>
    public void WorldStageInfoStack(bool iIsObjSW)
    {
        m_IsSaveIntoUI = iIsObjSW;
        m_IsOpenWord = !iIsObjSW;
        //重置object開關紀錄陣列      
        if (m_IsObjStatus == null)
        {
            m_SaveChildObj = new GameObject[transform.childCount];
            m_IsObjStatus = new bool[m_SaveChildObj.Length];
        }
        //計算關閉前的object開關
        if (iIsObjSW == false)
        {
            for (byte i = 0; i < m_IsObjStatus.Length; i++)
            {
                m_SaveChildObj[i] = transform.GetChild(i).gameObject;
                m_IsObjStatus[i] = m_SaveChildObj[i].activeSelf;
            }
        }
        //對object做設定
        if (m_SaveChildObj != null)
        {
            for (byte i = 0; i < m_SaveChildObj.Length; i++)
            {
                {
                    m_SaveChildObj[i].SetActive(iIsObjSW && m_IsObjStatus[i]);
                }
            }
        }
    }
    #endregion

    #region MergeHelpFriend
    [SerializeField]
    UILabel m_HelpHeroName;
    [SerializeField]
    UILabel m_HelpHeroType;

    private void ShowHeroState(byte iHeroID, byte iStar)
    {
        m_HelpHeroName.text = string.Empty;
        m_HelpHeroType.text = string.Empty;

        if (!Singleton<Data>.Inst.m_HeroData.ContainsKey((byte)iHeroID))
        {
            D.Log("俠客ID有誤");
            return;
        }

        var heroData = Singleton<Data>.Inst.m_HeroData[(byte)iHeroID];

        string heroName = Text.Get(heroData.NameStrIndex);
        UInt32 kind = heroData.KindStrIndex;
        string heroKind = Text.Get(Consts.HeroTypeOneWord[kind - Consts.HeroFeatureStrIndex[(int)EHeroFeatureKind.Kind]]);

        m_HelpHeroType.text = heroKind;
        m_HelpHeroName.text = heroName;
        if (kind - Consts.HeroFeatureStrIndex[(int)EHeroFeatureKind.Kind] < 0 || kind - Consts.HeroFeatureStrIndex[(int)EHeroFeatureKind.Kind] >= Consts.HeroKindColor.Length)
        {
            D.LogWarning("顏色有調整");
            return;
        }

	    m_HelpHeroType.color = Consts.HeroKindColor[(int)(kind - Consts.HeroFeatureStrIndex[(int)EHeroFeatureKind.Kind])];
        if (iStar <= 1)
            m_HelpHeroName.color = Color.white;
        else
            m_HelpHeroName.color = Consts.Unity_Rare_ColorAy[(int)iStar];
    }

    public void ReSetHelpHeroData()
    {
        Singleton<F_TEAMData>.Inst.CheckHelp(Callback_CheckHelpFriend);
    }

    public class HelpFriend
    {
        public byte m_Index;
        public FriendSaveData m_Data;
        public bool m_IsJoin;
        public byte m_HeroID;
        public HelpFriend()
        {

        }

        public void Set(byte iIndex, FriendSaveData iData, bool iIsJoin)
        {
            m_Index = iIndex;
            m_Data = iData;
            m_IsJoin = iIsJoin;
            m_HeroID = iData.LeaderHero[0].HeroID;
        }

        public void Clear()
        {
            m_Index = 0;
            m_Data = null;
            m_IsJoin = false;
        }
    }
    #endregion
}
