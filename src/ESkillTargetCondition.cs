/// <summary>
/// None is one, not zero; Near through Random are two to five.
/// </summary>
public enum ESkillTargetCondition : byte
{
	None = 1,
	Near,
	Far,
	LowHP,
	Random
}
