/// <summary>
/// Byte values UI zero, TownUI one, WaitUI two; UI is the default.
/// </summary>
public enum EOpenUI : byte
{
	UI,
	TownUI,
	WaitUI
}
