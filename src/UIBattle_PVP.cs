/*
 * Drives the HUD for an arena PvP battle with two teams, each with three role buttons and six
 * formation head frames. OnOpenUI clears the tracked role IDs, builds the team widgets once and
 * stores the arena mode from paramList[0], so it must run before SetAll. SetAll then fills both
 * teams from the arena rank data and the battle manager's enemy icons. During the fight,
 * ChangeHero keeps the button-to-role mapping and the reserve order in INDEX_HERO in step. Update
 * counts the stage timer down, and CameraTargetUpdate keeps the camera on a surviving team-0 role.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIBattle_PVP : UIController
{
    /// <summary>
    /// Per-team widgets and state; index 0 of m_Team is the local side and index 1 the opponent, as
    /// Setmember fills them.
    /// </summary>
    private class UI_PVPTeam
    {
        public UIGrid FormationRoot;
        public MBtnRole[] BtnRoleAy;
        public UIHeroFrame[] FormationUnit;
        /// <summary>按鈕顯示數量，戰鬥中會持續計數，不可以使用這個當最大數量</summary>
        public byte m_countGOBattle;
        /// <summary>
        /// Icon data per hero slot: slots 0-2 feed the buttons and slots 3-8 feed the formation
        /// frames.
        /// </summary>
        public WarriorIconData[] IconData;
        /// <summary>
        /// Display order of hero slots: entries 0-2 are the slots shown on the buttons and the rest
        /// are reserves, rotated by ChangeHero when a role dies.
        /// </summary>
        public byte[] INDEX_HERO;
    }

    const int m_TeamCount = 2;
    const int m_MaxFormation = 6;
    const int m_MaxBtnRole = 3;                                         //每隊的戰士按鈕

    UI_PVPTeam[] m_Team;

    [SerializeField]
    private UILabel m_Lablel_LeaderADD;
    [SerializeField]
    private UILabel m_Lablel_StageTitle;     //目前關卡名稱

    EOtherTeamIndex m_PVPmode;

    [SerializeField]
	private GameObject[] m_TeamObj = new GameObject[m_TeamCount];

    /// <summary>
    /// Remaining battle time in seconds; Update decrements it, and it reaching zero or below ends
    /// the stage.
    /// </summary>
    float m_TimeCounterDown_S;
    [SerializeField]
    private UILabel m_Label_Time = null;
    private int _m_ShowTime = 0;
    /// <summary>
    /// Write-only: it rewrites the label only when the whole-second value changes, e.g. 125 gives
    /// "02：05" with a full-width colon. On each such change it retries CameraTargetUpdate while
    /// m_Nosurvivor is set, which gives a once-a-second camera retry.
    /// </summary>
    private int m_showTime
    {
        set
        {
            if (value != _m_ShowTime)
            {
                _m_ShowTime = value;
                int minutes = _m_ShowTime / 60;
                int seconds = (_m_ShowTime % 60);
                m_Label_Time.text = String.Format("{0:00}：{1:00}", minutes, seconds);

                if (m_Nosurvivor)
                { m_Nosurvivor = !CameraTargetUpdate(); }
            }
        }
    }

    [SerializeField]
    private Animation m_Ani_Join;
    [SerializeField]
    private UILabel m_Label_Join;
    [SerializeField]
    private UISprite m_Sprite_JoinBG;
    [SerializeField]
    private UISprite m_Sprite_JoinCloud;

    bool m_Nosurvivor;  //這個1被人家叫追殺清光，2繼續戰鬥者打完，3暴走後志鋼切換人物再殺光。 直接先外來用旗標的方式讓他再跳鏡頭進去抓沒死的
    /// <summary>
    /// Stage role ID on each team's three buttons, where 0 marks an empty button; OnOpenUI zeroes
    /// it so ChangeHero fills buttons from the left.
    /// </summary>
    uint[,] m_NowMembersRoleID = new uint[m_TeamCount, m_MaxBtnRole];
    /// <summary>
    /// Indexed by stage hard level; a 0 entry means no difficulty suffix is added to the title.
    /// </summary>
    uint[] StageLeveWords = new uint[] { 0, 0 /*普通*/, 31155/*困難*/, 31156/*噩夢*/};

    string[] StageLevelColor = new string[]  //關卡文字顏色
    {
        string.Empty, "[ffffff]",    /*one star*/  "[6cff00]",   /*two star*/  "[5fb4ff]",    /*High star*/
    };

    void Start()
    {

    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // Cleared before Init so that reopening the UI starts with empty buttons even though the
        // widgets are reused.
        System.Array.Clear(m_NowMembersRoleID, 0, m_NowMembersRoleID.Length);
        base.OnOpenUI(callByPrevius, paramList);
        Init();
        // Read last, so Setmember and ChangeHero, which switch on this mode, must not run before
        // the UI is opened.
        m_PVPmode = (EOtherTeamIndex)(int)paramList[0];
    }

    void SetStageTitle(StageData i_SData)
    {
        // Builds the title as colour tag + stage name + difficulty text + "[-]". For example, hard
        // level 2 gives "[6cff00]" + name + Text.Get(31155) + "[-]", and levels 0 and 1 add no
        // suffix. Hard level must be 0-3 to index both arrays.
        if (i_SData.m_StageType == 2)
        {
            string tHardString = String.Empty;
            if (StageLeveWords[(int)i_SData.m_HardLevel] != 0)
            {
                tHardString = Text.Get(StageLeveWords[(int)i_SData.m_HardLevel]);
            }
            m_Lablel_StageTitle.text =
                StageLevelColor[(int)i_SData.m_HardLevel]
                + Text.Get(i_SData.m_Name)
                + tHardString + "[-]";
        }
    }

    private void Init()
    {
        // Runs only once; later opens reuse the widgets already built.
        if (m_Team != null) { return; }
        m_Team = new UI_PVPTeam[m_TeamCount];
        for (int Ti = 0; Ti < m_TeamCount; Ti++)
        {
            m_Team[Ti] = new UI_PVPTeam();

            m_Team[Ti].FormationUnit = new UIHeroFrame[m_MaxFormation];
            m_Team[Ti].BtnRoleAy = new MBtnRole[m_MaxBtnRole];

            // The three buttons are found by child name under each team's object, so the prefab
            // must contain Btn_Trash1 to Btn_Trash3 and a "formation" child.
            m_Team[Ti].BtnRoleAy[0] = m_TeamObj[Ti].FindChild("Btn_Trash1").GetComponent<MBtnRole>();
            m_Team[Ti].BtnRoleAy[1] = m_TeamObj[Ti].FindChild("Btn_Trash2").GetComponent<MBtnRole>();
            m_Team[Ti].BtnRoleAy[2] = m_TeamObj[Ti].FindChild("Btn_Trash3").GetComponent<MBtnRole>();

            m_Team[Ti].FormationRoot = m_TeamObj[Ti].FindChild("formation").GetComponent<UIGrid>();

            for (int Ji = 0; Ji < m_MaxFormation; Ji++)
            {
                GameObject itemObj = UIs.GetUI<UIFrame>().GetHeroFrameObj();
                itemObj.name = "Role" + Ji;
                m_Team[Ti].FormationRoot.AddChild(itemObj);
                m_Team[Ti].FormationUnit[Ji] = itemObj.GetComponent<UIHeroFrame>();
                // Frames are stacked 100 units apart downward, e.g. frame 2 sits at y = -200.
                itemObj.LocalPostion(new Vector3(0, -Ji * 100, 0));
                itemObj.LocalScale(Vector3.one);
            }

            m_Team[Ti].IconData = new WarriorIconData[9];  //活動戰最多人數
            m_Team[Ti].INDEX_HERO = new byte[9];  //活動戰最多人數
        }

    }

    public void SetAll(StageData istagedata)
    {
        // Forces auto battle to attack-and-skill and copies the setting onto the player's AI.
        Singleton<Setting>.Inst.AutoBattle = EBattle_Auto.AtkAndSkill;
        Singleton<Stage>.Inst.player.AI.AutoBattle = Singleton<Setting>.Inst.AutoBattle;

        m_Team[0].m_countGOBattle = 0;
        m_Team[1].m_countGOBattle = 0;
        m_Ani_Join.gameObject.SetActive(false);

        // The displayed time starts from the floor of the stage limit, e.g. 90.7 seconds shows
        // "01：30".
        m_TimeCounterDown_S = istagedata.m_LimitTime;

        m_showTime = Mathf.FloorToInt(m_TimeCounterDown_S);
        // Only stage type 12 gets a title, built the same way as in SetStageTitle; any other type
        // clears the label.
        if (istagedata.m_StageType == 12)
        {
            string tHardString = String.Empty;
            if (StageLeveWords[(int)istagedata.m_HardLevel] != 0)
            {
                tHardString = Text.Get(StageLeveWords[(int)istagedata.m_HardLevel]);
            }
            m_Lablel_StageTitle.text =
                StageLevelColor[(int)istagedata.m_HardLevel]
                + Text.Get(istagedata.m_Name)
                + tHardString + "[-]";
        }
        else
        {
            m_Lablel_StageTitle.text = string.Empty;
        }

        Setmember();
    }

    private void Setmember()
    {
        for (int Ti = 0; Ti < m_TeamCount; Ti++)
        {
            // Renames the frames in child order, so frame names follow their current position
            // under the grid.
            UIFrame[] tempUIFR = m_Team[Ti].FormationRoot.GetComponentsInChildren<UIFrame>();
            for (int Fi = 0; Fi < tempUIFR.Length; Fi++)
            {
                if (tempUIFR[Fi] != null)
                {
                    tempUIFR[Fi].gameObject.name = "Role" + Fi;
                }
            }


        }



        bool show = false;
        int Showindex = 0;
        int teamIndex = 0;//
        // Maps the arena mode to the rank-data entry that holds the local team; any other mode
        // keeps entry 0.
        switch (m_PVPmode)
        {
            case EOtherTeamIndex.Arena3:
                Showindex = 0;
                break;
            case EOtherTeamIndex.Arena6:
                Showindex = 1;
                break;
            case EOtherTeamIndex.Arena9:
                Showindex = 2;
                break;
        }
        // Team 0 buttons take arena team slots 0-2, and a slot whose hero data is missing leaves
        // its button untouched.
        for (int Btn_i = 0; Btn_i < m_Team[teamIndex].BtnRoleAy.Length; Btn_i++)
        {
            WarriorSaveData data = Singleton<Warrior>.Inst.GetWarriorByID(Singleton<CArenaData>.Inst.m_RankData[Showindex].m_ArenaTeam[Btn_i]);
            WarriorIconData i_IconData = new WarriorIconData();
            HeroData HData;
            Singleton<Data>.Inst.m_HeroData.TryGetValue((byte)data.npcId, out HData);
            if (HData != null)
            {
                i_IconData.Icon = HData.IconIndex;
                i_IconData.Level = data.level;
                i_IconData.Rank = data.star;
                i_IconData.Death = false;

                m_Team[teamIndex].IconData[Btn_i] = i_IconData;
                m_Team[teamIndex].INDEX_HERO[Btn_i] = (byte)Btn_i;
                m_Team[teamIndex].BtnRoleAy[Btn_i].initBtn(0, i_IconData, true, ESect.None);
            }
        }


        // Formation frames show 0 heroes for Arena3, frames 0-2 (team slots 3-5) for Arena6, and
        // all six frames (slots 3-8) for Arena9; every other frame is hidden.
        for (int i = 0; i < m_MaxFormation; i++)
        {
            switch (m_PVPmode)
            {
                case EOtherTeamIndex.Arena3:
                    show = false;
                    break;
                case EOtherTeamIndex.Arena6:
                    if (i > 2) show = false;
                    if (i <= 2) show = true;
                    break;
                case EOtherTeamIndex.Arena9:
                    show = true;
                    break;
            }
            if (show)
            {
                WarriorSaveData data = Singleton<Warrior>.Inst.GetWarriorByID(Singleton<CArenaData>.Inst.m_RankData[Showindex].m_ArenaTeam[i + 3]);
                WarriorIconData i_IconData = new WarriorIconData();
                HeroData HData;
                Singleton<Data>.Inst.m_HeroData.TryGetValue((byte)data.npcId, out HData);
                if (HData != null)
                {
                    i_IconData.Icon = HData.IconIndex;
                    i_IconData.Level = data.level;
                    i_IconData.Rank = data.star;
                    i_IconData.Death = false;
                    m_Team[teamIndex].IconData[i + 3] = i_IconData;
                    m_Team[teamIndex].INDEX_HERO[i + 3] = (byte)(i + 3);
                    m_Team[teamIndex].FormationUnit[i].SetPVPHeadBTN(i_IconData, true);
                }
            }
            m_Team[teamIndex].FormationUnit[i].SetActive(show);
        }
        teamIndex = 1;
        // Enemy icons come from the battle manager by slot, and a button whose icon is 0 is closed
        // instead of filled.
        for (int Btn_Enemy_i = 0; Btn_Enemy_i < m_Team[teamIndex].BtnRoleAy.Length; Btn_Enemy_i++)
        {
            m_Team[teamIndex].IconData[Btn_Enemy_i] = BattleManager.GetArenaEnemyIconData(Btn_Enemy_i);//ENPC 
            if (m_Team[teamIndex].IconData[Btn_Enemy_i].Icon != 0)
            {
                m_Team[teamIndex].BtnRoleAy[Btn_Enemy_i].initBtn(0, m_Team[teamIndex].IconData[Btn_Enemy_i], true, ESect.None);
                m_Team[teamIndex].INDEX_HERO[Btn_Enemy_i] = (byte)Btn_Enemy_i;
            }
            else
            {
                m_Team[teamIndex].BtnRoleAy[Btn_Enemy_i].CloseBtn();
            }
        }


        // Uses the same mode rule as team 0, reading enemy slots i + 3.
        for (int i = 0; i < m_MaxFormation; i++)
        {
            switch (m_PVPmode)
            {
                case EOtherTeamIndex.Arena3:
                    show = false;
                    break;
                case EOtherTeamIndex.Arena6:
                    if (i > 2) show = false;
                    if (i <= 2) show = true;
                    break;
                case EOtherTeamIndex.Arena9:
                    show = true;
                    break;
            }

            if (show)
            {
                m_Team[teamIndex].IconData[i + 3] = BattleManager.GetArenaEnemyIconData(i + 3);//ENPC
                m_Team[teamIndex].INDEX_HERO[i + 3] = (byte)(i + 3);
                m_Team[teamIndex].FormationUnit[i].SetPVPHeadBTN(m_Team[teamIndex].IconData[i + 3], true);
            }
            m_Team[teamIndex].FormationUnit[i].SetActive(show);
        }

        // Leader bonus is taken from the warrior in team slot 0 and followed by text 429.
        m_Lablel_LeaderADD.text = Singleton<Warrior>.Inst.GETLeaderADD(Singleton<CArenaData>.Inst.m_RankData[Showindex].m_ArenaTeam[0]) + Text.Get(429);
    }


    public void UpdateRoleheadHP(RoleController iRoleCon)
    {
        // Hands the controller to every team-0 button; each button decides for itself whether the
        // role is its own.
        for (int i = 0; i < m_Team[0].BtnRoleAy.Length; i++)
        {
            m_Team[0].BtnRoleAy[i].UpdateHP(iRoleCon);
        }
    }
    public void UpdateRoleheadHP_opponent(RoleController iRoleCon)
    {
        for (int i = 0; i < m_Team[1].BtnRoleAy.Length; i++)
        {

            m_Team[1].BtnRoleAy[i].UpdateHP(iRoleCon);
        }
    }



    /// <summary>
    /// Either puts a new role on the first empty button, or replaces the first button whose role is
    /// gone from the stage or dead, and then stops. Team indexes of 2 or more are ignored.
    /// </summary>
    public void ChangeHero(byte iTeamIndex, uint iNewRoleID)
    {
        if (iTeamIndex >= m_TeamCount) { return; }

        for (int i = 0; i < m_MaxBtnRole; i++)
        {
            if (m_NowMembersRoleID[iTeamIndex, i] == 0) //舊角色ID為0表示剛生成或者是重整，或者是暴走角色無法下指令
            {
                m_NowMembersRoleID[iTeamIndex, i] = iNewRoleID;
                m_Team[iTeamIndex].m_countGOBattle++;
                m_Team[iTeamIndex].BtnRoleAy[i].initBtn(iNewRoleID, default(WarriorIconData), true, ESect.None);
                break;
            }
            else
            {
                if (!Singleton<Stage>.Inst.roles.ContainsKey(m_NowMembersRoleID[iTeamIndex, i])
                    || Singleton<Stage>.Inst.roles[m_NowMembersRoleID[iTeamIndex, i]].isDead)
                {
                    // Marks the dead hero's icon, then rotates INDEX_HERO left from i up to the
                    // last used slot, (int)m_PVPmode * 3 - 1, and moves the dead slot to the end.
                    // For example, with order {0,1,2,3,4,5}, the role on button 1 dead and a last
                    // used slot of 5, the order becomes {0,2,3,4,5,1}.
                    byte oldIndex = m_Team[iTeamIndex].INDEX_HERO[i];
                    m_Team[iTeamIndex].IconData[oldIndex].Death = true;

                    for (int j = i; j < (int)m_PVPmode * 3 - 1; j++)
                    {
                        m_Team[iTeamIndex].INDEX_HERO[j] = m_Team[iTeamIndex].INDEX_HERO[j + 1];
                    }
                    m_Team[iTeamIndex].INDEX_HERO[(int)m_PVPmode * 3 - 1] = oldIndex;


                    // Moves the role IDs and icons of the later buttons one place left, so live
                    // roles keep their relative order.
                    for (int j = i; j < m_MaxBtnRole - 1; j++) //移動方塊顯示順序
                    {
                        m_NowMembersRoleID[iTeamIndex, j] = m_NowMembersRoleID[iTeamIndex, j + 1];
                        m_Team[iTeamIndex].BtnRoleAy[j].initBtn(m_NowMembersRoleID[iTeamIndex, j],
                            m_Team[iTeamIndex].IconData[m_Team[iTeamIndex].INDEX_HERO[j]], true, ESect.None);
                    }

                    // The new role goes on the last button, with the icon of the hero now at
                    // INDEX_HERO[2], which was the first reserve before the rotation.
                    m_NowMembersRoleID[iTeamIndex, m_MaxBtnRole - 1] = iNewRoleID;
                    m_Team[iTeamIndex].m_countGOBattle++;
                    m_Team[iTeamIndex].BtnRoleAy[m_MaxBtnRole - 1].initBtn(iNewRoleID,
                            m_Team[iTeamIndex].IconData[m_Team[iTeamIndex].INDEX_HERO[m_MaxBtnRole - 1]], true, ESect.None);

                    for (int j = 0; j < m_MaxFormation; j++) //陣型切換
                    {
                        bool i_show = false;
                        switch (m_PVPmode)
                        {
                            case EOtherTeamIndex.Arena3:
                                i_show = false;
                                break;
                            case EOtherTeamIndex.Arena6:
                                if (j > 2) i_show = false;
                                if (j <= 2) i_show = true;
                                break;
                            case EOtherTeamIndex.Arena9:
                                i_show = true;
                                break;
                        }
                        if (i_show)
                        {
                            // Formation frames show the reserves after the rotation, INDEX_HERO[3]
                            // onward, so the dead hero appears last.
                            m_Team[iTeamIndex].FormationUnit[j].SetPVPHeadBTN(m_Team[iTeamIndex].IconData[m_Team[iTeamIndex].INDEX_HERO[j + 3]], true);
                            m_Team[iTeamIndex].FormationUnit[j].SetActive(i_show);
                        }
                    }
                    break;
                }
            }//if每個do
        }   //for
    }       //function

    public bool CameraTargetUpdate()
    {
        // Works only in the Normal stage state; otherwise it returns false and leaves m_Nosurvivor
        // unchanged.
        if (Singleton<Stage>.Inst.state != EStageState.Normal) { return false; }

        for (int i = 0; i < m_Team[0].BtnRoleAy.Length; i++)
        {
            // The first team-0 button that can take the camera wins, and the search stops there.
            if (m_Team[0].BtnRoleAy[i].setCamera())
            {
                m_Nosurvivor = false;
                return true;
            }
        }
        // No button could take the camera, so the camera is frozen. m_Nosurvivor is set if any
        // team-0 icon is still not dead, so the timer setter keeps retrying.
        Singleton<Stage>.Inst.FreezeCamera();


        for (int i = 0; i < m_Team[0].IconData.Length; i++)
        {
            if (!m_Team[0].IconData[i].Death)
            {
                m_Nosurvivor = true;
                break;
            }
        }
        return false; //這裡的false是代表全部死亡
    }
    /// <summary>
    /// Waits one second and then retries the camera search once.
    /// </summary>
    System.Collections.IEnumerator AllDead()
    {
        yield return new WaitForSeconds(1);
        CameraTargetUpdate();
    }

    public void StartRoar()
    {
        // The sound depends on the gender of the hero on the first team-0 button; any other gender
        // leaves the ID at 0, which is still passed to PlaySound.
        ushort tSoundID = 0;
        switch (m_Team[0].BtnRoleAy[0].GetHeroGender())
        {
            case EGender.Boy:
                tSoundID = 8060;
                break;
            case EGender.Girl:
                tSoundID = 8057;
                break;
        }
        Audio.PlaySound(tSoundID, null);
    }


    public void ShowMSG()
    {
        UIs.AddCenterMessage(Text.Get(80069), false);
    }

    public void ShowJoin(string i_Heroname, int i_Force)
    {
        if (i_Heroname == string.Empty || i_Heroname == null)
        {
            return;
        }

        // Force 0 is treated as force 2, and the force then indexes the skill colour table for
        // background, cloud and label colours.
        if (i_Force == 0) i_Force = 2;

        m_Label_Join.text = i_Heroname + Text.Get(80076);
        m_Sprite_JoinBG.color = Consts.m_SkillColorAy[i_Force].Color_BG;
        m_Sprite_JoinCloud.color = Consts.m_SkillColorAy[i_Force].Color_Cloud;
        m_Label_Join.gradientTop = Consts.m_SkillColorAy[i_Force].Color_LabelTop;
        m_Label_Join.effectColor = Consts.m_SkillColorAy[i_Force].Color_LabelSide;
        // Rewinds before activating so that a second join restarts the animation from the
        // beginning.
        m_Ani_Join.Rewind();
        m_Ani_Join.gameObject.SetActive(true);
        // Force 2 plays one clip and every other force plays the "_right" clip.
        if (i_Force == 2)
        {
            m_Ani_Join.Play("Great Jedi");
        }
        else
        {
            m_Ani_Join.animation.Play("Great_Jedi_right");
            
        }
    }

    void Update()
    {
        // Counts only in the Normal state. Once the time drops to 0 or below, LeaveStage(false) is
        // called, and the > 0 test stops further calls on later frames.
        if (Singleton<Stage>.Inst.state == EStageState.Normal && m_TimeCounterDown_S > 0)
        {
            m_TimeCounterDown_S -= Time.deltaTime;
            if (m_TimeCounterDown_S > 0)
            {
                m_showTime = Mathf.FloorToInt(m_TimeCounterDown_S);
            }
            else
            {
                BattleManager.Inst.LeaveStage(false);
            }
        }
    }

}
