/*
 * Holds the client-side state of the expedition activity and its packet traffic. SendClientSocket
 * builds requests by protocol and sub-id. ReceiveServerSocket reads each reply field by field and
 * stores progress in m_Schedule, stage details and own hero HP in m_InformationData, and rewards
 * in m_RewardAy, then refreshes UIExpedition. A round runs like this: stage information (73) opens
 * the panel, fight ready (71) loads the battle through FightReady, and the battle reports back
 * through victory (72), whose loss path sets the team's HP to zero. IsHeroAllDead is worked out
 * again whenever own HP changes.
 */
using System;
using System.Collections.Generic;

public class MExpedition_Manager : Singleton<MExpedition_Manager>
{
    public enum EDifficultylndex : byte
    {
        None = 0,
        Easy = 1,       //簡單
        Difficult,       //困難
    }
    /// <summary>
    /// Progress taken from the login update: current stage index, difficulty and reset count.
    /// </summary>
    public struct Schedule
    {
        public byte Index;          //進度關卡

        private EDifficultylndex _Difficultylndex;
        /// <summary>
        /// Setting through this property redraws UIExpedition when it is open; the constructor
        /// writes the backing field, so a newly built Schedule causes no redraw.
        /// </summary>
        public EDifficultylndex Difficultylndex  
        {
            get
            {
                return _Difficultylndex;
            }
            set
            {
                _Difficultylndex = value;
                if(UIs.GetUI<UIExpedition>() != null && UIs.Visible<UIExpedition>())
                    UIs.GetUI<UIExpedition>().SetUIinformation();
            }
        }   //困難度選項
        public byte ResetCount; //重置次數


        public Schedule(byte Index, byte Difficultylndex, byte ResetCount)
        {
            this.Index = Index;
            _Difficultylndex = (EDifficultylndex)Difficultylndex;
            this.ResetCount = ResetCount;
        }
    }
    public struct FightResult
    {
        public ushort HeroID;
        public uint HeroHP;
    }
    public struct InformationHeorData
    {
        public byte Id;
        public byte level;
        public EHeroRank Color;
    }
    /// <summary>
    /// Used both for enemies, which are filled in full from stage information, and for own heroes,
    /// where only Id, HP and HP_Max are set.
    /// </summary>
    public struct SimpleHeroData
    {
        public ushort Id;
        public ushort Level;
        public byte Class;
        public uint HP;
        public uint HP_Max;
    }
    public class InformationData
    {
        public byte Index;         //進度關卡
        public string EnemyName;
        public SimpleHeroData[] EnemyHeroDataAy;
        /// <summary>
        /// Own heroes by id; entries are only added or updated here, never removed, so they carry
        /// over from one reply to the next.
        /// </summary>
        public Dictionary<ushort, SimpleHeroData> MyHeroDataAy = new Dictionary<ushort, SimpleHeroData>();



        /// <summary>
        /// Always six slots, and stage information reads exactly six rewards into them.
        /// </summary>
        public RewardData[] RewardAy = new RewardData[6];


    }

    /// <summary>
    /// Stage count, shown as the denominator in the panel's position label.
    /// </summary>
    public const byte DataLength = 8;

    public const ushort Flags_Easy = 749;

    /// <summary>
    /// Raised by one each time a checkpoint's Updates finds it finished and its reward claimed.
    /// </summary>
    public byte PassNumber = 0;

    public MExpedition_Manager.Schedule m_Schedule = new MExpedition_Manager.Schedule();

    /// <summary>
    /// Cleared on each login progress update.
    /// </summary>
    public bool m_PushReset = false;

    public InformationData m_InformationData = new InformationData();


    public byte m_victorydefeat;
    /// <summary>
    /// These and m_victorydefeat are written into the victory request as they stand.
    /// </summary>
    public FightResult[] m_MyHeroAy;
    public FightResult[] m_EnemyHeroAy;

    public RewardData[] m_RewardAy;



