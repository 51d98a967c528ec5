/*
 * Drives one portrait widget whose NGUI sprites and labels are wired in the inspector. Most public
 * Set methods turn the object on and then combine the private setters for icon, frame color,
 * level, VIP badge, VIP frame and mask for one screen's data. They read tables from Data.Inst and
 * player state from Role.Inst, Warrior.Inst and Society.Inst. The private setters only show the
 * parts they touch, so a part shown by an earlier call stays visible unless an entry point hides
 * it; SetEmpty blanks the slot. Clicks reach the caller through m_Callback, which SetFashion sets.
 */
using UnityEngine;
using System;

/// <summary>
/// 這個物件統一處理圖像的Prefab
/// 
/// 怎麼用:
///		* 在 UIPanel (Scroll View)中, 建立UIHeroFrame, 會連結好所有的Widget.
///     * 設定
///     * 點擊後的反應呼叫 UIEventListener.Get(UIObject).onClick = OnClick;
/// </summary>
public class UIHeroFrame : MonoBehaviour
{
	#region Const

	/// <summary>
	/// Level badge width for one- or two-digit levels; SetLevel switches to the three-digit width
	/// for longer text.
	/// </summary>
	private const int LV_BG_TWODIGITS_WIDTH = 29;
	private const int LV_BG_THREEDIGITS_WIDTH = 37;
	/// <summary>
	/// SetLevel clamps to this cap so the badge never needs more than three digits; 1200 is shown
	/// as 999.
	/// </summary>
	private const int LV_MAX = 999;

	/// <summary>Sticker icon ids for SetStickersIcon (sprite ICON_001, ICON_002).</summary>
	public enum StickersQualityIcon : ushort { CanInvited = 1, CanUpgradeStar = 2 }

	#endregion Const

    #region delegate

    /// <summary>
    /// Signature of the click callback; OnWarriorHeroClicked passes this frame, so the receiver can
    /// read m_HeroID.
    /// </summary>
    public delegate void CheckCallback( UIHeroFrame iUIHeroFrame );


    #endregion delegate

    #region Var

    /// <summary>
    /// Set only through SetFashion and invoked by OnWarriorHeroClicked without a null check. It
    /// must be assigned before a click on a frame with a nonzero m_HeroID, or invoking it throws
    /// NullReferenceException.
    /// </summary>
    private CheckCallback m_Callback;

	public UISprite m_Background;
	public UISprite m_FrameColorSprite;
	public UISprite m_IconSprite;
	public UILabel m_NumLabel;
	public UISprite m_LeaderSprite;
	public GameObject m_VIPObj;
	public GameObject m_MaskObj;
	public UILabel m_VIPLabel;
	public GameObject m_LVObj;
	public UILabel m_LVLabel;
	public UISprite m_LVBGSprite;
	public GameObject m_SelectObj;
	public UISprite m_VIPFrameSprite;
	public UISprite m_SprStickers;

	/// <summary>
	/// Hero ID last given to SetRelationHeroPic or SetPlzHero; zero makes OnWarriorHeroClicked
	/// ignore clicks.
	/// </summary>
	public ushort m_HeroID;
	public uint m_RoleId = 0;

	// 不使用在这东西上, 避免混乱
	[UnityEngine.SerializeField] private UILabel m_Label_ID;
	public UIDragScrollView m_DragScrollView;

	#endregion Var

	#region Property

	public Vector2 BackgroundSize
	{
		get
		{
			// Finds the Sprite_BG child by name on every read instead of using m_Background, so
			// that child must keep its name.
			Vector2 tmp_Size = Extension.FindChild( this, "Sprite_BG" ).GetComponent<UISprite>().localSize;
			return tmp_Size;
		}
	}

	#endregion Property

	#region Function


	public void SetEmpty()
	{
		// Hides every direct child and then shows only Sprite_BG again, leaving a blank slot while
		// the frame itself stays active.
		int count = this.transform.childCount;
		Transform t = this.transform;
		for (int i = 0; i < count; i++)
		{
			t.GetChild( i ).gameObject.SetActive( false );
		}

		t.Find( "Sprite_BG" ).SetActive( true );
	}

