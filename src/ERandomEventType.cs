/// <summary>
/// Starts at two; Boss aliases DailyLimited at two, Zaku aliases TimeTrigger at four.
/// </summary>
public enum ERandomEventType
{
	DailyLimited = 2,
	ChanceTrigger,
	TimeTrigger,
	Boss = DailyLimited,
	Zaku = TimeTrigger,
}
