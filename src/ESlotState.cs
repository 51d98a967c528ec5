/// <summary>
/// Empty is zero and the default; Lock is one, ImIn two.
/// </summary>
public enum ESlotState
{
	Empty,
	Lock,
	ImIn
}
