/// <summary>
/// Plain value struct of byte fields plus a uint stringID, with no behavior.
/// </summary>
public struct EatCookieData
{
	public byte id;
	public byte isOpen;
	public byte kind;
	public uint stringID;
	public byte startTime;
	public byte endTime;
	public byte dayFlag;
}
