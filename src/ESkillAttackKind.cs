/// <summary>
/// Byte values start at one: Normal, Active, Trigger, TriggerState.
/// </summary>
public enum ESkillAttackKind : byte
{
	Normal = 1,
	Active,
	Trigger,
	TriggerState
}