	// 把所有的物件資訊消掉
	private void ResetAllInfo()
	{
		m_Background.SetActive( true );
		m_FrameColorSprite.gameObject.SetActive( false );
		m_IconSprite.gameObject.SetActive( false );
		m_NumLabel.gameObject.SetActive( false );
		m_LeaderSprite.gameObject.SetActive( false );
		m_VIPObj.SetActive( false );
		m_LVObj.SetActive( false );
		m_MaskObj.SetActive( false );
		m_SelectObj.SetActive( false );
		m_SprStickers.gameObject.SetActive( false );
	}

	// 設定框顏色
	private void SetFrameColor( EItemColor iColor )
	{
		// Always shows the color sprite. White uses Color.white, and every other value indexes
		// Consts.Unity_Hero_ColorAy by its byte value, so the value must lie within that array.
		m_FrameColorSprite.gameObject.SetActive( true );
		if (iColor == EItemColor.White)
		{
			m_FrameColorSprite.color = Color.white;
		}
		else
		{
			m_FrameColorSprite.color = Consts.Unity_Hero_ColorAy[(byte)iColor];
		}
	}

	// 設定玩家頭像
	private void SetPlayerIcon( byte iPlayerIconID )
	{
		// Pads the ID to five digits, so icon 7 names sprite 00007.
		m_IconSprite.spriteName = string.Format( "{0:00000}", iPlayerIconID );
		m_IconSprite.gameObject.SetActive( true );
	}

	// 設定英雄頭像
	private void SetHeroIcon(ushort iIconID)
	{
		// Zero hides the icon. Any other value is used as the sprite name as it is, so
		// ushort.MaxValue from callers becomes 65535.
		if (iIconID == 0)
		{
			m_IconSprite.gameObject.SetActive( false );
		}
		else
		{
			m_IconSprite.spriteName = iIconID.ToString();
			m_IconSprite.gameObject.SetActive( true );
		}
	}

	// 設定英雄頭像
	private void SetHeroIcon( byte iHeroId)
	{
		// The byte overload treats its argument as a hero ID and maps it through the hero table to
		// an icon index. Callers passing a ushort skip this lookup and name the sprite directly.
		HeroData tmp_Data;
		Data.Inst.m_HeroData.TryGetValue(iHeroId, out tmp_Data);
		SetHeroIcon( tmp_Data.IconIndex);
	}

	// 設定自己頭像
	private void SetRoleIcon()
	{
		HeadIconDataType tmp_Data;
		// Uses the player's own icon ID from Role.Inst and resolves it through the head icon
		// table, not the hero table.
		Data.Inst.m_HeadIconData.TryGetValue( Role.Inst.roleData.iconID, out tmp_Data );
		SetHeroIcon( tmp_Data.IconNo );
	}

	private void SetPlayerHeadIcon( byte iId )
	{
		// Same head icon lookup as SetRoleIcon, for another player's icon ID.
		HeadIconDataType tmp_Data;
		Data.Inst.m_HeadIconData.TryGetValue( iId, out tmp_Data );
		SetHeroIcon( tmp_Data.IconNo );
	}

	// 設定碎片數量
	private void SetNum( uint iNum )
	{
		m_NumLabel.text = iNum.ToString();
		m_NumLabel.gameObject.SetActive( true );
	}

	// 設定VIP等級
	private void SetVIP( byte iVIP )
	{
		m_VIPLabel.text = "VIP " + iVIP;

		// The label is always rewritten, but the badge shows only for a nonzero level, so VIP 0
		// hides it.
		m_VIPObj.SetActive( (iVIP != 0) ? true : false );
	}

	// 設定遮罩
	private void SetMask( bool iIsMask )
	{
		m_MaskObj.SetActive( iIsMask );
	}

	// 設定等級
	private void SetLevel( ushort iLV )
	{
		if (iLV > LV_MAX)
		{
			iLV = LV_MAX;
		}

		// Picks the width from the digit count of the clamped value: 5 or 42 get the narrow width,
		// and 100 to 999 get the wide one.
		if (iLV.ToString().Length > 2)
		{
			m_LVBGSprite.width = LV_BG_THREEDIGITS_WIDTH;
		}
		else
		{
			m_LVBGSprite.width = LV_BG_TWODIGITS_WIDTH;
		}
		m_LVLabel.text = iLV.ToString();
		m_LVObj.SetActive( true );
	}

