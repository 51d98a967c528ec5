/// <summary>
/// 幫會 (主協定 21) 的子協定: 建立與申請加入
/// </summary>
public enum ECreatGuld : byte
{
	Create = 1,
	OneKeyApply = 100,
}
