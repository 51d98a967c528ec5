/// <summary>
/// Screens that open UIMall, mapped to the store each opens, in EMallType's numbering.
/// </summary>
public enum EmallEntrance : byte
{
	RandomEvent = (byte)EMallType.Expedition
}
