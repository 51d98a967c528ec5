/*
 * Drives the selection panel for the Indiana hunt (foe) and find (friend) modes. Request_ShowFoe
 * or Request_ShowFriend checks a three-second refresh cooldown, stores the mode and target shard
 * item, and asks the server for a player list. ReceiveProtocol_PlayerDataPacket parses the reply
 * into m_PlayerDataList, fills up to ten pooled bars from it and restarts the cooldown. A click on
 * a bar's button maps the bar's object name back to a list index and checks energy, and for ten
 * runs also VIP or level; it then sends a hunt or find request, or for a single find hands display
 * data to the find-treasure UI. The result handlers return to the main UI on failure, or pass
 * ten-run rewards to the reward UI, and Init must run first because it creates the list and the
 * bars.
 */
using UnityEngine;
using System.Collections.Generic;

public class MSelectFriendOrFoe : MonoBehaviour {

	/// <summary>
	/// Number of bars generated in the scroll view; the refresh methods loop over the bars, so
	/// parsed players past this count are never drawn.
	/// </summary>
	private const int Max_SelectBar_Num = 10;
	private const int Foe_Push_Num = 4;
	private const int Friend_Push_Num = 10;
	/// <summary>
	/// Seconds of Time.time that must pass after a list load before another list request is
	/// accepted; see Query_RefreshCoolDownFinish.
	/// </summary>
	private const int Refresh_Player_CoolDown = 3;
	/// <summary>
	/// Indexes into the shard item's effects array: entry 2 holds hunt chances and entry 3 find
	/// chances, each with kind read for NPCs and value for real players.
	/// </summary>
	private const int ItemChance_HuntIndex = 2;
	private const int ItemChance_FindIndex = 3;
	
	private const ushort Indiana_Hunt_StageID = 54001;
	
	/// <summary>
	/// Key of the activity record whose ActivityNeed parameters supply the per-run energy cost.
	/// </summary>
	private const int Indiana_Activity_Num = 4;
	/// <summary>
	/// Ten-run access needs VIP level of at least 2 or role level of at least 40; either one alone
	/// is enough.
	/// </summary>
	private const int Indiana_PlayTenTimes_VipLvRequire = 2;
	private const int Indiana_PlayTenTimes_LvRequire	= 40;

	/* 機會可能的情況 */
	public enum EChance : int {
		LowChance = 2253,
		MidChance = 2254,
		HighChance = 2255,
	}
	
	/// <summary>
	/// Inclusive upper bounds used by Query_EChance; only the low and mid bounds are compared, so
	/// anything above 15 counts as high.
	/// </summary>
	private enum EChanceRange : int {
		LowChance_Max  = 10,
		MidChance_Max  = 15,
		HighChance_Max = 20,
	}
	
	/// <summary>
	/// Chance label background tints, written as 0-255 channel values divided down to Unity's 0-1
	/// range.
	/// </summary>
	private readonly Color Low_Chance_Blue	= new Color( 30f/255, 62f/255, 202f/255, 1f );
	private readonly Color Mid_Chance_Green = new Color( 69f/255, 120f/255, 24f/255, 1f );
	private readonly Color High_Chance_Red	= new Color( 252f/255, 54f/255, 75f/255, 1f );

	/// <summary>
	/// Read from the activity table on every access, so the shown cost and the energy check both
	/// follow whatever parameters[1] holds at that moment.
	/// </summary>
	private int Indiana_PlayOnce_EnergyCost {
		get {
			ActivityData _ActData = Singleton<Data>.Inst.m_DactivityData[Indiana_Activity_Num];
			return (int)_ActData.ActivityNeed.parameters[1];
		}
	}

	public GameObject m_PlayerBarSampleObj;
	public UIScrollView m_PlayerBarScrollView;
	private PanelStatRecorder m_PlayerBarPanelRecord;

	/// <summary>
	/// Generated bars are named with this prefix plus a number; the click handlers strip the prefix
	/// to recover the index into m_PlayerDataList.
	/// </summary>
	private const string PlayerBar_ScrollViewObj_Prefix = "Player_";
	
	public UILabel m_LabelUIType;
	public UILabel m_LabelOurPowerValue;
	public UILabel m_LabelRequireEnergyStr;
	public UILabel m_LabelRequireEnergyValue;

	public UIButton	m_BtnClose;
	public UILabel	m_LabelClose;

	public UIButton	m_BtnRenew;
	public UILabel	m_LabelRenew;

	public UIIndiana m_UIIndiana;
	public MIndianaFindTreasure m_IndianaFindTreasureUI;


	private ItemData m_ShardItemData;
	private ushort m_ShardItemID;
	private EIndianaType m_CurrentSelectType;

	/// <summary>
	/// Setting the ID also looks up and caches the item record that the chance lookups and reward
	/// display read, so it must be set before a list is drawn.
	/// </summary>
	private ushort ClickItemID {
		get { return m_ShardItemID; }
		set {
			m_ShardItemID = value;
			m_ShardItemData = Singleton<Data>.Inst.itemData [m_ShardItemID];
		}
	}
	
