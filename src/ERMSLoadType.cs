/// <summary>
/// RMSGlobal.LoadType under its older names: Local loads through Resources.
/// </summary>
public static class ERMSLoadType
{
	public const ELoadType Local = ELoadType.Resource;
}
