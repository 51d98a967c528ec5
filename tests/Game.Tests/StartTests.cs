using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The start: Main's path from the first scene to the terms and the login screen, with
// the views, tables and resource server folder that ship under src/Resources.
public class StartTests : IDisposable
{
	readonly string m_Data = Path.Combine(Path.GetTempPath(), "StartTests-" + Guid.NewGuid().ToString("N"));
	readonly string m_OldData = Application.persistentDataPath;

	public void Dispose()
	{
		ResetGame();
		Application.absoluteURL = "";
		Application.persistentDataPath = m_OldData;
		if (Directory.Exists(m_Data))
			Directory.Delete(m_Data, true);
	}

	// What a new process would start without: the objects, the screens UIs knows and the
	// singletons that the start fills.
	static void ResetGame()
	{
		EngineLoop.Reset();
		foreach (FieldInfo field in typeof(UIs).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			if (field.GetValue(null) is IEnumerable && !(field.GetValue(null) is string))
				field.FieldType.GetMethod("Clear").Invoke(field.GetValue(null), null);
		Singleton<Setting>.DestroyInst();
		Singleton<Stage>.DestroyInst();
		Singleton<Data>.DestroyInst();
	}

	// A fresh engine and the first scene that player/Program.cs builds.
	static Transform StartGame()
	{
		ResetGame();
		return Program.BuildScene();
	}

	static bool RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 3000 && !done(); i++)
			EngineLoop.Step(1f / 30f);
		return done();
	}

	static void Click(Transform uiCamera, string path)
	{
		GameObject button = uiCamera.Find(path).gameObject;
		UICamera.Notify(button, "OnPress", true);
		UICamera.Notify(button, "OnPress", false);
		UICamera.Notify(button, "OnClick", null);
	}

	[Fact]
	public void FirstStart_ShowsTheTerms_AcceptingLeadsToLogin_SecondStartGoesStraightToLogin()
	{
		Application.persistentDataPath = m_Data;
		Transform ui = StartGame();

		Assert.True(RunUntil(() => UIs.Visible<UIContract>()));
		Assert.False(UIs.Visible<UILogin>());
		Click(ui, "UIContract/Btn_Check");
		Click(ui, "UIContract/Btn_Yes");
		Assert.True(RunUntil(() => UIs.Visible<UILogin>() && !UIs.Visible<UIWaiting>()));
		EngineLoop.Run(30, 1f / 30f);
		Assert.False(UIs.Visible<UIContract>());
		Assert.False(UIs.Visible<UIBuy_interface>());
		Assert.Equal("Quick start", ui.Find("UILogin/Login/Login1/Btn_Quick/Label").GetComponent<UILabel>().text);
		Application.Quit();

		// The same prefs folder, read again from the file.
		Application.persistentDataPath = m_Data;
		StartGame();

		Assert.True(RunUntil(() => UIs.Visible<UILogin>()));
		Assert.Null(UIs.GetUI<UIContract>());
		Assert.True(Setting.Inst.acceptedContract);
	}
}
