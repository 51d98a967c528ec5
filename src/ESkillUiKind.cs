/// <summary>
/// Byte values from None at zero through Guild at five, consecutive.
/// </summary>
public enum ESkillUiKind : byte
{
	None,
	Weapon,
	Passive,
	Warrior,
	WarriorExtraSkill,
	Guild
}
