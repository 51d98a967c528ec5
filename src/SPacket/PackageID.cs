namespace SPacket
{
	/// <summary>
	/// Active 為活動主協定; DrinkWine 為拼酒的活動 ID (EActivityType.PinJiu)
	/// </summary>
	public enum PackageID : byte
	{
		DrinkWine = 3,
		Active = 22,
	}
}
