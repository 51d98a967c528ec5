/// <summary>
/// 港澳儲值的付款管道, 從1起算
/// </summary>
public enum ECashType : byte
{
	Alipay = 1,
	Mycard = 2,
}
