/// <summary>
/// PlayerExp, WarriorExp and Money are zero to two; Max three is the count.
/// </summary>
public enum EStageAwardType
{
	PlayerExp,
	WarriorExp,
	Money,
	Max
}
