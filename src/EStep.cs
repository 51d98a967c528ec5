/// <summary>
/// Non is zero and default; TransportInfo, Ready and EditTeam are one to three.
/// </summary>
public enum EStep
{
	Non,
	TransportInfo,
	Ready,
	EditTeam
}
