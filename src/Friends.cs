using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
///	好友介面.
/// </summary>
public class Friends : Singleton<Friends> {

	public int					m_RecordAcceptsuccessCount;				// 用來記錄同意的人數.

	public EFriendTab			m_CurTab = EFriendTab.Non;				// 目前 Tab 狀態. 
	public EFriendTab			m_LastTab = EFriendTab.Non;				// 最後一次 Tab 的狀態.
	public EGetSetPowerType		m_CurGetSetPowerType = EGetSetPowerType.Non;  // 拿或是送的狀態.
															
	/// <summary>
	/// Reset and recomputed by GetNotSendRoleID on every call; it holds the length of the list that
	/// call returned.
	/// </summary>
	public int					m_CurSendPowerCount;					// 目前可以送體力的數量.
	/// <summary>
	/// Reset and recomputed by GetNotGetRoleID on every call; it holds the length of the list that
	/// call returned.
	/// </summary>
	public int					m_CurGetPowerCount;						// 目前可以拿體力的數量.
	public int					m_SendPowerCountFromeServer;			// 從 Server 來的可送次數.
	public int					m_GetPowerCountFromeServer;				// 從 Server 來的可拿次數.
	public bool					m_IsCountDown;							// 是否在 Count Down 中.
	public uint					m_CurClickRoleId;						// 目前按到的 Role ID. 
	public byte					m_CurClickIndex;						// 目前點到的 Index.
	public uint					m_CurApplyRoleId;						// 目前按到的好友申請 Role ID. 
	/// <summary>
	/// RecordApplyRoleID calls CloseApplyBtn on this without a null check. SendApplyFriend does the
	/// same when UIFriends is visible and the target is already a friend. It must be assigned
	/// before either runs.
	/// </summary>
	public MFriendData			m_CurApplyData;							// 目前點到的好友申請資料.

	/// <summary>
	/// This and the next two fields are written by SendGetDetailInfo before the request goes out,
	/// so the detail response and the UI it opens can read how the query was made.
	/// </summary>
	public EOpeningUI 			m_CurOpeningUI;							// 目前打開查詢玩家 UI.
	public ETeamKind			m_CurTeamKind;							// 目前查詢玩家的隊伍種類.
	public bool					m_IsOnlyShowTeam;						// 是否只顯示隊伍 ?.
	/// <summary>
	/// Set by GetPlayerDetailInfo: true when the returned GuildName is non-empty.
	/// </summary>
	public bool					m_IsThisGuyHaveGuild;					// 查詢的玩家是否有公會 ?.

	/// <summary>
	/// Keyed by the Index byte read from the packet, not by position. AddFriendData uses
	/// Dictionary.Add, so an index already present throws.
	/// </summary>
	public Dictionary<byte, RoleFriendData>	m_FriendList = new Dictionary<byte, RoleFriendData>();				// 好友列表.
	/// <summary>
	/// The apply, recommend and black lists are positional: an index passed to their Add/Remove/Get
	/// methods is a 0-based list position.
	/// </summary>
	public List<FriendSaveData>				m_ApplyList = new List<FriendSaveData>();							// 好友申請列表.
	public List<FriendSaveData>				m_RecommendList = new List<FriendSaveData>();						// 推薦好友列表.
	public List<FriendSaveData>				m_BlackList = new List<FriendSaveData>();							// 黑名單列表.
	/// <summary>
	/// Holds no duplicates, because RecordApplyRoleID checks before adding. AddFriendData removes
	/// an ID once that role becomes a friend.
	/// </summary>
	public List<uint>					 	m_RecordApplyRoleID = new List<uint>();								// 剛剛申請的人.

	/// <summary>
	/// The slot key is this prefix joined to a slot number, so slot 3 is stored under
	/// "LOVE_FRIEND3".
	/// </summary>
	public string 				BEST_FRIEND = "LOVE_FRIEND";											// 最好的朋友.
	/// <summary>
	/// Slots run from START to MAX inclusive, so with 1 and 5 there are five slots.
	/// </summary>
	public int					BEST_FRIEND_START_NUM = 1;												// 最好朋友開始編號.
	public int					BEST_FRIEND_MAX_NUM = 5;												// 最好朋友最大數量.

	// Server 傳來的玩家上陣資料.
	public PlayerDetailInfo 	m_TmpPlayerDetailInfo = new PlayerDetailInfo();

	// 點玩家頭像。查詢玩家的公會資訊.
	public ClickGuyGuildData 	m_ClickGuyGuildData = new ClickGuyGuildData();

