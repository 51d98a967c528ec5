/*
 * Loads the game's static tables and holds them as fields of one shared Data instance. StartLoad
 * runs as a coroutine: for each pair of file name and fill action from GetTables, it waits for RMS
 * to load the file, and then Fill runs the action. The action parses the bytes through DataReader
 * or ReadRows, stores the result, and for some tables also builds a derived index such as townData
 * or randomNameList. A missing file or a parse that throws stops the whole load at that table. The
 * relation effect table is not built while loading; ChangeRelationExtraEffect must run after
 * GreenData has loaded to build it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's data tables. StartLoad reads each table file through RMS as a TextAsset: a signed
/// little-endian row count, then the rows back to back. Rows that DataReader has a reader for are
/// read by it; the others are read field by field in declaration order by Packet's reader (the
/// same layout: numbers little-endian, strings as a ushort byte length and UTF-16, arrays as many
/// elements as their myatt says).
/// </summary>
public class Data : Singleton<Data>
{
	/// <summary>
	/// The format pads the plant id to five digits: plant 42 gives PLANT_00042, and an id with more
	/// digits is written in full.
	/// </summary>
	private const string PLANT_NAME_FORMAT = "PLANT_{0:00000}";

	// FTP_Word's entries, fetched from the resource server as .txt files.
	private static readonly string[] FTP_TXT = { "Contract", "Announcement" };

	/// <summary>
	/// Starts empty so that lookups made before loading find nothing instead of failing on null;
	/// the Text table replaces it with a new dictionary.
	/// </summary>
	public Dictionary<uint, string> textDictionary = new Dictionary<uint, string>();

	/// <summary>
	/// Each table field from here on stays null until StartLoad reaches its table. If a load stops
	/// early, the tables after the failing one keep whatever they held before.
	/// </summary>
	public Dictionary<ushort, ItemData> itemData;
	public Dictionary<byte, HeroData> m_HeroData;
	public Dictionary<ushort, NpcData> npcData;
	/// <summary>
	/// NPC id, then level, then that level's growth row.
	/// </summary>
	public Dictionary<ushort, Dictionary<ushort, NpcGrowData>> npcGrowData;
	public Dictionary<ushort, SkillData> m_SkillData;
	public Dictionary<ushort, StatusData> m_StatusData;
	/// <summary>
	/// The battle's pre-rolled random values.
	/// </summary>
	public RandomData[] m_RandomData;
	public Dictionary<ushort, ActionData> m_ActionData;
	public Dictionary<ushort, AIData> m_AIData;
	public Dictionary<ushort, StageData> stageData;
	public Dictionary<ushort, StageLogicData> m_DicStageLogicData;
	public Dictionary<ushort, StageTriggerData> stageTriggerData;
	public Dictionary<ushort, NpcStageData> npcStageData;
	public Dictionary<ushort, WorldData> WorldDataDic;
	/// <summary>
	/// Counts only WorldData rows whose Type is Stage, one per distinct ID.
	/// </summary>
	public ushort m_WorldStageCount;
	/// <summary>
	/// Area → big stage order → stage id, for the areas' puzzle pictures.
	/// </summary>
	public Dictionary<int, Dictionary<int, ushort>> townData;
	public Dictionary<int, TownPuzzleRewardData> townPuzzleRewardData;
	public Dictionary<byte, ActivityData> m_DactivityData;
	public Dictionary<ushort, MallData> mallData;
	public Dictionary<ushort, MallEventData> malleventData;
	public Dictionary<EUISell, UISellData> uiSellData;
	public Dictionary<ushort, VipData> vipData;
	public Dictionary<byte, IAGoldData> iaGoldData;
	public Dictionary<ushort, LVData> lvData;
	public LVUpData[] lvUpData;
	public Dictionary<ushort, FormulaData> formulaData;
	public Dictionary<ushort, MissionData> missionData;
	public Dictionary<ushort, AchievementData2> achievementData2;
	public Dictionary<ushort, LoginRewareData> loginRewareData;
	public Dictionary<ushort, LuckyBagData> luckyBagData;
	public Dictionary<ushort, MergeData> mergeData;
	public MaterialKeyArray syntheticMaterialKeyArray;
	public Dictionary<ushort, IntensifyData> m_IntensifyData;
	public Dictionary<ushort, PurifyValue> m_PurifyValue;
	public Dictionary<ushort, EnchantingData> m_EnchantingData;
	public Dictionary<ushort, SpecialattrData> m_SpecialattrData;
	public List<HeroEquipData> heroEquipListData;
	public Dictionary<byte, GashaponItemDataType> m_GashaponItemData;
	public Dictionary<EGashaponKind, GashaponKindDataType> m_GashaponKindData;
	public Dictionary<byte, HeadIconDataType> m_HeadIconData;
	public Dictionary<ushort, UINpcData> m_UINpcData;
	public Dictionary<ushort, DialogData> m_DialogData;
	public Dictionary<ushort, BuildData> m_BuildData;
	public Dictionary<ushort, OrganizeData> organizeData;
	public GuildActivityRewardData[] guildActivityRewardData;
	public Dictionary<ushort, TransportData> m_TansportData;
	public Dictionary<ushort, RecallData> m_RecallData;
	public Dictionary<ushort, RookieGuideDataType> m_RookieGuideData;
	public Dictionary<ushort, RookieMissionDataType> m_RookieMissionData;
	public Dictionary<ushort, ArenaRewardData> m_DPVPReward;
	public EatCookieData[] eatCookieData;
	public IndianaPageData[] indianaPageData;
	public IndianaMergeData[] indianaMergeData;
	public Dictionary<int, EmojiData> emojiData;
	public RandomNameData[] randomNameData;
	/// <summary>
	/// Indexes into randomNameData, one list per name group.
	/// </summary>
	public List<List<int>> randomNameList;
	public Dictionary<int, ServerData> serverData;
	/// <summary>
	/// Server ids in the order of the server table, for the login list.
	/// </summary>
	public int[] ServerIdAy;

	/// <summary>
	/// Relation extra effects by relation index and rank sum, built from the green table by
	/// ChangeRelationExtraEffect.
	/// </summary>
	public RelationExtraEffect[][] m_RelationExtraEffect;
	public bool bChangeRelationEffect;
	/// <summary>
	/// Raw relation rows, kept only so that ChangeRelationExtraEffect can build
	/// m_RelationExtraEffect from them.
	/// </summary>
	private GreenData[] m_GreenData;

	/// <summary>
	/// Set only when every text has arrived, in the order of FTP_TXT.
	/// </summary>
	public string[] FTP_Word;
	public bool IsLoadFTPTxt;
	/// <summary>
	/// Runs from 0 to 1 as StartLoad finishes tables.
	/// </summary>
	public float loadProgress;

	/// <summary>
	/// Merge ids by material item id.
	/// </summary>
	public class MaterialKeyArray
	{
		private Dictionary<ushort, List<ushort>> m_Keys = new Dictionary<ushort, List<ushort>>();

		/// <summary>
		/// A material listed twice in the same merge is indexed once, because Contains skips the
		/// repeat.
		/// </summary>
		public void Add(ushort iItemID, ushort iKey)
		{
			List<ushort> keys;
			if (!m_Keys.TryGetValue(iItemID, out keys))
			{
				keys = new List<ushort>();
				m_Keys.Add(iItemID, keys);
			}
			if (!keys.Contains(iKey))
				keys.Add(iKey);
		}

		/// <summary>
		/// Returns a new array on each call, or null rather than an empty array for a material that
		/// no merge uses.
		/// </summary>
		public ushort[] Get(ushort iItemID)
		{
			List<ushort> keys;
			return m_Keys.TryGetValue(iItemID, out keys) ? keys.ToArray() : null;
		}
	}

	/// <summary>
	/// With 57 tables, finishing the tenth sets loadProgress to 10/57, about 0.175. After a
	/// failure, progress stays at the last finished table.
	/// </summary>
	public IEnumerator StartLoad()
	{
		KeyValuePair<string, Action<byte[]>>[] tables = GetTables();
		loadProgress = 0f;
		for (int i = 0; i < tables.Length; i++)
		{
			RMSUnityObject obj = new RMSUnityObject();
			// RMS delivers the loaded object through obj.data rather than a return value, so obj
			// must be read only after this wait.
			yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<TextAsset>(tables[i].Key, obj)).coroutine;
			TextAsset asset = obj.data as TextAsset;
			// The as-cast makes a missing file and a non-text asset alike fail here. Fill returns
			// false when the table's reader throws.
			if (asset == null || !Fill(tables[i], asset.bytes))
			{
				RMS.LoadDataError();
				yield break;
			}
			// Progress is updated only after the table has been filled, so it reaches 1 only when
			// the last table succeeds.
			loadProgress = (float)(i + 1) / tables.Length;
		}
	}

	/// <summary>
	/// Each key is the file name passed to RMS. Each action replaces its fields with the parsed
	/// rows, so a second load overwrites the first.
	/// </summary>
	private KeyValuePair<string, Action<byte[]>>[] GetTables()
	{
		return new KeyValuePair<string, Action<byte[]>>[]
		{
			Table("Text", b =>
			{
				// A fresh dictionary keeps a reload from carrying over old entries. If an idx
				// repeats, the later row's text wins.
				textDictionary = new Dictionary<uint, string>();
				foreach (UseTextData row in ReadRows<UseTextData>(b))
					textDictionary[row.idx] = row.text;
			}),
			Table("IllegalName", b => Text.illegalNames = ReadTexts(b)),
			Table("DirtyWord", b => Text.dirtyWords = ReadTexts(b)),
			Table("ServerData", b =>
			{
				// ServerIdAy keeps the file's row order for the login list, because dictionary
				// order is not guaranteed. A repeated id appears twice in ServerIdAy but only once
				// in serverData.
				ServerData[] rows = ReadRows<ServerData>(b);
				serverData = ToDictionary(rows, r => (int)r.Id);
				ServerIdAy = new int[rows.Length];
				for (int i = 0; i < rows.Length; i++)
					ServerIdAy[i] = rows[i].Id;
			}),
			Table("ItemData", b => itemData = ToDictionary(ReadRows<ItemData>(b), r => r.Id)),
			Table("HeroData", b => m_HeroData = ToDictionary(DataReader.ReadHeroDataArray(b), r => r.ID)),
			Table("NpcData", b => npcData = ToDictionary(DataReader.ReadNpcDataArray(b), r => r.Id)),
			Table("NpcGrowData", b =>
			{
				npcGrowData = new Dictionary<ushort, Dictionary<ushort, NpcGrowData>>();
				foreach (NpcGrowData row in DataReader.ReadNpcGrowDataArray(b))
				{
					// Rows are grouped by NPC id. A repeated pair of id and level keeps the later
					// row.
					if (!npcGrowData.ContainsKey(row.ID))
						npcGrowData.Add(row.ID, new Dictionary<ushort, NpcGrowData>());
					npcGrowData[row.ID][row.Level] = row;
				}
			}),
			Table("SkillData", b => m_SkillData = ToDictionary(DataReader.ReadSkillDataArray(b), r => r.Id)),
			Table("StatusData", b => m_StatusData = ToDictionary(DataReader.ReadStatusDataArray(b), r => r.Id)),
			Table("RandomData", b => m_RandomData = DataReader.ReadRandomDataArray(b)),
			Table("ActionData", b => m_ActionData = ToDictionary(DataReader.ReadActionDataArray(b), r => r.m_Id)),
			Table("AIData", b => m_AIData = ToDictionary(ReadRows(b, ReadAIData), r => r.ID)),
			Table("StageData", b =>
			{
				stageData = ToDictionary(ReadRows<StageData>(b), r => r.m_ID);
				townData = new Dictionary<int, Dictionary<int, ushort>>();
				foreach (StageData row in stageData.Values)
				{
					// Rows whose big-stage order is 0 are not indexed. Because townData is built
					// from stageData.Values, a repeated stage id adds only its later row.
					if (row.m_WhatNumberIsBigStage == 0)
						continue;
					if (!townData.ContainsKey(row.m_Area))
						townData.Add(row.m_Area, new Dictionary<int, ushort>());
					// If two stages share an area and an order, the one visited last wins.
					townData[row.m_Area][row.m_WhatNumberIsBigStage] = row.m_ID;
				}
			}),
			Table("StageLogicData", b => m_DicStageLogicData = ToDictionary(DataReader.ReadStageLogicDataArray(b), r => r.Id)),
			Table("StageTriggerData", b => stageTriggerData = ToDictionary(ReadRows<StageTriggerData>(b), r => r.Id)),
			Table("NpcStageData", b => npcStageData = ToDictionary(ReadRows<NpcStageData>(b), r => r.Id)),
			Table("WorldData", b =>
			{
				WorldDataDic = ToDictionary(DataReader.ReadWorldDataArray(b), r => r.ID);
				m_WorldStageCount = 0;
				foreach (WorldData row in WorldDataDic.Values)
				{
					if (row.Type == (byte)EWorldStageType.Stage)
						++m_WorldStageCount;
				}
			}),
			Table("TownPuzzleRewardData", b => townPuzzleRewardData = ToDictionary(ReadRows<TownPuzzleRewardData>(b), r => (int)r.Id)),
			Table("ActivityData", b => m_DactivityData = ToDictionary(ReadRows<ActivityData>(b), r => (byte)r.Id)),
			Table("MallData", b => mallData = ToDictionary(DataReader.ReadMallDataArray(b), r => r.id)),
			Table("MallEventData", b => malleventData = ToDictionary(ReadRows<MallEventData>(b), r => (ushort)r.Id)),
			Table("UISellData", b => uiSellData = ToDictionary(ReadRows<UISellData>(b), r => (EUISell)r.Id)),
			Table("VipData", b => vipData = ToDictionary(ReadRows<VipData>(b), r => (ushort)r.Id)),
			Table("IAGoldData", b => iaGoldData = ToDictionary(ReadRows<IAGoldData>(b), r => r.Id)),
			Table("LVData", b => lvData = ToDictionary(ReadRows<LVData>(b), r => r.m_Level)),
			Table("LVUpData", b => lvUpData = ReadRows<LVUpData>(b)),
			Table("FormulaData", b => formulaData = ToDictionary(ReadRows<FormulaData>(b), r => r.Id)),
			Table("MissionData", b => missionData = ToDictionary(ReadRows<MissionData>(b), r => r.Id)),
			Table("AchievementData2", b => achievementData2 = ToDictionary(ReadRows<AchievementData2>(b), r => r.Id)),
			Table("LoginRewareData", b => loginRewareData = ToDictionary(ReadRows<LoginRewareData>(b), r => r.Id)),
			Table("LuckyBagData", b => luckyBagData = ToDictionary(ReadRows<LuckyBagData>(b), r => r.Id)),
			Table("MergeData", b =>
			{
				// The merge table and its reverse index are rebuilt together. For each material id
				// of each merge, the index gets that merge's id, so a lookup by item gives every
				// merge that consumes it.
				mergeData = ToDictionary(ReadRows<MergeData>(b), r => r.id);
				syntheticMaterialKeyArray = new MaterialKeyArray();
				foreach (MergeData row in mergeData.Values)
				{
					foreach (MaterialData material in row.materialData)
					{
						// Material id 0 is never indexed.
						if (material.materialID != 0)
							syntheticMaterialKeyArray.Add(material.materialID, row.id);
					}
				}
			}),
			Table("IntensifyData", b => m_IntensifyData = ToDictionary(DataReader.ReadIntensifyDataArray(b), r => r.id)),
			Table("PurifyData", b =>
			{
				m_PurifyValue = new Dictionary<ushort, PurifyValue>();
				foreach (PurifyData row in DataReader.ReadPurifyDataArray(b))
				{
					PurifyValue value = new PurifyValue();
					value.ID = row.Id;
					value.Kind = row.Value;
					value.BasisValue = row.BasisValue;
					value.MaxValue = row.MaxValue;
					value.Weights = row.Weights;
					// Only the Value field of each wash practice entry is copied, into a plain
					// ushort array.
					value.Value = new ushort[row.WashPracticeValue.Length];
					for (int i = 0; i < value.Value.Length; i++)
						value.Value[i] = row.WashPracticeValue[i].Value;
					// BasisValue and the roll indexes pick values 0-based; MaxValue and the star
					// Weights pick them 1-based through Group.
					value.Group = value.Value;
					m_PurifyValue[value.ID] = value;
				}
			}),
			Table("EnchantingData", b => m_EnchantingData = ToDictionary(ReadRows<EnchantingData>(b), r => (ushort)r.Id)),
			Table("SpecialattrData", b => m_SpecialattrData = ToDictionary(DataReader.ReadSpecialattrDataArray(b), r => r.Id)),
			Table("HeroEquipData", b => heroEquipListData = new List<HeroEquipData>(DataReader.ReadHeroEquipDataArray(b))),
			Table("GreenData", b =>
			{
				m_GreenData = DataReader.ReadGreenDataArray(b);
				// Loading new green rows marks m_RelationExtraEffect as out of date until
				// ChangeRelationExtraEffect runs again.
				bChangeRelationEffect = false;
			}),
			Table("GashaponItemData", b => m_GashaponItemData = ToDictionary(DataReader.ReadGashaponItemDataTypeArray(b), r => r.ID)),
			Table("GashaponKindData", b => m_GashaponKindData = ToDictionary(DataReader.ReadGashaponKindDataTypeArray(b), r => r.Kind)),
			Table("HeadIconData", b => m_HeadIconData = ToDictionary(DataReader.ReadHeadIconDataTypeArray(b), r => r.ID)),
			Table("UINpcData", b => m_UINpcData = ToDictionary(DataReader.ReadUINpcDataArray(b), r => r.Id)),
			Table("DialogData", b => m_DialogData = ToDictionary(ReadRows<DialogData>(b), r => r.m_ID)),
			Table("BuildData", b => m_BuildData = ToDictionary(DataReader.ReadBuildDataArray(b), r => r.Id)),
			Table("OrganizeData", b => organizeData = ToDictionary(ReadRows<OrganizeData>(b), r => r.GuildLv)),
			Table("GuildActivityRewardData", b => guildActivityRewardData = ReadRows<GuildActivityRewardData>(b)),
			Table("TransportData", b => m_TansportData = ToDictionary(DataReader.ReadTransportDataArray(b), r => r.Id)),
			Table("RecallData", b => m_RecallData = ToDictionary(DataReader.ReadRecallDataArray(b), r => r.ChapterID)),
			Table("RookieGuideData", b => m_RookieGuideData = ToDictionary(DataReader.ReadRookieGuideDataTypeArray(b), r => r.LessonID)),
			Table("RookieMissionData", b => m_RookieMissionData = ToDictionary(DataReader.ReadRookieMissionDataTypeArray(b), r => r.LessonID)),
			Table("ArenaRewardData", b => m_DPVPReward = ToDictionary(ReadRows<ArenaRewardData>(b), r => r.ID)),
			Table("EatCookieData", b => eatCookieData = ReadRows<EatCookieData>(b)),
			Table("IndianaPageData", b => indianaPageData = ReadRows<IndianaPageData>(b)),
			Table("IndianaMergeData", b => indianaMergeData = ReadRows<IndianaMergeData>(b)),
			Table("EmojiData", b => emojiData = ToDictionary(ReadRows<EmojiData>(b), r => (int)r.Id)),
			Table("RandomNameData", b =>
			{
				randomNameData = ReadRows<RandomNameData>(b);
				// Groups are listed in the order they first appear, not by groupIndex value. With
				// row groupIndexes 2, 0, 2, randomNameList[0] is [0, 2] (group 2) and
				// randomNameList[1] is [1] (group 0).
				randomNameList = new List<List<int>>();
				Dictionary<byte, List<int>> groups = new Dictionary<byte, List<int>>();
				for (int i = 0; i < randomNameData.Length; i++)
				{
					List<int> group;
					if (!groups.TryGetValue(randomNameData[i].groupIndex, out group))
					{
						group = new List<int>();
						groups.Add(randomNameData[i].groupIndex, group);
						randomNameList.Add(group);
					}
					group.Add(i);
				}
			}),
		};
	}

	/// <summary>
	/// A file that doesn't match its reader fails the load like a missing one.
	/// </summary>
	private static bool Fill(KeyValuePair<string, Action<byte[]>> table, byte[] bytes)
	{
		// Any exception from the reader, including one from DataReader, is logged with the table's
		// file name and turned into a false result, which stops StartLoad.
		try
		{
			table.Value(bytes);
			return true;
		}
		catch (Exception ex)
		{
			D.LogError(table.Key + ": " + ex.Message);
			return false;
		}
	}

	private static KeyValuePair<string, Action<byte[]>> Table(string name, Action<byte[]> fill)
	{
		return new KeyValuePair<string, Action<byte[]>>(name, fill);
	}

	/// <summary>
	/// Reads a table whose rows DataReader has no reader for.
	/// </summary>
	private static T[] ReadRows<T>(byte[] tdata)
	{
		// Each row is read as a whole by Packet's generic reader, in the field layout the class
		// summary describes.
		return ReadRows(tdata, packet => packet.Get<T>());
	}

	private static T[] ReadRows<T>(byte[] tdata, Func<Packet, T> readRow)
	{
		Packet packet = new Packet();
		packet.Add(tdata, 0, tdata.Length);
		// A negative count makes the array allocation throw, and Fill catches that as a failed
		// table.
		int itemCount = packet.Get<int>();
		T[] rows = new T[itemCount];
		// For example, if the count says 3 but the bytes run out after 2 rows, the check before
		// the third row throws.
		for (int i = 0; i < itemCount; ++i)
		{
			// Packet gives default values past the end instead of throwing, so a missing row is
			// caught here.
			if (packet.Length == 0)
				throw new Exception("read " + typeof(T).Name + " error");
			rows[i] = readRow(packet);
		}
		// Bytes left after the last row mean the row layout did not match the file, so the table
		// is rejected rather than half-trusted.
		if (packet.Length != 0)
		{
			throw new Exception("read " + typeof(T).Name + " error");
		}
		return rows;
	}

	/// <summary>
	/// An AI row's arrays have no fixed size: each is preceded by its element count, a byte.
	/// </summary>
	private static AIData ReadAIData(Packet packet)
	{
		AIData data = new AIData();
		// Layout of a row: the ushort ID, a byte count of behaviors, then for each behavior the
		// CDGroup byte, the CDTime ushort, the Probability byte, a byte count of conditions, each
		// condition's kind and parameters, and finally the action's kind and parameters.
		data.ID = packet.Get<ushort>();
		// Byte counts cap each list at 255 entries.
		data.Behaviors = new AIBehavior[packet.Get<byte>()];
		for (int i = 0; i < data.Behaviors.Length; i++)
		{
			AIBehavior behavior = new AIBehavior();
			behavior.CDGroup = packet.Get<byte>();
			behavior.CDTime = packet.Get<ushort>();
			behavior.Probability = packet.Get<byte>();
			behavior.Conds = new AICondition[packet.Get<byte>()];
			for (int j = 0; j < behavior.Conds.Length; j++)
			{
				behavior.Conds[j] = new AICondition();
				behavior.Conds[j].CondKind = packet.Get<EAIConditionKind>();
				behavior.Conds[j].Paras = ReadParas(packet);
			}
			behavior.Action = new AIAction();
			behavior.Action.ActionKind = packet.Get<EAIActionKind>();
			behavior.Action.Paras = ReadParas(packet);
			data.Behaviors[i] = behavior;
		}
		return data;
	}

	private static ushort[] ReadParas(Packet packet)
	{
		// A count of 0 gives an empty array rather than null.
		ushort[] paras = new ushort[packet.Get<byte>()];
		for (int i = 0; i < paras.Length; i++)
			paras[i] = packet.Get<ushort>();
		return paras;
	}

	private static List<string> ReadTexts(byte[] tdata)
	{
		// Both the IllegalName and DirtyWord tables use IllegalNameData rows; only each row's Text
		// is kept, in file order.
		List<string> texts = new List<string>();
		foreach (IllegalNameData row in ReadRows<IllegalNameData>(tdata))
			texts.Add(row.Text);
		return texts;
	}

	/// <summary>
	/// A repeated key keeps the later row.
	/// </summary>
	private static Dictionary<TKey, TRow> ToDictionary<TKey, TRow>(TRow[] rows, Func<TRow, TKey> key)
	{
		// Assigning through the indexer, unlike Add, does not throw on a repeated key.
		Dictionary<TKey, TRow> dictionary = new Dictionary<TKey, TRow>(rows.Length);
		foreach (TRow row in rows)
			dictionary[key(row)] = row;
		return dictionary;
	}

	public void ChangeRelationExtraEffect()
	{
		// The outer index is RelationIndex and the inner index is RankSum. Gaps are filled: rows
		// only for relation 1, rank sum 2 give an empty array at [0] and an array of length 3 at
		// [1], whose slots 0 and 1 hold the type's default.
		List<RelationExtraEffect[]> relations = new List<RelationExtraEffect[]>();
		// With no green rows loaded, the result is an empty array, and the flag is still set.
		if (m_GreenData != null)
		{
			foreach (GreenData row in m_GreenData)
			{
				while (relations.Count <= row.RelationIndex)
					relations.Add(new RelationExtraEffect[0]);
				RelationExtraEffect[] ranks = relations[row.RelationIndex];
				if (ranks.Length <= row.RankSum)
				{
					// Array.Resize makes a new array, so it has to be stored back into the list,
					// or the write below would go to an array the list no longer holds.
					Array.Resize(ref ranks, row.RankSum + 1);
					relations[row.RelationIndex] = ranks;
				}
				// A repeated pair of relation and rank sum keeps the later row.
				ranks[row.RankSum] = row.m_Effect;
			}
		}
		m_RelationExtraEffect = relations.ToArray();
		bChangeRelationEffect = true;
	}

	/// <summary>
	/// Reads plant file PLANT_nnnnn into obj.data as a PlantData; obj.data stays null when the file
	/// is missing. Each object: kind (byte), phase and parameter (int), model (string), position
	/// (three ints, 0.01 units), rotation (four floats), scale and collider (three floats each).
	/// </summary>
	public IEnumerator LoadPlantData(uint plantId, RMSSystemObject obj)
	{
		// Cleared first so that a caller reusing obj sees null for a missing file rather than an
		// earlier plant.
		obj.data = null;
		RMSUnityObject resource = new RMSUnityObject();
		yield return CoroutineMgr.StartCoroutineEx(RMS.LoadEx<TextAsset>(string.Format(PLANT_NAME_FORMAT, plantId), resource)).coroutine;
		TextAsset asset = resource.data as TextAsset;
		if (asset == null)
			yield break;

		Packet packet = new Packet();
		packet.Add(asset.bytes, 0, asset.bytes.Length);
		int count = packet.Get<int>();
		PlantData plant = new PlantData(plantId, count);
		for (int i = 0; i < count; i++)
		{
			PlantObjectData data = new PlantObjectData();
			data.kind = packet.Get<EPlantObject>();
			data.phase = packet.Get<int>();
			data.parameter = packet.Get<int>();
			data.model = packet.Get<string>();
			data.position = new HEVector3(packet.Get<int>(), packet.Get<int>(), packet.Get<int>());
			// Unity's Quaternion constructor takes x, y, z, w in that order, which is the order
			// the floats are stored in.
			data.rotation = new Quaternion(packet.Get<float>(), packet.Get<float>(), packet.Get<float>(), packet.Get<float>());
			data.scale = new Vector3(packet.Get<float>(), packet.Get<float>(), packet.Get<float>());
			data.collider = new Vector3(packet.Get<float>(), packet.Get<float>(), packet.Get<float>());
			plant.objects.Add(data);
		}
		// The plant is published only after every object has been read, so obj.data never holds a
		// half-filled plant.
		obj.data = plant;
	}

	/// <summary>
	/// Fetches the FTP_Word texts; IsLoadFTPTxt stays false if any of them fails.
	/// </summary>
	public IEnumerator LoadFTPtxt()
	{
		string[] words = new string[FTP_TXT.Length];
		// Texts are fetched one after another, each waiting for the last. The first error stops
		// the fetch, leaving FTP_Word as it was.
		for (int i = 0; i < FTP_TXT.Length; i++)
		{
			// Each URL is built from the server list location, the entry's name and the text file
			// suffix.
			WWW www = new WWW(RMSGlobal.GetServerListUrl(FTP_TXT[i] + RMSGlobal.TXT_FORMAT));
			yield return www;
			bool failed = !string.IsNullOrEmpty(www.error);
			words[i] = failed ? null : www.text;
			// The request is disposed after its text is read, in both the success and the failure
			// case.
			www.Dispose();
			if (failed)
				yield break;
		}
		FTP_Word = words;
		IsLoadFTPTxt = true;
	}
}
