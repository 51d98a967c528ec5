/// <summary>
/// Layers of the role models shown in screens.
/// </summary>
public enum EGameLayer
{
	MainUIRole = Consts.Unity_Layer_UI,
	RoleClone = Consts.Unity_Layer_UIRole,
}
