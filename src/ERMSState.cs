/// <summary>
/// Byte states from None at zero through Error at six, consecutive.
/// </summary>
public enum ERMSState : byte
{
	None,
	Checking,
	DLingZip,
	DeCompressing,
	DLAssetsBundle,
	DeleteZip,
	Error
}
