/// <summary>
/// Byte sources from None at zero through CrossPromotion at ten, consecutive.
/// </summary>
public enum EWarriorSource : byte
{
	None,
	Stage,
	Dungeon,
	ActivityKind,
	Store,
	Inn,
	Achivement,
	SavePoint,
	LoginAward,
	ActivityId,
	CrossPromotion
}
