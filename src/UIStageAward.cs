/*
 * Shows the end-of-stage result screen: win rewards with experience, money and items, or a loss
 * page with follow-up links; an arena loss also gets a view button and a message box. OnOpenUI
 * decodes the open parameters into m_OpenType and m_Type and starts UIStageAwardAct, whose
 * callback sets m_State to fill the win or lose panel. On a win, a chain of callbacks then walks
 * through the bonus box, level-up, treasure chest and obtained-items screens, with m_NextTip
 * holding the step Click_Next can run early. Closing clears UI stacks, returns to town through
 * ChangeToTown and then closes this UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Plain holder for one unit's id, level, experience and star values, filled in a single SetData
/// call.
/// </summary>
public class InfoTmpData
{
    public ushort m_NpcID;
    public ushort m_Lv;
    public uint m_Exp;
    public byte m_Star;

    public void SetData(ushort iNpcID, ushort iLv, uint iExp, byte iStar)
    {
        m_NpcID = iNpcID;
        m_Lv = iLv;
        m_Exp = iExp;
        m_Star = iStar;
    }
}

public class UIStageAward : UIController
{
    public enum EAwardType
    {
        Win,
        Lose,
        Lose_PVP,
    };

    private enum EState
    {
        None,

        Win,

        Lose,

        Info,
    };

    /// <summary>
    /// Holds the step Click_Next can run early; it is null when no step is waiting.
    /// </summary>
    private delegate void NextFunction();
    private NextFunction m_NextTip;

    private const byte Max_Texture_Count = 5;

    private const string TreasureObjName = "Obj_4001";

    private UIPanel m_Panel;
    [SerializeField]
    private GameObject[] m_EffectsAy = new GameObject[2];

    [SerializeField]
    private GameObject m_SussessPanel;
    [SerializeField]
    private GameObject m_FailurePanel;

    [SerializeField]
    private MStageAwardData m_PlayerData;
    [SerializeField]
    private MStageAwardData[] m_WarriorDataAy = new MStageAwardData[3];

    [SerializeField]
    private TweenAlpha m_TweenA_EffBG;

    [SerializeField]
    private MLabelStepUp[] m_NormalStepUp = new MLabelStepUp[3];
    [SerializeField]
    private MLabelStepUp[] m_GuildStepUp = new MLabelStepUp[3];
    [SerializeField]
    private MLabelStepUp[] m_MonthStepUp = new MLabelStepUp[3];

    [SerializeField]
    private UIButton m_Btn_Yes;
    [SerializeField]
    private UIButton m_Btn_CalculDamage;

    [SerializeField]
    private GameObject m_HeroInfoObj;

    [SerializeField]
    UILabel m_Label_Guild;
    [SerializeField]
    UILabel m_Label_MonthCard;

    [SerializeField]
    UIButton m_Btn_View;
    [SerializeField]
    UILabel m_Label_Failure;
    [SerializeField]
    UITexture[] m_FailurTextureAy = new UITexture[Max_Texture_Count];

    [SerializeField]
    UIInput m_InputMsg;

    [SerializeField]
    GameObject m_MsgObj;

    /// <summary>
    /// Totals filled by Function.SiftRewardData; ShowInfo passes index 0 to the player bar and
    /// index 1 to each warrior bar.
    /// </summary>
    uint[] m_GetValueAy = new uint[3];
    List<RewardData> m_GetItemList = new List<RewardData>();

    /// <summary>
    /// Bonus box rewards from open parameter 4; cleared after the bonus box step, so a later
    /// opening without that parameter does not show the old ones.
    /// </summary>
    private RewardData[] m_RewardDataAy = null;
    private byte m_GetWarriorCount;

    private EAwardType m_Type;
    private bool m_IsLvUp;
    private EStageInfoType m_OpenType;

    private object[] m_ParamList;

    uint m_ViewPlayerID;

    private EState State;
    private EState m_State
    {
        get { return State; }
        set
        {
            State = value;
            switch (State)
            {
                case EState.Win:
                    m_SussessPanel.SetActive(true);
                    m_FailurePanel.SetActive(false);
                    ShowInfo();
                    break;

                case EState.Lose:
                    m_SussessPanel.SetActive(false);
                    m_FailurePanel.SetActive(true);
                    ShowLoseInfo();
                    break;

                case EState.Info:
                    m_NextTip = Show_ExpAndMoneyEnd;
                    Invoke("Show_ExpAndMoneyEnd", 1.8f);
                    break;
            }
        }
    }

    protected override void OnLoadComplete()
    {
        m_InputMsg.keyboardType = UIInput.KeyboardType.Default;

        m_Panel = GetComponent<UIPanel>();
        base.OnLoadComplete();
    }

    protected override void OnOpenUI(bool iCallByPrevius, object[] iParamList)
    {
        UIs.CloseUI<UIChat>();

        //===== 特效來啦 =====
		UIs.current.m_UILightController.SetUILight( transform, 0f, 0f, 200f, 0.5f, Consts.UILightColor_Model );
        //===== 特效來啦 =====

        m_ParamList = iParamList;
        // Parameter 0 is the open type as an int; with no parameters, m_OpenType keeps the value
        // from the previous opening.
        if (iParamList.Length > 0)
        {
            m_OpenType = (EStageInfoType)((int)iParamList[0]);
        }

        if (m_OpenType == EStageInfoType.Arena_Lose)
        {
            m_Type = EAwardType.Lose_PVP;
        }
		else
		{
	        // Outside the arena, a win or loss is told by whether reward arrays follow the open
	        // type: two or more parameters mean a win.
	        if( iParamList.Length >= 2 )
	            m_Type = EAwardType.Win;
	        else
	            m_Type = EAwardType.Lose;	
			
			if( m_OpenType == EStageInfoType.Story || 
			    m_OpenType == EStageInfoType.MergeInfo || 
			    m_OpenType == EStageInfoType.Matraial ||
				m_OpenType == EStageInfoType.Activity )
			{
	            m_Label_Guild.text = Text.Get(2044);
	            m_Label_MonthCard.text = Text.Get(2045);
			}
			else if( m_OpenType == EStageInfoType.Activity_AtkCity ||
					 m_OpenType == EStageInfoType.Activity_BattleWL )
			{
	            m_Label_Guild.text = string.Empty;
	            m_Label_MonthCard.text = string.Empty;
			}
		}
		
	    // The expedition types override the parameter-count rule above.
	    if (m_OpenType == EStageInfoType.Expedition_Win)
	        m_Type = EAwardType.Win;

	    if (m_OpenType == EStageInfoType.Expedition_Lose)
	        m_Type = EAwardType.Lose;		

        if (m_Type == EAwardType.Win)
        {
            Audio.PlayMusic(7039, 0f);
            for (int iLoop = 0; iLoop < 3; ++iLoop)
            {
                m_WarriorDataAy[iLoop].Init3D((byte)iLoop);
            }
        }
        else
        {
            Audio.PlayMusic(3047, 0f);
            for (int iLoop = 0; iLoop < Max_Texture_Count; ++iLoop)
            {
                // Loads the five failure pictures by number; for example, iLoop 0 gives BG_9051
                // and iLoop 4 gives BG_9055.
                TextureManager.Load(string.Format("BG_{0}", 9051 + iLoop), m_FailurTextureAy[iLoop], ResourceManagement.ResAllocKind.OnDemand);
            }
        }

        m_SussessPanel.SetActive(false);
        m_FailurePanel.SetActive(false);

        // Both panels stay hidden until UIStageAwardAct finishes its banner and calls
        // CallBack_EffectActEnd; Lose_PVP passes false here, like a plain loss.
        UIs.OpenUI<UIStageAwardAct>(m_Type == EAwardType.Win, new UIStageAwardAct.EndCallBack(CallBack_EffectActEnd));

        m_Panel.alpha = 1f;
        m_HeroInfoObj.SetActive(true);

        base.OnOpenUI(iCallByPrevius, iParamList);
    }

    void CallBack_EffectActEnd()
    {
        // Lose_PVP also enters Lose, and ShowLoseInfo then tells the two kinds of loss apart.
        m_State = m_Type == EAwardType.Win ? EState.Win : EState.Lose;
    }

    void ShowInfo()
    {
        RenderSettingsController.SetRender( ERenderKind.UI3D, EQuality.None, eWeatherType.None );
        UIs.current.m_UILightController.SetUILight( transform, 0.5f, 0f, 200f, 0.3f, Consts.UILightColor_Model );

        // The counters, item list and level-up flag are reset on every opening, so rewards from an
        // earlier opening are not added twice.
        m_Btn_Yes.SetActive(false);
        m_GetValueAy[0] = 0;
        m_GetValueAy[1] = 0;
        m_GetValueAy[2] = 0;
        m_GetItemList.Clear();
        m_IsLvUp = false;

        for (int iLoop = 0; iLoop < 3; ++iLoop)
        {
            m_NormalStepUp[iLoop].Init(0, false);
            m_GuildStepUp[iLoop].Init(0, false);
            m_MonthStepUp[iLoop].Init(0, false);
        }

        // Parameters 1 to 3 are the normal, guild and month-card reward arrays. Each is sifted
        // into the same totals and item list but animates its own row of step-up labels. The guild
        // and month-card arrays are skipped when empty.
        RewardData[] dsa_ary = null;
        if (m_ParamList.Length >= 2)
        {
            dsa_ary = (RewardData[])m_ParamList[1];            
            Function.SiftRewardData(ref m_GetValueAy, ref dsa_ary, ref m_GetItemList, m_NormalStepUp);
        }

        if (m_ParamList.Length >= 3)         
        {
            dsa_ary = (RewardData[])m_ParamList[2];

            if (dsa_ary.Length > 0)
            {
				Function.SiftRewardData(ref m_GetValueAy, ref dsa_ary, ref m_GetItemList, m_GuildStepUp);
			}
		}

        if (m_ParamList.Length >= 4) 
        {
            dsa_ary = (RewardData[])m_ParamList[3];
            if (dsa_ary.Length > 0)
            {
				Function.SiftRewardData(ref m_GetValueAy, ref dsa_ary, ref m_GetItemList, m_MonthStepUp);
			}
		}

        if (m_ParamList.Length > 4)
        {
            m_RewardDataAy = (RewardData[])m_ParamList[4];
        }

        if (m_ParamList.Length > 5)
        {
            m_GetWarriorCount = (byte)m_ParamList[5];
        }

        // CallBackLvUp, handed to the player bar here, is the only setter of m_IsLvUp, which
        // BounsBoxEnd_CallBack later checks to decide whether UILevelUp opens.
        m_PlayerData.InitData(0, m_GetValueAy[0], CallBackLvUp);
        m_PlayerData.Show(true);

        for (int iLoop = 0; iLoop < 3; ++iLoop )
        {
            m_WarriorDataAy[iLoop].InitData((byte)iLoop, m_GetValueAy[1], null);
            m_WarriorDataAy[iLoop].Show(true);

            // The BattleWL activity shows only the first warrior.
            if( iLoop > 0 && m_OpenType == EStageInfoType.Activity_BattleWL )
            {
                m_WarriorDataAy[iLoop].gameObject.SetActive(false);
            }
        }
        // Entering Info waits 1.8 s before the bonus box step, or less if Click_Next runs that
        // step first.
        m_State = EState.Info;
    }

    void ShowLoseInfo() 
    {
        if (m_Type == EAwardType.Lose)
        {
            m_Label_Failure.text = Text.Get(2113);
            m_Btn_View.SetActive(false);
            m_MsgObj.SetActive(false);
        }
        else if (m_Type == EAwardType.Lose_PVP)
        {
            byte lot_win_idx = Singleton<CArenaData>.Inst.m_AwardIndex;
            // m_AwardIndex is used as a 1-based index into m_ShowReward; for example, 1 reads
            // element 0.
            CArenaReward itm_win_info = Singleton<CArenaData>.Inst.m_ShowReward[lot_win_idx - 1];

            SetViewBtn(itm_win_info.m_PlayerRoleID);

            m_Label_Failure.text = string.Format(Text.Get(80028), itm_win_info.m_NowRank);
            D.Log("打開UILose_PVP");
        }
    }

    void SetViewBtn(uint iPlayerID)
    {
        // The id is unsigned, so this branch means exactly 0: the view button gets its disabled
        // sprite, its collider is turned off below, and the message box is hidden.
        if (iPlayerID <= 0)
        {
            m_Btn_View.normalSprite = "button_4or5_D";
            m_MsgObj.SetActive(false);
        }
        else
        {
            m_Btn_View.normalSprite = "button_005_N";
            // The message box starts with the stored arena message, which SaveArenaMsg compares
            // against when the screen closes.
            m_InputMsg.value = Singleton<CArenaData>.Inst.m_StrArenaMsg(false);
            m_MsgObj.SetActive(true);
        }

        m_ViewPlayerID = iPlayerID;
        m_Btn_View.GetComponent<BoxCollider>().enabled = iPlayerID != 0;
    }

    public void OnClick_ViewPlayer()
    {
        if (m_ViewPlayerID <= 0)
        {
            D.Log("PlayerID不對唷~");
            return;
        }
        Singleton<Friends>.Inst.SendGetDetailInfo(m_ViewPlayerID, EOpeningUI.DaDoo, ETeamKind.Non);
    }

    void SaveArenaMsg()
    {
        // Only a non-empty message that differs from the stored one is kept on the last account in
        // Setting, saved, and sent as packet 31/9.
        if (m_InputMsg.value != string.Empty && m_InputMsg.value != Singleton<CArenaData>.Inst.m_StrArenaMsg(false))
        {
            Singleton<Setting>.Inst.accounts[Singleton<Setting>.Inst.accounts.Count - 1].m_LoseMsg = m_InputMsg.value;
            Singleton<Setting>.Inst.Save();

            Packet pak = new Packet();
            pak.Add(m_InputMsg.value);
            ClientSocket.Send(31, 9, pak);
            D.Log("C:31_9 <競技場-送戰報留言> 留言(?)");
        }
    }

    void CallBackLvUp()
    {
        m_IsLvUp = true;
    }

    void Show_ExpAndMoneyEnd()
    {
        // Clearing m_NextTip and the pending Invoke first keeps the timer and a click from both
        // running this step.
        m_NextTip = null;
        CancelInvoke("Show_ExpAndMoneyEnd");
        if( m_RewardDataAy != null && m_RewardDataAy.Length > 0 )
        {
            // With bonus rewards, the chain waits for UIBonusBox to call back; otherwise it
            // continues at once.
            UIs.OpenUI<UIBonusBox>(m_RewardDataAy, m_GetWarriorCount, new UIBonusBox.EndCallBack(BounsBoxEnd_CallBack));
        }
        else
        {
            BounsBoxEnd_CallBack();
        }
    }

    void BounsBoxEnd_CallBack()
    {
        if (m_IsLvUp)
        {
            UIs.OpenUI<UILevelUp>(Singleton<Role>.Inst.m_PlayerInfo.m_Lv, Singleton<Role>.Inst.roleData.level, new UILevelUp.EndCallBack(CallBack_CloseLevelUpUI));
        }
        else
        {
            CallBack_CloseLevelUpUI();
        }
        m_RewardDataAy = null;
    }

    void CallBack_CloseLevelUpUI()
    {
        // The Yes button appears after 7 s even if the later screens never call back;
        // UIObtainCallBack or CallBack_TreasureActEnd may show it sooner.
        Invoke("Invoke_SetCloseBtnActive", 7f);
        CheckItems();
    }

    void CheckItems()
    {
        // The chest plays only for a non-empty item list; CallBack_TreasureActEnd is also stored
        // in m_NextTip so Click_Next can skip the chest.
        if (m_GetItemList.Count > 0)
        {
			UIs.OpenUI<UI3DTreasureAct>( new UI3DTreasureAct.EndCallBack(CallBack_TreasureActEnd));
            m_NextTip = CallBack_TreasureActEnd;
            D.Log("++++++++++++++++++++++++++++++"+m_NextTip);
        }
        else
        {
            UIObtainCallBack(null);
        }
    }

    void Invoke_SetCloseBtnActive()
    {
        CancelInvoke("Invoke_SetCloseBtnActive");
        m_Btn_Yes.SetActive(true);
    }

    void CallBack_TreasureActEnd()
    {
        m_NextTip = null;
        // When Click_Next runs this step, the chest is still open and its own OpenEnd has not run,
        // so it is closed here.
        UIs.CloseUI<UI3DTreasureAct>();
        if (m_GetItemList.Count > 0)
        {
            UIs.OpenUI<UIObtain>(m_GetItemList.ToArray(), UIObtain.EIntent.GetReward, UIObtain.ELimitKind.None, UIObtain.EBonusKind.None, string.Empty, string.Empty, new UIObtain.CloseButtonCallback(UIObtainCallBack));
        }
        else
        {
            m_Btn_Yes.SetActive(true);
        }
    }

    public void UIObtainCallBack(object[] iParam)
    {
        m_Btn_Yes.SetActive(true);
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        // The message box is only shown for an arena loss with a known winner, so only that case
        // saves a message.
        if (m_MsgObj.activeSelf) 
        {
            SaveArenaMsg();
        }

        DestoryModel();
        UIs.CloseUI<UIStageAwardAct>();

        return base.OnCloseUI(paramList);
    }

    public void OnClick_Close()
    {
        // Each open type clears the battle screens it came through before the scene change; other
        // types clear nothing.
        if (m_OpenType == EStageInfoType.Story)
        {
            UIs.ClearUIStack(typeof(UIBattle).ToString());
            UIs.ClearUIStack(typeof(UIStageInfo).ToString());
        }
        else if (m_OpenType == EStageInfoType.MergeInfo)
        {
            UIs.ClearUIStack(typeof(UIBattle).ToString());
        }
        else if (m_OpenType == EStageInfoType.Activity_AtkCity ||
                 m_OpenType == EStageInfoType.Activity_BattleWL ||
                 m_OpenType == EStageInfoType.Activity)
        {
            UIs.ClearUIStack(typeof(UIBattle).ToString());
        }
        else if (m_OpenType == EStageInfoType.Arena_Lose)
        {
            UIs.ClearUIStack(typeof(UIBattle_PVP).ToString());
        }
	    else if (m_OpenType == EStageInfoType.Matraial)
	    {
	        UIs.ClearUIStack(typeof(UIBattle).ToString());
	    }
		else if (m_OpenType == EStageInfoType.Expedition_Win||
				 m_OpenType == EStageInfoType.Expedition_Lose)
		{
			UIs.ClearUIStack(typeof(UIBattle).ToString());
		}
        CoroutineMgr.StartCoroutineEx(CloseUI());
    }

    IEnumerator CloseUI()
    {
        m_PlayerData.Show(false);
        for (int iLoop = 0; iLoop < 3; ++iLoop)
        {
            if (m_WarriorDataAy[iLoop] != null)
            {
                m_WarriorDataAy[iLoop].Show(false);
            }
        }

        m_Panel.alpha = 0f;
        m_HeroInfoObj.SetActive(false);
        
        // Waits for the return to town; MainFinishCallBack then closes this UI.
        yield return CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.ChangeToTown(new Main.FinishCallBack(MainFinishCallBack))).coroutine;
    }

    void MainFinishCallBack()
    {
        UIs.CloseUI<UIStageAward>();
    }

    public void OnClick_FaileLink()
    {
        UIs.ClearUIStack(typeof(UIStageInfo).ToString());

        if( m_OpenType == EStageInfoType.Arena_Lose )
        {
            UIs.ClearUIStack(typeof(UIBattle_PVP).ToString());
        }

        if (m_OpenType == EStageInfoType.Matraial)
        {
            UIs.ClearUIStack(typeof(UIBattle).ToString());
        }
        
        if (m_OpenType == EStageInfoType.Expedition_Lose)
        {
            UIs.ClearUIStack(typeof(UIBattle_PVP).ToString());
            UIs.ClearUIStack(typeof(UIBattle).ToString());
        }

        // The clicked button's name is read now and passed in, because the follow-up screen is
        // chosen by that name after the scene change.
        CoroutineMgr.StartCoroutineEx(FaileLinkCloseUI(UIButton.current.name));
    }

    IEnumerator FaileLinkCloseUI(string iBtnName)
    {
        // When the stage was entered from the world map, its screens are cleared and the town
        // scene is set back to the one the world map was entered from.
        if (Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.World)
        {
            UIs.ClearUIStack(typeof(UIBattle));
            UIs.ClearUIStack(typeof(UIWorldMap));
            Singleton<Stage>.Inst.m_IsTownSize = Singleton<WorldMap>.Inst.m_EnterFromScene;
        }

        yield return CoroutineMgr.StartCoroutineEx(CloseUI()).coroutine;

        // Closes this UI before the follow-up screen opens.
        UIs.CloseUI<UIStageAward>();

        // Btn_1, Btn_2, Btn_3 and Btn_5 open UIRoleMoreInfo on different pages for the first hero
        // of the first saved team, Btn_4 opens UIMysteryScroll, and any other name opens nothing.
        switch (iBtnName)
        {
            case "Btn_1":
                D.Log("俠客成長");
                UIs.OpenUI<UIRoleMoreInfo>(false, ERoleMoreInfo.UISkillInfo, (int)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[0], 0);
                break;

            case "Btn_2":
                D.Log("俠客練武");
                UIs.OpenUI<UIRoleMoreInfo>(false, ERoleMoreInfo.UIAlchemyInfo, (int)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[0], 0);
                break;

            case "Btn_3":
                D.Log("裝被強化");
                UIs.OpenUI<UIRoleMoreInfo>(false, ERoleMoreInfo.UIEquipmentInfo, (int)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[0], 0);
                break;

            case "Btn_4":
                D.Log("玄天密捲");
                UIs.OpenUI<UIMysteryScroll>();
                break;

            case "Btn_5":
                D.Log("俠客緣份");
                UIs.OpenUI<UIRoleMoreInfo>(false, ERoleMoreInfo.UIConnectionInfo, (int)Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy[0], 0);
                break;

            default: break;
        }
    }

    void DestoryModel()
    {
        for (int iLoop = 0; iLoop < 3; ++iLoop)
        {
            m_WarriorDataAy[iLoop].DestoryModel();
        }
    }

    /// <summary>
    /// Runs the pending step in m_NextTip, if there is one, ahead of its timer.
    /// </summary>
    public void Click_Next()
    {
        if (m_NextTip != null)
        {
            m_NextTip();
            D.Log("下一步");
        }
        D.Log("有點到");
    }
}
