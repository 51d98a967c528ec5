/*
 * Runs the game's tutorial lessons: it decides when a lesson from the guide data table may start,
 * shows it through the UIRookieGuide screen, moves it on when the player dismisses it and reports
 * each finished lesson to the server as a flag. SearchTriggerLesson looks up candidate lessons in
 * a cache that RefreshLessonCacheArrays builds. Each candidate goes through CheckTriggerLesson and
 * LessonConditionCheck. Lessons numbered up to ESpecailLessonID.Max then go to
 * SpecialLessonHandel, which does the UI work for that lesson and chains to its NextLessonID.
 * OnPressAnyKey handles dismissal, and RcvFlagChage closes the current lesson once its flag
 * arrives. All of these share m_CurrentLessonData, the trigger cache and the battle AI flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class RookieGuideMgr : Singleton<RookieGuideMgr> 
{
    //cach檢查必要條件語系
    private struct LessonInfo
    {
        /// <summary>
        /// One cached trigger candidate. RefreshLessonCacheArrays fills it with the lesson id and
        /// its first condition's two values, both narrowed to byte by a cast; SearchTriggerLesson
        /// reads the LessonID from it.
        /// </summary>
        public ushort LessonID;
        public byte SubCondition1;
        public byte SubCondition2;
    }

    /// <summary>
    /// Lessons that have their own handling in SpecialLessonHandel. Ushort lesson ids are cast
    /// straight to this enum and back, so each value must equal the LessonID key of its row in the
    /// guide data table.
    /// </summary>
    public enum ESpecailLessonID : ushort
    {
        None = 0,

        Battle1_01 = 1,    //第一戰鬥01教學
        Battle1_02 = 2,    //第一戰鬥02教學
        Battle1_03 = 3,    //第一戰鬥03教學
        Stage1_01 = 4,     //第一關卡01教學
        Stage1_02 = 5,     //第一關卡02教學
        Stage1_03 = 6,     //第一關卡03教學
        Stage1_04 = 7,     //第一關卡04教學
        Stage1_05 = 8,     //第一關卡05教學
        Stage1_06 = 9,     //第一關卡06教學
        TeamEdit_01 = 10,   //隊伍編輯01教學
        TeamEdit_02 = 11,   //隊伍編輯02教學
        TeamEdit_03 = 12,   //隊伍編輯03教學
        TeamEdit_04 = 13,   //隊伍編輯04教學
        TeamEdit_05 = 14,   //隊伍編輯05教學
        TeamEdit_06 = 15,   //隊伍編輯06教學
        TeamEdit_07 = 16,   //隊伍編輯07教學
        TeamEdit_08 = 17,   //隊伍編輯08教學
        TeamEdit_09 = 18,   //隊伍編輯09教學
        TeamEdit_10 = 19,   //隊伍編輯10教學
        RookieMission_01 = 20,//新手任務教學01
        RookieMission_02 = 21,//新手任務教學02
        Stage02_01 = 22,    //第二關卡01教學
        Stage02_02 = 23,    //第二關卡02教學
        HeroSkill_01 = 24,   //英雄技能01教學
        HeroSkill_02 = 25,   //英雄技能02教學
        HeroSkill_03 = 26,   //英雄技能03教學
        HeroSkill_04 = 27,   //英雄技能04教學
        HeroSkill_05 = 28,   //英雄技能05教學
        Stage03_01 = 29,    //第三關卡01教學
        Stage03_02 = 30,    //第三關卡02教學
        HeroEquip_01 = 31,   //英雄裝備01教學
        HeroEquip_02 = 32,   //英雄裝備02教學
        HeroEquip_03 = 33,   //英雄裝備03教學
        HeroEquip_04 = 34,   //英雄裝備04教學
        HeroEquip_05 = 35,   //英雄裝備05教學
        HeroEquip_06 = 36,   //英雄裝備06教學
        HeroEquip_07 = 37,   //英雄裝備07教學
        HeroEquip_08 = 38,   //英雄裝備08教學
        Stage06_01 = 39,    //第六關卡01教學
        Stage06_02 = 40,    //第六關卡02教學
        Activty_01 = 41,     //活動01教學
        Activty_02 = 42,     //活動02教學
        Activty_03 = 43,     //活動03教學
        Stage08_01 = 44,    //第八關卡01教學
        Stage08_02 = 45,    //第八關卡02教學
        DailyMission_01 = 46,//每日必做01教學
        DailyMission_02 = 47,//每日必做02教學
        DailyMission_03 = 48,//每日必做03教學
        DailyMission_04 = 49,//每日必做04教學
        HeroInvite1_01 = 50, //邀請武俠1-1教學
        HeroInvite1_02 = 51, //邀請武俠1-2教學
        HeroInvite1_03 = 52, //邀請武俠1-3教學
        HeroInvite1_04 = 53, //邀請武俠1-4教學
        LevelTo11_01 = 54,   //到達等級11教學
        LevelTo11_02 = 55,   //到達等級11教學
        HardStage1_01 = 56,  //會員關卡1-1教學
        HardStage1_02 = 57,  //會員關卡1-2教學
        HardStage1_03 = 58,  //會員關卡1-3教學
        HardStage1_04 = 59,  //會員關卡1-4教學
        HardStage1_05 = 60,  //會員關卡1-5教學
        MysteryScroll_01 = 61, //神秘卷軸類寶箱教學1-2(權杖)
        MysteryScroll_02 = 62, //神秘卷軸類寶箱教學2-1(鑰匙)
        MysteryScroll_03 = 63, //神秘卷軸類寶箱教學3-1(開啟寶箱)
        LevelTo14_01 = 64,   //到達等級14教學
        LevelTo14_02 = 65,   //到達等級14教學
        Arena_01 = 66,       //多人戰場01教學
        Arena_02 = 67,       //多人戰場02教學
        Arena_03 = 68,       //多人戰場03教學
        Arena_04 = 69,       //多人戰場04教學
        Arena_05 = 70,       //多人戰場05教學
        Arena_06 = 71,       //多人戰場06教學
        Arena_07 = 72,       //多人戰場07教學
        Connection_01 = 73,  //緣分01教學
        Connection_02 = 74,  //緣分02教學
        Connection_03 = 75,  //緣分03教學
        Connection_04 = 76,  //緣分04教學
        Connection_05 = 77,  //緣分05教學
        LevelTo15_01 = 78,   //到達等級15教學
        LevelTo15_02 = 79,   //到達等級15教學
        Guild_01 = 80,       //行會01教學
        Guild_02 = 81,       //行會02教學
        ExpPill_01 = 82,     //經驗丹01教學
        ExpPill_02 = 83,     //經驗丹02教學
        ExpPill_03 = 84,     //經驗丹03教學
        ExpPill_04 = 85,     //經驗丹04教學
        LevelTo16_01 = 86,   //到達等級16教學
        LevelTo16_02 = 87,   //到達等級16教學
        Indiana_01 = 88,     //奇珍活動1教學
        Indiana_02 = 89,     //奇珍活動2教學
        Indiana_03 = 90,     //奇珍活動3教學
        Indiana_04 = 91,     //奇珍活動4教學
        Indiana_05 = 92,     //奇珍活動5教學
        Indiana_06 = 93,     //奇珍活動6教學
        LevelTo18_01 = 94,   //到達等級18教學
        LevelTo18_02 = 95,   //到達等級18教學
        EquipGem_01 = 96,    //鑲寶石01教學
        EquipGem_02 = 97,    //鑲寶石02教學
        EquipGem_03 = 98,    //鑲寶石03教學
        EquipGem_04 = 99,    //鑲寶石04教學
        Stage28_01 = 100,     //活動關卡28-1教學
        Stage28_02 = 101,     //活動關卡28-2教學
        HeroInvite2_01 = 102, //邀請武俠2-1教學
        HeroInvite2_02 = 103, //邀請武俠2-2教學
        HeroInvite2_03 = 104, //邀請武俠2-3教學
        HeroInvite2_04 = 105, //邀請武俠2-4教學
        LevelTo22_01 = 106,   //到達等級22教學
        LevelTo22_02 = 107,   //到達等級22教學
        Sophisticated_01 = 108,//洗練1教學
        Sophisticated_02 = 109,//洗練2教學
        Sophisticated_03 = 110,//洗練3教學
        Sophisticated_04 = 111,//洗練4教學
        LevelTo23_01 = 112,   //到達等級23教學
        LevelTo23_02 = 113,   //到達等級23教學
        ZhenwuTrial_01 = 114, //真武試煉1教學
        ZhenwuTrial_02 = 115, //真武試煉2教學
        ZhenwuTrial_03 = 116, //真武試煉3教學
        GameZone_01 = 117,    //活動1教學
        GameZone_02 = 118,    //活動2教學
        GameZone_03 = 119,    //活動3教學
        GameZone_04 = 120,    //活動4教學
        Enchanting_01 = 121,  //附魔1教學
        Enchanting_02 = 122,  //附魔2教學
        Enchanting_03 = 123,  //附魔3教學
        Stage52_01 = 124,     //第五十二關卡01教學
        Stage52_02 = 125,     //第五十二關卡02教學
        Alchemy_01 = 126,     //煉丹1教學
        Alchemy_02 = 127,     //煉丹2教學
        Alchemy_03 = 128,     //煉丹3教學
        Alchemy_04 = 129,     //煉丹4教學
        Expedition_01 = 130,  //遠征 1教學
        Expedition_02 = 131,  //遠征 2教學
        Expedition_03 = 132,  //遠征 3教學
        Expedition_04 = 133,  //遠征 4教學
        Expedition_05 = 134,  //遠征 5教學
        Transport_01 = 135,	  //押鏢 1教學
        Transport_02 = 136,	  //押鏢 2教學
        Transport_03 = 137,	  //押鏢 3教學
        Transport_04 = 138,	  //押鏢 4教學
        Transport_05 = 139,	  //押鏢 5教學
        RealTimePVP_01 = 140,   //华山論劍1教學
        RealTimePVP_02 = 141,   //华山論劍2教學
        RealTimePVP_03 = 142,   //华山論劍3教學
        RealTimePVP_04 = 143,   //华山論劍4教學

        /// <summary>
        /// IsSpecialLesson uses this as an upper bound. Any table lesson whose id is 600 or less
        /// counts as special, including ids with no case in SpecialLessonHandel, which then fall to
        /// its default branch.
        /// </summary>
        Max = 600,
    }

    /// <summary>
    /// Tells SpecialLessonHandel which stage of a lesson is calling it. Each stage starts with its
    /// own default decision and has its own follow-up after the switch.
    /// </summary>
    public enum ESpecialHandelKind : byte
    {
        /// <summary>
        /// CheckTriggerLesson passes this when the lesson is triggered on its own, not as the
        /// current lesson's NextLessonID. iDecided starts false, so a case must set it for the
        /// lesson to start.
        /// </summary>
        Entry = 0,
        /// <summary>
        /// OnPressAnyKey passes this when the player dismisses the guide. iDecided starts false;
        /// when a case sets it, the lesson's NextLessonID starts, or the lesson's flag is sent if
        /// that row is missing.
        /// </summary>
        PressAnyKey = 1,
        /// <summary>
        /// CheckTriggerLesson passes this when the lesson is the current lesson's NextLessonID.
        /// iDecided starts true, so the lesson starts unless a case clears it or gives a skip
        /// reason.
        /// </summary>
        Continue = 2,
        /// <summary>
        /// RcvFlagChage passes this after the lesson's flag has arrived and the guide UI has
        /// already closed. Cases use it only for clean-up UI actions, and nothing starts after it.
        /// </summary>
        Complete = 3
    }

    //觸發條件 ERGCheckKind (0:None 1:UI 2:Flag 3:Hero 4:Level 5:Mission)
    private Dictionary<ERGCheckKind, Dictionary<ushort, List<LessonInfo>>> m_CacheLesson;

    /// <summary>
    /// Table row of the lesson now on screen. LessonStart fills it by looking up the lesson, and
    /// LessonComplete replaces it with a new instance. IsInLesson, CurrentLessonID, the relay test
    /// in CheckTriggerLesson and the flag match in RcvFlagChage all read this field.
    /// </summary>
    private RookieGuideDataType m_CurrentLessonData;

    //戰鬥需要暫停
    private bool m_NeedStopBattleAI;
    /// <summary>
    /// SwitchBattleAI sets this; it stays true from the call that turns battle AI off until the
    /// call that turns it back on.
    /// </summary>
    public bool IsNeedStopBattleAI { get { return m_NeedStopBattleAI; } }
    //顯示虛擬搖桿
    private bool m_NeedJoyStick;
    public bool IsNeedJoyStick { get { return m_NeedJoyStick; } }
    //戰鬥角色不能自動移動
    private bool m_LockPositionMove;
    public bool IsLockPositionMove { get { return m_LockPositionMove; } }
    //戰鬥角色不能任何操作
    private bool m_LockBattleControl;
    public bool IsLockBattleControl { get { return m_LockBattleControl; } }

    //收到背包item道具
    public bool IsRcvBagItem;

    //戰鬥前狀態
    private bool m_PreAutoBattle;

    //正在新手引導中
    public bool IsInLesson
    {
        // The lesson id stored in the current row is the only sign of an active lesson, so id 0
        // cannot stand for a real lesson.
        get { return (m_CurrentLessonData.LessonID != 0); }
    }

    //正在進行的教學教學ID
    public ushort CurrentLessonID
    {
        get { return m_CurrentLessonData.LessonID; }
    }

    /// <summary>
    /// Singleton setup hook. It creates the empty trigger cache and current-lesson row and clears
    /// the battle and bag flags. SearchTriggerLesson finds nothing until RefreshLessonCacheArrays
    /// has filled the cache.
    /// </summary>
    protected override void Init()
    {
        m_CacheLesson = new Dictionary<ERGCheckKind, Dictionary<ushort, List<LessonInfo>>>();
        m_CurrentLessonData = new RookieGuideDataType();
        m_NeedStopBattleAI = false;
        m_NeedJoyStick = false;
        m_LockPositionMove = false;
        IsRcvBagItem = false;
    }

    //是否是後續關卡
    public bool IsRelayStepLesson(ushort iLessonID)
    {
        // A lesson is a relay step when the table row whose id is one lower exists and names it as
        // NextLessonID. For example, 21 is a relay step if row 20 has NextLessonID 21. A row that
        // chains to an id further away does not make its target a relay step.
        RookieGuideDataType tData;
        if (Singleton<Data>.Inst.m_RookieGuideData.TryGetValue(iLessonID, out tData))
        {
            // The lookup uses the row's own LessonID. For 0 the ushort cast wraps the -1 to 65535.
            if (Singleton<Data>.Inst.m_RookieGuideData.ContainsKey((ushort)(tData.LessonID - 1)))
            {
                if (Singleton<Data>.Inst.m_RookieGuideData[(ushort)(tData.LessonID - 1)].NextLessonID == iLessonID)
                {
                    return true;
                }
            }
        }
        return false;
    }

    //教學是否已經完成
    public bool IsCompleteLesson(ushort iLessonID)
    {
        // Unknown lesson ids count as not complete.
        if (Singleton<Data>.Inst.m_RookieGuideData.ContainsKey(iLessonID))
        {
            //關卡1-1指定到關卡105
            if (Singleton<Data>.Inst.m_RookieGuideData[iLessonID].LessonFlagID == 1261)
            {
                // Rows whose LessonFlagID is 1261 ignore the stored flag. They count as unfinished
                // only while Stage.stageId is 102, and as finished in every other stage.
                if (Singleton<Stage>.Inst.stageId == 102)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            // For every other row, completion is the bit for LessonFlagID in the role's flag byte
            // array. Flag conditions and the stage-1 cases read the same array.
            return Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, Singleton<Data>.Inst.m_RookieGuideData[iLessonID].LessonFlagID);
        }
        return false;
    }

    //教學的觸發條件檢查 例如 iLessonID=SceneName,index 
    public bool LessonConditionCheck(ushort iLessonID, ushort iSubCondition1 = 0, ushort iSubConditon2 = 0)
    {
        // Every condition row of the lesson is evaluated and all of them must pass. A lesson with
        // no conditions passes; an unknown id fails.
        RookieGuideDataType tData;
        if (!Singleton<Data>.Inst.m_RookieGuideData.TryGetValue(iLessonID, out tData))
        {
            return false;
        }

        // Holds one pass result per condition position; the second loop reads them back in the
        // same order.
        bool[] tConditionPass = new bool[3];
        for (int i = 0; i < tData.Condition.Length; i++)
        {
            switch (tData.Condition[i].Kind)
            {
                case ERGCheckKind.RGC_UI:
                    {
                        // UI kind: both values from the caller must equal Value_1 and Value_2
                        // exactly. A row holding 3 and 1 matches only a call with 3 and 1. Callers
                        // that pass the defaults match only rows stored as 0 and 0.
                        tConditionPass[i] = (iSubCondition1 == tData.Condition[i].Value_1 && iSubConditon2 == tData.Condition[i].Value_2);
                        break;
                    }
                case ERGCheckKind.RGC_Flag:
                    {
                        // A Value_2 of 1 requires flag Value_1 to be set; any other Value_2
                        // requires it to be clear.
                        bool tCheckValue = (tData.Condition[i].Value_2 == 1);
                        tConditionPass[i] = Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, tData.Condition[i].Value_1) == tCheckValue;
                        break;
                    }
                case ERGCheckKind.RGC_Hero:
                    {
                        // Same rule for hero ownership: a Value_2 of 1 requires hero Value_1 to be
                        // in the warrior map, and any other value requires it to be absent.
                        bool tCheckValue = (tData.Condition[i].Value_2 == 1);
                        tConditionPass[i] = Singleton<Warrior>.Inst.warriors.ContainsKey(tData.Condition[i].Value_1) == tCheckValue;
                        break;
                    }
                case ERGCheckKind.RGC_Level:
                    {
                        ushort tLevel = tData.Condition[i].Value_1;
                        ushort tCheckValue = tData.Condition[i].Value_2;
                        // A Value_2 of 0 means "at least Value_1" and any other value means "below
                        // Value_1". With Value_1 11 and Value_2 0, level 11 passes and level 10
                        // fails; with Value_2 1 the results swap.
                        tConditionPass[i] = (tCheckValue == 0 ? Singleton<Role>.Inst.roleData.level >= tLevel : Singleton<Role>.Inst.roleData.level < tLevel);
                        break;
                    }
                default:
                    {
                        // Kinds with no rule here, RGC_None among them, pass, so they never block
                        // a lesson.
                        tConditionPass[i] = true;
                        break;
                    }
            }
        }

        for (int i = 0; i < tData.Condition.Length; i++)
        {
            if (!tConditionPass[i])
            {
                return false;
            }
        }
        return true;
    }

    #region 特殊教學
    //特殊教學狀態
    public bool IsSpecialLesson(ushort iLessonID)
    {
        // A lesson is special when its table row exists and the row's LessonID is at most
        // ESpecailLessonID.Max. The test is a range, not membership in the enum.
        if (Singleton<Data>.Inst.m_RookieGuideData.ContainsKey(iLessonID))
        {
            return (Singleton<Data>.Inst.m_RookieGuideData[iLessonID].LessonID <= (ushort)ESpecailLessonID.Max);
        }
        return false;
    }

    //切換AI
    private void SwitchBattleAI(bool iIsOn, bool iPlayerAIOn = false)
    {
        // Switching off first saves the player's auto-battle state so the later switch-on can
        // restore it. iPlayerAIOn therefore only has an effect when switching off. A switch-on
        // with no earlier switch-off restores false, the field's default.
        if (!iIsOn)
        {
            m_PreAutoBattle = Singleton<Stage>.Inst.player.AI.auto;
        }
        else
        {
            iPlayerAIOn = m_PreAutoBattle;
        }

        // Every role that has an AI gets the same auto value; roles without one are skipped.
        foreach (var role in Singleton<Stage>.Inst.roles.Values)
        {
            if (role.AI)
            {
                role.AI.auto = iIsOn;
            }
        }
        // This is written after the loop, so the player's value wins if the player is also among
        // the roles.
        Singleton<Stage>.Inst.player.AI.auto = iPlayerAIOn;
        m_NeedStopBattleAI = !iIsOn;
    }

    //特別教學條件判斷處理
    private void SpecialLessonHandel(ESpecailLessonID iLessonID, ESpecialHandelKind iKind, out bool iDecided, bool iCheckOnly = false)
    {
        // Works through each lesson's stages. The switch does the UI work for iLessonID at stage
        // iKind and adjusts iDecided. The code after the switch then starts this lesson (Entry or
        // Continue), chains to NextLessonID (PressAnyKey), or skips the lesson and sends its flag
        // when a case filled tResonStr. Cases that call LessonComplete and return skip that tail.
        iDecided = false;
        // Continue and Complete start as decided, Entry and PressAnyKey as undecided; cases
        // override this only where they need to.
        if (iKind == ESpecialHandelKind.Continue || iKind == ESpecialHandelKind.Complete)
        {
            iDecided = true;
        }

        RookieGuideDataType tData;
        // For an unknown id the method returns with only the default decision set.
        if (!Singleton<Data>.Inst.m_RookieGuideData.TryGetValue((ushort)iLessonID, out tData))
        {
            return;
        }

        // Read before the switch, so a case that rewrites iLessonID still chains to the next
        // lesson of the lesson it was called for.
        ESpecailLessonID iNextLessonID = ((ESpecailLessonID)tData.NextLessonID);
        // When a case clears this, PressAnyKey hides only the guide's mask instead of all of the
        // guide's components.
        bool tRelayLesson = true;
        // Entry starts with no delay and every other stage waits 0.3 s; a case may add to it.
        float tDelaySec = (iKind == ESpecialHandelKind.Entry ? 0f : 0.3f);
        // A non-empty reason skips the lesson: it is logged, iDecided is cleared and the lesson's
        // flag is sent. tResonFlag selects error-level logging and also sends the mission flag.
        string tResonStr = string.Empty;
        bool tResonFlag = false;

        switch (iLessonID)
        {
            //第一戰鬥幾教學
            case ESpecailLessonID.Battle1_01:
                {
                    // Entry always starts. Dismissal starts the first stage and turns battle AI
                    // off; it does not chain, because iDecided stays false.
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        Singleton<Stage>.Inst.FIRST_Stage_Start();
                        SwitchBattleAI(false);
                    }
                    break;
                }
            // Dismissal turns battle AI back on, restoring the saved player state. It clears
            // tRelayLesson so only the mask is hidden. Nothing chains, because iDecided stays
            // false.
            case ESpecailLessonID.Battle1_02:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        tRelayLesson = false;
                        SwitchBattleAI(true);
                    }
                    break;
                }
            // Reached as a relay, this turns AI off again. On dismissal it clicks a battle UI
            // button from code, restores AI and closes the lesson straight away, skipping the
            // tail.
            case ESpecailLessonID.Battle1_03:
                {
                    if (iKind == ESpecialHandelKind.Continue)//第一次指引
                    {
                        SwitchBattleAI(false);
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)//繼續指引
                    {
                        //第二次指引必要的指定動作
                        if (UIs.GetUI<UIBattle>() != null)
                        {
                            // If the battle UI or the button is missing, only the click is
                            // skipped; restoring AI and closing the lesson still happen.
                            Transform tBtnTrash2 = UIs.GetUI<UIBattle>().FindChild("Panel/HeadFigure/Btn_Trash2");
                            if (tBtnTrash2 != null)
                            {
                                tBtnTrash2.GetComponent<UIButton>().SimulateOnClick();
                            }
                        }

                        SwitchBattleAI(true);
                        LessonComplete();
                        return;
                    }
                    break;
                }
            //第一關卡教學
            case ESpecailLessonID.Stage1_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIRookieMission>() != null)
                        {
                            UIs.GetUI<UIRookieMission>().OnClick_GO(null);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.Stage1_02:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        // Entry is allowed only while role flag 2 is clear. When the flag is set,
                        // the reason string makes the tail skip the lesson and send its flag, and
                        // only a warning is logged.
                        iDecided = (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2) == false); //是否已開啟關卡 1-1
                        if (!iDecided)
                        {
                            tResonStr = "已擁有1-1關卡永標，送完成新手引導1251永標";
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        // Opens the puzzle UI and hides only the mask. iDecided stays false, so
                        // nothing chains from here.
                        UIs.OpenUI<UIPuzzle>(new object[] { true });
                        tRelayLesson = false;
                    }
                    break;
                }
            case ESpecailLessonID.Stage1_03:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        // The current puzzle id is set to 1011 before the stage info opens for the
                        // same id, so the two values match.
                        Singleton<Role>.Inst.m_CurPuzzleID = 1011;
                        UIs.OpenUI<UIStageInfo>(new object[] { EStageInfoType.Puzzle, (ushort)1011 });
                    }
                    break;
                }
            case ESpecailLessonID.Stage1_04:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIStageInfo>() != null)
                        {
                            UIs.GetUI<UIStageInfo>().OnClick_Challenge();
                        }
                    }
                    break;
                }
            case ESpecailLessonID.Stage1_05:
                {
                    // Same two-step pattern as Battle1_03. On dismissal, AI is restored first.
                    // Then the skill of the first scroll-skill button (index 0) is requested
                    // through RoleAction_UseSkill, and the lesson closes straight away.
                    if (iKind == ESpecialHandelKind.Continue)//第一次指引
                    {
                        SwitchBattleAI(false);
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)//繼續指引
                    {
                        SwitchBattleAI(true);

                        //第二次指引必要的指定動作
                        if (UIs.GetUI<UIBattle>() != null)
                        {
                            ActionParas tSkillAct1 = new ActionParas(UIs.GetUI<UIBattle>().m_BtnSrollSkillAy[0].m_SKillID);
                            RoleAction_UseSkill.Inst.AskToDo(null, ref tSkillAct1, ProtocolIndex.UseSkill);
                        }
                        LessonComplete();
                        return;
                    }
                    break;
                }
            case ESpecailLessonID.Stage1_06:
                {
                    // Entry and Continue start the lesson only while flag 2 is set. While it is
                    // clear, the current lesson is closed, the puzzle UI is closed and the method
                    // returns before the tail, so nothing starts.
                    if (iKind == ESpecialHandelKind.Entry || iKind == ESpecialHandelKind.Continue)//指引關卡1.6須先開啟puzzle關卡 輪盤
                    {
                        iDecided = true;

                        if(Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 2) == false)
                        {
                            LessonComplete();
                            if (UIs.GetUI<UIPuzzle>() != null)
                            {
                                UIs.GetUI<UIPuzzle>().OnClick_Close();
                            }
                            return;
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        // Dismissal chains to NextLessonID, or sends the flag if that row is
                        // missing.
                        iDecided = true;
                    }
                    else if (iKind == ESpecialHandelKind.Complete)
                    {
                       // Once the flag has arrived, the puzzle UI is closed.
                       if(UIs.GetUI<UIPuzzle>() != null)
                        {
                            UIs.GetUI<UIPuzzle>().OnClick_Close();
                        }
                    }

                    break;
                }
            //隊伍編輯教學
            case ESpecailLessonID.TeamEdit_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        // Entry requires the rookie-mission UI to be open and to report its
                        // mission complete. Otherwise the lesson neither starts nor is skipped, so
                        // a later trigger can try again.
                        iDecided = (UIs.GetUI<UIRookieMission>() != null && UIs.GetUI<UIRookieMission>().IsMissionComplete);
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIRookieMission>() != null)
                        {
                            UIs.GetUI<UIRookieMission>().OnClick_GO(null);
                        }
                        tRelayLesson = false;//關閉一般指引
                    }
                    break;
                }
            case ESpecailLessonID.TeamEdit_02:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIRookieMission>() != null)
                        {
                            UIs.GetUI<UIRookieMission>().OnClick_GO(null);
                        }
                    }

                    break;
                }
            case ESpecailLessonID.TeamEdit_03:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;
                    }
                    else if (iKind == ESpecialHandelKind.Continue)
                    {
                        // Only when reached as a relay: without the coupon item COUPON_ITEM_ID[1]
                        // in the bag, owning hero 30 rewrites iLessonID so TeamEdit_06 starts
                        // instead. Lacking both the coupon and the hero is logged as an error, and
                        // the lesson is skipped with its mission flag sent.
                        if (!Singleton<Bag>.Inst.IsBagHasItem((ushort)UIGashapon.COUPON_ITEM_ID[1]))
                        {
                            if (Singleton<Warrior>.Inst.warriors.ContainsKey(30))
                            {
                                iLessonID = ESpecailLessonID.TeamEdit_06;
                            }
                            else
                            {
                                tResonStr = "錯誤!!沒有神匠偃、又沒有俠客箱子體驗券!!!";
                                tResonFlag = true;
                            }
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        UIs.OpenUI<UIGashapon>();
                    }
                    break;
                }
            case ESpecailLessonID.TeamEdit_04:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIGashapon>() != null)
                        {
                            UIs.GetUI<UIGashapon>().RookieGuideUseCoupn();
                        }
                    }
                    break;
                }
            case ESpecailLessonID.TeamEdit_05:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        //關閉抽將畫面
                        if (UIs.GetUI<UIGetHero>() != null)
                        {
                            // Closes the hero-result screen and the gacha screen, then chains to
                            // the next lesson.
                            UIs.GetUI<UIGetHero>().RookieGuide_CloseUI();
                        }
                        if (UIs.GetUI<UIGashapon>() != null)
                        {
                            UIs.GetUI<UIGashapon>().RookieGuide_CloseUI();
                        }
                        iDecided = true;
                    }
                    break;
                }
            case ESpecailLessonID.TeamEdit_06:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickTeamHeroInfo();
                        }
                    }
                    break;
                }
            case ESpecailLessonID.TeamEdit_07:
                {
                    if (iKind == ESpecialHandelKind.Continue)
                    {
                        if (UIs.GetUI<UITeam>() != null)
                        {
                            // As a relay, the team UI runs its base guide. On dismissal it runs
                            // its 3D guide and then chains.
                            UIs.GetUI<UITeam>().BaseTeamGuide();
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UITeam>() != null)
                        {
                            UIs.GetUI<UITeam>().First3DGuide();
                        }

                        iDecided = true;
                    }
                    break;
                }
            case ESpecailLessonID.TeamEdit_08:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UITeam>() != null)
                        {
                            UIs.GetUI<UITeam>().TeamGuide();
                        }

                        iDecided = true;
                    }
                    break;
                }
            case ESpecailLessonID.TeamEdit_09:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UITeam>() != null)
                        {
                            UIs.GetUI<UITeam>().TeamFirstGuide();
                        }

                        iDecided = true;
                    }
                    break;
                }
            case ESpecailLessonID.TeamEdit_10:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        // Complete presses OK on the team UI after the flag arrives.
                        iDecided = true;
                    }
                    else if (iKind == ESpecialHandelKind.Complete)
                    {
                        //模擬UITeam.Click_OK
                        if (UIs.GetUI<UITeam>() != null)
                        {
                            UIs.GetUI<UITeam>().Click_OK();
                        }
                    }
                    break;
                }
            //新手任務教學
            case ESpecailLessonID.RookieMission_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = (UIs.GetUI<UIRookieMission>() != null && UIs.GetUI<UIRookieMission>().IsMissionComplete);//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIRookieMission>() != null)
                        {
                            UIs.GetUI<UIRookieMission>().OnClick_GO(null);
                        }
                        tRelayLesson = false;//關閉一般指引
                    }

                    break;
                }
            case ESpecailLessonID.RookieMission_02:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }
                    else if (iKind == ESpecialHandelKind.Complete)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            // Complete refreshes the main UI after the flag arrives.
                            UIs.GetUI<UIMain>().UpdataUI(true, true);
                        }
                    }
                    break;
                }
            //第二關卡教學
            case ESpecailLessonID.Stage02_01:
            //第三關卡教學
            case ESpecailLessonID.Stage03_01:
            //第六關卡教學
            case ESpecailLessonID.Stage06_01:
            //第八關卡教學
            case ESpecailLessonID.Stage08_01:
            //活動關卡28-1教學
            case ESpecailLessonID.Stage28_01:
            //第五十二關卡教學
            case ESpecailLessonID.Stage52_01:
                {
                    // Shared by six stage lessons. Entry starts them; dismissal opens the puzzle
                    // UI and closes the lesson straight away, so nothing chains to the matching
                    // _02 lessons from here.
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        UIs.OpenUI<UIPuzzle>(new object[] { true });
                        LessonComplete();
                        return; //直接結束教學
                    }

                    break;
                }
            case ESpecailLessonID.Stage02_02:
            case ESpecailLessonID.Stage03_02:
            case ESpecailLessonID.Stage06_02:
            case ESpecailLessonID.Stage08_02:
            case ESpecailLessonID.Stage28_02:
            case ESpecailLessonID.Stage52_02:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        // Entry is rewritten to PressAnyKey, so the tail treats the call as an
                        // immediate dismissal. The lesson is never shown. Its NextLessonID starts
                        // with a delay of 0, computed for Entry before the rewrite, or its flag is
                        // sent if that row is missing. Check-only calls return before any of this.
                        iKind = ESpecialHandelKind.PressAnyKey;//切換為按走任一鍵繼續走
                        iDecided = true;//是否可以啟動教學
                    }
                    break;
                }
            //英雄技能教學
            case ESpecailLessonID.HeroSkill_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMyRoles_List);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.HeroSkill_02:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        // The hero id comes from the first hero slot of the first saved team. The
                        // role info UI opens on ERoleMoreInfo.UIMoreInfo with that hero's warrior
                        // index.
                        int tHeroID = (int)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[0];
                        UIs.OpenUI<UIRoleMoreInfo>(new object[] { false, ERoleMoreInfo.UIMoreInfo, tHeroID, Singleton<Warrior>.Inst.GetWarriorIndexAy((ushort)tHeroID) });
                    }
                    break;
                }
            case ESpecailLessonID.HeroSkill_03:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIRoleMoreInfo>() != null)
                        {
                            UIs.GetUI<UIRoleMoreInfo>().m_UISkillInfo.OnUISkillInfo();
                        }
                    }
                    break;
                }
            case ESpecailLessonID.HeroSkill_04:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        // Starts on Entry and chains on dismissal; most of the later
                        // third-or-fourth-step cases repeat this pattern.
                        iDecided = true;
                    }
                    break;
                }
            case ESpecailLessonID.HeroSkill_05:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }
                    break;
                }
            //英雄裝備教學
            case ESpecailLessonID.HeroEquip_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMyRoles_List);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.HeroEquip_02:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        int tHeroID = (int)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[0];
                        // Same as HeroSkill_02, but the role info UI opens on
                        // ERoleMoreInfo.UIEquipmentInfo.
                        UIs.OpenUI<UIRoleMoreInfo>(new object[] { false, ERoleMoreInfo.UIEquipmentInfo, tHeroID, Singleton<Warrior>.Inst.GetWarriorIndexAy((ushort)tHeroID) });
                    }
                    break;
                }
            case ESpecailLessonID.HeroEquip_03:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }
                    break;
                }
            case ESpecailLessonID.HeroEquip_04:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIRoleMoreInfo>() != null)
                        {
                            // Calls the onClick handler of equipment slot 3 directly, then chains.
                            UIs.GetUI<UIRoleMoreInfo>().m_UIEquipmentInfo.m_Equipment[3].FindChild("ItemFrameObj").GetComponent<UIEventListener>().onClick(null);
                        }
                        iDecided = true;

                    }
                    break;
                }
            case ESpecailLessonID.HeroEquip_05:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }
                    break;
                }
            case ESpecailLessonID.HeroEquip_06:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        UIMaterialItem tBtn2 = null;
                        if (UIs.GetUI<UIRoleMoreInfo>() != null)
                        {
                            // The material click is forwarded only while material slot 1 is
                            // active; chaining happens either way.
                            if (UIs.GetUI<UIRoleMoreInfo>().m_UIEquipmentInfo.m_MergeInfo.m_MaterialScriptAy[1].gameObject.activeSelf)
                            {
                                tBtn2 = UIs.GetUI<UIRoleMoreInfo>().m_UIEquipmentInfo.m_MergeInfo.m_MaterialScriptAy[1];
                            }
                        }

                        if (tBtn2 != null)
                        {
                            tBtn2.FindChild("Material").GetComponent<UIEventListener>().onClick(tBtn2.FindChild("Material").gameObject);
                        }

                        iDecided = true;
                    }
                    break;
                }
            case ESpecailLessonID.HeroEquip_07:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }
                    break;
                }
            case ESpecailLessonID.HeroEquip_08:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        //找到裝備位置要可以按的
                        if (UIs.GetUI<UIRoleMoreInfo>() != null)
                        {
                            // Clicks the button found at this path under the role info UI, if it
                            // exists, then chains.
                            Transform tUnEquip = UIs.GetUI<UIRoleMoreInfo>().FindChild("Info/A07/EquipGroup/Btns/Btn_X");
                            if (tUnEquip != null)
                            {
                                tUnEquip.GetComponent<UIButton>().SimulateOnClick();
                            }
                        }
                        iDecided = true;
                    }
                    break;
                }
            //活動教學
            case ESpecailLessonID.Activty_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        // Entry closes the map UI before the lesson starts, and dismissal reopens
                        // it through the main UI. The later map-based lessons share this first
                        // step. The close runs even when the caller only checks.
                        iDecided = true;//是否可以啟動教學
                        UIs.CloseUI<UIMAP>();
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMAP);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.Activty_02:
                {
                    // Second map step: as a relay the map scrolls to the target entry, and on
                    // dismissal it moves there. iDecided stays false on dismissal, so nothing
                    // chains from here.
                    if (iKind == ESpecialHandelKind.Continue)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().SpecifyUpdatePos(EInterFaceKind.UIActivity_Game);
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().GoToPos(null, EInterFaceKind.UIActivity_Game);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.Activty_03:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }

                    break;
                }
            //每日必做教學
            case ESpecailLessonID.DailyMission_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMission);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.DailyMission_02:
            case ESpecailLessonID.DailyMission_03:
            case ESpecailLessonID.DailyMission_04:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        // Only DailyMission_02 may start on Entry. 03 and 04 start only as relays,
                        // and all three chain on dismissal.
                        iDecided = (iLessonID == ESpecailLessonID.DailyMission_02); //下一教學是否顯示
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }
                    break;
                }
            //邀請武俠教學
            case ESpecailLessonID.HeroInvite1_01:
            case ESpecailLessonID.HeroInvite2_01://邀請武俠教學2
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        // Chooses hero 43 or 48 by lesson; the name inside the reason text follows
                        // the same choice.
                        ushort tHeroID = (iLessonID == ESpecailLessonID.HeroInvite1_01 ? (ushort)43 : (ushort)48);
                        // Already owning the hero is a warning-level skip: the lesson's flag is
                        // sent and nothing starts.
                        if (Singleton<Warrior>.Inst.warriors.ContainsKey(tHeroID))
                        {
                            tResonStr = string.Format("錯誤!!已邀請過{0}了!!!", (tHeroID == 43 ? "常遇春" : "朱元璋"));
                        }
                        else if (IsRcvBagItem && Function.Query_ShardNum(tHeroID) < Function.Query_NeedShardNum(tHeroID))
                        {
                            // A shortage of shards skips the lesson only once IsRcvBagItem is
                            // true; until then the lesson starts whatever the shard count.
                            tResonStr = string.Format("錯誤!!{0}俠客令不足!!!", (tHeroID == 43 ? "常遇春" : "朱元璋"));
                        }
                        else
                        {
                            iDecided = true;//是否可以啟動教學
                            UIs.CloseUI<UIMAP>();
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMAP);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.HeroInvite1_02:
            case ESpecailLessonID.HeroInvite2_02://邀請武俠教學2
                {
                    if (iKind == ESpecialHandelKind.Continue)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().SpecifyUpdatePos(EInterFaceKind.UIRoleMoreInfo);
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().GoToPos(null, EInterFaceKind.UIRoleMoreInfo);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.HeroInvite1_03:
            case ESpecailLessonID.HeroInvite2_03://邀請武俠教學2
                {
                    if (iKind == ESpecialHandelKind.Continue)
                    {
                        if (UIs.GetUI<UIRoleMoreInfo>() != null)
                        {
                            // As a relay, the overview list scrolls to hero 43 or 48. On dismissal
                            // the hero frame's click is fired and the lesson closes straight away.
                            uint tHeroID = (uint)(iLessonID == ESpecailLessonID.HeroInvite1_03 ? 43 : 48);
                            UIs.GetUI<UIRoleMoreInfo>().m_UIOverviewInfo.SpecifyUpdatePos(tHeroID);
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIRoleMoreInfo>() != null)
                        {
                            Transform tHeroFrame = UIs.GetUI<UIRoleMoreInfo>().m_UIOverviewInfo.m_HeroFrame.transform;
                            if (tHeroFrame != null)
                            {
                                tHeroFrame.GetComponent<UIEventListener>().onClick(tHeroFrame.gameObject);
                            }
                        }
                        LessonComplete();
                        return;
                    }
                    break;
                }
            case ESpecailLessonID.HeroInvite1_04:
            case ESpecailLessonID.HeroInvite2_04://邀請武俠教學2
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        // Same Entry-as-dismissal shortcut as the stage _02 lessons: the next row
                        // starts at once with no delay.
                        iKind = ESpecialHandelKind.PressAnyKey;//切換為按走任一鍵繼續走
                        iDecided = true;//是否可以啟動教學
                    }

                    break;
                }
            //達到等級 11 教學
            case ESpecailLessonID.LevelTo11_01:
            //達到等級 14教學
            case ESpecailLessonID.LevelTo14_01:
            //達到等級 15 教學
            case ESpecailLessonID.LevelTo15_01:
            //達到等級 16 教學
            case ESpecailLessonID.LevelTo16_01:
            //達到等級 18 教學
            case ESpecailLessonID.LevelTo18_01:
            //達到等級 22 教學
            case ESpecailLessonID.LevelTo22_01:
            //達到等級 23 教學
            case ESpecailLessonID.LevelTo23_01:
                {
                    // Level lessons start on Entry. On dismissal they close the lesson and ask
                    // RookieMissionMgr to recheck missions, instead of chaining to NextLessonID.
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        LessonComplete();
                        Singleton<RookieMissionMgr>.Inst.CheckMission();
                        return;
                    }
                    break;
                }
            case ESpecailLessonID.LevelTo11_02:
            case ESpecailLessonID.LevelTo14_02:
            case ESpecailLessonID.LevelTo15_02:
            case ESpecailLessonID.LevelTo16_02:
            case ESpecailLessonID.LevelTo18_02:
            case ESpecailLessonID.LevelTo22_02:
            case ESpecailLessonID.LevelTo23_02:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iKind = ESpecialHandelKind.PressAnyKey;//切換為按走任一鍵繼續走
                        iDecided = true;//是否可以啟動教學
                    }

                    break;
                }
            //會員關卡1-1教學
            case ESpecailLessonID.HardStage1_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        UIs.OpenUI<UIPuzzle>(new object[] { true });
                    }
                    break;
                }
            //會員關卡1-2教學
            case ESpecailLessonID.HardStage1_02:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }
                    break;
                }
            //會員關卡1-3教學
            case ESpecailLessonID.HardStage1_03:
                {
                    // Dismissal switches the puzzle UI with a simulated click on a button found by
                    // path.
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        //模擬點擊「比例調整」
                        Transform tOp = null;
                        if (UIs.GetUI<UIPuzzle>() != null)
                        {
                            tOp = UIs.GetUI<UIPuzzle>().FindChild("Contents/TOP/Btn_Hard_2");
                        }
                        if (tOp != null)
                        {
                            tOp.GetComponent<UIButton>().SimulateOnClick();
                            iDecided = true;
                            // 0.3 s plus 0.2 s: the next lesson starts after 0.5 s.
                            tDelaySec += 0.2f; //因為內容切換須稍等
                        }
                        else
                        {
                            // If the button is missing, this error reason skips the lesson and
                            // also sends its mission flag; iDecided is set on both paths but the
                            // tail clears it here.
                            tResonStr = "Error!找不到切換菁英關卡的元件!!!";
                            tResonFlag = true;
                        }
                        iDecided = true;
                    }
                    break;
                }
            //會員關卡1-4教學
            case ESpecailLessonID.HardStage1_04:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        // Same as Stage1_03, but with puzzle id 1032.
                        Singleton<Role>.Inst.m_CurPuzzleID = 1032;
                        UIs.OpenUI<UIStageInfo>(new object[] { EStageInfoType.Puzzle, (ushort)1032 });
                    }
                    break;
                }
            //會員關卡1-5教學
            case ESpecailLessonID.HardStage1_05:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }
                    break;
                }
            //神秘卷軸類寶箱教學1-1(權杖)
            case ESpecailLessonID.MysteryScroll_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMysteryScroll);
                        }
                    }
                    break;
                }
            //神秘卷軸類寶箱教學1-2(權杖)//神秘卷軸類寶箱教學2-1(鑰匙)
            case ESpecailLessonID.MysteryScroll_02:
            case ESpecailLessonID.MysteryScroll_03:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        // Only MysteryScroll_02 starts on Entry. 03 starts only as a relay, and
                        // both chain on dismissal.
                        iDecided = (iLessonID == ESpecailLessonID.MysteryScroll_02);//下一教學是否顯示
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }
                    break;
                }
            //多人戰場教學
            case ESpecailLessonID.Arena_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                        UIs.CloseUI<UIMAP>();
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMAP);
                        }
                    }

                    break;
                }
            case ESpecailLessonID.Arena_02:
                {
                    if (iKind == ESpecialHandelKind.Continue)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().SpecifyUpdatePos(EInterFaceKind.UIArena_Hall);
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().GoToPos(null, EInterFaceKind.UIArena_Hall);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.Arena_03:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIArena_Hall>() != null)
                        {
                            UIs.GetUI<UIArena_Hall>().RookieGuide_Into3PVP();
                        }
                    }

                    break;
                }
            case ESpecailLessonID.Arena_04:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;//是否可以啟動教學
                    }

                    break;
                }
            case ESpecailLessonID.Arena_05:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIArena>() != null)
                        {
                            UIs.GetUI<UIArena>().Click_PVP_Team();
                        }
                    }

                    break;
                }
            case ESpecailLessonID.Arena_06:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UITeam>() != null)
                        {
                            UIs.GetUI<UITeam>().Arena3Guide();
                        }
                        iDecided = true;//是否可以啟動教學
                    }

                    break;
                }
            case ESpecailLessonID.Arena_07:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UITeam>() != null)
                        {
                            UIs.GetUI<UITeam>().Click_OK();
                        }
                        iDecided = true;//是否可以啟動教學
                    }

                    break;
                }
            //緣分01教學
            case ESpecailLessonID.Connection_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMyRoles_List);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.Connection_02:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        int tHeroID = (int)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[0];
                        UIs.OpenUI<UIRoleMoreInfo>(new object[] { false, ERoleMoreInfo.UIMoreInfo, tHeroID, Singleton<Warrior>.Inst.GetWarriorIndexAy((ushort)tHeroID) });
                    }
                    break;
                }
            case ESpecailLessonID.Connection_03:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIRoleMoreInfo>() != null)
                        {
                            UIs.GetUI<UIRoleMoreInfo>().m_UIConnectionInfo.OnUIConnectionInfo();
                        }
                    }
                    break;
                }
            case ESpecailLessonID.Connection_04:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }
                    break;
                }
            case ESpecailLessonID.Connection_05:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }
                    break;
                }
            //行會教學
            case ESpecailLessonID.Guild_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UISociety);
                        }
                    }

                    break;
                }
            case ESpecailLessonID.Guild_02:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }
                    break;
                }
            //經驗丹教學
            case ESpecailLessonID.ExpPill_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMyRoles_List);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.ExpPill_02:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        int tHeroID = (int)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[0];
                        UIs.OpenUI<UIRoleMoreInfo>(new object[] { false, ERoleMoreInfo.UIMoreInfo, tHeroID, Singleton<Warrior>.Inst.GetWarriorIndexAy((ushort)tHeroID) });
                    }

                    break;
                }
            case ESpecailLessonID.ExpPill_03:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIRoleMoreInfo>() != null)
                        {
                            UIs.GetUI<UIRoleMoreInfo>().m_UIMoreInfo.OnColickExp();
                        }
                    }
                    break;
                }
            case ESpecailLessonID.ExpPill_04:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }
                    break;
                }
            //奇珍活動1教學
            case ESpecailLessonID.Indiana_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                        UIs.CloseUI<UIMAP>();
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMAP);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.Indiana_02:
                {
                    if (iKind == ESpecialHandelKind.Continue)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().SpecifyUpdatePos(EInterFaceKind.UIActivity_Melee);
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().GoToPos(null, EInterFaceKind.UIActivity_Melee);
                        }
                    }

                    break;
                }
            case ESpecailLessonID.Indiana_03:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }

                    break;
                }
            case ESpecailLessonID.Indiana_04:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIActivity>() != null)
                        {
                            UIs.GetUI<UIActivity>().ActivityGuide(EActivityType.Indiana);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.Indiana_05:
            case ESpecailLessonID.Indiana_06:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }

                    break;
                }
            //鑲寶石教學
            case ESpecailLessonID.EquipGem_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                        UIs.CloseUI<UIMAP>();
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMAP);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.EquipGem_02:
                {
                    if (iKind == ESpecialHandelKind.Continue)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().SpecifyUpdatePos(EInterFaceKind.UIMyRoles_Gem);
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().GoToPos(null, EInterFaceKind.UIMyRoles_Gem);
                        }
                    }

                    break;
                }
            case ESpecailLessonID.EquipGem_03:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMyRoles>() != null)
                        {
                            UIs.GetUI<UIMyRoles>().RookieGuide_OnSelectFristHero();
                        }
                        // Selects the first hero, then closes the lesson only if it is still the
                        // current one; passing the id to LessonComplete makes calls for a lesson
                        // that is no longer current do nothing.
                        LessonComplete((ushort)iLessonID);
                        return;
                    }
                    break;
                }
            case ESpecailLessonID.EquipGem_04:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }

                    break;
                }
            //洗練教學
            case ESpecailLessonID.Sophisticated_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                        UIs.CloseUI<UIMAP>();
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMAP);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.Sophisticated_02:
                {
                    if (iKind == ESpecialHandelKind.Continue)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().SpecifyUpdatePos(EInterFaceKind.UIMyRoles_Wash);
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().GoToPos(null, EInterFaceKind.UIMyRoles_Wash);
                        }
                    }

                    break;
                }
            case ESpecailLessonID.Sophisticated_03:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMyRoles>() != null)
                        {
                            UIs.GetUI<UIMyRoles>().RookieGuide_OnSelectFristHero();
                        }
                        LessonComplete((ushort)iLessonID);
                        return;
                    }
                    break;
                }
            case ESpecailLessonID.Sophisticated_04:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }

                    break;
                }
            //真武試煉教學
            case ESpecailLessonID.ZhenwuTrial_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                        UIs.CloseUI<UIMAP>();
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMAP);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.ZhenwuTrial_02:
                {
                    if (iKind == ESpecialHandelKind.Continue)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().SpecifyUpdatePos(EInterFaceKind.ZhenwuTrial);
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().GoToPos(null, EInterFaceKind.ZhenwuTrial);
                        }
                    }

                    break;
                }
            case ESpecailLessonID.ZhenwuTrial_03:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }

                    break;
                }
            //活動教學
            case ESpecailLessonID.GameZone_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        ActivityData tADATA;
                        // Starts only if the monthly, weekly or daily activity, checked in that
                        // order, has a row in the activity table and is open. The map is closed
                        // only when the lesson starts.
                        byte[] tActiveArray = { (byte)EActivityType.Month, (byte)EActivityType.Weekly, (byte)EActivityType.Daily };
                        for (byte i = 0; i < tActiveArray.Length; i++)
                        {
                            if(Singleton<Data>.Inst.m_DactivityData.TryGetValue(tActiveArray[i], out tADATA))
                            {
                                if(Singleton<ActivityRedDot>.Inst.IsActivityOpen(tADATA))
                                {
                                    iDecided = true;//是否可以啟動教學
                                    break;
                                }
                            }
                        }
                        if (iDecided)
                        {
                            UIs.CloseUI<UIMAP>();
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMAP);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.GameZone_02:
                {
                    if (iKind == ESpecialHandelKind.Continue)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().SpecifyUpdatePos(EInterFaceKind.UIActivity_Limit);
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().GoToPos(null, EInterFaceKind.UIActivity_Limit);
                        }
                    }

                    break;
                }
            case ESpecailLessonID.GameZone_03:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIActivity>() != null)
                        {
                            ActivityData tADATA;
                            byte[] tActiveArray = { (byte)EActivityType.Month, (byte)EActivityType.Weekly, (byte)EActivityType.Daily };
                            // Guides into the first open activity, in the same order as the Entry
                            // check, then closes the lesson whether or not one was found.
                            for (byte i = 0; i < tActiveArray.Length; i++)
                            {
                                if (Singleton<Data>.Inst.m_DactivityData.TryGetValue(tActiveArray[i], out tADATA))
                                {
                                    if (Singleton<ActivityRedDot>.Inst.IsActivityOpen(tADATA))
                                    {
                                        UIs.GetUI<UIActivity>().ActivityGuide((EActivityType)tActiveArray[i]);
                                        break;
                                    }
                                }
                            }
                        }
                        LessonComplete((ushort)iLessonID);
                        return;
                    }
                    break;
                }
            case ESpecailLessonID.GameZone_04:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }

                    break;
                }
            //附魔教學
            case ESpecailLessonID.Enchanting_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                        UIs.CloseUI<UIMAP>();
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMAP);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.Enchanting_02:
                {
                    if (iKind == ESpecialHandelKind.Continue)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().SpecifyUpdatePos(EInterFaceKind.UIEnchanting);
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().GoToPos(null, EInterFaceKind.UIEnchanting);
                        }
                    }

                    break;
                }
            case ESpecailLessonID.Enchanting_03:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }

                    break;
                }
            //煉丹教學
            case ESpecailLessonID.Alchemy_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMyRoles_List);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.Alchemy_02:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        int tHeroID = (int)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[0];
                        UIs.OpenUI<UIRoleMoreInfo>(new object[] { false, ERoleMoreInfo.UIMoreInfo, tHeroID, Singleton<Warrior>.Inst.GetWarriorIndexAy((ushort)tHeroID) });
                    }

                    break;
                }
            case ESpecailLessonID.Alchemy_03:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIRoleMoreInfo>() != null)
                        {
                            UIs.GetUI<UIRoleMoreInfo>().m_UIAlchemyInfo.OnUIAlchemyInfo();
                        }
                    }
                    break;
                }
            case ESpecailLessonID.Alchemy_04:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }
                    break;
                }
            //華山論劍教學
            case ESpecailLessonID.RealTimePVP_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                        UIs.CloseUI<UIMAP>();
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMAP);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.RealTimePVP_02:
                {
                    if (iKind == ESpecialHandelKind.Continue)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().SpecifyUpdatePos(EInterFaceKind.UIRealTimePVP);
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().GoToPos(null, EInterFaceKind.UIRealTimePVP);
                        }
                    }

                    break;
                }
            case ESpecailLessonID.RealTimePVP_03:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }

                    break;
                }
            case ESpecailLessonID.RealTimePVP_04:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }
                    break;
                }
            //遠征教學
            case ESpecailLessonID.Expedition_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                        UIs.CloseUI<UIMAP>();
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMAP);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.Expedition_02:
                {
                    if (iKind == ESpecialHandelKind.Continue)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().SpecifyUpdatePos(EInterFaceKind.UIActivity_Melee);
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().GoToPos(null, EInterFaceKind.UIActivity_Melee);
                        }
                    }

                    break;
                }
            case ESpecailLessonID.Expedition_03:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIActivity>() != null)
                        {
                            UIs.GetUI<UIActivity>().ActivityGuide(EActivityType.Expedition);
                        }
                    }

                    break;
                }
            case ESpecailLessonID.Expedition_04:
                {
                    if (iKind == ESpecialHandelKind.Continue)
                    {
                        // As a relay: if the expedition schedule's difficulty index is non-zero
                        // and m_PushReset is false, iLessonID is rewritten so Expedition_05 starts
                        // in place of this lesson.
                        if (Singleton<MExpedition_Manager>.Inst.m_Schedule.Difficultylndex != 0)
                        {
                            if (!Singleton<MExpedition_Manager>.Inst.m_PushReset)
                            {
                                iLessonID = ESpecailLessonID.Expedition_05;//關閉遠征05
                            }
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIExpedition>() != null)
                        {
                            UIs.GetUI<UIExpedition>().RookieGuide_ClickEayModd();
                            
                        }
                        iDecided = true;
                    }

                    break;
                }
            case ESpecailLessonID.Expedition_05:
                {
                    if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }
                    break;
                }

            //押鏢教学
            case ESpecailLessonID.Transport_01:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        iDecided = true;//是否可以啟動教學
                        UIs.CloseUI<UIMAP>();
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMain>() != null)
                        {
                            UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIMAP);
                        }
                    }
                    break;
                }
            case ESpecailLessonID.Transport_02:
                {
                    if (iKind == ESpecialHandelKind.Continue)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().SpecifyUpdatePos(EInterFaceKind.UITransport);
                        }
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        if (UIs.GetUI<UIMAP>() != null)
                        {
                            UIs.GetUI<UIMAP>().GoToPos(null, EInterFaceKind.UITransport);
                        }
                    }

                    break;
                }
            case ESpecailLessonID.Transport_03:
            case ESpecailLessonID.Transport_04:
            case ESpecailLessonID.Transport_05:
                {
                    if (iKind == ESpecialHandelKind.Entry)
                    {
                        // Only Transport_03 starts on Entry; 04 and 05 start only as relays.
                        iDecided = (iLessonID == ESpecailLessonID.Transport_03);//下一教學是否顯示
                    }
                    else if (iKind == ESpecialHandelKind.PressAnyKey)
                    {
                        iDecided = true;
                    }
                    break;
                }
                
            // Ids up to Max with no case. Entry leaves them undecided, Continue starts them, and
            // PressAnyKey only hides the guide.
            default:
                {
                    break;
                }
        }

        //教學跳過處理
        if (!Extension.IsNullOrEmpty(tResonStr))
        {
            if (tResonFlag)
            {
                D.LogError(string.Format("Error!!!!! Skip RookieGuide，ID：{0}，Flag：{1}，Reson：{2}", tData.LessonID, tData.LessonFlagID, tResonStr));
            }
            else
            {
                D.LogWarning(string.Format("Warning! Skip RookieGuide，ID：{0}，Flag：{1}，Reson：{2}", tData.LessonID, tData.LessonFlagID, tResonStr));
            }
            
            // A skip clears the decision, so callers such as CheckTriggerLesson get false back.
            // The flag is sent even in check-only mode, because the iCheckOnly return is on the
            // other branch.
            iDecided = false;
            // The reason flag is passed as iSendMissionFlag, so error skips also report the
            // mission flag and warning skips do not.
            CompleteLessonHandel(tData.LessonID,tResonFlag);
        }
        else
        {
            // Check-only callers get iDecided back and no lesson starts or chains; UI actions
            // already taken in the switch have still happened.
            if (iCheckOnly)
            {
                return;
            }

            if (iKind == ESpecialHandelKind.Entry || iKind == ESpecialHandelKind.Continue)//進入教學
            {
                if (iDecided)
                {
                    // Uses iLessonID as a case may have rewritten it, so TeamEdit_03 and
                    // Expedition_04 can start a different lesson here.
                    LessonStart((ushort)iLessonID, tDelaySec);
                }
            }
            else if (iKind == ESpecialHandelKind.PressAnyKey)//第一次指引
            {
                //第一次指引，按任何鍵關閉UI(為特別教學因此將指示圖示關閉)
                if (m_CurrentLessonData.LessonID == (ushort)iLessonID)
                {
                    // The guide is hidden only when the dismissed lesson is still the current one.
                    if (tRelayLesson && UIs.GetUI<UIRookieGuide>() != null)
                    {
                        UIs.GetUI<UIRookieGuide>().HideAllComponent();
                    }
                    else if (UIs.GetUI<UIRookieGuide>() != null)
                    {
                        UIs.GetUI<UIRookieGuide>().MaskVisible(false);
                    }
                }


                if (iDecided) //是否可以啟動後面的教學
                {
                    //常規是立即啟動
                    if (Singleton<Data>.Inst.m_RookieGuideData.ContainsKey((ushort)iNextLessonID))
                    {
                        // Chains with this stage's delay, 0.3 s unless a case changed it. If
                        // NextLessonID has no row, the lesson ends by sending its flag instead.
                        LessonStart((ushort)iNextLessonID, tDelaySec);
                    }
                    else
                    {
                        CompleteLessonHandel((ushort)iLessonID);
                    }
                }
            }
        }

        }
    #endregion

    /// <summary>
    /// 檢查教學條件是否滿足
    /// </summary>
    public bool CheckTriggerLesson(ushort iLessonID, ushort iSubCondition1 = 0, ushort iSubCondition2 = 0, bool iIsForceTrigger = false, bool iIsCheckOnly = false, bool iIsMissionTrigger = false)
    {
        #region 檢查下個關卡是否已經啟動
        // A forced trigger starts the lesson after 0.35 s and skips every check below, including
        // completion and the current lesson. With iIsCheckOnly set it goes through the normal
        // checks instead.
        if (iIsForceTrigger && !iIsCheckOnly)
        {
            LessonStart(iLessonID, 0.35f); //預設時間
            return true;
        }

        // Finished lessons and the lesson already on screen are never triggered again.
        if (IsCompleteLesson(iLessonID) || iLessonID == m_CurrentLessonData.LessonID)
        {
            return false;
        }

        //是否允讀跳教學
        bool tRelayLesson = (m_CurrentLessonData.NextLessonID == iLessonID);
        // While a lesson is active, only its NextLessonID gets past this gate, so a new lesson
        // cannot cut into the current one. Check-only calls skip the gate.
        if (IsInLesson && !tRelayLesson && !iIsCheckOnly)//當前教學未結束 而且不是本教學的下一關卡
        {
            return false;
        }

        //玩家有登錄教學任務的只能由模式任務指引模式觸發
        if (!iIsCheckOnly && Singleton<Data>.Inst.m_RookieMissionData.ContainsKey(iLessonID) && !iIsMissionTrigger)
        {
            return false;
        }

        // Conditions are tested first. Special lessons then decide, as Continue when they are the
        // relay target and as Entry otherwise, and their decision replaces the condition result.
        // Lessons that are not special only report the result here and are not started.
        bool tIsDecided = LessonConditionCheck(iLessonID, iSubCondition1, iSubCondition2);
        if (tIsDecided && IsSpecialLesson(iLessonID))
        {
            SpecialLessonHandel((ESpecailLessonID)iLessonID, tRelayLesson ? ESpecialHandelKind.Continue : ESpecialHandelKind.Entry, out tIsDecided, iIsCheckOnly);
        }

        return tIsDecided;

        #endregion
    }

    /// <summary>
    /// 指引completer時會由此觸發
    /// </summary>
    public bool OnPressAnyKey(ushort iLessonID,bool iIsForceColse = false)
    {
        // A forced close, or a call while no lesson is active, clears the guide and reports the
        // call as handled.
        if (iIsForceColse || !IsInLesson)
        {
            LessonComplete();
            return true;
        }

        //有此教學(若教學因跳關而關閉的則動作停止)
        if (!IsInLesson || !Singleton<Data>.Inst.m_RookieGuideData.ContainsKey(iLessonID))
        {
            return false;
        }

        //若教學在這段時間已經完成則會關閉
        if (IsCompleteLesson(iLessonID))
        {
            // The flag has already landed. RcvFlagChage closes the lesson and runs its Complete
            // handling only if the flag belongs to the current lesson.
            RcvFlagChage(Singleton<Data>.Inst.m_RookieGuideData[iLessonID].LessonFlagID);
            return true;
        }

        if (IsSpecialLesson(iLessonID))
        {
            bool tRelayLesson = IsCompleteLesson(iLessonID);
            if((iLessonID == m_CurrentLessonData.LessonID)  && m_CurrentLessonData.NextLessonID == 0)
            {
                tRelayLesson = true;
            }
            bool tIsDecided;
            // For special lessons, the handler's decision is the return value: true when a next
            // lesson was chained or the flag was sent.
            SpecialLessonHandel((ESpecailLessonID)iLessonID, ESpecialHandelKind.PressAnyKey, out tIsDecided);
            return tIsDecided;
        }
        else if (IsRelayStepLesson(iLessonID))
        {
            // Relay steps pass their successor through CheckTriggerLesson. When iLessonID is the
            // current lesson, the successor gets past the in-lesson gate as its relay target.
            CheckTriggerLesson(Singleton<Data>.Inst.m_RookieGuideData[iLessonID].NextLessonID);
        }
        else//跳關檢查
        {
            // Any other lesson is treated as finished and its flag is sent; the guide UI and
            // current lesson are left as they are.
            CompleteLessonHandel(iLessonID);
        }

        return true;
    }

    /// <summary>
    /// 判斷是否有聲音
    /// </summary>
    public bool IsPlaySound(ushort iLessonID)
    {
        if (Singleton<Data>.Inst.m_RookieGuideData.ContainsKey(iLessonID))
        {
            // Sound belongs only to the two dialog guide kinds, LGirlDialog and MGirlDialog;
            // unknown ids play no sound.
            if (Singleton<Data>.Inst.m_RookieGuideData[iLessonID].GuideKind == ERGuideKind.LGirlDialog || Singleton<Data>.Inst.m_RookieGuideData[iLessonID].GuideKind == ERGuideKind.MGirlDialog)
            {
                return true;
            }
        }
        return false;
    }

    //送FLAG到伺服器
    void SendLessonFlagToServer(ushort iLessonID, bool iSendMissionFlag = false)
    {
        //送消耗性記錄到server
        if (Singleton<Data>.Inst.m_RookieGuideData.ContainsKey(iLessonID))
        {
            // The packet carries only the lesson's LessonFlagID, sent under the Flag group's
            // NewBieGuide protocol. Unknown ids send nothing, but the mission flag below is still
            // sent when requested.
            Packet tPacket = new Packet();
            tPacket.Add(Singleton<Data>.Inst.m_RookieGuideData[iLessonID].LessonFlagID);
            ClientSocket.Send((byte)ProtocolGroup.Flag, (byte)FlagProtocol.NewBieGuide, tPacket);
        }

        if (iSendMissionFlag)
        {
            Singleton<RookieMissionMgr>.Inst.SendMissionFlagToServer(iLessonID);
        }
    }

    //教學完成時的動作
    void CompleteLessonHandel(ushort iLessonID, bool iSendMissionFlag = false)
    {
        // Only sends flags; closing the guide and clearing the current lesson are handled by
        // LessonComplete.
        SendLessonFlagToServer(iLessonID, iSendMissionFlag);
    }

    /// <summary>
    /// 轉換指示層Control字串至List
    /// </summary>
    public bool GetControlsList(string iControl, out List<RGControlInfo> iList)
    {
        // Parses segments that each end in ']'; text after the last ']' is ignored. In each
        // segment, the last character is the visibility mark (only "Y" means visible), and the
        // last two characters are removed to give the component path. For example,
        // "Panel/Btn[Y]Icon[N]" gives Panel/Btn visible and Icon hidden. Each segment needs at
        // least two characters for the Substring calls.
        iList = new List<RGControlInfo>();
        RGControlInfo tControlInfo;
        string[] tControl = iControl.Split(']');
        for (int i = 0; i < tControl.Length - 1; i++)
        {
            tControlInfo.Component = tControl[i].Substring(0, tControl[i].Length - 2);
            tControlInfo.IsVisible = (tControl[i].Substring(tControl[i].Length - 1).Equals("Y"));
            iList.Add(tControlInfo);
        }

        // False when the string contains no ']', since then no segment is produced.
        return (iList.Count > 0);
    }
    //開啟教學
    void LessonStart(ushort iLessonID, float iDelaySeconds = 0.35f)
    {
        // The lookup writes straight into m_CurrentLessonData, so the lesson is current before the
        // UI shows it and during the delay. An unknown id returns without touching the UI or the
        // sound.
        if (!Singleton<Data>.Inst.m_RookieGuideData.TryGetValue(iLessonID, out m_CurrentLessonData))
        {
            return;
        }
        // Stops any dialog sound that is playing before the next lesson is shown.
        Audio.StopDialogSound();
        D.LogWarning(string.Format("新手引導【{0}】延遲觸發{1}秒", m_CurrentLessonData.LessonID, iDelaySeconds), EUnityDefaultColor.Cyan);
        // A guide UI that is absent or hidden is opened with the id, the delay and the callback. A
        // visible one is reused by running its SetLessonInfo coroutine, so lessons chained from a
        // dismissal change content without reopening the UI.
        if (UIs.GetUI<UIRookieGuide>() ==  null || !UIs.GetUI<UIRookieGuide>().isVisible)
        {
            UIs.OpenUI<UIRookieGuide>(new object[] { m_CurrentLessonData.LessonID, iDelaySeconds, (UIRookieGuide.UIRookieGuideCallback)LessonStartCallback });
        }
        else
        {
            CoroutineMgr.StartCoroutineEx(UIs.GetUI<UIRookieGuide>().SetLessonInfo(m_CurrentLessonData.LessonID, iDelaySeconds, (UIRookieGuide.UIRookieGuideCallback)LessonStartCallback));
        }
    }

    void LessonStartCallback()
    {
    }

    //收到消耗性Flag改變
    public void RcvFlagChage(ushort iFlagID)
    {
        // Acts only on the current lesson's flag; any other flag is ignored here.
        if (iFlagID == m_CurrentLessonData.LessonFlagID)
        {
            // Copied before LessonComplete replaces the field, so the finished lesson's id and
            // flag are still available for the steps below.
            RookieGuideDataType tData = m_CurrentLessonData;
            LessonComplete();
            // Removed from the trigger cache so SearchTriggerLesson stops offering it; the cache
            // is keyed by flag, so every lesson sharing that flag goes too.
            RemoveLessonCache(tData.LessonFlagID);

            //確定正在進行才會送SpecialLessonHandel事件
            if (IsSpecialLesson(tData.LessonID))
            {
                bool tIsDecided;
                SpecialLessonHandel((ESpecailLessonID)tData.LessonID, ESpecialHandelKind.Complete, out tIsDecided);
            }
        }
    }

    //新手教學關閉
    void LessonComplete(ushort iLessonID = 0)
    {
        // Given an id, this closes only if that lesson is still current, so a late call cannot
        // close a newer lesson; given 0, it always closes.
        if (iLessonID != 0 && iLessonID != m_CurrentLessonData.LessonID)
        {
            return;
        }

        UIs.CloseUI<UIRookieGuide>();
        m_CurrentLessonData = new RookieGuideDataType();


    }

    /// <summary>
    /// 更新教學觸發Cache集合
    /// </summary>
    public void RefreshLessonCacheArrays()
    {
        // Rebuilds the trigger index from scratch. Finished lessons are left out, and each
        // remaining lesson is filed by its first condition's kind, then by LessonFlagID, so
        // lessons sharing a flag share one list. Only Condition[0] chooses the bucket; the other
        // conditions are tested later by LessonConditionCheck.
        m_CacheLesson.Clear();

        //檢查條件MAP
        ERGCheckKind tCheckKind;
        // One struct value is reused; List.Add stores a copy each time, so changing it for the
        // next lesson leaves earlier entries unchanged.
        LessonInfo tLessonInfo = new LessonInfo();
        foreach (RookieGuideDataType iData in Singleton<Data>.Inst.m_RookieGuideData.Values)
        {
            if (IsCompleteLesson(iData.LessonID))
            {
                continue;
            }

            tCheckKind = iData.Condition[0].Kind;
            // Kinds at or below RGC_None, or at or above RGC_Max, are never indexed, so those
            // lessons start only by relay, by force or by a direct CheckTriggerLesson call.
            if (tCheckKind <= ERGCheckKind.RGC_None || tCheckKind >= ERGCheckKind.RGC_Max)
            {
                continue;
            }

            if (!m_CacheLesson.ContainsKey(tCheckKind))
            {
                m_CacheLesson.Add(tCheckKind, new Dictionary<ushort, List<LessonInfo>>());
            }

            tLessonInfo.LessonID = iData.LessonID;
            tLessonInfo.SubCondition1 = (byte)iData.Condition[0].Value_1;
            tLessonInfo.SubCondition2 = (byte)iData.Condition[0].Value_2;

            if (!m_CacheLesson[tCheckKind].ContainsKey(iData.LessonFlagID))
            {
                m_CacheLesson[tCheckKind].Add(iData.LessonFlagID, new List<LessonInfo>());
            }
            m_CacheLesson[tCheckKind][iData.LessonFlagID].Add(tLessonInfo);
        }
    }

    //搜尋教學中指定條件的關卡，必要條件 ERGCheckKind 可參考
    public bool SearchTriggerLesson(ERGCheckKind iCheckKind, ushort iSubCondition1 = 0, ushort iSubCondition2 = 0)
    {
        bool tTriggerLesson = false;

        // Tries each cached lesson of one kind through CheckTriggerLesson with the caller's
        // values. After a hit, break leaves only the current flag list, so later lists are still
        // tried, but once a lesson is active CheckTriggerLesson rejects anything that is not its
        // relay target. For RGC_Level the rest of each list is tried as well.
        if (m_CacheLesson.ContainsKey(iCheckKind))
        {
            foreach (List<LessonInfo> tLessonInfo in m_CacheLesson[iCheckKind].Values)
            {
                for (int i = 0; i < tLessonInfo.Count; i++)
                {
                    if (CheckTriggerLesson(tLessonInfo[i].LessonID, iSubCondition1, iSubCondition2))
                    {
                        tTriggerLesson = true;

                        if (iCheckKind != ERGCheckKind.RGC_Level)
                        {
                            break;
                        }
                    }
                }
            }
        }

        // True if any candidate passed CheckTriggerLesson.
        return tTriggerLesson;
    }

    //移除已完成教學的Cache
    public void RemoveLessonCache(ushort iFlagID)
    {
        // Removes the flag's list from every kind. Kind maps left empty stay in the cache and are
        // only logged.
        foreach (Dictionary<ushort, List<LessonInfo>> tMap in m_CacheLesson.Values)
        {
            tMap.Remove(iFlagID);
            if (tMap.Count == 0)
            {
                D.Log("此必要條件Cache已無資料囉");
            }
        }
    }
}
