/// <summary>
/// Normal, Hard and Hero are zero to two, Max three; Common aliases Normal.
/// </summary>
public enum EPuzzleLevel : byte
{
	Normal,
	Hard,
	Hero,
	Max,
	Common = Normal
}
