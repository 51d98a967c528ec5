/// <summary>
/// Non is zero and default; SuccessNotGain one, Fail two, GainEnd three.
/// </summary>
public enum ETransportState
{
	Non,
	SuccessNotGain,
	Fail,
	GainEnd
}
