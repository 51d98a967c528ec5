/// <summary>
/// Byte values from Sequeencer at zero; None is last at eleven, not the default.
/// </summary>
public enum EStageShow : byte
{
	Sequeencer,

	GeneralRoleAppear,
	GeneralDisappear,

	CreateRole,

	StageEnd,
	ActivityEnd,
	StageStartShow,
	StageEndShow,

	Finished,
	CompositeFightEnd,
	NewHandStageStart,
	None
}
