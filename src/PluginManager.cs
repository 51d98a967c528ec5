using System.Collections.Generic;

/// <summary>
/// Keeps the store's product list: mCashFlowItem[i] is the product of deposit id i + 1.
/// </summary>
public class PluginManager : Singleton<PluginManager>
{
	public string[] mCashFlowItem = new string[0];

	public void InitPlugin()
	{
		InitCashFlow();
	}

	public void InitCashFlow()
	{
		List<string> items = new List<string>();
		if (Singleton<Data>.Inst.iaGoldData != null)
		{
			List<byte> ids = new List<byte>(Singleton<Data>.Inst.iaGoldData.Keys);
			ids.Sort();
			for (int i = 0; i < ids.Count; i++)
			{
				items.Add(ids[i].ToString());
			}
		}
		mCashFlowItem = items.ToArray();
	}
}
