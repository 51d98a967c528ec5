/*
 * Plain fields for one friend-list row: index, save data, states.
 */
using System;

/// <summary>好友列表的一列</summary>
public class RoleFriendData
{
	public byte Index;

	public FriendSaveData FriendData;

	public byte SendPowerState;

	public byte GetPowerState;

	public byte HelpPunchCount;
}
