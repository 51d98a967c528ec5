/*
 * Shows a scrollable list of owned heroes in one of three modes (roster, blacksmith, gem), chosen
 * by the first open parameter. OnLoadComplete builds six equipment frames in the Table template
 * and creates a UIScrollViewEx with a pool of m_ShowNumber + 2 rows. The scroll view calls
 * OnDownDragUI to fill a pooled row with the hero at a given data index. Each open rebuilds the
 * hero list through UpdateMyHeroIDAy, which also sets m_RoleNumber, and then reinitializes the
 * scroll view with that count, relying on the m_ScrollView created at load. A hero click opens a
 * different follow-up UI depending on m_State, and CanOpenUI blocks the gem and blacksmith modes
 * below a role level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class UIMyRoles : UIController
{
    /// <summary>
    /// 整個介面的最上層物件
    /// </summary>
    public Transform m_DragUI; //拖曳的東西

    /// <summary>
    /// 當前介面的型態
    /// </summary>
    public EMyRolesState m_State;

    /// <summary>
    /// UIMyRoles 抬頭顯示文字
    /// </summary>
    public UILabel m_Title;

    /// <summary>
    /// 此介面上的ScrollView
    /// </summary>
    public UIScrollViewEx m_ScrollView;
    
    /// <summary>
    /// 更多介面所按的按鈕
    /// </summary>
    public UIButton m_BtnFragmentOverview;

    /// <summary>
    /// 問號按鈕
    /// </summary>
    public Transform m_BtnQuestionMark;

    /// <summary>
    /// 按下兵團總覽按鈕
    /// </summary>
    public Transform m_BtnOverview;

    /// <summary>
    /// 物件池的暫存區
    /// </summary>
    private List<MNewRoleManager> m_DragUIData = new List<MNewRoleManager>();
    
    /// <summary>
    /// NPC總量
    /// </summary>
    public int m_RoleNumber = 10;

    /// <summary>
    /// 畫面中可顯示的NPC數量
    /// </summary>
    private int m_ShowNumber = 5;

    /// <summary>
    /// 武將連線的特效
    /// </summary>
    private Transform[] m_ConnectionEffects = new Transform[2];
    
    /// <summary>
    /// 武將連線的判斷資料
    /// Key: HeroIDAy[0]
    /// Value: 0:none、1:left、2:right、3:both
    /// </summary>
    public Dictionary<Byte, Byte> m_IsConnectionEffects = new Dictionary<byte, byte>();

    /// <summary>
    /// Sequence id (Connection effect)
    /// </summary>
    private String m_SequenceID = String.Empty;
    
    /// <summary>
    /// 設定ui內的狀況
    /// </summary>
    public void InitSet()
    {
        // The pool stays empty until UIScrollViewEx.Init, which receives this list by ref, has
        // run.
        if (m_DragUIData.Count == 0)
            return;

        // Walks the same m_ShowNumber + 2 rows passed to Init (7 with the default 5). For each row
        // it destroys the Effects1 and Effects2 children that OnDownDragUI added under the role
        // model, so the next fill recreates them.
        for (int i = 0; i < m_ShowNumber + 2; i++)
        {
            for (int j = 1; j < 3; j++)
            {
                if (m_DragUIData[i].m_RoleTraf != null)
                {
                    Transform ConnectionEffects = m_DragUIData[i].m_RoleTraf.FindChild("Effects" + j);
                    if (ConnectionEffects != null)
                    {
                        Destroy(ConnectionEffects.gameObject);
                    }
                }
            }
        }

    }

    protected override void OnLoadComplete()
    {
        // Table is the row template handed to the scroll view, and its local position is passed as
        // well.
        Transform tempCenter = m_DragUI.gameObject.FindChild("Table").transform;

        // Loads the hero list here so that m_RoleNumber holds a count before Init below uses it.
        UpdateMyHeroIDAy();

        // Creates one frame per equipment slot, Sprite_1 to Sprite_6. OnDownDragUI finds each
        // frame again by the name ItemFrameObj set below, so that name and these paths must stay
        // in sync with it.
        for (int i = 0; i < 6; i++)
        {
            GameObject grayHole = UIs.GetUI<UIFrame>().GetItemFrameObj(
                false, false, false, false, false, true, true,false);
            GameObject ItemFrameObjPrefab = grayHole;
            ItemFrameObjPrefab.transform.parent = tempCenter.FindChild("Role/Object/Sprite_" + (i + 1)).transform;
            ItemFrameObjPrefab.transform.localScale = Vector3.one;
            ItemFrameObjPrefab.transform.localPosition = Vector3.zero;
            ItemFrameObjPrefab.name = "ItemFrameObj";

            //設定裝備碰撞體，禁止此介面點擊
            ItemFrameObjPrefab.GetComponent<BoxCollider>().enabled = false;

            ItemFrameObjPrefab.SetActive(true);
            // The frame's equipment particles are sized by the x scale of the slot sprite they sit
            // in.
            ItemFrameObjPrefab.GetComponent<UIItemFrame>().InitEquipParticleObj(
                tempCenter.FindChild("Role/Object/Sprite_" + (i + 1)).transform.localScale.x);

        }

        // The scroll view component is added at runtime and replaces whatever m_ScrollView held
        // before.
        m_ScrollView = m_DragUI.gameObject.AddComponent<UIScrollViewEx>();
        // The pool size m_ShowNumber + 2 must match the count InitSet iterates. OnDownDragUI is
        // the fill callback, and the pooled MNewRoleManager rows land in m_DragUIData.
        m_ScrollView.Init<MNewRoleManager>(
            m_ShowNumber + 2,
            1,
            new Vector2(220, 100),
            tempCenter.localPosition,
            m_RoleNumber,
            tempCenter,
            new UIScrollViewEx.onSetData(OnDownDragUI),
            ref m_DragUIData,
            UIScrollViewEx.eScrollType.Forward);
    }

    public override bool CanOpenUI(object[] paramList)
    {
        //等級限制的需求
        ushort tReqLevel = 0;
        // paramList[0] must hold a boxed EMyRolesState. MyRoles and any other state keep a
        // requirement of 0, which every level passes. For example, Gem at level 17 fails 17 < 18,
        // shows message 2073 formatted with 18, and refuses to open.
        switch ((EMyRolesState)paramList[0])
        {    
            case EMyRolesState.Gem:
                tReqLevel = 18;
                break;
            case EMyRolesState.Blacksmith:
                tReqLevel = 22;
                break;
        }

        if (Singleton<Role>.Inst.roleData.level < tReqLevel)
        {
            UIs.AddCenterMessage(String.Format(Text.Get(2073), tReqLevel));
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// 五將總覽
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // OnCloseUI sets the render mode back to None.
        RenderSettingsController.SetRender(ERenderKind.UI3D);
        //跟據是那一種函式來設置標題
        EMyRolesState tState = (EMyRolesState)paramList[0];
        // Blacksmith and Gem show the question-mark help button and the roster hides it. Any other
        // state leaves the title and button as they were.
        switch (tState)
        {
            case EMyRolesState.MyRoles:
                m_BtnQuestionMark.SetActive(false);
                m_Title.text = Text.Get(243);
                break;
            case EMyRolesState.Blacksmith:
                m_BtnQuestionMark.SetActive(true);
                m_Title.text = Text.Get(700110);
                break;
            case EMyRolesState.Gem:
                m_BtnQuestionMark.SetActive(true);
                m_Title.text = Text.Get(700126);
                break;
        }
        // Set before UpdateMyHeroIDAy, which passes it on to rebuild the hero list, and before the
        // rows are refilled, since OnDownDragUI picks icons by it.
        m_State = tState;
        // Connection data starts empty on every open.
        m_IsConnectionEffects = new Dictionary<Byte, Byte>();

        UIs.current.m_UILightController.SetUILight(transform, 0.75f, 0.0f, 200.0f, 0.3f, Consts.UILightColor_Yellow);
   
        UpdateMyHeroIDAy();

        // 解決開啟此介面時資料未刷新問題
        if (m_DragUI.GetComponent<SpringPanel>() != null)
        {
            // Stops any spring motion still running on the panel before the rows are rebuilt from
            // the new count.
            m_DragUI.GetComponent<SpringPanel>().enabled = false;
        }
        // Rebuilds the rows for the m_RoleNumber just refreshed by UpdateMyHeroIDAy.
        m_ScrollView.RsInit(m_RoleNumber);

        Singleton<RedDotMessage>.Inst.SetRedDot(m_BtnOverview.FindChild("Animation/Background/Sprite_ChatTip"), ERedDotInfo.WarriorOverview);
        // The button label gets an NGUI color tag only when the red dot under the button is active
        // after SetRedDot.
        m_BtnOverview.GetComponent<UILabel>("Animation/Label").text = m_BtnOverview.FindChild("Animation/Background/Sprite_ChatTip").gameObject.activeSelf ? "[6cff00]" + Text.Get(20430) : Text.Get(20430);

        base.OnOpenUI(callByPrevius, paramList);

        //新手教學_選擇單挑武將(第一次進入武將畫面會在選擇第一位武將出現教學，武將是以名字拼音來做排序，故選擇第一位武將)
        Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_UI, 8, (ushort)tState);
    }


    protected override bool OnCloseUI(object[] paramList)
    {
        // Undoes the UI3D render mode set in OnOpenUI.
        RenderSettingsController.SetRender(ERenderKind.None);

        return base.OnCloseUI(paramList);
    }

    public void ReturnUI()
    {
        UIs.CloseUI<UIMyRoles>();
    }

    /// <summary>
    /// 武將按下時的callback
    /// </summary>
    /// <param name="iTraf"></param>
    public void OnClickNPC(Transform iTraf)
    {
        // The clicked transform must carry MNewRoleManager. The roster opens the info UI with the
        // role ID and data index. Blacksmith opens UISophisticated only when FirstEquipment
        // returns a nonzero value for that role.
        if (m_State == EMyRolesState.MyRoles)
        {
            //開啟整合介面
            UIs.OpenUI<UIRoleMoreInfo>(false, ERoleMoreInfo.UIMoreInfo, iTraf.GetComponent<MNewRoleManager>().m_RoleID, iTraf.GetComponent<MNewRoleManager>().m_RoleDataInx);
        }
        else if (m_State == EMyRolesState.Blacksmith)
        {
            if (Function.FirstEquipment((ushort)iTraf.GetComponent<MNewRoleManager>().m_RoleID) != 0)
            {
                UIs.OpenUI<UISophisticated>((ushort)iTraf.GetComponent<MNewRoleManager>().m_RoleID);
            }
        }
        else if (m_State == EMyRolesState.Gem)
        {
            D.Log("小林開寶石介面~~");
            ushort tNPCID = (ushort)iTraf.GetComponent<MNewRoleManager>().m_RoleID;

            //開啟寶石介面前先檢查有無藍色裝備
            int tAboveBuleEquipIndex = Function.GetAboveBuleEquipIndex(tNPCID);
            // A negative index means no qualifying equipment, so only message 700128 is shown and
            // nothing opens.
            if (tAboveBuleEquipIndex < 0)
            {
                UIs.AddCenterMessage(Text.Get(700128));
                return;
            }

            UIs.OpenUI<UIEquipGem>(tNPCID, tAboveBuleEquipIndex);
        }
    }

    /// <summary>
    /// 伍將下拉選單的callback
    /// </summary>
    /// <param name="iDataIndex"></param>
    /// <param name="iObjIndex"></param>
    public void OnDownDragUI(int iDataIndex, int iObjIndex)
    {
        // Cleared on each call so a row never acts on effect references left from the previous
        // fill.
        m_ConnectionEffects[0] = null;
        m_ConnectionEffects[1] = null;
        // Pool rows whose data index is at or beyond the hero count are hidden. For example, with
        // 3 heroes, indices 0 to 2 are filled and index 3 or higher goes to the else branch.
        if (iDataIndex < m_RoleNumber)
        {
            MNewRoleManager data = m_DragUIData[iObjIndex].GetComponent<MNewRoleManager>();
            // Save data is looked up by the hero ID at iDataIndex in m_MyHeroIDAy, which
            // UpdateMyHeroIDAy rebuilt for the current state.
            WarriorSaveData warrior = Singleton<Warrior>.Inst.GetWarrior(Singleton<Warrior>.Inst.GetWarriorIndex(Singleton<Warrior>.Inst.m_MyHeroIDAy[iDataIndex]));
            if (data.m_Role != null)
            {
                // Hides the model left from the previous hero before Init loads the new one into
                // the same Role node.
                m_DragUIData[iObjIndex].FindChild("Role/Hero").gameObject.SetActive(false);
            }
            data.m_RoleSize = 0.8f;
            data.Init((int)Singleton<Warrior>.Inst.m_MyHeroIDAy[iDataIndex], EModelKind.Hero, m_DragUIData[iObjIndex].FindChild("Role").transform, 5, warrior.star);
            data.m_RolePos = new Vector3(0, -160, -500);
            data.m_RoleDataInx = iDataIndex;

            // All five status icons are hidden first, so a recycled row shows none from its
            // previous hero.
            for (int i = 0; i < 5; i++)
            {
                m_DragUIData[iObjIndex].FindChild("Role/icon" + (i + 1).ToString()).gameObject.SetActive(false);
            }

            #region 招募與武將狀態提示

            // Status icons and equipment hints are set only when GetWarriorIndex returns a nonzero
            // value. In roster mode, icon2, icon4 and icon5 are exclusive, in this order: shards
            // reaching the needed count with star not 6, then a WarriorSkill red dot, otherwise a
            // shard progress bar.
            if (Singleton<Warrior>.Inst.GetWarriorIndex(Singleton<Warrior>.Inst.m_MyHeroIDAy[iDataIndex]) != 0)
            {
                //招募提示
                if (m_State == EMyRolesState.MyRoles &&
                    Function.Query_ShardNum(Singleton<Warrior>.Inst.m_MyHeroIDAy[iDataIndex]) >=
                    Function.Query_NeedShardNum(Singleton<Warrior>.Inst.m_MyHeroIDAy[iDataIndex]) &&
                    warrior.star != 6)
                {
                    m_DragUIData[iObjIndex].FindChild("Role/icon2").gameObject.SetActive(true);
                }
                //升星
                else if (m_State == EMyRolesState.MyRoles &&
                         Singleton<RedDotMessage>.Inst.IsSetRedDot(null, ERedDotInfo.WarriorSkill, iGetIndex: Singleton<Warrior>.Inst.m_MyHeroIDAy[iDataIndex]))
                {
                    m_DragUIData[iObjIndex].FindChild("Role/icon4").gameObject.SetActive(true);
                }
                else if (m_State == EMyRolesState.MyRoles)
                {
                    m_DragUIData[iObjIndex].FindChild("Role/icon5").gameObject.SetActive(true);

                    // The label shows current over needed shards; for example 12 and 30 show 12/30
                    // and set the slider to 0.4. The float cast keeps that division from
                    // truncating to 0.
                    Int32 rCurShard = Function.Query_ShardNum(warrior.npcId);
                    Int32 rMaxShard = Function.Query_NeedShardNum(warrior.npcId);
                    m_DragUIData[iObjIndex].GetComponent<UILabel>("Role/icon5/Btn_1/Animation/Label").text = rCurShard + "/" + rMaxShard;
                    m_DragUIData[iObjIndex].GetComponent<UISlider>("Role/icon5/Btn_1/Animation/ProgressBar/Progress_Bar").value = (float)rCurShard / rMaxShard;
                }

                //戰鬥狀態
                for (int i = 0; i < 3; i++)
                {
                    // icon1 marks a hero found in the first three HeroIDAy slots of teamInfo[0].
                    // The nonzero check keeps an ID of 0 from matching.
                    if (Singleton<Warrior>.Inst.m_MyHeroIDAy[iDataIndex] == Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[i] &&
                        Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[i] != 0)
                    {
                        m_DragUIData[iObjIndex].FindChild("Role/icon1").gameObject.SetActive(true);
                    }
                }

                #endregion

                UILabel tLabel_Equip = m_DragUIData[iObjIndex].GetComponent<UILabel>("Role/icon3/Btn_1/Animation/Label");

                // Blacksmith and gem reuse the same icon3 with different text. Each check is tied
                // to its own mode, so at most one applies.
                if (m_State == EMyRolesState.Blacksmith && Function.FirstEquipment(Singleton<Warrior>.Inst.m_MyHeroIDAy[iDataIndex], 0, false) != 0)
                {
                    tLabel_Equip.text = Text.Get(700108);
                    m_DragUIData[iObjIndex].FindChild("Role/icon3").gameObject.SetActive(true);
                }
                if (m_State == EMyRolesState.Gem && Function.IsHaveAboveBuleEquip(Singleton<Warrior>.Inst.m_MyHeroIDAy[iDataIndex]))
                {
                    tLabel_Equip.text = Text.Get(700127);
                    m_DragUIData[iObjIndex].FindChild("Role/icon3").gameObject.SetActive(true);
                }
            }


            // Fills the six ItemFrameObj frames built in OnLoadComplete, frame i showing slot i +
            // 1.
            for (int i = 0; i < 6;i++)
            {
                UIItemFrame star = m_DragUIData[iObjIndex].GetComponent<UIItemFrame>
                    ("Role/Object/Sprite_" + (i + 1) + "/ItemFrameObj");
                star.SetWarriorEquipInfo(Singleton<Warrior>.Inst.m_MyHeroIDAy[iDataIndex], 0, i + 1, true, ClassEffects: 4);
            }
            // The level is wrapped in an NGUI color tag and followed by the hero name.
            m_DragUIData[iObjIndex].GetComponent<UILabel>("Role/Label_01").text = "[fbef66]" + warrior.level + "[-] " + WarriorUtil.NpcName(warrior);

            #region 創造武將特效(碰撞體)
            
            //設定武將碰撞體
            m_DragUIData[iObjIndex].FindChild("Role/Object").GetComponent<BoxCollider>().enabled = m_State == EMyRolesState.MyRoles ? true : false;
            
            // Connection effects hang under the role model transform, so no effects are made when
            // it is null.
            Transform tempTraf = m_DragUIData[iObjIndex].m_RoleTraf;
            if (tempTraf != null)
            {
                
                for (int i = 1; i < 3; i++)
                {
                    GameObject ConnectionEffects;
                    // Effects1 and Effects2 are created once per model and found again on later
                    // fills; only InitSet destroys them.
                    if (tempTraf.FindChild("Effects" + i) == null)
                    {
                        ConnectionEffects = new GameObject();
                        ConnectionEffects.transform.parent = tempTraf;
                        ConnectionEffects.transform.localPosition = Vector3.zero;
                        ConnectionEffects.transform.eulerAngles = new Vector3(0, 0, 0);
                        ConnectionEffects.transform.localScale = Vector3.one;
                        ConnectionEffects.name = "Effects" + i;

                        m_ConnectionEffects[i - 1] = ConnectionEffects.transform;
                        
                        if (i == 1)
                           Effect.Play(5140, m_ConnectionEffects[0], new Vector3(0, -70, -270));
                        else
                            Effect.Play(5141, m_ConnectionEffects[1], new Vector3(0, -70, -270));
                    }
                    else
                    {
                        m_ConnectionEffects[i - 1] = tempTraf.FindChild("Effects" + i);
                    }
                }

                // The relation count picks which effect shows: 0 shows none, 1 or 2 shows
                // Effects1, and 3 shows Effects2. Any other value leaves both as they were.
                switch(Function.GetHeroRelationActiveNum((byte)warrior.npcId))
                {
                    case 0:
                        m_ConnectionEffects[0].SetActive(false);
                        m_ConnectionEffects[1].SetActive(false);
                        break;
                    case 1:
                    case 2:
                        m_ConnectionEffects[0].SetActive(true);
                        m_ConnectionEffects[1].SetActive(false);
                        break;
                    case 3:
                        m_ConnectionEffects[0].SetActive(false);
                        m_ConnectionEffects[1].SetActive(true);
                        break;
                }                
            }
            #endregion
            m_DragUIData[iObjIndex].gameObject.SetActive(true);
        }
        else
        {
            m_DragUIData[iObjIndex].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 更新目前己擁有的武將狀態
    /// </summary>
    public void UpdateMyHeroIDAy()
    {
        // The count logged here is taken before the list is rebuilt for m_State.
        D.Log("目前已有的武將數: " + Singleton<Warrior>.Inst.warriors.Count);
        Singleton<Warrior>.Inst.UpdateMyHeroIDAy(m_State);
        // m_RoleNumber comes from warriors.Count after the rebuild and is the data count the
        // scroll view uses.
        m_RoleNumber = Singleton<Warrior>.Inst.warriors.Count;
    }
    
    /// <summary>
    /// 碎片總覽介面 碎片數量
    /// </summary>
    public void OnClick_FragmentOverview()
    {
        //開啟背包~碎片選擇分頁
        UIs.OpenUI<UIBag>(false, (int)EBagTable.Shard);
    }

    /// <summary>
    /// 武將總覽介面
    /// </summary>
    public void OnClick_RoletOverview()
    {
        // Opens the overview mode with a role ID of 0 instead of a clicked hero.
        UIs.OpenUI<UIRoleMoreInfo>(true, ERoleMoreInfo.UIOverviewInfo, 0);
    }

    /// <summary>
    /// 裝備介面
    /// </summary>
    public void OnClick_Equipment(Transform iTraf)
    {
        // This handler and the next two open UIRoleMoreInfo in different modes, each with the
        // clicked row's role ID and data index.
        UIs.OpenUI<UIRoleMoreInfo>(false, ERoleMoreInfo.UIEquipmentInfo, iTraf.GetComponent<MNewRoleManager>().m_RoleID, iTraf.GetComponent<MNewRoleManager>().m_RoleDataInx);
    }

    /// <summary>
    /// 升級
    /// </summary>
    public void OnClick_UpgradeInfo(Transform iTraf)
    {
        UIs.OpenUI<UIRoleMoreInfo>(false, ERoleMoreInfo.UIUpgradeInfo, iTraf.GetComponent<MNewRoleManager>().m_RoleID, iTraf.GetComponent<MNewRoleManager>().m_RoleDataInx);
    }

    /// <summary>
    /// 技能
    /// </summary>
    /// <param name="iTraf"></param>
    public void OnClick_SkillInfo(Transform iTraf)
    {
        UIs.OpenUI<UIRoleMoreInfo>(false, ERoleMoreInfo.UISkillInfo, iTraf.GetComponent<MNewRoleManager>().m_RoleID, iTraf.GetComponent<MNewRoleManager>().m_RoleDataInx);
    }

    /// <summary>
    /// 鍛造介面的問號說明
    /// </summary>
    public void OnClick_QuestionMark()
    {
        // MyRoles has no help page, and OnOpenUI hides the button in that mode.
        switch (m_State)
        {
            case EMyRolesState.MyRoles:
                break;
            case EMyRolesState.Blacksmith:
                UIs.OpenUI<UITutorial>((Byte)EInstructionKind.Blacksmith);
                break;
            case EMyRolesState.Gem:
                UIs.OpenUI<UITutorial>((Byte)EInstructionKind.Gem);
                break;
        }
    }
    
    /// <summary>
    /// Clicks pooled row 0 on the guide's behalf, and does nothing while the pool is still empty.
    /// </summary>
    public void RookieGuide_OnSelectFristHero()
    {
        if (m_DragUIData.Count > 0)
        {
            OnClickNPC(m_DragUIData[0].transform);
        }
    }
}
