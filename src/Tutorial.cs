/// <summary>
/// 說明介面 (UITutorial) 的頁面
/// </summary>
public enum Tutorial : byte
{
	DRExplain,
}
