/// <summary>
/// Difficulty of the current puzzle.
/// </summary>
public enum EStagePuzzleLevel : byte
{
	Normal
}
