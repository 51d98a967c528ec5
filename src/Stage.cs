/*
 * Owns the current stage or town: loads and caches scene objects, tracks every role, skill and
 * plant object present, and plays the queue of stage shows. ChangeStage, when the stage id
 * changes, clears the old stage through OnChangeStage and starts LoadStage, which ends in Ready;
 * towns load through ChangeScene instead. Outside towns, Update plays showQueue through
 * RunSequeencer in Ready and Normal, and each show's callback moves the state on. RoleAppear and
 * RoleDisappear keep roles, the pool and the lookup tables by npc, stage npc, owner and force in
 * step. Initialize must run first, since it builds the roots and role pool.
 */
#define DEBUG_LEVEL_LOG
#define DEBUG_LEVEL_ERROR

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using ResourceManagement;


//場景控制器
public class Stage : Singleton<Stage>
{
    #region Properties

    /// <summary>
    /// Seconds left before the player may switch heroes again. ChangePlayerControlHero sets it to
    /// 3, and Update counts it down in the ChangeScene and Normal states.
    /// </summary>
    float _ChangePlayerCD = 0f;
    ///<summary>玩家換角色的CD</summary>
    public float ChangePlayerCD
    {
        get { return _ChangePlayerCD; }
        set
        {
            // Writes are ignored while the cooldown is already zero, so the countdown in Update
            // cannot restart it; only ChangePlayerControlHero's direct write of 3 starts it again.
            if (_ChangePlayerCD != 0f)
            {
                // Clamps the last step at zero: with 0.1 left and a 0.25 s frame, 0.1 - 0.25 =
                // -0.15 is stored as 0, which then holds until the next hero switch.
                if (_ChangePlayerCD > 0f && value <=0f )
                {
                    _ChangePlayerCD = 0f;
                }
                else
                {
                    _ChangePlayerCD = value;
                }
            }
        }
    }
    float _ChangePlayerCD_Reset
    {
        get { return 3f; }
    }

    ///<summary>當前CD占總的百分比</summary>
    public float ChangPlayerCDRate
    {
        // Fraction of the cooldown still left: 1 right after a switch and 0 when switching is
        // ready again. For example, 1.5 s left gives 1.5 / 3 = 0.5.
        get { return _ChangePlayerCD / _ChangePlayerCD_Reset; }
    }

    ///<summary>玩家控制的角色</summary>
    public RoleController player
    {
        get
        {
            // Lazy lookup cached in myRole. When the id is not in roles, TryGetValue leaves myRole
            // null, so the lookup repeats on the next read. OnChangeStage clears the cache and
            // ChangePlayerControlHero replaces it.
            if (myRole == null)
            {
                uint roleId = Singleton<Role>.Inst.roleId;

                // In fight scenes the controlled hero is the m_PlayerControlHeroIndex entry of
                // m_FightingTeamHeroIDs rather than the account's own role id. The index stays -1
                // until RoleAppear adds the first team hero.
                if (Singleton<Stage>.Inst.IsFightScene() && m_PlayerControlHeroIndex >= 0 && m_PlayerControlHeroIndex < m_FightingTeamHeroIDs.Count)
                {
                    roleId = m_FightingTeamHeroIDs[m_PlayerControlHeroIndex];
                }
                roles.TryGetValue(roleId, out myRole);
            }
            return myRole;
        }
        set
        {
            // Only arena stages accept an outside assignment. SetCamera uses this to make its
            // target the player there; other stages ignore the write.
            if (kind == EStage.Arena)
            {
                myRole = value;

            }
        }
    }
  
    //Hierarchy的前導名稱
    public const string Hierarchy_Scene_Prefix = "SCENE_0";

    ///<summary>[英雄只出角色起始的位置]</summary>
    private HEVector3 _m_startpoint = new HEVector3(0,0,0);
    /// <summary>
    /// Returns null until something assigns a position. ChangePhase clears StartPointCheck before
    /// loading a new scene and waits for the next assignment, so callers must handle null in
    /// between.
    /// </summary>
    public HEVector3 StartPoint
    {
        get
        {
            if (StartPointCheck) 
            {
                return _m_startpoint;
            }
            else
            {
                return null;
            }
        }
        set
        {
            StartPointCheck = true;
            _m_startpoint =value;
        }
    }
    ///<summary>Start的位置</summary>
    bool StartPointCheck = false;
    /// <summary>
    /// Direction the controlled hero faces after a scene change: ChangePhase turns it toward
    /// StartPoint + StartPointRotation * 150.
    /// </summary>
    public Vector3 StartPointRotation;

    ///<summary>動畫在播放的時候</summary>
    public bool m_ADplay = false;
    /// <summary>
    /// Chooses which of the two m_CameraBlockhead transforms the next FreezeCamera call uses; each
    /// call of either overload flips it.
    /// </summary>
    bool m_Blockhead_Remanber = false;
    /// <summary>
    /// Two spare transforms the camera can be pointed at when it must stop following a role.
    /// LoadStage creates them when they are missing, so FreezeCamera needs a stage to have loaded
    /// first.
    /// </summary>
    public Transform[] m_CameraBlockhead = new Transform[2];
    #endregion

    #region Constants

    /// <summary>
    /// Passed to the role pool and to roleArray when Initialize builds them.
    /// </summary>
    const int INIT_POOL_NUM = 50;
    const int ARRAY_INC_NUM = 40;
    /// <summary>
    /// Visible-player caps per quality that UpdateQuality copies into playerLimit. All three are
    /// 25; any other quality gives 0, which turns the cap off in RoleAppear and UpdateQuality.
    /// </summary>
    const byte ROLE_LIMIT_LOW = 25;
    const byte ROLE_LIMIT_MEDIUM = 25;
    const byte ROLE_LIMIT_HIGH = 25;

    ///<summary>最多場景數量(3)</summary>
    public const int m_MaxStageCount = 3;

    #endregion

    #region Public Members

    ///<summary>場景本體</summary>
    GameObject m_Scene;

    ///<summary>角色根節點</summary>
    public GameObject roleRoot;
    ///<summary>玩家事件觸發器</summary>
    public RoleEventListener playerEventTrigger;

    ///<summary>換角色的回呼</summary>
    public RoleCanControl m_RoleCanControl;
    public delegate bool RoleCanControl(uint iRoleID);

    public System.DateTime startTime;
    public uint stageInfo;
    public RoleController GeneralRoleController;
    public RoleController ProtectRoleController;
    public int m_StageIndex;
    public GameObject m_Lobby;
    /// <summary>
    /// Town scene objects made by LoadScene, each named SCENE_0 plus the scene name. ChangeScene
    /// shows the matching one and hides the rest; the list may hold null for loads that produced
    /// nothing.
    /// </summary>
    public List<GameObject> m_PreviousScene;
    // The lobby's to begin with, as m_IsTownSize begins on the lobby; ChangeScene sets each town's.
    public int m_NPCMax = 12;
    /// <summary>
    /// Counts town NPC models that have reported loading. ModelEndCallBack runs InitNPC once the
    /// count reaches m_NPCMax, and ChangeScene and OnChangeStage reset it.
    /// </summary>
    public int m_ModelEndCallBack;
    public GameObject BossCam;
    /// <summary>
    /// Ids of other players' pooled roles, used to hold town crowds under playerLimit. The local
    /// player's role and roles with a known npc id are never added.
    /// </summary>
    public List<uint> visiblePlayers = new List<uint>();
    /// <summary>
    /// Players beyond playerLimit in town, kept as bare BaseRoleController objects named
    /// "(Invisible)". They hold appearance, position, skills and status so UpdateQuality can bring
    /// them back as full roles.
    /// </summary>
    public Dictionary<uint, BaseRoleController> invisiblePlayers = new Dictionary<uint, BaseRoleController>();
    /// <summary>
    /// Every live pooled role by id. RoleDisappear and OnChangeStage must remove entries from here,
    /// roleArray and the index tables together.
    /// </summary>
    public Dictionary<uint, RoleController> roles = new Dictionary<uint, RoleController>();
    /// <summary>
    /// Disappear coroutines still running, by role id. A new RoleAppear or an immediate
    /// RoleDisappear stops the coroutine first, so an old exit does not keep acting on a role that
    /// has come back.
    /// </summary>
    public Dictionary<uint, CoroutineMgr.CoroutineEx> rolesDisappearing = new Dictionary<uint, CoroutineMgr.CoroutineEx>();
    /// <summary>
    /// Role ids grouped by npc id. RoleAppear fills it only for npc ids found in the npc data, and
    /// GetRoleIdByNpcId hands out these live sets.
    /// </summary>
    public Dictionary<ushort, HashSet<uint>> rolesNpcId = new Dictionary<ushort, HashSet<uint>>();
    public Dictionary<ushort, PlantObjectController> plantObjects = new Dictionary<ushort, PlantObjectController>();
    /// <summary>
    /// Plant objects grouped by phase and then by kind, in arrival order. ChangePhase switches
    /// triggers through it, and GetPlantObject returns the first entry.
    /// </summary>
    public Dictionary<ushort, Dictionary<EPlantObject, List<PlantObjectController>>> plantObjectSearchTable = new Dictionary<ushort, Dictionary<EPlantObject, List<PlantObjectController>>>();
    public Dictionary<uint, SkillController> skillObjects = new Dictionary<uint, SkillController>();
    /// <summary>
    /// Heroes the player may switch control between, in the order they appeared.
    /// m_PlayerControlHeroIndex points into this list.
    /// </summary>
    public List<uint> m_FightingTeamHeroIDs = new List<uint>();
    public float cameraDistance = 20f;
    public float cameraView = 20f;
    /// <summary>
    /// Which town scene is current, as chosen by ChangeScene. ChangeToTown reads it to pick how to
    /// return after a stage.
    /// </summary>
    public EStaticScene m_IsTownSize = EStaticScene.Lobby;
    public List<uint> m_UINPCID = new List<uint>();

    #endregion

    #region Private Members

    /// <summary>
    /// How ChangePhase set up the stage start: Movie when a sequencer show was already queued,
    /// Normal when not. WorldBoss and GuildChallenge set Normal in LoadStage.
    /// </summary>
    enum StageStartType : int
    {
        none = 0,
        Movie = 1,
        Normal = 2
    }
    /// <summary>
    /// Read by RunSequeencer and SequencerCallback to decide which of them closes the stage waiting
    /// UI.
    /// </summary>
    StageStartType m_StageStartDelayWaiting = StageStartType.none;
    //目前Stage的Logic Data
    public StageLogicData m_NOWSLD = null;
    //場景赤道高指定轉向
    public float cameraAngle = 0;
    //場景橫著轉向
    public float cameraRotation = 0;
    /* [主角載入時的定位物件]*/
    UnityEngine.GameObject skillRoot;
    //ChangeScene的根節點
    public GameObject SceneRoot;
    //進出城鎮切換場景會使用到物件的根節點
    public GameObject ChangeSceneObj;
    //英雄的本體
    GameObject emptyRole;
    ///<summary>角色對象池</summary>
    ResourceManagement.MonoBehaviourPool<RoleController> rolePool;
    ///<summary>角色控制器集合</summary>
    IndexArray<RoleController> roleArray;
    ///<summary>最後一次創建的RoleId</summary>
    uint lastCreateRoleId = 0xffffffff;

    ///<summary>玩家正在控制的角色</summary>
    RoleController myRole;

    ///<summary>最大怒氣量</summary>
    public byte currentFury;
    ///<summary>場景類型</summary>
    EStage _kind;

    /// <summary>
    /// Visible-player cap set by UpdateQuality; 0 means no cap.
    /// </summary>
    byte playerLimit;
    /// <summary>
    /// Bit flags read and written through Function.GetFlag and SetFlag: bit 1 is finished, bit 2 is
    /// waitForRevive and bit 3 is waitForEnd.
    /// </summary>
    byte flag;
    /// <summary>
    /// Keeps the AstarPath recast graph's tiles updated while a stage runs. LoadStage and
    /// ChangePhase create or reactivate it, and PreLoadStage and ClearScene destroy it.
    /// </summary>
    TileHandlerHelper m_tileHandlerHelper;
    bool m_IsFirstLoadHomeTown;
    Dictionary<ushort, HashSet<uint>> rolesNpcStageId = new Dictionary<ushort, HashSet<uint>>();
    /// <summary>
    /// Role ids by owner id. DecodeRoleAppear gives a player its own id as owner, so a player's set
    /// includes the player's own role.
    /// </summary>
    Dictionary<uint, HashSet<uint>> rolesOwnerId = new Dictionary<uint, HashSet<uint>>();
    Dictionary<byte, HashSet<uint>> rolesForceId = new Dictionary<byte, HashSet<uint>>();
    /// <summary>
    /// Index into m_FightingTeamHeroIDs of the hero the player controls. -1 means there is no team
    /// yet; RoleAppear sets it to 0 when the first hero joins.
    /// </summary>
    int m_PlayerControlHeroIndex = -1;
    /// <summary>
    /// Stage shows waiting to play. PlayStageShow adds to the back, and RunSequeencer starts at
    /// most one from the front per Update frame once the state allows.
    /// </summary>
    Queue<StageShow> showQueue = new Queue<StageShow>();

    ///<summary>場景清單</summary>
    public class QueueDictionary<TKey, TValue>
    {
        /// <summary>
        /// Guards the queue and dictionary inside Dequeue, Get and Enqueue.
        /// </summary>
        readonly object _syncRoot = new object();
        /// <summary>
        /// Cap that Enqueue passes to Restraint before each add.
        /// </summary>
        private const Int32 restraintVal = 5;
        ///<summary>存取索引</summary>
        private readonly Queue m_Queue = new Queue();
        ///<summary>存取物件</summary>
        private readonly Dictionary<TKey, TValue> m_Dictionary = new Dictionary<TKey, TValue>();
        public QueueDictionary()
        { }
        public int count
        {
            get { return m_Dictionary.Count; }
        }
        /// <summary>
        /// 移除資料
        /// </summary>
        public void Dequeue()
        {
            lock (_syncRoot)
            {
                // Takes the oldest key, skipping keys no longer in the dictionary. Queue.Dequeue
                // throws InvalidOperationException on an empty queue, so callers check the count
                // first, as Restraint does.
                TKey val = (TKey)m_Queue.Dequeue();
                while (!m_Dictionary.ContainsKey(val))
                {
                    val = (TKey)m_Queue.Dequeue();
                }
                // Evicted scene objects are destroyed, not just forgotten, so a cached scene must
                // not be used after eviction.
                if (m_Dictionary[val] is GameObject)
                    UnityEngine.GameObject.Destroy(m_Dictionary[val] as GameObject);
                m_Dictionary.Remove(val);
            }
        }
        /// <summary>
        /// 取資料記憶
        /// </summary>
        /// <param name="iKey">場景物件</param>
        /// <returns>Value</returns>
        public TValue Get(TKey iKey)
        {
            lock (_syncRoot)
            {
                // The indexer throws KeyNotFoundException for an absent key, so callers test
                // ContainsKey first.
                TValue temp = m_Dictionary[iKey];
                return temp;
            }
        }
        /// <summary>
        /// 是否包含此KEY
        /// </summary>
        /// <param name="iKey">KEY</param>
        /// <returns>判斷是否有此KEY</returns>
        public bool ContainsKey(TKey iKey)
        {
            return m_Dictionary.ContainsKey(iKey);
        }
        /// <summary>
        /// 加入資料到字典
        /// </summary>
        /// <param name="iKey">key</param>
        /// <param name="iVal">值</param>
        public void Enqueue(TKey iKey, TValue iVal)
        {
            lock (_syncRoot)
            {
                // Evicts before adding. With restraintVal 5, a queue of five is left alone and the
                // add makes six; the next Enqueue first evicts the oldest back down to five.
                // Dictionary.Add throws on a key already present, which is why callers check
                // ContainsKey first.
                Restraint(restraintVal);
                m_Dictionary.Add(iKey, iVal);
                m_Queue.Enqueue(iKey);
            }
        }
        public void Restraint(Int32 iVal)
        {
            // Evicts the oldest entries one at a time until at most iVal remain. Restraint(0)
            // empties the cache and destroys every cached scene; an empty queue is left untouched.
            if (m_Queue.Count > iVal)
            {
                Dequeue();
                if (m_Queue.Count > iVal)
                    Restraint(iVal);
            }
        }
    }

    ///<summary>[Hash記憶體容器,限制數量5個]</summary>
    public QueueDictionary<UInt16, GameObject> m_DicUsingScene = null;

    /// <summary>
    /// Makes Initialize run only once per instance.
    /// </summary>
    bool initialized = false;
    #endregion

    #region Public Properties

    ///<summary>場景類型</summary>
    public EStage kind
    {
        get { return this._kind; }
        private set
        {
            // Entering Town runs ClearScene when any stage scene is cached, which destroys those
            // scenes and the tile handler; other kinds only store the value.
            _kind = value;
            switch(value)
            {
                case EStage.Town:
                    if (m_DicUsingScene != null)
                        if(m_DicUsingScene.count>0)
                            ClearScene();
                    break;
            }
		}
    }
    ///<summary>關卡Id</summary>
    public ushort stageId { get; private set; }
    ///<summary>關卡區域Id</summary>
    public ushort zoneId { get; private set; }
    ///<summary>場景ID編號</summary>
    public ushort sceneId { get; private set; }
    ///<summary>種植區域編號</summary>
    public ushort plantId { get; private set; }
    ///<summary>種植編號</summary>
    public ushort phase { get; set; }
    ///<summary>活動類型</summary>
    public EActivityType activityKind { get; private set; }
    ///<summary>是否通過關卡</summary>
    public bool finished
    {
        // Set by the Finished show and cleared in LoadStage.
        get { return Function.GetFlag(flag, 1); }
        set { flag = Function.SetFlag(flag, 1, value); }
    }

