/// <summary>
/// Expedition difficulty sent with a raid; Non means none chosen.
/// </summary>
public enum EExpedition_Difficult : byte
{
	Non,
	Easy,
	Difficult
}