	private List<MIndianaPlayerBar> m_ShowPlayerBarList;

	
	private List<IndianaPlayerBarData> m_PlayerDataList;
	/// <summary>
	/// Meaningful only after a play button was clicked, since it indexes with the position that
	/// click stored.
	/// </summary>
	public IndianaPlayerBarData m_SelectPlayerData {
		get {
			return m_PlayerDataList [m_SelectPlayerInListIndex];
		}
	}

	/// <summary>
	/// Time.time of the last successful list load; it stays at zero until the first one.
	/// </summary>
	private float m_LastRefreshTime;

	private int m_SelectPlayerInListIndex;

	#region InitMethod
	/// <summary>
	/// Order matters: the data list must exist before any packet arrives, and the bars are
	/// generated from the sample object that InitScrollView prepares.
	/// </summary>
	public void Init () {
		InitData();
		InitUI();
		InitScrollView();
	}
	
	private void InitData () {
		m_PlayerDataList = new List<IndianaPlayerBarData>();
	}
	
	private void InitUI () {

	}

	/// <summary>
	/// Captures the panel's scroll state for later resets, gives the sample bar one hero frame per
	/// avatar placeholder before the ten bars are generated from that sample, and then wires each
	/// bar's two buttons to the click handlers.
	/// </summary>
	private void InitScrollView () {

		// 記錄 ScrollView 的初始狀態
		m_PlayerBarPanelRecord = new PanelStatRecorder(m_PlayerBarScrollView.gameObject);
	
		// 這裡只是為了取得英雄頭框物件
		MIndianaPlayerBar _PlayerBar = m_PlayerBarSampleObj.GetComponent<MIndianaPlayerBar>();
		_PlayerBar.m_PLayerHeroFrameList = new UIHeroFrame[_PlayerBar.m_SpriteAvatarPos.Length];
		
		for (int i = 0; i < _PlayerBar.m_SpriteAvatarPos.Length; i++) {
			GameObject _TmpHeroFrameObj = UIs.GetUI<UIFrame>().GetHeroFrameObj();
			UISprite _AvatarPos = _PlayerBar.m_SpriteAvatarPos[i];
			_TmpHeroFrameObj.SetActive(true);
			_TmpHeroFrameObj.FollowParent(_AvatarPos.gameObject, "Hero_" + (i+1).ToString());
			_PlayerBar.m_PLayerHeroFrameList[i] = _TmpHeroFrameObj.GetComponent<UIHeroFrame>();
			_PlayerBar.m_PLayerHeroFrameList[i].AdjustToSize(_AvatarPos);
			
			// The frames are display-only here: their colliders are switched off, and the
			// placeholder sprite they were sized to is hidden.
			_PlayerBar.m_PLayerHeroFrameList[i].GetComponent<BoxCollider>().enabled = false;
			_PlayerBar.m_SpriteAvatarPos[i].gameObject.SetActive(false);
		}

		// MIndianaPlayerBar GenOnScroll
		m_ShowPlayerBarList = new List<MIndianaPlayerBar>();
		Function.GenerateObjsToScrollViewParent<MIndianaPlayerBar>(Max_SelectBar_Num, m_PlayerBarScrollView.gameObject, m_PlayerBarSampleObj, EMovementDirection.Vertical, PlayerBar_ScrollViewObj_Prefix, m_ShowPlayerBarList );
		
		for (int i = 0; i < m_ShowPlayerBarList.Count; i++) {
			MIndianaPlayerBar _Bar = m_ShowPlayerBarList[i];
			UIEventListener.Get(_Bar.m_PlayOnceGO).onClick = OnClick_PlayOnce;
			UIEventListener.Get(_Bar.m_PlayTenTimesGO).onClick = OnClick_PlayTenTimes;
		}

	}

	#endregion

	
	/// <summary>
	/// 設定 UI 顯示類型 (Hunt or Find) 與 Target ShardID (目標碎片物品 ID)
	/// </summary>
	/// <param name="_NewType">顯示類型 Hunt or Find</param>
	/// <param name="_ShardItemID">目標碎片ID</param>
	private void SetDisplayType (EIndianaType _NewType, ushort _ShardItemID) {
		m_CurrentSelectType = _NewType;
		ClickItemID = _ShardItemID;
	}

	/// <summary>
	/// Opens this panel, resets the scroll panel to its recorded initial state, refreshes the
	/// energy and power labels, sets the title and fills the bars in hunt style.
	/// </summary>
	private void ShowFoeList () {
		SwitchToSubUI();
		
		m_PlayerBarPanelRecord.RestoreToInit();
		
		Refresh_EnergyCost();
		Refresh_OurPower();
		m_LabelUIType.text = Text.Get(355);	// 挑選仇敵對手
		Refresh_FoeData();
		  
	}
	
	/// <summary>
	/// Same sequence as ShowFoeList, but with the friend title and Refresh_FriendData.
	/// </summary>
	private void ShowFriendList () {
		SwitchToSubUI();
		
		m_PlayerBarPanelRecord.RestoreToInit();
	
		Refresh_EnergyCost();
		Refresh_OurPower();
		m_LabelUIType.text = Text.Get(354);	// 挑選友人幫手
		Refresh_FriendData();
	}
	
