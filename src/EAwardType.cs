/// <summary>
/// Kinds of the daily award the server reports.
/// </summary>
public enum EAwardType : byte
{
	Optional,
	Random,
	Continue
}
