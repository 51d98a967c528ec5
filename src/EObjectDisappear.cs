/// <summary>
/// Only two distinct values: None and EObjectDisappear_DontShowDeadAnimation equal Immediate, and
/// Die equals ShowEnd.
/// </summary>
public enum EObjectDisappear : byte
{
	Immediate,
	ShowEnd,
	None = Immediate,
	Die = ShowEnd,
	EObjectDisappear_DontShowDeadAnimation = Immediate
}
