/*
 * Groups hero ids from Data.m_HeroData into lists by sect, gender, damage type, weapon and
 * feature. SectKind builds these lists once, and every SectClass lookup first calls CatchData so
 * they exist. RecommendHero turns one or more ETeamRecommend categories into m_FireAy, using
 * RecommendData for each category. With "or" it joins the lists; otherwise it keeps ids that occur
 * in more than one of them. The class also keeps other formations in memory by EOtherTeamIndex.
 * Master teams are persisted per login server in the last account of Setting, and a master slot is
 * filled from the deploy data when empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class Team : Singleton<Team>
{
	public bool m_IsRanShow = false;

	/// <summary>
	/// Holds RecommendHero's result. With one category it is replaced by the list RecommendData
	/// returns; with several it is cleared and then added to.
	/// </summary>
	public System.Collections.Generic.List<ushort> m_FireAy = new System.Collections.Generic.List<ushort>();
	/// <summary>
	/// Lists by index: sect at Sect-1 (6 lists), gender at Gender with no offset (2), damage at
	/// DamageType-1 (2), weapon at Weapon-1 (5), feature at Feature-1 (4).
	/// </summary>
	public System.Collections.Generic.List<ushort>[] m_SectArrayList = new System.Collections.Generic.List<ushort>[6];
	public System.Collections.Generic.List<ushort>[] m_GenderList = new System.Collections.Generic.List<ushort>[2];
	public System.Collections.Generic.List<ushort>[] m_DamageType = new System.Collections.Generic.List<ushort>[2];
	public System.Collections.Generic.List<ushort>[] m_ArmsType = new System.Collections.Generic.List<ushort>[5];
	public System.Collections.Generic.List<ushort>[] m_Feature = new System.Collections.Generic.List<ushort>[4];

	/// <summary>玩家其他陣形</summary>
	ushort[][] m_OtherTeam = new ushort[15][];//0沒有 方便更改 讀取的時候請減1取得
	public List<TeamBlood> m_BloodData = new List<TeamBlood>();

	public void FireAyReset()
	{//算式 和 或 使用 做初始動作
		this.m_FireAy.Clear();
	}//算式 和 或 使用 做初始動作

	/// <summary>初始 並且建立CS 裡面全部的東西</summary>
	public void SectKind()
	{
        // The first sect list acts as a built flag, so the lists are built once per instance and
        // later calls return here.
        if (this.m_SectArrayList[0] != null)
		{
			D.Log("已經有資料");
			return;
		}
		for (int i = 0; i < this.m_SectArrayList.Length; i++)
		{//for
			this.m_SectArrayList[i] = new System.Collections.Generic.List<ushort>();
		}//for

		for (int i = 0; i < this.m_GenderList.Length; i++)
		{//for
			this.m_GenderList[i] = new System.Collections.Generic.List<ushort>();
		}//for

		for (int i = 0; i < this.m_DamageType.Length; i++)
		{//for
			this.m_DamageType[i] = new System.Collections.Generic.List<ushort>();
		}//for
		for (int i = 0; i < this.m_ArmsType.Length; i++)
		{//for
			this.m_ArmsType[i] = new System.Collections.Generic.List<ushort>();
		}//for

		for (int i = 0; i < this.m_Feature.Length; i++)
		{//for
			this.m_Feature[i] = new System.Collections.Generic.List<ushort>();
		}//for

		// Hero ids are taken as 1 through Count and used as byte keys. For example, hero 4 with
		// Sect 2 goes into m_SectArrayList[1].
		int Count = Singleton<Data>.Inst.m_HeroData.Count;
		for (int j = 0; j < Count; j++)
		{//for

			this.m_SectArrayList[(int)Singleton<Data>.Inst.m_HeroData[(byte)(j + 1)].Sect - 1].Add((ushort)(j + 1));

			byte l_Gender = Singleton<Data>.Inst.m_HeroData[(byte)(j + 1)].Gender;
			this.m_GenderList[(int)l_Gender].Add((ushort)(j + 1));

			byte l_Damage = Singleton<Data>.Inst.m_HeroData[(byte)(j + 1)].DamageType;
			// A damage type, weapon or feature of zero is skipped, so such a hero is in no list
			// for that category. Gender has no such guard.
			if (l_Damage >= 1) this.m_DamageType[l_Damage - 1].Add((ushort)(j + 1));

			byte l_Weapon = (byte)Singleton<Data>.Inst.m_HeroData[(byte)(j + 1)].Weapon;
			if (l_Weapon > 0) this.m_ArmsType[l_Weapon - 1].Add((ushort)(j + 1));

			byte l_Feature = (byte)Singleton<Data>.Inst.m_HeroData[(byte)(j + 1)].Feature;
			if (l_Feature > 0) this.m_Feature[l_Feature - 1].Add((ushort)(j + 1));
		}//for
	}//初始 並且建立CS 裡面全部的東西

	/// <summary>派別 抓 人 找ID 加入List(iIsClearData)任何FIRE都可以清除FireAy資料</summary>
	System.Collections.Generic.List<ushort> SectClass(ESect ieKind, bool iIsClearData = false)
	{
		// Returns a new list, so callers can change the result without touching the cached lists.
		CatchData();

		if (iIsClearData) FireAyReset();
		System.Collections.Generic.List<ushort> l_List = new System.Collections.Generic.List<ushort>();

		for (int i = 0; i < this.m_SectArrayList[(byte)ieKind - 1].Count; i++)
		{//for
			l_List.Add(this.m_SectArrayList[(byte)ieKind - 1][i]);
		}//for

		return l_List;
	}//派別 抓 人 找ID 加入List(iIsClearData)任何FIRE都可以清除FireAy資料

	/// <summary>男女分類 抓 人 找ID 加入List(iIsClearData)任何FIRE都可以清除FireAy資料</summary>
	System.Collections.Generic.List<ushort> SectClass(EGender ieKind, bool iIsClearData = false)
	{
		CatchData();

		if (iIsClearData) FireAyReset();
		System.Collections.Generic.List<ushort> l_List = new System.Collections.Generic.List<ushort>();

		for (int i = 0; i < this.m_GenderList[(byte)ieKind].Count; i++)
		{//for
			l_List.Add(this.m_GenderList[(byte)ieKind][i]);
		}//for

		return l_List;
	}//男女分類 抓 人 找ID 加入List(iIsClearData)任何FIRE都可以清除FireAy資料

	/// <summary>攻擊分類 抓 人 找ID 加入List(iIsClearData)任何FIRE都可以清除FireAy資料</summary>
	System.Collections.Generic.List<ushort> SectClass(EDamageType ieKind, bool iIsClearData = false)
	{
		CatchData();

		if (iIsClearData) FireAyReset();
		System.Collections.Generic.List<ushort> l_List = new System.Collections.Generic.List<ushort>();

		// This enum is offset by 2, unlike the stored DamageType, which is offset by 1. Enum value
		// 3 reads m_DamageType[1], and values below 2 give an empty list.
		if ((byte)ieKind >= 2)
		{
			for (int i = 0; i < this.m_DamageType[(byte)ieKind - 2].Count; i++)
			{//for
				l_List.Add(this.m_DamageType[(byte)ieKind - 2][i]);
			}//for
		}

		return l_List;
	}//攻擊分類 抓 人 找ID 加入List(iIsClearData)任何FIRE都可以清除FireAy資料

	/// <summary>職業分類 (兵)抓 人 找ID 加入List(iIsClearData)任何FIRE都可以清除FireAy資料</summary>
	System.Collections.Generic.List<ushort> SectClass(EWeapon ieKind, bool iIsClearData = false)
	{
		CatchData();

		if (iIsClearData) FireAyReset();
		System.Collections.Generic.List<ushort> l_List = new System.Collections.Generic.List<ushort>();

		// An enum value of zero gives an empty list and does not index the array.
		if ((byte)ieKind >= 1)
		{
			for (int i = 0; i < this.m_ArmsType[(byte)ieKind - 1].Count; i++)
			{//for
				l_List.Add(this.m_ArmsType[(byte)ieKind - 1][i]);
			}//for
		}

		return l_List;
	}//職業分類 (兵)抓 人 找ID 加入List(iIsClearData)任何FIRE都可以清除FireAy資料

	/// <summary>職業分類攻 抓 人 找ID 加入List(iIsClearData)任何FIRE都可以清除FireAy資料</summary>
	System.Collections.Generic.List<ushort> SectClass(EFeature ieKind, bool iIsClearData = false)
	{
		CatchData();

		if (iIsClearData) FireAyReset();
		System.Collections.Generic.List<ushort> l_List = new System.Collections.Generic.List<ushort>();

		if ((byte)ieKind >= 1)
		{
			for (int i = 0; i < this.m_Feature[(byte)ieKind - 1].Count; i++)
			{//for
				l_List.Add(this.m_Feature[(byte)ieKind - 1][i]);
			}//for
		}

		return l_List;
	}//職業分類攻 抓 人 找ID 加入List(iIsClearData)任何FIRE都可以清除FireAy資料

	/// <summary>抓資料</summary>
	void CatchData()
	{
		this.SectKind();
		D.Log("抓資料");
	}//抓資料

	/// <summary>推薦部隊</summary>
	public void RecommendHero(params ETeamRecommend[] ieRecommendList)
	{
		// The default is the non-"or" mode, which keeps only ids shared between categories.
		RecommendHero(false, ieRecommendList);
	}

	/// <summary>推薦部隊 "或" 呼叫</summary>
	public void RecommendHero(bool iIsOr, params ETeamRecommend[] ieRecommendList)
	{
		// Any rejected input returns before FireAyReset, so the previous m_FireAy stays as it was.
		if (ieRecommendList.Length == 0)
		{
			D.LogError("沒有東西");
			return;
		}

		if (ieRecommendList.Length == 1)
		{
			if ((byte)ieRecommendList[0] > 0 && (byte)ieRecommendList[0] <= 32)
			{}
			else
			{
				D.LogWarning("Enum有誤");
				return;
			}
		}
		else if (ieRecommendList.Length > 1)
		{
			for (int i = 0; i < ieRecommendList.Length; i++)
			{
				if ((byte)ieRecommendList[0] > 0 && (byte)ieRecommendList[0] <= 17)
				{}
				else
				{
					D.LogWarning("值有誤 或 兩者以上相加只能選單一 30以下");
					return;
				}
			}
		}

		FireAyReset();

		if (ieRecommendList.Length == 1)
		{
			this.m_FireAy = RecommendData(ieRecommendList[0]);
		}
		else if (ieRecommendList.Length > 1)
		{
			System.Collections.Generic.List<ushort> l_Ay = new System.Collections.Generic.List<ushort>();

			for (int i = 0; i < ieRecommendList.Length; i++)
			{
				// Each RecommendData list is already free of duplicates, so an id that repeats in
				// l_Ay came from two or more categories.
				l_Ay.AddRange(RecommendData((ETeamRecommend)ieRecommendList[i]));
			}

			// In "or" mode the lists are joined as they are. Girl [1,3] plus Sword [3,4] gives
			// [1,3,3,4].
			if (iIsOr)
			{
				for (int i = 0; i < l_Ay.Count; i++)
				{
					this.m_FireAy.Add(l_Ay[i]);
				}
			}
			else
			{
				// For the non-or path, an id counts only when it appears twice in a row in the
				// joined lists; l_Ay is sorted first so repeats sit next to each other.
				l_Ay.Sort();
				// With Girl [1,3] and Sword [3,4], the sorted list is [1,3,3,4]. At i=1 the id 3
				// matches, so it is added and one copy removed, leaving [1,3,4]. The loop then
				// ends, and m_FireAy is [3].
				for (int i = 0; i < l_Ay.Count - 1; i++)
				{
					if (l_Ay[i] == l_Ay[i + 1])
					{
						if (this.m_FireAy.IndexOf(l_Ay[i]) < 0) this.m_FireAy.Add(l_Ay[i]);
						l_Ay.RemoveAt(i);
					}
				}
			}
		}
	}//推薦部隊 "或" 呼叫

	/// <summary>推薦部隊資料庫 傳回值 此方法只會做查詢不會消除FireAy資料</summary>
	public System.Collections.Generic.List<ushort> RecommendData(ETeamRecommend ieRecommend)
	{
		// Only StFWD and Sjo use l_Ay. Other cases return SectClass's list directly, and an
		// unmatched value falls through to an empty list.
		System.Collections.Generic.List<ushort> l_Ay = new System.Collections.Generic.List<ushort>();
		switch (ieRecommend)
		{//swith
			case ETeamRecommend.Girl:	return this.SectClass(EGender.女);
			case ETeamRecommend.Boy:	return this.SectClass(EGender.男);

			case ETeamRecommend.External:	return this.SectClass(EDamageType.外功);
			case ETeamRecommend.Internal:	return this.SectClass(EDamageType.內功);

			case ETeamRecommend.Sword:			return this.SectClass(EWeapon.劍);
			case ETeamRecommend.PoleWeapon:		return this.SectClass(EWeapon.軟兵);
			case ETeamRecommend.HeavyWeapon:	return this.SectClass(EWeapon.重兵);
			case ETeamRecommend.Fist:			return this.SectClass(EWeapon.拳腳);

			case ETeamRecommend.ShingTianMen:		return this.SectClass(ESect.ShingTianMen);
			case ETeamRecommend.FengYunGu:			return this.SectClass(ESect.FengYunGu);
			case ETeamRecommend.WuJiYiGung:			return this.SectClass(ESect.WuJiYiGung);
			case ETeamRecommend.DuLungJiau:			return this.SectClass(ESect.DuLungJiau);
			case ETeamRecommend.ShiuanJianMen:		return this.SectClass(ESect.ShiuanJianMen);
			case ETeamRecommend.Other:				return this.SectClass(ESect.Other);

			case ETeamRecommend.Defend:				return this.SectClass(EFeature.防);
			case ETeamRecommend.Attack:				return this.SectClass(EFeature.攻);
			case ETeamRecommend.Support:			return this.SectClass(EFeature.輔);

			case ETeamRecommend.StFWD:
				l_Ay.AddRange(this.SectClass(ESect.ShingTianMen));
				l_Ay.AddRange(this.SectClass(ESect.FengYunGu));
				l_Ay.AddRange(this.SectClass(ESect.WuJiYiGung));
				l_Ay.AddRange(this.SectClass(ESect.DuLungJiau));
				break;
			case ETeamRecommend.Sjo:
				l_Ay.AddRange(this.SectClass(ESect.ShiuanJianMen));
				l_Ay.AddRange(this.SectClass(ESect.Other));
				break;
		}//swith

		// Sorts, then drops neighbouring equal ids. For example, [2,5,5,7] loses one 5 at i=1,
		// leaving [2,5,7].
		l_Ay.Sort();
		for (int i = 0; i < l_Ay.Count - 1; i++)
		{
			if (l_Ay[i] == l_Ay[i + 1])
			{
				l_Ay.RemoveAt(i);
			}
		}

		return l_Ay;
	}//推薦部隊資料庫 傳回值 此方法只會做查詢不會消除FireAy資料

	/// <summary>角色其他陣形 玩家過完設定後 他會直接切換成玩家的陣形需求 之後每次開啟無論是否切換 也都會是玩家目前所選陣形</summary>
	public void SaveOtherTeam(EOtherTeamIndex ieKind, uint[] iUintTeam = null, ushort[] iUshortTeam = null)
	{
		// Rejects kind 0, Max, or both arrays null. If both arrays are given, the ushort one wins.
		if (((int)ieKind == 0 || ieKind == EOtherTeamIndex.Max) || iUintTeam == null && iUshortTeam == null)
		{
			D.LogWarning("導入資料有錯或是一般隊伍");
			return;
		}

		if (iUshortTeam != null)
		{
			this.m_OtherTeam[(int)ieKind - 1] = iUshortTeam;
			return;
		}
		if (iUintTeam != null)
		{
			// Each uint is cast to ushort, which keeps only its low 16 bits, so 70000 becomes
			// 4464.
			this.m_OtherTeam[(int)ieKind - 1] = this.UintTouint(iUintTeam);
			return;
		}
	}//角色其他陣形 玩家過完設定後 他會直接切換成玩家的陣形需求 之後每次開啟無論是否切換 也都會是玩家目前所選陣形

	/// <summary>UINT轉UINT</summary>
	public ushort[] UintTouint(uint[] iUshortTeam = null)
	{
		if (iUshortTeam == null)
		{
			D.LogWarning("都沒資料");
			return null;
		}

		ushort[] l_temp = new ushort[iUshortTeam.Length];
		for (int i = 0; i < iUshortTeam.Length; i++)
		{
			l_temp[i] = (ushort)iUshortTeam[i];
		}

		return l_temp;
	}//UINT轉UINT

	/// <summary>抓取其他隊伍</summary>
	public ushort[] GetOtherTeam(EOtherTeamIndex ieKind)
	{
		// 0 返回 空
		if ((int)ieKind == 0)
		{
			// Kind 0 and slots that were never saved both give an empty array, never null. A saved
			// slot returns the stored array itself.
			return new ushort[0];
		}

		//副本沒玩家陣型資料
		if (this.m_OtherTeam[(int)ieKind - 1] == null) return new ushort[0];
		return this.m_OtherTeam[(int)ieKind - 1];
	}//抓取其他隊伍

	public void SaveMasterTeam(byte i_Kind,uint[] i_SaveMemberArray)
	{
		// Creates this login server's c_LocalTeamSave in the last account on first use. The same
		// step repeats in GetMasterTeam.
		if (!Singleton<Setting>.Inst.accounts[Singleton<Setting>.Inst.accounts.Count-1].m_LocalTeam.ContainsKey(Singleton<Role>.Inst.loginServerId))
			Singleton<Setting>.Inst.accounts[Singleton<Setting>.Inst.accounts.Count-1].m_LocalTeam.Add(Singleton<Role>.Inst.loginServerId, new c_LocalTeamSave(Singleton<Role>.Inst.loginServerId));

		// i_Kind is offset by 10, so kind 10 writes slot 0 and kind 12 writes slot 2. Setting.Save
		// then persists it.
		Singleton<Setting>.Inst.accounts[Singleton<Setting>.Inst.accounts.Count-1].m_LocalTeam[Singleton<Role>.Inst.loginServerId].m_MasterTeam[i_Kind -10] = i_SaveMemberArray;
		Singleton<Setting>.Inst.Save();
	}
	public uint[] GetMasterTeam(EActivityType i_AT)
	{
		int l_TeamIndex = 0;
		switch(i_AT)
		{
		// Master_1 through Master_3 map to slots 0 through 2. Any other activity type falls back
		// to slot 0.
		case EActivityType.Master_1: l_TeamIndex = 0; break;
		case EActivityType.Master_2: l_TeamIndex = 1; break;
		case EActivityType.Master_3: l_TeamIndex = 2; break;
		}
		return GetMasterTeam(l_TeamIndex);
	}
	public uint[] GetMasterTeam(int i_TeamIndex)
	{
		if (!Singleton<Setting>.Inst.accounts[Singleton<Setting>.Inst.accounts.Count-1].m_LocalTeam.ContainsKey(Singleton<Role>.Inst.loginServerId))
			Singleton<Setting>.Inst.accounts[Singleton<Setting>.Inst.accounts.Count-1].m_LocalTeam.Add(Singleton<Role>.Inst.loginServerId, new c_LocalTeamSave(Singleton<Role>.Inst.loginServerId));
		
		uint[] l_Team = Singleton<Setting>.Inst.accounts[Singleton<Setting>.Inst.accounts.Count-1].m_LocalTeam[Singleton<Role>.Inst.loginServerId].m_MasterTeam[i_TeamIndex];
		// A first entry of zero marks the slot as unset. It is then filled from the first team in
		// Warrior's deploy data and saved before being returned.
		if (l_Team[0] == 0)
		{
			Singleton<Setting>.Inst.accounts[Singleton<Setting>.Inst.accounts.Count-1].m_LocalTeam[Singleton<Role>.Inst.loginServerId].m_MasterTeam[i_TeamIndex] =  Singleton<Warrior>.Inst.m_DeploySaveData.teamInfo[0].HeroIDAy;
			l_Team = Singleton<Setting>.Inst.accounts[Singleton<Setting>.Inst.accounts.Count-1].m_LocalTeam[Singleton<Role>.Inst.loginServerId].m_MasterTeam[i_TeamIndex];
			Singleton<Setting>.Inst.Save();
		}

		return l_Team;
	}

	#region Local function
	/// <summary>舊版轉新版推薦</summary>
	/// <param name="iOldESectArray">old eSectArray.</param>
	public ETeamRecommend[] TeamRecommend_Converter(params ESect[] iOldESectArray)
	{
		// Each known sect maps to the ETeamRecommend of the same name. Other values are dropped,
		// so the result can be shorter than the input.
		List<ETeamRecommend> l_Temp = new List<ETeamRecommend>();
		foreach(ESect l_OldESect in iOldESectArray)
		{
			switch (l_OldESect)
			{	
				case ESect.ShingTianMen:	l_Temp.Add(ETeamRecommend.ShingTianMen);		break;
				case ESect.FengYunGu:		l_Temp.Add(ETeamRecommend.FengYunGu);			break;
				case ESect.WuJiYiGung:		l_Temp.Add(ETeamRecommend.WuJiYiGung);			break;
				case ESect.DuLungJiau:		l_Temp.Add(ETeamRecommend.DuLungJiau);			break;
				case ESect.ShiuanJianMen:	l_Temp.Add(ETeamRecommend.ShiuanJianMen);			break;
				case ESect.Other:			l_Temp.Add(ETeamRecommend.Other);			break;
				default: break;
			}
		}

		return l_Temp.ToArray();
	}

	#endregion
}

/// <summary>
/// Pairs a hero id with a float blood value. Team keeps these in m_BloodData.
/// </summary>
public class TeamBlood
{ 
	public ushort m_HeroId;
	public float m_BloodValue;
}
