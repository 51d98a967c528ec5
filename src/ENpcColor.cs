/// <summary>
/// Byte-backed colors white, purple, gold and red, numbered zero to three.
/// </summary>
public enum ENpcColor : byte
{
	white,
	purple,
	gold,
	red
}
