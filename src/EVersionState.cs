/// <summary>
/// Normal is zero and the default; the six error states are one to six.
/// </summary>
public enum EVersionState
{
	Normal,
	GameVersionError,
	FTPCheckError,
	LoadCheckError,
	LoadDataError,
	SaveDataError,
	NetworkError
}
