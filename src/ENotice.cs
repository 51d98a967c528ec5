/// <summary>
/// 通知 (主協定 40) 的子協定
/// </summary>
public enum ENotice : byte
{
	SystemOpenCompleteNotice = 1,
}
