/*
 * Keeps the mail list. SendGetMail requests the list and records whether to open the window.
 * SetMail replaces the whole list from the reply and opens the window once if asked.
 * GetChangeStateProtocol applies a state change or a deletion by mail id. The open flag is cleared
 * after use, so a later list reply without a new request does not reopen the window.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 信件. 30-1 取信件列表(回應: 筆數 ushort + MailData 依欄位順序),
/// 30-2 更新狀態 / 30-3 刪除 (回應: 結果 byte(1 成功), 信件ID int, 30-2 另有新狀態 byte)
/// </summary>
public class Letter : Singleton<Letter>
{
	public List<MailData> m_MailList = new List<MailData>();

	/// <summary>收到列表後是否開啟信件介面</summary>
	private bool m_IsOpenUI = false;

	public void SendGetMail(bool iOpenUI = true)
	{
		m_IsOpenUI = iOpenUI;
		ClientSocket.Send(30, 1, new Packet());
	}

	public void SetMail(Packet iPacket)
	{
		m_MailList.Clear();
		ushort count = iPacket.Get<ushort>();
		for (int i = 0; i < count; i++)
			m_MailList.Add(iPacket.Get<MailData>(new MailData()));

		if (m_IsOpenUI)
		{
			m_IsOpenUI = false;
			UIs.OpenUI<UILetter>();
		}
	}

	/// <summary>iIsChangeState: true 更新狀態, false 刪除</summary>
	public void GetChangeStateProtocol(Packet iPacket, bool iIsChangeState)
	{
		byte result = iPacket.Get<byte>();
		if (result != 1)
		{
			D.Log("mail update failed " + result);
			return;
		}
		int id = iPacket.Get<int>();
		// An unknown id gives -1 and changes nothing, but for a state change the state byte is
		// still read.
		int index = m_MailList.FindIndex(mail => mail.Id == id);
		if (iIsChangeState)
		{
			EMailState state = iPacket.Get<EMailState>();
			if (index >= 0)
				m_MailList[index].State = state;
		}
		else if (index >= 0)
			m_MailList.RemoveAt(index);
	}

	public byte GetUnreadLetterCount()
	{
		// Counts mail that is unread and not Invisible.
		return (byte)m_MailList.FindAll(mail => !mail.IsRead && mail.State != EMailState.Invisible).Count;
	}
}