	/// <summary>
	/// 加入最好朋友 相關函式.
	/// </summary>
	public void AddBestFriend( uint iRoleID )
	{
		// UInt32.MinValue is 0, so a role ID of 0 is ignored.
		if( iRoleID == UInt32.MinValue)
		{
			return;
		}

		// GetEmptyNum returns the lowest free slot, or 0 when all slots are taken, which is why 0
		// means full here.
		int iNum = GetEmptyNum();

		if( iNum != 0 )
		{
			// PlayerPrefs stores only int, float and string, so the ID is cast to int. Save writes
			// the change to storage right away.
			PlayerPrefs.SetInt( BEST_FRIEND + iNum,(int)iRoleID );
			PlayerPrefs.Save();

			// Refresh the visible pages so the best-friend button caption and the friend list show
			// the new slot.
			UIPaging tUIPaging = UIs.GetUI<UIPaging>();
			if( tUIPaging != null &&
			    tUIPaging.isVisible )
			{
				tUIPaging.UpdateBtnWord( EBtnType.Best );
			}

			UIFriends tUIFriends = UIs.GetUI<UIFriends>();
			if( tUIFriends != null &&
			    tUIFriends.isVisible )
			{
				tUIFriends.UpdateFriends( true );
			}
		}
		else
		{
			// All slots are occupied, so nothing is stored.
			UIs.AddCenterMessage( Text.Get(400008) );
		}
	}

	/// <summary>
	/// 減掉最好朋友 相關函式.
	/// </summary>
	public void RemoveBestFriendKey( uint iRoleID )
	{
		if( iRoleID == UInt32.MinValue)
		{
			return;
		}

		string outKey = string.Empty;

		// Scans every slot instead of stopping at the first match, so an ID stored in several
		// slots is deleted from each. The UIs refresh once per match. A freed slot leaves a hole
		// that GetEmptyNum reuses later.
		for( int i=BEST_FRIEND_START_NUM; i <= BEST_FRIEND_MAX_NUM; i++ )
		{
			if( PlayerPrefs.HasKey( BEST_FRIEND + i ) )
			{
				if( iRoleID == PlayerPrefs.GetInt( BEST_FRIEND + i ) )
				{
					outKey = BEST_FRIEND + i;

					PlayerPrefs.DeleteKey( BEST_FRIEND + i );

					UIPaging tUIPaging = UIs.GetUI<UIPaging>();
					if( tUIPaging != null &&
					    tUIPaging.isVisible )
					{
						tUIPaging.UpdateBtnWord( EBtnType.Best );
					}

					UIFriends tUIFriends = UIs.GetUI<UIFriends>();
					if( tUIFriends != null &&
					    tUIFriends.isVisible )
					{
						tUIFriends.UpdateFriends( true );
					}
				}
			}
		}
	}

	/// <summary>
	/// 查詢最好朋友 數量.
	/// </summary>
	public int SearchBestCount()
	{
		// Counts occupied slots wherever they are: with slots 1, 2 and 4 set, the result is 3.
		int iNum = 0;

		for( int i=BEST_FRIEND_START_NUM; i <= BEST_FRIEND_MAX_NUM; i++ )
		{
			if( PlayerPrefs.HasKey( BEST_FRIEND + i ) )
			{
				iNum += 1;
			}
		}

		return iNum;
	}

	/// <summary>
	/// 取得 最好朋友的空餘編號.
	/// </summary>
	public int GetEmptyNum()
	{
		// Example: slots 1 and 2 exist and 3 does not, so the result is 3. When all five exist,
		// the loop never breaks and 0 is returned.
		int iNum = 0;

		for( int i=BEST_FRIEND_START_NUM; i <= BEST_FRIEND_MAX_NUM; i++ )
		{
			if( !PlayerPrefs.HasKey( BEST_FRIEND + i ) )
			{
				iNum = i;
				break;
			}
		}

		return iNum;
	}

	/// <summary>
	/// 查詢所有最好朋友 相關函式.
	/// </summary>
	public void SearchAllBestFriend()
	{
		for( int i=BEST_FRIEND_START_NUM; i <= BEST_FRIEND_MAX_NUM; i++ )
		{
			if( PlayerPrefs.HasKey( BEST_FRIEND + i ) )
			{
				int iRoleID = PlayerPrefs.GetInt( BEST_FRIEND + i );
			}
		}
	}

	/// <summary>
	/// 是否是最好朋友
	/// </summary>
	public bool IsBestFriend( uint iRoleID )
	{
		int iKey;
		bool isYes = false;

		// Empty slots are skipped. The first occupied slot whose stored value equals the ID
		// returns true.
		for( int i=BEST_FRIEND_START_NUM; i <= BEST_FRIEND_MAX_NUM; i++ )
		{
			if( PlayerPrefs.HasKey( BEST_FRIEND + i ) )
			{
				iKey = PlayerPrefs.GetInt( BEST_FRIEND + i );

				if( iKey == iRoleID )
				{
					isYes = true;
					break;
				}
			}
		}
		
		return isYes;
	}

	/// <summary>
	/// 送出交友申請.
	/// </summary>
	/// <param name="iRoleID"> 要加的角色 ID. </param>
	public void SendApplyFriend( uint iRoleID )
	{
		// Checks the capacity first, then whether the target is already a friend. Either failure
		// shows a centre message and sends nothing.
		if( Friends.Inst.m_FriendList.Count >= Friends.Inst.GetMaxFriendCount() ){

			UIs.AddCenterMessage( Text.Get(400002) ); // 交友人數已達上限.
			return;
		}

		if( Friends.Inst.IsFriend( iRoleID ) ){

			if( UIs.Visible<UIFriends>() ){
				// Disables the apply button on the row that m_CurApplyData refers to, because no
				// request will be sent.
				Friends.Inst.m_CurApplyData.CloseApplyBtn();
			}
			UIs.AddCenterMessage( Text.Get(2305) ); // 你所查詢的人已經是你的朋友了.
			return;
		}

		
		Packet tSendPacket = new Packet();
			// The payload is only the target role ID.
			tSendPacket.Add( iRoleID );
		ClientSocket.Send( (byte)EPacketProtocolFunction.Friend, 
		                   (byte)EPacketProtocolIndex.Friend_Apply,
		                   tSendPacket,
		                   true,
		                   true );
	}