	// 設定VIP框
	private void SetVIPFrame( ushort iVIPFrameIconID = 0 )
	{
        // Zero hides the VIP frame. Nonzero IDs are narrowed to byte for the head icon lookup, and
        // on a miss nothing changes, so a frame shown earlier stays visible.
        if (iVIPFrameIconID == 0) { m_VIPFrameSprite.SetActive(false); }
        else
        {
            HeadIconDataType tmp_Data;
			if (Data.Inst.m_HeadIconData.TryGetValue( (byte)iVIPFrameIconID, out tmp_Data ))
            {
                m_VIPFrameSprite.spriteName = tmp_Data.IconNo.ToString();
                m_VIPFrameSprite.SetActive(true);
            }
        }
	}
	// 設定拖曳選單
	private void SetDragScrollView( UIScrollView iScrollView )
	{
		// Fills only an empty slot, so the first scroll view assigned is kept and later ones are
		// ignored.
		if (m_DragScrollView.scrollView == null)
		{
			m_DragScrollView.scrollView = iScrollView;
		}
	}

	#endregion Function

    #region Public Function
    // 關掉隊長圖示
    public void CloseLeaderPic()
    {
        m_LeaderSprite.gameObject.SetActive( false );     
    }

    // 設定隊長圖示
    public void SetLeader()
    {
        // SetLeader, SetEnemyLeader and SetFriend share one sprite, so each replaces the badge set
        // by the others.
        m_LeaderSprite.spriteName = "ICON_019";
        m_LeaderSprite.gameObject.SetActive( true );
    }

    // 設定隊長圖示
    public void SetEnemyLeader()
    {
        m_LeaderSprite.spriteName = "ICON_019A";
        m_LeaderSprite.gameObject.SetActive( true );
    }

    // 設定好友圖示
    public void SetFriend()
    {
        m_LeaderSprite.spriteName = "ICON_031_N";
        m_LeaderSprite.gameObject.SetActive( true );
    }

    // 設定選取
    public void SetSelect( bool iIsSelect )
    {
        m_SelectObj.SetActive( iIsSelect );
    }

    //! 設定表情圖 (iIconID小於等於0會關閉圖片)
    public void SetStickersIcon(ushort iIconID)
    {
        if (iIconID == 0)
        {
            m_SprStickers.gameObject.SetActive(false);
        }
        else
        {
            // Pads the ID to three digits, so 2 becomes ICON_002.
            m_SprStickers.spriteName = "ICON_" + iIconID.ToString("000");
            m_SprStickers.gameObject.SetActive(true);
        }
    }
    #endregion Public Function
    /////////////////////////////////////////////////////////////////////////////////
    //                      請改用Public Function來處理
    /////////////////////////////////////////////////////////////////////////////////
    #region Stage
    // 設置隊伍資訊
    public void SetStageTeamInfo( byte iIndex )
    {
        // The byte index goes through the hero table lookup; nothing else is changed and the
        // object is not activated.
        SetHeroIcon( iIndex );
    }
	/// <summary>
	/// 設定格子為好友援軍
	/// </summary>
	public void SetStageFrinedOfWar( uint iID, bool iIsMask = false, ushort iLv = 0, byte iStar = 0,bool iIsColor =true)
	{
		// A zero ID hides only the color frame and returns before SetMask, so the mask keeps its
		// previous state.
		if (iID == 0)
		{
			//! 沒英雄代表沒有援軍
			m_FrameColorSprite.gameObject.SetActive(false);
			return;
		}
		else
		{//! 查表設定援軍英雄

			//! 設定咚軍英雄          
			this.gameObject.SetActive( true);
			m_FrameColorSprite.gameObject.SetActive( true);
            // The ID is narrowed to byte for the hero table. An unknown ID skips the icon and
            // level but still gets the color frame.
            if (Data.Inst.m_HeroData.ContainsKey((byte)iID))
			{
                HeroData tmp_Data = Data.Inst.m_HeroData[(byte)iID];
				SetHeroIcon( tmp_Data.IconIndex);
                // A level of 0 leaves the badge as it was.
                if (iLv > 0)
                    SetLevel(iLv);
			}
            if (iIsColor)
			    SetFrameColor((EItemColor)iStar);
            m_VIPFrameSprite.SetActive(false);
		}

		SetMask(iIsMask);
	}