    bool waitForRevive
    {
        // Set by CheckRoleDead from the stage's m_LeaveLimit when the player dies. While it is
        // true, CheckStageEnd does nothing.
        get { return Function.GetFlag(flag, 2); }
        set { flag = Function.SetFlag(flag, 2, value); }
    }
    bool waitForEnd
    {
        get { return Function.GetFlag(flag, 3); }
        // Latches after CheckStageEnd's first full pass so the leave is not requested twice;
        // OnChangeStage clears it.
        set { flag = Function.SetFlag(flag, 3, value); }
    }

    ///<summary>是否為多人關卡(只有搶旗戰)</summary>
    public bool m_isPVP
    {
        get
        {
            // Only arena stages count. RoleAppear uses this to add Attacker-force roles to the
            // switchable hero team.
            if (kind == EStage.Arena)
            {
                return true;
            }
            return false;
        }
    }

    ///<summary>[AD播的是甚麼日期]</summary>
    public bool m_AD_status
    {
        set
        {
            // With ads turned off in Setting, any write clears m_ADplay instead of storing the
            // value.
            if (Singleton<Setting>.Inst.m_ShowAD == true)
            {
                m_ADplay = value;
            }
            else
            {
                m_ADplay = false;
            }
        }
    }

    public Light m_LightScene
    {
        get 
        { 
            Light _tempLight=null;
            // Null when no scene object is current or the scene has no light at
            // MAP/LightUseRole/Directional light.
            if (m_Scene != null)
            {
                if (m_Scene.GetComponent<Light>("MAP/LightUseRole/Directional light") != null)
                {
                    _tempLight = m_Scene.GetComponent<Light>("MAP/LightUseRole/Directional light");
                }
                return _tempLight;
            }
            else
            {
                return _tempLight;
            }
        }
    }

    EStageState m_state = EStageState.None;
    ///<summary>場景狀態</summary>
    public EStageState state
    {
        get { return m_state; }
        private set { m_state = value; }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Completion callback for the BossDebut load started in LoadStage. Generalappear later uses
    /// the BOSSCam component on this copy.
    /// </summary>
    void LoadCameraFinish(UnityEngine.Object i_Obj)
    {
        //Battle攝影機
        BossCam = UnityEngine.Object.Instantiate(i_Obj) as UnityEngine.GameObject;
    }
    //Queue SHOW
    void RunSequeencer()
    {
        // Starts at most one queued show per call, from Update in the Ready and Normal states.
        // Most shows switch the state away from those, so the next show waits until a callback
        // sets Ready or Normal again.
        if (showQueue.Count > 0)
        {
            var showData = showQueue.Peek();
            // The show at the head stays queued while the waiting UI is visible. The stage's start
            // show (StageStartShow, or NewHandStageStart in stage 102) under Normal start closes that
            // UI so the next frame can play it; under Movie start the movie plays and
            // SequencerCallback closes it.
            if ((showData.kind != EStageShow.None) && UIs.Visible<UIWaiting>()
                && !(showData.kind == EStageShow.Sequeencer && m_StageStartDelayWaiting == StageStartType.Movie))
            {
                if ((showData.kind == EStageShow.StageStartShow || showData.kind == EStageShow.NewHandStageStart) && m_StageStartDelayWaiting == StageStartType.Normal)
                {
                    UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Stage);
                }
                else
                {
                    D.Log("Sequeencer UIwating    stageShow.Kind = " + showData.kind);
                }
                return;
            }
            // The show leaves the queue only once it is actually started, so a blocked show is
            // tried again on the next frame.
            showQueue.Dequeue();

            switch (showData.kind)
            {
                case EStageShow.Sequeencer:
                    // Sequencer id 0, which ChangePhase sets for a cutscene already seen, goes to
                    // SquencerMgr.NOPlay with the callback and parameter instead of Play, and the
                    // state is left as it is.
                    if ((UInt16)showData.parameters[0] == 0)
                    {
                        if (showData.parameters[1] != null)
                        {
                            var callback = (SquencerMgr.ObjectCallBack)showData.parameters[1];
                            var param = showData.parameters[2];
                            SquencerMgr.NOPlay(0, null, null, callback, param);
                           
                        }
                    }
                    else
                    {
                        // The Movie state pauses show processing in Update until SequencerCallback
                        // sets Normal. On High quality the level switches to
                        // Consts.Quality_ShortShadow for the movie, and SequencerCallback switches
                        // to Consts.Quality_LongShadow afterwards.
                        state = EStageState.Movie;
                        Camera.main.SendMessage("FadeOut");
                        if (Singleton<Setting>.Inst.quality == EQuality.High && UnityEngine.QualitySettings.GetQualityLevel() != Consts.Quality_ShortShadow)
                        {
                            UnityEngine.QualitySettings.SetQualityLevel(Consts.Quality_ShortShadow);
                        }
                        var callback = (SquencerMgr.ObjectCallBack)showData.parameters[1];
                        var param = showData.parameters[2];
                        SquencerMgr.Play((UInt16)showData.parameters[0], 0U, null, null, callback, param);
                    }
                    break;
                case EStageShow.GeneralRoleAppear:
                    state = EStageState.General;
                    // The General state halts show processing while Generalappear plays the boss
                    // close-up; Generalappear sets Normal at its end.
                    CoroutineMgr.StartCoroutineEx(Generalappear((RoleController)showData.parameters[0]));
                    break;
                case EStageShow.GeneralDisappear:
                    state = EStageState.General;
                    //所有UISkillBtn Visible = false
                    UIs.GetUI<UIBattle>().m_Alpha = false;
                    UIs.GetUI<UIBattle>().m_SrollSkillroot.SetActive(false);
                    // Hides the battle skill UI before the boss death sequence. GeneralDisappear
                    // returns the state to Normal when its camera work ends.
                    CoroutineMgr.StartCoroutineEx(GeneralDisappear((uint)showData.parameters[0], (uint)showData.parameters[1]));
                    break;
                case EStageShow.CreateRole:
                    // Leaving for character creation: the End state stops further shows, the UI
                    // stack is cleared and Main.ToLobby takes over.
                    state = EStageState.End;
                    UIs.ClearUIStack();
                    UIs.CloseUI<UIBattle>();
                    CoroutineMgr.StartCoroutineEx(Main.ToLobby());
                    break;
                case EStageShow.StageEnd:
                    // The End state stops further shows. A living player pins the camera at its
                    // camera bone so it no longer follows. The award screen then opens with the
                    // show's parameters, and the current logic data is dropped.
                    state = EStageState.End;
                    if (player != null && !player.isDead)
                    {
                        FreezeCamera(player.m_ModelController.m_BoneCamera.position);
                    }
                    UIs.CloseUI<UIChat>();
                    UIs.OpenUI<UIStageAward>(showData.parameters);
                    m_NOWSLD = null;
                    break;
                case EStageShow.ActivityEnd:
                    state = EStageState.End;
                    if (player != null && !player.isDead)
                    {
                        FreezeCamera(player.m_ModelController.m_BoneCamera.position);
                    }

                   
                    // For expeditions the first parameter is read as an Int32 and cast to
                    // EStageInfoType; a win and a loss both open the award screen the same way.
                    if (kind == EStage.Activity_Expedition)
                    {
                        //顯示通關畫面
                        switch ((EStageInfoType)(Int32)showData.parameters[0])
                        {
                            case EStageInfoType.Expedition_Win:
                                UIs.CloseUI<UIChat>();
                                UIs.OpenUI<UIStageAward>(showData.parameters);
                                m_NOWSLD = null;
                                break;
                            case EStageInfoType.Expedition_Lose:
                                UIs.CloseUI<UIChat>();
                                UIs.OpenUI<UIStageAward>(showData.parameters);
                                m_NOWSLD = null;
                                break;
                        }
                    }
                    // The boxed type of the first parameter decides the branch: an EStageInfoType
                    // value or an EActivityType value.
                    if (showData.parameters.Length > 0 && showData.parameters[0] is EStageInfoType)
                    {
                        switch ((EStageInfoType)showData.parameters[0])
                        {
                            //素材打完出通關畫面
                            case EStageInfoType.Matraial:
                                UIs.CloseUI<UIChat>();
                                UIs.OpenUI<UIStageAward>(showData.parameters);
                                m_NOWSLD = null;
                                break;
                        }
                    }
                    else if (showData.parameters.Length > 0 && showData.parameters[0] is EActivityType)
                    {
                        switch ((EActivityType)(Byte)showData.parameters[0])
                        {
                            case EActivityType.Arena3:
                                UIs.ClearUIStack(typeof(UIBattle_PVP).ToString());
                                UIs.AddUIStack(typeof(UIArena_Award));
                                UIs.CloseUI<UIBattle_PVP>();
                                // Pins the camera where it is looking, since the arena award
                                // screen stays up while the map changes.
                                FreezeCamera();
                                // Scene 2 returns to the city through the server, any other (the
                                // lobby: stage 1 from the city, 0 from login) to the lobby. Both
                                // close the arena award screen once the map is loaded.
                                if (Singleton<CArenaData>.Inst.m_ScenesID != 2)
                                {
                                    CoroutineMgr.StartCoroutineEx(ChangeToTown(new Main.FinishCallBack(UIs.GetUI<UIArena_Award>().LoadMapFinish)));
                                }
                                else if (Singleton<CArenaData>.Inst.m_ScenesID == 2)
                                {
                                    Main.m_ToMultiplayerEndCall = new Main.FinishCallBack(UIs.GetUI<UIArena_Award>().LoadMapFinish);
                                    Singleton<Role>.Inst.SendToEnterCity(Singleton<Stage>.Inst.zoneId);
                                }
                                break;

                            case EActivityType.Indiana:
                                UIs.CloseUI<UIChat>();
                                // Indiana results pass parameters 1 to 3 on to the single-run
                                // reward screen; parameter 0 only chose this branch.
                                object[] parameter = new object[] { showData.parameters[1], showData.parameters[2], showData.parameters[3] };
                                UIs.OpenUI<UIIndianaSingleRunReward>(parameter);
                                break;
                        }
                    }

                    break;
                case EStageShow.StageStartShow:
                    // StartShow halts show processing until StartCallback, which runs when the
                    // start effect ends, sets Normal or Ready.
                    state = EStageState.StartShow;

                    switch (kind)
                    {
                        case EStage.Arena:
                            var parent = UIs.GetUI<UIBattle_PVP>().transform;
                            Effect.EndCallback del3 = new Effect.EndCallback(StartCallback);
                            Effect.Play(5042, false, 5, parent, 
                                Vector3.zero, Vector3.zero, 1f, 1f, 0f, 0f, del3, 0, false, 0);
                            Audio.PlaySound(3006);
                            break;
                        case EStage.WorldBoss:
                        case EStage.GuildChallenge:
                            break;

                        default:
                            var parent2 = UIs.GetUI<UIBattle>().transform;
                            // Skill cooldowns are unlocked before the start effect plays.
                            UIs.GetUI<UIBattle>().m_Skillcdlock = false;
                            Effect.EndCallback del2 = new Effect.EndCallback(StartCallback);
                            Effect.Play(5042, false, 5, parent2, Vector3.zero, Vector3.zero, 1f, 1f, 0f, 0f, del2, 0, false, 0);
                            Audio.PlaySound(3006);
                            break;
                    }

                    break;
                case EStageShow.StageEndShow:
                    // EndShow halts show processing until StageEndShowCallback sets Normal.
                    // Parameter 0 is true for a win and chooses between effects 5125 and 5126.
                    state = EStageState.EndShow;
                    if ((bool)showData.parameters[0])//判斷是戰鬥是勝利畫面或是失敗畫面
                    {
                        //這邊是勝利
                        Effect.EndCallback del = new Effect.EndCallback(StageEndShowCallback);
                        Effect.Play(5125, false, 5, Vector3.zero, Vector3.zero, 1f, 1f, 0f, 0f, del, 0);
                    }
                    else
                    {
                        //這邊失敗
                        Effect.EndCallback del = new Effect.EndCallback(StageEndShowCallback);
                        Effect.Play(5126, false, 5, Vector3.zero, Vector3.zero, 1f, 1f, 0f, 0f, del, 0);
                    }
                    break;
                case EStageShow.Finished:
                    // Only raises the finished flag; the state is left as it is, so the next show
                    // can run.
                    Singleton<Stage>.Inst.finished = true;
                    break;
                case EStageShow.CompositeFightEnd:
                    break;

                case EStageShow.NewHandStageStart:
                    // Stage 102's start goes to the rookie guide lesson instead of the start
                    // effect. It leaves the state Ready, so later shows keep running.
                    state = EStageState.Ready;
                    Singleton<RookieGuideMgr>.Inst.CheckTriggerLesson(1, 1, 0, true, false, false);
                    break;
            }
        }
    }
    public void Update()
    {
        // Towns and character creation skip all per-frame stage work. Elsewhere, only the
        // hero-switch cooldown and the show queue advance, each in chosen states.
        switch (kind)
        {
            case EStage.Town:
            case EStage.CreateRole:
                break;

            default:
                switch (state)
                {
                    case EStageState.None:
                        break;
                    case EStageState.Loading:
                        break;
                    case EStageState.ChangeScene:
                        // The cooldown keeps falling during a scene change, and ChangePhase waits
                        // on it before the fly-out.
                        ChangePlayerCD -= Time.deltaTime;
                        break;
                    case EStageState.Ready:
                        RunSequeencer();
                        break;
                    case EStageState.Normal:
                        ChangePlayerCD -= Time.deltaTime;
                        RunSequeencer();
                        break;
                    case EStageState.Movie:
                        break;
                    case EStageState.General:
                        break;
                    case EStageState.End:
                        break;
                    case EStageState.StartShow:
                        break;
                    case EStageState.EndShow:
                        break;
                }
                break;
        }
    }
    public void Initialize()
    {
        if (initialized)
            return;
        // Set before anything is built, so a second call returns at once.
        initialized = true;
        //因為把scene作為場景載入的暫存,所以目前全部預設是dontDestroyOnLoad,玩著就會發現這個遊戲物件不會連同其他物件一起銷毀

        SceneRoot = new GameObject("SceneRoot");
        SceneRoot.transform.localPosition = Vector3.zero;
        SceneRoot.transform.localRotation = Quaternion.identity;
        SceneRoot.transform.localScale = Vector3.one;
        // DontDestroyOnLoad keeps the roots across Unity scene loads, and child objects such as
        // ChangeSceneObj come along with their root.
        UnityEngine.Object.DontDestroyOnLoad(SceneRoot);

        //ChangeScene的根節點
        ChangeSceneObj = new GameObject("ChangeScene");
        ChangeSceneObj.transform.parent = SceneRoot.transform;
        ChangeSceneObj.transform.localPosition = Vector3.zero;
        ChangeSceneObj.transform.localRotation = Quaternion.identity;
        ChangeSceneObj.transform.localScale = Vector3.one;

        //SkillRoot
        skillRoot = new GameObject("SkillRoot");
        skillRoot.transform.localPosition = Vector3.zero;
        skillRoot.transform.localRotation = Quaternion.identity;
        skillRoot.transform.localScale = Vector3.one;
        UnityEngine.Object.DontDestroyOnLoad(skillRoot);

        // 角色根節點 - Role Root
        roleRoot = new GameObject("RoleRoot");
        roleRoot.transform.localPosition = Vector3.zero;
        roleRoot.transform.localRotation = Quaternion.identity;
        roleRoot.transform.localScale = Vector3.one;
        UnityEngine.Object.DontDestroyOnLoad(roleRoot);

        // 角色預置物件 - Role Prefab
        emptyRole = RoleController.MakePrefab();
        emptyRole.transform.parent = roleRoot.transform;
        emptyRole.transform.localPosition = Vector3.zero;
        emptyRole.transform.localRotation = Quaternion.identity;
        emptyRole.transform.localScale = Vector3.one;

        // Must exist before RoleAppear or OnChangeStage, which take roles from this pool and
        // return them to it.
        rolePool = new MonoBehaviourPool<RoleController>(roleRoot.transform, INIT_POOL_NUM, emptyRole, Vector3.zero, Quaternion.identity);
        roleArray = new IndexArray<RoleController>(INIT_POOL_NUM, ARRAY_INC_NUM);
    }
    public void UpdateQuality(EQuality quality)
    {
        // Sets playerLimit from the quality; only towns then rebalance the crowd against it.
        switch (quality)
        {
            case EQuality.Low:
                playerLimit = ROLE_LIMIT_LOW;
                break;
            case EQuality.Medium:
                playerLimit = ROLE_LIMIT_MEDIUM;
                break;
            case EQuality.High:
                playerLimit = ROLE_LIMIT_HIGH;
                break;
            default:
                playerLimit = 0;
                break;
        }
        if (kind == EStage.Town)
        {
            // With too many visible players, friends are sorted to the front and roles are rebuilt
            // from the back. RoleDisappear drops the id first; RoleAppear, still seeing at least
            // playerLimit visible, recreates it as an invisible player. With 30 visible and a cap
            // of 25, the fifth rebuild leaves 25 and the loop stops.
            if (playerLimit > 0 && visiblePlayers.Count > playerLimit)
            {
                visiblePlayers.Sort(SortVisiblePlayer);
                for (int i = visiblePlayers.Count - 1; i >= 0; i--)
                {
                    RoleController role;
                    if (!roles.TryGetValue(visiblePlayers[i], out role))
                    {
                        // An id without a role is only removed from the list.
                        visiblePlayers.RemoveAt(i);
                        continue;
                    }
                    EObject kind = role.kind;
                    Appearance appearance = role.appearance;
                    Vector3 position = role.position;
                    Quaternion rotation = role.rotation;
                    bool showApproach = role.showApproach;
                    // Skills and status are copied before RoleDisappear pools the role, so the
                    // rebuild does not depend on the pooled role's own lists.
                    List<SkillSaveData> skills = new List<SkillSaveData>(role.skills);
                    List<UInt16> status = new List<UInt16>(role.status);
                    RoleDisappear(visiblePlayers[i]);
                    RoleAppear(kind, appearance, position, rotation, showApproach, false, skills: skills, status: status);
                    if (visiblePlayers.Count <= playerLimit)
                        break;
                }
            }
            else if (playerLimit == 0 || visiblePlayers.Count < playerLimit)
            {
                // When room is left, or there is no cap, invisible players come back friends
                // first. RoleDisappear destroys the invisible object, and RoleAppear now makes a
                // pooled role and adds it to visiblePlayers, until the cap is reached; with no
                // cap, all return.
                if (invisiblePlayers.Count > 0)
                {
                    List<uint> keys = new List<uint>(invisiblePlayers.Keys);
                    keys.Sort(SortVisiblePlayer);
                    for (int i = 0; i < keys.Count; i++)
                    {
                        BaseRoleController role;
                        if (!invisiblePlayers.TryGetValue(keys[i], out role))
                            continue;
                        EObject kind = role.kind;
                        Appearance appearance = role.appearance;
                        Vector3 position = role.position;
                        Quaternion rotation = role.rotation;
                        bool showApproach = role.showApproach;
                        List<SkillSaveData> skills = new List<SkillSaveData>(role.skills);
                        List<UInt16> status = new List<UInt16>(role.status);
                        RoleDisappear(keys[i]);
                        RoleAppear(kind, appearance, position, rotation, showApproach, false, skills: skills, status: status);
                        if (playerLimit > 0 && visiblePlayers.Count >= playerLimit)
                            break;
                    }
                }
            }
        }
    }

