/*
 * Starts the game through GameHarness and checks what the data load leaves behind: values read
 * from the guide, dialog, head-icon and text tables, a head-icon table one byte short that stops
 * the start at the load-error box, and a package whose saved MD5 differs from the server's list
 * being fetched again on a second start.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Xunit;

// The data tables as the start loads them (Data.StartLoad through RMS): the rows each job reads,
// a file that doesn't match its reader, and the resource packages fetched from the server.
public class DataLoadTests
{
	[Fact]
	public void TheStart_LoadsTheRowsOfTheGuideAndSettingsTables()
	{
		using (GameHarness game = new GameHarness())
		{
			// Either state means the load is done; the terms screen may come before the login.
			Assert.True(game.RunUntil(() => Main.state == EScene.Contract || Main.state == EScene.Login));
			Assert.Equal(8, Data.Inst.m_HeadIconData.Count);
			Assert.Equal(61, Data.Inst.m_RookieMissionData[61].LessonID);
			Assert.Equal(62, Data.Inst.m_RookieGuideData[61].NextLessonID);
			Assert.Equal(102, Data.Inst.m_DialogData[101].m_NextDialog);
			Assert.Equal("Head icon changed.", Text.Get(2128));
		}
	}

	[Fact]
	public void ATableThatDoesNotMatchItsReader_StopsTheLoadWithTheLoadError()
	{
		string root = UnityEngine.Resources.RootPath;
		// The broken table goes into a copy of the whole resource tree, so the real files stay
		// intact.
		string copy = Path.Combine(Path.GetTempPath(), "DataLoadTests-" + Guid.NewGuid().ToString("N"));
		foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(copy, Path.GetRelativePath(root, file));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(file, to);
		}
		string table = Path.Combine(copy, "Table", "HeadIconData.bytes");
		// The range [..^1] drops the last byte, so the file no longer matches its reader.
		File.WriteAllBytes(table, File.ReadAllBytes(table)[..^1]);
		UnityEngine.Resources.RootPath = copy;
		try
		{
			using (GameHarness game = new GameHarness())
			{
				Assert.True(game.RunUntil(() => game.Visible("UICheckBox/Btn_Yes"), 600));
				Assert.Equal(Text.LoadDataError, game.Label("UICheckBox/Lab_Content"));
				Assert.Null(Data.Inst.m_HeadIconData);
				Assert.NotEqual(EScene.Login, Main.state);
			}
		}
		finally
		{
			// Runs even when an assert fails, so later harnesses load from the real folder again.
			UnityEngine.Resources.RootPath = root;
			Directory.Delete(copy, true);
		}
	}

	[Fact]
	public void APackageThatChangedOnTheServer_IsDownloadedAgainAtTheNextStart()
	{
		using (GameHarness game = new GameHarness())
		{
			Assert.True(game.RunUntil(() => Main.state == EScene.Contract || Main.state == EScene.Login));
			string server = File.ReadAllText(Path.Combine(UnityEngine.Resources.RootPath, "Server", "Android", "BasePackageList.txt"));
			string saved = Path.Combine(game.ClientData, "BasePackageList.txt");
			AssetInfoList local = JsonConvert.DeserializeObject<AssetInfoList>(File.ReadAllText(saved));
			// Any value that differs from the server's MD5 makes the package look out of date.
			local.Infos["Base"].MD5 = "an older Base";
			File.WriteAllText(saved, JsonConvert.SerializeObject(local));

			// StartClient resets the game and starts again on the same ClientData folder, so this
			// start reads the edited list.
			game.StartClient();
			Assert.True(game.RunUntil(() => Main.state == EScene.Contract || Main.state == EScene.Login));
			Assert.Equal(JsonConvert.DeserializeObject<AssetInfoList>(server).Infos["Base"].MD5,
				JsonConvert.DeserializeObject<AssetInfoList>(File.ReadAllText(saved)).Infos["Base"].MD5);
		}
	}
}
