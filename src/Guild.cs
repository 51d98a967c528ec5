/// <summary>
/// 幫會 (主協定 21) 的子協定
/// </summary>
public enum Guild : byte
{
	AgreeApply = 3,
	DenyApply = 4,
	EditAnnce = 6,
	EditInfo = 7,
	SendMessageBoard = 33,
}