	/// <summary>
	/// Comparison for List.Sort: a friend (nonzero friend index) sorts before a non-friend. Two
	/// friends or two strangers compare equal, so List.Sort may leave them in either order.
	/// </summary>
	int SortVisiblePlayer(uint roleIdA, uint roleIdB)
    {
        if (Singleton<Social>.Inst.GetFriendIndex(roleIdA) != 0 && Singleton<Social>.Inst.GetFriendIndex(roleIdB) == 0)
        {
            return -1;
        }
        else if (Singleton<Social>.Inst.GetFriendIndex(roleIdA) == 0 && Singleton<Social>.Inst.GetFriendIndex(roleIdB) != 0)
        {
            return 1;
        }
        return 0;
    }


    ushort[] m_StageIndexData = new ushort[] { 4100, 4101, 4102 };
    /// <summary> 切換stage </summary>
    /// <param name="stageId"> stage ID </param>
    /// <param name="zoneId"> 分流 ID </param>
    public void ChangeStage(UInt16 stageId, UInt16 zoneId = 0, EActivityType activityId = EActivityType.None)
    {
        // Created on the first stage change and kept afterwards. LoadStage and PreLoadStage cache
        // scene objects in it by scene id.
        if (m_DicUsingScene == null)
        {
            m_DicUsingScene = new QueueDictionary<ushort, UnityEngine.GameObject>();
        }

        // Logic data is found through the stage's branch id, not the stage id itself.
        StageLogicData stageLogicData = Singleton<Data>.Inst.m_DicStageLogicData[Singleton<Data>.Inst.stageData[stageId].m_StageBranchId];


        D.LogWarning("Change Stage[" + stageId + "] Region[" + zoneId + "]!! ");
        // The Loading state stops Update from running shows. The queue is emptied so shows of the
        // old stage cannot play in the new one.
        state = EStageState.Loading;
        showQueue.Clear();
        // Resets the hero-switch cooldown for the new stage.
        _ChangePlayerCD = 0f;
        StageData data = Singleton<Data>.Inst.stageData != null && Singleton<Data>.Inst.stageData.ContainsKey(stageId) ? Singleton<Data>.Inst.stageData[stageId] : default(StageData);
        // Only a different stage id reloads. Calling again for the current stage just refreshes
        // zone, scene, plant, phase and activity, and skips loading.
        bool load = this.stageId != stageId;

        // Setting kind to Town also clears the scene cache through the kind setter.
        kind = (EStage)data.m_StageType;
        this.stageId = stageId;
        // Zone 0 keeps the zone already in use.
        if (zoneId == 0)
            zoneId = Singleton<Stage>.Inst.zoneId;
        this.zoneId = zoneId;
        this.sceneId = stageLogicData.sceneId;
        this.plantId = stageLogicData.plantId;
        this.phase = 0;
        this.activityKind = activityId;

        if (load)
        {
            // A forced close first drops any waiting UI still open, so the stage waiting screen
            // opens fresh with the stage's loading tip.
            UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.ForceClose);
            UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.Stage, Text.Get(data.m_LoadingTip));
            OnChangeStage();
            // Stops coroutines this stage started, such as an older LoadStage, before starting the
            // new load under the same owner.
            CoroutineMgr.StopAllCustomCoroutineEx(this);
            CoroutineMgr.StartCoroutineEx(LoadStage(data, load), null, this);
        }
    }


    private void StartCallback()
    {
        // Runs when the start effect played by StageStartShow ends. With nothing else queued, the
        // battle starts at once in Normal; otherwise Ready lets RunSequeencer play the remaining
        // shows first.
        player.m_ModelController.ShowDirection = true;
        if (this.showQueue.Count == 0)
        {
            BattleManager.Inst.ReadyToGo(true);
            player.AI.InputManualCommand(ECommandType.None, default(Vector3), 0);
            state = EStageState.Normal;

            switch (kind)
            {
                case EStage.Arena:
                    UIBattle_PVP _UI_Battle_PVP = UIs.GetUI<UIBattle_PVP>();

                    if (_UI_Battle_PVP != null && _UI_Battle_PVP.isVisible)
                    {
                        _UI_Battle_PVP.StartRoar();
                    }
                    break;
                case EStage.WorldBoss:
                case EStage.GuildChallenge:
                    break;

                default:
                    // Stages other than arena, world boss and guild challenge show the charge tip
                    // and the joystick here.
                    NewHandTip_Charged();
                    break;
            }
        }
        else
        {
            state = EStageState.Ready;
        }



        UIBattle _UI_Battle = UIs.GetUI<UIBattle>();
        if (_UI_Battle)
        {
            _UI_Battle.AutoValueSet();
        }
    }
    /// <summary>等待戰鬥流程跑完初始化開始播動畫</summary>
    public IEnumerator WaitStart()
    {
        //等待戰鬥Phase初始化完成
        while (BattleManager.Inst.m_bPhaseInit != true)
        {
            // Polls every 0.2 s plus one frame until BattleManager reports its phases initialized;
            // the loop has no time limit.
            yield return new WaitForSeconds(0.2f);
            yield return null;
        }
        UIBattle _UI_Battle = UIs.GetUI<UIBattle>();
        // Same branching as StartCallback: with nothing queued, the battle starts now in Normal;
        // otherwise Ready hands over to the show queue. Stage 102 triggers a fixed guide lesson,
        // and other stages search for battle lessons.
        if (this.showQueue.Count == 0)
        {
            SetCamera(true);
            BattleManager.Inst.ReadyToGo(true);
            player.AI.InputManualCommand(ECommandType.None, default(Vector3), 0);
            _UI_Battle.m_Skillcdlock = false;
            state = EStageState.Normal;
            if (stageId == 102) // 上完兩節才可拿THG 下面update再執行
            { Singleton<RookieGuideMgr>.Inst.CheckTriggerLesson(3, 2, 0, false, false, false); }
            else
            { Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_Battle, 2, 0); }
        }
        else
        {
            state = EStageState.Ready;
        }
        // Leaves pause if the battle UI was paused during the wait.
        if (_UI_Battle.m_Pause)
            _UI_Battle.OnClick_Pause();



    }
    /// <summary>在場景切換過程中(PreLoad)</summary>
    /// <returns></returns>
    public IEnumerator changeSceneINStage()
    {
        // Runs inside ChangePhase once m_NOWSLD holds the next phase's data. Nothing happens when
        // that data's scene is already the current one.
        if (m_NOWSLD != null)
        {
            if (this.sceneId != m_NOWSLD.sceneId)
            {

                //移除指定至最後一個
                m_DicUsingScene.Restraint(0);
                // Restraint(0) has just evicted and destroyed every cached scene, so the preload
                // always loads the next scene from resources.
                yield return CoroutineMgr.StartCoroutineEx(PreLoadStage(m_NOWSLD)).coroutine;

                if (m_DicUsingScene.ContainsKey(m_NOWSLD.sceneId))
                {
                    // Only when the preload produced the scene: the old plant objects are
                    // finalized and forgotten, the scene is placed at the origin and shown, and
                    // the phase's plants load into it.
                    PlantController.current.Finalization();
                    plantObjects.Clear();
                    plantObjectSearchTable.Clear();

                    //記憶體位置中取得場景物件
                    GameObject _GObj = m_DicUsingScene.Get(m_NOWSLD.sceneId);
                    this.plantId = m_NOWSLD.plantId;
                    _GObj.transform.localPosition = Vector3.zero;
                    _GObj.SetActive(true);
                    PlantController.current.LoadPlantAsync(this.plantId,this);
                }
                // sceneId moves on even when nothing loaded, so the next call with the same data
                // does nothing.
                this.sceneId = m_NOWSLD.sceneId;
                yield return null;
            }
        }
    }
    //鏡頭先找起始初始點,讓角色入場畫面不會驚悚
    public void FreezeCamera()
    {
        // Swaps the camera's look target for a blockhead placed where the current target is, so
        // the camera stops following without jumping. Because the two blockheads alternate, the
        // transform being moved is never the one the previous call handed to the camera.
        Transform _Camera_Blockhead = null;
        if (m_Blockhead_Remanber)
        {
            _Camera_Blockhead = m_CameraBlockhead[0];
        }
        else
        {
            _Camera_Blockhead = m_CameraBlockhead[1];
        }
        m_Blockhead_Remanber = !m_Blockhead_Remanber;
        _Camera_Blockhead.position = CameraController.Inst.lookTarget.position;
        CameraController.Inst.lookTarget = _Camera_Blockhead;
    }
    public void FreezeCamera(Vector3 iPOS, bool move = false, float itime=1f)
    {
            // Same alternation as FreezeCamera(): places a blockhead at iPOS. With move, the
            // camera glides there over itime with the stage's camera values; otherwise the camera
            // transform snaps onto it. The move path reads m_NOWSLD, which must be set.
            Transform _Camera_Blockhead = null;
            if (m_Blockhead_Remanber)
            {
                _Camera_Blockhead = m_CameraBlockhead[0];
            }
            else
            {
                _Camera_Blockhead = m_CameraBlockhead[1];
            }
            m_Blockhead_Remanber = !m_Blockhead_Remanber;
            _Camera_Blockhead.position = iPOS;
            if (move == true)
            {
                CameraController.Inst.CameraWanPath(ECameraStatus.PlayRole, _Camera_Blockhead, this.m_NOWSLD.cameraRotation, this.m_NOWSLD.cameraAngle, this.m_NOWSLD.cameraDistance, this.m_NOWSLD.WideAngel, true, itime);
            }
            else
            {
                CameraController.Inst.ReplaceCameraTransform(_Camera_Blockhead);
            }
    }
    public void SetCamera(bool Cammove = false,RoleController iTarget = null)
    {
        // Without a target, both stage data and a player are needed. A given target only skips the
        // player check; m_NOWSLD is read either way.
        if (iTarget == null)
        {
            if (m_NOWSLD == null || player == null)
            {
                return;
            }
        }
        // In the arena, pointing the camera at a role also makes it the player, through the
        // arena-only player setter.
        if (kind == EStage.Arena && iTarget != null)
        {
            player = iTarget;
        }
        if (iTarget == null)
        {
            iTarget = Singleton<Stage>.Inst.player;
        }
        CameraController.Inst.CameraWanPath(ECameraStatus.PlayRole, iTarget.m_ModelController.m_BoneCamera, this.m_NOWSLD.cameraRotation, this.m_NOWSLD.cameraAngle, this.m_NOWSLD.cameraDistance, this.m_NOWSLD.WideAngel, Cammove, 1f);
    }
    //場景囑咐徑
    public void ShowChangeScene(EStaticScene iSceneID, bool iShow = true,bool iDestroy = false)
    {
        // Shows or hides the cached town scene matching iSceneID. With iDestroy, plant objects are
        // finalized first and the matching object is removed from m_PreviousScene and destroyed.
        if (CameraController.Inst.m_IsCameraWanPathCalculate == true)
        {
            CameraController.Inst.EndCameraWanPathCalculate();//進入小遊戲或場景切換時停止攝影機繞行點運算
        }
        if (iDestroy == true)
        {

            PlantController.current.Finalization();
            plantObjects.Clear();
            plantObjectSearchTable.Clear();
        }
        for (int i = 0; i < m_PreviousScene.Count; i++)
        {
            if (m_PreviousScene[i] == null)
                continue;
            // Substring(7) cuts off the seven-character Hierarchy_Scene_Prefix that LoadScene put
            // in front of the enum name, so SCENE_0City matches City.
            if (m_PreviousScene[i].name.Substring(7,m_PreviousScene[i].name.Length-7) == iSceneID.ToString())
            {
                m_PreviousScene[i].SetActive(iShow);
                D.Log("場景:" + iSceneID.ToString() + "顯示:" + iShow);
                if (iDestroy == true)
                {
                    GameObject _tempGameOBJ = m_PreviousScene[i];
                    m_PreviousScene.Remove(m_PreviousScene[i]);
                    // The object is destroyed only when no other list entry still refers to it.
                    if (m_PreviousScene.Contains(_tempGameOBJ) == false)
                    {
                        GameObject.Destroy(_tempGameOBJ);//真的移除
                    }
                }
            }
        }
        // Showing the city snaps every role onto the floor below it; static roles get no 0.05
        // lift.
        if (iSceneID == EStaticScene.City && iShow)
        {
            foreach (RoleController role in Singleton<Stage>.Inst.roles.Values)
            {
                role.transform.position = Singleton<Stage>.Inst.GetFloorPosition(role.transform.position, role.characterController.radius, role.roleState == ERoleState.Static);
            }
        }
        // Destroying the world scene also resets the world map UI.
        if (iDestroy == true && iSceneID == EStaticScene.World)
        {
            Singleton<WorldMapMgr>.Inst.ResetWorldMapUI();
        }
    }
    /// <summary>
    /// 換場景
    /// </summary>
    /// <param name="iSceneID">場景編號</param>
    public IEnumerator ChangeScene(EStaticScene iSceneID, UInt16 i_stageID = 0, UInt16 i_zoneId = 0, UInt16 i_activityId = 0)
    {
        #region 初始化 - Initialization

        //換分區 - Change region
        kind = EStage.Town;
        //初始化
        Singleton<Stage>.Inst.ResetStage();

        //Clean up all the model that were used to combine
        CombineManager.Release_AllCombinedModel();

        // Loads or reuses a town scene. The lines above already set kind to Town, which empties
        // the stage scene cache, and cleared roles and effects through OnChangeStage. Below, other
        // cached town scenes are hidden, LoadScene builds the scene if needed, plants load when a
        // stage id is given, and the light map and camera are set per scene.
        zoneId = i_zoneId;
        stageId = i_stageID;
        activityKind = EActivityType.None;

        // A nonzero stage id supplies the plant data and camera values used below; with 0,
        // m_NOWSLD keeps its previous value.
        if (i_stageID != 0)
        {
            m_NOWSLD = Singleton<Data>.Inst.m_DicStageLogicData[Singleton<Data>.Inst.stageData[i_stageID].m_StageBranchId];
        }

        Singleton<Stage>.Inst.OnChangeStage();
        UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.Stage);
        yield return null;

        #endregion

        #region 將目前的場景Hide

        CameraController.Inst.ShowCamera(false);

        // _need_create becomes 1 when a cached object already has this scene's name, and _runTime
        // holds its index; if several match, the last one wins.
        int _need_create = 0;
        int _runTime = 0;
        if (m_PreviousScene != null)
        {
            //一個查看是否已經載我歐相同的場景
            for (int i = 0; i < m_PreviousScene.Count; i++)
            {
                //如果是已經有讀到並在記憶陣列中有存在的話，將他顯示出來
                if (m_PreviousScene[i] == null)
                    continue;
                if (m_PreviousScene[i].name.Substring(7, m_PreviousScene[i].name.Length - 7) == iSceneID.ToString())
                {
                    _need_create = 1;
                    _runTime = i;
                    m_PreviousScene[i].SetActive(true);
                }
                else
                {
                    m_PreviousScene[i].SetActive(false);
                }
            }
        }
        else
        {
            // The first town load starts the cache empty.
            m_PreviousScene = new List<GameObject>();
        }

        #endregion

        //創建場景
        if (_need_create == 0)
        {
            // LoadScene appends the new object, or null when nothing loaded, at the end of
            // m_PreviousScene, so the last index is taken.
            yield return CoroutineMgr.StartCoroutineEx(LoadScene(iSceneID), null, this).coroutine;
            yield return null;
            _runTime = m_PreviousScene.Count - 1;
        }
        m_Scene = m_PreviousScene[_runTime];


        #region 設定場景名稱與光源貼圖

        D.Log("-----載入場景-完成-----");
        if (iSceneID == EStaticScene.City)
        {
            // Roles still present rebuild their stage-load state for the city, and the battle
            // manager is told that loading ended.
            foreach (RoleController role in roles.Values)
                role.OnStageLoadEnd();
            BattleManager.Inst.LoadStageFinish();

        }

        #endregion

        #region 設定場景NPC初始化

        // Restarts the NPC model count and the id list that RoleAppear and ModelEndCallBack fill
        // for InitNPC.
        m_ModelEndCallBack = 0;
        m_UINPCID = new List<UInt32>();
        // The last scene's NPCs went with its roles; InitNPC lists the new scene's.
        UIMain.m_SecneNpcList.Clear();


        switch (iSceneID)
        {
            // The login's scene is the lobby's (Main.ToLobby from Login shows it).
            case EStaticScene.Login:
            case EStaticScene.Lobby:
                // Login and lobby expect 12 scene NPCs and the city 16; the world keeps whatever
                // m_NPCMax held before.
                m_IsTownSize = EStaticScene.Lobby;
                m_NPCMax = 12;
                break;
            case EStaticScene.City:
                m_IsTownSize = EStaticScene.City;
                m_NPCMax = 16;
                break;
            case EStaticScene.World:
                m_IsTownSize = EStaticScene.World;
                break;
        }
        if (i_stageID != 0)
        {
            // Waits until both the resource system and the plant loader report idle.
            PlantController.current.LoadPlantAsync(m_NOWSLD.plantId, this);
            while (RMS.loadingScene || PlantController.loadingPlant)
                yield return null;
        }
        D.Log("-----載入種植-完成-----");


        switch (iSceneID)
        {
            #region 判斷進那個場景
            case EStaticScene.Login:
                // Login and other scenes use ShowLightMapHolder with map 1, while lobby and city
                // use ShowTimeLightMapHolder. The lobby object is also kept in m_Lobby.
                yield return CoroutineMgr.StartCoroutineEx(LightMapManager.m_Self.ShowLightMapHolder((ushort)iSceneID, 1)).coroutine;
                break;
            case EStaticScene.Lobby:
                m_Lobby = m_PreviousScene[_runTime];
                yield return CoroutineMgr.StartCoroutineEx(LightMapManager.m_Self.ShowTimeLightMapHolder((ushort)iSceneID)).coroutine;
                break;
            case EStaticScene.City:
                yield return CoroutineMgr.StartCoroutineEx(LightMapManager.m_Self.ShowTimeLightMapHolder((ushort)iSceneID)).coroutine;
                break;
            default:
                yield return CoroutineMgr.StartCoroutineEx(LightMapManager.m_Self.ShowLightMapHolder((ushort)iSceneID, 1)).coroutine;
                break;
            #endregion
        }
        yield return null;

        D.Log("-----設定LinghtMap-完成-----");

        #endregion

        #region 設定攝影機

        // Stays zero unless the scene sets it. Its x and y are passed to ShowCamera at the end,
        // and zero falls back to 0.01 and 1000.
        Vector2 _CameraShowOption = new Vector2();
        switch (iSceneID)
        {
            case EStaticScene.Login:
                _CameraShowOption = new Vector2(0.3f, 2207.41f);
                ///@mark 登入的攝像設定
                if (UIs.GetUI<UILogin>().m_IsPlayWhiteBG == true)//如果是第一次進入遊戲的話
                {
                    // On first entry, the camera points at PosPoint, then moves to LookAtPoint
                    // over 5 while PlayWhiteBG starts; later entries go straight to LookAtPoint.
                    CameraController.Inst.CameraWanPath(ECameraStatus.Scene, Extension.FindChild(m_PreviousScene[_runTime], "PosPoint").transform, 0f, 60, 10, 22, false, 1.0f);
                    CameraController.Inst.CameraWanPath(ECameraStatus.Scene, Extension.FindChild(m_PreviousScene[_runTime], "LookAtPoint").transform, 0f, 3, 10, 22, true, 5);
                    CoroutineMgr.StartCoroutineEx(UIs.GetUI<UILogin>().PlayWhiteBG(1.5f));
                }
                else
                {
                    CameraController.Inst.CameraWanPath(ECameraStatus.Scene, Extension.FindChild(m_PreviousScene[_runTime], "LookAtPoint").transform, 0f, 3, 10, 22, false, 1.0f);
                }
                break;
            case EStaticScene.Lobby:
                _CameraShowOption = new Vector2(0.3f, 1000f);
                // Coming from login, the joystick drag panel's spring is disabled and the panel is
                // set to clip offset 1320 and position -1320. The flag is then cleared, so later
                // lobby entries leave the panel as it is.
                if (CameraController.Inst.m_IsLoginToLobby == true)//如果是第一次進入遊戲的話
                {
                    if (UIs.GetUI<UIJoystick>().m_2DDrag.GetComponent<SpringPanel>() != null)
                    {
                        UIs.GetUI<UIJoystick>().m_2DDrag.GetComponent<SpringPanel>().enabled = false;
                    }

                    UIs.GetUI<UIJoystick>().m_2DDrag.clipOffset = new Vector2(1320f, 0);
                    UIs.GetUI<UIJoystick>().m_2DDrag.gameObject.transform.localPosition = new Vector3(-1320f, 0, 0);
                    CameraController.Inst.m_IsLoginToLobby = false;
                }

                yield return null;

                // With no wander-path object, the camera path is set up fresh. In the LookNPC
                // state the clicked NPC's UI is reopened; otherwise the camera returns to the
                // wander path at its current yaw.
                if (CameraController.Inst.m_WanPathObj == null)
                {
                    CameraController.Inst.InitSetWanPath();
                }
                else if ((UIMain.m_UIState == ERenderKind.LookNPC) && (UIs.GetUI<UIMain>() != null) && (UIs.GetUI<UIMain>().m_Main_ClickNPC != null))
                {
                    UIs.GetUI<UIMain>().m_Main_ClickNPC.GetComponent<RoleController>().OnClickOpenUI();
                }
                else
                {
                    CameraController.Inst.CameraWanPath(ECameraStatus.CameraWanPath, CameraController.Inst.m_WanPathObj.transform, CameraController.Inst.m_WanPathObj.transform.localRotation.eulerAngles.y, 4, 10, 21, false, 1.0f);
                }
                break;
            case EStaticScene.City:
                // The city waits, with no time limit, for the player's role and its camera bone
                // before SetCamera can follow it.
                while (Singleton<Stage>.Inst.player == null)
                {
                    yield return null;
                }
                //出現自己的話直接跟上鏡頭
                while (Singleton<Stage>.Inst.player.m_ModelController.m_BoneCamera == null)
                {
                    yield return null;
                }
                SetCamera();
                break;
        }
        D.Log("-----設定攝影機-完成-----");

        yield return null;
        if (_CameraShowOption == Vector2.zero)
        {
            CameraController.Inst.ShowCamera(true, 0.01f, 1000f);
        }
        else
        {
            CameraController.Inst.ShowCamera(true, _CameraShowOption.x, _CameraShowOption.y);
        }
        #endregion

        D.Log("-----燈光指定-完成-----");
        // The world scene leaves the waiting screen open for its own code to close.
        if (iSceneID != EStaticScene.World)
            UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Stage);

        D.Log("------------ID: " + Singleton<Stage>.Inst.stageId + " ; 目前分流: " + Singleton<Stage>.Inst.zoneId);
    }

    /// <summary>
    /// Called by each town NPC's model when it finishes; RoleAppear wires this up. Once the count
    /// reaches m_NPCMax, InitNPC runs, and it runs again on every later call, since the test is
    /// &gt;=.
    /// </summary>
    public void ModelEndCallBack(RoleController iRole)
    {
        ++m_ModelEndCallBack;
        D.Log("------------" + iRole.roleId + "完成" + m_ModelEndCallBack + "/" + m_NPCMax + "---------");
        if (m_ModelEndCallBack >= m_NPCMax)
        {
            InitNPC(false);
        }
    }
    /// <summary>
    /// Builds UIMain.m_SecneNpcList from the first m_NPCMax ids in m_UINPCID, so that list must
    /// hold at least m_NPCMax ids with live roles. iBool false is the full setup (new list, date
    /// and purchase checks, colliders); true only refreshes visibility and interface kinds.
    /// </summary>
    public void InitNPC(Boolean iBool = false)
    {
        if (iBool == false)
        {
            UIMain.m_SecneNpcList = new Dictionary<EInterFaceKind, UIMain.SceneNpcData>();
        }
        for (int i = 0; i < m_NPCMax; ++i)
        {
            //如果是武將類型的NPC
            RoleController _role = roles[Singleton<Stage>.Inst.m_UINPCID[i]];

            UIMain.SceneNpcData _tempData = new UIMain.SceneNpcData();
            UINpcData _temp = Singleton<Data>.Inst.m_UINpcData[Singleton<Data>.Inst.npcData[_role.appearance.npcId].AIID];

            // The HUD shows when the NPC's UI data says so, unless the player's level is below
            // ShowLV.
            bool _Show = _temp.HUDShow == 0 ? false : true;
            //等級條件
            if (Singleton<Role>.Inst.roleData.level < _temp.ShowLV)
            {
                _temp.HUDShow = 0;
                _Show = false;
            }


            if (iBool == false)
            {

                //時間(時間條件一但啟用需考慮時間)
                if (_temp.Year != 0)
                {
                    // Builds a yyyy/MM/dd string with two-digit month and day from Year, Month and
                    // Day; ParseExact throws FormatException on a day that does not exist. Once
                    // server time passes that date, the HUD is hidden.
                    string _StartDateTime = _temp.Year + "/" + _temp.Month.ToString("00") + "/" + _temp.Day.ToString("00");
                    System.DateTime _DT = System.DateTime.ParseExact(_StartDateTime, "yyyy/MM/dd", null);
                    //如果是當下的時間比起始時間還大的時候，就要看完成與否
                    if (Singleton<Role>.Inst.serverDateTime > _DT)
                    {
                        _temp.HUDShow = 0;
                        _Show = false;
                    }
                }
                if (_temp.Method == EInterFaceKind.DirectPurchaseWarriorFeatures)
                {
                    // A warrior-purchase NPC takes the model of the current direct-purchase hero.
                    // An MNewRoleManager is added if missing and initialised with that hero, and
                    // the HUD anchor is raised to match.
                    GameObject _WarriorModel = _role.m_ModelController.m_Model;
                    Singleton<Warrior>.Inst.DirectPurchaseUpdate();
                    UInt16 _FashionKind = Singleton<Warrior>.Inst.m_DirectPurchaseID;

                    if (_FashionKind != 0)
                    {
                        if (_WarriorModel.GetComponent<MNewRoleManager>() == null)
                        {
                            _WarriorModel.AddComponent<MNewRoleManager>();
                        }
                        _WarriorModel.GetComponent<MNewRoleManager>().m_RoleStar = (byte)Singleton<Data>.Inst.npcData[_role.npcId].scale;
                        _WarriorModel.GetComponent<MNewRoleManager>().Init(_FashionKind, EModelKind.Hero, _WarriorModel.transform, 8, 1, false);

                        int scale = Singleton<Data>.Inst.npcData[_role.npcId].scale;
                        float _modelScale = 1f; //model從273印出來後原本的方法rolecontroller的height是正確的，進而推翻公式

                        switch (Singleton<Data>.Inst.m_HeroData[(Byte)_FashionKind].AnimatorIndex)
                        {
                            case ESkeleton.Big:
                                _modelScale = 1.2f;
                                break;
                            case ESkeleton.Man:
                                _modelScale = 1.05f;
                                break;
                            case ESkeleton.Woman:
                                _modelScale = 1f;
                                break;
                            default:
                                _modelScale = 1f;
                                break;
                        }
                        // HUD height is appearance height times the skeleton factor times npc
                        // scale / 100. A Man skeleton (1.05) at scale 120 gives 1.05 × 1.2 = 1.26.
                        _modelScale = _modelScale * (scale / 100f);
                        _role.hudAnchor.transform.localPosition = Vector3.up * (_role.appearance.height * _modelScale);
                        _role.appearance.name = Function.GetHeroName(_FashionKind, false, true);
                    }
                }
            }

            ///@mark 如果是武貝殿類型的不需要弄血條剔除
            if (_temp.Method == EInterFaceKind.DirectPurchaseWarriorFeatures && Singleton<Warrior>.Inst.m_DirectPurchaseID == 0)
            {
                _temp.HUDShow = 0;
                _Show = false;
            }
            _tempData.m_UINpcDataID = Singleton<Data>.Inst.npcData[_role.appearance.npcId].AIID;
            _tempData.m_ModelController = _role.GetComponent<ModelController>();
            _tempData.m_HUDController = _tempData.m_ModelController.m_HUDController;

            _tempData.SetSceneNpc(_Show, _temp.HUDShow);
            _tempData.m_Kind = _temp.Method;

            //民宅用
            if (iBool == false)
            {
                // Interface-only NPCs (HUDShow 1) and the warrior-purchase NPC have their renderer
                // and shadow turned off.
                if ((_temp.HUDShow == 1) || (_temp.Method == EInterFaceKind.DirectPurchaseWarriorFeatures))
                {
                    _tempData.m_ModelController.renderer.enabled = false;
                    _tempData.m_ModelController.ShowShadow = false;
                }
                //NPC碰撞框設定--------
                BoxCollider _BoxCollider = null;
                if (_tempData.m_ModelController.GetComponent<BoxCollider>() == null)
                {
                    _BoxCollider = _tempData.m_ModelController.AddComponent<BoxCollider>();
                }
                else
                {
                    _BoxCollider = _tempData.m_ModelController.GetComponent<BoxCollider>();
                }
                //size
                Vector3 _NormarizeSize = new Vector3(_temp.BoxC_X > 9000 ? -1 : 1, _temp.BoxC_Y > 9000 ? -1 : 1, _temp.BoxC_Z > 9000 ? -1 : 1);
                // Collider values are in hundredths of a unit, and values above 9000 stand for
                // negatives: 150 gives 1.5, while 9050 gives 9050 × 0.01 × -1 + 90 = -0.5. Center
                // offsets below use the same rule.
                _BoxCollider.size = new Vector3(_temp.BoxC_X * 0.01f * _NormarizeSize.x +(_NormarizeSize.x<0?90:0), _temp.BoxC_Y * 0.01f * _NormarizeSize.y + (_NormarizeSize.y < 0 ? 90 : 0), _temp.BoxC_Z * 0.01f * _NormarizeSize.z +(_NormarizeSize.z<0?90:0));
                //center
                _NormarizeSize = new Vector3(_temp.Offset_X > 9000 ? -1 : 1, _temp.Offset_Y > 9000 ? -1 : 1, _temp.Offset_Z > 9000 ? -1 : 1);
                _BoxCollider.center = new Vector3(_temp.Offset_X * 0.01f * _NormarizeSize.x + (_NormarizeSize.x < 0 ? 90 : 0), _temp.Offset_Y * 0.01f * _NormarizeSize.y + (_NormarizeSize.y < 0 ? 90 : 0), _temp.Offset_Z * 0.01f * _NormarizeSize.z + (_NormarizeSize.z < 0 ? 90 : 0));
                UIMain.m_SecneNpcList.Add(_temp.Method, _tempData);

            }
            //民宅用
            _tempData.m_ModelController.GetComponent<RoleController>().m_InterFaceKind = Singleton<Data>.Inst.m_UINpcData[_tempData.m_UINpcDataID].Method;
        }

    }
    public IEnumerator ChangeToTown(Main.FinishCallBack iCallBack = null)
    {
        // Returns from a stage to the town recorded in m_IsTownSize. The lobby is entered locally;
        // the city is entered through the server, with iCallBack kept for Main to call afterwards;
        // the world reloads its scene or the lobby, depending on where the world map was entered
        // from.
        if (Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.Lobby)
        {
            // The lobby changes no scene, so the stage left and its roles are forgotten here (and
            // the town is the stage again, as ChangeScene makes it); entering it again then loads it
            // again, and the lobby's own entry brings its NPCs back.
            kind = EStage.Town;
            ResetStage();
            OnChangeStage();
            CoroutineMgr.StartCoroutineEx(Main.ToLobby(iCallBack));
            yield return null;
        }
        else if (Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.City)
        {
            if (iCallBack != null)
            {
                Main.m_ToMultiplayerEndCall = iCallBack;
            }
            Singleton<Role>.Inst.SendToEnterCity(Singleton<Stage>.Inst.zoneId);
            yield return null;
        }
        else if (Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.World)
        {
            if (Singleton<WorldMap>.Inst.m_EnterFromScene == EStaticScene.City)
            {
                // From the city, the world scene is reloaded under the Multiplayer main state, and
                // the callback runs straight after.
                Main.state = EScene.Multiplayer;
                yield return CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.ChangeScene(EStaticScene.World)).coroutine;
                if (iCallBack != null)
                {
                    iCallBack();
                }
            }
            if (Singleton<WorldMap>.Inst.m_EnterFromScene == EStaticScene.Lobby)
            {
                yield return CoroutineMgr.StartCoroutineEx(Main.ToLobby(iCallBack)).coroutine;
            }

            // Every return to the world clears the UI stack back to the world map, resumes world
            // events and closes both award screens.
            UIs.ClearUIStack(typeof(UIWorldMap));
            Singleton<WorldMap>.Inst.ContinueWorldEvent();
            UIs.CloseUI<UIStageAward>();
            UIs.CloseUI<UIStageAwardAct>();
        }
    }
    /// <summary>
    /// 讀取場景資源
    /// </summary>
    /// <param name="iSceneID">設定載入場景</param>
    /// <returns></returns>
    public IEnumerator LoadScene(EStaticScene iSceneID)
    {
        yield return true;
        // Loads a town scene resource, instantiates it as SCENE_0 plus the enum name under
        // ChangeSceneObj, and appends it to m_PreviousScene. A load that gives no data appends
        // null, which the scene loops skip.
        RMSUnityObject _Obj = new RMSUnityObject();
        GameObject _Gbj = null;
        yield return CoroutineMgr.StartCoroutineEx(RMS.LoadSceneResource((ushort)iSceneID, _Obj, this), null, this).coroutine;
        if (_Obj.data != null)
        {
            _Gbj = UnityEngine.Object.Instantiate(_Obj.data) as GameObject;
            _Gbj.name = Hierarchy_Scene_Prefix + iSceneID;

            Transform _View = _Gbj.FindChild("MAP/View");
            Renderer _Renderer = null;
            if (_View != null)
            {
                for (int i = 0; i < _View.childCount; i++)
                {
                    _Renderer = _View.GetChild(i).renderer;
                    if (_Renderer != null)
                    {
                        // Gives each material the shader that Shader.Find returns for its own
                        // shader name. This covers direct children of MAP/View and their children.
                        _Renderer.material.shader = Shader.Find(_Renderer.material.shader.name);
                    }

                    for (int j = 0; j < _View.GetChild(i).childCount; j++)
                    {
                        _Renderer = _View.GetChild(i).GetChild(j).renderer;
                        if (_Renderer != null)
                        {
                            _Renderer.material.shader = Shader.Find(_Renderer.material.shader.name);
                        }
                    }
                }
            }
            _Gbj.transform.localPosition = Vector3.zero;
            _Gbj.transform.parent = ChangeSceneObj.transform;
            _Gbj.transform.localScale = Vector3.one;
        }

        // Frees assets no longer referenced after the load, then runs a full garbage collection.
        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();
        m_PreviousScene.Add(_Gbj);
    }
    /// <summary>
    /// 將下個場景讀取並加入記憶中
    /// </summary>
    /// <param name="iSLD"></param>
    /// <returns></returns>
    public IEnumerator PreLoadStage(StageLogicData iSLD)
    {
        // Loads a stage scene into the scene cache when its id is not cached yet. The tile handler
        // is destroyed first, the new object becomes m_Scene before its light map is applied, and
        // the coroutine ends only after any MSceneTextureMgr reports its textures loaded.
        // changeSceneINStage activates the object afterwards.
        RMSUnityObject _Obj = new RMSUnityObject();
        //沒有到記憶體容器內取出
        if (!m_DicUsingScene.ContainsKey(iSLD.sceneId))
        {
            //既有的場景物件移除
            if (m_tileHandlerHelper != null)
            {
                GameObject.Destroy(m_tileHandlerHelper.gameObject);
            }
            System.GC.Collect();
            yield return CoroutineMgr.StartCoroutineEx(RMS.LoadSceneResource((ushort)iSLD.sceneId, _Obj, this), null, this).coroutine;
            if (_Obj.data != null)
            {
                GameObject _Gbj = UnityEngine.Object.Instantiate(_Obj.data) as GameObject;
                m_Scene = _Gbj;
                yield return CoroutineMgr.StartCoroutineEx(LightMapManager.m_Self.ShowLightMapHolder(iSLD.sceneId, iSLD.LightMap)).coroutine;
                // Names the object SCENE_0 plus the numeric scene id, unlike the enum names
                // LoadScene uses.
                _Gbj.name = Hierarchy_Scene_Prefix + iSLD.sceneId;

                Transform _View = _Gbj.FindChild("MAP/View");
                Renderer _Renderer = null;
                MSceneTextureMgr _MTM = _Gbj.GetComponent<MSceneTextureMgr>();
                if (_View != null)
                {
                    for (int i = 0; i < _View.childCount; i++)
                    {
                        _Renderer = _View.GetChild(i).renderer;
                        if (_Renderer != null)
                        {
                            _Renderer.material.shader = Shader.Find(_Renderer.material.shader.name);
                        }
                    }
                }
                _Gbj.transform.parent = SceneRoot.transform;
                _Gbj.transform.localScale = Vector3.one;

                // Enqueue may evict and destroy the oldest cached scene.
                m_DicUsingScene.Enqueue(iSLD.sceneId, _Gbj);
                //等待貼圖讀完
                if (_MTM)
                {
                    // Waits with no time limit.
                    while (!_MTM.m_IsLoadFinish)
                    {
                        yield return null;
                    }
                }
            }
        }
    }
    public IEnumerator LoadStage(StageData stageData, bool reloadScene)
    {
        // Loads the stage's scene or finds it cached, then sets music, pathfinding, camera values
        // and the stage UI, and ends in Ready. ChangeStage starts it only with reloadScene true;
        // false returns after one frame. Missing logic data falls back to a default
        // StageLogicData.
        if (!reloadScene)
        {
            yield return null;
            yield break;
        }

        #region 預先將已下個場景讀取後加入記憶體 - Preload stage

        //讀入場景陣列檔
        RMSUnityObject _Obj = new RMSUnityObject();
        //只存取此關卡的ID給場景偵測&多分流
        StageLogicData _stageLogicData;
        if (Singleton<Data>.Inst.m_DicStageLogicData.ContainsKey(stageData.m_StageBranchId))
        {
            _stageLogicData = Singleton<Data>.Inst.m_DicStageLogicData[stageData.m_StageBranchId];
        }
        else
        {
            _stageLogicData = new StageLogicData();
        }

        #region 攝影機關掉 - Hide Camera

        CameraController.Inst.ShowCamera(false);

        #endregion

        if (reloadScene)
        {
            //沒有到記憶體容器內取出
            if (!m_DicUsingScene.ContainsKey(_stageLogicData.sceneId))
            {
                yield return CoroutineMgr.StartCoroutineEx(RMS.LoadSceneResource((ushort)_stageLogicData.sceneId, _Obj, this), null, this).coroutine;
                if (_Obj.data != null)
                {
                    GameObject _Gbj = UnityEngine.Object.Instantiate(_Obj.data) as GameObject;
                    // The object becomes m_Scene only when the stage has a light map; otherwise
                    // m_Scene keeps its earlier value.
                    if (_stageLogicData.LightMap != 0)
                    {
                        m_Scene = _Gbj;
                        yield return CoroutineMgr.StartCoroutineEx(LightMapManager.m_Self.ShowLightMapHolder(_stageLogicData.sceneId, _stageLogicData.LightMap)).coroutine;
                    }
                    _Gbj.name = Hierarchy_Scene_Prefix + _stageLogicData.sceneId;

                    Transform _View = _Gbj.FindChild("MAP/View");
                    Renderer _Renderer = null;
                    if (_View != null)
                    {
                        for (int i = 0; i < _View.childCount; i++)
                        {
                            _Renderer = _View.GetChild(i).renderer;
                            if (_Renderer != null)
                            {
                                _Renderer.material.shader = Shader.Find(_Renderer.material.shader.name);
                            }
                        }
                    }
                    _Gbj.transform.localPosition = Vector3.zero;
                    _Gbj.transform.parent = SceneRoot.transform;
                    _Gbj.transform.localScale = Vector3.one;
                    _Gbj.SetActive(true);

                    // Cached by scene id, so a later stage on the same scene skips the resource
                    // load.
                    m_DicUsingScene.Enqueue(_stageLogicData.sceneId, _Gbj);
                }
            }
            // Loads plants for this.plantId, which ChangeStage set from the logic data, then waits
            // until both loaders are idle.
            PlantController.current.LoadPlantAsync(this.plantId, this);
            //等待場景載入完成以及種植區域載入完成
            while (RMS.loadingScene || PlantController.loadingPlant) { yield return null; }

            //Unload unused
            CameraController.Inst.ShowCamera(true, 0.01f, 1000f);
            yield return Resources.UnloadUnusedAssets();
        }
        System.GC.Collect();
        #endregion

        #region 設定攝影機 - Set Camera

        //Music Start
        if (_stageLogicData.music != 0)
        {
            Audio.PlayMusic(_stageLogicData.music);
        }

        // Only when AstarPath has an active recast graph; the helper's updateInterval is set to 1.
        if ((AstarPath.active != null) && (AstarPath.active.astarData != null)
            && (AstarPath.active.astarData.recastGraph != null))
        {
            if (m_tileHandlerHelper == null)
            {
                m_tileHandlerHelper = new GameObject("TileHandlerHelper").AddComponent<TileHandlerHelper>();
            }
            else
            {
                m_tileHandlerHelper.gameObject.SetActive(true);
            }
            m_tileHandlerHelper.updateInterval = 1f;//更新地圖
        }

        //如果角色已經有生成，要再度生成一個新場景使用的貼圖組合，這樣切回去不會消失
        foreach (RoleController role in roles.Values)
            role.OnStageLoadEnd();

        BattleManager.Inst.LoadStageFinish();

        #endregion

        #region 切換關卡 - Change Stage

        // Copies the logic data's camera values onto the public fields other code reads.
        cameraAngle = _stageLogicData.cameraAngle;
        cameraRotation = _stageLogicData.cameraRotation;
        cameraDistance = _stageLogicData.cameraDistance;
        cameraView = _stageLogicData.WideAngel;
        switch ((EStage)stageData.m_StageType)
        {
            case EStage.Town:
                //Enter Town!
                CoroutineMgr.StartCoroutineEx(Main.ToLobby());
                // Entering a town also loads each Puzzle_ texture of the area, named with the
                // order padded to three digits: area 2 and order 5 give Puzzle_2005.
                if ((Singleton<Data>.Inst.townData != null) && (Singleton<Data>.Inst.townData.ContainsKey((int)stageData.m_Area)))
                {
                    foreach (int order in Singleton<Data>.Inst.townData[(int)stageData.m_Area].Keys)
                    {
                        TextureManager.Load(@"Puzzle_" + stageData.m_Area + order.ToString("000"));
                    }
                }
                break;
            case EStage.CreateRole:
                break;
        }
        // Clears the finished flag for the new stage. m_NOWSLD is set before the one-second wait,
        // so SetCamera after it has values to use.
        finished = false;
        CameraController.Inst.lerpMove = false;
        m_NOWSLD = _stageLogicData;
        yield return new WaitForSeconds(1f);

        SetCamera();
        // Creates the two FreezeCamera targets on the first load; later loads reuse them unless
        // they have been destroyed.
        if (m_CameraBlockhead[0] == null)
        {
            m_CameraBlockhead[0] = new GameObject("MadebyCode1").transform;
        }
        if (m_CameraBlockhead[1] == null)
        {
            m_CameraBlockhead[1] = new GameObject("MadebyCode2").transform;
        }
        // Loads the boss camera once, and LoadCameraFinish stores the copy in BossCam.
        if (BossCam == null)
        {
            RMS.LoadEx<GameObject>("BossDebut", new EndEvent(LoadCameraFinish));
        }

        // Ordinary stages fill UIBattle and the arena fills UIBattle_PVP. World boss and guild
        // challenge skip both and start with StageStartType Normal; guild challenge also queues
        // its start show now.
        switch (kind)
        {
            #region 照Stage狀態做變化
            default:
                UIs.GetUI<UIBattle>().SETALL(stageData);
                break;
            case EStage.Arena:
                UIs.GetUI<UIBattle_PVP>().SetAll(stageData);
                break;
            case EStage.WorldBoss:
                m_StageStartDelayWaiting = StageStartType.Normal;
                break;
            case EStage.GuildChallenge:
                PlayStageShow(EStageShow.StageStartShow);
                m_StageStartDelayWaiting = StageStartType.Normal;
                break;
            #endregion
        }
        // Ready lets Update start running queued shows.
        state = EStageState.Ready;

        #endregion

        yield return null;
    }
    /// <summary>
    /// stage被前置改變時
    /// </summary>
    public void OnChangeStage()
    {
        // Clears everything tied to the last stage. Pending disappear coroutines stop, invisible
        // players are destroyed, pooled roles return to the pool, and the index tables and hero
        // team empty. Skills, plants, effects and sequencer data are cleared, and unused assets
        // are unloaded. lastCreateRoleId restarts at 0xffffffff for GetFreeRoleId.
        lastCreateRoleId = 0xffffffff;
        waitForRevive = false;
        waitForEnd = false;

        GeneralRoleController = null;
        ProtectRoleController = null;

        foreach (var role in rolesDisappearing.Values)
        {
            role.Stop();
        }
        rolesDisappearing.Clear();
        foreach (var role in invisiblePlayers.Values)
        {
            UnityEngine.Object.Destroy(role.gameObject);
        }
        invisiblePlayers.Clear();
        visiblePlayers.Clear();

        if (roleArray != null)
        {
            // Count is read once, and every element goes back to the pool before roleArray.Clear.
            int count = roleArray.Count;
            for (int i = 0; i < count; i++)
            {
                RoleController role = roleArray[i];
                rolePool.PoolObject(role);
            }
            roleArray.Clear();
        }
        roles.Clear();
        // The town NPCs' models are counted again as their roles come back.
        m_ModelEndCallBack = 0;
        rolesNpcStageId.Clear();
        rolesNpcId.Clear();
        rolesOwnerId.Clear();
        rolesForceId.Clear();
        m_FightingTeamHeroIDs.Clear();
        m_PlayerControlHeroIndex = -1;
        myRole = null;

        // Keys are copied first because SkillDisappear removes from skillObjects. SkillDisappear
        // has no yield before its work, so one MoveNext runs it to the end.
        UInt32[] skillKeys = new UInt32[skillObjects.Count];
        skillObjects.Keys.CopyTo(skillKeys, 0);
        for (int i = 0; i < skillKeys.Length; i++)
        {
            SkillDisappear(skillKeys[i]).MoveNext();
        }

        PlantController.current.Finalization();
        plantObjects.Clear();
        plantObjectSearchTable.Clear();
        TreasureController.ClearCache();

        Effect.ClearAllData();
        SquencerMgr.Clear();
        SquencerMgr.ClearSeqData();
        SquencerMgr.ClearPreLoadData();
        ClearHUDNumber();
        
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public void ClearHUDNumber()
    {
        UIHUD hud = UIs.GetUI<UIHUD>();
        if (hud)
        {
            hud.ClearHUDNumber();
        }
    }

    public void DecodeNpcAppear(Packet packet, bool showApproach)
    {

        // Reads the role id from packet field 0, parses the npc appearance, and creates or updates
        // an Npc role; a packet that fails to parse is dropped.
        UInt32 roleId = packet.Get<UInt32>(0);
        NpcAppearanceData analysedData;
        List<UInt16> analysedStatus;

        Vector3 tempPosition;

        if (!NpcAppearanceData.AnalysePacket(packet, out analysedData, out analysedStatus, out tempPosition))
        {
            return;
        }
        Quaternion rotation = Quaternion.identity;
        // Rotation comes from the plant object the npc belongs to, and plantId is one-based:
        // plantId 3 reads objects[2]. Zero, an out-of-range id or missing plant data keeps
        // identity.
        if (PlantController.data != null && analysedData.plantId > 0 && analysedData.plantId <= PlantController.data.objects.Count)
        {
            rotation = PlantController.data.objects[(int)analysedData.plantId - 1].rotation;
        }

        List<UInt16> status = analysedStatus;
        RoleAppear(EObject.Npc, new Appearance(roleId, analysedData), tempPosition, rotation, showApproach, false, false, null, status);
    }
    public void DecodeRoleAppear(Packet packet)
    {
        UInt32 roleId = packet.Get<UInt32>(0);
        AppearanceData analysedData;
        List<UInt16> analysedStatus;
        Vector3 position;
        if (!AppearanceData.AnalysePacket(packet, out analysedData, out analysedStatus, out position))
        {
            return;
        }
        // The local player's own appearance is also stored on Role.
        if (roleId == Singleton<Role>.Inst.roleId)
        {
            Singleton<Role>.Inst.appearanceData = analysedData;
        }

        var appearance = new Appearance(roleId, analysedData);
        // ownerId is packet field 0, the role's own id, so a player counts as its own owner in
        // rolesOwnerId.
        appearance.ownerId = packet.Get<UInt32>(0);
        appearance.Vip = analysedData.simpleAppearance.Vip;

        List<SkillSaveData> skills = null;

        RoleAppear(EObject.Player, appearance, position, Quaternion.identity, false, false, false, skills, analysedStatus);
    }
    public void RoleAppear(RoleBattleData iRoleData)
    {
        var skills = iRoleData.m_Skills;

        // Battle roles show their approach and apply their saved skills and statuses.
        RoleAppear(iRoleData.m_Kind, iRoleData.m_Appearance, iRoleData.m_Position, iRoleData.m_Rotation, true, false, false, skills, iRoleData.m_Statuses);
    }
    /// <summary>
    /// </summary>
    /// <param name="appearance"> 角色外貌 </param>
    /// <param name="position"> 出現位置 </param>
    /// <param name="rotation"> 出現朝向 </param>
    /// <param name="showApproach"> 顯示靠近 </param>
    /// <param name="showImmediate"> 馬上顯示 </param>
    /// <param name="isStatic"> 靜態角色 </param>
    /// <param name="skills"> 技能列表 </param>
    /// <param name="status"> 狀態列表 </param>
    public void RoleAppear(EObject kind, Appearance appearance, Vector3 position, Quaternion rotation, bool showApproach, bool showImmediate, bool isStatic = false, List<SkillSaveData> skills = null, List<UInt16> status = null)
    {
        try
        {
            // Runs in a fixed order. First, any running disappear is stopped. Then an existing
            // role or invisible player is reused; a new invisible player is made when a town
            // already has playerLimit visible and this is another player without a known npc id;
            // otherwise a pooled RoleController is taken and indexed. Null or zero-id appearances
            // are ignored, and exceptions are logged rather than thrown.
            if (appearance == null) return;
            if (appearance.Id == 0) return;
            if (rolesDisappearing.ContainsKey(appearance.Id))
            {
                if (rolesDisappearing[appearance.Id] != null)
                {
                    rolesDisappearing[appearance.Id].Stop();
                }
                rolesDisappearing.Remove(appearance.Id);
            }
            BaseRoleController baseRole = null;
            RoleController role = null;
            if (roles.ContainsKey(appearance.Id))
            {
                baseRole = roles[appearance.Id];
                role = roles[appearance.Id];
            }
            else if (invisiblePlayers.ContainsKey(appearance.Id))
            {
                baseRole = invisiblePlayers[appearance.Id];
            }
            else if (playerLimit != 0 && this.kind == EStage.Town && appearance.Id != Role.Inst.roleId && !Singleton<Data>.Inst.npcData.ContainsKey(appearance.npcId) && visiblePlayers.Count >= playerLimit)
            {
                // Layer 8, like pooled roles; the bare object holds data only, so UpdateQuality
                // can rebuild it later.
                baseRole = new GameObject(appearance.Id.ToString() + "(Invisible)") { layer = 8 }.AddComponent<BaseRoleController>();
                invisiblePlayers.Add(appearance.Id, baseRole);
            }
            else
            {
                string info = string.Empty;
                if (kind == EObject.Player)
                {
                    // Name suffix in the hierarchy: Role for the local player, Player for others,
                    // Warrior for owned npcs, and Npc otherwise.
                    info = appearance.Id == Role.Inst.roleId ? "Role" : "Player";
                }
                else
                {
                    info = appearance.ownerId != 0 ? "Warrior" : "Npc";
                }
                GameObject obj = rolePool.GetObject().gameObject;

                obj.name = appearance.Id.ToString() + "(" + info + ")";
                obj.layer = 8;
                baseRole = obj.GetComponent<RoleController>();

                role = (RoleController)baseRole;
                roles.Add(appearance.Id, role);

                switch (this.kind)
                {
                    case EStage.RealPVP:
                        UIBattle _UI_Battle = UIs.GetUI<UIBattle>();
                        if (_UI_Battle)
                        {
                            _UI_Battle.GETappearanceID(appearance.Id);
                        }
                        break;
                    case EStage.Arena:
                        byte side = 0;
                        // Force 2 goes on side 1 of the PVP UI; every other force goes on side 0.
                        if (appearance.force == 2)
                        {
                            side = 1;
                        }
                        UIBattle_PVP _UI_Battle_PVP = UIs.GetUI<UIBattle_PVP>();
                        if (_UI_Battle_PVP)
                        {
                            _UI_Battle_PVP.ChangeHero(side, appearance.Id);
                            _UI_Battle_PVP.ShowJoin(appearance.name, side);
                        }

                        break;
                }

                role.ReadTalkData(appearance.npcStageId);
				roleArray.Add(role);

                // Known npc ids are indexed by npc id. Any other id except the local player's
                // counts as a visible player.
                if (Singleton<Data>.Inst.npcData.ContainsKey(appearance.npcId))
                {
                    if (!rolesNpcId.ContainsKey(appearance.npcId))
                    {
                        rolesNpcId.Add(appearance.npcId, new HashSet<uint>());
                    }
                    if (!rolesNpcId[appearance.npcId].Contains(appearance.Id))
                    {
                        rolesNpcId[appearance.npcId].Add(appearance.Id);
                    }
                }
                else if (appearance.Id != Role.Inst.roleId && !visiblePlayers.Contains(appearance.Id))
                {
                    visiblePlayers.Add(appearance.Id);
                }
                if (Singleton<Data>.Inst.npcStageData.ContainsKey(appearance.npcStageId))
                {
                    if (!rolesNpcStageId.ContainsKey(appearance.npcStageId))
                    {
                        rolesNpcStageId.Add(appearance.npcStageId, new HashSet<uint>());
                    }
                    if (!rolesNpcStageId[appearance.npcStageId].Contains(appearance.Id))
                    {
                        rolesNpcStageId[appearance.npcStageId].Add(appearance.Id);
                    }
                }
                if (appearance.ownerId != 0)
                {
                    if (!rolesOwnerId.ContainsKey(appearance.ownerId))
                    {
                        rolesOwnerId.Add(appearance.ownerId, new HashSet<uint>());
                    }
                    if (!rolesOwnerId[appearance.ownerId].Contains(appearance.Id))
                    {
                        rolesOwnerId[appearance.ownerId].Add(appearance.Id);
                    }
                }
                if (appearance.force != 0)
                {
                    if (!rolesForceId.ContainsKey(appearance.force))
                    {
                        rolesForceId.Add(appearance.force, new HashSet<uint>());
                    }
                    if (!rolesForceId[appearance.force].Contains(appearance.Id))
                    {
                        rolesForceId[appearance.force].Add(appearance.Id);
                    }
                }
                if (appearance.Id == Singleton<Role>.Inst.roleId)
                {
                    obj.tag = "Player";
                    ClearSight sight = Camera.main.GetComponent<ClearSight>();
	                if (sight)
	                {
	                    sight.Clear();
	                    sight.AddTarget(baseRole.transform);
	                }
	                // The local player's role starts at the position kept on Role for the city,
	                // not the packet position.
	                position = Singleton<Role>.Inst.PosInCity;
                }
            }

            // Snaps to the floor, probing at the smaller of the radius and half the height: radius
            // 0.8 and height 1.2 probe at 0.6.
            position = GetFloorPosition(position, Mathf.Min(appearance.radius, 0.5f * appearance.height), isStatic);
            baseRole.kind = kind;
            baseRole.appearance = appearance;
            baseRole.transform.parent = roleRoot.transform;
            baseRole.transform.position = position;
            baseRole.transform.localRotation = rotation;
            baseRole.transform.localScale = Vector3.one;
            baseRole.showApproach = false;

            // Roles that can be controlled in a fight, and every Attacker in the arena, join the
            // hero team; the first one makes index 0 the controlled hero.
            if (baseRole.fightingCanControl || (m_isPVP && appearance.force == (byte)EForce.Attacker))
            {
                if (m_FightingTeamHeroIDs.Count == 0)
                {
                    m_PlayerControlHeroIndex = 0;
                }
                if (!m_FightingTeamHeroIDs.Contains(appearance.Id))
                {
                    m_FightingTeamHeroIDs.Add(appearance.Id);
                }
            }

            // Approach effects apply only while the battle runs (Normal), when asked for, and when
            // the npc is known. UpJump starts 20 above the floor point, and BackJump also starts
            // 20 behind along the role's forward.
            if (state == EStageState.Normal && showApproach && Singleton<Data>.Inst.npcData.ContainsKey(appearance.npcId))
            {
                switch (Singleton<Data>.Inst.npcData[appearance.npcId].approach)
                {
                    case EApproach.Immediately:
                        break;
                    case EApproach.Fade:
                        baseRole.showApproach = true;
                        break;
                    case EApproach.Stand:
                        baseRole.showApproach = true;
                        break;
                    case EApproach.UpJump:
                        baseRole.transform.position = position + Vector3.up * 20f;
                        baseRole.showApproach = true;
                        break;
                    case EApproach.BackJump:
                        baseRole.transform.position = position + Vector3.up * 20f + baseRole.transform.forward * -20f;
                        baseRole.showApproach = true;
                        break;
                }
            }


            if (role)
            {
                // A town's NPC: one of the scene NPCs that InitNPC sets up once their models have loaded.
                if (kind == EObject.Npc && this.kind == EStage.Town)
                {
                    // Town NPC ids are listed once each for InitNPC, and the model callback counts
                    // them in.
                    if (!m_UINPCID.Contains(appearance.Id))
                        m_UINPCID.Add(appearance.Id);
                    role.m_ModelEndCallBack = ModelEndCallBack;
                }
                // Pooled roles start, build their AI from the skills, then take each status. An
                // invisible player only stores skills and status.
                role.DoStart(showImmediate, isStatic);
                role.UpdateAI(skills);

                if (status != null)
                {
                    for (int i = 0; i < status.Count; ++i)
                    {
                        role.AddStatus(status[i], 0);
                    }
                }

                // 在演出進行中顯示出來的話不能顯示出來(由劇情腳本控制)
                if (CheckInvisibleInSeq(role))
                {
                    //記錄不可見ID
                    SquencerMgr.AddInvisibleRoleID(appearance.Id);
                }
            }
            else
            {
                if (skills != null)
                {
                    baseRole.skills = skills;
                }
                else
                {
                    // Clears the stored list when no skills come, so old skills do not stay on a
                    // reused invisible player.
                    baseRole.skills.Clear();
                }

                baseRole.status.Clear();
                if (status != null)
                {
                    for (int i = 0; i < status.Count; ++i)
                    {
                        baseRole.status.Add(status[i]);
                    }
                }
            }
        }
        catch (Exception e)
        {
            D.LogError(e);
        }
    }

    /// <summary>
    /// 角色離場演出
    /// </summary>
    /// <param name="roleId"> 角色ID </param>
    public void RoleDisappear(uint roleId, EObjectDisappear kind)
    {
        // Plays a role's exit as a coroutine and records it only while it is still running; a
        // second call during the exit does nothing. Ids not among roles, such as invisible
        // players, are removed at once.
        if (roles.ContainsKey(roleId))
        {
            if (rolesDisappearing.ContainsKey(roleId))
            {
                return;
            }
            CoroutineMgr.CoroutineEx ce = CoroutineMgr.StartCoroutineEx(roles[roleId].Disappear(kind));
            if (ce.IsRunning)
            {
                rolesDisappearing.Add(roleId, ce);
            }
        }
        else
        {
            RoleDisappear(roleId);
        }
    }
    /// <summary>
    /// 角色立即消失
    /// </summary>
    /// <param name="roleId"> 角色ID </param>
    public void RoleDisappear(uint roleId)
    {
        D.LogWarning(" Role: " + roleId + " Disappear. ");
        // Removes a role at once. Any exit coroutine stops, the id leaves visiblePlayers and every
        // index table, and the role returns to the pool; an invisible player is destroyed instead.
        // Unknown ids are only logged.
        if (rolesDisappearing.ContainsKey(roleId))
        {
            if (rolesDisappearing[roleId] != null)
            {
                rolesDisappearing[roleId].Stop();
            }
            rolesDisappearing.Remove(roleId);
        }

        if (visiblePlayers.Contains(roleId))
        {
            visiblePlayers.Remove(roleId);
        }

        RoleController role = null;
        if (roles.TryGetValue(roleId, out role))
        {
            roles.Remove(roleId);
            HashSet<UInt32> hashset = null;
            if (rolesNpcId.TryGetValue(role.npcId, out hashset))
            {
                hashset.Remove(roleId);
            }
            if (rolesNpcStageId.TryGetValue(role.npcStageId, out hashset))
            {
                hashset.Remove(roleId);
            }
            if (rolesOwnerId.TryGetValue(role.appearance.ownerId, out hashset))
            {
                hashset.Remove(roleId);
            }
            if (rolesForceId.TryGetValue(role.force, out hashset))
            {
                hashset.Remove(roleId);
            }
			roleArray.Remove(role);
            rolePool.PoolObject(role);
        }
        else if (invisiblePlayers.ContainsKey(roleId))
        {
            UnityEngine.Object.Destroy(invisiblePlayers[roleId].gameObject);
            invisiblePlayers.Remove(roleId);
        }
    }
    /// <summary>
    /// </summary>
    /// <param name="objectId"> 技能物件ID </param>
    /// <param name="ownerId"> 施放技能的角色ID </param>
    /// <param name="skillId"> 技能ID </param>
    /// <param name="position"> 出現位置 </param>
    public void SkillAppear(uint objectId, uint ownerId, ushort skillId, Vector3 position)
    {
        // Reuses the skill object with this id or makes one under skillRoot, then places it and
        // calls Initialization.
        SkillController skill = null;
        if (!skillObjects.ContainsKey(objectId))
        {
            skill = new GameObject("Skill_" + objectId) { transform = { parent = skillRoot.transform } }.AddMissingComponent<SkillController>();
            skillObjects.Add(objectId, skill);
        }
        else
        {
            skill = skillObjects[objectId];
        }
        skill.ownerId = ownerId;
        skill.skillId = skillId;
        skill.transform.position = position;
        skill.transform.localScale = Vector3.one;
        if (roles.ContainsKey(ownerId) && roles[ownerId].focusRole)
        {
            // Faces the skill along the level direction from its owner to the owner's focus
            // target; y is zeroed so the skill does not tilt. Without a focused owner it takes
            // identity rotation.
            Vector3 direction = roles[ownerId].focusRole.position - roles[ownerId].position;
            direction.y = 0;
            skill.transform.rotation = Quaternion.LookRotation(direction);
        }
        else
        {
            skill.transform.rotation = Quaternion.identity;
        }
        skill.Initialization();
    }
    /// <summary>
    /// </summary>
    /// <param name="objectId"> 技能物件ID </param>
    public IEnumerator SkillDisappear(uint objectId)
    {
        // Finalizes and forgets the skill object; unknown ids end at once.
        if (!skillObjects.ContainsKey(objectId))
        {
            yield break;
        }
        skillObjects[objectId].Finalization();
        skillObjects.Remove(objectId);
    }

    public void ObjectAppear(PlantObjectController plantObject)
    {
        if (plantObject == null)
        {
            return;
        }

        if (UIDebug.battleLog)
        {
            D.LogWarning(plantObject.kind + " Appear!!");
        }

        // A repeated plant id replaces its plantObjects entry. The search table is keyed by phase,
        // then by kind, in arrival order.
        if (!plantObjects.ContainsKey(plantObject.plantId))
        {
            plantObjects.Add(plantObject.plantId, plantObject);
        }
        else
        {
            plantObjects[plantObject.plantId] = plantObject;
        }

        if (!plantObjectSearchTable.ContainsKey((ushort)plantObject.phase))
        {
            plantObjectSearchTable.Add((ushort)plantObject.phase, new Dictionary<EPlantObject, List<PlantObjectController>>());
        }
        if (!plantObjectSearchTable[(ushort)plantObject.phase].ContainsKey(plantObject.kind))
        {
            plantObjectSearchTable[(ushort)plantObject.phase].Add(plantObject.kind, new List<PlantObjectController>());
        }
        plantObjectSearchTable[(ushort)plantObject.phase][plantObject.kind].Add(plantObject);
    }

    float GetHeightByRaycastFromUp(Vector3 oriPosition, float radius, Vector3 dir)
    {
        RaycastHit hit = new RaycastHit();
        // Casts straight down from 1000 above the point, shifted by radius along dir, against the
        // mask from Function.GetLayerMask(false, 30). A miss returns float.MinValue.
        if (Physics.Raycast(oriPosition + dir * radius + Vector3.up * 1000f, Vector3.down, out hit, float.PositiveInfinity, Function.GetLayerMask(false, 30)))
        {
            return hit.point.y;
        }
        return float.MinValue;
    }
    public Vector3 GetSimpleFloorPosition(Vector3 oriPosition)
    {
        RaycastHit hit = new RaycastHit();
        // Single cast down from 1000 above. A hit gives the floor height plus 0.1 with x and z
        // kept; a miss returns Vector3.zero, not the input.
        if (Physics.Raycast(oriPosition + Vector3.up * 1000f, Vector3.down, out hit, float.PositiveInfinity, Function.GetLayerMask(false, 30)))
        {
            return new Vector3(oriPosition.x, hit.point.y + 0.1f, oriPosition.z);
        }
        return Vector3.zero;
    }
    public Vector3 GetFloorPosition(Vector3 oriPosition, float radius, bool isStatic = false)
    {
        // Takes the highest of four casts offset by radius forward, back, left and right, so a
        // role on an edge stands on the higher side. Hits at 2.0, 2.3, none and 1.9 give 2.3 +
        // 0.05 = 2.35; static roles get no 0.05. When all four miss, the input comes back
        // unchanged.
        float maxHeight = float.MinValue;
        float height = GetHeightByRaycastFromUp(oriPosition, radius, Vector3.forward);
        if (height > maxHeight)
        {
            maxHeight = height;
        }
        height = GetHeightByRaycastFromUp(oriPosition, radius, Vector3.back);
        if (height > maxHeight)
        {
            maxHeight = height;
        }
        height = GetHeightByRaycastFromUp(oriPosition, radius, Vector3.left);
        if (height > maxHeight)
        {
            maxHeight = height;
        }
        height = GetHeightByRaycastFromUp(oriPosition, radius, Vector3.right);
        if (height > maxHeight)
        {
            maxHeight = height;
        }
        if (maxHeight != float.MinValue)
        {
            float offsetHeight = isStatic ? 0f : 0.05f;
            return new Vector3(oriPosition.x, maxHeight + offsetHeight, oriPosition.z);
        }
        return oriPosition;
    }
    public PlantObjectController GetPlantObject(ushort phase, EPlantObject kind)
    {
        // Returns the first object of that phase and kind, or null when there is none.
        if (!plantObjectSearchTable.ContainsKey(phase))
        {
            return null;
        }
        if (!plantObjectSearchTable[phase].ContainsKey(kind))
        {
            return null;
        }
        if (plantObjectSearchTable[phase][kind].Count <= 0)
        {
            return null;
        }
        return plantObjectSearchTable[phase][kind][0];
    }
    public PlantObjectController GetPlantController(ushort phase, string plantName, Vector3 pos)
    {
        // Searches one phase for plants whose child object has this name. A single match within a
        // kind is returned directly, several are narrowed by the position test, and null comes
        // back when nothing fits.
        Dictionary<EPlantObject, List<PlantObjectController>> pairs = null;
        if (!plantObjectSearchTable.TryGetValue(phase, out pairs))
        {
            return null;
        }
        EPlantObject[] kinds = new EPlantObject[pairs.Keys.Count];
        pairs.Keys.CopyTo(kinds, 0);
        for (int i = 0; i < kinds.Length; i++)
        {
            var list = pairs[kinds[i]];
            List<PlantObjectController> foundList = new List<PlantObjectController>();
            for (int j = 0; j < list.Count; ++j)
            {
                if (!list[j].ChildObject)
                {
                    continue;
                }
                if (list[j].ChildObject.name.Equals(plantName))
                {
                    foundList.Add(list[j]);
                }
            }
            if (foundList.Count == 1)
            {
                return foundList[0];
            }
            foreach (var plant in foundList)
            {
                var childPos = plant.ChildObject.transform.position;
                if (Mathf.Floor(childPos.x).Equals(Mathf.Floor(pos.x)) &&
                    Mathf.Floor(childPos.x).Equals(Mathf.Floor(pos.x)) &&
                    Mathf.Floor(childPos.x).Equals(Mathf.Floor(pos.x)))
                {
                    return plant;
                }
            }

        }
        return null;
    }
    public uint GetFreeRoleId()
    {
        // Hands out ids downward from lastCreateRoleId, skipping ids in use, and post-decrements
        // so the next call starts below. Starting from 0xffffffff, the first free call returns
        // 0xffffffff and the next 0xfffffffe. After more than 100 taken ids in a row it returns 0.
        int Lives = 0;
        while (roles.ContainsKey(lastCreateRoleId) && Lives < 1000)
        {
            --lastCreateRoleId;
            ++Lives;
            if (Lives > 100)
            {
                return 0;
            }
        }
        return lastCreateRoleId--;
    }
    public HashSet<uint> GetRoleIdByNpcId(ushort npcId)
    {
        // These getters return the live index sets, or null for unknown keys; changes made by
        // callers alter the index itself.
        return rolesNpcId.ContainsKey(npcId) ? rolesNpcId[npcId] : null;
    }
    public HashSet<uint> GetRoleIdByNpcStageId(ushort npcStageId)
    {
        return rolesNpcStageId.ContainsKey(npcStageId) ? rolesNpcStageId[npcStageId] : null;
    }
    public HashSet<uint> GetRoleIdByOwnerId(uint ownerId)
    {
        return rolesOwnerId.ContainsKey(ownerId) ? rolesOwnerId[ownerId] : null;
    }
    public void RoleChangeForce(uint roleId, byte force)
    {
        if (!roles.ContainsKey(roleId))
        {
            return;
        }

        // Moves the id from its old force set to the new one before storing the force on the role.
        byte oldForce = roles[roleId].force;
        if (rolesForceId.ContainsKey(oldForce) && rolesForceId[oldForce].Contains(roleId))
        {
            rolesForceId[oldForce].Remove(roleId);
        }
        if (!rolesForceId.ContainsKey(force))
        {
            rolesForceId.Add(force, new HashSet<uint>());
        }
        if (!rolesForceId[force].Contains(roleId))
        {
            rolesForceId[force].Add(roleId);
        }

        roles[roleId].force = force;
    }
    public HashSet<uint> GetRoleIdByForceId(byte forceId, bool exclude = false)
    {
        // exclude gathers the ids of every other force into a new set, which is null when no other
        // force key exists. Otherwise the method returns the live set for the force.
        if (exclude)
        {
            HashSet<uint> tempHashSet = null;
            foreach (byte f in rolesForceId.Keys)
            {
                if (f == forceId)
                {
                    continue;
                }
                if (tempHashSet == null)
                {
                    tempHashSet = new HashSet<uint>();
                }
                foreach (UInt32 roleId in rolesForceId[f])
                {
                    if (!tempHashSet.Contains(roleId))
                    {
                        tempHashSet.Add(roleId);
                    }
                }
            }
            return tempHashSet;
        }
        return rolesForceId.ContainsKey(forceId) ? rolesForceId[forceId] : null;
    }
    public IEnumerator ChangePhase(UInt16 phase, UInt16 sequencerId, UInt32 messageId)
    {
        D.Log("Change Phase [" + phase + "] Sequencer [" + sequencerId + "] Message [" + messageId + "]");

        #region 鏡頭震動關掉

        // Switches the plant phase. Old-phase triggers flagged endChange go to endSwitch, then the
        // new phase's triggers go to startSwitch. The rest waits for normal time speed, then
        // queues the phase cutscene or shows its message; phase 1 also queues the stage start
        // show.
        CameraController.Inst.StopRandomShake();

        #endregion


        #region 前置階段關閉

        EPlantObject _EKey;
        if (plantObjectSearchTable.ContainsKey(this.phase))
        {
            foreach (EPlantObject _EP in plantObjectSearchTable[this.phase].Keys)
            {
                _EKey = _EP;
                switch (_EKey)
                {
                    case EPlantObject.Trigger:
                        foreach (PlantObjectController poc in plantObjectSearchTable[this.phase][_EP])
                        {
                            if (poc.endChange == true)
                            {
                                poc.SetActive(poc.endSwitch);
                            }
                        }
                        break;
                    case EPlantObject.SceneFlash:
                        break;
                }
            }
        }
        #endregion
        this.phase = phase;
        #region 後置階段啟動

        if (plantObjectSearchTable.ContainsKey(this.phase))
        {
            foreach (EPlantObject _EP in plantObjectSearchTable[this.phase].Keys)
            {
                switch (_EP)
                {
                    case EPlantObject.Trigger:
                        foreach (PlantObjectController poc in plantObjectSearchTable[this.phase][_EP])
                        {
                            poc.SetActive(poc.startSwitch);
                        }
                        break;
                    case EPlantObject.SceneFlash:
                        break;
                }
            }
        }
        #endregion

        ushort thisStageId = this.stageId;
        // Any time scale other than 1 holds the cutscene until it returns to 1. A stage change
        // during the wait ends the coroutine.
        while ((Time.timeScale != 1) && (thisStageId == this.stageId))
        {
            yield return null;
        }
        if (thisStageId != this.stageId)
            yield break;

        if (sequencerId > 0)
        {
            if (Singleton<Data>.Inst.stageData.ContainsKey(this.stageId))
            {

                // A cutscene whose stage flag is already set becomes sequencer 0, unless battle
                // dialogs are on in UIDebug. The show is still queued with the callback and
                // message id.
                if (Function.GetFlag(Role.Inst.m_RDBFlagS.m_FlagsByteArray, Singleton<Data>.Inst.stageData[this.stageId].m_StageSign))
                {
                    //情報有紀錄且 Cutscene 登入不會出現
                    if (!UIDebug.battleDialog)//登入Cutscene過的話就忽略
                    {
                        sequencerId = 0;//登入Cutscene過的話就忽略。
                    }

                }
            }
            PlayStageShow(EStageShow.Sequeencer, sequencerId, new SquencerMgr.ObjectCallBack(this.SequencerCallback), messageId);
        }
        else if (messageId > 0)
        {
            UIs.AddCenterMessage(Text.Get(messageId));
        }
        if (phase == 1)
        {
            if (Singleton<Data>.Inst.stageData.ContainsKey(this.stageId))
            {
                // The start type is Movie when the cutscene was just queued ahead of the start
                // show and Normal otherwise, which decides who closes the waiting screen.
                if (showQueue.Count == 0)
                {
                    m_StageStartDelayWaiting = StageStartType.Normal;
                }
                else
                {
                    m_StageStartDelayWaiting = StageStartType.Movie;
                }
                // Stage 102 queues NewHandStageStart in place of the start show.
                if (this.stageId != 102)
                {
                    PlayStageShow(EStageShow.StageStartShow);
                }
                else
                {
                    PlayStageShow(EStageShow.NewHandStageStart);
                }
            }
        }
    }

    public void FIRST_Stage_Start()
    {
        PlayStageShow(EStageShow.StageStartShow);
    }
    public void NewHandTip_Charged()
    {
        // Triggers the charge guide lesson, fixed for stage 102 and searched for otherwise, then
        // opens the joystick.
        if (stageId == 102)
        { Singleton<RookieGuideMgr>.Inst.CheckTriggerLesson(2, 1, 0, false, false, false); }
        else
        { Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_Battle, 1, 0); }
        UIs.OpenUI<UIJoystick>();
    }
    public IEnumerator ChangePhase(StageLogicData iStageLogicData)
    {
        // Moves to the next phase's data. When the scene differs, the heroes fly out, CurtainUP
        // runs, changeSceneINStage swaps the scene, and the code waits for StartPoint before
        // placing the heroes and running CurtainDown. Pathfinding, music and the phase switch
        // follow. m_NOWSLD is set first because changeSceneINStage reads it.
        m_NOWSLD = iStageLogicData;
        if (this.sceneId != iStageLogicData.sceneId)
        {
            state = EStageState.ChangeScene;
            UIBattle _uiBattle = UIs.GetUI<UIBattle>();
            _uiBattle.ChatBtnShow(false);
            // Waits, 0.2 s plus a frame per check, until the hero-switch cooldown is at most 1 s.
            while (_ChangePlayerCD > 1f)
            {
                yield return new WaitForSeconds(.2f);
                yield return null;
            }

            FreezeCamera(Stage.Inst.player.m_ModelController.m_BoneCamera.position);
            // Each hero flies 15 units outward along the direction from StartPoint to its
            // position. With StartPoint at (0,0,0), a hero at (3,0,4) heads for its local position
            // plus (9,0,12). StartPoint must still be set here.
            Vector3 m_Rota = (Stage.Inst.player.position - Stage.Inst.StartPoint.vector3).normalized;
            Vector3 m_FadeOutTarget = Stage.Inst.player.localPosition + m_Rota * 15f;
            Stage.Inst.player.m_ModelController.InterludeStart(EInterlude.FlyOut, m_FadeOutTarget);
            yield return new WaitForSeconds(.5f);


            foreach (RoleController role in roles.Values)
            {
                if (role.ownerIsPlayer && !role.isPlayerControl)
                {
                    Vector3 _m_Rota = (role.position - Stage.Inst.StartPoint.vector3).normalized;
                    Vector3 _m_FadeOutTarget = role.localPosition + _m_Rota * 15f;
                    role.m_ModelController.InterludeStart(EInterlude.FlyOut, _m_FadeOutTarget);
                }
            }
            // Clears the start point, so the wait below holds until the new scene's start point is
            // assigned; that wait has no time limit.
            StartPointCheck = false;
            yield return new WaitForSeconds(2f);
            UIs.GetUI<UIBattle>().CurtainUP();
            yield return new WaitForSeconds(.5f);
            Stage.Inst.player.StopMove();
            yield return changeSceneINStage();
            while (StartPointCheck == false)
            {
                yield return new WaitForSeconds(.1f);
                yield return null;
            }
            //檢查起始位置是否到地板上
            CheckRolesStartPointHeight();
            
            // Pins the camera 1.7 above the new start point, then places the player there facing
            // StartPointRotation. Companions return to their own m_StartPosition, which was
            // already snapped to the floor.
            FreezeCamera(Stage.Inst.StartPoint.vector3 + new Vector3(0, 1.7f, 0));
            Vector3 _facetoPosition = StartPoint.vector3 + StartPointRotation * 150;
            Stage.Inst.player.transform.position = Stage.Inst.StartPoint.vector3;
            Stage.Inst.player.FaceTo(_facetoPosition);
            Stage.Inst.player.m_ModelController.m_RoleController.gravityActive = true;
            UIs.GetUI<UIBattle>().CurtainDown();


            foreach (RoleController role in roles.Values)
            {
                if (role.ownerIsPlayer && !role.isPlayerControl)
                {
                    role.m_ModelController.transform.position = role.m_StartPosition;
                    role.FaceTo(_facetoPosition);
                    role.m_ModelController.m_RoleController.gravityActive = true;
                }
            }

            _uiBattle.ChatBtnShow(true);
        }

        if ((AstarPath.active != null) && (AstarPath.active.astarData != null)
            && (AstarPath.active.astarData.recastGraph != null))
        {
            if (m_tileHandlerHelper == null)
            {
                m_tileHandlerHelper = new GameObject("TileHandlerHelper").AddComponent<TileHandlerHelper>();
            }
            else
            {
                m_tileHandlerHelper.gameObject.SetActive(true);
            }
            m_tileHandlerHelper.updateInterval = 1f;//更新地圖
        }
        if (iStageLogicData.music != 0)
        {
            Audio.PlayMusic(iStageLogicData.music);
        }
        yield return CoroutineMgr.StartCoroutineEx(ChangePhase(iStageLogicData.phase, iStageLogicData.Animation, iStageLogicData.MessageOfStart)).coroutine;

    }
    public void SequencerCallback(object parameter)
    {
        // Ends a cutscene. Stage 102 with auto quality picks the device's quality, High quality
        // restores Consts.Quality_LongShadow, the state returns to Normal, and a Movie start
        // closes the waiting screen here. A nonzero uint parameter, the message id from
        // ChangePhase, is shown centred.
        if ((stageId == 102) && Singleton<Setting>.Inst.autoQuality)
        {
            Singleton<Setting>.Inst.SetQualityByDeviceLevel();
        }
        if (Singleton<Setting>.Inst.quality == EQuality.High &&
            UnityEngine.QualitySettings.GetQualityLevel() != Consts.Quality_LongShadow)
        { UnityEngine.QualitySettings.SetQualityLevel(Consts.Quality_LongShadow); }

        state = EStageState.Normal;

        if (m_StageStartDelayWaiting == StageStartType.Movie)
        {
            UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Stage);
            m_StageStartDelayWaiting = StageStartType.none;
        }

        BattleManager.Inst.PlayAnimationFinish();
        SetCamera();

        if ((parameter != null) && (parameter is uint) && ((uint)parameter > 0))
        {
            UIs.AddCenterMessage(Text.Get((uint)parameter));
        }
    }
    public void PlayStageShow(EStageShow kind, params object[] paramList)
    {
        // Shows run in queue order, at most one per Update frame.
        showQueue.Enqueue(new StageShow(kind, paramList));
    }

    public void CheckRoleDead(bool isPlayer, float waitSeconds)
    {
        // A player's death records whether the stage's m_LeaveLimit asks for a revive; two seconds
        // later, either revive or stage end is checked. Unknown stages do nothing.
        StageData data;
        if (!Singleton<Data>.Inst.stageData.TryGetValue(stageId, out data))
        {
            return;
        }
        if (isPlayer)
        {
            waitForRevive = data.m_LeaveLimit;
        }
        CoroutineMgr.StartCoroutineEx(DelayCheckRevive(isPlayer && waitForRevive));
    }
    public IEnumerator DelayCheckRevive(bool checkRevive)
    {
        // Captures the stage id, so a stage change during the two-second wait cancels the check.
        ushort reviveStageId = stageId;
        yield return new WaitForSeconds(2f);
        if (reviveStageId != stageId)
        {
            yield break;
        }
        if (checkRevive)
        {
            CheckRevive();
        }
        else
        {
            CheckStageEnd();
        }
    }
    private void RebornCallBack(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // Handles the revive box. False ends without a revive; True sends the purchase when the
        // VCash price is affordable and otherwise ends without a revive.
        UIs.CloseUI<UICheckBox>();
        D.Log("CheckBox : " + result.ToString());
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                if (this.m_UISell_ID == EUISell.None)
                {
	                BattleManager.Inst.ReviveCallack(false);
                }
                

                uint _num = Mall.Inst.GetUISellPrice(m_UISell_ID, 1);
                if (Role.Inst.CheckPrice(ECurrency.VCash, (uint)_num, false, null) == true)
                {
                    Mall.Inst.Send_UIConsume(m_UISell_ID, 1);
                }
                else
                {
                    BattleManager.Inst.ReviveCallack(false);
                }

                break;
            case UICheckBox.ECheckResult.False:
                //直接停止不重生
                BattleManager.Inst.ReviveCallack(false);
                break;
        }
    }
	void CheckRolesStartPointHeight()
	{
		// Snaps each role's start position onto the floor before ChangePhase moves companions
		// there.
		foreach (KeyValuePair<uint, RoleController>roleInfo in roles)
		{
			roleInfo.Value.m_StartPosition = Singleton<Stage>.Inst.GetFloorPosition(roleInfo.Value.m_StartPosition, roleInfo.Value.characterController.radius);
		}
	}

    /// <summary>取得該關卡復活的活動計費Key number</summary>
    private EUISell m_UISell_ID
    {
        get
        {
            // Revive purchase key for the three Master activities; every other activity gets None.
            EUISell _UISell_ID = EUISell.None;
            if (this.activityKind == EActivityType.Master_1)
            { _UISell_ID = EUISell.Revive_EActivity_37; }
            if (this.activityKind == EActivityType.Master_2)
            { _UISell_ID = EUISell.Revive_EActivity_38; }
            if (this.activityKind == EActivityType.Master_3)
            { _UISell_ID = EUISell.Revive_EActivity_39; }
            return _UISell_ID;
        }
    }
    /// <summary>活動是否允許花費鑽石復活</summary>
    private bool m_CanReBorn
    {
        get
        {
            // A paid revive is refused when the role flag tied to the Master activity is set.
            ushort _tempID = 0;
            switch (this.activityKind)
            {
                case EActivityType.Master_1:
                    _tempID = 2428;
                    break;
                case EActivityType.Master_2:
                    _tempID = 2429;
                    break;
                case EActivityType.Master_3:
                    _tempID = 2430;
                    break;
            }
            if (Function.GetFlag(Role.Inst.m_RDBFlagS.m_FlagsByteArray, _tempID))
            { return false; }
            else
            { return true; }
        }
    }
    public void CheckRevive()
    {
        // Offers a paid revive when the activity allows it and marks the battle UI as waiting;
        // otherwise it ends without a revive at once.
        if (m_CanReBorn == true)
        {
            string cost = string.Empty;
            // Text 575 is formatted with the price; if formatting throws, the unformatted text is
            // shown.
            try { cost = string.Format(Text.Get(575), Mall.Inst.GetUISellPrice(m_UISell_ID,1)); }//VIP{0}，花費{1}快速復活。
            catch       //如果format做不成的話使用無代入的文字通用表單
            { cost = Text.Get(575); }
            
            UIBattle _UI_Battle = UIs.GetUI<UIBattle>();
            if (_UI_Battle)
            {
                _UI_Battle.m_WaitReborn = true;
            }
            //復活瞬間
            UIs.OpenUI<UICheckBox>
            (
            Text.Get(574),      //是否要恢復過來衝鋒陷陣？
            cost, 		//{VIP0}，花費{1}快速復活。
            Text.Get(576),      //复活
            Text.Get(577),		//取 消
            string.Empty,
            new UICheckBox.CheckCallback(RebornCallBack)
            );    
        }
        else
        { BattleManager.Inst.ReviveCallack(false); }
    }
    public void CheckStageEnd()
    {
        // Leaves only when nothing holds the stage open: no revive pending, not a town, the
        // player's role absent or dead, and, on death-to-leave stages, no live owned role with
        // plantId 0. waitForEnd latches so the rest runs once per stage. The leave itself is sent
        // only when m_StageLVppositePlayerLv is set.
        if (waitForRevive == true)
        {
            return;
        }
        if (kind == EStage.Town)
        {
            return;
        }
        if (roles.ContainsKey(Singleton<Role>.Inst.roleId) && !roles[Singleton<Role>.Inst.roleId].isDead)
        {
            return;
        }

        StageData stageData;
        if (!Singleton<Data>.Inst.stageData.TryGetValue(stageId, out stageData))
        {
            return;
        }
        if (stageData.m_IsDeathToLeave)
        {
            HashSet<uint> ownerRoles = GetRoleIdByOwnerId(Singleton<Role>.Inst.roleId);
            if (ownerRoles != null)
            {
                foreach (uint id in ownerRoles)
                {
                    //搭飛機的武將死亡不影響主角死亡
                    if (roles.ContainsKey(id) && roles[id].plantId == 0 && !roles[id].isDead)
                    {
                        return;
                    }
                }
            }
        }

        if (waitForEnd)
        {
            return;
        }
        waitForEnd = true;
        if (stageData.m_StageLVppositePlayerLv)
        {
            BattleManager.Inst.LeaveStage(false);
        }
    }

    /// <summary>檢查是否有需要關閉的角色 演出結束時啟用</summary>
    public bool CheckInvisibleInSeq(RoleController role)
    {
        // 沒在演出中就不能控制
        if (!SquencerMgr.IsPlaying)
        {
            // During a playing sequence, an active role that is not the player is hidden and
            // reported true when it is the player's, has npc id 0, or has an owner.
            return false;
        }
        if (role.isPlayer)
        {
            return false;
        }
        if (!role.gameObject.activeInHierarchy)
        {
            return false;
        }

        if (role.ownerIsPlayer || role.npcId == 0 || role.ownerId != 0)
        {
            role.SetActive(false);
            return true;
        }
        return false;
    }
    /// <summary>設定所有角色不可見(玩家見)</summary>
    /// <returns></returns>
    public HashSet<uint> SetAllRolesInvisibleExceptPlayer(List<uint> exceptions)
    {
        // Hides each active non-player role that belongs to the player, has no npc id, has an
        // owner, or is an npc of a nonzero force other than the player's. Ids in exceptions are
        // skipped, and the hidden ids are returned for SetRolesVisible. A player role must exist.
        HashSet<uint> hashSet = new HashSet<uint>();
        uint[] Idary = new uint[roles.Keys.Count];
        roles.Keys.CopyTo(Idary, 0);

        for (int i = 0; i < Idary.Length; i++)
        {
            // 跳過玩家
            if (roles[Idary[i]].isPlayer)
            {
                continue;
            }
            // 不可見就跳過
            if (!roles[Idary[i]].gameObject.activeInHierarchy)
            {
                continue;
            }

            if (roles[Idary[i]].ownerIsPlayer || roles[Idary[i]].npcId == 0 || roles[Idary[i]].ownerId != 0
                ||(roles[Idary[i]].npcId != 0 && roles[Idary[i]].force != 0 && roles[Idary[i]].force != player.force)
                )
            {
                if (!exceptions.Contains(Idary[i]))
                {
                    roles[Idary[i]].SetActive(false);
                    hashSet.Add(Idary[i]);
                }
            }
        }
        return hashSet;
    }
    /// <summary>將可見角色記憶，並設定為可見的</summary>
    public void SetRolesVisible(HashSet<uint> idAy)
    {
        // Reactivates those ids; ids no longer present are skipped.
        foreach (uint roleid in idAy)
        {
            if (!roles.ContainsKey(roleid))
            {
                continue;
            }
            roles[roleid].SetActive(true);
        }
    }
    /// <summary>換主角親自控制</summary>
    public void ChangePlayerControlHero(int iValue)
    {
        // Switches control to team slot iValue. The cooldown restarts at 3 s, the camera glides to
        // the new hero, the two heroes swap auto-battle settings and direction markers, and every
        // Attacker's AI refreshes. Outside fight scenes, or with iValue past the team, control
        // goes to the account's own role.
        _ChangePlayerCD = _ChangePlayerCD_Reset;
        UInt32 _roleid = Role.Inst.roleId;
        if (Singleton<Stage>.Inst.IsFightScene() && m_PlayerControlHeroIndex >= 0 && iValue < m_FightingTeamHeroIDs.Count)
        {
            _roleid = m_FightingTeamHeroIDs[iValue];
        }
        uint oldid = player.roleId;
        EBattle_Auto _oldAuto = player.AI.AutoBattle;
        if (m_NOWSLD == null || player == null)
        {
            return;
        }
        RoleController roleController;
        if (roles.TryGetValue(_roleid, out roleController))
        {
            CameraController.Inst.CameraWanPath(ECameraStatus.PlayRole, roleController.m_ModelController.m_BoneCamera, this.m_NOWSLD.cameraRotation, this.m_NOWSLD.cameraAngle, this.m_NOWSLD.cameraDistance, this.m_NOWSLD.WideAngel, true, 1f);
            myRole = roleController;
            // The old hero takes the new hero's auto setting and the new one takes the old hero's,
            // so the player's auto choice follows control.
            roles[oldid].AI.AutoBattle = player.AI.AutoBattle;
            roles[oldid].m_ModelController.ShowDirection = false;
            player.m_ModelController.ShowDirection = true;
            player.AI.AutoBattle = _oldAuto;
            m_PlayerControlHeroIndex = iValue;
        }
        foreach (uint roleid in rolesForceId[(byte)EForce.Attacker])
        {
            roles[roleid].AI.UpdateUnfixedData();
        }
    }
    /// <summary>[BOSS出現時播放BOSS演出]</summary>
    public void GeneralRoleAppear(RoleController iGeneralRoleController, bool iShow = true)
    {
        // Registers only the first boss: non-generals, a second general, or a missing player or
        // player AI are ignored. With iShow, the close-up show is queued. The boss music comes
        // from m_NOWSLD, which must be set.
        if (iGeneralRoleController.m_IsGeneral == false)
        {
            return;
        }
        if (GeneralRoleController)
        {
            return;
        }
        if (!player || !player.AI)
        {
            return;
        }
        GeneralRoleController = iGeneralRoleController;
        if (iShow)
        {
            Singleton<Stage>.Inst.PlayStageShow(EStageShow.GeneralRoleAppear, iGeneralRoleController);
        }
        if (m_NOWSLD.musicOfBoss != 0)
        {
            Audio.PlayMusic(m_NOWSLD.musicOfBoss);
        }
    }
    /// <summary>[BOSS登場演出]</summary>
    public IEnumerator Generalappear(RoleController iBOSS)
    {
        // Waits for the BossCam close-up, then restarts the battle in Normal, returns the camera
        // to the player, unlocks skills, opens the joystick and leaves pause. BossCam must have
        // loaded.
        UIBattle _UI_Battle = UIs.GetUI<UIBattle>();
        yield return BossCam.GetComponent<BOSSCam>().PLAY_CloseUP();

        state = EStageState.Normal;
        SetCamera();
        BattleManager.Inst.ReadyToGo(true);
        player.AI.InputManualCommand(ECommandType.None, default(Vector3), 0);
        _UI_Battle.m_Skillcdlock = false;
        UIs.OpenUI<UIJoystick>();
        if (_UI_Battle.m_Pause)
            _UI_Battle.OnClick_Pause();

    }
    public void ProtectRoleAppear(RoleController iProtectRoleController)
    {
        // Only the first protected role is kept, until OnChangeStage clears it.
        if (ProtectRoleController)
        {
            return;
        }
        ProtectRoleController = iProtectRoleController;
    }
    public UInt32 GetHeroHeadIconID(int iValue = 0)
    {
        // Role id at team slot iValue, or 0 past the end.
        UInt32 _tempID = 0;
        if (iValue >= m_FightingTeamHeroIDs.Count)
        {
            return _tempID;
        }
        _tempID = m_FightingTeamHeroIDs[iValue];
        return _tempID;
    }
    private IEnumerator GeneralDisappear(uint generalRoleId, uint killRoleId)
    {
        // Boss death sequence. Main.SetTimeScale(0.05) runs for the circle's lerp plus rotate
        // time, the screen flashes white, and the camera circles the general at 0.6 of its height,
        // showing only the general, the killer and their effects. After an optional wait the
        // camera resumes. The state returns to Normal even when the general is gone.
        RoleController general = roles.ContainsKey(generalRoleId) ? roles[generalRoleId] : null;
        RoleController killer = roles.ContainsKey(killRoleId) ? roles[killRoleId] : null;
        if (general)
        {
            Main.SetTimeScale(0.05f, CameraController.Inst.circleLerpTime + CameraController.Inst.circleRotateTime);
            UIs.ShowFullScreenColor(Color.white, 0.04f);
            UIs.CloseUI<UIChat>();
            CameraController.Inst.StartCircleMoving(general.transform, general.height * 0.6f);
            List<GameObject> visibleList = new List<GameObject>();
            if (general.m_ModelController && general.m_ModelController.renderer && general.m_ModelController.renderer.gameObject)
            {
                visibleList.Add(general.m_ModelController.renderer.gameObject);
                visibleList.AddRange(Effect.GetEffectsByOwnerId(generalRoleId));
            }
            if (killer && killer.m_ModelController && killer.m_ModelController.renderer && killer.m_ModelController.renderer.gameObject)
            {
                visibleList.Add(killer.m_ModelController.renderer.gameObject);
                visibleList.AddRange(Effect.GetEffectsByOwnerId(killRoleId));
            }
            AttachedEffects _AE = general.GetComponent< AttachedEffects>();
            if (visibleList.Count > 0)
            {
                yield return CoroutineMgr.StartCoroutineEx(CameraController.Inst.SetOnlySee(visibleList.ToArray(),CameraController.Inst.circleLerpTime + CameraController.Inst.circleRotateTime,_AE)).coroutine;
            }

            // BOSS死亡之后斷時間吊人用
            if (CameraController.Inst.circleEndWaitTime > 0f)
            { yield return new WaitForSeconds(CameraController.Inst.circleEndWaitTime); }

            CameraController.Inst.StopCircleMoving();
            CameraController.Inst.CameraPositionUpdate();
        }
        state = EStageState.Normal;

    }
    void StageEndShowCallback()
    {
        // Runs when the win or lose effect ends, letting RunSequeencer continue.
        state = EStageState.Normal;
    }

    /// <summary>
    /// 檢查關卡是否通關
    /// </summary>
    /// <param name="stageId"> 關卡ID </param>
    public bool CheckStage(ushort stageId)
    {
        // Whether a main stage is open: it must be Main, the level must be high enough, and the
        // puzzle achievement for the preface must pass the difficulty's threshold: above 0 for
        // Normal, above 3 for Nightmare, above 6 for Hell.
        StageData data;
        if (!Singleton<Data>.Inst.stageData.TryGetValue(stageId, out data))
        {
            return false;
        }

        //不是主線關卡
        if ((EStage)data.m_StageType != EStage.Main)
        {
            return false;
        }
        // LV不夠
        if (Role.Inst.roleData.level < data.m_LevelOfEnter)
        {
            return false;
        }
        switch ((EStageDifficulty)data.m_HardLevel)
        {
            case EStageDifficulty.Normal:
                return Role.Inst.GetPuzzleAchieve(data.m_Area, data.m_StagePreface) > 0; // 只要通關過一次就可以開放
            case EStageDifficulty.Nightmare:
                return Role.Inst.GetPuzzleAchieve(data.m_Area, data.m_StagePreface) > 3; // 只要靜完過一次就可以開放
            case EStageDifficulty.Hell:
                return Role.Inst.GetPuzzleAchieve(data.m_Area, data.m_StagePreface) > 6; // 只要認真完過一次就可以開放
            default:
                return false;
        }
    }
    public bool IsFightScene()
    {
        return Extension.IsFightScene(kind);
    }

    //尋找是否有碰撞點
    bool Pos(Vector3 iStandardPos, float iRadius,bool iIgnoreRole)
    {
        // Line-casts from one unit above the point out to each Consts.PosOfLine offset scaled by
        // iRadius. Event listeners, the player's own object and, with iIgnoreRole, any role are
        // passed over; the first other hit returns false.
        RaycastHit hit;
        Vector3 pos02;
        Vector3 back;
        string _StringData;
        //轉90度看有沒有障礙物
        for (int i = 0; i < Consts.PosOfLine.Length; i++)
        {
            back = new Vector3(iStandardPos.x, iStandardPos.y + 1, iStandardPos.z);
            pos02 = new Vector3(iStandardPos.x + Consts.PosOfLine[i].m_x * iRadius, iStandardPos.y + 1, iStandardPos.z + Consts.PosOfLine[i].m_z * iRadius);
            if (Physics.Linecast(back, pos02, out hit))
            {
                if (hit.collider.gameObject.name == "EventListener")
                {
                    continue;
                }

                if (hit.collider.gameObject.name == Stage.Inst.player.gameObject.name)
                {
                    continue;
                }

                if (iIgnoreRole == true)
                {
                    if (hit.collider.gameObject.GetComponent<RoleController>() != null)
                    {
                        continue;
                    }
                }
                _StringData = hit.collider.gameObject.name;
                D.Log("不能在此地動作,Hit----------" + _StringData);
                return false;
            }
        }
        return true;
    }

    //檢查是否在可站立的地方
    public bool CheckPosOnesCanStand(Vector3 iPosToBuild, float iRadius, Vector3 iStandardPos, bool iIgnoreRole, bool iOrigenPosCheck = false)
    { 
        Vector3 _tempPos;
        UInt16 _tempCycle = 0;
        // The radius gets a 1.5 margin. Unless only the start is checked, the walk steps from
        // iStandardPos toward iPosToBuild through MovePos and tests each step. It stops when a
        // step moves nothing in x and z, which also ends walks whose points differ only in y, or
        // after 10000 steps.
        iRadius = iRadius * 1.5f;
        if (iOrigenPosCheck == false)
        {
            while (iStandardPos != iPosToBuild)
            {
                ++_tempCycle;
                _tempPos = iStandardPos;
                MovePos(ref iStandardPos, iPosToBuild);
                if (_tempPos.x == iStandardPos.x && _tempPos.z == iStandardPos.z){break;}//如果有位移才動
                if (this.Pos(iStandardPos, iRadius, iIgnoreRole) == false)
                {
                    return false;
                }
                if (_tempCycle > 10000)//超過10000次不找,檯面容一萬步
                {
                    break;//跳出邏輯
                }
            }
        }
        else
        {
            if (this.Pos(iStandardPos, iRadius, iIgnoreRole) == false)
            {
                return false;
            }
        }
        return true;
    }

    public Vector3 GetPosOfOnesCanStand(Vector3 ipos, float iRadius, Vector3 iNewPos, bool iIgnoreRole = true)
    {
        Vector3 _tempPos;

        Vector3 pos02;
        RaycastHit hit;
        Vector3 back;
        UInt16 _tempCycle = 0;

        // Walks like CheckPosOnesCanStand but casts at 1.5 above; reaching the target unblocked
        // returns iNewPos. On a hit it returns the previous step shifted by -|m_x| and -|m_z| of
        // the hit direction, halved unless the target is over 2.5 away. Direction (0.7, -0.7) with
        // the target 3 away gives an offset of (-0.7, 0, -0.7).
        iRadius = iRadius * 1.5f;
        while (ipos != iNewPos)
        {
            ++_tempCycle;
            _tempPos = ipos;
            MovePos(ref ipos, iNewPos);
            if (_tempPos.x == ipos.x && _tempPos.z == ipos.z){break;}//如果有位移才動
             
            //轉90度看有沒有障礙物
            for (int i = 0; i < Consts.PosOfLine.Length; i++)
            {
                back = new Vector3(ipos.x, ipos.y + 1.5f, ipos.z);
                pos02 = new Vector3(ipos.x + Consts.PosOfLine[i].m_x * iRadius, ipos.y + 1.5f, ipos.z + Consts.PosOfLine[i].m_z * iRadius);
                if (Physics.Linecast(back, pos02, out hit))
                {
                    if (hit.collider.gameObject.name == "EventListener")
                    {
                        continue;
                    }

                    if (hit.collider.gameObject.name == Stage.Inst.player.gameObject.name)
                    {
                        continue;
                    }

                    if (iIgnoreRole == true)
                    {
                        if (hit.collider.gameObject.GetComponent<RoleController>() != null)
                        {
                            continue;
                        }
                    }
                    string _StringData = hit.collider.gameObject.name;
                    if (UIDebug.battleLog == true)
                    {
						D.Log("Hit----------" + _StringData);
                    }
                    //因為會有RoleController另外轉舵的數值，負號不代表卡位置
                    float _I = Consts.PosOfLine[i].m_x >= 0 ? -Consts.PosOfLine[i].m_x : Consts.PosOfLine[i].m_x;
                    float _J = Consts.PosOfLine[i].m_z >= 0 ? -Consts.PosOfLine[i].m_z : Consts.PosOfLine[i].m_z;
                    float _zoomRato = 0.5f;
                    if ((iNewPos - ipos).magnitude > 2.5f)
                    {
                        _zoomRato = 1;
                    }
                    return _tempPos + new Vector3(_I * (_zoomRato), 0f, _J * _zoomRato);
                }
            }
            if (_tempCycle > 10000)//超過10000次不找,檯面容一萬步
            {
                break;//跳出邏輯
            }
        }
        return iNewPos;
    }
    //移動定位
    public  void MovePos(ref Vector3 iPos, Vector3 iDir)
    {
        // Moves x and z each at most one unit toward iDir and leaves y alone. From (0,0,0) toward
        // (2.5,0,-0.4) it goes to (1,0,-0.4), then (2,0,-0.4), then (2.5,0,-0.4).
        float _speedPath = 1f;
        Vector3 _Origen = iDir - iPos;
        if (_Origen.x > 0)
        { iPos.x += Mathf.Min(_Origen.x, _speedPath); }
        else if (_Origen.x < 0)
        { iPos.x += Mathf.Max(_Origen.x, -_speedPath); }

        if (_Origen.z > 0)
        { iPos.z += Mathf.Min(_Origen.z, _speedPath); }
        else if (_Origen.z < 0)
        { iPos.z += Mathf.Max(_Origen.z, -_speedPath); }
        
    }
    #region Private Methods
    public void ResetStage()
    {
        // Zeroes the stage ids and activity. ChangeScene and the lobby branch of ChangeToTown call
        // it, so the next ChangeStage to any nonzero stage reloads.
        stageId = 0;
        zoneId = 0;
        sceneId = 0;
        plantId = 0;
        phase = 0;
        activityKind = EActivityType.None;
    }

    #endregion

    public void ClearScene()
    {
        // Empties the stage scene cache, destroying every cached scene object, then destroys the
        // tile handler.
        if (m_DicUsingScene != null)
        {
            m_DicUsingScene.Restraint(0);
        }
        
        if (m_tileHandlerHelper != null)
        {
            GameObject.Destroy(m_tileHandlerHelper.gameObject);
        }
    }
    #endregion
}
