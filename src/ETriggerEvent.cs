/// <summary>
/// Byte events from None at zero through Sequencer at five, consecutive.
/// </summary>
public enum ETriggerEvent : byte
{
	None,
	Flag,
	Skill,
	EarthQuake,
	CenterMessage,
	Sequencer
}
