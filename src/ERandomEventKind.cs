/// <summary>
/// Byte values: None zero, AddItem one, TimeStop two, NoneEffect three.
/// </summary>
public enum ERandomEventKind : byte
{
	None,
	AddItem,
	TimeStop,
	NoneEffect
}