	/// <summary>
	/// Shows one bar per entry of m_PlayerDataList and hides the rest; with 4 entries, bars 0-3
	/// show and 4-9 are hidden. Foe bars show power, hide the friend markers and take chances from
	/// the hunt column.
	/// </summary>
	private void Refresh_FoeData () {
		int _PlayerDataCount = m_PlayerDataList.Count;

		for (int i = 0; i < m_ShowPlayerBarList.Count; i++) {
			MIndianaPlayerBar _Bar = m_ShowPlayerBarList[i];
			// 有資料才顯示
			if (i < _PlayerDataCount) {
				IndianaPlayerBarData _Data = m_PlayerDataList [i];
				
				_Bar.SetActive( true );
				
				_Bar.m_LabelPlayerName.text = _Data.PlayerName;

				_Bar.m_LabelPower.SetActive( true );
				_Bar.m_LabelPowerValue.SetActive( true );
				_Bar.m_LabelPowerValue.text = _Data.PlayerPowerValue.ToString();
				
				_Bar.m_LabelFriendNotice.SetActive( false );
				_Bar.m_LabelFriendWordIcon.SetActive( false );

				ushort _ChanceRatio = Query_ChanceValue(EIndianaType.Hunt, _Data.PlayerType);
				var _EChance = Query_EChance(_ChanceRatio);
				_Bar.m_LabelChanceString.text = Text.Get((uint)_EChance);
				_Bar.m_SpriteChanceBG.color = Query_ChanceColor(_EChance);

				_Bar.m_LabelPlayOnce.text = Text.Get(294);				// 搶他一次
				_Bar.m_LabelPlayTenTimes.text = Text.Get(296);		// 十連搶
				_Bar.m_PlayTenTimesGO.SetActive(true);
				
				// A hero slot whose ID is 0 is drawn empty; otherwise the ID, narrowed to a byte,
				// goes to the icon with level and rank.
				for (int j = 0; j < _Bar.m_PLayerHeroFrameList.Length; j++) {
					ushort	_HeroLevel	= _Data.PlayerHeroesLv [j];
					byte	_HeroID		= (byte)_Data.PlayerHeroesID [j];
					byte	_HeroRank	= _Data.PlayerHeroesRank[j];

					if( _HeroID == 0 ) _Bar.m_PLayerHeroFrameList[j].SetEmpty();
					if( _HeroID != 0 ) _Bar.m_PLayerHeroFrameList[j].SetHeroIcon(_HeroLevel, _HeroID, _HeroRank);
				}
				
			// 無對手資料則關閉
			} else {
				_Bar.SetActive( false );
			}
		}
	
	}

	/// <summary>
	/// Works like Refresh_FoeData, but power is hidden, the friend markers appear only for players
	/// found in the local friend list, and chances come from the find column.
	/// </summary>
	private void Refresh_FriendData () {
		int _PlayerDataCount = m_PlayerDataList.Count;

		for (int i = 0; i < m_ShowPlayerBarList.Count; i++) {
			MIndianaPlayerBar _Bar = m_ShowPlayerBarList[i];
			// 有資料才顯示
			if (i < _PlayerDataCount) {
				IndianaPlayerBarData _Data = m_PlayerDataList [i];
				
				_Bar.SetActive( true );
				
				_Bar.m_LabelPlayerName.text = _Data.PlayerName;
				
				_Bar.m_LabelPower.SetActive( false );
				_Bar.m_LabelPowerValue.SetActive( false );
				
				bool _IsFriend = Query_IsPlayerFriend( _Data.PlayerID );
				_Bar.m_LabelFriendNotice.SetActive( _IsFriend );
				_Bar.m_LabelFriendWordIcon.SetActive( _IsFriend );
				
				ushort _ChanceRatio = Query_ChanceValue(EIndianaType.Find, _Data.PlayerType);
				var _EChance = Query_EChance(_ChanceRatio);
				_Bar.m_LabelChanceString.text = Text.Get((uint)_EChance);
				_Bar.m_SpriteChanceBG.color = Query_ChanceColor(_EChance);

				_Bar.m_LabelPlayOnce.text = Text.Get(295);				// 要他幫忙一次
				_Bar.m_LabelPlayTenTimes.text = Text.Get(297);		// 十連打幫忙
				_Bar.m_PlayTenTimesGO.SetActive(true);

				for (int j = 0; j < _Bar.m_PLayerHeroFrameList.Length; j++) {
					ushort	_HeroLevel	= _Data.PlayerHeroesLv [j];
					byte	_HeroID		= (byte)_Data.PlayerHeroesID [j];
					byte	_HeroRank	= _Data.PlayerHeroesRank[j];
					
					if( _HeroID == 0 )  _Bar.m_PLayerHeroFrameList[j].SetEmpty();
					if( _HeroID != 0 )  _Bar.m_PLayerHeroFrameList[j].SetHeroIcon(_HeroLevel, _HeroID, _HeroRank);
				}

			// 無對手資料則關閉
			} else {
				_Bar.SetActive( false );
			}
		}
	}
	
