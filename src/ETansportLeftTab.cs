/// <summary>
/// Transport is zero and the default; Robbery is one, NameList two.
/// </summary>
public enum ETansportLeftTab
{
	Transport,
	Robbery,
	NameList
}
