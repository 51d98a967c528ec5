/*
 * Keeps the drink-wine best scores and asks the server for that activity's score list.
 */
using System;
using SPacket;

//------------------- 賽酒 -------------------
public class UIActivity_DrinkWineData
{
	/// <summary>
	/// 連打最高分記錄
	/// </summary>
	public uint m_ComboRecord;

	/// <summary>
	/// 最高分記錄
	/// </summary>
	public uint m_MaxHeightScore;

	private TimeSpan m_TimeSpan;

	/// <summary>
	/// Takes the best score and combo from outside and overwrites both records.
	/// </summary>
	public void Init(uint iScore , uint iCombo)
	{
		m_MaxHeightScore = iScore;
		m_ComboRecord = iCombo;
	}

	public void GetPinJinData()
	{
		Packet packet = Packet.GetTemp();
        // The request body holds only the drink-wine activity's Id, narrowed to ushort.
        packet.Add((ushort)Singleton<Data>.Inst.m_DactivityData[(byte)PackageID.DrinkWine].Id);
        ClientSocket.Send((byte)PackageID.Active, (byte)Active.GetActiveScoreList, packet);
    }
}
