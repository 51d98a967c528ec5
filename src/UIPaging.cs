/*
 * Shows another player's profile panel, filled from the Friends singleton's m_TmpPlayerDetailInfo,
 * with action buttons that send friend, blacklist, guild and chat requests about that player. When
 * the UI finishes loading, Init takes head and hero frame objects from UIFrame. On each open,
 * UpdateInfo fills labels and frames and then picks the buttons. Inside UpdateInfo the team layout
 * must run before SetHeroFrame, and SwitchBtn must run after m_CurData is set, because button
 * labels read its RoleId. Click handlers also act on m_CurData.RoleId, so they depend on
 * UpdateInfo having run first.
 */
#define DEBUG_LEVEL_LOG

using System.Collections.Generic;
using UnityEngine;

public class UIPaging:UIController
{
    public ClickGuyGuildData m_CkickGuyGuildData;   //公會Index，公會ID
    public UILabel m_LabIsBest;
    public UILabel m_LabIsFriend;
    public UILabel m_LabIsBlack;
    /// <summary>
    /// Button positions indexed by a button's place in the shown list, not by its type, so it needs
    /// as many entries as the longest list SwitchBtn builds.
    /// </summary>
    public Vector3[]       m_BtnPosAry ;
    
    /// <summary>
    /// Indexed by the EBtnType value cast to int, so the array order must match that enum.
    /// </summary>
    public GameObject[]    m_BtnArray;
    public UIEventTrigger[]  m_BtnTrigger;

    public GameObject      m_MainContentObj;
    public UILabel         m_LabMainVipNGuildName;
    public UILabel		   m_LabMainRoleName;
    
    public GameObject      m_SecContentObj;
    public GameObject      m_SceHeadParent;
    public UILabel		   m_LabSecVipNGuildName;
    public UILabel		   m_LabSecRoleName;

    public UILabel		   m_LabFightPoint;

    public UIHeroFrame	   m_MainRoleFrame;
    /// <summary>
    /// This inspector-sized array is replaced by a new one in CreatHeroIcon.
    /// </summary>
    public UIHeroFrame[]	   m_HeroFrameAry  = new UIHeroFrame[9];
    public UIHeroFrame m_SecRoleFrame;
    /// <summary>
    /// Set in UpdateInfo; every click handler and SetBtnWord read RoleId from it.
    /// </summary>
    PlayerDetailInfo       m_CurData;
    //style info
    private Vector3 MAIN_ROLE_HEAD_POS = new Vector3(-90f,50f,0f);		
	private Vector3 ROLE_HEAD_SIZE = Vector3.one;                 
   
    private Vector3 HERO_ICON_POS = new Vector3(-12f,38f,0f);  
    private Vector3 HERO_HEAD_SIZE = new Vector3(0.65f,0.65f,0.65f);

    /// <summary>
    /// Reused buffer, cleared at the start of every SwitchBtn.
    /// </summary>
    List<EBtnType> m_eShowBtnList = new List<EBtnType>();

    public GameObject m_MainUI;
    public UISprite m_SpriteTeamBk;
    public GameObject m_FPInfoObj;

    //===========================================================
    public void Init()
	{
		// Head frames come first, then heroes; the second head and all nine hero frames share
		// m_SceHeadParent.
		CreatHeadIcon();
		CreatHeroIcon();
	}
	protected override void OnLoadComplete()
	{
		Init();
	}
	
	private void CreatHeadIcon()
	{
		// Each GetHeroFrameObj call yields a frame object that this method reparents, scales,
		// places and activates.
		UIFrame tUIFrame = UIs.GetUI<UIFrame>();
        //main head icon
        {
            GameObject tHeroFrameObj = tUIFrame.GetHeroFrameObj();
            tHeroFrameObj.transform.parent = m_MainContentObj.transform;
            tHeroFrameObj.transform.localScale = ROLE_HEAD_SIZE;
            tHeroFrameObj.transform.localPosition = MAIN_ROLE_HEAD_POS;
            tHeroFrameObj.SetActive(true);
            m_MainRoleFrame = tHeroFrameObj.GetComponent<UIHeroFrame>();
        }
		//second head icon
		{
            tUIFrame = UIs.GetUI<UIFrame>();
            GameObject tHeroFrameObj = tUIFrame.GetHeroFrameObj();
            tHeroFrameObj.transform.parent = m_SceHeadParent.transform;
			tHeroFrameObj.transform.localScale = ROLE_HEAD_SIZE;
			tHeroFrameObj.transform.localPosition = MAIN_ROLE_HEAD_POS;
			tHeroFrameObj.SetActive(true);
            m_SecRoleFrame = tHeroFrameObj.GetComponent<UIHeroFrame>();
		}
	}