    public void SetStageNPC(uint iID, bool iIsMask = false)
    {
        // Zero returns with nothing changed, not even the mask.
        if (iID == 0)
        {
            return;
        }
        else
        {//! 查表設定援軍英雄

            //! 設定咚軍英雄          
            this.gameObject.SetActive(true);
            NpcData tmp_Data;
            // The NPC table is keyed by ushort; on a miss the previous icon stays.
            if (Data.Inst.npcData.TryGetValue((ushort)iID, out tmp_Data))
            {
                SetHeroIcon(tmp_Data.icon);
            }
            m_VIPFrameSprite.SetActive(false);
        }

        SetMask(iIsMask);
    }

	/// <summary>
	/// 設定大頭貼    IconFrame.SetHeroIcon(HeroData.HeroID, HeroSaveData.HeroLv, 6)
	/// </summary>
	/// <paramname="iCon">Icon</param>
	/// <paramname="iLv">玩家等級</param>
	public void SetHeroIconByIconIndex( byte iCon, ushort iLv, byte iVip = 255 )
	{
		SetPlayerHeadIcon( iCon );
		SetLevel( iLv);
		// 255 means no VIP data, so the VIP badge keeps its previous state.
		if (iVip != 255)
		{
			SetVIP( iVip);
		}
	}

	/// <summary>
	/// 我們Role的大頭貼
	/// </summary>
	public void SetPlayRoleInfo()
	{
		this.gameObject.SetActive( true);
		SetFrameColor(EItemColor.White);
        SetRoleIcon();
		SetVIP(Role.Inst.roleData.vip);
		SetLevel(Role.Inst.roleData.level);
		SetVIPFrame(Role.Inst.roleData.frameID);
        // SetFrameColor turned the color sprite on; this line hides it again, so the player's own
        // portrait shows no color frame.
        m_FrameColorSprite.SetActive(false);
	}    

	#endregion

	//! 好友界面
	#region FriendCore

	/// <summary>
	/// 好友大頭貼
	/// </summary>
	/// <param name="iHeadId">頭像ID</param>
	public void SetFriendIcon( ushort iLv, byte iHeadId, byte iBoxId )
	{
		this.gameObject.SetActive( true);
		// The head icon goes through the head icon table; the color frame and VIP badge are left
		// untouched.
		SetPlayerHeadIcon(iHeadId);		
		SetVIPFrame(iBoxId);     

        SetLevel(iLv);
		
	}

        /// <summary>
        /// 設定頭像
        /// </summary>
        /// <param name="iHeadId">ID</param>
    public void SetHeroIcon(ushort iLv, byte iHeadId)
    {
        this.gameObject.SetActive(true);
        // Forces a white frame, then the byte overload treats iHeadId as a hero ID.
        SetFrameColor( EItemColor.White);
        SetHeroIcon( iHeadId);

		SetLevel(iLv);
	}

        /// <summary>
        /// 設定英雄頭像
        /// </summary>
    public void SetHeroIcon(ushort iLv, byte iHeadId,byte iGrade)
    {
        this.gameObject.SetActive(true);
        // iGrade is cast straight to EItemColor, so it must be a valid color index.
        SetFrameColor((EItemColor)iGrade);
        SetHeroIcon(iHeadId);

        SetLevel(iLv);
    }

    /// <summary>
    /// 設定大頭貼(只有英雄頭像) 
    /// </summary>
    public void SetOnlyHeroIcon( byte iHeroId )
    {
        this.gameObject.SetActive(true);
        // Clears the mask but leaves color, level and VIP as they were.
        SetMask(false);
        SetHeroIcon( iHeroId);
    }
    #endregion

    //! 公會界面
    #region GuildCore

    /// <summary>
    /// 設定公會圖示
    /// </summary>
    /// <param name="iIconID">ID</param>
    public void SetGuildChallengeLeaderIcon(ushort iIconID)
    {
        this.gameObject.SetActive(true);
                
        // Uses the ID directly as the sprite name. It also recenters the icon, which moves it for
        // any later use of this frame.
        m_IconSprite.spriteName = iIconID.ToString();
        m_IconSprite.transform.localPosition = Vector3.zero;
        m_IconSprite.gameObject.SetActive(true);
    }
    #endregion
    #region Chat

    // 設定聊天 frame
    public void SetChatRoleInfo( byte iIcon, byte iVIP, ushort iLV, byte iBoxId )
    {
        this.gameObject.SetActive(true);
		SetPlayerHeadIcon( iIcon );
		SetVIPFrame(iBoxId);
		SetVIP( iVIP );
		
        SetLevel(iLV);
    }