	public void SendThisGuyEasyData( string iRoleName )
	{
		Packet tSendPacket = new Packet();
		// The payload is only the role name; no local lookup or validation is done.
		tSendPacket.Add( iRoleName );
		ClientSocket.Send( (byte)EPacketProtocolFunction.Friend, 
		                  (byte)EPacketProtocolIndex.Friend_ThisGuyEasyData,
		                  tSendPacket,
		                  true,
		                  true );
	}

	/// <summary>
	/// 送出接受好友申請
	/// </summary>
	/// <param name="iIndex"> 要加的角色 Index. </param>
	/// <param name="iRoleID"> 要加的角色 ID. </param>
	public void SendAccept( byte iIndex, uint iRoleID )
	{
		// Refuses locally when the friend list is full, using the same level table as
		// GetMaxFriendCount.
		if( Singleton<Friends>.Inst.IsFriendFull() )
		{
			// 朋友已滿.
			UIs.AddCenterMessage( Text.Get(400002) );

			return ;
		}

		Packet tSendPacket = new Packet();
			// iIndex is a 0-based position in m_ApplyList, but the server is sent iIndex + 1.
			// Example: the first apply row, 0, goes out as 1. In the byte cast, 255 wraps to 0.
			tSendPacket.Add( (byte)( iIndex +1 ) );
			tSendPacket.Add( iRoleID );
		ClientSocket.Send( (byte)EPacketProtocolFunction.Friend, 
		                  (byte)EPacketProtocolIndex.Friend_Accept,
		                  tSendPacket,
		                  true,
		                  true );
	}

	/// <summary>
	/// 送出拒絕好友申請
	/// </summary>
	/// <param name="iIndex"> 要拒絕的角色 Index. </param>
	/// <param name="iRoleID"> 要拒絕的角色 ID. </param>
	public void SendDany( byte iIndex, uint iRoleID )
	{
		Packet tSendPacket = new Packet();
			// Same +1 index convention as SendAccept, but with no capacity check, since rejecting
			// adds no friend.
			tSendPacket.Add( (byte)( iIndex +1 ) );
			tSendPacket.Add( iRoleID );
		ClientSocket.Send( (byte)EPacketProtocolFunction.Friend, 
		                  (byte)EPacketProtocolIndex.Friend_Dany,
		                  tSendPacket,
		                  true,
		                  true );
	}

	/// <summary>
	/// 刪除交友朋友指令
	/// </summary>
	/// <param name="iIndex"> 要刪除的角色 Index. </param>
	public void SendRemoveFriend( byte iIndex, uint iRoleID )
	{
		Packet tSendPacket = new Packet();
			// Sent as given with no +1. Friend indexes are the Index keys that SetFriendList read
			// into m_FriendList.
			tSendPacket.Add( iIndex );
			tSendPacket.Add( iRoleID );
		ClientSocket.Send( (byte)EPacketProtocolFunction.Friend, 
		                  (byte)EPacketProtocolIndex.Friend_RemoveFriend,
		                  tSendPacket,
		                  true,
		                  true );
	}

	/// <summary>
	/// 列入黑名單.
	/// </summary>
	/// <param name="iRoleID"> 指定角色 ID. </param>
	public void SendAddOrRemoveToBlack( uint iRoleID )
	{
		// Works as a toggle. A non-negative position means the role is already blacklisted and a
		// removal is sent; otherwise an add is sent.
		int isBlackIndex = GetBlackIndex( iRoleID );

		if( isBlackIndex >= 0 ) // 是黑名單.
		{
			Packet tSendPacket = new Packet();
			// Same +1 convention as the apply requests: blacklist position 0 is sent as 1.
			tSendPacket.Add( (byte)( isBlackIndex +1 ) );
			tSendPacket.Add( iRoleID );
			ClientSocket.Send( (byte)EPacketProtocolFunction.Friend, 
			                  (byte)EPacketProtocolIndex.Friend_RemoveBlack,
			                  tSendPacket,
			                  true,
			                  true );
		}
		else // 不是黑名單.
		{
			// Best friends are checked against the local PlayerPrefs slots, not the server list.
			if( Singleton<Friends>.Inst.IsBestFriend( iRoleID ) )
			{
				// 你不能把最好的朋友加入黑名單唷！
				UIs.AddCenterMessage( Text.Get(400023) );
			}
			else
			{
				Packet tSendPacket = new Packet();
				tSendPacket.Add( iRoleID );
				ClientSocket.Send( (byte)EPacketProtocolFunction.Friend, 
				                  (byte)EPacketProtocolIndex.Friend_Blacklist,
				                  tSendPacket,
				                  true,
				                  true );
			}
		}
	}



