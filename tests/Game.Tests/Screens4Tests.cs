using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Screens: treasure-hunt reward, town map, mall, player card, puzzle chapters, login awards,
/// reward popup, junk sale, daily missions, memories, rookie mission and the mystery scroll, each
/// built in code with only the fields the tested handler reads.
/// </summary>
public class Screens4Tests : IDisposable
{
	public Screens4Tests()
	{
		Reset();
	}

	public void Dispose()
	{
		Reset();
	}

	private static void Reset()
	{
		EngineLoop.Reset();
		PlayerPrefs.DeleteAll();
		Screens().Remove(typeof(UIMessage).ToString());
		Screens().Remove(typeof(UIFrame).ToString());
		UIs.ClearUIStack();
		UIMain.m_SecneNpcList = new Dictionary<EInterFaceKind, UIMain.SceneNpcData>();
		if (MonoSingleton<ClientSocket>.IsExist)
		{
			MonoSingleton<ClientSocket>.Inst.Reset();
			MonoSingleton<ClientSocket>.DestroyInst();
		}
		Singleton<Data>.DestroyInst();
		Singleton<Role>.DestroyInst();
		Singleton<Bag>.DestroyInst();
		Singleton<Friends>.DestroyInst();
		Singleton<Mission>.DestroyInst();
		Singleton<LoginAward>.DestroyInst();
		Singleton<RookieMissionMgr>.DestroyInst();
		Singleton<Setting>.DestroyInst();
		// A screen opened with nothing loaded stays listed as loading; later opens of it would be dropped.
		Loading().Clear();
	}