    private void CreatHeroIcon()
	{
		UIFrame tUIFrame = UIs.GetUI<UIFrame>();
		
		GameObject tHeroFrameObj;
		int iIndex = 0;
        // Row-major 3x3 grid, so slot index = row * 3 + column, and the first six slots are the
        // top two rows.
        m_HeroFrameAry = new UIHeroFrame[9];
		//size 3x3
		for(int i =0;i<3;i++)
		{
			for(int k = 0;k<3;k++)
			{
                tHeroFrameObj = tUIFrame.GetHeroFrameObj();
                tHeroFrameObj.transform.parent = m_SceHeadParent.transform;
				tHeroFrameObj.transform.localScale = HERO_HEAD_SIZE;
                // Columns step 59 right and rows step 60 down from (-12, 38); slot 4 (row 1,
                // column 1) lands at (47, -22) and slot 8 at (106, -82).
                tHeroFrameObj.transform.localPosition = new Vector3(HERO_ICON_POS.x + k * 59,HERO_ICON_POS.y - i * 60,HERO_ICON_POS.z);
                tHeroFrameObj.name ="Hero_" + iIndex;
				tHeroFrameObj.SetActive(true);
				
				m_HeroFrameAry[iIndex] =  tHeroFrameObj.GetComponent<UIHeroFrame>();
				++iIndex;
			}
		}
	}

    /// <summary>
    /// The same values go to both head frames; note the argument order changes to head, vip, level,
    /// frame.
    /// </summary>
    public void SetRoleFrame(ushort iLv,byte iHeadId,byte iVip,byte iVipFrame)
    {
        m_MainRoleFrame.SetPagingRoleInfo(iHeadId, iVip, iLv,iVipFrame);
        m_SecRoleFrame.SetPagingRoleInfo(iHeadId, iVip, iLv,iVipFrame);
    }

	/// <summary>
	/// Assumes at most nine entries, since slot i indexes m_HeroFrameAry. Filled slots are not
	/// shown here: SetTeamInfoLayout in UpdateInfo sets visibility first, and a later layout call
	/// would re-show empty slots.
	/// </summary>
	public void SetHeroFrame(LeaderHeroData[] iHeroData)
	{
		for(int i =0;i<iHeroData.Length;i++)
		{
            // A HeroID of 0 marks an empty slot. That frame is hidden, so it shows no icon from
            // an earlier profile shown in this panel.
            if (iHeroData[i].HeroID != 0)
                m_HeroFrameAry[i].SetHeroIcon(iHeroData[i].HeroLv, iHeroData[i].HeroID, iHeroData[i].HeroGrade);
            else
                m_HeroFrameAry[i].SetActive(false);
		}
	}

    /// <summary>
    /// Clears the previous player's buttons so only the new list stays visible.
    /// </summary>
    void CloseAllBtns()
    {
        for (int i = 0; i < m_BtnArray.Length; ++i )
        {
            m_BtnArray[i].SetActive(false);
        }
    }

    GameObject GetBtnObj(int iIndex)
    {
        if (iIndex > m_BtnArray.Length)
            return null;

        return m_BtnArray[iIndex];
    }

    /// <summary>
    /// Reads the player currently stored on Friends and copies the name and guild name into both
    /// the main and the team panels.
    /// </summary>
    public void UpdateInfo()
    {
        // Runs before SetHeroFrame so the per-kind frame count is applied before empty slots are
        // hidden.
        SetTeamInfoLayout(Singleton<Friends>.Inst.m_CurTeamKind);
        m_CurData = Singleton<Friends>.Inst.m_TmpPlayerDetailInfo;
		m_LabMainVipNGuildName.text = m_CurData.GuildName;
		m_LabMainRoleName.text = m_CurData.Name;
		m_LabSecVipNGuildName.text = m_CurData.GuildName;
		m_LabSecRoleName.text = m_CurData.Name;
		m_LabFightPoint.text = m_CurData.FightPoint.ToString();
		SetRoleFrame(m_CurData.Level, m_CurData.HeadId,m_CurData.VipLv,m_CurData.HeadFrameId);
		SetHeroFrame(m_CurData.LeaderHero); 
		// Must follow the m_CurData assignment, since SetBtn ends in SetBtnWord, which reads
		// m_CurData.RoleId.
		SwitchBtn(m_CurData.RoleId, Singleton<Friends>.Inst.m_CurOpeningUI);
        m_MainUI.SetActive(true);
        m_SecContentObj.SetActive(false);
        // In team-only mode the team panel is the whole UI, centred; otherwise it stays hidden,
        // parked at x = 300 beside the main panel until OnClick_SearchPlayer shows it.
        if (Singleton<Friends>.Inst.m_IsOnlyShowTeam)
        {
            m_MainUI.SetActive(false);
            m_SecContentObj.SetActive(true);
            m_SecContentObj.transform.localPosition = Vector3.zero;
        }
        else
        {
            m_SecContentObj.transform.localPosition = new Vector3(300, 0, 0);
        }
    }

