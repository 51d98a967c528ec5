/*
 * Keeps chat voice messages: one recorded clip waiting to be sent, and the clips received for each
 * chat message ID. Hold stores the recording, IsHoldDataLegal checks it, and EncodePacket writes
 * it and drops it, so each clip goes out once. DecodePacket reads a chat ID and its packets into
 * the dictionary, and GetVoiceData looks them up.
 */
using System;
using System.Collections.Generic;
using DaikonForge.VoIP;

/// <summary>
/// 語音訊息: 錄好待送的一段, 以及依聊天訊息ID收到的各段.
/// 封包中的一段 = ushort 包數, 每包 ulong Index, int Frequency, ushort 長度 + 資料
/// </summary>
public class TVoiceRecordingData : Singleton<TVoiceRecordingData>
{
	/// <summary>播放時每包佔一個 0.02 秒的 FixedUpdate</summary>
	private const float SECONDS_PER_PACKET = 0.02f;

	private List<VoicePacketWrapper> m_HoldData;

	private Dictionary<uint, List<VoicePacketWrapper>> m_VoiceData = new Dictionary<uint, List<VoicePacketWrapper>>();

	/// <summary>保留剛錄好的語音, 等待送出</summary>
	public void Hold(List<VoicePacketWrapper> iData)
	{
		m_HoldData = iData;
	}

	public bool IsHoldDataLegal()
	{
		// The packet count is written as a ushort, so more than 65535 packets cannot be sent.
		// EncodePacket expects this check to have passed first.
		return m_HoldData != null && m_HoldData.Count > 0 && m_HoldData.Count <= ushort.MaxValue;
	}

	public void EncodePacket(ref Packet ioPacket)
	{
		ioPacket.Add((ushort)m_HoldData.Count);
		for (int i = 0; i < m_HoldData.Count; i++)
		{
			// A packet with no raw data is written with length 0 and no bytes, so the reader still
			// finds the next packet's Index right after it.
			byte[] raw = m_HoldData[i].RawData ?? new byte[0];
			ioPacket.Add(m_HoldData[i].Index);
			ioPacket.Add(m_HoldData[i].Frequency);
			ioPacket.Add((ushort)raw.Length);
			ioPacket.Add(raw, 0, raw.Length);
		}
		// Clearing the hold means sending again needs a new Hold.
		m_HoldData = null;
	}

	/// <summary>讀出一則語音訊息(訊息ID與語音), 存下並傳回訊息ID</summary>
	public uint DecodePacket(EChannel iChannel, ref Packet ioPacket)
	{
		uint chatId = ioPacket.Get<uint>();
		ushort count = ioPacket.Get<ushort>();
		List<VoicePacketWrapper> data = new List<VoicePacketWrapper>(count);
		for (int i = 0; i < count; i++)
		{
			ulong index = ioPacket.Get<ulong>();
			int frequency = ioPacket.Get<int>();
			ushort length = ioPacket.Get<ushort>();
			data.Add(new VoicePacketWrapper(index, frequency, ioPacket.GetBytes(length)));
		}
		// A chat ID that arrives again replaces its earlier audio.
		m_VoiceData[chatId] = data;
		return chatId;
	}

	/// <summary>沒有收過時為 null</summary>
	public List<VoicePacketWrapper> GetVoiceData(uint iChatId)
	{
		List<VoicePacketWrapper> data;
		return m_VoiceData.TryGetValue(iChatId, out data) ? data : null;
	}

	/// <summary>iCount 包語音的秒數</summary>
	public float GetDataSecond(ushort iCount)
	{
		// For example, 100 packets give 2 seconds.
		return iCount * SECONDS_PER_PACKET;
	}
}
