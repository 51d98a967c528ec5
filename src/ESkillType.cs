/// <summary>
/// Slots of WarriorSaveData.skillLv. Slot 0 is the special skill and slot n holds the level of
/// HeroData.SkillIDs[n - 1].
/// </summary>
public enum ESkillType : byte
{
	Passive = 4,
	PassiveResist = 5
}
