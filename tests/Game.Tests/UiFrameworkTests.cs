/*
 * Runs the screen framework and the resource loaders against a private temporary resource root.
 * The constructor writes the dialog views into its LocalUI folder and points Resources.RootPath
 * there. Dispose frees the dialogs, clears the back stack, wait queue and loading list, restores
 * the old root and deletes the folder. Screen tests open and close UICheckBox and UIDLBox through
 * UIs and step EngineLoop. Scroll tests build a UIScrollViewEx in code and read which data index
 * each pooled row received. The remaining tests drive coroutines, the texture cache, UILink, HUD
 * numbers and the message queues on the same loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ResourceManagement;
using UnityEngine;
using Xunit;

// The screen framework (UIs, UIController, the yes/no dialog, UILink, the message queues) and
// resource loading (CoroutineMgr, the asset caches, the recycled scroll list).
public class UiFrameworkTests : IDisposable
{
	// The yes/no dialog's view, shared by the tests that answer one.
	internal const string CheckBoxView = """
	{ "name": "UI_CheckBox",
	  "components": [ { "type": "UICheckBox", "fields": {
	    "havePrevious": true,
	    "m_Lab_Title": { "ref": "Title" }, "m_Lab_Content": { "ref": "Content" },
	    "m_Btn_Yes": { "ref": "Yes" }, "m_Lab_Yes": { "ref": "Yes" },
	    "m_Btn_No": { "ref": "No" }, "m_Lab_No": { "ref": "No" },
	    "m_Btn_Text": { "ref": "Text" }, "m_Lab_Text": { "ref": "Text" },
	    "m_Lab_Extra": { "ref": "Extra" } } } ],
	  "children": [
	    { "name": "Title", "components": [ { "type": "UILabel" } ] },
	    { "name": "Content", "components": [ { "type": "UILabel" } ] },
	    { "name": "Yes", "components": [ { "type": "UILabel" } ] },
	    { "name": "No", "components": [ { "type": "UILabel" } ] },
	    { "name": "Text", "components": [ { "type": "UILabel" } ] },
	    { "name": "Extra", "components": [ { "type": "UILabel" } ] } ] }
	""";

	/// <summary>
	/// Every label field points at the one child L, which is enough for the box to open and close.
	/// </summary>
	const string DLBoxView = """
	{ "name": "UI_DLBox",
	  "components": [ { "type": "UIDLBox", "fields": {
	    "havePrevious": true,
	    "m_Label_Title": { "ref": "L" }, "m_Label_Sample": { "ref": "L" }, "m_Label_Normal": { "ref": "L" },
	    "m_Label_Full": { "ref": "L" }, "m_Label_Time": { "ref": "L" }, "m_Label_CD": { "ref": "L" },
	    "m_Label_OK": { "ref": "L" } } } ],
	  "children": [ { "name": "L", "components": [ { "type": "UILabel" } ] } ] }
	""";

	/// <summary>
	/// An empty ref points at the root object. The top message's tweens start disabled, and their
	/// onFinished entries call UIMessage's end methods when each tween ends.
	/// </summary>
	const string MessageView = """
	{ "name": "UI_Message",
	  "components": [ { "type": "UIPanel" },
	    { "type": "UIMessage", "fields": {
	      "m_Panel": { "ref": "" }, "m_Label_TopMsg": { "ref": "Top" }, "m_Sprite_TopMsg": { "ref": "Top" },
	      "m_TPTopMsg": { "ref": "Top" }, "m_TRTopMsg": { "ref": "Top" }, "m_CenterMsgTmp": { "ref": "Center" } } } ],
	  "children": [
	    { "name": "Top", "components": [ { "type": "UILabel" }, { "type": "UISprite" },
	      { "type": "TweenPosition", "enabled": false, "fields": { "duration": 0.2,
	        "onFinished": [ { "target": { "ref": "", "component": "UIMessage" }, "methodName": "TweenPostionEnd_TopMsg" } ] } },
	      { "type": "TweenRotation", "enabled": false, "fields": { "duration": 0.2,
	        "onFinished": [ { "target": { "ref": "", "component": "UIMessage" }, "methodName": "TweenRotationEnd_TopMsg" } ] } } ] },
	    { "name": "Center", "components": [
	      { "type": "MCenterMsgData", "fields": { "m_Label": { "ref": "Center" }, "m_Sprite": { "ref": "Center" },
	        "m_TweenAlpha": { "ref": "Center" }, "m_TweenScale": { "ref": "Center" }, "m_TweenPosition": { "ref": "Center" },
	        "m_BGTweenAlpha": { "ref": "Center" }, "m_BGTweenPosition": { "ref": "Center" } } },
	      { "type": "UILabel" }, { "type": "UISprite" }, { "type": "TweenAlpha", "enabled": false },
	      { "type": "TweenScale", "enabled": false }, { "type": "TweenPosition", "enabled": false } ] } ] }
	""";

	/// <summary>
	/// The temporary resource root for this test instance, made unique by a GUID.
	/// </summary>
	readonly string m_Root;
	/// <summary>
	/// The resource root in force before the test, put back in Dispose.
	/// </summary>
	readonly string m_OldRoot;

	public UiFrameworkTests()
	{
		// Resets the loop first, so steps in this test start from a fresh loop.
		EngineLoop.Reset();
		m_OldRoot = Resources.RootPath;
		m_Root = Path.Combine(Path.GetTempPath(), "ui-framework-" + Guid.NewGuid().ToString("N"));
		// Only the two dialog views are written here. LoadMessages later writes the message view
		// straight into the root, not into LocalUI.
		Directory.CreateDirectory(Path.Combine(m_Root, "LocalUI"));
		File.WriteAllText(Path.Combine(m_Root, "LocalUI", "UI_CheckBox.json"), CheckBoxView);
		File.WriteAllText(Path.Combine(m_Root, "LocalUI", "UI_DLBox.json"), DLBoxView);
		// Set after the files exist, so the first load through Resources finds them.
		Resources.RootPath = m_Root;
		// LoadMessages later parents the message view under this root through UIRoot.list.
		new GameObject("UI Root").AddComponent<UIRoot>();
	}

	public void Dispose()
	{
		// Frees the two local dialogs before clearing the stacks and queues, so the next test's
		// LoadLocalUI builds them anew.
		UIs.FreeUI<UICheckBox>();
		UIs.FreeUI<UIDLBox>();
		UIs.ClearUIStack();
		UIs.ClearWaitUI();
		// A screen whose load has not ended stays "loading"; tests that open one clear it.
		((List<string>)typeof(UIs).GetField("onLoadingUIList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		// Tests set the stage kind and drive UILink, so both singletons are destroyed.
		Singleton<Stage>.DestroyInst();
		Singleton<UILink>.DestroyInst();
		EngineLoop.Reset();
		// The old root is restored before the temporary folder is deleted recursively.
		Resources.RootPath = m_OldRoot;
		Directory.Delete(m_Root, true);
	}

	[Fact]
	public void OpenUI_ShowsTheLocalDialogWithItsParameters_AndItsCallbackGetsTheAnswer()
	{
		// LoadLocalUI builds the dialogs from the LocalUI files but leaves them hidden.
		UIs.LoadLocalUI();
		UICheckBox box = UIs.GetUI<UICheckBox>();
		Assert.NotNull(box);
		Assert.False(box.isVisible);

		List<object> answers = new List<object>();
		// Records the result and the extra parameter, then closes the dialog from inside its own
		// callback.
		UICheckBox.CheckCallback callback = (result, param, extra) =>
		{
			answers.Add(result);
			answers.Add(param);
			UIs.CloseUI<UICheckBox>();
		};
		// The last argument, 42, comes back to the callback as param. The empty fifth text leaves
		// the text button inactive, as asserted below.
		UIs.OpenUI<UICheckBox>("Title", "Content", "Yes", "No", string.Empty, callback, 42);

		Assert.True(UIs.Visible<UICheckBox>());
		Assert.Equal("Title", box.m_Lab_Title.text);
		Assert.Equal("Content", box.m_Lab_Content.text);
		Assert.True(box.m_Btn_No.activeSelf);
		Assert.False(box.m_Btn_Text.activeSelf);

		// The No button reports ECheckResult.False together with the 42 given at open.
		box.No_OnClick();
		Assert.Equal(new object[] { UICheckBox.ECheckResult.False, 42 }, answers);
		Assert.False(UIs.Visible<UICheckBox>());

		// Without a callback any button closes the dialog.
		UIs.OpenUI<UICheckBox>("Notice", "Content", "OK");
		box.Yes_OnClick();
		Assert.False(UIs.Visible<UICheckBox>());
	}

	[Fact]
	public void ClosingAScreenOfTheBackStack_ShowsTheOneBelowWithItsOwnParameters()
	{
		UIs.LoadLocalUI();
		UICheckBox box = UIs.GetUI<UICheckBox>();
		UIs.OpenUI<UICheckBox>("First", "Content", "Yes");
		// Opening UIDLBox over the shown check box hides the check box, and the back stack then
		// counts 2.
		UIs.OpenUI<UIDLBox>();

		Assert.False(UIs.Visible<UICheckBox>());
		Assert.True(UIs.Visible<UIDLBox>());
		Assert.Equal(2, UIs.prevUIStackNum);
		// Opening the same screen again adds no second entry.
		UIs.OpenUI<UIDLBox>();
		Assert.Equal(2, UIs.prevUIStackNum);

		// The title is blanked, so after the close it must be written again from the check box's
		// own open parameters.
		box.m_Lab_Title.text = string.Empty;
		// Closing pops one entry: the check box shows again and the count drops to 1.
		UIs.CloseUI<UIDLBox>();

		Assert.False(UIs.Visible<UIDLBox>());
		Assert.True(UIs.Visible<UICheckBox>());
		Assert.Equal("First", box.m_Lab_Title.text);
		Assert.Equal(1, UIs.prevUIStackNum);
	}

	[Fact]
	public void WaitScreens_OpenOneAtATime()
	{
		// Adds a UIs component to the scene so that its per-frame update runs on engine steps.
		new GameObject("UIs").AddComponent<UIs>();
		UIs.LoadLocalUI();
		UIs.OpenWaitUI<UICheckBox>("Wait", "Content", "OK");
		UIs.OpenWaitUI<UIDLBox>();

		// After two frames only the first queued screen is open. Closing it lets the next single
		// step open the second.
		EngineLoop.Run(2, 0.02f);
		Assert.True(UIs.Visible<UICheckBox>());
		Assert.False(UIs.Visible<UIDLBox>());

		UIs.CloseUI<UICheckBox>();
		EngineLoop.Step(0.02f);
		Assert.True(UIs.Visible<UIDLBox>());
	}

	[Fact]
	public void TownScreen_IsOpenedOnceInTown()
	{
		new GameObject("UIs").AddComponent<UIs>();
		UIs.LoadLocalUI();
		// Sets the stage kind to Town through reflection before asking for a town screen.
		typeof(Stage).GetProperty("kind").SetValue(Singleton<Stage>.Inst, EStage.Town);
		UIs.OpenTownUI<UICheckBox>("Bind", "Content", "Yes", "No");

		EngineLoop.Step(0.02f);
		Assert.True(UIs.Visible<UICheckBox>());
		Assert.Equal("Bind", UIs.GetUI<UICheckBox>().m_Lab_Title.text);

		UIs.CloseUI<UICheckBox>();
		// Two more frames after the close show that the screen is not reopened.
		EngineLoop.Run(2, 0.02f);
		Assert.False(UIs.Visible<UICheckBox>());
	}

	// ---- the recycled scroll list ----

	static UIScrollViewEx MakeScrollList(int width, int height, int count, Dictionary<int, int> shown,
		UIScrollView.Movement movement = UIScrollView.Movement.Vertical, UIScrollViewEx.eScrollType type = UIScrollViewEx.eScrollType.Forward,
		UILabel[] parts = null)
	{
		// Builds a scroll object with a 300 by 300 panel and a row template under it. width and
		// height are the columns and rows of pooled items, and count is the number of entries.
		// shown maps each pooled item's index to the data index it was last given.
		GameObject scroll = new GameObject("Scroll");
		scroll.AddComponent<UIPanel>().SetRect(0f, -300f, 300f, 300f);
		scroll.AddComponent<UIScrollView>().movement = movement;
		UIScrollViewEx list = scroll.AddComponent<UIScrollViewEx>();
		GameObject row = new GameObject("Row");
		row.transform.parent = scroll.transform;
		// With parts, the generic Init also fills one component per pooled row into the array.
		// Otherwise the plain Init is used. The item size is 100 by 100 either way.
		if (parts != null)
			list.Init<UILabel>(width, height, new Vector2(100f, 100f), Vector3.zero, count, row.transform,
				(data, obj) => shown[obj] = data, ref parts, type);
		else
			list.Init(width, height, new Vector2(100f, 100f), Vector3.zero, count, row.transform,
				(data, obj) => shown[obj] = data, true, type);
		return list;
	}

	/// <summary>
	/// Moves the list in 25-unit steps from from to to, both ends included, and steps the engine
	/// once at each position so rows recycle as they pass. From 0 to 700 that is 29 positions.
	/// </summary>
	static void ScrollTo(UIScrollViewEx list, float from, float to, bool horizontal = false)
	{
		float step = from < to ? 25f : -25f;
		for (float y = from; step > 0 ? y <= to : y >= to; y += step)
		{
			list.transform.localPosition = horizontal ? new Vector3(y, 0f, 0f) : new Vector3(0f, y, 0f);
			EngineLoop.Step(0.02f);
		}
	}

	[Fact]
	public void ScrollList_HandsEachRecycledRowTheDataOfItsNewPlace()
	{
		Dictionary<int, int> shown = new Dictionary<int, int>();
		// One column, four pooled rows and eight entries. At the start the rows show entries 0 to
		// 3.
		UIScrollViewEx list = MakeScrollList(1, 4, 8, shown);
		Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { shown[0], shown[1], shown[2], shown[3] });

		ScrollTo(list, 0f, 700f);
		// Entry 4 times the 100 item height puts row 0 at -400.
		Assert.Equal(new[] { 4, 5, 6, 7 }, new[] { shown[0], shown[1], shown[2], shown[3] });
		Assert.Equal(-400f, list.GetObject(0).transform.localPosition.y, 3);

		ScrollTo(list, 700f, 0f);
		Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { shown[0], shown[1], shown[2], shown[3] });
		Assert.Equal(0f, list.GetObject(0).transform.localPosition.y, 3);
	}

	[Fact]
	public void ScrollList_OfSeveralColumns_ReachesItsLastPartRow()
	{
		// 13 entries in rows of 3: the fifth row holds entry 12 alone.
		Dictionary<int, int> shown = new Dictionary<int, int>();
		// Three columns by four rows pool twelve items. At 400 the first pooled row shows indices
		// 12, 13 and 14.
		UIScrollViewEx list = MakeScrollList(3, 4, 13, shown);

		ScrollTo(list, 0f, 400f);
		Assert.Equal(new[] { 12, 13, 14 }, new[] { shown[0], shown[1], shown[2] });
	}

	[Fact]
	public void ScrollList_GrowingBackward_RecyclesItsRowsAndItsColumns()
	{
		// Backward lists grow upward (vertical) or leftward (horizontal) from the first entry.
		Dictionary<int, int> rows = new Dictionary<int, int>();
		// Backward vertical lists reach their later entries toward negative positions.
		UIScrollViewEx list = MakeScrollList(1, 4, 8, rows, UIScrollView.Movement.Vertical, UIScrollViewEx.eScrollType.Backward);
		ScrollTo(list, 0f, -700f);
		Assert.Equal(new[] { 4, 5, 6, 7 }, new[] { rows[0], rows[1], rows[2], rows[3] });

		Dictionary<int, int> columns = new Dictionary<int, int>();
		// Four columns by one row, horizontal. Scrolling right to 700 brings entries 4 to 7, and
		// column 0 moves to x -400.
		list = MakeScrollList(4, 1, 8, columns, UIScrollView.Movement.Horizontal, UIScrollViewEx.eScrollType.Backward);
		ScrollTo(list, 0f, 700f, true);
		Assert.Equal(new[] { 4, 5, 6, 7 }, new[] { columns[0], columns[1], columns[2], columns[3] });
		Assert.Equal(-400f, list.GetObject(0).transform.localPosition.x, 3);
		ScrollTo(list, 700f, 0f, true);
		Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { columns[0], columns[1], columns[2], columns[3] });
		Assert.Equal(0f, list.GetObject(0).transform.localPosition.x, 3);
	}

	[Fact]
	public void ScrollList_MadeWithAPartPerRow_GrowsBackwardWhenAsked()
	{
		Dictionary<int, int> rows = new Dictionary<int, int>();
		UILabel[] parts = new UILabel[4];
		// With the part array, row 1 starts at y 100, one item above row 0.
		UIScrollViewEx list = MakeScrollList(1, 4, 8, rows, UIScrollView.Movement.Vertical, UIScrollViewEx.eScrollType.Backward, parts);
		Assert.Equal(100f, list.GetObject(1).transform.localPosition.y, 3);

		ScrollTo(list, 0f, -700f);
		Assert.Equal(new[] { 4, 5, 6, 7 }, new[] { rows[0], rows[1], rows[2], rows[3] });
	}

	[Fact]
	public void RewardReveal_SlidesEachBarIntoItsSlot_AndGrowingUpward_StacksFromTheListStart()
	{
		// Runs the same check for each growth direction on a fresh list of three entries.
		foreach (UIScrollViewEx.EDataGrowthDirectionType direction in new[] {
			UIScrollViewEx.EDataGrowthDirectionType.Top_To_Bottom, UIScrollViewEx.EDataGrowthDirectionType.Bottom_To_Top })
		{
			UIScrollViewEx list = MakeScrollList(1, 4, 3, new Dictionary<int, int>());
			list.gameObject.AddComponent<SpringPanel>().enabled = false;
			list.StartShowReward(direction);
			// Steps until the reveal clears m_IsEffects. The 500-frame bound lets a reveal that
			// never ends fail the assert instead of looping.
			for (int frame = 0; frame < 500 && list.m_IsEffects; frame++)
				EngineLoop.Step(0.02f);
			Assert.False(list.m_IsEffects);

			// Top to bottom ends with entry i at y -100i, and bottom to top at +100i, all at x 0.
			float step = direction == UIScrollViewEx.EDataGrowthDirectionType.Top_To_Bottom ? -100f : 100f;
			for (int i = 0; i < 3; i++)
			{
				Assert.Equal(0f, list.GetObject(i).transform.localPosition.x, 3);
				Assert.Equal(i * step, list.GetObject(i).transform.localPosition.y, 3);
			}
		}
	}

	// ---- coroutines ----

	[Fact]
	public void VectorFade_HandsOutEachFramesValue_EndingAtItsTarget()
	{
		// A 0.1 s fade with 0.025 s steps gives the start, three in-between values and the target:
		// 0, 2.5, 5, 7.5, 10.
		IEnumerator fade = Vector3.zero.Fade(0.1f, new Vector3(10f, 0f, 0f));
		List<float> seen = new List<float>();
		// Each value is read before the step, so the first value read is the start.
		while (fade.MoveNext())
		{
			seen.Add(((Vector3)fade.Current).x);
			EngineLoop.Step(0.025f);
		}
		Assert.Equal(new[] { 0f, 2.5f, 5f, 7.5f, 10f }, seen.ToArray());
	}

	[Fact]
	public void CoroutineMgr_RunsNestedRoutines_WaitsOnAnEvent_AndReportsHowEachEnded()
	{
		List<string> log = new List<string>();
		List<CoroutineMgr.CrNotifyKind> ends = new List<CoroutineMgr.CrNotifyKind>();
		CoroutineMgr.CoroutineResNotify notify = (cex, kind) => ends.Add(kind);
		CoroutineMgr.CoroutineEvent evt = new CoroutineMgr.CoroutineEvent();

		// Outer yields Child, so Child finishes before Outer resumes. Outer then waits on evt.
		CoroutineMgr.StartCoroutineEx(Outer(log, evt), notify);
		EngineLoop.Run(5, 0.02f);
		Assert.Equal(new[] { "child", "child end", "after child" }, log);
		// Nothing is reported while Outer still waits on the event.
		Assert.Empty(ends);

		// TriggerOne releases the waiting routine. Within two frames it logs resumed and ends.
		evt.TriggerOne();
		EngineLoop.Run(2, 0.02f);
		Assert.Equal("resumed", log[log.Count - 1]);

		CoroutineMgr.CoroutineEx stopped = CoroutineMgr.StartCoroutineEx(Forever(), notify);
		// Forty 0.02 s frames make 0.8 s, which passes this routine's 0.5 s limit.
		CoroutineMgr.StartCoroutineEx(Forever(), notify, 0.5f);
		CoroutineMgr.StartCoroutineEx(Throws(), notify);
		// Stopped before any step. With the others this should give one report each of nkOk,
		// nkTimeOut, nkBreak and nkError.
		stopped.Stop();
		EngineLoop.Run(40, 0.02f);

		// Routines end in frame order, so the reports are sorted. The expected array is in the
		// enum's value order.
		ends.Sort();
		Assert.Equal(new[] { CoroutineMgr.CrNotifyKind.nkOk, CoroutineMgr.CrNotifyKind.nkTimeOut,
			CoroutineMgr.CrNotifyKind.nkBreak, CoroutineMgr.CrNotifyKind.nkError }, ends);
		// Every routine started here, however it ended, has left the manager's count.
		Assert.Equal(0, CoroutineMgr.CoroutineCount);
	}

	static IEnumerator Outer(List<string> log, CoroutineMgr.CoroutineEvent evt)
	{
		yield return Child(log);
		log.Add("after child");
		yield return evt;
		log.Add("resumed");
	}

	static IEnumerator Child(List<string> log)
	{
		log.Add("child");
		yield return null;
		log.Add("child end");
	}

	/// <summary>
	/// Never ends on its own. Only Stop or a time limit ends it.
	/// </summary>
	static IEnumerator Forever()
	{
		while (true)
			yield return null;
	}

	/// <summary>
	/// Yields once before throwing, so the exception comes from a resumed routine.
	/// </summary>
	static IEnumerator Throws()
	{
		yield return null;
		throw new InvalidOperationException("broken");
	}

	// ---- the texture cache ----

	static void WritePng(string path, int width, int height)
	{
		// A 24-byte file: P, N and G at bytes 1 to 3, width at bytes 16 to 19 and height at bytes
		// 20 to 23, both big-endian, and zeros elsewhere.
		byte[] png = new byte[24];
		png[1] = (byte)'P';
		png[2] = (byte)'N';
		png[3] = (byte)'G';
		png[16] = (byte)(width >> 24); png[17] = (byte)(width >> 16); png[18] = (byte)(width >> 8); png[19] = (byte)width;
		png[20] = (byte)(height >> 24); png[21] = (byte)(height >> 16); png[22] = (byte)(height >> 8); png[23] = (byte)height;
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, png);
	}

	[Fact]
	public void TextureCache_DropsTheLeastRecentlyUsedTextureOnceOverBudget()
	{
		// A 4 by 4 base texture under Texture, and six 1024 by 1024 textures under Tex.
		WritePng(Path.Combine(m_Root, "Texture", "BaseTexture.png"), 4, 4);
		foreach (string name in new[] { "A", "B", "C", "D", "E", "F" })
			WritePng(Path.Combine(m_Root, "Tex", name + ".png"), 1024, 1024);
		Dictionary<string, Texture> loaded = new Dictionary<string, Texture>();
		TextureManager.LoadEndCallback done = (texture, param) => loaded[(string)param] = texture;

		TextureManager manager = TextureManager.GetSingleton();
		EngineLoop.Step(0.02f);
		// fits is how many 1024 by 1024 textures the budget holds at the test's own measure of one
		// unit per pixel. The loop loads one more than that.
		int fits = manager.maxAssetCost / (1024 * 1024);
		for (int i = 0; i <= fits; i++)
		{
			string name = "Tex/" + (char)('A' + i);
			TextureManager.ResourcesLoad(name, done, name);
			// Six frames per load, then the callback must have delivered a texture.
			EngineLoop.Run(6, 0.02f);
			Assert.NotNull(loaded[name]);
		}

		// Slot 0 keeps the base texture, and slots 1 to fits hold B onward. So A, the first loaded
		// and never used again, was the one dropped.
		Assert.Same(TextureManager.BaseTexture, TextureManager.textureAy[0]);
		for (int i = 1; i <= fits; i++)
			Assert.Same(loaded["Tex/" + (char)('A' + i)], TextureManager.textureAy[i]);
	}

	// ---- jumping to a screen by code ----

	[Fact]
	public void UILink_OpensThePuzzleTierOnlyPastItsLevelAndUnlockChecks()
	{
		Singleton<Data>.Inst.stageData = new Dictionary<ushort, StageData>();
		Singleton<Data>.Inst.WorldDataDic = new Dictionary<ushort, WorldData>();
		// The three tier stages require levels 10, 20 and 30 to enter.
		ushort[] enterLevels = { 10, 20, 30 };
		for (int i = 0; i < 3; i++)
			Singleton<Data>.Inst.stageData[Consts.PUZZLE_STAGE_CHECK_LV[i]] = new StageData { m_ID = Consts.PUZZLE_STAGE_CHECK_LV[i], m_LevelOfEnter = enterLevels[i] };
		Role role = Singleton<Role>.Inst;
		UILink link = Singleton<UILink>.Inst;
		try
		{
			// At level 25 the tier 2 stage's level 20 is met, but the role flag set below is not
			// yet set.
			role.roleData.level = 25;
			// With true the call returns false and names no screen. Without it the call returns
			// true, yet names none until the flag is set.
			Assert.False(link.OpenUI((byte)EUILink.UIPuzzle_LevelSwitch2, true));
			Assert.Equal(string.Empty, link.EUIName);
			Assert.True(link.OpenUI((byte)EUILink.UIPuzzle_LevelSwitch2));
			Assert.Equal(string.Empty, link.EUIName);
			role.SetRDBFlag(10, true);
			Assert.True(link.OpenUI((byte)EUILink.UIPuzzle_LevelSwitch2));
			Assert.Equal("UIPuzzle", link.EUIName);

			// Tier 3 needs level 30, above 25, so no screen is named.
			Assert.True(link.OpenUI((byte)EUILink.UIPuzzle_LevelSwitch3));
			Assert.Equal(string.Empty, link.EUIName);

			// The value 250 returns false and leaves no link opening.
			Assert.False(link.OpenUI(250));
			Assert.False(link.UILinkOpening);
		}
		finally
		{
			// This test changed the role level and the data tables, so both singletons are
			// destroyed even when an assert fails.
			Singleton<Role>.DestroyInst();
			Singleton<Data>.DestroyInst();
		}
	}

	[Fact]
	public void UILink_GivesUpWaitingForTheScreenOfASubPageAfterThreeSeconds()
	{
		EngineLoop.Step(0.02f);
		// The count is read after one step, so the link's wait routine is the new one.
		int running = CoroutineMgr.CoroutineCount;
		Singleton<UILink>.Inst.OpenUI((byte)EUILink.UIRoleMoreInfo_armor);
		Assert.True(CoroutineMgr.CoroutineCount > running);

		// 250 frames of 0.02 s make 5 s, past the three-second wait, after which the routine is
		// gone.
		EngineLoop.Run(250, 0.02f);
		Assert.Equal(running, CoroutineMgr.CoroutineCount);
	}

	[Fact]
	public void ALinkToAScreenWhoseViewFailsToLoad_EndsWithTheLoad()
	{
		EngineLoop.Step(0.02f);
		// The temporary root holds no view for this screen, so its load fails.
		Singleton<UILink>.Inst.OpenUI((byte)EUILink.Permanent);

		EngineLoop.Run(10, 0.02f);
		Assert.False(Singleton<UILink>.Inst.UILinkOpening);
	}

	[Fact]
	public void AScreenWhoseViewFailsToLoad_IsNoLongerLoading()
	{
		EngineLoop.Step(0.02f);
		// As above, no view exists for this screen under the temporary root.
		UIs.OpenUI<UIPermanentRed>();

		EngineLoop.Run(10, 0.02f);
		Assert.False(UIs.HasUIInLoading());
	}

	// ---- hit markers ----

	[Fact]
	public void HudMarkers_AllAgeEachFrame_AndGoBackToThePoolWhenTheirTimeIsUp()
	{
		GameObject hud = new GameObject("HUD");
		UIHUD uiHud = hud.AddComponent<UIHUD>();
		// The HUD gets a number template as a child, and one step lets it start.
		uiHud.hudNumberObject = new GameObject("Number");
		uiHud.hudNumberObject.transform.parent = hud.transform;
		EngineLoop.Step(0.02f);

		UIHUD.NumberInfo first = uiHud.GetNumber();
		UIHUD.NumberInfo second = uiHud.GetNumber();
		// Under one frame of show time, so the next step retires it. second loses 0.02 and drops
		// to 0.98, which means it started at 1.
		first.showTime = 0.01f;
		EngineLoop.Step(0.02f);

		Assert.False(first.number.activeSelf);
		Assert.Equal(0.98f, second.showTime, 4);
		// The next GetNumber reuses first's object from the pool.
		Assert.Same(first.number, uiHud.GetNumber().number);
	}

	// ---- the top and centre message queues ----

	UIMessage LoadMessages()
	{
		// Written at the root and loaded by name, outside UIs, so the test completes the load and
		// shows the view itself.
		File.WriteAllText(Path.Combine(m_Root, "UI_Message.json"), MessageView);
		GameObject view = UnityEngine.Object.Instantiate(Resources.Load("UI_Message")) as GameObject;
		view.transform.parent = UIRoot.list[0].transform;
		UIMessage messages = view.GetComponent<UIMessage>();
		messages.CompleteLoad(false);
		messages.SetVisible(true, false);
		return messages;
	}

	[Fact]
	public void TopMessages_ShowSystemOnesFirst_EachForItsStayTime()
	{
		UIMessage messages = LoadMessages();
		UILabel top = messages.transform.Find("Top").GetComponent<UILabel>();
		// The mission message is queued first, yet the system message shows first.
		messages.ShowTopSysMessage("mission", UIMessage.ETopMsgType.Mission_Self);
		messages.ShowTopSysMessage("system");

		EngineLoop.Step(0.02f);
		Assert.Equal("system", top.text);
		// Still shown at 4.5 s but replaced by 5.5 s, so the system message stays somewhere
		// between those times.
		EngineLoop.Run(225, 0.02f);
		Assert.Equal("system", top.text);
		EngineLoop.Run(50, 0.02f);
		Assert.Equal("mission", top.text);

		// Once the banner has gone up, the next message comes down again.
		EngineLoop.Run(150, 0.02f);
		messages.ShowTopSysMessage("later", UIMessage.ETopMsgType.Other);
		EngineLoop.Step(0.02f);
		Assert.Equal("later", top.text);
	}

	[Fact]
	public void CentreMessages_ShowTheOwnBeforeOthers_OneAtATime()
	{
		UIMessage messages = LoadMessages();
		// Taken with inactive objects included, since unused slots are hidden.
		MCenterMsgData[] slots = messages.GetComponentsInChildren<MCenterMsgData>(true);
		// The other message is set before the own message.
		messages.CenterStr = "other";
		messages.SelfCenterStr = "own";

		// The own message shows first, and the second slot stays hidden, so only one shows at a
		// time.
		EngineLoop.Step(0.02f);
		Assert.Equal("own", slots[0].GetComponent<UILabel>().text);
		Assert.False(slots[1].gameObject.activeSelf);

		// Thirty frames, 0.6 s, later the other message shows in the second slot.
		EngineLoop.Run(30, 0.02f);
		Assert.Equal("other", slots[1].GetComponent<UILabel>().text);
	}
}
