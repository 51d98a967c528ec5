/*
 * Defines the item and purchase records that pass through the bag and shop. ItemSaveData holds an
 * item id and stack count with a fixed 14-byte reserve. MyBagItem places an item at a bag and slot
 * index. IAGoldData describes a paid package and maps its currency code to a currency name.
 */
using UnityEngine;

public class ItemSaveData
{
	public ushort itemId;

	public ushort stackCount;

	/// <summary>
	/// Always 14 bytes. Both constructors and Copy allocate a fresh array.
	/// </summary>
	public byte[] reserve = new byte[14];

	public ItemSaveData()
	{
	}

	public ItemSaveData(ushort itemId, ushort stackCount = 1)
	{
		this.itemId = itemId;
		this.stackCount = stackCount;
		reserve = new byte[14];
	}

	public string name => Function.GetItemName(itemId, false);

	public byte kind => Function.GetItemKiind(itemId);

	/// <summary>
	/// Copies id and count only. The copy gets a new zeroed reserve rather than this item's bytes.
	/// </summary>
	public ItemSaveData Copy()
	{
		return new ItemSaveData
		{
			itemId = itemId,
			stackCount = stackCount,
			reserve = new byte[14]
		};
	}

	public override string ToString()
	{
		return $"[ ItemSaveData: itemId = {itemId} , Count = {stackCount} ]";
	}
}
public class MyBagItem
{
	public byte bagIndex;

	public byte itemIndex;

	public ItemSaveData item = new ItemSaveData();

	public override string ToString()
	{
		return $"[MyBagItem] bagIndex = {bagIndex} , itemIndex = {itemIndex} , {item.ToString()} ";
	}
}
public struct IAGoldData
{
	public byte Id;

	public byte buyFlag;

	public byte prePaidKind;

	public byte currency;

	public ushort price;

	public byte currencyforMycard;

	public ushort priceforMycard;

	public byte currencyforCN;

	public ushort priceforCN;

	public ushort immediatelyCash;

	public ushort icon;

	public uint titleID;

	public uint beforeBuyContentID;

	public uint afterBuyContentID;

	public ushort feedbackPic;

	public byte buyLevelLimit;

	[myatt(8)]
	public GrowingData[] growingData;

	public byte sortOrder;

	public byte CashFlowFlag;

	/// <summary>
	/// Codes 1, 2 and 3 map to "NTD", "USD" and "HKD", and any other value returns empty. Only
	/// currency is read; the other currency fields play no part.
	/// </summary>
	public string GetPayKind()
	{
		string result = string.Empty;
		switch (currency)
		{
		case 1:
			result = "NTD";
			break;
		case 2:
			result = "USD";
			break;
		case 3:
			result = "HKD";
			break;
		}
		return result;
	}
}
