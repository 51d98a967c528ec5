/// <summary>
/// Byte values CanMove one and CannotMove two; zero names no member.
/// </summary>
public enum ESpellingMove : byte
{
	CanMove = 1,
	CannotMove
}
