/// <summary>
/// Working is zero, so a default-initialized value reads Working, not Idle.
/// </summary>
public enum EWorldMapMgrStatusType
{
    Working,
    Idle
}
