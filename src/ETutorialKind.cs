/// <summary>
/// Byte kinds from Battle at one through Reward at five; zero names no member.
/// </summary>
public enum ETutorialKind : byte
{
	Battle = 1,
	Social,
	Item,
	Manage,
	Reward
}
