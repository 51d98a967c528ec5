/// <summary>
/// Non is zero and default; Main through Bag are one to six.
/// </summary>
public enum EWhereToGuild
{
	Non,
	Main,
	Feats,
	Mission,
	Activty,
	RoleMoreInfo,
	Bag
}