		// 設定私訊Frame
	public void SetWhisperRoleInfo(ushort iIcon, byte iVIP, ushort iLV, byte iBoxId)
	{
		this.gameObject.SetActive(true);
		// The ushort overload takes iIcon as the sprite name, unlike SetChatRoleInfo, which maps a
		// byte ID through the head icon table.
		SetHeroIcon(iIcon);
		SetVIPFrame(iBoxId);
		SetVIP(iVIP);
		SetLevel(iLV);
    }
    #endregion Chat

    #region Paging

    /// <summary>
    /// 設定翻牌Frame
    /// </summary>
    /// <param name="iIcon">圖示</param>
    /// <param name="iVIP">VIP等級</param>
    /// <param name="iLV">角色等級</param>
    /// <param name="VipFrameId">VIP外框</param>
    public void SetPagingRoleInfo(byte iIcon, byte iVIP, ushort iLV, byte VipFrameId)
    {
        this.gameObject.SetActive(true);

        SetPlayerHeadIcon(iIcon);
        SetVIP(iVIP);
        SetLevel(iLV);
		SetVIPFrame(VipFrameId);
    }

    /// <summary>
    /// 設定翻牌中的隊長圖示
    /// </summary>
    /// <param name="iHeadId">ID</param>
    public void SetLeaderNPCIcon(ushort iLv, ushort iHeadId)
    {
        this.gameObject.SetActive(true);
        // Both arguments are ushort, so the icon is used as a sprite name without any table
        // lookup.
        SetHeroIcon(iHeadId);
		SetLevel(iLv);
    }

    #endregion Paging

    #region LeaderBoard

    /// <summary>
    /// 設定排行榜Frame
    /// </summary>
    public void SetLeaderBoardRoleInfo()
    {
        this.gameObject.SetActive(true);
		SetLevel(Role.Inst.roleData.level);
		SetVIPFrame(Role.Inst.roleData.frameID);
		// Same data sources as SetPlayRoleInfo, but without the VIP badge and without touching the
		// color frame.
		SetRoleIcon();
    }

    /// <summary>
    /// 設定排行榜Frame
    /// </summary>
    /// <param name="iIcon">玩家大頭照</param>
    public void SetLeaderBoardHeroInfo(ushort iLV, byte iIcon, byte iGrade)
    {
        this.gameObject.SetActive(true);
		SetLevel(iLV);
		SetFrameColor((EItemColor)iGrade);
		// The byte overload treats iIcon as a hero ID.
		SetHeroIcon(iIcon);
    }

    #endregion LeaderBoard

	#region GuildActivity

	/// <summary>
	/// 公會活動-贈送他人金錢
	/// </summary>
	public void SetGuildActivityGiveOtherMoney( int iId )
	{
		// Zero means no reward and leaves the frame unchanged.
		if (iId == 0)
		{
			return;
		}

		// The reward list is zero-based, while IDs start at 1.
		GuildActivityRewardData tmp_Data = Data.Inst.guildActivityRewardData[iId - 1];

		m_FrameColorSprite.gameObject.SetActive( true );
		SetHeroIcon( (ushort)tmp_Data.icon );

		// Groups IDs in fives. C# integer division truncates toward zero, so ID 1 gives -1/5 = 0,
		// IDs 1 to 6 give rank 0, 7 to 11 give 1, 12 to 16 give 2 and 17 to 21 give 3. Later IDs
		// match no case and keep the color already on the sprite.
		int tmp_Rank = (iId - 2) / 5;
		
		// 特效
		bool tmp_IsEffect = tmp_Rank < 3 ? true : false;
		// The particle child is found by name on each call and shown only below rank 3.
		Extension.FindChild( this, "PARTICLE_05031" ).gameObject.SetActive( tmp_IsEffect );

		switch (tmp_Rank)
		{
			case 0:
				// 框
				SetFrameColor( EItemColor.Purple );
				break;

			case 1:
				// 框
				SetFrameColor( EItemColor.Blue );
				break;

			case 2:
				// 框
				SetFrameColor( EItemColor.Green );
				break;

			case 3: // N
				// 框
				SetFrameColor( EItemColor.White );
				break;

			default:
				break;
		}
	}

