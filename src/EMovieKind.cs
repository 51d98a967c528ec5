/// <summary>
/// Byte-backed movie kinds; Sprite_Texture2 is 5, declared after All at 4.
/// </summary>
public enum EMovieKind : byte
{
	None,
	Sprite_Texture1,
	Label_Normal,
	Label_Calligraphy,
	All,
	Sprite_Texture2
}
