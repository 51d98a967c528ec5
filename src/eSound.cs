/// <summary>
/// Sound ids of the arena screen.
/// </summary>
public enum eSound : ushort
{
	ChallengeListBtn,
}
