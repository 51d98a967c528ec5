/// <summary>
/// Role level at which each forge screen opens; RedDotMessage hides their red dots below it.
/// The levels are the ones the screens' CanOpenUI checks.
/// </summary>
public enum UINum : ushort
{
	UI_GemMosaic = 18,
	UI_Blacksmith = 22,
	UI_Enchants = 30,
}
