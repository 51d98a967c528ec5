/// <summary>
/// 儲值商品的種類 (IAGoldData.prePaidKind)
/// </summary>
public enum PrePaidKind : byte
{
	Point,
	NineCardCash,
	ForeverLeaf,
	Month,
	MyCardCash,
	Life,
}