	public void SetGuiladActivityMasterTeachMe()
	{
		SetHeroIcon( Data.Inst.m_HeadIconData[Society.Inst.m_MasterTeachMe.m_IconIndex].IconNo);
		// Enum.ToObject converts the stored frame index to EItemColor, whether or not it names a
		// defined member.
		SetFrameColor( (EItemColor)Enum.ToObject(typeof(EItemColor), Society.Inst.m_MasterTeachMe.m_FrameIndex) );
	}

	#endregion GuildActivity


	/////////////////////////////////////////////////////////////////////////////////
	//                                  英雄相關
	/////////////////////////////////////////////////////////////////////////////////
	#region RelationHero

	public void SetRelationHeroPic( byte iHeroID, bool iBackground = true, bool iClickEvent = false )
	{
		// Stored before the zero check, so a cleared slot also resets m_HeroID and stops clicks.
		m_HeroID = iHeroID;

		if (iHeroID == 0)
		{
			m_FrameColorSprite.gameObject.SetActive( false );
			// SetHeroIcon(0) hides the icon, so a zero ID leaves only the background.
			SetHeroIcon( (ushort)iHeroID );
			return;
		}

		// 檢查是否已經選取
		bool tmp_HasHero = Warrior.Inst.GetWarriorIndex( (byte)iHeroID ) != 0 ? true : false;

		// 設定背景
		if (iBackground)
		{
			m_Background.SetActive( true );

			// 設定顏色
			if (tmp_HasHero)
			{
				// Owned heroes use their saved star as the color; others use the table's lowest
				// rank.
				SetFrameColor( (EItemColor)Warrior.Inst.GetWarrior( Warrior.Inst.GetWarriorIndex( iHeroID ) ).star );
			}
			else
			{
				SetFrameColor( (EItemColor)Data.Inst.m_HeroData[iHeroID].LowestRank );
			}

			// 遮罩選取
			SetMask( !tmp_HasHero );
		}
		else
		{
			m_Background.SetActive( false );
		}

		// 設定頭像
		if( Data.Inst.m_HeroData[iHeroID].IsOpen )
		{
			SetHeroIcon( Data.Inst.m_HeroData[iHeroID].IconIndex);
		}
		else
		{
			// Heroes not yet open get sprite 65535 from ushort.MaxValue instead of their own icon.
			SetHeroIcon( ushort.MaxValue );
		}

		// 設定點選事件
		if (iClickEvent && UIEventListener.Get( this.gameObject ).onClick == null)
		{
			UIEventListener.Get( this.gameObject ).onClick = this.OnWarriorHeroClicked;
		}
	}

	//隨機事件清單用
	public void SetRandomEventStageHero( uint iHeroID )
	{
		bool tmp_Result = (uint)iHeroID != 0;
		// A zero ID hides the whole frame and returns.
		this.gameObject.SetActive( tmp_Result );

		if (!tmp_Result)
		{
			return; // 隊伍中沒英雄
		}

		HeroData tmp_Data = Data.Inst.m_HeroData[(byte)iHeroID];
		// Level and star come from the saved warrior; the hero table supplies only the icon.
		WarriorSaveData tmp_HeroSingleSaveData = Warrior.Inst.GetWarriorByID( (ushort)iHeroID);
		SetHeroIcon( tmp_Data.IconIndex);
		
		SetLevel( tmp_HeroSingleSaveData.level);
		SetFrameColor( (EItemColor)tmp_HeroSingleSaveData.star );
    }

	/// <summary>
	/// 隨機事件玩家Frame
	/// </summary>
	/// <param name="iData">TA的資料</param>
	/// <param name="iIsFriend">是否是好友</param>
	public void SetRandomEventStageHelper( FriendSaveData iData, bool iIsFriend = true)
    {
        this.gameObject.SetActive(true);
		// Null data shows a blank slot with the friend badge.
		if( iData == null )
		{
			SetEmpty();
			SetFriend();
			return;
		}
        if (iData != null)
        {
			// Only the first leader hero is used. If its ID is zero, the frame stays active with
			// whatever it showed before.
			bool tmp_Result = (uint)iData.LeaderHero[0].HeroID != 0;
			if( !tmp_Result )
			{
				return; // 這個好友沒有英雄在守護
			}

            HeroData tmp_Data = Data.Inst.m_HeroData[iData.LeaderHero[0].HeroID];
			
			// 設定Hero頭像
			SetHeroIcon( tmp_Data.IconIndex);
			SetLevel(iData.LeaderHero[0].HeroLv);
			SetFrameColor((EItemColor)iData.LeaderHero[0].HeroGrade);
			// With iIsFriend false, the leader sprite is left as it was.
			if (iIsFriend)
			{
				SetFriend();
			}
        }
    }

