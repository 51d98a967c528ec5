/// <summary>
/// Value struct pairing a ushort Id with a string name, with no behavior.
/// </summary>
public struct EmojiData
{
	public ushort Id;
	public string name;
}
