/// <summary>
/// The five base attributes in the order of EBaseAttribute: Strength is index 0 and Spirit
/// index 3, as FightFormula's damage comment states.
/// </summary>
public enum PrimaryAttribute : byte
{
	Strength,
	Agility,
	Stamina,
	Spirit,
	Will
}
