/// <summary>
/// What a sophisticate (refine) is paid with.
/// </summary>
public enum ESophisticated
{
	iGen,
	iItem,
	iCash
}
