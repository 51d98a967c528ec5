/// <summary>
/// 成長基金 (主協定 2) 的子協定: 領取
/// </summary>
public enum AP : byte
{
	SpecialTakeProp = 46,
}
