/*
 * Holds one chat message as plain public fields: its channel, a timestamp split into one byte per
 * part, the receiver and the speaker with their display details, and the text, voice or item the
 * message carries.
 */
using System;

/// <summary>一則聊天訊息</summary>
public class ChatData
{
	public EChannel channel;

	public uint RoleChatId;

	public byte RoleChat_Year;

	public byte RoleChat_mon;

	public byte RoleChat_Day;

	public byte RoleChat_Hour;

	public byte RoleChat_Min;

	public byte RoleChat_Sec;

	/// <summary>私訊的收訊者</summary>
	public uint RecRoleId;

	public byte RecRoleVIPFrame;

	/// <summary>發言者</summary>
	public uint TalkRoleId;

	public byte TalkRoleIcon;

	public byte TalkRoleVIPFrame;

	public ushort TalkRoleLv;

	public byte TalkRoleVIP;

	/// <summary>
	/// These strings start empty rather than null, so a message whose text fields were never set
	/// still reads as blank.
	/// </summary>
	public string TalkRoleName = string.Empty;

	/// <summary>1 文字, 2 語音</summary>
	public byte RoleMessageType;

	public string RoleMessage = string.Empty;

	/// <summary>系統訊息的字串ID</summary>
	public uint StringID;

	/// <summary>訊息附帶的物品</summary>
	public ItemSaveData RoleitemSaveData;

	public string VoiceSec = string.Empty;

	public ushort RoleChat_VoiceId;
}
