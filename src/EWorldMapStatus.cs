/// <summary>
/// States of the world map.
/// </summary>
public enum EWorldMapStatus
{
	EXIT_WORLD
}
