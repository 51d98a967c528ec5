/*
 * Keeps the chat channels' messages and their unread counts. AddMessage puts each message on its
 * channel's list, counts it as unread when the chat window isn't showing that channel, and
 * refreshes the window when it exists. Whispers are kept in full and filtered into whisperMessage
 * for the selected partner by WhisperMessage. GetHistory replaces a channel with fetched history.
 * Chat_SystemMsg and Chat_GuildMsg build local notices stamped with the server time.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 聊天訊息: 各頻道保留最近 Consts.Role_ChatMessage_Max 則, 並記錄未讀數量
/// </summary>
public class Chat : Singleton<Chat>
{
	public List<ChatData> systemMessage = new List<ChatData>();
	public List<ChatData> worldMessage = new List<ChatData>();
	public List<ChatData> guildMessage = new List<ChatData>();
	/// <summary>目前私訊對象的訊息, 由 WhisperMessage 從全部私訊篩出</summary>
	public List<ChatData> whisperMessage = new List<ChatData>();
	/// <summary>
	/// Every whisper regardless of partner; whisperMessage is the filtered view of it.
	/// </summary>
	private List<ChatData> m_AllWhisperMessage = new List<ChatData>();
	/// <summary>
	/// 0 means no partner is selected, and new whispers then go only into the full list.
	/// </summary>
	private uint m_WhisperRoleId;

	/// <summary>
	/// Counts saturate at 255 through Increase instead of wrapping.
	/// </summary>
	public byte systemMessageCount;
	public byte worldMessageCount;
	public byte guildMessageCount;
	public byte whisperMessageCount;

	/// <summary>9-12 查到的歷史訊息</summary>
	public List<ChatData> m_HistoryMsgList = new List<ChatData>();

	public bool m_IsVoicePlaying = false;

	public void Reset()
	{
		systemMessage.Clear();
		worldMessage.Clear();
		guildMessage.Clear();
		whisperMessage.Clear();
		m_AllWhisperMessage.Clear();
		m_HistoryMsgList.Clear();
		m_WhisperRoleId = 0;
		systemMessageCount = 0;
		worldMessageCount = 0;
		guildMessageCount = 0;
		whisperMessageCount = 0;
		m_IsVoicePlaying = false;
	}

	private static void Append(List<ChatData> iList, ChatData iData)
	{
		iList.Add(iData);
		// Drops the oldest from the front until the cap is met, keeping the newest messages.
		while (iList.Count > Consts.Role_ChatMessage_Max)
			iList.RemoveAt(0);
	}

	private static byte Increase(byte iCount)
	{
		// 254 becomes 255, and 255 stays 255.
		return iCount < byte.MaxValue ? (byte)(iCount + 1) : iCount;
	}

	private bool IsWhisperWith(ChatData iData, uint iRoleId)
	{
		return iData.TalkRoleId == iRoleId || iData.RecRoleId == iRoleId;
	}

	public void AddMessage(ChatData iData)
	{
		UIChat ui = UIs.GetUI<UIChat>();
		bool showing = ui != null && UIs.Visible<UIChat>();
		switch (iData.channel)
		{
			case EChannel.System:
				Append(systemMessage, iData);
				// Counted as unread unless the window is showing this same channel.
				if (!showing || ui.m_ChannelType != EChannel.System)
					systemMessageCount = Increase(systemMessageCount);
				break;
			case EChannel.World:
				Append(worldMessage, iData);
				if (!showing || ui.m_ChannelType != EChannel.World)
					worldMessageCount = Increase(worldMessageCount);
				if (ui != null)
					ui.UpDateMain_WorldChat(iData);
				break;
			case EChannel.Guild:
				Append(guildMessage, iData);
				if (!showing || ui.m_ChannelType != EChannel.Guild)
					guildMessageCount = Increase(guildMessageCount);
				break;
			case EChannel.Whisper:
				Append(m_AllWhisperMessage, iData);
				if (m_WhisperRoleId != 0 && IsWhisperWith(iData, m_WhisperRoleId))
					Append(whisperMessage, iData);
				// When the UI exists it keeps its own whisper tallies. Without it, only whispers
				// from others raise the count, so the player's own sent whispers aren't unread.
				if (ui != null)
				{
					ui.UpdateWhisperMsgCount(iData);
					ui.UpDateWhisperListTag(iData.TalkRoleId);
					ui.UpdateWhisperCount(iData);
					ui.WhisperCount();
				}
				else if (iData.TalkRoleId != Singleton<Role>.Inst.roleId)
					whisperMessageCount = Increase(whisperMessageCount);
				break;
			default:
				// Unknown channels store nothing and skip the UI refresh.
				return;
		}

		if (ui == null)
			return;
		if (showing)
			ui.UpdateChannel();
		ui.InitTagCount();
		ui.UpDateTag();
		ui.UpDateAllMaxTag();
	}

	/// <summary>歷史訊息(m_HistoryMsgList)取代該頻道的訊息</summary>
	public void GetHistory(ChatData iData)
	{
		List<ChatData> list;
		switch (iData.channel)
		{
			case EChannel.System: list = systemMessage; break;
			case EChannel.World: list = worldMessage; break;
			case EChannel.Guild: list = guildMessage; break;
			case EChannel.Whisper:
				for (int i = 0; i < m_HistoryMsgList.Count; i++)
				{
					// Skips entries already held, so history fetched again isn't duplicated in the
					// full list.
					if (!m_AllWhisperMessage.Contains(m_HistoryMsgList[i]))
						Append(m_AllWhisperMessage, m_HistoryMsgList[i]);
				}
				list = whisperMessage;
				break;
			default: return;
		}
		// The channel is replaced wholesale by the history, capped through Append to the newest
		// entries.
		list.Clear();
		for (int i = 0; i < m_HistoryMsgList.Count; i++)
			Append(list, m_HistoryMsgList[i]);

		UIChat ui = UIs.GetUI<UIChat>();
		if (ui != null && UIs.Visible<UIChat>())
		{
			ui.UpdateChannel();
			ui.LabMsgTip_SetActive();
		}
	}

	/// <summary>篩出與 iRoleId 的私訊</summary>
	public void WhisperMessage(uint iRoleId)
	{
		m_WhisperRoleId = iRoleId;
		whisperMessage.Clear();
		for (int i = 0; i < m_AllWhisperMessage.Count; i++)
		{
			if (IsWhisperWith(m_AllWhisperMessage[i], iRoleId))
				whisperMessage.Add(m_AllWhisperMessage[i]);
		}
	}

	/// <summary>讀過某人的私訊, 自未讀總數扣除</summary>
	public void GetNewWehisperCount(byte iCount)
	{
		// Clamps at 0: 3 minus 5 gives 0 instead of wrapping to 254.
		whisperMessageCount = whisperMessageCount > iCount ? (byte)(whisperMessageCount - iCount) : (byte)0;
	}

	/// <summary>頻道按鈕未選取時的圖名帶 "_A"</summary>
	public bool IsSpriteName(string iName)
	{
		return !string.IsNullOrEmpty(iName) && iName.EndsWith("_A");
	}

	private ChatData NewMessage(EChannel iChannel, string iMessage)
	{
		ChatData data = new ChatData();
		DateTime now = Singleton<Role>.Inst.serverDateTime;
		data.channel = iChannel;
		// Two-digit year, the remainder of the year divided by 100.
		data.RoleChat_Year = (byte)(now.Year % 100);
		data.RoleChat_mon = (byte)now.Month;
		data.RoleChat_Day = (byte)now.Day;
		data.RoleChat_Hour = (byte)now.Hour;
		data.RoleChat_Min = (byte)now.Minute;
		data.RoleChat_Sec = (byte)now.Second;
		data.RoleMessageType = 1;
		data.RoleMessage = iMessage;
		return data;
	}

	/// <summary>系統頻道提示</summary>
	public void Chat_SystemMsg(string iMessage)
	{
		AddMessage(NewMessage(EChannel.System, iMessage));
	}

	/// <summary>公會頻道提示</summary>
	public void Chat_GuildMsg(string iMessage)
	{
		AddMessage(NewMessage(EChannel.Guild, iMessage));
	}
}
