/// <summary>
/// Byte values from None at zero to ArrowDialog at five; Max is six.
/// </summary>
public enum ERGuideKind : byte
{
	None,
	LGirlDialog,
	MGirlDialog,
	ArrowPingPong,
	ArrowLoop,
	ArrowDialog,
	Max
}
