namespace SPacket
{
	/// <summary>
	/// 活動 (主協定 22) 的子協定
	/// </summary>
	public enum Active : byte
	{
		GetActiveScoreList = 16,
	}
}
