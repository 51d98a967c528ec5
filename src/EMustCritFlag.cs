/// <summary>
/// Crit conditions None through WhenInterInjury take consecutive values zero to five.
/// </summary>
public enum EMustCritFlag
{
	None,
	WhenDizzy,
	WhenWeak,
	WhenCrazy,
	WhenImprison,
	WhenInterInjury
}
