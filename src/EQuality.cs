/// <summary>
/// Byte values: None zero, then Low, Medium and High as one to three.
/// </summary>
public enum EQuality : byte
{
	None,
	Low,
	Medium,
	High
}
