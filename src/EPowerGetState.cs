/// <summary>
/// Not aliases NotGet at zero; WaitGet is one, GetEnd two.
/// </summary>
public enum EPowerGetState : byte
{
	NotGet,
	WaitGet,
	GetEnd,
	Not = NotGet
}