    /// <summary>
    /// The background grows and moves down as the team gets bigger. With 3 heroes it is 200 high at
    /// y 57 with fight points at -13; with 9 it is 306 high at y 1 with fight points at -130. Any
    /// other kind leaves the layout as it was.
    /// </summary>
    void SetTeamInfoLayout( ETeamKind iCurTeamKind )
    {
        switch (iCurTeamKind)
        {
            case ETeamKind.Stage:
            case ETeamKind.PVPpThree:
                SetHeroFrameCount(3);
                m_SpriteTeamBk.SetRect(0, 0, 300, 200);

                m_SpriteTeamBk.transform.localPosition = new Vector3(0, 57, 0);
                m_FPInfoObj.transform.localPosition = new Vector3(0, -13, 0);
                break;
            case ETeamKind.PVPSix:
                SetHeroFrameCount(6);
                m_SpriteTeamBk.SetRect(0, 0, 300, 250);

                m_SpriteTeamBk.transform.localPosition = new Vector3(0, 29, 0);
                m_FPInfoObj.transform.localPosition = new Vector3(0, -70, 0);
                break;
            case ETeamKind.PVPNine:
                SetHeroFrameCount(9);
                m_SpriteTeamBk.SetRect(0, 0, 300, 306);

                m_SpriteTeamBk.transform.localPosition = new Vector3(0, 1, 0);
                m_FPInfoObj.transform.localPosition = new Vector3(0, -130, 0);
                break;
        }
    }

    /// <summary>
    /// Shows the first iCount frames and hides the rest; a count of 6 shows the top two grid rows.
    /// </summary>
    void SetHeroFrameCount( int iCount )
    {
        for (int i = 0; i < m_HeroFrameAry.Length; ++i )
        {
            if( i < iCount )
                m_HeroFrameAry[i].SetActive(true);
            else
                m_HeroFrameAry[i].SetActive(false);
        }
    }

    /// <summary>
    /// Refreshes one button's label after the relation it shows may have changed.
    /// </summary>
    public void UpdateBtnWord(EBtnType iBtnType)
    {
        SetBtnWord(iBtnType);
    }

    /// <summary>
    /// The i-th listed button takes position m_BtnPosAry[i], so list order is on-screen order.
    /// </summary>
    public void SetBtn( List<EBtnType> iBtnList )
    {
        CloseAllBtns();
        for (int i = 0; i < iBtnList.Count; ++i )
        {
            GameObject tBtn = GetBtnObj((int)iBtnList[i]);
            tBtn.transform.localPosition = m_BtnPosAry[i];
            tBtn.SetActive(true);
            // Only Best, Black and Friend change text; other types keep their fixed labels.
            SetBtnWord(iBtnList[i]);
        }
    }
    /// <summary>
    /// 好友狀態為僅觀看
    /// 一般狀態，可加好友，加黑名單
    /// 公會管理者，踢號
    /// </summary>
    public void SwitchBtn(uint iRoleID, EOpeningUI iOpeningUI)
    {
        // Any opener or tab not matched below leaves the list empty, so SetBtn hides every button.
        m_eShowBtnList.Clear();
        switch (iOpeningUI)
        {
            case EOpeningUI.Friend:
                switch (Singleton<Friends>.Inst.m_CurTab)
                {
                    case EFriendTab.Friend:
                        m_eShowBtnList.Add(EBtnType.Voice);
                        m_eShowBtnList.Add(EBtnType.Search);
                        m_eShowBtnList.Add(EBtnType.Black);
                        m_eShowBtnList.Add(EBtnType.Best);
                        m_eShowBtnList.Add(EBtnType.Friend);
                        break;
                    case EFriendTab.Recommend:
                    case EFriendTab.SearchResult:
                        m_eShowBtnList.Add(EBtnType.Voice);
                        m_eShowBtnList.Add(EBtnType.Search);
                        m_eShowBtnList.Add(EBtnType.Black);
                        break;
                    case EFriendTab.Apply:
                        m_eShowBtnList.Add(EBtnType.Voice);
                        m_eShowBtnList.Add(EBtnType.Search);
                        break;
                    case EFriendTab.Black:
                        m_eShowBtnList.Add(EBtnType.Black);
                        break;
                }
                break;
            case EOpeningUI.Guild:
                m_eShowBtnList.Add(EBtnType.Search);
                m_eShowBtnList.Add(EBtnType.Friend);

                // Boss rights add four management buttons after Search and Friend.
                if (Singleton<Society>.Inst.IsBoss())
                {
                    m_eShowBtnList.Add(EBtnType.KickOut);
                    m_eShowBtnList.Add(EBtnType.Appoint);
                    m_eShowBtnList.Add(EBtnType.GiveWayTo);
                    m_eShowBtnList.Add(EBtnType.Demote);
                }
                if (Singleton<Society>.Inst.IsSceBoss())//副會長可踢人
                {
                    m_eShowBtnList.Add(EBtnType.KickOut);
                }
                break;
            case EOpeningUI.Rank:
            case EOpeningUI.DaDoo://大嗄
            case EOpeningUI.Chat:
                m_eShowBtnList.Add(EBtnType.Voice);
                m_eShowBtnList.Add(EBtnType.Friend);
                m_eShowBtnList.Add(EBtnType.Search);
                // Apply-to-guild is offered only if the viewed player has a guild and the local
                // role is level 12 or higher.
                if (Singleton<Friends>.Inst.m_IsThisGuyHaveGuild&&Singleton<Role>.Inst.roleData.level >= 12)
                    m_eShowBtnList.Add(EBtnType.ApplyGuild);
                m_eShowBtnList.Add(EBtnType.Black);
                break;
        }
        SetBtn(m_eShowBtnList);
    }

