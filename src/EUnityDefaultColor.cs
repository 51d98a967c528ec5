/// <summary>
/// Byte color names in alphabetical order; capitalized Cyan, Red and Yellow alias the lowercase
/// members.
/// </summary>
public enum EUnityDefaultColor : byte
{
	black,
	blue,
	clear,
	cyan,
	gray,
	green,
	grey,
	magenta,
	red,
	white,
	yellow,
	Cyan = cyan, Red = red, Yellow = yellow
}