	private static Dictionary<string, UIController> Screens()
	{
		return (Dictionary<string, UIController>)typeof(UIs).GetField("uiDictionary", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	/// <summary>Screens asked for but not loaded (there is no view in a test): the ones a handler opened.</summary>
	private static List<string> Loading()
	{
		return (List<string>)typeof(UIs).GetField("onLoadingUIList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	/// <summary>An open message screen, so the centre messages can be read back.</summary>
	private static Queue<string> CenterMessages()
	{
		UIMessage ui = new GameObject("UIMessage").AddComponent<UIMessage>();
		Screens()[typeof(UIMessage).ToString()] = ui;
		return (Queue<string>)typeof(UIMessage).GetField("m_CenterMsgQueue_Other", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ui);
	}

	/// <summary>The request the client last tried to send while not connected (kept for the reconnect).</summary>
	private static Command LastSent()
	{
		FieldInfo field = typeof(ClientSocket).GetField("tmpPacket", BindingFlags.NonPublic | BindingFlags.Instance);
		return (Command)field.GetValue(MonoSingleton<ClientSocket>.Inst);
	}

	private static void Set(object iTarget, string iName, object iValue)
	{
		iTarget.GetType().GetField(iName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(iTarget, iValue);
	}

	private static object Call(object iTarget, string iName, params object[] iArgs)
	{
		return iTarget.GetType().GetMethod(iName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(iTarget, iArgs);
	}

	private static T Widget<T>(string iName) where T : Component
	{
		return new GameObject(iName).AddComponent<T>();
	}

	private static Transform[] Objects(int iCount)
	{
		Transform[] objects = new Transform[iCount];
		for (int i = 0; i < iCount; i++)
			objects[i] = new GameObject("Obj" + i).transform;
		return objects;
	}

	private static GameObject Child(GameObject iParent, string iName)
	{
		GameObject child = new GameObject(iName);
		child.transform.parent = iParent.transform;
		return child;
	}

	private static void Text(uint iId, string iText)
	{
		Singleton<Data>.Inst.textDictionary[iId] = iText;
	}

	// ---------------------------------------------------------------- treasure-hunt reward

	[Theory]
	[InlineData(EGender.Male, 5030)]
	[InlineData(EGender.Woman, 5031)]
	public void IndianaReward_FightsWithTheModelOfThePlayersGender(EGender iGender, ushort iModel)
	{
		UIIndianaSingleRunReward ui = new GameObject("UIIndianaSingleRunReward").AddComponent<UIIndianaSingleRunReward>();
		Assert.Equal(iModel, (ushort)Call(ui, "Query_ModelID", iGender));
	}

	// ---------------------------------------------------------------- town map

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
		Assert.Equal(first, rows[0].m_Kind);
		Assert.Equal(second, rows[1].m_Kind);
		Assert.Equal(EInterFaceKind.None, rows[2].m_Kind);

		ui.SpecifyUpdatePos(second);
		Assert.Equal(second, rows[0].m_Kind);
		Assert.Equal(second.ToString(), rows[0].GetComponent<UILabel>("Animation/Label").text);
	}

	// ---------------------------------------------------------------- mall

	[Theory]
	[InlineData(0, 1, 1, true)]     // a one-of-a-kind item not yet held
	[InlineData(990, 10, 1000, true)]
	[InlineData(995, 10, 1000, false)]
	public void Mall_BuyingAGoodOpensTheBuyFrame_UnlessItWouldOverfillTheStack(int iHeld, int iNum, int iStackLimit, bool iOpens)
	{
		Queue<string> messages = CenterMessages();
		Text(612007, "stack full");
		Singleton<Data>.Inst.itemData = new Dictionary<ushort, ItemData>();
		Singleton<Data>.Inst.itemData[31001] = new ItemData { Id = 31001, stackLimit = (ushort)iStackLimit };
		Singleton<Data>.Inst.mallData = new Dictionary<ushort, MallData>();
		Singleton<Data>.Inst.mallData[7] = new MallData { id = 7, itemId = 31001, itemNum = (uint)iNum, limitedType = EMallLimitType.NoUse };
		Singleton<Bag>.Inst.bagLimit = 50;
		if (iHeld > 0)
			Singleton<Bag>.Inst.bags.Add(new MyBagItem { item = new ItemSaveData(31001, (ushort)iHeld) });
		UIMall ui = new GameObject("UIMall").AddComponent<UIMall>();
		UIMallItem good = new GameObject("Good").AddComponent<UIMallItem>();
		good.m_ShopItemID = 7;

		ui.OnItemClicked(good.gameObject);

		Assert.Equal(iOpens, Loading().Contains(typeof(UIBuyFrame).ToString()));
		Assert.Equal(iOpens ? new string[0] : new[] { "stack full" }, messages.ToArray());
	}

	// ---------------------------------------------------------------- player card

	[Fact]
	public void PlayerCard_RemovingABestFriendIsRefused_WhereverTheCardWasOpened()
	{
		Queue<string> messages = CenterMessages();
		Text(2429, "remove from best friends first");
		Friends friends = Singleton<Friends>.Inst;
		friends.m_FriendList[0] = new RoleFriendData { FriendData = new FriendSaveData { roleId = 501 } };
		friends.AddBestFriend(501);
		friends.m_CurClickRoleId = 0;   // the card came from chat, not from a click in the friend list
		UIPaging ui = new GameObject("UIPaging").AddComponent<UIPaging>();
		Set(ui, "m_CurData", new PlayerDetailInfo { RoleId = 501 });

		ui.OnClick_AddOrRemoveFriend();

		Assert.Equal(new[] { "remove from best friends first" }, messages.ToArray());
		Assert.DoesNotContain(typeof(UICheckBox).ToString(), Loading());
	}

	// ---------------------------------------------------------------- puzzle chapters

	[Theory]
	[InlineData(EPuzzleLevel.Hard, "clear the chapter on normal first")]
	[InlineData(EPuzzleLevel.Hero, "clear the chapter on hard first")]
	public void Puzzle_NextChapterOnAHarderLevel_NeedsTheChapterClearedOnTheLevelBelow(EPuzzleLevel iLevel, string iMessage)
	{
		Queue<string> messages = CenterMessages();
		Text(2111, "clear the chapter on normal first");
		Text(2112, "clear the chapter on hard first");
		Singleton<Data>.Inst.WorldDataDic = new Dictionary<ushort, WorldData>();
		Singleton<Role>.Inst.m_CurStageID = 1;
		UIPuzzle ui = new GameObject("UIPuzzle").AddComponent<UIPuzzle>();
		Set(ui, "PuzzleLevel", iLevel);

		ui.OnClick_ChangeStage(new GameObject("Btn_NextStage"));

		Assert.Equal(new[] { iMessage }, messages.ToArray());
		Assert.Equal(1, Singleton<Role>.Inst.m_CurStageID);
	}

	// ---------------------------------------------------------------- login awards

	/// <summary>UIs with its light, and a UIFrame whose item frame has every part the screens reach.</summary>
	private static void UIsAndFrames()
	{
		GameObject root = new GameObject("UIs");
		GameObject light = Child(root, "UILight");
		light.AddComponent<Light>();
		light.AddComponent<UILightController>();
		root.AddComponent<UIs>();
		GameObject item = new GameObject("ItemFrame");
		UIItemFrame frame = item.AddComponent<UIItemFrame>();
		foreach (FieldInfo field in typeof(UIItemFrame).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.FieldType == typeof(GameObject))
				field.SetValue(frame, Child(item, field.Name));
			else if (typeof(Component).IsAssignableFrom(field.FieldType))
				field.SetValue(frame, Child(item, field.Name).AddComponent(field.FieldType));
		}
		UIFrame frames = new GameObject("UIFrame").AddComponent<UIFrame>();
		frames.m_ItemFrameObj = item;
		Screens()[typeof(UIFrame).ToString()] = frames;
	}

	private static void LoginReward(ushort iId, ELoginreward iKind, ushort iDays)
	{
		Singleton<Data>.Inst.loginRewareData[iId] = new LoginRewareData
		{
			Id = iId, kind = iKind, days = iDays, rewardData = new RewardData(EReward.Item, 0, 1),
			startTime = new DateTime(2024, 5, 1).ToOADate(), endTime = new DateTime(2024, 6, 1).ToOADate(),
		};
	}

	[Fact]
	public void LoginAward_ClaimsTheDailyAward_ThenTheConsecutiveOneOnItsOwnTab()
	{
		UIsAndFrames();
		Singleton<Role>.Inst.serverDateTime = new DateTime(2024, 5, 8, 11, 0, 0);
		Singleton<Data>.Inst.itemData = new Dictionary<ushort, ItemData>();
		Singleton<Data>.Inst.loginRewareData = new Dictionary<ushort, LoginRewareData>();
		LoginReward(11, ELoginreward.DailyLogin, 1);
		LoginReward(21, ELoginreward.ContinueLogin, 1);
		// the class is internal to the game, so it is reached by name
		UIController ui = (UIController)new GameObject("UILoginAward").AddComponent(typeof(UIController).Assembly.GetType("UILoginAward"));
		foreach (string name in new[] { "m_BGObj", "m_GetVIPBonusObj", "m_BackBtnObj", "m_TabParent", "m_VIPObj" })
			Set(ui, name, new GameObject(name));
		foreach (string name in new[] { "m_CountTimeLabel", "m_MeLingLabel", "m_dailyLoginLabel" })
			Set(ui, name, Widget<UILabel>(name));
		Set(ui, "m_AwardParent", Widget<UIScrollView>("Awards"));
		Set(ui, "m_3DModelParent", new GameObject("Model").transform);
		Set(ui, "m_ModelController", Widget<ModelController>("Model"));
		GameObject tab = new GameObject("Tab");
		tab.AddComponent<UIButton>();
		Child(Child(tab, "Animation"), "Label").AddComponent<UILabel>();
		tab.SetActive(false);
		Set(ui, "m_TabBakObj", tab);
		ui.CompleteLoad(false);

		ui.SetVisible(true, false);
		List<GameObject> tabs = (List<GameObject>)ui.GetType().GetField("m_TabObjList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ui);
		Assert.True(tabs[0].activeSelf && tabs[1].activeSelf);
		Assert.Equal(-81f, tabs[1].transform.localPosition.y);

		Set(ui, "m_CountTime", 2f);     // the seal animation has played
		Call(ui, "Update");
		Assert.Equal(new byte[] { 2, 31 }, new[] { LastSent().mainKind, LastSent().subKind });

		// the server's answer: the daily award is taken
		Singleton<Role>.Inst.roleData.dailyAwardFlag = 1;
		Call(ui, "ActionChangeBool", ELoginreward.DailyLogin);
		Call(ui, "ActionUpdateUI");
		Set(ui, "m_CountTime", 2f);
		Call(ui, "Update");

		Command sent = LastSent();
		Assert.Equal(new byte[] { 2, 32 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((ushort)21, sent.packet.Get<ushort>());
		Assert.Equal("button_001_D", tabs[1].GetComponent<UIButton>().normalSprite);
		Assert.Equal("button_001_N", tabs[0].GetComponent<UIButton>().normalSprite);
	}

	// ---------------------------------------------------------------- reward popup

	[Fact]
	public void Obtain_MergesRewardsOfOneKindAndId_PageByPage()
	{
		UIObtain ui = new GameObject("UIObtain").AddComponent<UIObtain>();

		RewardData[] merged = ui.F5_RewardData(new[]
		{
			new RewardData(EReward.Item, 5, 3), new RewardData(EReward.None, 0, 9),
			new RewardData(EReward.Item, 5, 2), new RewardData(EReward.Money, 5, 100),
		});
		Assert.Equal(new[] { "Item 5 5", "Money 5 100" }, Array.ConvertAll(merged, r => r.kind + " " + r.parameters[0] + " " + r.parameters[1]));

		List<RewardData[]> pages = ui.F5_RewardDataList(new List<RewardData[]>
		{
			new[] { new RewardData(EReward.Item, 5, 1), new RewardData(EReward.Item, 5, 1) },
			new[] { new RewardData(EReward.Item, 5, 2) },
		});
		Assert.Equal(new uint[] { 2, 2 }, pages.ConvertAll(page => Assert.Single(page).parameters[1]).ToArray());
	}

	// ---------------------------------------------------------------- junk sale

	[Fact]
	public void SellJunk_TotalsTheCoinsAndExperience_AndSellsEveryJunkSlot()
	{
		Text(1, "Ore");
		Text(2, "Scroll");
		Text(700055, "Gives ");
		Text(1027, " coins");
		Text(1029, " exp");
		Singleton<Data>.Inst.itemData = new Dictionary<ushort, ItemData>();
		ItemEffectData[] money = { new ItemEffectData { kind = (ushort)EItemEffect.get_money } };
		ItemEffectData[] exp = { new ItemEffectData { kind = (ushort)EItemEffect.get_exp_to_character, value = 20 } };
		Singleton<Data>.Inst.itemData[31001] = new ItemData { Id = 31001, name = 1, kind = EItem.SellMoney, price = 5, effects = money };
		Singleton<Data>.Inst.itemData[31002] = new ItemData { Id = 31002, name = 2, kind = EItem.SellMoney, effects = exp };
		Singleton<Data>.Inst.itemData[31003] = new ItemData { Id = 31003, name = 3, kind = EItem.Fist, price = 900, effects = money };
		Bag bag = Singleton<Bag>.Inst;
		bag.bags.Add(new MyBagItem { bagIndex = 1, itemIndex = 4, item = new ItemSaveData(31001, 3) });
		bag.bags.Add(new MyBagItem { bagIndex = 1, itemIndex = 5, item = new ItemSaveData(31003, 1) });
		bag.bags.Add(new MyBagItem { bagIndex = 2, itemIndex = 0, item = new ItemSaveData(31002, 2) });
		UISellJunk ui = new GameObject("UISellJunk").AddComponent<UISellJunk>();
		ui.m_ContentLabel = Widget<UILabel>("Content");
		ui.m_ScrollViewScript = Widget<UIScrollView>("Scroll");

		ui.SetVisible(true, false);
		Assert.Equal("Ore x 3、Scroll x 2\nGives [FBEF66]15 coins[-]、[FBEF66]40 exp[-]", ui.m_ContentLabel.text);

		ui.OnConfirmBtnClicked(null);
		Command sent = LastSent();
		Assert.Equal(new byte[] { 5, 60 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal(new byte[] { 2, 1, 4, 2, 0 }, new[] { sent.packet.Get<byte>(), sent.packet.Get<byte>(), sent.packet.Get<byte>(), sent.packet.Get<byte>(), sent.packet.Get<byte>() });
	}

	// ---------------------------------------------------------------- daily missions

	[Fact]
	public void Mission_ClaimingADoneTask_SendsItsServerIndex()
	{
		UIMission ui = new GameObject("UIMission").AddComponent<UIMission>();
		MMissionElement[] rows = new MMissionElement[2];
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i] = new GameObject("Row" + i).AddComponent<MMissionElement>();
			rows[i].Butto_LinkOrReward = new GameObject("Go");
		}
		Set(ui, "m_MissionObj", rows);
		Singleton<Mission>.Inst.SetDailyMissionData = new[]
		{
			new Mission.DailyMissionData { index = 3, Reward = Mission.EMissionResult.Undone },
			new Mission.DailyMissionData { index = 9, Reward = Mission.EMissionResult.Conform },
		};

		ui.OnClickLinkOrReward(rows[1].Butto_LinkOrReward);

		Command sent = LastSent();
		Assert.Equal(new byte[] { 11, 51 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((byte)9, sent.packet.Get<byte>());
	}

	// ---------------------------------------------------------------- memories

	[Fact]
	public void Record_OpensAnUnlockedChapter_AndRefusesALockedOne()
	{
		Queue<string> messages = CenterMessages();
		Text(2322, "locked");
		Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray.SetFlag(40, true);
		UIRecord ui = new GameObject("UIRecord").AddComponent<UIRecord>();
		Set(ui, "m_RecordData_List", new List<RecallData>
		{
			new RecallData { ChapterID = 101, ChapterUnlockFlag = 39 },
			new RecallData { ChapterID = 102, ChapterUnlockFlag = 40 },
		});

		ui.OnClick_Scroll(new GameObject("0"));
		Assert.Equal(new[] { "locked" }, messages.ToArray());
		Assert.False(MonoSingleton<ClientSocket>.IsExist && LastSent() != null);

		ui.OnClick_Scroll(new GameObject("1"));
		Command sent = LastSent();
		Assert.Equal(new byte[] { 32, 2 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((ushort)102, sent.packet.Get<ushort>());
	}

	// ---------------------------------------------------------------- rookie mission

	[Fact]
	public void RookieMission_ADoneMission_AsksForItsRewardByLesson()
	{
		UIRookieMission ui = new GameObject("UIRookieMission").AddComponent<UIRookieMission>();
		Set(ui, "m_Data", new RookieMissionDataType { LessonID = 17, MissionFlag = 900 });
		Set(ui, "m_IsMissionComplete", true);

		ui.OnClick_GO(null);

		Command sent = LastSent();
		Assert.Equal(new byte[] { (byte)ERGameSystem.RookieMission, (byte)ERGRookieMission.GetReward }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((ushort)17, sent.packet.Get<ushort>());
	}

	// ---------------------------------------------------------------- mystery scroll

	[Fact]
	public void MysteryScroll_PuttingASkillThatSitsInAnotherSlot_SwapsTheTwoSlots()
	{
		UIMysteryScroll ui = new GameObject("UIMysteryScroll").AddComponent<UIMysteryScroll>();
		ui.m_Button_ActiveSkill = Objects(3);
		ui.m_Select_ActiveSkill = Objects(3);
		ui.m_Lock_ActiveSkill = Objects(3);
		ui.m_Button_ChooseSkill = Objects(6);
		ui.m_Select_ChooseSkill = Objects(6);
		ui.m_Equip_ChooseSkill = Objects(6);
		ui.m_Button_Upgrade = new GameObject("Upgrade").transform;
		ui.m_Button_ArrowLeft = new GameObject("Arrow_Left").transform;
		ui.m_Button_ArrowRight = new GameObject("Arrow_Right").transform;
		ui.m_Sprite_SkillSelect = Widget<UISprite>("Skill");
		ui.m_Label_SkillName = Widget<UILabel>("Name");
		ui.m_Label_SkillDescription_1 = Widget<UILabel>("Text1");
		ui.m_Label_SkillDescription_2 = Widget<UILabel>("Text2");
		for (int i = 0; i < 6; i++)
			ui.m_SkillData_AllSeries.Add(new SkillData[4]);
		foreach (Transform locked in ui.m_Lock_ActiveSkill)
			locked.gameObject.SetActive(false);
		Role role = Singleton<Role>.Inst;
		role.m_MysteryScrollLevel = new byte[] { 0, 2, 0, 0, 1, 0 };
		role.m_MysteryScrollActive = new byte[] { 2, 5, 0 };

		// slot 3, then the second series, which already sits in slot 1
		ui.OnClickActiveSkill(ui.m_Button_ActiveSkill[2].gameObject);
		ui.OnClickChooseSkill(ui.m_Button_ChooseSkill[1].gameObject);

		Command sent = LastSent();
		Assert.Equal(new byte[] { 8, 8 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal(new byte[] { 0, 5, 2 }, new[] { sent.packet.Get<byte>(), sent.packet.Get<byte>(), sent.packet.Get<byte>() });
	}
}