	public void SetWorldBossTeamHero( uint iHeroID )
	{
		// Same steps as SetRandomEventStageHero: a zero ID hides the frame, and the saved warrior
		// supplies level and star.
		bool tmp_Result = (uint)iHeroID != 0;
		this.gameObject.SetActive( tmp_Result );

		if (!tmp_Result)
		{
			return; // 隊伍中沒英雄
		}

		HeroData tmp_Data = Data.Inst.m_HeroData[(byte)iHeroID];
		WarriorSaveData tmp_HeroSingleSaveData = Warrior.Inst.GetWarriorByID( (ushort)iHeroID );
		SetHeroIcon( tmp_Data.IconIndex );

		SetLevel( tmp_HeroSingleSaveData.level );
		SetFrameColor( (EItemColor)tmp_HeroSingleSaveData.star );
	}

    /// <summary>
    /// 交鏢界面用
    /// </summary>
    public void SetTransportPointHero( byte iHeroID, bool iBackground = true )
	{
		// 沒有英雄
		if (iHeroID == 0)
		{
			return;
		}

		// 檢查是否已經選取
		bool tmp_HasHero = Warrior.Inst.GetWarriorIndex( iHeroID ) != 0 ? true : false;

		// 設定背景
		if (iBackground)
		{
			m_Background.SetActive( true );

			// 遮罩選取
			SetMask( !tmp_HasHero );
		}
		else
		{
			m_Background.SetActive( false );
		}

		SetHeroIcon( Data.Inst.m_HeroData[iHeroID].IconIndex);
	}
	/// <summary>
	/// 設定格子為玩家英雄資料
	/// </summary>
	/// <param name="iData"></param>
	public void SetPropsEquipHeroPic( HeroEquipData iData)
	{
		// Unknown hero IDs leave the frame untouched. Otherwise heroRare sets the color, and the
		// mask marks heroes the player does not own.
		if( Data.Inst.m_HeroData.ContainsKey( iData.heroID) )
		{
			if (Data.Inst.m_HeroData[iData.heroID].IsOpen)
			{
				SetHeroIcon( Data.Inst.m_HeroData[iData.heroID].IconIndex);
			}
			else
			{
				SetHeroIcon( ushort.MaxValue );
			}
			SetFrameColor((EItemColor)iData.heroRare);
			SetMask( Warrior.Inst.GetWarriorIndex( iData.heroID) == 0 );
		}		
	}

	public void SetBattleHeadBTN( WarriorSaveData iWD, bool R_PVP = false)
	{
		SetMask( true);
		// The mask is shown and switched to NGUI's Filled type, so its fill amount decides how
		// much of the portrait it covers.
		m_MaskObj.GetComponent<UISprite>().type = UIBasicSprite.Type.Filled;
		if( R_PVP)
		{
		}
		else
		{
			// Outside PVP the collider is disabled, so the button takes no clicks.
			GetComponent<BoxCollider>().enabled = false;
		}

        // The public (ushort, byte) overload sets a white frame, the hero icon and the level; the
        // next line replaces the white with the star color.
        SetHeroIcon(iWD.level, (byte)iWD.npcId);
        
		SetFrameColor( (EItemColor)iWD.star );
	}

	public void SetPVPHeadBTN( WarriorIconData i_WID, bool i_PVP = true)
	{
        SetHeroIcon( i_WID.Icon);
		if( i_WID.Level > 0)
		{
			SetLevel( i_WID.Level);
		}
		else
		{
			m_LVObj.SetActive( false);
		}
		SetFrameColor( (EItemColor)i_WID.Rank);
		// The mask shows dead warriors. Outside PVP it is forced on, and the collider is disabled
		// as in SetBattleHeadBTN.
		m_MaskObj.SetActive( i_WID.Death);
		if( !i_PVP)
		{
			SetMask( true);
			m_MaskObj.GetComponent<UISprite>().type = UIBasicSprite.Type.Filled;
			GetComponent<BoxCollider>().enabled = false;
		}
	}
	#endregion

