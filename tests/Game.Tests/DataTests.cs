/*
 * Builds table files and packed files byte by byte, hands them to the game's readers, and checks
 * what the Data singleton, its lookups and the formula and file helpers give back. Each test gets
 * fresh Data and Bag singletons, a reset engine loop and its own temp folder. Dispose also drops
 * CompressManager and the static word lists on Text, so nothing carries into the next test. Table
 * bytes reach Data only through Load, which finds the loader registered for a table name. Rows
 * builds tables with Packet, while Write, WriteString and WriteHero lay out bytes by hand with a
 * BinaryWriter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Data tables and the file formats: table rows read from their binary form into Data, the lookups
/// and formulas that read them, and the packed files (LZ4 packages, zlib, BinaryAPI).
/// </summary>
public class DataTests : IDisposable
{
	/// <summary>
	/// The Guid in "N" form has no dashes, so each test instance gets a new folder. Dispose deletes
	/// it with everything inside.
	/// </summary>
	readonly string m_Dir = Path.Combine(Path.GetTempPath(), "DataTests_" + Guid.NewGuid().ToString("N"));

	public DataTests()
	{
		// Clearing the singletons first means the first Singleton<Data>.Inst in a test builds a
		// Data with no tables left from an earlier test.
		EngineLoop.Reset();
		Singleton<Data>.DestroyInst();
		Singleton<Bag>.DestroyInst();
		Directory.CreateDirectory(m_Dir);
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		Singleton<Data>.DestroyInst();
		Singleton<Bag>.DestroyInst();
		Singleton<CompressManager>.DestroyInst();
		// These lists are static on Text, so destroying the Data singleton does not clear them;
		// they are nulled so the dirty-word test's words do not reach later tests.
		Text.illegalNames = null;
		Text.dirtyWords = null;
		Directory.Delete(m_Dir, true);
	}

	/// <summary>
	/// Hands a table file's bytes to Data as StartLoad does once RMS has loaded the TextAsset.
	/// </summary>
	static void Load(string iTable, byte[] iBytes)
	{
		// GetTables is a non-public instance method, so it is called by reflection with NonPublic
		// | Instance. It returns the name-to-loader pairs that StartLoad feeds.
		KeyValuePair<string, Action<byte[]>>[] tables = (KeyValuePair<string, Action<byte[]>>[])typeof(Data)
			.GetMethod("GetTables", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Singleton<Data>.Inst, null);
		// For an unknown table name, Array.Find returns a default pair whose Value is null, so the
		// call throws instead of loading nothing.
		Array.Find(tables, t => t.Key == iTable).Value(iBytes);
	}

	/// <summary>
	/// A table whose rows the generic reader takes: the row count, then each row field by field.
	/// </summary>
	static byte[] Rows(params object[] iRows)
	{
		Packet packet = new Packet();
		// The row count goes first as an int (four bytes); the refusal test relies on this when it
		// cuts row[4..] to write its own count.
		packet.Add(iRows.Length);
		foreach (object row in iRows)
			packet.Add(row);
		// GetBytes(packet.Length) takes every byte written so far: the count and all rows.
		return packet.GetBytes(packet.Length);
	}

	static byte[] Write(Action<BinaryWriter> iWrite)
	{
		using (MemoryStream ms = new MemoryStream())
		{
			// The writer is disposed before ToArray so its bytes are flushed into the stream;
			// MemoryStream.ToArray still works after the stream is closed.
			using (BinaryWriter bw = new BinaryWriter(ms))
				iWrite(bw);
			return ms.ToArray();
		}
	}

	/// <summary>
	/// A table string: its byte length (ushort), then UTF-16LE.
	/// </summary>
	static void WriteString(BinaryWriter iBw, string iText)
	{
		// Encoding.Unicode is UTF-16LE at two bytes per character, so the prefix is a byte count:
		// "Model" writes 10 and then 10 bytes.
		byte[] bytes = Encoding.Unicode.GetBytes(iText);
		iBw.Write((ushort)bytes.Length);
		iBw.Write(bytes);
	}

	static void LoadTexts(params string[] iTexts)
	{
		Load("Text", Write(bw =>
		{
			bw.Write(iTexts.Length);
			for (int i = 0; i < iTexts.Length; i++)
			{
				// Text ids count from 1, so LoadTexts("Fan", "Blade") makes Text.Get(1) "Fan" and
				// Text.Get(2) "Blade".
				bw.Write((uint)(i + 1));
				WriteString(bw, iTexts[i]);
			}
		}));
	}

	static ItemData Item(ushort iId, uint iName, EItemColor iColor = EItemColor.White, ushort iNextLevel = 0, ushort iMergeId = 0)
	{
		// With the defaults (0), the item has no next level and no merge recipe.
		return new ItemData { Id = iId, name = iName, color = iColor, equipNextLevelItem = iNextLevel, equipMergeID = iMergeId };
	}

	static MergeData Merge(ushort iId, uint iMoney, params MaterialData[] iMaterials)
	{
		return new MergeData { id = iId, materialData = iMaterials, compositeMoney = iMoney };
	}

	static MaterialData Material(ushort iId, byte iNum)
	{
		return new MaterialData { materialID = iId, num = iNum };
	}

	/// <summary>
	/// One hero row in DataReader.ReadHeroData's order; every number is picked so that a field read
	/// from the wrong place shows.
	/// </summary>
	static void WriteHero(BinaryWriter iBw, byte iId)
	{
		iBw.Write(iId);
		iBw.Write(900u);                       // NameStrIndex
		iBw.Write(true);                       // IsOpen
		foreach (string name in new[] { "Model", "Mat", "GodModel", "GodMat", "TenModel", "TenMat" })
			WriteString(iBw, name);
		iBw.Write((byte)ESkeleton.Woman);      // AnimatorIndex
		iBw.Write((byte)2);                    // Weapon
		iBw.Write((ushort)45);                 // Radius
		iBw.Write((ushort)180);                // Height
		iBw.Write((byte)1);                    // DamageType
		iBw.Write((byte)0);                    // Gender
		iBw.Write((byte)3);                    // Sect
		iBw.Write((byte)EFeature.Defend);      // Feature
		iBw.Write((byte)2);                    // LowestRank
		// The value at flat index n is n + 1. The test reads Attributes[2, 3] as 14, which is
		// index 13 = 2 * 5 + 3, so the 30 bytes fill rows of five.
		for (int i = 0; i < 30; i++)
			iBw.Write((byte)(i + 1));          // Attributes, rank-major
		iBw.Write((ushort)77);                 // BaseHP
		iBw.Write((ushort)500);                // SpecialSkillID
		for (int i = 0; i < 6; i++)
			iBw.Write((ushort)(601 + i));      // SkillIDs
		iBw.Write((ushort)33);                 // AIID
		for (int i = 0; i < 9; i++)
		{
			iBw.Write((byte)(i + 1));          // CaptainEffect kind
			iBw.Write((ushort)(10 * (i + 1)));
		}
		iBw.Write((ushort)12);                 // IconIndex
		iBw.Write(901u);                       // ExplainStrIndex
		for (int r = 0; r < 3; r++)
		{
			iBw.Write((ushort)(70 + r));       // relation ID
			iBw.Write(950u + (uint)r);
			iBw.Write(new byte[] { (byte)(r + 1), (byte)(r + 2), (byte)(r + 3) });
			for (int e = 0; e < 3; e++)
			{
				iBw.Write((byte)(e + 1));
				iBw.Write((ushort)(100 * r + e));
			}
		}
		// Voice is two bytes, 8 then 9, so Voice[1] is 9.
		iBw.Write((byte)8);                    // Voice
		iBw.Write((byte)9);
	}

	#region tables
	[Fact]
	public void HeroTable_RowsReadInTheTableLayoutAreKeptByHeroId()
	{
		Load("HeroData", Write(bw => { bw.Write(2); WriteHero(bw, 4); WriteHero(bw, 9); }));

		// Rows are keyed by the hero id byte, not by their position, so [9] is the second row
		// written.
		HeroData hero = Singleton<Data>.Inst.m_HeroData[9];
		Assert.Equal(2, Singleton<Data>.Inst.m_HeroData.Count);
		Assert.Equal(new[] { "Model", "GodMat", "TenModel" }, new[] { hero.ModelName, hero.GodUpMaterialName, hero.TenSeiUpModelName });
		Assert.Equal(EFeature.Defend, hero.Feature);
		Assert.Equal(14, hero.Attributes[2, 3]);
		Assert.Equal(606, hero.SkillIDs[5]);
		Assert.Equal(90, hero.CaptainEffect[8].value);
		Assert.Equal(new byte[] { 3, 4, 5 }, hero.Relations[2].HeroIDs);
		Assert.Equal(202, hero.Relations[2].AttrEffects[2].value);
		Assert.Equal(9, hero.Voice[1]);
	}

	/// <summary>
	/// A table that does not hold exactly as many rows as its count says is refused, by DataReader's
	/// readers (HeroData) and by the generic reader (ItemData) alike.
	/// </summary>
	[Theory]
	[InlineData("HeroData", 1, 1)]
	[InlineData("HeroData", 1, -1)]
	[InlineData("HeroData", 2, 0)]
	[InlineData("ItemData", 1, 1)]
	[InlineData("ItemData", 1, -1)]
	[InlineData("ItemData", 2, 0)]
	public void Tables_RefuseBuffersThatDoNotMatchTheirRowCount(string iTable, int iCount, int iExtraBytes)
	{
		// ItemData rows come from Rows with its own count cut off, so both tables take iCount from
		// the line below.
		byte[] row = iTable == "HeroData" ? Write(bw => WriteHero(bw, 1)) : Rows(Item(1, 1));
		if (iTable == "ItemData")
			row = row[4..];
		// (1, 1) leaves one stray zero byte after the row, (1, -1) cuts the row's last byte, and
		// (2, 0) claims a second row that is not there.
		byte[] table = Write(bw => { bw.Write(iCount); bw.Write(row); bw.Write(new byte[Math.Max(iExtraBytes, 0)]); });
		if (iExtraBytes < 0)
			Array.Resize(ref table, table.Length + iExtraBytes);

		Assert.ThrowsAny<Exception>(() => Load(iTable, table));
	}

	[Fact]
	public void TextTable_GivesTextByIdWithItemTagsFilledIn()
	{
		// The tag %102=7% is replaced by item 7's name text (name id 2, "Herb") at every
		// occurrence. Item 8 has no row, so its tag stays as written.
		LoadTexts("Take %102=7% and %102=7%, not %102=8%.", "Herb");
		Load("ItemData", Rows(Item(7, 2)));

		Assert.Equal("Take Herb and Herb, not %102=8%.", Text.Get(1));
		// An id past the table gives the empty string rather than throwing.
		Assert.Equal(string.Empty, Text.Get(3));
	}

	[Fact]
	public void DrawText_TagsColouredTextAndLeavesWhiteToTheLabel()
	{
		string text = Text.DrawText(string.Empty, "A", Text.white);
		text = Text.DrawText(text, "B", Text.yellow);
		text = Text.DrawSubText(text, "C", Text.red, ",");

		// White text gets no colour tag. Each DrawText starts a new line, while DrawSubText joins
		// with the separator it is given (","). Coloured text is closed with [-].
		Assert.Equal("A\n[dcb42d]B[-],[e65555]C[-]", text);
	}

	[Fact]
	public void DirtyWordAndIllegalNameTables_MaskAndRejectTheirWords()
	{
		// Both word tables use the IllegalNameData row type. Each dirty word is masked with one
		// '*' per character: "ab" becomes two stars and "badword" seven.
		Load("DirtyWord", Rows(new IllegalNameData { Id = 1, Text = "ab" }, new IllegalNameData { Id = 2, Text = "badword" }));
		Load("IllegalName", Rows(new IllegalNameData { Id = 1, Text = "GM" }));

		Assert.Equal("x**y****z", "xabybadwordz".ParseDirtyWord());
		Assert.False("TheGM".IsIllegalName());
		Assert.True("Player".IsIllegalName());
	}

	[Theory]
	[InlineData(2, 10, 3, 0, 0, 0, 4, 22)]
	[InlineData(3, 150, 25, 0, 0, 0, 4, 2)]
	[InlineData(5, 10, 5, 200, 0, 0, 4, 55)]
	[InlineData(6, 0, 2, 10, 20, 30, 25, 40)]
	[InlineData(11, 0, 0, 0, 7, 0, 1, 4)]
	[InlineData(13, 1, 2, 3, 4, 5, 5, 3)]
	[InlineData(15, 1, 2, 3, 4, 5, 2, 20000)]
	public void FormulaTable_GetFormulaResultAppliesTheRowsFormula(byte iFormulaNo, int iA, int iB, int iC, int iD, int iE, int iParam, int iResult)
	{
		Load("FormulaData", Write(bw =>
		{
			bw.Write(1);
			// Row layout: ushort id, byte formula number, then five ushort parameters A to E.
			bw.Write((ushort)40);
			bw.Write(iFormulaNo);
			foreach (int value in new[] { iA, iB, iC, iD, iE })
				bw.Write((ushort)value);
		}));

		// For example, formula 2 with A = 10, B = 3 and param 4 gives 10 + 3 * 4 = 22. Id 41 has
		// no row, so it gives 0.
		Assert.Equal(iResult, Function.GetFormulaResult(40, iParam));
		Assert.Equal(0, Function.GetFormulaResult(41, iParam));
	}

	[Fact]
	public void GreenTable_RelationExtraEffectsAreFoundByRelationAndRankSum()
	{
		Load("GreenData", Write(bw =>
		{
			bw.Write(2);
			foreach (byte[] row in new[] { new byte[] { 1, 1, 3 }, new byte[] { 2, 2, 1 } })
			{
				// Each row is three bytes followed by three effects of value row[0] * 10 + e.
				bw.Write(row);
				for (int e = 0; e < 3; e++)
				{
					bw.Write((byte)EAttributeEffect.StrAdd);
					bw.Write((ushort)(row[0] * 10 + e));
				}
			}
		}));

		// m_RelationExtraEffect is read only after this call builds it from the loaded GreenData
		// rows.
		Singleton<Data>.Inst.ChangeRelationExtraEffect();

		RelationExtraEffect[][] effects = Singleton<Data>.Inst.m_RelationExtraEffect;
		// The array is indexed by the row's first byte, then its third: row {1, 1, 3} lands at
		// [1][3] with effect 2 = 12, and row {2, 2, 1} lands at [2][1] with effect 0 = 20.
		Assert.Equal(12, effects[1][3].m_AttrEffects[2].value);
		Assert.Equal(20, effects[2][1].m_AttrEffects[0].value);
		Assert.Null(effects[1][2]);
		Assert.Empty(effects[0]);
	}

	/// <summary>
	/// The next-level item's recipe (material 0 is the result) must be in the bag; a short material
	/// that has a recipe of its own counts if that recipe can be met, and adds its cost.
	/// </summary>
	[Theory]
	[InlineData(2, true)]
	[InlineData(1, false)]
	public void ItemUpgrade_NeedsTheNextLevelRecipesMaterials(ushort iOreInBag, bool iCanUpgrade)
	{
		// Item 100 upgrades to 101, made by recipe 1: 101 ×1, 200 ×3 and 201 ×2 for 100 money.
		// Item 201 has its own recipe 2: 201 ×1 and 300 ×2 for 10 money.
		Load("ItemData", Rows(Item(100, 0, iNextLevel: 101), Item(101, 0, iMergeId: 1), Item(200, 0), Item(201, 0, iMergeId: 2), Item(300, 0)));
		Load("MergeData", Rows(Merge(1, 100, Material(101, 1), Material(200, 3), Material(201, 2)), Merge(2, 10, Material(201, 1), Material(300, 2))));
		// The bag holds 200 ×3 but only 201 ×1, one short. That shortfall is met only when recipe
		// 2's ore 300 ×2 is present, so 2 ore passes and 1 fails.
		Singleton<Bag>.Inst.AddBagItem(0, 0, new ItemSaveData(200, 3));
		Singleton<Bag>.Inst.AddBagItem(0, 1, new ItemSaveData(201, 1));
		Singleton<Bag>.Inst.AddBagItem(0, 2, new ItemSaveData(300, iOreInBag));

		Assert.Equal(iCanUpgrade, Singleton<Data>.Inst.itemData[100].IsItemCanUpgrade());
		// 100 for recipe 1 plus 10 for making the missing 201 gives 110.
		Assert.Equal(110u, Singleton<Data>.Inst.itemData[101].ConculateMoney(1));
		// m_MaterialInfoList is static and this test fills it, so it is cleared for the tests
		// after it.
		ItemUtil.m_MaterialInfoList.Clear();
	}

	/// <summary>
	/// A legend (GoldOne) item shows red like its label colour and frame particle.
	/// </summary>
	[Fact]
	public void ItemNameColour_FollowsTheItemsRarity()
	{
		LoadTexts("Fan", "Blade");
		Load("ItemData", Rows(Item(1, 1, EItemColor.Gold), Item(2, 2, EItemColor.GoldOne)));

		// Gold names are wrapped in [FFBE00] and GoldOne names in [D72837], each closed with [-].
		Assert.Equal("[FFBE00]Fan[-]", ItemUtil.SetItemNameAndColor(1));
		Assert.Equal("[D72837]Blade[-]", ItemUtil.SetItemNameAndColor(2));
	}
	#endregion

	#region file formats
	[Fact]
	public void Package_EachFileIsUnpackedIntoTheSaveFolder()
	{
		string oldPath = Application.persistentDataPath;
		// Unpacked files go under persistentDataPath, so it points at the test folder and is put
		// back in finally.
		Application.persistentDataPath = m_Dir;
		try
		{
			byte[][] contents = { Encoding.UTF8.GetBytes("Bundle1\n"), new byte[1500 * 1000] };
			// The seed is fixed, so the 1.5 MB of data are the same on every run.
			new System.Random(5).NextBytes(contents[1]);
			string[] names = { "ResourceList", "Bundle1" };
			byte[][] packed = new byte[2][];
			for (int i = 0; i < 2; i++)
			{
				string file = Path.Combine(m_Dir, "packed" + i);
				Assert.True(new LZ4Compress().Compress(contents[i], file));
				packed[i] = File.ReadAllBytes(file);
			}
			byte[] package = Write(bw =>
			{
				// Package layout: an int file count; per file a ushort name length, the UTF-8 name
				// and the int packed size; then the packed bodies in the same order. These ASCII
				// names have as many bytes as characters.
				bw.Write(2);
				for (int i = 0; i < 2; i++)
				{
					bw.Write((ushort)names[i].Length);
					bw.Write(Encoding.UTF8.GetBytes(names[i]));
					bw.Write(packed[i].Length);
				}
				bw.Write(packed[0]);
				bw.Write(packed[1]);
			});

			CoroutineMgr.CoroutineEx unpack = CoroutineMgr.StartCoroutineEx(Singleton<CompressManager>.Inst.DataReadAndDeCompress(package));
			// The coroutine is stepped at most 100 frames of 0.02 s, stopping as soon as it no
			// longer exists.
			for (int frame = 0; frame < 100 && CoroutineMgr.IsExists(unpack); frame++)
				EngineLoop.Step(0.02f);

			// The name ResourceList is saved with .txt, and any other name with .unity3d.
			Assert.Equal(contents[0], File.ReadAllBytes(Path.Combine(m_Dir, "ResourceList.txt")));
			Assert.Equal(contents[1], File.ReadAllBytes(Path.Combine(m_Dir, "Bundle1.unity3d")));
		}
		finally
		{
			Application.persistentDataPath = oldPath;
		}
	}

	[Fact]
	public void Zlib_InflatesDataLargerThanItsFirstBufferAndRefusesBrokenData()
	{
		byte[] data = new byte[5000];
		// Each byte value repeats 100 times, so the 5000 bytes compress well.
		for (int i = 0; i < data.Length; i++)
			data[i] = (byte)(i / 100);
		byte[] packed;
		using (MemoryStream ms = new MemoryStream())
		{
			// Two bytes before the zlib stream make offset 2 the start of the data, which checks
			// the offset argument.
			ms.Write(new byte[] { 9, 9 }, 0, 2);
			// leaveOpen keeps ms usable after the zlib stream is disposed, and disposing it writes
			// the stream's final block.
			using (ZLibStream zlib = new ZLibStream(ms, CompressionLevel.Optimal, true))
				zlib.Write(data, 0, data.Length);
			packed = ms.ToArray();
		}
		string path = Path.Combine(m_Dir, "inflated");

		Assert.Equal(data, zlibUtils.DeCompress(packed, 2, packed.Length - 2));
		Assert.True(zlibUtils.DecompressThenSave(path, packed, 2, packed.Length - 2));
		Assert.Equal(data, File.ReadAllBytes(path));
		// Starting at offset 0 reads the two 9 bytes as the stream header, which the test expects
		// to fail with an IOException.
		Assert.ThrowsAny<IOException>(() => zlibUtils.DeCompress(packed, 0, packed.Length));
	}

	[Fact]
	public void BinaryAPI_LoadsTheListSavedBesideThePath()
	{
		string path = Path.Combine(m_Dir, "Records");
#pragma warning disable SYSLIB0011
		// Binary2Data is given the path without ".bytes" and reads the file with that ending.
		// SYSLIB0011 is the obsolete warning for BinaryFormatter.
		using (FileStream fs = File.Create(path + ".bytes"))
			new BinaryFormatter().Serialize(fs, new List<string> { "a", "b" });
#pragma warning restore SYSLIB0011

		Assert.Equal(new List<string> { "a", "b" }, BinaryAPI.Binary2Data<string>(path));
		// A path with no saved file gives null.
		Assert.Null(BinaryAPI.Binary2Data<string>(Path.Combine(m_Dir, "None")));
	}
	#endregion
}
