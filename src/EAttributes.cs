/// <summary>
/// Indexes the advanced attribute array that FightFormula.GetAdvAttribute fills; Max is its
/// length, 14.
/// </summary>
public enum EAttributes : byte
{
	HP = 0,
	Max = 14
}
