/// <summary>
/// Consts layer numbers for plain scene objects and for role objects.
/// </summary>
public enum ELayerMask
{
	Default = Consts.Unity_Layer_Default,
	Role = Consts.Unity_Layer_Role,
}
