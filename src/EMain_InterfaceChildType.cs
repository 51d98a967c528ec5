/// <summary>
/// UIMain_interface.TopStatus codes of the stores that swap the top bar, typed like GetOutType so
/// that a store can ask whether a swap is to be undone.
/// </summary>
public static class EMain_InterfaceChildType
{
	public const EMain_InterfaceStatusType Null = EMain_InterfaceStatusType.None;
	public const EMain_InterfaceStatusType Battle_Achievement = EMain_InterfaceStatusType.ShowArrow;
	public const EMain_InterfaceStatusType ExpeditionStore = EMain_InterfaceStatusType.ShowTaiChi;
}
