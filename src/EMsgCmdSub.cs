/// <summary>
/// 太鼓 (主協定 22) 的子協定
/// </summary>
public enum EMsgCmdSub : byte
{
	GetUseDanPlayerData = 22,
	GetReceiveDanData = 24,
}
