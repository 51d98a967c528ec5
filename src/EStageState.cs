/// <summary>
/// Byte states from None at zero through End at nine, consecutive.
/// </summary>
public enum EStageState : byte
{
	None,
	Loading,
	ChangeScene,
	Normal,
	Movie,
	General,
	StartShow,
	Ready,
	EndShow,
	End,
}
