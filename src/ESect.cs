/// <summary>
/// Byte sects from None at zero through Other at six; Max is seven.
/// </summary>
public enum ESect : byte
{

	None,
	ShingTianMen,
	FengYunGu,
	WuJiYiGung,
	DuLungJiau,
	ShiuanJianMen,
	Other,
	Max
}
