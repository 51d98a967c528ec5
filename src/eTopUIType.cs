/// <summary>
/// UIMain_interface.TopStatus codes for the arena screens: 4 shows the arena coin, 3 puts the
/// energy bar back.
/// </summary>
public enum eTopUIType : byte
{
	Normal = 3,
	Arena = 4,
}
