/// <summary>
/// Values one to seven, then ShingTianMen resumes at ten through Other at fifteen; MAX is sixteen.
/// </summary>
public enum EResistFlag
{
	Male = 1,
	Female,
	Attack,
	Defend,
	Support,
	External,
	Internal,
	ShingTianMen = 10,
	FengYunGu,
	WuJiYiGung,
	DuLungJiau,
	ShiuanJianMen,
	Other,
	MAX = 16
}