    /// <summary>
    /// Stage ids by expedition position: FightReady looks up entry Index - 1, so position 1 uses
    /// the first entry and position 8 the last.
    /// </summary>
    private readonly ushort[] FigthFlagsAy = new ushort[]
    {        
        54601,
        54602,
        54603,
        54604,
        54605,
        54606,
        54607,
        54608,
    };

    public bool GoFight = false;
   
    /// <summary>
    /// True when no own hero has HP left; worked out again after each HP read and after a loss.
    /// </summary>
    public bool IsHeroAllDead = false;



    /// <summary>
    /// Builds and sends one request. ivalue1 picks the protocol and ivalue2 the sub-id; iparams
    /// carry the values some requests need, and pairs not listed send nothing.
    /// </summary>
    public void SendClientSocket(byte ivalue1, byte ivalue2, params object[] iparams)
    {
        Packet pak = new Packet();
        switch (ivalue1)
        {
            case (byte)EProtocol.Noitce:
                {
                    switch (ivalue2)
                    {
                        case (byte)ENotice.SystemOpenCompleteNotice:
                            {
                                // Sends 1 when the player's flag bit 740 is set, else 0.
                                if (Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, 740) )
                                    pak.Add(1);
                                else
                                    pak.Add(0);
                                ClientSocket.Send(ivalue1, ivalue2, pak,true,true);
                            }
                            break;
                        default:
                            break;
                    }
                }
                break;
            case (byte)EProtocol.EactivityRealmPath:
                {
                    switch (ivalue2)
                    {
                        case (byte)EActivityRealmPath.ResetStage:           //70	重置關卡
                            {
                                // The caller passes the value sent with a reset as iparams[0].
                                pak.Add(iparams[0]);
                                ClientSocket.Send(ivalue1, ivalue2, pak, true, true);
                            }
                            break;
                        case (byte)EActivityRealmPath.FightReady:           //71	要求進行武林長征關卡 ，
                            //回應 俠客資料，關卡資料，怪物資料
                            //等待後端回應後俠客前端才能進入戰鬥
                            {

                                // Packet order: the stage index, then every hero id in the
                                // expedition team.
                                pak.Add(m_InformationData.Index);
                                byte i = 0;
                                for (; i < Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[(byte)ETeamIndex.Expedition].HeroIDAy.Length; i++)                                            //4位上陣武將
                                {
                                    pak.Add(Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[(byte)ETeamIndex.Expedition].HeroIDAy[i]);
                                }

                                // Player info is replaced with a new entry holding the role's
                                // level and exp; then team slots 0 to 2 fill the warrior info
                                // entries, which are created on first use.
                                Singleton<Role>.Inst.m_PlayerInfo = new InfoTmpData();
                                Singleton<Role>.Inst.m_PlayerInfo.SetData((ushort)0, Singleton<Role>.Inst.roleData.level, (uint)Singleton<Role>.Inst.roleData.exp, (byte)0);

                                for (i = 0; i < 3; i++)//上線玩家主角與武將的資訊
                                {
                                    if (Singleton<Role>.Inst.m_WarriorInfoAy[i] == null)
                                    {
                                        Singleton<Role>.Inst.m_WarriorInfoAy[i] = new InfoTmpData();
                                    }
                                    WarriorSaveData TempWarriorSaveData = Singleton<Warrior>.Inst.GetWarriorByID((ushort)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[(byte)ETeamIndex.Expedition].HeroIDAy[i]);
                                    Singleton<Role>.Inst.m_WarriorInfoAy[i].SetData(TempWarriorSaveData.npcId, TempWarriorSaveData.level, TempWarriorSaveData.exp, TempWarriorSaveData.star);
                                }
                                ClientSocket.Send(ivalue1, ivalue2, pak, true, true);
                            }
                            break;
                        case (byte)EActivityRealmPath.VictoryFight:         //72	要求結算武林長征關卡
                            {
                                pak.Add(m_InformationData.Index);        //關卡順序
                                pak.Add(m_victorydefeat);              //勝負紀錄
                                // Sends the stored fight result fields exactly as they were last
                                // set.
                                pak.Add(m_MyHeroAy);        //我方隊員資料資料
                                pak.Add(m_EnemyHeroAy);     //敵方隊員資料資料
                                ClientSocket.Send(ivalue1, ivalue2, pak, true, true);
                            }
                            break;
                        case (byte)EActivityRealmPath.HeroInformation:      //73	要求俠客資料
                            {
                                // iparams[0] is the 1-based stage position; checkpoints pass Index
                                // + 1.
                                pak.Add(iparams[0]);
                                ClientSocket.Send(ivalue1, ivalue2, pak, true, true);
                            }
                            break;
                        case (byte)EActivityRealmPath.Reward:               //74	領取獎勵
                            {      
                                pak.Add(iparams[0]);
                                ClientSocket.Send(ivalue1, ivalue2, pak, true, true);
                            }
                            break;
                        case (byte)EActivityRealmPath.HeroHP:               //75   俠客生命
                            {
                                // Asks for own hero HP; this request carries no body.
                                ClientSocket.Send(ivalue1, ivalue2, true, true);
                            }
                            break;
                        default:
                            break;
                    }
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Handles replies. For login updates, icase[0] picks the sub-case. Every expedition reply
    /// starts with a result byte, and the handler stops after logging when that byte is not
    /// Success.
    /// </summary>
    public void ReceiveServerSocket(byte ivalue1, byte ivalue2, Packet packet, params byte[] icase)
    {
        byte result, rewardCount;

        switch (ivalue1)
        {
            case (byte)EProtocol.Login:
                {
                    switch ((ELogin)ivalue2)
                    {
                        case ELogin.Update:
                            {
                                switch (icase[0])
                                {
                                    case (byte)ELoginUpdate.MyUpdateable:           //LOGIN_67	檢查我的資訊更新是否正確
                                        {
                                            m_PushReset = false;
                                            // Arguments are evaluated left to right, so the three
                                            // bytes are read as stage index, difficulty and reset
                                            // count, in that order.
                                            m_Schedule = new Schedule(packet.Get<byte>((byte)0), packet.Get<byte>((byte)0), packet.Get<byte>((byte)0));

                                            if (UIs.GetUI<UIExpedition>() != null &&UIs.Visible<UIExpedition>())
                                                UIs.GetUI<UIExpedition>().SetUIinformation();

                                            // Once progress arrives, own HP is requested so the HP
                                            // data matches the new progress.
                                            SendClientSocket((byte)EProtocol.EactivityRealmPath, (byte)EActivityRealmPath.HeroHP);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                            break;
                    }
                }
                break;
            case (byte)EProtocol.EactivityRealmPath:
                {
                    switch ((EActivityRealmPath)ivalue2)
                    {
                        case EActivityRealmPath.ResetStage:           //70	重置關卡
                            {
                                result = packet.Get<byte>((byte)0);
                                if (result != (byte)EReception.Success)
                                {
                                    D.Log(string.Format("重置關卡[失敗] 代碼:{0}", result));
                                    // Only result 7 also shows message 2465 to the player.
                                    if (result == 7)
                                        UIs.AddCenterMessage(string.Format(Text.Get(2465), new System.Object[] { }), false);
                                    return;
                                }
                                D.Log("重置成功");
                                //重置時
                                rewardCount = packet.Get<byte>((byte)0);
                                // Each reward granted by the reset is kept and announced with its
                                // count from parameters[1].
                                m_RewardAy = new RewardData[rewardCount];
                                for (byte i = 0; i < rewardCount; i++)
                                {
                                    m_RewardAy[i] = packet.Get<RewardData>(new RewardData());
                                    UIs.AddCenterMessage(string.Format(Text.Get(2450), Singleton<Mission>.Inst.InsertColorcode(m_RewardAy[i]), m_RewardAy[i].parameters[1]), false);
                                }
                                UIs.GetUI<UIExpedition>().SetUIinformation();
                            }
                            break;
                        case EActivityRealmPath.FightReady:           //71	要求進行武林長征關卡 
                            {
                                result = packet.Get<byte>((byte)0);
                                if (result != (byte)EReception.Success)
                                {
                                    D.Log(string.Format("要求進行武林長征關卡[失敗] 代碼:{0}", result));
                                    return;
                                }
                                FightReady(packet);
                            }
                            break;
                        case EActivityRealmPath.VictoryFight:         //72	要求結算武林長征關卡
                            {
                                result = packet.Get<byte>((byte)0);
                                if (result != (byte)EReception.Success)
                                {
                                    D.Log(string.Format("要求結算武林長征關卡[失敗] 代碼:{0}", result));
                                    return;
                                }
                                byte Victory = packet.Get<byte>((byte)0);
                                rewardCount = packet.Get<byte>((byte)0);
                                EStageInfoType Type;
                                RewardData[] Rewardata;
                                // Only a win (1) carries rewards to read; a loss shows an empty
                                // list and marks the team's heroes as fallen.
                                if (Victory == 1)
                                {
                                    Type = EStageInfoType.Expedition_Win;
                                    Rewardata = new RewardData[rewardCount];
                                    for (byte i = 0; i < rewardCount; i++)
                                        Rewardata[i] = packet.Get<RewardData>(new RewardData());
                                }
                                else
                                {
                                    Type = EStageInfoType.Expedition_Lose;
                                    Rewardata = new RewardData[]{};
                                    UpDataMyHeroHp();
                                }
                                // Plays the activity end show with the win or lose type and the
                                // rewards read above.
                                Singleton<Stage>.Inst.PlayStageShow(EStageShow.ActivityEnd, Type, Rewardata);

                                if (UIs.GetUI<UIExpedition>() != null)
                                {
                                    // Hides the stage panel and brings the main buttons back once
                                    // the result is shown.
                                    UIs.GetUI<UIExpedition>().m_Information.UIOjb = false;
                                    UIs.GetUI<UIExpedition>().m_Button_Exchange.SetActive(true);
                                    UIs.GetUI<UIExpedition>().m_Button_Reset.SetActive(true);
                                }

                            }
                            break;
                        case EActivityRealmPath.HeroInformation:      //73	要求俠客資料
                            {
                                result = packet.Get<byte>((byte)0);
                                if (result != (byte)EReception.Success)
                                {
                                    D.Log(string.Format("要求武林長征關卡資料結果[失敗] 代碼:{0}", result));
                                    return;
                                }
                                // Own HP comes first in this reply, so it must be read before the
                                // stage fields.
                                SetMyHeroHp(packet);

                                m_InformationData.Index = packet.Get<byte>((byte)0);
                                m_InformationData.EnemyName = packet.Get<string>(string.Empty);
                                rewardCount = packet.Get<byte>((byte)0);
                                m_InformationData.EnemyHeroDataAy = new SimpleHeroData[rewardCount];
                                for (byte i = 0; i < rewardCount;i++)
                                {
                                    SimpleHeroData TempSimpleHeroData = new SimpleHeroData();
                                    TempSimpleHeroData.Id = packet.Get<ushort>((ushort)0);                 //俠客ID
                                    TempSimpleHeroData.Level = packet.Get<ushort>((ushort)0);              //等級
                                    TempSimpleHeroData.Class = packet.Get<byte>((byte)0);          //稀有度
                                    TempSimpleHeroData.HP = packet.Get<uint>((uint)0);                     //血量
                                    TempSimpleHeroData.HP_Max = packet.Get<uint>((uint)0);                     //血量最高
                                    m_InformationData.EnemyHeroDataAy[i] = TempSimpleHeroData;
                                }
                                // Exactly six rewards follow the enemies and fill the fixed slots.
                                for (byte i = 0; i < m_InformationData.RewardAy.Length; i++)
                                {
                                    m_InformationData.RewardAy[i] = packet.Get<RewardData>(default(RewardData));
                                }
                                

                                // Passes the singleton's own data, the same object as
                                // m_InformationData here.
                                UIs.GetUI<UIExpedition>().m_Information.OpenUI(Singleton<MExpedition_Manager>.Inst.m_InformationData);
                            }
                            break;
                        case EActivityRealmPath.Reward:               //74	領取獎勵
                            {
                                result = packet.Get<byte>((byte)0);
                                if (result != (byte)EReception.Success)
                                {
                                    D.Log(string.Format("要求領取武林長征關卡獎勵[失敗] 代碼:{0}", result));
                                    return;
                                }
                                rewardCount = packet.Get<byte>((byte)0);
                                m_RewardAy = new RewardData[rewardCount];
                                for (byte i = 0; i < rewardCount; i++)
                                {
                                    m_RewardAy[i] = packet.Get<RewardData>(new RewardData());

                                    // Each claimed reward is announced with its color-coded name
                                    // and its count.
                                    UIs.AddCenterMessage(string.Format(Text.Get(2450), Singleton<Mission>.Inst.InsertColorcode(m_RewardAy[i]), m_RewardAy[i].parameters[1]), false);
                                }
                                UIs.GetUI<UIExpedition>().SetUIinformation();
                            }
                            break;
                        case EActivityRealmPath.HeroHP:               //75   俠客生命
                            {
                                result = packet.Get<byte>((byte)0);
                                if (result != (byte)EReception.Success)
                                {
                                    D.Log(string.Format("要求我方俠客生命[失敗] 代碼:{0}", result));
                                    return;
                                }
                                // A separate HP reply uses the same layout as the HP block inside
                                // stage information.
                                SetMyHeroHp(packet);
                            }
                            break;
                        default:
                            break;
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Reads a count byte, then that many pairs of hero id and HP, and merges them into
    /// MyHeroDataAy. HP_Max is not sent; it is worked out again from the local warrior's advanced
    /// attributes.
    /// </summary>
    private void SetMyHeroHp(Packet packet)
    {
        {
            //init HeroHp Data
            ushort ID;
            uint HP;
            SimpleHeroData TempMyHeroDataAY;
            byte length = packet.Get<byte>((byte)0);
            for (byte i = 0; i < length; i++)
            {
                ID = packet.Get<ushort>((ushort)0);              //我方俠客ID
                HP = packet.Get<uint>(0);                 //HP
                if (m_InformationData.MyHeroDataAy.ContainsKey(ID))
                {
                    // SimpleHeroData is a struct, so the value taken out here is a copy and must
                    // be written back into the dictionary for the change to last.
                    m_InformationData.MyHeroDataAy.TryGetValue(ID,out TempMyHeroDataAY);
                    TempMyHeroDataAY.Id = ID;
                    TempMyHeroDataAY.HP = HP;
                    TempMyHeroDataAY.HP_Max = SAVMyHeroHPMax(ID);
                    m_InformationData.MyHeroDataAy[ID] = TempMyHeroDataAY;
                }
                else
                {
                    TempMyHeroDataAY = new SimpleHeroData();
                    TempMyHeroDataAY.Id = ID;
                    TempMyHeroDataAY.HP = HP;
                    TempMyHeroDataAY.HP_Max = SAVMyHeroHPMax(ID);
                    m_InformationData.MyHeroDataAy.Add(ID, TempMyHeroDataAY);
                }
            }

            // Worked out again after every merge, so the flag follows the latest HP.
            IsHeroAllDead = _IsHeroAllDead;


        }
    }
    //戰鬥 = SEND.72
    public void FightReady(Packet iPacket)
    {
        // Index is 1-based here, so position 3 reads FigthFlagsAy[2]; a stage id not in stageData
        // ends the call before the rest of the packet is read.
        ushort ID = FigthFlagsAy[m_InformationData.Index - 1];
        if (!Singleton<Data>.Inst.stageData.ContainsKey(ID))
        {
            return;
        }

        // The rest of the packet holds enemy data, then two ushorts for the damage random index,
        // read in that order.
        BattleManager.SetExpeditionEnemyData(iPacket);
        DamageCalculate.SetRandomIndex(iPacket.Get<ushort>((ushort)0), iPacket.Get<ushort>((ushort)0));

        Singleton<Stage>.Inst.ChangeStage(ID, (byte)0, EActivityType.None);
        CoroutineMgr.StartCoroutineEx(Main.ToGame(EOtherTeamIndex.Non));
        // When the stage ends, the battle reports its result through the victory request (72).
        BattleManager.EnterStage(ID, new ProtocolIndex((byte)EProtocol.EactivityRealmPath, (byte)EActivityRealmPath.VictoryFight),EVerifier.Client);
    }

    /// <summary>
    /// Current HP of an own hero, or 0 with a log line when the id is unknown.
    /// </summary>
    public uint GetHerorHp(ushort iID)
    {
        uint Hp = 0;
        if (m_InformationData.MyHeroDataAy.ContainsKey(iID))
        {
            SimpleHeroData TempSimpleHeroData;
            m_InformationData.MyHeroDataAy.TryGetValue(iID,out TempSimpleHeroData);
           
            Hp = TempSimpleHeroData.HP;
        }
        else
        {
            D.Log("無此相關俠客資料ID:"+iID);
        }
        return Hp;
    }
    /// <summary>
    /// Builds the full attribute array for the warrior with this id and returns its HP entry as the
    /// maximum.
    /// </summary>
    private uint SAVMyHeroHPMax(ushort iId)
    {
        int[] AttirAy = new int[(byte)EAttributes.Max];
        WarriorSaveData iData = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(iId));
        FightFormula.GetAdvAttribute(iData, ref AttirAy);
        return (uint)AttirAy[(byte)EAttributes.HP];
    }
    /// <summary>
    /// Redraws the expedition screen only when it is open.
    /// </summary>
    public void NextDay()
    {
        if (UIs.GetUI<UIExpedition>() != null && UIs.Visible<UIExpedition>())
            UIs.GetUI<UIExpedition>().SetUIinformation();
    }
    /// <summary>
    /// Returns 1 as soon as any expedition award flag is still unset, otherwise 0.
    /// </summary>
    public byte RedDot_CheckReward()
    {
        for (int i = 0; i < Consts.Expedition_AwardFlagsAy.Length; i++)
        {
            if (!Function.GetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, Consts.Expedition_AwardFlagsAy[i]))
                return (byte)1;
        }
        return 0;
    }
    /// <summary>
    /// After a loss, each hero in the saved team that has HP data gets HP 0; heroes outside the
    /// team keep their HP.
    /// </summary>
    private void UpDataMyHeroHp()
    {
        MExpedition_Manager.SimpleHeroData TempData;
        uint[] CopyTeam = Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[3].HeroIDAy;
        for (byte i = 0; i < CopyTeam.Length; i++)
        {
            if (m_InformationData.MyHeroDataAy.ContainsKey((ushort)CopyTeam[i]))
            {
                m_InformationData.MyHeroDataAy.TryGetValue((ushort)CopyTeam[i], out TempData);
                TempData.HP = 0;
                m_InformationData.MyHeroDataAy[(ushort)CopyTeam[i]] = TempData;
            }
        }
        IsHeroAllDead = this._IsHeroAllDead;
    }
    /// <summary>
    /// True unless some entry has HP above zero, so an empty dictionary also counts as all dead.
    /// </summary>
    private bool _IsHeroAllDead
    {
        get
        {
            SimpleHeroData[] CopyTeam = new SimpleHeroData[this.m_InformationData.MyHeroDataAy.Count];
            this.m_InformationData.MyHeroDataAy.Values.CopyTo(CopyTeam, 0);
            for (byte i = 0; i < CopyTeam.Length; i++)
            {
                if (CopyTeam[i].HP > 0)
                {
                    return false;
                }
            }
            return true;
        }
    }

}
