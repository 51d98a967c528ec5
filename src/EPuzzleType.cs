/// <summary>
/// Small is one and Big two, so zero names no member.
/// </summary>
public enum EPuzzleType : byte
{
	Small = 1,
	Big
}
