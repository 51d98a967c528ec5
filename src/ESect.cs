public enum ESect : byte
{

	/// <summary>
	/// Values start at 1, so default(ESect) is an unnamed 0; Max is 7.
	/// </summary>
	ShingTianMen = 1,
	FengYunGu,
	WuJiYiGung,
	DuLungJiau,
	ShiuanJianMen,
	Other,
	Max
}