	/// <summary>
	/// 刷新耗體力的數值
	/// </summary>
	private void Refresh_EnergyCost () {
		D.Log("Refresh_EnergyCost.");
		m_LabelRequireEnergyValue.text = string.Format("{0}", Indiana_PlayOnce_EnergyCost);
	}
	
	/// <summary>
	/// 刷新我方英雄的戰鬥力
	/// </summary>
	private void Refresh_OurPower () {
		uint _PlayerPower = Singleton<Warrior>.Inst.Query_PlayerPowerValue( ETeamIndex.Stage );
		m_LabelOurPowerValue.text = Text.Get(2320) + _PlayerPower.ToString();	// 隊伍戰力 : 遊戲中顯示(Nvm)
	}

	/// <summary>
	/// Linear search of the friend list by role ID; returns false when the list is empty.
	/// </summary>
	private bool Query_IsPlayerFriend (uint _PlayerID) {
		uint _TmpID;
		foreach (KeyValuePair<byte, RoleFriendData> _FriendData in Singleton<Friends>.Inst.m_FriendList) {
			
			_TmpID = _FriendData.Value.FriendData.roleId;
			if (_TmpID == _PlayerID) {
				return true;
			}

		}
		return false;
	}

	/// <summary>
	/// Picks the effect entry by mode (hunt uses index 2, anything else index 3), then the field by
	/// player type: kind for an NPC, value for a real player, and 0 for any other type, which
	/// Query_EChance rates low.
	/// </summary>
	private ushort Query_ChanceValue (EIndianaType _ActType, EFriendOrFoePlayerType _PlayerType) {
		int _ChanceIndex = ItemChance_FindIndex;
		if (_ActType == EIndianaType.Hunt) {
			_ChanceIndex = ItemChance_HuntIndex;
		} else if (_ActType == EIndianaType.Find) {
			_ChanceIndex = ItemChance_FindIndex;
		}

		ItemEffectData _EffectData = m_ShardItemData.effects[_ChanceIndex];

		ushort _Ratio = 0;
		
		if (_PlayerType == EFriendOrFoePlayerType.NPC) {
			_Ratio = _EffectData.kind;
		} else if (_PlayerType == EFriendOrFoePlayerType.RealPlayer) {
			_Ratio = _EffectData.value;
		}

		return _Ratio;
	}
	
	/// <summary>
	/// Maps a ratio to a band: up to 10 is low, 11 to 15 mid, above 15 high; 12 fails the first
	/// test and passes the second, giving MidChance.
	/// </summary>
	private EChance Query_EChance (ushort _Chance) {
		int _Ratio = (int) _Chance;
		
		if (_Ratio <= (int)EChanceRange.LowChance_Max) {
			return EChance.LowChance;
		
		} else if (_Ratio <= (int)EChanceRange.MidChance_Max) {
			return EChance.MidChance;
		
		} else {
			return EChance.HighChance;
		}
	}

	/// <summary>
	/// Any value other than low or mid falls through to red.
	/// </summary>
	private Color Query_ChanceColor (EChance _EChange) {
		if (_EChange == EChance.LowChance) {
			return Low_Chance_Blue;

		} else if (_EChange == EChance.MidChance) {
			return Mid_Chance_Green;
		
		} else {
			return High_Chance_Red;
		}
	}
	
	/// <summary>
	/// 確認玩家能力值(體力)是否足夠.	True : 足夠 / False : 不足
	/// </summary>
	/// <returns></returns>
	public bool Query_IsEnergyEnough (EIndianaPlayMode _PlayMode) {

		int _RolerEnergy = Singleton<Role>.Inst.roleData.energy;
		int _RequireEnergy = Indiana_PlayOnce_EnergyCost;
		
		return ( _RolerEnergy >= _RequireEnergy )? true : false;
	}
	
