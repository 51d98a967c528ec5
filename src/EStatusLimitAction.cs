/// <summary>
/// Charge aliases Crazy at two; None is zero and Imprison three.
/// </summary>
public enum EStatusLimitAction
{
	None,
	Taunt,
	Crazy,
	Imprison,
	Charge = Crazy
}
