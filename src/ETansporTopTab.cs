/// <summary>
/// Tab values from CanAccept, zero and default, through Other at seven, consecutive.
/// </summary>
public enum ETansporTopTab
{
	CanAccept,
	Tansporting,
	TansportFinish,
	CanRobbery,
	CanRevenge,
	Robberying,
	RobberyFinish,
	Other
}
