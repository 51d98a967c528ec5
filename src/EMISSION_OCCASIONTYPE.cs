/// <summary>
/// What a mission message reports.
/// </summary>
public enum EMISSION_OCCASIONTYPE : byte
{
	MISSION_ARENAREWARD,
	MISSION_ARENAFAIL,
}
