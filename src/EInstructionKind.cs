/// <summary>
/// Pages of the UITutorial help screen opened from the forge screens.
/// </summary>
public enum EInstructionKind : byte
{
	Blacksmith,
	Gem,
}