    //====================================================
    void SetBtnWord(EBtnType iType)
    {
        // Each label reflects the relation to m_CurData at call time, via the Friends lookups.
        switch (iType)
        {
            case EBtnType.Best:         //最愛好友
                if (Singleton<Friends>.Inst.IsBestFriend(m_CurData.RoleId))
                {
                    m_LabIsBest.text = Text.Get(177);     //取消
                  
                }
                else
                {
                    m_LabIsBest.text = Text.Get(179);       //最愛好友
                }
                    
                break;
            case EBtnType.Black:        //黑名單
                if (Singleton<Friends>.Inst.IsBlack(m_CurData.RoleId))
                {
                    m_LabIsBlack.text = Text.Get(2379); //解除黑名單
                    
                }
                else
                {
                    m_LabIsBlack.text = Text.Get(2378); //有毒名單
                    
                }
                break;
            case EBtnType.Friend:       //好友
                if (Singleton<Friends>.Inst.IsFriend(m_CurData.RoleId))
                {
                    m_LabIsFriend.text = Text.Get(180);   //解除好友
                    
                }
                else
                {
                    m_LabIsFriend.text = Text.Get(163);      //加友
                   
                }
                break;
        }
    }

    //====================================================

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {   
        // base.OnOpenUI runs only after the panel is filled.
        m_SecContentObj.SetActive(false);
        UpdateInfo();
        base.OnOpenUI(callByPrevius, paramList);
    }

    protected override bool OnCloseUI(object[] paramList)
    {   
        return base.OnCloseUI(paramList);
    }

    public void OnClick_CloseMain()
    {
        // In team-only mode OnClick_CloseSec already closes the UI before this second close.
        OnClick_CloseSec();
        UIs.CloseUI<UIPaging>();
    }
    public void OnClick_CloseSec()
    {
        if (Singleton<Friends>.Inst.m_IsOnlyShowTeam)
        {
            UIs.CloseUI<UIPaging>();
        }
        else
        {
            m_SecContentObj.SetActive(false);
        }
    }
    public void OnClick_SearchPlayer()
    {
        m_SecContentObj.SetActive(true);
    }

    /// <summary>
    /// 加好友或解除好友
    /// </summary>
    public void OnClick_AddOrRemoveFriend()
    {
        // For an existing friend, two checks stop removal with a message, including the case where
        // the friend is a best friend. Otherwise the panel closes and a confirm box opens. A
        // non-friend gets a friend application straight away.
        if ( Singleton<Friends>.Inst.IsFriend(m_CurData.RoleId) )
        {
            //传音禁止状态下
            if(Function.GetFlag(Singleton<Role>.Inst.m_DicActionFlag, 10451) >= 10)
            {
                UIs.AddCenterMessage(Text.Get(400010), false);
                return;
            }

            //是好友先確認要不要解除
            if (Singleton<Friends>.Inst.IsBestFriend(m_CurData.RoleId))
            {
                UIs.AddCenterMessage(Text.Get(2429), false);
                return;
            }
            UIs.CloseUI<UIPaging>();
            // The panel closes before the check box opens; SendDelFriendCheckCallback reopens it
            // if the player declines.
            UIs.OpenUI<UICheckBox>(new object[]{Text.Get(180),Text.Get(2418),Text.Get(111),Text.Get(112),string.Empty,(UICheckBox.CheckCallback)SendDelFriendCheckCallback});
        }
        else  //add friend
        {
            Singleton<Friends>.Inst.SendApplyFriend(m_CurData.RoleId);
        }
    }

