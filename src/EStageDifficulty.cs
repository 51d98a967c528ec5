/// <summary>
/// Byte values: None zero, Normal one, Nightmare two, Hell three.
/// </summary>
public enum EStageDifficulty : byte
{
	None,
	Normal,
	Nightmare,
	Hell
}
