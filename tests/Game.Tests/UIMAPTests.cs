/*
 * Tests the town map two ways. A unit test builds UIMAP's drag list and three scene NPCs by hand,
 * then reads the private m_DragUIData rows: a hidden NPC is skipped, a leftover row gets kind
 * None, and SpecifyUpdatePos moves the asked NPC to the top row with its title. A harness test
 * enters the lobby, waits for twelve scene NPCs tied to stage roles, and opens the map from column
 * 19.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The town map (UIMAP): its NPC rows.
public class UIMAPTests : ScreenFixture
{
	/// <summary>
	/// The NPC's shown state is its model's active flag, and its title is set to the kind's name so
	/// a row's label can be matched. The NPC is added to UIMain's static list keyed by kind.
	/// </summary>
	private static void SceneNpc(EInterFaceKind iKind, bool iShown)
	{
		UIMain.SceneNpcData npc = new UIMain.SceneNpcData();
		npc.m_Kind = iKind;
		npc.m_ModelController = new GameObject("Npc").AddComponent<ModelController>();
		npc.m_ModelController.gameObject.SetActive(iShown);
		npc.m_HUDController = npc.m_ModelController.gameObject.AddComponent<HUDController>();
		npc.m_HUDController.Label_TitleName = Widget<UILabel>("Title");
		npc.m_HUDController.Label_TitleName.text = iKind.ToString();
		npc.m_HUDController.Sprite_RedDot = Widget<UISprite>("RedDot");
		UIMain.m_SecneNpcList.Add(iKind, npc);
	}

	[Fact]
	public void Map_JumpsToTheRowOfTheAskedNpc_PastNpcsThatAreHidden()
	{
		UIMAP ui = new GameObject("UIMAP").AddComponent<UIMAP>();
		ui.m_UI = Child(ui.gameObject, "UI").transform;
		GameObject drag = Child(ui.gameObject, "Drag");
		drag.AddComponent<UIPanel>();
		drag.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		// The Table row template carries the Animation/Label and Sprite_ChatTip children that the
		// screen's rows are read through.
		GameObject row = Child(drag, "Table");
		GameObject animation = Child(row, "Animation");
		Child(animation, "Label").AddComponent<UILabel>();
		Child(animation, "Sprite_ChatTip");
		ui.m_Drag = drag.transform;
		ui.CompleteLoad(false);
		// the first three rows of the map's order; the first NPC is not shown (e.g. below its level)
		EInterFaceKind hidden = (EInterFaceKind)Consts.MAP_Index[0];
		EInterFaceKind first = (EInterFaceKind)Consts.MAP_Index[1];
		EInterFaceKind second = (EInterFaceKind)Consts.MAP_Index[2];
		SceneNpc(hidden, false);
		SceneNpc(first, true);
		SceneNpc(second, true);
		Singleton<Data>.Inst.m_RookieMissionData = new Dictionary<ushort, RookieMissionDataType>();

		ui.SetVisible(true, false);
		List<eMAPMobileData> rows = (List<eMAPMobileData>)typeof(UIMAP).GetField("m_DragUIData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ui);
		// The hidden NPC takes no row, so first and second move up and the third row is left as
		// None.
		Assert.Equal(first, rows[0].m_Kind);
		Assert.Equal(second, rows[1].m_Kind);
		Assert.Equal(EInterFaceKind.None, rows[2].m_Kind);

		// After the jump, row 0 holds second, and its label shows the title that SceneNpc set.
		ui.SpecifyUpdatePos(second);
		Assert.Equal(second, rows[0].m_Kind);
		Assert.Equal(second.ToString(), rows[0].GetComponent<UILabel>("Animation/Label").text);
	}
}

// The lobby's NPCs as the game joins them: the stand-in sends them with the lobby's 4/0
// (DecodeNpcAppear), the end of their twelve models' loads runs InitNPC, and the map (column 19)
// lists those its order names.
public class UIMAPLobbyTests : System.IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void TheLobbysNpcsBecomeItsSceneNpcs_AndTheMapListsThem()
	{
		m_Game.EnterLobby("mapper", "secret1");
		// Each of the twelve scene NPCs must have its role controller registered in the stage's
		// roles, not merely appear in the list.
		Assert.True(m_Game.RunUntil(() => UIMain.m_SecneNpcList.Count == 12
			&& System.Linq.Enumerable.All(UIMain.m_SecneNpcList.Values, n => Singleton<Stage>.Inst.roles.ContainsValue(n.m_ModelController.m_RoleController))));
		Assert.Equal(EInterFaceKind.City, UIMain.m_SecneNpcList[EInterFaceKind.City].m_ModelController.m_RoleController.m_InterFaceKind);

		UITeamTests.Click(m_Game, "UIFunctionColumns/Vertical/Btn_10/19");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIMAP>()));
		// Drag rows 0, 8 and 9 must carry texts 306206, 306202 and 306205.
		Assert.Equal(Text.Get(306206), m_Game.Label("UIMAP/UI/Drag/0/Animation/Label"));
		Assert.Equal(Text.Get(306202), m_Game.Label("UIMAP/UI/Drag/8/Animation/Label"));
		Assert.Equal(Text.Get(306205), m_Game.Label("UIMAP/UI/Drag/9/Animation/Label"));
	}
}
