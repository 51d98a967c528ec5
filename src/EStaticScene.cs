/// <summary>
/// Explicit scene numbers; Max at 1314 is one above GuildChallenge02 at 1313.
/// </summary>
public enum EStaticScene
{
	Login = 101,
	Lobby = 201,
	World = 301,
	City = 2101,
	GuildChallenge01 = 1302,
	GuildChallenge02 = 1313,
	Max = 1314
}
