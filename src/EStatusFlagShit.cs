/// <summary>
/// Bits of the status flag FightUnit.CalcStatusAttribute passes to FightFormula.GetAttribute.
/// </summary>
public enum EStatusFlagShit : byte
{
	Weakness = 1,
}
