/// <summary>
/// Role.m_RDBFlagS 的旗標位置
/// </summary>
public enum ActivityFlags : ushort
{
	EyeSight_TutorialFirstWatch = 745,
}
