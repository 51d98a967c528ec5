/// <summary>
/// Four consecutive states numbered zero to three, with Zero as default.
/// </summary>
public enum EMyRolesState
{
	Zero,
	MyRoles,
	Blacksmith,
	Gem
}
