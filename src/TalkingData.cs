/*
 * Static analytics hooks whose bodies are all empty except two. GetCurrentMoneyString maps a
 * numeric currency code to a three-letter string, and PurchaseStore returns early when the item id
 * is unknown.
 */
using System;

public static class TalkingData {
    /// <summary>
    /// Event kinds numbered 0, 1 and 2.
    /// </summary>
    public enum EventKind : int {
        None = 0,
        ChooseCareer,
        SkillLvUp
    }

	/// <summary>
	/// 统计初始化
	/// </summary>
	public static void Start()
    {
		
	}
	
	/// <summary>
	/// 统计结束
	/// </summary>
	public static void End()
    {
		
	}
	
	/// <summary>
	/// 设置角色信息
	/// </summary>
	public static void InitRole()
    {
		
	}
	
	/// <summary>
	/// 设置角色等级
	/// </summary>
	public static void SetLevel()
    {
		
	}

    public static void BeginGoogleSavePoint(object purchase, string[] mCashFlowItem)
    {
		
	}

    /// <summary>
    /// 获取货币类型描述 
    /// </summary>
    public static string GetCurrentMoneyString(IAGoldData iData)
    {
        // Codes other than TWD and HKD return the default "USD", the same value as the explicit
        // USD case.
        string returnName = "USD";
        switch (iData.currency)
        {
            case (int)Currency.TWD: returnName = "TWD"; break;
            case (int)Currency.USD: returnName = "USD"; break;
            case (int)Currency.HKD: returnName = "HKD"; break;
        }
        return returnName;
    }

    public static void SavePointSucess()
    {
		
	}

    /*抛售商店*/
    public static void PurchaseUiSell(ushort uiSellId, int num, double price)
    {

    }

    public static void PurchaseStore(ushort itemId, int num, double price)
    {
        // Returns when itemData has no entry for the id; otherwise nothing further happens.
        if (!Singleton<Data>.Inst.itemData.ContainsKey(itemId)) return;

    }
	
	public static void BeginMission(string missionName)
    {
		
	}
	
	public static void CompleteMission(string missionName)
    {
		
	}
	
	public static void BeginStage(string iStageType, string stageName, string level)
    {
		
	}
	
	public static void CompleteStage(string iStageType, string stageName, string level)
    {
		
	}
	
	public static void FailedMission(string missionName, string failReason)
    {
		
	}
	
	public static void FailedStage(string iStageType, string stageName, string level, string failReason)
    {
		
	}
	
	public static void SetEvent(System.Object[] value)
    {

    }
}