    /// <summary>
    /// True looks up the friend's byte index and sends removal with it. False reopens this panel,
    /// which refills it from the Friends data through OnOpenUI. The check box is closed for every
    /// result.
    /// </summary>
    void SendDelFriendCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                byte tIndex = Singleton<Friends>.Inst.GetFriendIndex(m_CurData.RoleId);
                Singleton<Friends>.Inst.SendRemoveFriend(tIndex, m_CurData.RoleId);
                break;
            case UICheckBox.ECheckResult.False:
                UIs.OpenUI<UIPaging>();
                break;
        }

        UIs.CloseUI<UICheckBox>();
    }
    /// <summary>
    /// 加或解除黑名單
    /// </summary>
    public void OnClick_AddOrRemoveBlack()
    {
        D.Log("加入或解除黑名單");
        // A single request both adds and removes; the label is not refreshed here.
        Singleton<Friends>.Inst.SendAddOrRemoveToBlack(m_CurData.RoleId);
    }
    /// <summary>
    /// 加入或解除最愛好友
    /// </summary>
    public void OnClick_AdOrRemoveBestFriend()
    {
        D.Log("加入或解除最愛好友");
        // Toggles the best-friend mark through Friends, using the current state.
        if(Singleton<Friends>.Inst.IsBestFriend(m_CurData.RoleId))
        {
            Singleton<Friends>.Inst.RemoveBestFriendKey(m_CurData.RoleId);
        }
        else
        {
            Singleton<Friends>.Inst.AddBestFriend(m_CurData.RoleId);
        }
        
    }

//敲公會
    public void OnClick_ApplyGuild()
    {
        //申请加入公会
        ClickGuyGuildData tData = Singleton<Friends>.Inst.m_ClickGuyGuildData;
        // Uses the guild data stored on Friends rather than anything in m_CurData.
        Singleton<Society>.Inst.SendApplyGuild(Singleton<Friends>.Inst.m_ClickGuyGuildData.m_Index, Singleton<Friends>.Inst.m_ClickGuyGuildData.m_Id);
    }

    public void OnClick_KickOutGuild()
    {
        D.Log("踢出公會");
        Singleton<Society>.Inst.SendGetOutMyGuild(m_CurData.RoleId);
    }
    public void OnClick_GiveWayTo()
    {
        D.Log("讓位");
        // The same kind number is stored on Society and sent, here 1; Appoint uses 2 and Demote
        // uses 3.
        Singleton<Society>.Inst.m_CurChangeKind = 1;
        Singleton<Society>.Inst.SendCareerChange(1,m_CurData.RoleId);
    }
    public void OnClick_Appoint()
    {
        D.Log("升階");
        Singleton<Society>.Inst.m_CurChangeKind = 2;
        Singleton<Society>.Inst.SendCareerChange(2,m_CurData.RoleId);
    }
    public void OnClick_Demote()
    {
        D.Log("降階");
        Singleton<Society>.Inst.m_CurChangeKind = 3;
        Singleton<Society>.Inst.SendCareerChange(3,m_CurData.RoleId);
    }

    /// <summary>
    /// Checks isOnline on the Friends copy of the player, the same object UpdateInfo stored in
    /// m_CurData.
    /// </summary>
    public void OnClick_Voice()
    {
        //离线玩家不能被传音
        if(!Singleton<Friends>.Inst.m_TmpPlayerDetailInfo.isOnline)
        {
            UIs.AddCenterMessage(Text.Get(2420), false);
            return;
        }
        D.Log("傳音");
        UIs.CloseUI<UIPaging>();
        UIs.OpenUI<UIChat>();
        // The chat UI is fetched after OpenUI so StartChat acts on the opened instance.
        var tUIChat = UIs.GetUI<UIChat>();
        tUIChat.StartChat(Singleton<Friends>.Inst.m_TmpPlayerDetailInfo);
    }
}

/// <summary>
/// A MonoBehaviour whose only content is one public integer field.
/// </summary>
public class ePermanentRedData : MonoBehaviour
{
    public int m_Inxd;
}
