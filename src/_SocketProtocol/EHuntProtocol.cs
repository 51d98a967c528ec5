namespace _SocketProtocol
{
	/// <summary>
	/// 奪寶 (主協定 6): 再搶一次的子協定與成功結果碼
	/// </summary>
	public enum EHuntProtocol : byte
	{
		ReHuntTarget_s_Success = 1,
		ReHuntTarget_s = 54,
	}
}