	#region 交鏢
	public void SetTransportHeroIcon( WarriorSaveData iHeroData, int iTeamIndex )
	{
		// npcId 0 marks an empty slot; a nonzero value is narrowed to byte and used as a hero ID.
		if (iHeroData.npcId == 0)
		{
			// 這邊表示格子為空
			SetEmpty();
		}
		else
		{
			SetHeroIcon( iHeroData.level , (byte)iHeroData.npcId);
			SetLevel(iHeroData.level);
			// The star color replaces the white frame set by the overload.
			SetFrameColor((EItemColor)iHeroData.star);
		}
		// Team index 0 is the leader slot and gets the leader badge; every other index hides it.
		if( iTeamIndex == 0 )
		{
		    SetLeader();
		}
		else
		{
			CloseLeaderPic();
		}
	}

	public void SetTransportEnemyIcon( ushort iIcon, int iTeamIndex )
	{
		if (iIcon == 0)
		{
			// 這邊表示格子為空
			SetEmpty();
		}
		else
		{
			// Enemy icons are ushort sprite names used without a hero table lookup.
			SetHeroIcon( iIcon);
		}
		if (iTeamIndex == 0)
		{
			SetEnemyLeader();
		}
		else
		{
			CloseLeaderPic();
		}
	}
	#endregion


	#region Robbery

	public void SetRobberyEnemyIcon( byte iHeroId, int iTeamIndex ) 
	{
		this.gameObject.SetActive( true );
		if (iHeroId == 0)
		{
			// 這邊表示格子為空
			SetEmpty();
		}
		else
		{
			// Unlike SetTransportEnemyIcon, this byte ID is looked up in the hero table.
			SetHeroIcon( iHeroId );
		}
		if (iTeamIndex == 0)
		{
			SetEnemyLeader();
		}
		else
		{
			CloseLeaderPic();
		}
	}

	#endregion Robbery
    #region Kiss

    /// <summary>
    /// 求親英雄Frame - 索取專用
    /// </summary>
    /// <param name="iData">英雄資料</param>
    public void SetPlzHero(PlzSupHeroData iData)
    {
        // Keeps the ID so clicks identify the hero, narrows it to byte for the table lookup, and
        // shows the token count in the number label.
        m_HeroID = iData.m_HeroId;
        SetHeroIcon((byte)iData.m_HeroId);

        SetFrameColor((EItemColor)iData.m_Star);
        SetNum((uint)iData.m_TokenNum);
    }

        /// <summary>
        /// 求親英雄Frame - 贈送用
        /// </summary>
        /// <param name="iHeroId">英雄ID</param>
    public void SetSupHeroIcon(byte iHeroId, bool iIsMask)
    {
        if (Data.Inst.m_HeroData.ContainsKey(iHeroId))
        {
            // 不低於
            SetFrameColor((EItemColor)Data.Inst.m_HeroData[iHeroId].LowestRank);
        }
        // The mask is inverted: it shows when iIsMask is false.
        SetMask(!iIsMask);
        SetHeroIcon(iHeroId);
    }
    #endregion

    #region Warrior
    /// <summary>
    /// 設置戰士界面頭像
    /// </summary>
    private void OnWarriorHeroClicked( GameObject iObj )
	{
		// Empty slots with ID 0 ignore clicks.
		if (m_HeroID == 0)
		{
			return;
		}

		SetSelect( true);

		// Marks the frame selected before passing it to the registered callback.
		m_Callback( this.GetComponent<UIHeroFrame>());
    }

	/// <summary>縮放到和 iTarget 一樣大, 放在它的位置.</summary>
	public void AdjustToSize(UISprite iTarget)
	{
		transform.position = iTarget.transform.position;
		// Scale factor = target width / frame color sprite width, computed in float so 120/80
		// gives 1.5 rather than 1. The frame's scale is replaced, not multiplied.
		transform.localScale = Vector3.one * ((float)iTarget.width / m_FrameColorSprite.width);
	}

    #region Fashion
		
	public void SetFashion( CheckCallback iFashion)
    {
		// Only one callback is kept per frame, and each call replaces the previous one.
		m_Callback = iFashion;
    }
    #endregion

    #endregion
}