	/// <summary>
	/// 設定朋友列表.
	/// </summary>
	public void SetFriendList( Packet iPacket )
	{
		// Clears and rebuilds. Packet layout: a count byte, then per entry an index byte, the
		// FriendSaveData, then send-state, get-state and help-punch-count bytes. Reads must follow
		// the order in which the server writes them.
		m_FriendList.Clear();

		RoleFriendData tData;
		// The count is a byte, so at most 255 entries are read.
		byte tLength = iPacket.Get<byte>((byte)0); // 總列數.
		for ( int i = 0; i < tLength; i++ ) 
		{
			// Create.
			tData = new RoleFriendData();
			
			// Version 1.
			tData.Index = iPacket.Get<byte>((byte)0);
			FriendSaveData tSaveData = null;
				// The reads are sequential, so AnalysePacket must consume exactly this friend's
				// fields for the state bytes after it to line up.
				FriendSaveData.AnalysePacket( iPacket, out tSaveData );
			tData.FriendData = tSaveData;
			tData.SendPowerState = iPacket.Get<byte>((byte)0);
			tData.GetPowerState = iPacket.Get<byte>((byte)0);
			tData.HelpPunchCount = iPacket.Get<byte>((byte)0);
			
			// OutPut.
			m_FriendList.Add(tData.Index, tData);
		}

		// After the rebuild, refresh the visible friend list (passing true) and let UIMain
		// re-evaluate its friend notice.
		UIFriends tUIFriends = UIs.GetUI<UIFriends>();
		if( tUIFriends != null && tUIFriends.isVisible )
		{
			tUIFriends.UpdateFriends( true );
		}

		UIMain tUIMain = UIs.GetUI<UIMain>();
		if( tUIMain != null && tUIMain.isVisible )
		{
			tUIMain.ConfirmationMessage( EInterFaceKind.UIFriends );
		}
	}

	/// <summary>
	/// 新增朋友列表 資料.
	/// </summary>
	public void AddFriendData( byte iIndex, FriendSaveData iData , byte iSendState, byte iGetState )
	{
		// Builds a single entry; HelpPunchCount keeps its default because no count is passed in.
		RoleFriendData tData = new RoleFriendData ();
		tData.Index = iIndex;
		tData.FriendData = iData;
		tData.SendPowerState = iSendState;
		tData.GetPowerState = iGetState;
		
		m_FriendList.Add(tData.Index, tData);

		// The role is now a friend, so it is dropped from the just-applied record.
		RemoveThisApplyData( tData.FriendData.roleId );
		
		UIFriends tUIFriends = UIs.GetUI<UIFriends>();
		if( tUIFriends != null && tUIFriends.isVisible )
		{
			tUIFriends.UpdateFriends( false );
		}
	}

	/// <summary>
	/// 移除朋友列表 資料.
	/// </summary>
	public void RemoveFriend( byte iIndex )
	{
		// Removing a key that is not present changes nothing. The UI still refreshes and UIPaging
		// is still closed.
		m_FriendList.Remove( iIndex );

		UIFriends tUIFriends = UIs.GetUI<UIFriends>();
		if( tUIFriends != null && tUIFriends.isVisible )
		{
			tUIFriends.UpdateFriends( false );
		}

		UIs.CloseUI<UIPaging>();
	}

	/// <summary>
	/// 設定好友申請列表.
	/// </summary>
	public void SetApplyList( Packet ipacket )
	{
		// Same count-then-entries layout as the friend list, but each entry has only an index byte
		// and a FriendSaveData.
		m_ApplyList.Clear();

		byte tTotalLength = ipacket.Get<byte>((byte)0); // 總列數.
		for ( int i = 0; i < tTotalLength; i++ ) 
		{
			// The index byte is read only to advance the reader; entries are stored in arrival
			// order.
			byte tIndex = ipacket.Get<byte>((byte)0);
			FriendSaveData tData = null;
			FriendSaveData.AnalysePacket( ipacket, out tData );

			m_ApplyList.Add( tData );
		}

		// 更新列表畫面.
		UIFriends tFriendsUI = UIs.GetUI<UIFriends>();
		if( tFriendsUI != null && tFriendsUI.isVisible ){

			tFriendsUI.UpdateApply();
		}

		// UIMain is notified whenever it exists, even if hidden, unlike SetFriendList, which
		// requires it to be visible.
		if( UIs.GetUI<UIMain>() != null )
			UIs.GetUI<UIMain>().ConfirmationMessage( EInterFaceKind.UIFriends );

	}

	/// <summary>
	/// 新增好友申請 資料.
	/// </summary>
	public void AddApplyData( byte iIndex, FriendSaveData iData )
	{
		// A byte is never negative, so the first test always holds. An index inside the list
		// overwrites that row; one at or past the end appends. Example: Count 3 with index 5
		// appends at position 3.
		if ( iIndex >= 0 && iIndex < m_ApplyList.Count )
		{
			m_ApplyList[ iIndex ] = iData;
		}
		else
		{
			m_ApplyList.Add( iData );
		}

		UIFriends tFriendsUI = UIs.GetUI<UIFriends>();
		if( tFriendsUI != null && tFriendsUI.isVisible ){

			tFriendsUI.UpdateApply();
		}

		if( UIs.GetUI<UIMain>() != null )
			UIs.GetUI<UIMain>().ConfirmationMessage( EInterFaceKind.UIFriends );

	}

