/// <summary>
/// Byte ranking kinds from None at zero through clothes at eleven, consecutive.
/// </summary>
public enum ERanking : byte
{
	None,
	Team,
	Ace,
	Level,
	Rich,
	Power,
	GuildLeveL,
	Most,
	War,
	Steel,
	Liqueur,
	clothes
}
