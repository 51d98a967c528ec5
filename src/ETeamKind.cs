/// <summary>
/// Byte values: Non zero, Stage one, then the three PVP kinds two to four.
/// </summary>
public enum ETeamKind : byte
{
	Non,
	Stage,
	PVPpThree,
	PVPSix,
	PVPNine
}
