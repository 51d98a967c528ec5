/// <summary>
/// Byte render kinds from None at zero through UI3DNearly at eleven, consecutive.
/// </summary>
public enum ERenderKind : byte
{
	None,
	Battle,
	Main,
	Treasure,
	CreateRole,
	Login,
	City,
	LookNPC,
	ModelShow,
	WorldMap,
	UI3D,
	UI3DNearly
}
