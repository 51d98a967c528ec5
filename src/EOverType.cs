/// <summary>
/// Three values: Non is zero and default, OutBorder one, TimeUp two.
/// </summary>
public enum EOverType
{
	Non,
	OutBorder,
	TimeUp
}
