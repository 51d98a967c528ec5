/// <summary>
/// Byte colors from White at zero to Red at five; Max is six.
/// </summary>
public enum ERankColor : byte
{
	White,
	Green,
	Blue,
	Purple,
	Gold,
	Red,
	Max
}
