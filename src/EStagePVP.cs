/// <summary>
/// Byte rules from NotAllow, zero and default, through AllianceButParty at eight.
/// </summary>
public enum EStagePVP : byte
{
	NotAllow,
	AllAllow,
	Faction,
	Guild,
	Alliance,
	AllButParty,
	FactionButParty,
	GuildButParty,
	AllianceButParty
}
