/// <summary>
/// The version check's results under their older names; RMS.VersionState holds an EVersionState.
/// </summary>
public static class ECheckVersionState
{
	public const EVersionState None = EVersionState.Normal;
}
