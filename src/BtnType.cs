/// <summary>
/// Index of the switching buttons in UIEquipAllInfo.m_SwitchingBtn.
/// </summary>
public enum BtnType
{
	ADD,
	SUB,
}
