/// <summary>
/// Byte values: TopOrLeft zero, Center one, BottonOrRight two.
/// </summary>
public enum EPivot : byte
{
	TopOrLeft,
	Center,
	BottonOrRight
}
