/// <summary>
/// Byte values: None zero, Good one, Bad two.
/// </summary>
public enum EStatusGood : byte
{
	None,
	Good,
	Bad
}
