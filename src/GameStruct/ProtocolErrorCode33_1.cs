namespace GameStruct
{
	/// <summary>
	/// 協定 [33, 1] (進入世界王戰鬥) 的結果碼
	/// </summary>
	public class ProtocolErrorCode33_1
	{
		public enum ECode : byte
		{
			Success = 1,
			SystemAlready,
			SystemFail,
			OneCombatNotAll,
		}
	}
}
