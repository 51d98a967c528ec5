/*
 * Holds counters, the assistant name and per-friend assist cooldowns in one singleton, and Reset
 * empties them all. Friend lookups go to Friends, and the invite answer is sent as a packet.
 */
using System;
using System.Collections.Generic;

/// <summary>社交的零星狀態: 邀請數、禮券、助戰冷卻、邀請入關</summary>
public class Social : Singleton<Social>
{
	/// <summary>新的好友邀請數</summary>
	public byte newInviteCount = 0;

	/// <summary>禮券送出數量</summary>
	public byte sendGiftCount = 0;

	/// <summary>關卡中的助戰者名稱</summary>
	public string assistantName = string.Empty;

	/// <summary>好友索引 → 可再次助戰的時間</summary>
	public Dictionary<byte, DateTime> m_FriendAssistCD = new Dictionary<byte, DateTime>();

	public void Reset()
	{
		newInviteCount = 0;
		sendGiftCount = 0;
		assistantName = string.Empty;
		m_FriendAssistCD.Clear();
	}

	/// <summary>非好友時為0</summary>
	public byte GetFriendIndex(uint iRoleId)
	{
		return Singleton<Friends>.Inst.GetFriendIndex(iRoleId);
	}

	public void SetFriendAssistCD(byte iFriendIndex, ushort iSeconds)
	{
		// The cooldown ends at server time plus the given seconds; a new value for the same friend
		// replaces the old one.
		m_FriendAssistCD[iFriendIndex] = Singleton<Role>.Inst.serverDateTime.AddSeconds(iSeconds);
	}

	/// <summary>10-20 好友邀請入關的回覆: 接受 byte(1 接受, 0 拒絕), 邀請者ID uint</summary>
	public void InviteCheckCallback(UICheckBox.ECheckResult iResult, object iParam, bool iExtraCheck)
	{
		// The dialog closes even when no friend is attached, and in that case nothing is sent.
		UIs.CloseUI<UICheckBox>();
		FriendSaveData friend = iParam as FriendSaveData;
		if (friend == null)
			return;
		Packet packet = new Packet();
		// Any result other than True is sent as a refusal.
		packet.Add((byte)(iResult == UICheckBox.ECheckResult.True ? 1 : 0));
		packet.Add(friend.roleId);
		ClientSocket.Send(10, 20, packet);
	}
}
