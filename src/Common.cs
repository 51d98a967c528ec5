/*
 * Turns text-table keys into display strings and builds colored, masked or joined text for the
 * interface. Get looks a key up in the loaded text dictionary, and ParseText then expands %key% or
 * %key=value% tokens through GetParseText. GetParseText reads the current role, server and data
 * tables to supply names, gendered phrases, dates and times. DrawText and DrawSubText join pieces
 * with a color markup wrapper. ParseIllegalName and ParseDirtyWord mask listed words with
 * asterisks. The rest of the file holds plain records for payment results, login rewards,
 * transport teams, purify values and mail, each with a few computed state or date properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Text
{
	public const string TAG_MATCH_PATTERN = "%";

	public static List<string> illegalNames;

	public static List<string> dirtyWords;

	public static string RetryInternet = string.Empty;

	public static string Retry = string.Empty;

	public static string FirstDownload = string.Empty;

	public static string RMSCheck = string.Empty;

	public static string RMSDownload = string.Empty;

	public static string RMSCompress = string.Empty;

	public static string GameVersionError = string.Empty;

	public static string DataVersionError = string.Empty;

	public static string FTPCheckErrorTitle = string.Empty;

	public static string FTPCheckError = string.Empty;

	public static string LoadCheckError = string.Empty;

	public static string LoadDataError = string.Empty;

	public static string Determine = string.Empty;

	public static string VerError = string.Empty;

	public static string LeaveTheGame = string.Empty;

	public static string LeaveTheGameError = string.Empty;

	public static string Cancel = string.Empty;

	public static string NetworkCheckErrorTitle = string.Empty;

	public static string NetworkCheckError = string.Empty;

	public static string DLBox_Title = string.Empty;

	public static string DLBox_Sample = string.Empty;

	public static string DLBox_Normal = string.Empty;

	public static string DLBox_Full = string.Empty;

	public static string DLBox_AUTO = string.Empty;

	/// <summary>
	/// The palette is stored as Color32 bytes and converted to Color. white also serves as the "no
	/// tag" color in DrawText and DrawSubText.
	/// </summary>
	public static Color white = new Color32(235, 230, 215, byte.MaxValue);

	public static Color gray = new Color32(150, 150, 150, byte.MaxValue);

	public static Color lightyellow = new Color32(210, 190, 135, byte.MaxValue);

	public static Color yellow = new Color32(220, 180, 45, byte.MaxValue);

	public static Color orange = new Color32(235, 140, 45, byte.MaxValue);

	public static Color red = new Color32(230, 85, 85, byte.MaxValue);

	public static Color green = new Color32(60, 170, 70, byte.MaxValue);

	public static Color blue = new Color32(80, 135, byte.MaxValue, byte.MaxValue);

	public static Color purple = new Color32(190, 85, 205, byte.MaxValue);

	public static Color black = new Color32(20, 10, 5, byte.MaxValue);

	public static Color darkgray = new Color32(85, 85, 85, byte.MaxValue);

	public static Color darkyellow = new Color32(105, 85, 10, byte.MaxValue);

	public static Color darkorange = new Color32(135, 70, 5, byte.MaxValue);

	public static Color darkred = new Color32(135, 25, 25, byte.MaxValue);

	public static Color brown = new Color32(90, 50, 20, byte.MaxValue);

	public static Color darkgreen = new Color32(30, 85, 40, byte.MaxValue);

	public static Color darkblue = new Color32(35, 60, 110, byte.MaxValue);

	public static Color darkpurple = new Color32(105, 55, 105, byte.MaxValue);

	public static Color darkgold = new Color32(170, 155, 130, byte.MaxValue);

	/// <summary>
	/// Returns an empty string and logs a warning when the text table is missing, empty or lacks
	/// the key. Otherwise the stored string goes through ParseText, so placeholders are expanded on
	/// every lookup.
	/// </summary>
	public static string Get(uint key)
	{
		if (Singleton<Data>.Inst.textDictionary == null || Singleton<Data>.Inst.textDictionary.Count <= 0)
		{
			D.LogWarning("Text is not loaded.");
			return string.Empty;
		}
		if (!Singleton<Data>.Inst.textDictionary.ContainsKey(key))
		{
			D.LogWarning("Text[" + key + "] is empty.");
			return string.Empty;
		}
		return ParseText(Singleton<Data>.Inst.textDictionary[key]);
	}

	public static string Get(EGameText key)
	{
		return Get((uint)key);
	}

	public static string Get(ETextID key)
	{
		return Get((uint)key);
	}

	/// <summary>
	/// Expands placeholders one at a time, left to right, by recursion. secondIndex marks where the
	/// previous search ended; the default -1 starts the search at 0. The incoming firstIndex value
	/// is overwritten and never read.
	/// </summary>
	public static string ParseText(string text, int firstIndex = -1, int secondIndex = -1)
	{
		if (secondIndex >= text.Length)
		{
			return text;
		}
		// A token runs from one '%' to the next. A lone or unmatched '%' ends the expansion with
		// the text as it is.
		firstIndex = text.IndexOf('%', secondIndex + 1);
		if (firstIndex == -1)
		{
			return text;
		}
		secondIndex = text.IndexOf('%', firstIndex + 1);
		if (secondIndex == -1)
		{
			return text;
		}
		// An optional '=' inside the token splits key from value. For example, "Get %102=7% now"
		// has '%' at 4 and 10 and '=' at 8, giving key "102" and value "7". Without '=', the whole
		// inner text is the key and the value is 0.
		int result = text.IndexOf('=', firstIndex + 1, secondIndex - (firstIndex + 1));
		int key = StringUtil.ToInt(text.Substring(firstIndex + 1, (result != -1) ? (result - (firstIndex + 1)) : (secondIndex - (firstIndex + 1))));
		int iValue = (result != -1) ? StringUtil.ToInt(text.Substring(result + 1, secondIndex - (result + 1))) : 0;
		string parseText = GetParseText(key, iValue);
		// An empty expansion returns at once, so this token and every later one stay unexpanded.
		if (string.IsNullOrEmpty(parseText))
		{
			return text;
		}
		// string.Replace swaps every copy of the whole token, not only this one. The next search
		// starts right after the inserted text, so a '%' inside a substituted name is never
		// treated as a new token.
		return ParseText(text.Replace(text.Substring(firstIndex, secondIndex - firstIndex + 1), parseText), firstIndex, firstIndex + parseText.Length - 1);
	}

	/// <summary>
	/// Keys 1 to 21 draw on the current role and server: the player name, gendered phrase pairs
	/// where Boy picks the first text id, the login server name, and the server date and time. Keys
	/// 101 to 105 look up an NPC, item, skill or stage by parameter2. Keys 11, 13, 104, 106, 108
	/// and unknown keys yield empty, which stops ParseText.
	/// </summary>
	private static string GetParseText(int parameter1, int parameter2)
	{
		switch (parameter1)
		{
		case 1:
			return Singleton<Role>.Inst.appearanceData.name;
		case 2:
			return (Singleton<Role>.Inst.appearanceData.gender == EGender.Boy) ? Get(2081u) : Get(2090u);
		case 3:
			return (Singleton<Role>.Inst.appearanceData.gender == EGender.Boy) ? Get(2082u) : Get(2091u);
		case 4:
			return (Singleton<Role>.Inst.appearanceData.gender == EGender.Boy) ? Get(2083u) : Get(2092u);
		case 5:
			return (Singleton<Role>.Inst.appearanceData.gender == EGender.Boy) ? Get(2084u) : Get(2093u);
		case 6:
			return (Singleton<Role>.Inst.appearanceData.gender == EGender.Boy) ? Get(2085u) : Get(2094u);
		case 7:
			return (Singleton<Role>.Inst.appearanceData.gender == EGender.Boy) ? Get(2086u) : Get(2095u);
		case 8:
			return (Singleton<Role>.Inst.appearanceData.gender == EGender.Boy) ? Get(2087u) : Get(2096u);
		case 9:
			return (Singleton<Role>.Inst.appearanceData.gender == EGender.Boy) ? Get(2088u) : Get(2097u);
		case 10:
			return Singleton<Data>.Inst.serverData.ContainsKey(Singleton<Role>.Inst.loginServerId) ? Singleton<Data>.Inst.serverData[Singleton<Role>.Inst.loginServerId].name : string.Empty;
		case 11:
			return string.Empty;
		case 12:
			return Singleton<Role>.Inst.serverDateTime.ToLongDateString();
		case 13:
			return string.Empty;
		case 14:
			return (Singleton<Role>.Inst.appearanceData.gender == EGender.Boy) ? Get(2089u) : Get(2098u);
		case 15:
			return Singleton<Role>.Inst.serverDateTime.ToLongTimeString();
		case 16:
			return (Singleton<Role>.Inst.appearanceData.gender == EGender.Boy) ? Get(2099u) : Get(2100u);
		case 17:
			return (Singleton<Role>.Inst.appearanceData.gender == EGender.Boy) ? Get(2101u) : Get(2102u);
		case 18:
			return (Singleton<Role>.Inst.appearanceData.gender == EGender.Boy) ? Get(2103u) : Get(2104u);
		case 19:
			return (Singleton<Role>.Inst.appearanceData.gender == EGender.Boy) ? Get(2105u) : Get(2106u);
		case 20:
			return (Singleton<Role>.Inst.appearanceData.gender == EGender.Boy) ? Get(2107u) : Get(2108u);
		case 21:
			return (Singleton<Role>.Inst.appearanceData.gender == EGender.Boy) ? Get(2109u) : Get(2110u);
		// parameter2 is cast to ushort, so values above 65535 wrap before the lookup.
		case 101:
			return Function.GetNpcName((ushort)parameter2, false);
		case 102:
			return Singleton<Data>.Inst.itemData.ContainsKey((ushort)parameter2) ? Function.GetItemName((ushort)parameter2, false) : string.Empty;
		case 103:
			return Singleton<Data>.Inst.m_SkillData.ContainsKey((ushort)parameter2) ? Get(Singleton<Data>.Inst.m_SkillData[(ushort)parameter2].name) : string.Empty;
		case 104:
			return string.Empty;
		case 105:
			return Singleton<Data>.Inst.stageData.ContainsKey((ushort)parameter2) ? Get(Singleton<Data>.Inst.stageData[(ushort)parameter2].m_Name) : string.Empty;
		case 106:
			return string.Empty;
		case 108:
			return string.Empty;
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Adds symbol only between pieces, never before the first. value is appended even when empty.
	/// A non-white color wraps value as "[" + hex + "]" + value + "[-]". For example, source "HP"
	/// with value "10" in red gives "HP [hex]10[-]".
	/// </summary>
	public static string DrawSubText(string source, string value, Color color, string symbol = " ")
	{
		if (!string.IsNullOrEmpty(source))
		{
			source += symbol;
		}
		if (color == white)
		{
			source += value;
		}
		else
		{
			string text = source;
			source = text + "[" + ColorUtil.ToHex(color) + "]" + value + "[-]";
		}
		return source;
	}

	/// <summary>
	/// Starts a new line when source is non-empty and then skips an empty value. "A" with an empty
	/// value therefore still becomes "A\n".
	/// </summary>
	public static string DrawText(string source, string value, Color color)
	{
		if (!string.IsNullOrEmpty(source))
		{
			source += "\n";
		}
		if (!string.IsNullOrEmpty(value))
		{
			if (color == white)
			{
				source += value;
			}
			else
			{
				string text = source;
				source = text + "[" + ColorUtil.ToHex(color) + "]" + value + "[-]";
			}
		}
		return source;
	}

	public static string ColorText(string text, Color color)
	{
		return $"[{ColorUtil.ToHex(color)}]{text}[-]";
	}

	/// <summary>
	/// Builds masks of one to four asterisks, then replaces each listed word with stars of its
	/// length capped at 4. For example, "ab" becomes "**" and "abcdef" becomes "****". Empty list
	/// entries are skipped. Replacements run in list order on the already-masked text, and
	/// illegalNames must be loaded first.
	/// </summary>
	public static string ParseIllegalName(this string text)
	{
		int num = 4;
		string[] array = new string[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = string.Empty;
			for (int j = 0; j < i + 1; j++)
			{
				array[i] += "*";
			}
		}
		for (int k = 0; k < illegalNames.Count; k++)
		{
			int num2 = Mathf.Min(illegalNames[k].Length, num) - 1;
			if (num2 >= 0)
			{
				text = text.Replace(illegalNames[k], array[num2]);
			}
		}
		return text;
	}

	/// <summary>
	/// Returns false as soon as text contains any non-empty listed word, and true when none is
	/// found.
	/// </summary>
	public static bool IsIllegalName(this string text)
	{
		for (int i = 0; i < illegalNames.Count; i++)
		{
			if (illegalNames[i].Length > 0 && text.IndexOf(illegalNames[i]) >= 0)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Same masking as ParseIllegalName, but with the dirtyWords list.
	/// </summary>
	public static string ParseDirtyWord(this string text)
	{
		int num = 4;
		string[] array = new string[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = string.Empty;
			for (int j = 0; j < i + 1; j++)
			{
				array[i] += "*";
			}
		}
		for (int k = 0; k < dirtyWords.Count; k++)
		{
			int num2 = Mathf.Min(dirtyWords[k].Length, num) - 1;
			if (num2 >= 0)
			{
				text = text.Replace(dirtyWords[k], array[num2]);
			}
		}
		return text;
	}
}
/// <summary>
/// Plain string holder for an auth-code reply. SDKResult below is a similar holder for a purchase
/// reply.
/// </summary>
public class GetAuthCodeResult
{
	public string ReturnCode
	{
		get;
		set;
	}

	public string ReturnMsg
	{
		get;
		set;
	}

	public string AuthCode
	{
		get;
		set;
	}

	public string TradeSeq
	{
		get;
		set;
	}
}
public class SDKResult
{
	public string ReturnCode
	{
		get;
		set;
	}

	public string ReturnMsg
	{
		get;
		set;
	}

	public string PayResult
	{
		get;
		set;
	}

	public string FacTradeSeq
	{
		get;
		set;
	}

	public string PaymentType
	{
		get;
		set;
	}

	public string Amount
	{
		get;
		set;
	}

	public string Currency
	{
		get;
		set;
	}

	public string MyCardTradeNo
	{
		get;
		set;
	}

	public string MyCardType
	{
		get;
		set;
	}

	public string PromoCode
	{
		get;
		set;
	}

	public string SerialId
	{
		get;
		set;
	}
}
public class LoginRewareData
{
	public ushort Id;

	public ELoginreward kind;

	public uint activityId;

	public uint activityTab;

	public uint activityHint;

	public double startTime;

	public double endTime;

	public ushort days;

	[myatt(2)]
	public RewardData rewardData;

	public byte vipLevel;

	/// <summary>
	/// startTime and endTime are OLE Automation dates: the whole part counts days and the fraction
	/// is the time of day, so .5 means noon.
	/// </summary>
	public DateTime startDate => DateTime.FromOADate(startTime);

	public DateTime endDate => DateTime.FromOADate(endTime);
}
public class TransportTeamData
{
	public byte Index;

	public ushort TransportId;

	[myatt(4)]
	public ushort[] TeamAry;

	public DateTime FinishTime;

	public byte StateId;

	public byte IsRobberyCount;

	public DateTime SortTime;

	public ETransportState eState => (ETransportState)StateId;

	/// <summary>
	/// Compares against the role's server time rather than the local clock, and is true only once
	/// FinishTime is strictly earlier.
	/// </summary>
	public bool IsFinish => FinishTime < Singleton<Role>.Inst.serverDateTime;

	public bool IsNotGain => StateId == 1;

	public bool IsGainFinish => StateId == 3;
}
/// <summary>
/// A struct, so assigning it or reading it out of a collection gives a copy, and changing that copy
/// leaves the stored value as it was.
/// </summary>
public struct RobberyTeamData
{
	public byte Index;

	public ushort TransportId;

	[myatt(4)]
	public ushort[] TeamAry;

	public DateTime FinishTime;

	public byte StateId;

	public DateTime SortTime;

	public string Name;

	public ETransportState eState => (ETransportState)StateId;

	public bool IsFinish => FinishTime < Singleton<Role>.Inst.serverDateTime;

	public bool IsNotGain => StateId == 1;

	public bool IsGainFinish => StateId == 3;
}
public struct TransportResultData
{
	public ushort Id;

	public byte Result;

	public byte RewardCount;

	[myatt(5)]
	public RewardData[] RewardAry;

	public ETransportState eState => (ETransportState)Result;
}
public class PurifyValue
{
	public ushort ID;

	public byte Kind;

	public ushort BasisValue;

	public ushort MaxValue;

	public ushort[] Value;

	public ushort[] Group;

	[myatt(5)]
	public byte[] Weights;
}
public struct FailMailData
{
	public int Id;

	public byte FallState;

	public EFailMailState eFallState => (EFailMailState)FallState;
}
public class MailData
{
	public int Id;

	public int RoleID;

	public byte AttachKind;

	public EMailState State;

	public uint TitleID;

	public uint ContentID;

	public byte ActiveYear;

	public byte ActiveMon;

	public byte ActiveDay;

	public byte ActiveHour;

	public byte ActiveMin;

	public byte ActiveSec;

	public byte DisableYear;

	public byte DisableMon;

	public byte DisableDay;

	public byte DisableHour;

	public byte DisableMin;

	public byte DisableSec;

	public string SenderName = string.Empty;

	[myatt(6)]
	public RewardData[] RewardDataAry = new RewardData[6];

	public string Title = string.Empty;

	public string Content = string.Empty;

	/// <summary>
	/// Years are stored as an offset from 2000. A zero month or day, or any out-of-range part,
	/// makes the DateTime constructor throw ArgumentOutOfRangeException.
	/// </summary>
	public DateTime SendTime => new DateTime(2000 + ActiveYear, ActiveMon, ActiveDay, ActiveHour, ActiveMin, ActiveSec);

	public DateTime DisableTime => new DateTime(2000 + DisableYear, DisableMon, DisableDay, DisableHour, DisableMin, DisableSec);

	/// <summary>
	/// Both read states count whether or not the attachment has been taken.
	/// </summary>
	public bool IsRead => State == EMailState.ReadGain || State == EMailState.ReadNonGain;

	public bool IsHaveAttach => AttachKind != 0;
}
