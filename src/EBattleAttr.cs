/// <summary>
/// Slots of BattleAttribute.BattleAttrs written by FightFormula.CalcBattleAttribute.
/// </summary>
public enum EBattleAttr : byte
{
	MaxDamage,
	HealRate,
	ReboundRate,
	ManaDrain,
	ManaResistanceRate,
	AntiManaDrainRate,
	ThreatRate
}
