/// <summary>
/// Role.commonFlag 的旗標位置, 從1起算
/// </summary>
public enum ECommonFlag : byte
{
	Verify = 1,
	Bound = 2,
}
