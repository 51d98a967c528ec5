/// <summary>
/// What a sophisticate (refine) is paid with.
/// </summary>
public enum ESophisticated
{
	iItem,
	iCash,
	iGen
}
