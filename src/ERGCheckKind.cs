/// <summary>
/// Byte values RGC_None zero to RGC_Max six; TriggerByMission comes after RGC_Max, at seven.
/// </summary>
public enum ERGCheckKind : byte
{
	RGC_None,
	RGC_Battle,
	RGC_UI,
	RGC_Flag,
	RGC_Hero,
	RGC_Level,
	RGC_Max,
	TriggerByMission,
}
