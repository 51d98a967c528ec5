/// <summary>
/// Sound ids of the mini-game screens.
/// </summary>
public enum AudioSound_UI : ushort
{
	Start_Button005,
}