	/// <summary>
	/// 移除好友申請 相關函式.
	/// </summary>
	public void RemoveApplyData( byte iIndex )
	{
		// An out-of-range index leaves the list unchanged but still refreshes. Removing shifts
		// every later row down by one, so positions held elsewhere for those rows change.
		if ( iIndex >= 0 && iIndex < m_ApplyList.Count )
		{
			m_ApplyList.RemoveAt( iIndex );
		}

		// 更新列表畫面.
		UIFriends tFriendsUI = UIs.GetUI<UIFriends>();
		if( tFriendsUI != null && tFriendsUI.isVisible ){

			tFriendsUI.UpdateApply();
		}

		if( UIs.GetUI<UIMain>() != null )
			UIs.GetUI<UIMain>().ConfirmationMessage( EInterFaceKind.UIFriends );
	}

	/// <summary>
	/// 設定黑名單列表.
	/// </summary>
	public void SetBlackList( Packet ipacket )
	{
		// Same layout and handling as SetApplyList, but without the UIMain notice.
		m_BlackList.Clear();

		byte tTotalLength = ipacket.Get<byte>((byte)0); // 總列數.
		for ( int i = 0; i < tTotalLength; i++ ) 
		{ 
			byte tIndex = ipacket.Get<byte>((byte)0);
			FriendSaveData tData = null;
			FriendSaveData.AnalysePacket( ipacket, out tData );
			
			m_BlackList.Add( tData );
		}

		// 更新列表畫面.
		UIFriends tFriendsUI = UIs.GetUI<UIFriends>();
		if( tFriendsUI != null && tFriendsUI.isVisible )
		{
			tFriendsUI.UpdateBlack();
		}

	}

	/// <summary>
	/// 新增黑名單 資料.
	/// </summary>
	public void AddBlackData( byte iIndex, FriendSaveData iData )
	{
		// Same replace-or-append rule as AddApplyData. The else-if test is always true when it is
		// reached.
		if ( iIndex >= 0 && iIndex < m_BlackList.Count )
		{
			m_BlackList[ iIndex ] = iData;
		}
		else if ( iIndex >= m_BlackList.Count )
		{
			m_BlackList.Add( iData );
		}

		UIFriends tFriendsUI = UIs.GetUI<UIFriends>();
		// Refreshes whenever UIFriends exists, visible or not.
		if( tFriendsUI != null  ){

			tFriendsUI.UpdateBlack();
		}
	}

	/// <summary>
	/// 刪除黑名單 資料.
	/// </summary>
	public void RemoveBlackData( byte iIndex ) 
	{
		if ( iIndex >= 0 && iIndex < m_BlackList.Count )
		{
			m_BlackList.RemoveAt( iIndex );
		}

		// 更新列表畫面.
		UIFriends tFriendsUI = UIs.GetUI<UIFriends>();
		// Refreshes whenever UIFriends exists, visible or not, even if nothing was removed.
		if( tFriendsUI != null  ){

			tFriendsUI.UpdateBlack();
		}
	}

	/// <summary>
	/// 設定推薦列表.
	/// </summary>
	public void SetRecommendList( Packet ipacket )
	{
		// The leading byte selects the case. 1 means a fresh list follows. 2 means no list follows
		// and only a message is shown. Any other value does nothing and keeps the old list.
		byte tType = ipacket.Get<byte>((byte)0);
		switch( tType )
		{
		case 1:
			Friends.Inst.m_RecommendList.Clear();
			// Unlike the apply and black lists, recommend entries carry no index byte before each
			// FriendSaveData.
			byte tTotalLength = ipacket.Get<byte>((byte)0); // 總列數.
			for ( int i = 0; i < tTotalLength; i++ ) 
			{
				FriendSaveData tData = null;
				FriendSaveData.AnalysePacket( ipacket, out tData );
				
				m_RecommendList.Add( tData );
			}

			UIFriends tUIFriends = UIs.GetUI<UIFriends>();
			if ( tUIFriends != null && tUIFriends.isVisible )
			{
				tUIFriends.UpdataRecommend();
			}

			break;

		case 2:
			// 你已添加過全部推薦玩家為好友.
			UIs.AddCenterMessage( Text.Get( 400016 ) );
			break;
		}
	}

	/// <summary>
	/// 改變送狀態
	/// </summary>
	public void ChangeSendState( uint iRoleID, EPowerSendState iSendState )
	{
		// Linear search by role ID. Only the first match is updated, and the loop then breaks.
		foreach( byte iKey in m_FriendList.Keys )
		{
			// 判斷是否角色 ID 相等.
			if( m_FriendList[ iKey ].FriendData.roleId == iRoleID )
			{
				// Only a field of the stored object changes, so the dictionary is not modified
				// during the enumeration.
				m_FriendList[ iKey ].SendPowerState = (byte)iSendState;

				UIFriends iUI  = UIs.GetUI<UIFriends>();
				if( iUI != null && iUI.isVisible )
				{
					iUI.UpdateFriends( false );
				}

				break;
			}
		}
	}

