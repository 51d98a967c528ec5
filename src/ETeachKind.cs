/// <summary>
/// Byte kinds from None at zero through TakeMission at seven, consecutive.
/// </summary>
public enum ETeachKind : byte
{
	None,
	NewHand,
	Funtion,
	UITag,
	OutskirtBattle,
	GetAchievementFlag,
	OverMission,
	TakeMission
}
