using System;

/// <summary>聊天中附帶的物品資訊(聊天介面只宣告其清單)</summary>
public class ItemSaveInfo
{
}