	/// <summary>
	/// 改變拿狀態.
	/// </summary>
	public void ChangeGetState( uint iRoleID, EPowerGetState iGetState )
	{
		foreach( byte iKey in m_FriendList.Keys )
		{
			// 判斷是否角色 ID 相等.
			if( m_FriendList[ iKey ].FriendData.roleId == iRoleID )
			{
				m_FriendList[ iKey ].GetPowerState = (byte)iGetState;
				UIFriends tUIFriends = UIs.GetUI<UIFriends>();
				if( tUIFriends != null && tUIFriends.isVisible )
				{
					tUIFriends.UpdateFriends( false );
				}

				break;
			}
		}
	}

	/// <summary>
	/// 判斷是否有可以送出的.
	/// </summary>
	public bool IsHaveCanSend()
	{
		foreach( byte iKey in m_FriendList.Keys )
		{
			// True as soon as any friend's send state is Not. Blacklisted friends are not excluded
			// here, unlike GetNotSendRoleID.
			if( m_FriendList[ iKey ].SendPowerState == (byte)EPowerSendState.Not )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 判斷是否有可以收取的.
	/// </summary>
	public bool IsHaveCanGet()
	{
		foreach( byte iKey in m_FriendList.Keys )
		{
			// A friend counts as receivable only when their send state is Should and the local get
			// state is still Not.
			if( m_FriendList[ iKey ].GetPowerState == (byte)EPowerGetState.Not &&
				m_FriendList[ iKey ].SendPowerState == (byte)EPowerSendState.Should )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 是否是黑名單.
	/// </summary>
	public bool IsBlack( uint roleId )
	{
		return m_BlackList.Exists( item => item.roleId == roleId );
	}
	/// <summary>
	/// 是否是黑名單. 但是回傳 Index
	/// </summary>
	public int GetBlackIndex( uint roleId )
	{
		// Returns a 0-based list position, or -1 when the ID is absent. Callers add 1 before
		// sending it.
		for( byte i=0; i < m_BlackList.Count; i++ )
		{
			if( m_BlackList[(int)i].roleId == roleId )
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// 取出所有未送體力的 ID.
	/// </summary>
	public List<uint> GetNotSendRoleID()
	{
		// Blacklisted friends are skipped; the rest are taken when their send state is Not.
		// Example: 4 friends, 1 blacklisted, 2 others with Not gives 2 IDs and m_CurSendPowerCount
		// 2.
		m_CurSendPowerCount = 0;
		
		List<uint> tList = new List<uint>();
		
		foreach( byte iKey in m_FriendList.Keys )
		{
			if( IsBlack( m_FriendList[ iKey ].FriendData.roleId ) )
			{
				// 如果是黑名單, 就不會有作用.
			}
			else
			{
				if( m_FriendList[ iKey ].SendPowerState == (byte)EPowerSendState.Not )
				{
					tList.Add( m_FriendList[ iKey ].FriendData.roleId );
				}
			}
		}
		
		m_CurSendPowerCount = tList.Count;
		// An empty result shows a centre message, but the empty list is still returned.
		if( m_CurSendPowerCount == 0 )
		{
			UIs.AddCenterMessage( Text.Get( 440002 ) );
		}
		
		return tList;
	}

	/// <summary>
	/// 取出所有可拿體力的 ID.
	/// </summary>
	public List<uint> GetNotGetRoleID()
	{
		D.Log("== GetNotGetRoleID ==");

		m_CurGetPowerCount = 0;
		
		List<uint> tList = new List<uint>();
		
		
		foreach( byte iKey in m_FriendList.Keys )
		{
			if( IsBlack( m_FriendList[ iKey ].FriendData.roleId ) )
			{
				// 如果是黑名單, 就不會有作用.
			}
			else
			{
				// Uses the same Should/Not pair as IsHaveCanGet, skipping blacklisted friends. The
				// log prints the dictionary key, not the role ID.
				if( m_FriendList[ iKey ].GetPowerState == (byte)EPowerGetState.Not &&
				    m_FriendList[ iKey ].SendPowerState == (byte)EPowerSendState.Should )
				{
					D.Log("Id = " + iKey);
					tList.Add( m_FriendList[ iKey ].FriendData.roleId );
				}
			}
		}
		
		m_CurGetPowerCount = tList.Count;
		
		D.Log("m_CurGetPowerCount = " + m_CurGetPowerCount);
		
		if( m_CurGetPowerCount == 0 )
		{
			UIs.AddCenterMessage( Text.Get( 440002 ) );
		}
		
		return tList;
	}

	/// <summary>
	/// 取出所有可以拿體力數量.
	/// </summary>
	public int GetWaitGetPowerCount()
	{
		int iNum = 0;

		foreach( byte iKey in m_FriendList.Keys )
		{
			// Same condition as IsHaveCanGet but counts matches, and it does not skip blacklisted
			// friends, so the result can exceed m_CurGetPowerCount.
			if( m_FriendList[ iKey ].SendPowerState == (byte)EPowerSendState.Should &&
			    m_FriendList[ iKey ].GetPowerState == (byte)EPowerGetState.Not )
			{
				iNum += 1;
			}
		}

		return iNum;
	}

	/// <summary>
	/// 獲取可交友數 最大值.
	/// </summary>
	public ushort GetMaxFriendCount()
	{
		// Levels above Consts.Role_LvMax use the cap level's row through the indexer, which throws
		// if that row is absent. Example: level 120 with cap 100 reads lvData[100].
		if( Role.Inst.roleData.level > Consts.Role_LvMax )
		{
			return Data.Inst.lvData[ (ushort)Consts.Role_LvMax ].m_FriendsMAX;
		}
		
		LVData tData = null;
		// Otherwise the exact level's row is used. With no row the result is 0, so
		// SendApplyFriend's count >= 0 test always refuses.
		if( Data.Inst.lvData.TryGetValue( Role.Inst.roleData.level, out tData ) == true )
		{
			return tData.m_FriendsMAX;
		}
		return 0;
	}

	/// <summary>
	/// 檢查目前可交友數 還剩幾個空間.
	/// </summary>
	public int GetFriendSpace()
	{
		int iSpaceNum = 0;
		int iMax = GetMaxFriendCount ();
		int iCur = GetCurFriendCount ();
		
		// Can go negative: a maximum of 30 with 32 friends gives -2.
		iSpaceNum = iMax - iCur;
		
		return iSpaceNum;
	}

	/// <summary>
	/// 紀錄 剛剛申請的人.
	/// </summary>
	public void RecordApplyRoleID( uint iRoleID )
	{
		// m_CurApplyData is dereferenced unconditionally, so it must be set first.
		m_CurApplyData.CloseApplyBtn();

		if( !IsHaveInRecordApply( iRoleID ) )
		{
			m_RecordApplyRoleID.Add( iRoleID );
		}
	}

	/// <summary>
	/// 是否在紀錄中( 剛剛申請的人 ）. 
	/// </summary>
	/// <returns><c>true</c>, if have in record apply was ised, <c>false</c> otherwise.</returns>
	/// <param name="iRoleID">I role I.</param>
	public bool IsHaveInRecordApply( uint iRoleID )
	{
		return m_RecordApplyRoleID.Exists( id => id == iRoleID );
	}

	/// <summary>
	/// 移除 剛剛申請的人.
	/// </summary>
	public void RemoveThisApplyData( uint iRoleID )
	{
		if( m_RecordApplyRoleID.Exists( id => id == iRoleID ) == true )
		{
			// List.Remove drops only the first occurrence, which is enough because
			// RecordApplyRoleID never adds duplicates.
			m_RecordApplyRoleID.Remove( iRoleID );
		}
	}

	/// <summary>
	/// 取得目前 交友人數.
	/// </summary>
	public int GetCurFriendCount()
	{
		return m_FriendList.Count;
	}

	/// <summary>
	/// 判斷要不要顯示 交友 UI 上的訊息提醒.
	/// </summary>
	public bool IsHaveFriends()
	{
		if( m_FriendList.Count == 0 )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 判斷要不要顯示 好友申請 UI 上的訊息提醒.
	/// </summary>
	public bool IsHaveApply()
	{
		if ( m_ApplyList.Count == 0 )
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// 取得目前 好友邀請 人數.
	/// </summary>
	public int GetFriendApplyCount()
	{
		return m_ApplyList.Count;
	}

	/// <summary>
	/// 已經是好友了嗎？( 判斷式 ）
	/// </summary>
	/// <returns><c>true</c>, if friend was ised, <c>false</c> otherwise.</returns>
	/// <param name="iRoleID">I role I.</param>
	public bool IsFriend(uint iRoleID) 
	{
		foreach( byte iKey in m_FriendList.Keys )
		{
			// 判斷是否角色 ID 相等.
			if( m_FriendList[ iKey ].FriendData.roleId == iRoleID )
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// 已經是好友了嗎？( 判斷式 ）
	/// </summary>
	/// <returns><c>true</c> if is friend the specified iFName; otherwise, <c>false</c>.</returns>
	/// <param name="iFName">I F name.</param>
	public bool IsFriend(string iFName) 
	{
		foreach( byte iKey in m_FriendList.Keys )
		{
			// 判斷是否角色名稱相等.
			if( m_FriendList[ iKey ].FriendData.name == iFName )
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// 朋友已滿？( 判斷式 )
	/// </summary>
	/// <returns><c>true</c>, if friend full was ised, <c>false</c> otherwise.</returns>
	public bool IsFriendFull()
	{
		LVData tData;
		// A missing level logs a warning and falls back to GetMaxFriendCount.
		if( !Data.Inst.lvData.TryGetValue( Role.Inst.roleData.level, out tData ) ){
			D.LogWarning( "查無此等級的LvData, 玩家等級 = " + Role.Inst.roleData.level );
			return m_FriendList.Count >= GetMaxFriendCount();
		}
		// Uses the exact level's row when it exists. The fallback above covers levels that have no
		// row.
		return m_FriendList.Count >= tData.m_FriendsMAX;
	}

	/// <summary>
	/// 取出朋友 Index.
	/// </summary>
	public byte GetFriendIndex( uint iRoleID )
	{
		foreach( byte iKey in m_FriendList.Keys )
		{
			// 判斷是否角色 ID 相等.
			if( m_FriendList[ iKey ].FriendData.roleId == iRoleID )
			{
				return iKey;
			}
		}

		// Returns 0 when no friend has this role ID.
		return 0;
	}

	/// <summary>
	/// 取得好友邀請訊息.
	/// </summary>
	public FriendSaveData GetApplyData( byte iIndex )
	{
		// A position outside m_ApplyList throws ArgumentOutOfRangeException; GetApplyRoleId,
		// GetRecommendData and GetBlackData index their lists the same way.
		return m_ApplyList[ iIndex ];
	}

	/// <summary>
	/// 取得好友邀請 角色 ID.
	/// </summary>
	public uint GetApplyRoleId( byte iIndex )
	{
		return m_ApplyList[iIndex].roleId;
	}

	/// <summary>
	/// 取得朋友訊息.
	/// </summary>
	public RoleFriendData GetFriendData( byte iIndex )
	{
		// Returns null rather than throwing when the key is missing.
		return m_FriendList.ContainsKey( iIndex ) ? m_FriendList[ iIndex ] : null;
	}

	/// <summary>
	/// 取得朋友訊息 給最好朋友用的.
	/// </summary>
	public FriendSaveData GetFriendBestData( byte iIndex )
	{
		return m_FriendList.ContainsKey( iIndex ) ? m_FriendList[ iIndex ].FriendData : null;
	}

	/// <summary>
	/// 取得推薦訊息.
	/// </summary>
	public FriendSaveData GetRecommendData( byte iIndex )
	{
		return m_RecommendList[ iIndex ];
	}

	/// <summary>
	/// 取得黑名單訊息.
	/// </summary>
	public FriendSaveData GetBlackData( byte iIndex )
	{
		return m_BlackList[ iIndex ];
	}

	/// <summary>
	/// 送出查詢目標能力看板.
	/// </summary>
	public void SendGetDetailInfo( uint iRoleID, EOpeningUI iOpeningUI, ETeamKind iTeamKind = ETeamKind.Non, bool iOnlyShowTeam = false )
	{
		// Querying yourself returns without sending anything.
		if( Role.Inst.roleId == iRoleID ) { return; }

		// A Non team kind becomes Stage, so the server always receives a concrete kind.
		if( iTeamKind == ETeamKind.Non ) { iTeamKind = ETeamKind.Stage; }

		m_CurOpeningUI = iOpeningUI;
		m_CurTeamKind = iTeamKind;
		m_IsOnlyShowTeam = iOnlyShowTeam;

		Packet packet = new Packet();
		// Payload: the role ID, then the team kind as one byte.
		packet.Add( iRoleID );
		packet.Add( (byte)m_CurTeamKind );
		ClientSocket.Send( (byte)EPacketProtocolFunction.Friend, (byte)EPacketProtocolIndex.Friend_GetPlayerDetailInfo, packet, true , true);
	}

	public void GetPlayerDetailInfo( PlayerDetailInfo iData )
	{
		// Stores the response, decides guild membership from GuildName, then always opens
		// UIPaging.
		m_TmpPlayerDetailInfo = iData;

		if( !string.IsNullOrEmpty( m_TmpPlayerDetailInfo.GuildName ) ){

			m_IsThisGuyHaveGuild = true;

			// 來源是 GuildMember, 但是目前只知道公會名稱.
			// 所以這邊改從公會裡面去抓相對應名稱的資料.
			m_ClickGuyGuildData = GetThisGuyGuildData( m_TmpPlayerDetailInfo.GuildName );

		}else{
			
			m_IsThisGuyHaveGuild = false;
		}

		// 依照指定開啟介面.
		UIs.OpenUI<UIPaging>();
	}

	/// <summary>
	/// 取得指定玩家的 公會資料.
	/// </summary>
	public ClickGuyGuildData GetThisGuyGuildData( string iGuildName )
	{
		ClickGuyGuildData tData = new ClickGuyGuildData();

		// Returns the first server guild whose name matches, with its dictionary key and GuildID.
		// With no match the result is a new ClickGuyGuildData with default fields.
		foreach( ushort iKey in Society.Inst.m_ServerGuilds.Keys ){

			if( Society.Inst.m_ServerGuilds[iKey].GuildName == iGuildName ){

				tData.m_Index = iKey;
				tData.m_Id = Society.Inst.m_ServerGuilds[iKey].GuildID;

				return tData;
			}
		}

		return tData;
	}

	/// <summary>
	/// 取得朋友資料
	/// </summary>
	public FriendSaveData GetFriendData( uint iRoleId )
	{
		FriendSaveData tSaveData = new FriendSaveData();
		
		// There is no break, so when several friends share the ID the last one enumerated wins.
		// With no match a new, empty FriendSaveData is returned.
		foreach( KeyValuePair<byte, RoleFriendData> KV in m_FriendList ){
			
			if( KV.Value.FriendData.roleId == iRoleId ){

				tSaveData = KV.Value.FriendData;

			}
		}

		return tSaveData;
	}
}
