using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Screens: stage info, promotion, system settings, title popup, welfare screens and the hero pill
/// screen, each built in code with only the fields the tested handler reads.
/// </summary>
public class Screens5Tests : IDisposable
{
	public Screens5Tests()
	{
		Reset();
		Singleton<Role>.Inst.serverDateTime = new DateTime(2024, 5, 8, 11, 0, 0); // a Wednesday
	}

	public void Dispose()
	{
		Reset();
	}

	private static void Reset()
	{
		EngineLoop.Reset();
		Singleton<Data>.DestroyInst();
		Singleton<Role>.DestroyInst();
		Singleton<Warrior>.DestroyInst();
		Singleton<ActivityRedDot>.DestroyInst();
		Singleton<MSpreadData>.DestroyInst();
		Singleton<Welfare_Surprise>.DestroyInst();
		UIStar_Activities.m_DicTitle.Clear();
		// A screen opened with nothing loaded stays listed as loading; later opens of it would be dropped.
		((List<string>)typeof(UIs).GetField("onLoadingUIList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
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

	// ---------------------------------------------------------------- stage info

	private static void Activity(byte iId, byte iWeekFlag)
	{
		ActivityData data = new ActivityData();
		data.Id = iId;
		data.available = 1;
		data.weekFlag.flag = iWeekFlag;
		data.parameter = new ushort[4];
		Singleton<Data>.Inst.m_DactivityData[iId] = data;
	}

	[Fact]
	public void StageInfo_MasterChallenge_ChecksTheMasterActivityAndSendsIt()
	{
		Singleton<Data>.Inst.m_DactivityData = new Dictionary<byte, ActivityData>();
		Activity((byte)EActivityType.Master_1, 0xFF);   // open all day, every day
		Activity((byte)EActivityType.Expedition, 0);    // closed: the id that equals EStageInfoType.Activity
		UIStageInfo ui = new GameObject("UIStageInfo").AddComponent<UIStageInfo>();
		Set(ui, "m_Type", EStageInfoType.Activity);
		Set(ui, "m_Activity_Type", EActivityType.Master_1);

		ui.OnClick_AS_Challenge();

		Command sent = LastSent();
		Assert.NotNull(sent);
		Assert.Equal(new byte[] { 34, 10 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((byte)EActivityType.Master_1, sent.packet.Get<byte>());
	}

	// ---------------------------------------------------------------- promotion

	[Fact]
	public void Spread_ClaimsTheFirstPromotionOfTheFlagsKind()
	{
		UISpread ui = new GameObject("UISpread").AddComponent<UISpread>();
		GameObject button = new GameObject("Btn");
		button.AddComponent<BoxCollider>();
		Set(ui, "m_Mask", new GameObject("Mask"));
		Set(ui, "m_GetRewardButton", button);
		Set(ui, "m_ButtonSprite", Widget<UISprite>("Sprite"));
		foreach (string label in new[] { "m_ButtonLabel", "m_Title", "m_Timelimit", "m_ArticleText", "m_RewardText" })
			Set(ui, label, Widget<UILabel>(label));
		Singleton<MSpreadData>.Inst.m_UIinfoAy = new[]
		{
			new MSpreadData.UIInfo { Kind = MSpreadData.Kind.None, Dataindex = 1, Reward = true },
			new MSpreadData.UIInfo { Kind = MSpreadData.Kind.Flags, Dataindex = 3, Reward = true, MainStr = "text" },
			new MSpreadData.UIInfo { Kind = MSpreadData.Kind.Flags, Dataindex = 4 },
		};

		ui.UpDataUI();
		Assert.Equal("text", ((UILabel)typeof(UISpread).GetField("m_ArticleText", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ui)).text);
		Assert.True(button.GetComponent<BoxCollider>().enabled);
		UIEventListener.Get(button).onClick(button);

		Command sent = LastSent();
		Assert.Equal(new byte[] { 34, 2 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((byte)3, sent.packet.Get<byte>());
	}

	// ---------------------------------------------------------------- system settings

	[Theory]
	[InlineData("abc123", 20, true, EGiftCode.Title)]
	[InlineData("ABCDEFGHIJKLMNO", 1, true, EGiftCode.RewardBox)]
	[InlineData("ABC1234", 20, false, EGiftCode.Title)]    // neither length: rejected and cleared
	[InlineData("ABC123", 13, false, EGiftCode.Title)]     // title codes need level 14: kept for later
	public void System_GiftCodeKindIsTakenFromItsLength(string iCode, int iLevel, bool iSent, EGiftCode iKind)
	{
		UISystem ui = new GameObject("UISystem").AddComponent<UISystem>();
		ui.m_GiftCardInput = Widget<UIInput>("Input");
		ui.m_GiftCardInput.value = iCode;
		Singleton<Role>.Inst.roleData.level = (ushort)iLevel;

		Call(ui, "OnClick_GiftCardSend", new object[] { null });

		Command sent = LastSent();
		if (!iSent)
		{
			Assert.Null(sent);
			Assert.Equal(iCode.Length == 6 ? iCode : string.Empty, ui.m_GiftCardInput.value);
			return;
		}
		Assert.Equal(new byte[] { 2, 7 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((byte)iKind, sent.packet.Get<byte>());
		Assert.Equal(iCode, sent.packet.Get<string>());
	}

	[Fact]
	public void System_PasswordChange_NeedsTheOldPasswordAndTwoEqualNewOnes()
	{
		UISystem ui = new GameObject("UISystem").AddComponent<UISystem>();
		ui.m_OldPWInput = Widget<UIInput>("Old");
		ui.m_NewPWInput = Widget<UIInput>("New");
		ui.m_CheckNewPWInput = Widget<UIInput>("Check");
		Singleton<Role>.Inst.loginPassword = "secret";
		ui.m_OldPWInput.value = "Secret";
		ui.m_NewPWInput.value = "NewOne";
		ui.m_CheckNewPWInput.value = "NewTwo";

		ui.OnClick_EditPassword(null);
		Assert.Null(LastSent());
		Assert.Equal(string.Empty, ui.m_NewPWInput.value);

		ui.m_NewPWInput.value = "NewOne";
		ui.m_CheckNewPWInput.value = "newone";
		ui.OnClick_EditPassword(null);

		Command sent = LastSent();
		Assert.Equal(new byte[] { 2, 11 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((byte)2, sent.packet.Get<byte>());
		Assert.Equal(new[] { "secret", "newone" }, new[] { sent.packet.Get<string>(), sent.packet.Get<string>() });
	}

	// ---------------------------------------------------------------- title popup

	[Fact]
	public void StarActivities_ShowsOnlyTheTitlesOfTheOpenedActivity()
	{
		UIStar_Activities ui = new GameObject("UIStar_Activities").AddComponent<UIStar_Activities>();
		MTitleManager[] rows = new MTitleManager[6];
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i] = new GameObject("Title" + (i + 1)).AddComponent<MTitleManager>();
			rows[i].m_LebelTitle = rows[i].gameObject.AddComponent<UILabel>();
			rows[i].m_LabelCondition = Widget<UILabel>("Condition");
			rows[i].m_TitleBG = rows[i].gameObject.AddComponent<UISprite>();
			rows[i].m_ItemFrame = Widget<UIItemFrame>("Item");
			rows[i].m_Cube = Widget<MSteel>("Cube");
		}
		Set(ui, "m_TitelManager", rows);
		Singleton<Data>.Inst.achievementData2 = new Dictionary<ushort, AchievementData2>();
		for (ushort id = 1; id <= 8; id++)
			Singleton<Data>.Inst.achievementData2[id] = new AchievementData2 { Id = id, Condition = EAchievementkind.WineFraction, ConditionParamete = new uint[4], CompleteMark = id };
		for (ushort id = 101; id <= 102; id++)
			Singleton<Data>.Inst.achievementData2[id] = new AchievementData2 { Id = id, Condition = EAchievementkind.ClothesFraction, ConditionParamete = new uint[4], CompleteMark = id };
		Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray = new byte[32];
		Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray.SetFlag(1, true);
		Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray.SetFlag(2, true);

		// Two of eight titles earned: the last earned one and the five after it.
		UIStar_Activities.m_Type = EActivityType.PinJiu;
		UIStar_Activities.CheckTitle(EActivityType.PinJiu);
		ui.ShowTitle();
		Assert.All(rows, row => Assert.True(row.gameObject.activeSelf));

		// Two titles, none earned: the four rows left over from the first activity are hidden.
		UIStar_Activities.m_Type = EActivityType.ClickAddOne;
		UIStar_Activities.CheckTitle(EActivityType.ClickAddOne);
		ui.ShowTitle();
		Assert.Equal(new[] { true, true, false, false, false, false }, Array.ConvertAll(rows, row => row.gameObject.activeSelf));
	}

	// ---------------------------------------------------------------- welfare

	[Fact]
	public void Welfare_ClaimedRowsGoLast_OthersKeepTheirRowOrder()
	{
		UIWelfare ui = new GameObject("UIWelfare").AddComponent<UIWelfare>();
		List<GameObject> rows = new List<GameObject>();
		foreach (int k in new[] { 3, 0, 5, 1 })
		{
			UIWelfare_Data data = new GameObject("Btn_" + (k + 1)).AddComponent<UIWelfare_Data>();
			data.Init(k);
			data.m_IsGetFlag = (byte)(k == 0 || k == 5 ? 1 : 0);
			rows.Add(data.gameObject);
		}

		rows.Sort(ui.Sort_Receive);

		Assert.Equal(new[] { "Btn_2", "Btn_4", "Btn_1", "Btn_6" }, rows.ConvertAll(row => row.name));
	}

	private static UIScrollViewEx ScrollList(string iName, int iCount)
	{
		GameObject scroll = new GameObject(iName);
		scroll.AddComponent<UIPanel>().SetRect(0f, -300f, 300f, 300f);
		scroll.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		UIScrollViewEx list = scroll.AddComponent<UIScrollViewEx>();
		GameObject row = new GameObject("Row");
		row.transform.parent = scroll.transform;
		list.Init(1, 7, new Vector2(0f, 100f), Vector3.zero, iCount, row.transform, (data, obj) => { });
		return list;
	}

	[Fact]
	public void WelfareSurprise_EachListResizesItsOwnScrollView()
	{
		UIWelfare_Surprise ui = new GameObject("UIWelfare_Surprise").AddComponent<UIWelfare_Surprise>();
		ui.m_TotalScrollView = ScrollList("Total", 2);
		ui.m_DailyScrollView = ScrollList("Daily", 2);
		foreach (string banner in new[] { "m_BanDailyTitle1", "m_BanDailyTitle2", "m_BanDailyTitle3", "m_BanDailyTime" })
			Set(ui, banner, Widget<UILabel>(banner).gameObject);
		for (int i = 0; i < 5; i++)
			Singleton<Welfare_Surprise>.Inst.m_MallTotalPayList.Add(new MallEventData());
		for (int i = 0; i < 4; i++)
			Singleton<Welfare_Surprise>.Inst.m_MallDailyPayList.Add(new MallEventData());

		// The total pay tab, built once before, is brought up to date.
		Set(ui, "m_IsTotalInit", true);
		ui.m_CurrentType = EMallEventType.TotalPay;
		Call(ui, "InitTotalScrollView");
		Assert.Equal(new[] { 5, 2 }, new[] { ui.m_TotalScrollView.m_Max_Data_Count, ui.m_DailyScrollView.m_Max_Data_Count });

		// The daily refresh on the daily pay tab.
		ui.m_CurrentType = EMallEventType.DailyPay;
		Call(ui, "ReSetCurrentPage");
		Assert.Equal(new[] { 5, 4 }, new[] { ui.m_TotalScrollView.m_Max_Data_Count, ui.m_DailyScrollView.m_Max_Data_Count });
	}

	// ---------------------------------------------------------------- hero pills

	[Fact]
	public void TeamHero_PillUsesAreMergedPerItemAndHero_AndSentOnClose()
	{
		UITeamHero ui = new GameObject("UITeamHero").AddComponent<UITeamHero>();
		Set(ui, "m_IsExp", true);
		Set(ui, "m_ItemArray", new GameObject[0]);
		Singleton<Data>.Inst.lvData = new Dictionary<ushort, LVData>();
		for (ushort lv = 1; lv <= 60; lv++)
			Singleton<Data>.Inst.lvData[lv] = new LVData();   // the level cap is the row count

		ui.SavePillList(33004, 1, 6);
		ui.SavePillList(33003, 2, 5);
		ui.SavePillList(33003, 3, 5);
		ui.ClickClose();

		// Two entries were sent, the merged one last.
		Command sent = LastSent();
		Assert.Equal(new byte[] { 5, 102 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((ushort)33003, sent.packet.Get<ushort>());
		Assert.Equal((ushort)5, sent.packet.Get<ushort>());
		Assert.Equal((ushort)5, sent.packet.Get<ushort>());
	}
}
