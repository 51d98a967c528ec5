/// <summary>
/// Sub-commands of the login update reply.
/// </summary>
public enum ELoginUpdate : byte
{
	MyUpdateable = 67,
}