	/// <summary>
	/// 確認目前是否有使用十連奪寶的權限 (才能送出Protocol) True : 是 / False : 否
	/// </summary>
	private bool Query_CanUseTenTimeRush () {
		
		if (Singleton<Role>.Inst.roleData.vip >= Indiana_PlayTenTimes_VipLvRequire) {
			return true;
		}
		
		if (Singleton<Role>.Inst.roleData.level >= Indiana_PlayTenTimes_LvRequire) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// 查詢出該模式代表的 ProtocolByte 值
	/// </summary>
	/// <param name="_PlayMode">遊玩模式</param>
	/// <returns>代表該模式的Byte值</returns>
	private byte Query_ProtobolType (EIndianaPlayMode _PlayMode) {
		if (_PlayMode == EIndianaPlayMode.Play_Once) {
			return 1;	// PlayOnce = 1
		} else if (_PlayMode == EIndianaPlayMode.Play_Ten_Times) {
			return 2;	// PlayTenTimes = 2
		} else {
			D.LogError("Play Mode Error.");
			return 0;
		}
	}
	
	/// <summary>
	/// True only once Time.time is strictly past the last load plus 3 seconds; a list loaded at
	/// 10.0 allows a new request only after 13.0.
	/// </summary>
	private bool Query_RefreshCoolDownFinish () {
		float _CoolTime = Time.time;
		float _TargetTime = m_LastRefreshTime + Refresh_Player_CoolDown;
		return ( _CoolTime > _TargetTime )? true : false;
	}
	
	/// <summary>
	/// Activates this panel and hides the main entrance right away, while the sub entrance appears
	/// after a 0.15 second delay.
	/// </summary>
	private void SwitchToSubUI () {
		Function.DelayShowUI(m_UIIndiana.m_SubEntrance, 0.15f);
		this.gameObject.SetActive(true);
		m_UIIndiana.m_MainEntrance.SetActive(false);
	}
	
	#region Click Event
	
	/// <summary>
	/// Recovers the list index from the name of the bar object two levels above the clicked button,
	/// so "Player_3" becomes "3" and then 3. With enough energy, hunt mode sends its request at
	/// once; find mode sends nothing here and instead returns to the main UI and gives the
	/// find-treasure UI the player's chance, identity and first hero.
	/// </summary>
	public void OnClick_PlayOnce (GameObject _Obj) {
		D.Log("OnClick_PlayOnce.");
		
		string _Name = _Obj.transform.parent.parent.name;
		int _NameIndex = StringUtil.ToInt(_Name.Replace(PlayerBar_ScrollViewObj_Prefix, string.Empty));
		D.Log("Object _NameIndex : " + _NameIndex);

		// CHECK 能力值足夠
		bool _EnergyEnough = Query_IsEnergyEnough(EIndianaPlayMode.Play_Once);
		D.Log("PlayOnce - _EnergyEnough : " + _EnergyEnough);
		
		if (!_EnergyEnough) {
			UIObtain.Show_NoEnergy(this.gameObject);
		} else {
			
			// Stored so Request_RedoTenTimes and m_SelectPlayerData can reach the same player
			// later.
			m_SelectPlayerInListIndex = _NameIndex;
			
			if (m_CurrentSelectType == EIndianaType.Hunt) {
				SendProtocol_HuntTarget(_NameIndex, EIndianaPlayMode.Play_Once);
			
			} else if (m_CurrentSelectType == EIndianaType.Find) {

				// 移動到主選單
				m_UIIndiana.SwitchToMainUI(false);

				IndianaFindTreasureData _RunData;
				_RunData = new IndianaFindTreasureData();
				
				IndianaPlayerBarData _PlayerData = m_PlayerDataList[_NameIndex];
				ushort _ChanceRatio = Query_ChanceValue(EIndianaType.Find, _PlayerData.PlayerType);
				_RunData.Chance = Query_EChance(_ChanceRatio);
				_RunData.PlayerIndex = _PlayerData.PlayerIndex;
				_RunData.PlayerID = _PlayerData.PlayerID;
				_RunData.PlayerName = _PlayerData.PlayerName;
				
				// Only the first of the three hero slots is passed on.
				_RunData.PlayerHeroID = _PlayerData.PlayerHeroesID[0];
				_RunData.PlayerHeroLv	= _PlayerData.PlayerHeroesLv[0];

				_RunData.TargetShardID = m_ShardItemID;

				// NOTE 設定即刻轉盤遊戲顯示資訊
				m_IndianaFindTreasureUI.SetGameDisplay( _RunData );
			}
		}
	}
	
	/// <summary>
	/// The permission check runs before anything else, so a player without access gets a message
	/// and no energy check; after it, both modes send a ten-run request.
	/// </summary>
	public void OnClick_PlayTenTimes (GameObject _Obj) {
		D.Log("OnClick_PlayTenTimes.");
		
		// QUERY 是否有長官的權限
		bool _ValidToUse = Query_CanUseTenTimeRush();

		if (!_ValidToUse) {
			UIs.AddCenterMessage(Text.Get(2398));
			return;
		}
		
		string _Name = _Obj.transform.parent.parent.name;
		int _NameIndex = StringUtil.ToInt(_Name.Replace(PlayerBar_ScrollViewObj_Prefix, string.Empty));
		D.Log("Object _NameIndex : " + _NameIndex);

		// CHECK 能力值足夠
		bool _EnergyEnough = Query_IsEnergyEnough(EIndianaPlayMode.Play_Ten_Times);
		D.Log("PlayTenTimes - _EnergyEnough : " + _EnergyEnough);
		
		if (!_EnergyEnough) {
			UIObtain.Show_NoEnergy(this.gameObject);
		} else {
			
			m_SelectPlayerInListIndex = _NameIndex;
			
			if (m_CurrentSelectType == EIndianaType.Hunt) {
				SendProtocol_HuntTarget(_NameIndex, EIndianaPlayMode.Play_Ten_Times);

			} else if (m_CurrentSelectType == EIndianaType.Find) {
				SendProtocol_FindTreasure(_NameIndex, EIndianaPlayMode.Play_Ten_Times);
			}
		}
	}

	public void OnClick_CloseUI () {
		D.Log("OnClick_CloseUI.");
		m_UIIndiana.SwitchToMainUI( false );
	}

	/// <summary>
	/// Asks again for the current mode's list for the same shard, under the same cooldown as the
	/// first request; the reply arrives through ReceiveProtocol_PlayerDataPacket.
	/// </summary>
	public void OnClick_RenewPlayerData () {

		bool _CDFinish = Query_RefreshCoolDownFinish();
		if (!_CDFinish) {
			UIs.AddCenterMessage( Text.Get(2300) );	// 「請等待再刷新刷新資料...」
			return;
		}
		
		if (m_CurrentSelectType == EIndianaType.Hunt) {
			SendProtocol_RequestFoeData( m_ShardItemID );
		}
		
		if (m_CurrentSelectType == EIndianaType.Find) {
			SendProtocol_RequestFriendData( m_ShardItemID );
		}
	}

	#endregion

	#region Send Packet

	/// <summary>
	/// Protocol [*.*] 『搶奪方等待方確認』
	/// 和別人打,以出四方其中一方,跟別玩家交手
	/// </summary>
	private void SendProtocol_HuntTarget (int _PlayerInListIndex, EIndianaPlayMode _PlayMode) {
		// 送出 Protocol [*.*] 『很別人打,以出四方其中一方,跟別玩家交手』
		
		// 移動到主選單
		m_UIIndiana.SwitchToMainUI( false );

		// 把 Query 好的資料直接存起來
		UIIndiana.SavePlayerInfo();
		
		// Packet layout in order: enemy PlayerIndex (byte, 1-based position in the server's list),
		// player ID (uint), mode byte from Query_ProtobolType and team slot 1. The view has
		// already switched to the main UI and saved player info before the send.
		byte _EnemyIndex = (byte)m_PlayerDataList[_PlayerInListIndex].PlayerIndex;
		uint _EnemyID = m_PlayerDataList[_PlayerInListIndex].PlayerID;
		byte _ProtocolType = Query_ProtobolType(_PlayMode);
		byte _SelectTeamIndex = 1;	// 1.奪寶使用的隊伍 1

		Packet _SendPacket = new Packet ();
		_SendPacket.Add(_EnemyIndex);
		_SendPacket.Add(_EnemyID);
		_SendPacket.Add(_ProtocolType);
		_SendPacket.Add(_SelectTeamIndex);
		
		D.Log("對手Idx(1)\t\t: " + _EnemyIndex);
		D.Log("對手ID(4)\t\t: " + _EnemyID);
		D.Log("搶奪方式(1)\t\t: " + _ProtocolType);
		D.Log("使用的隊伍Idx(1) : " + _SelectTeamIndex);
		ClientSocket.Send((byte)Protocol.Type.Main, (byte)Protocol.ToMain.IndianaHuntStart, _SendPacket, true);
	}
	
	/// <summary>
	/// Protocol [*.*] 『搶奪結果回應』
	/// </summary>
	public void ReceiveProtocol_HuntTargetResult (byte _HuntResult, byte _HuntType, Packet _Packet) {
		// Any result other than 1 logs and returns to the main UI; a single run needs nothing more
		// here, while a ten-run hides this panel and passes the packet and shard item to the
		// reward UI.
		if (_HuntResult != 1) {
			D.LogError("Error. Error Code : " + _HuntResult );
			m_UIIndiana.SwitchToMainUI(false);
			return;
		}

		if (_HuntType == (byte)EProtocol_Indiana.Play_Once) {
			D.Log("正常搶奪 : 獲准");
		}

		// 十連搶獲准
		if (_HuntType == (byte)EProtocol_Indiana.Play_Ten_Once) {
			D.Log("十連搶奪 : 成功");
			this.gameObject.SetActive(false);

			UIs.GetUI<UIIndiana>().m_IndianaRewardUI.ReceiveProtocol_DisplayReward(EIndianaType.Hunt, m_ShardItemData , _Packet);
		}
	}
	
	/// <summary>
	/// Protocol [*.*] 『尋寶請求』
	/// </summary>
	private void SendProtocol_FindTreasure (int _PlayerInListIndex, EIndianaPlayMode _PlayMode) {
		// NOTE 送出 Protocol [*.*] 『尋寶請求』;
		// 移動到主選單
		m_UIIndiana.SwitchToMainUI ( false );
		
		// 把 Query 好的資料直接存起來
		UIIndiana.SavePlayerInfo ();

		
		// Same layout as the hunt request without the team byte: helper PlayerIndex, helper ID,
		// then mode.
		byte _HelperIndex = m_PlayerDataList [_PlayerInListIndex].PlayerIndex;
		uint _HelperID = m_PlayerDataList [_PlayerInListIndex].PlayerID;
		byte _ProtocolType = Query_ProtobolType( _PlayMode );

		Packet _SendPacket = new Packet ();
		_SendPacket.Add ( _HelperIndex );
		_SendPacket.Add ( _HelperID );
		_SendPacket.Add ( _ProtocolType );


		D.Log("尋寶幫手Idx(1)\t: " + _HelperIndex );
		D.Log("幫手ID(4)\t\t: " + _HelperID );
		D.Log("尋寶方式(1)\t\t: " + _ProtocolType );

		
		ClientSocket.Send( (byte)Protocol.Type.Main , (byte)Protocol.ToMain.IndianaFindStart , _SendPacket , true );
	}
	
	/// <summary>
	/// Protocol [*.*] 『尋寶回應』
	/// </summary>
	public void ReceiveProtocol_FindTreasureResult (byte _FindResult, byte _FindType, Packet _Packet) {
		// On failure this also closes an open single-run reward window before returning to the
		// main UI; on success, only ten runs are acted on here.
		if (_FindResult != 1) {
			D.LogError("Error. Error Code : " + _FindResult );
			if (UIs.GetUI<UIIndianaSingleRunReward>() != null) UIs.CloseUI<UIIndianaSingleRunReward>();
			m_UIIndiana.SwitchToMainUI(false);
			return;
		}

		if (_FindType == (byte)EProtocol_Indiana.Play_Ten_Once) {
			D.Log("十連尋寶 : 成功");
			
			// 關閉 UI 避免操作干擾
			this.gameObject.SetActive(false);
			// Setup Display Data and Animation
			UIs.GetUI<UIIndiana>().m_IndianaRewardUI.ReceiveProtocol_DisplayReward(EIndianaType.Find, m_ShardItemData ,_Packet);

		}
	}
	
	/// <summary>
	/// Protocol [*.*] 『要求戰鬥頁資料』
	/// </summary>
	private void SendProtocol_RequestFoeData (ushort _ShardID) {

		// Each list request carries only the 2-byte shard item ID; the server's reply is handled
		// by ReceiveProtocol_PlayerDataPacket.
		Packet _SendPacket = new Packet();
		_SendPacket.Add( _ShardID );
		
		ClientSocket.Send( (byte)Protocol.Type.Main, (byte)Protocol.ToMain.IndianaHuntRequest, _SendPacket, true );
		
		D.Log("<要求戰鬥頁的頁面資訊> 選擇搶奪的碎片物品ID(2) : " + _ShardID);
	}
	
	private void SendProtocol_RequestFriendData (ushort _ShardID) {

		Packet _SendPacket = new Packet();
		_SendPacket.Add( _ShardID );
		
		ClientSocket.Send( (byte)Protocol.Type.Main, (byte)Protocol.ToMain.IndianaFindRequest, _SendPacket, true );
		
		D.Log("<要求尋寶選好友頁面資訊>  碎片物品ID(2) : " + _ShardID);
	}

	#endregion
	
	#region Receive Packet
	
	/// <summary>
	/// Protocol [*.*] 『敵對玩家資訊』
	/// </summary>
	public void ReceiveProtocol_PlayerDataPacket (byte _RequestResult, Packet _Packet) {
		
		// Result 255 leaves the current view and the old list as they are, and any other non-1
		// result also returns to the main UI; only a success clears the old list before parsing.
		if (_RequestResult != 1) {
			if ( _RequestResult != 255 ) {
				m_UIIndiana.SwitchToMainUI(false);
			}
			return;
		}
		
		// 清空舊資料
		m_PlayerDataList.Clear();
		
		if (_RequestResult == 1) {

			// For each player the packet holds, in order: type byte, role ID uint, name string,
			// power uint, gender byte, then three hero records of ID ushort, level ushort and rank
			// byte. Every field is read even for entries that are dropped later, which keeps the
			// read position aligned for the next player.
			byte _PlayerCount = _Packet.Get<byte>();
			
			for (int i = 0	 ; i < _PlayerCount ; i++) {
				// 玩家類型
				byte _XTemp = _Packet.Get<byte>();
				EFriendOrFoePlayerType _PlayerType = (EFriendOrFoePlayerType) _XTemp;
				
				// 玩家ID
				uint _RoleID = _Packet.Get<uint>();
				
				// 玩家名稱
				string _RoleName = _Packet.Get<string>();
				
				// 玩家戰力
				uint _RolePower = _Packet.Get<uint>();

				
				// 玩家性別
				EGender _RoleGender = (EGender) _Packet.Get<byte>();
				if (_PlayerType == EFriendOrFoePlayerType.NPC) {
					// Random.Range with int arguments excludes the upper bound, so this yields
					// gender 0 or 1.
					_RoleGender = (EGender)(Random.Range( 0, 2 )); // NPC角色無性別, 此處以亂數待之
				}
				
				// 戰隊位置 各三個 (祕籍 Key、LV、品階)
				ushort[] _HeroesID = new ushort[3];
				ushort[] _HeroesLv = new ushort[3];
				byte  [] _HeroesRank = new byte [3];

				for (int j = 0; j < 3; j++) {
					_HeroesID [j] = _Packet.Get<ushort> ();
					_HeroesLv [j] = _Packet.Get<ushort> ();
					_HeroesRank [j] = _Packet.Get<byte> ();

					// 避免後台Data存錯
					if (_HeroesRank [j] >= 7) {
						_HeroesRank [j] = 1; // Force To White
						D.Log("奪寶&尋寶俠客 品階錯誤,先改為白色");
					}
				}
				
				// 錯誤訊息檢查
				if (_PlayerType == EFriendOrFoePlayerType.DataError) {
					D.LogWarning("※ Player Data Error.");
				} else {
					// 封裝資料進結構
					IndianaPlayerBarData _TmpPlayerBarData = new IndianaPlayerBarData();
					// The 1-based position in the server's list, counting skipped entries; the
					// hunt and find requests send this value back.
					_TmpPlayerBarData.PlayerIndex = (byte)(i + 1);
					_TmpPlayerBarData.PlayerID = _RoleID;
					
					if (_PlayerType == EFriendOrFoePlayerType.RealPlayer) {
						_TmpPlayerBarData.PlayerName = _RoleName;
					}
					
					// NPC names come from a name generated for the gender, not from the packet.
					if (_PlayerType == EFriendOrFoePlayerType.NPC) {
						_TmpPlayerBarData.PlayerName = Function.GetRandomName(_RoleGender);
					}

					_TmpPlayerBarData.PlayerPowerValue = _RolePower;
					_TmpPlayerBarData.PlayerGender = _RoleGender;
					_TmpPlayerBarData.PlayerHeroesID = _HeroesID;
					_TmpPlayerBarData.PlayerHeroesLv = _HeroesLv;
					_TmpPlayerBarData.PlayerHeroesRank = _HeroesRank;
					_TmpPlayerBarData.PlayerType = _PlayerType;
					
					this.m_PlayerDataList.Add(_TmpPlayerBarData);
					
				}
			}
		}
		
		// Drawing follows m_CurrentSelectType, set by the request that asked for this list; the
		// cooldown restarts only after a successful parse.
		if (m_CurrentSelectType == EIndianaType.Hunt) {
			ShowFoeList ();
		} else if (m_CurrentSelectType == EIndianaType.Find) {
			ShowFriendList ();
		}
		m_LastRefreshTime = Time.time;
		
		// Debug output only; it reads three rank entries, matching the arrays built above.
		for (int i = 0; i < m_PlayerDataList.Count; i++) {
			
			string _TmpMsg = string.Format("※ 玩家編號 {0} 的類型是 : \"{1}\" Type", i, m_PlayerDataList[i].PlayerType.ToString());
			D.LogWarning(_TmpMsg);
			
			string _TmpMsg2 = string.Format("※ 玩家編號 {0} 的隊伍 Rank 是 : 1: RK - {1}, 2: RK - {2}, 3: RK - {3}", 
			                                i,
			                                m_PlayerDataList[i].PlayerHeroesRank[0],
			                                m_PlayerDataList[i].PlayerHeroesRank[1],
			                                m_PlayerDataList[i].PlayerHeroesRank[2]);
			D.LogWarning(_TmpMsg2);
		}
	}
	
	#endregion
	
	#region UpdatePage
	
	/// <summary>
	/// Entry point for hunt mode: during the cooldown it only shows a message; otherwise it records
	/// the mode and shard before sending, so the reply is drawn in hunt style with that shard's
	/// chances.
	/// </summary>
	public void Request_ShowFoe (ushort _ShardItemID) {

		// CHECK 要更新奪寶與尋寶的資料, 都要確認是否在冷卻時間裡
		bool _CDFinish = Query_RefreshCoolDownFinish();
		if (!_CDFinish) {
			UIs.AddCenterMessage( Text.Get(2300) );	// 「請等待再刷新刷新資料...」
			return;
		}
		
		SetDisplayType (EIndianaType.Hunt, _ShardItemID);
		SendProtocol_RequestFoeData (_ShardItemID);
	}

	/// <summary>
	/// Find-mode counterpart of Request_ShowFoe.
	/// </summary>
	public void Request_ShowFriend (ushort _ShardItemID) {

		// CHECK 要更新奪寶與尋寶的資料, 都要確認是否在冷卻時間裡
		bool _CDFinish = Query_RefreshCoolDownFinish();
		if (!_CDFinish) {
			UIs.AddCenterMessage( Text.Get(2300) );	// 「請等待再刷新刷新資料...」
			return;
		}
		
		SetDisplayType (EIndianaType.Find, _ShardItemID);
		SendProtocol_RequestFriendData (_ShardItemID);
	}

	/// <summary>
	/// Repeats a ten-run against the player stored by the last click, in the current mode.
	/// </summary>
	public void Request_RedoTenTimes () {
		
		if (m_CurrentSelectType == EIndianaType.Hunt) {
			SendProtocol_HuntTarget( m_SelectPlayerInListIndex , EIndianaPlayMode.Play_Ten_Times );
			
		} else if (m_CurrentSelectType == EIndianaType.Find) {
			SendProtocol_FindTreasure( m_SelectPlayerInListIndex , EIndianaPlayMode.Play_Ten_Times );
		}
		
	}

	#endregion
	
}
