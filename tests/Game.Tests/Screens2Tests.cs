using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Screens and their parts (second list): the activity list, transport rewards, arena rewards, the
/// recycled row list, the mall buy frame, chat voice confirmations, the hero upgrade merge request,
/// red dot observers and the text checker.
/// </summary>
public class Screens2Tests : IDisposable
{
	readonly string m_Root;
	readonly string m_OldRoot;

	public Screens2Tests()
	{
		Reset();
		m_OldRoot = Resources.RootPath;
		m_Root = Path.Combine(Path.GetTempPath(), "screens2-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_Root);
		Resources.RootPath = m_Root;
		Singleton<Data>.Inst.m_DactivityData = new Dictionary<byte, ActivityData>();
		Singleton<Data>.Inst.itemData = new Dictionary<ushort, ItemData>();
		Singleton<Data>.Inst.mallData = new Dictionary<ushort, MallData>();
		Singleton<Data>.Inst.m_HeroData = new Dictionary<byte, HeroData>();
		Singleton<Role>.Inst.serverDateTime = new DateTime(2024, 5, 8, 11, 0, 0);
	}

	public void Dispose()
	{
		OpenScreens().Remove(typeof(UIArena_Reward).ToString());
		OpenScreens().Remove(typeof(UIMain_interface).ToString());
		UIs.FreeUI<UICheckBox>();
		UIs.ClearUIStack();
		UIs.ClearWaitUI();
		Reset();
		Resources.RootPath = m_OldRoot;
		Directory.Delete(m_Root, true);
	}

	private static void Reset()
	{
		EngineLoop.Reset();
		Singleton<Data>.DestroyInst();
		Singleton<Role>.DestroyInst();
		Singleton<Mall>.DestroyInst();
		Singleton<ActivityRedDot>.DestroyInst();
		Singleton<RedDotMessage>.DestroyInst();
		Singleton<RedDotController>.DestroyInst();
		Singleton<Setting>.DestroyInst();
		Singleton<Bag>.DestroyInst();
		Singleton<TVoiceRecordingData>.DestroyInst();
		MVoiceRecordingMgr.Self = null;
		// A screen opened with nothing loaded stays listed as loading; later opens of it would be dropped.
		((List<string>)typeof(UIs).GetField("onLoadingUIList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
	}

	/// <summary>The request the client last tried to send while not connected (kept for the reconnect).</summary>
	private static Command LastSent()
	{
		FieldInfo field = typeof(ClientSocket).GetField("tmpPacket", BindingFlags.NonPublic | BindingFlags.Instance);
		return (Command)field.GetValue(MonoSingleton<ClientSocket>.Inst);
	}

	private static Dictionary<string, UIController> OpenScreens()
	{
		return (Dictionary<string, UIController>)typeof(UIs).GetField("uiDictionary", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	private static void Set(object iTarget, string iField, object iValue)
	{
		iTarget.GetType().GetField(iField, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(iTarget, iValue);
	}

	private static T Child<T>(GameObject iParent, string iName) where T : Component
	{
		GameObject go = new GameObject(iName);
		go.transform.parent = iParent.transform;
		return go.AddComponent<T>();
	}

	// ---------------------------------------------------------------- transport

	/// <summary>An item frame with the parts that SetEmpty and SetCommonInfoItem touch.</summary>
	private static UIItemFrame ItemFrame()
	{
		GameObject go = new GameObject("ItemFrame");
		UIItemFrame frame = go.AddComponent<UIItemFrame>();
		Child<UISprite>(go, "Sprite_BG");
		frame.m_FrameColorSprite = Child<UISprite>(go, "Color");
		frame.m_ItemIconSprite = Child<UISprite>(go, "Icon");
		frame.m_HeroIconSprite = Child<UISprite>(go, "HeroIcon");
		frame.m_BrokenSprite = Child<UISprite>(go, "Broken");
		frame.m_IndianaMask = Child<UISprite>(go, "Mask");
		frame.m_BluePrintObj = new GameObject("BluePrint");
		frame.m_ItemNumLabel = Child<UILabel>(go, "Num");
		return frame;
	}

	[Fact]
	public void Transport_RewardsShowTheShareLeftAfterRobberies_RoundedUp()
	{
		MTransportData row = new GameObject("Row").AddComponent<MTransportData>();
		row.m_ItemFrames = new UIItemFrame[] { ItemFrame(), ItemFrame(), ItemFrame(), ItemFrame(), ItemFrame() };
		RewardData[] rewards = new RewardData[5];
		rewards[0] = new RewardData(EReward.Money, 0, 250);
		rewards[1] = new RewardData(EReward.Item, 33016, 13);
		for (int i = 2; i < 5; i++)
			rewards[i] = new RewardData(EReward.Item, 33017, 7);
		byte[] states = { 1, 1, 1, 0, 0 };   // the last two can't be robbed

		row.SetTransportReward(rewards, states, 1);

		Assert.Equal("168", row.m_ItemFrames[0].m_ItemNumLabel.text);   // money: 250 / 100 * 84
		Assert.Equal("11", row.m_ItemFrames[1].m_ItemNumLabel.text);    // items: 13 * 5/6 = 10.8
		Assert.Equal("6", row.m_ItemFrames[2].m_ItemNumLabel.text);
		Assert.Equal("7", row.m_ItemFrames[3].m_ItemNumLabel.text);

		row.SetRobberyReward(rewards, states);

		Assert.Equal("34", row.m_ItemFrames[0].m_ItemNumLabel.text);    // the robber: 17 per 100 of the money
		Assert.Equal("3", row.m_ItemFrames[1].m_ItemNumLabel.text);     // and a sixth of each robbable item, 2.2
		Assert.False(row.m_ItemFrames[3].m_ItemNumLabel.gameObject.activeSelf);
	}

	// ---------------------------------------------------------------- activity list

	const string ActivityView = """
	{ "name": "UI_Activity",
	  "components": [ { "type": "UIActivity", "fields": {
	    "m_Mail": { "ref": "Mail" }, "m_SlideObj": { "ref": "Panel/Grid/Row" }, "m_SlidePanel": { "ref": "Panel" },
	    "m_InstantiateParent": { "ref": "Panel/Grid" }, "m_G01Instruction": { "ref": "Mail" },
	    "m_ActivityInstruction": { "ref": "Mail" }, "m_InstructionPanel": { "ref": "Panel" }, "m_ActivityRewardItem": [],
	    "m_Contents": { "ref": "Mail" }, "m_EndObj": { "ref": "Mail" }, "m_ActivityName": { "ref": "Mail" },
	    "m_FriendRankMask": { "ref": "Mail" } } } ],
	  "children": [
	    { "name": "Mail", "components": [ { "type": "UILabel" } ] },
	    { "name": "Panel", "components": [ { "type": "UIPanel" }, { "type": "UIScrollView" } ],
	      "children": [ { "name": "Grid", "components": [ { "type": "UIGrid", "fields": { "arrangement": "Vertical", "cellHeight": 100 } } ],
	        "children": [ { "name": "Row",
	          "components": [ { "type": "MActivityGUI", "fields": {
	            "m_RewardItem": [], "m_ActivityName": { "ref": "Panel/Grid/Row/L" }, "m_ActivePicBG": { "ref": "Panel/Grid/Row/T" },
	            "m_ActivityInfo": { "ref": "Panel/Grid/Row/L" }, "m_Time": { "ref": "Panel/Grid/Row/L" },
	            "m_NeedItemPic": { "ref": "Panel/Grid/Row/S" }, "m_NeedItemCount": { "ref": "Panel/Grid/Row/L" },
	            "m_LimitLevel": { "ref": "Panel/Grid/Row/L" }, "m_RedDot": { "ref": "Panel/Grid/Row/S" },
	            "m_Tip": { "ref": "Panel/Grid/Row/S" }, "m_FriendRank": { "ref": "Panel/Grid/Row/S" },
	            "m_TitleBox": { "ref": "Panel/Grid/Row/S" }, "m_BtnPractice": { "ref": "Panel/Grid/Row/S" } } } ],
	          "children": [
	            { "name": "L", "components": [ { "type": "UILabel" } ] },
	            { "name": "T", "components": [ { "type": "UITexture" } ] },
	            { "name": "S", "components": [ { "type": "UISprite" }, { "type": "UIButton" } ] } ] } ] } ] } ] }
	""";

	private static ActivityData Activity(byte iId, EActivityTag iKind, ushort iStartDays = 0, ushort iDurationDays = 0)
	{
		ActivityData data = new ActivityData();
		data.Id = iId;
		data.available = 1;
		data.activityKind = iKind;
		data.startDays = iStartDays;
		data.durationDays = iDurationDays;
		data.weekFlag.flag = 0x7F;
		data.ActivityNeed = new RewardData(EReward.Item, 0, 0);
		data.rewards = new RewardData[4];
		data.parameter = new ushort[4];
		Singleton<Data>.Inst.m_DactivityData[iId] = data;
		return data;
	}

	[Fact]
	public void ActivityList_ShowsTheActivitiesOfItsTabOpenOnTheServersDay()
	{
		File.WriteAllText(Path.Combine(m_Root, "UI_Activity.json"), ActivityView);
		UIActivity ui = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI_Activity"))).GetComponent<UIActivity>();
		Singleton<Role>.Inst.serverStartTime = new DateTime(2024, 5, 6, 0, 0, 0);
		// serverDateTime, 2024-05-08, is then the server's third day.
		Activity(1, EActivityTag.Normal);
		Activity(2, EActivityTag.Normal, 1, 7);    // the first week of the server
		Activity(3, EActivityTag.Normal, 10, 3);   // not yet
		Activity(4, EActivityTag.PVP);

		ui.LoadDataOpen((byte)EActivityTag.Normal);

		byte[] shown = ui.m_InstantiateParent.GetComponentsInChildren<MActivityGUI>()
			.Where(row => row.gameObject.activeSelf).Select(row => row.m_GetActivityIndex).OrderBy(id => id).ToArray();
		Assert.Equal(new byte[] { 1, 2 }, shown);
	}

	// ---------------------------------------------------------------- arena rewards

	const string ArenaRewardView = """
	{ "name": "UI_Arena_Reward",
	  "components": [ { "type": "UIArena_Reward", "fields": { "m_InstObj": { "ref": "Panel/Row" }, "m_Panel": { "ref": "Panel" } } } ],
	  "children": [
	    { "name": "Panel", "components": [ { "type": "UIPanel" }, { "type": "UIScrollView" },
	        { "type": "UIGrid", "fields": { "arrangement": "Vertical", "cellHeight": 100 } } ],
	      "children": [ { "name": "Row",
	        "components": [ { "type": "MArena_RewardObj", "fields": { "m_RankPic": { "ref": "Panel/Row/Rank" },
	          "m_RewardNumList": [ { "ref": "Panel/Row/Silver" }, { "ref": "Panel/Row/Cash" }, { "ref": "Panel/Row/Coin" }, { "ref": "Panel/Row/Ranks" } ] } } ],
	        "children": [
	          { "name": "Rank", "components": [ { "type": "UISprite" } ] },
	          { "name": "Silver", "components": [ { "type": "UILabel" } ] },
	          { "name": "Cash", "components": [ { "type": "UILabel" } ] },
	          { "name": "Coin", "components": [ { "type": "UILabel" } ] },
	          { "name": "Ranks", "components": [ { "type": "UILabel" } ] } ] } ] } ] }
	""";

	[Fact]
	public void ArenaRewards_TheArenaOpensTheRewardListOfItsOwnTeamSize()
	{
		Singleton<Data>.Inst.m_DPVPReward = new Dictionary<ushort, ArenaRewardData>();
		for (byte mode = 1; mode <= 6; mode++)   // 3, 6 and 9 heroes, then the other PVP modes
			Singleton<Data>.Inst.m_DPVPReward[mode] = new ArenaRewardData { ID = mode, ArenaMode = mode, RankOn = 1, RankDown = 1, SilverCount = mode * 100u };
		UIMain_interface top = new GameObject("UI_Main_interface").AddComponent<UIMain_interface>();
		top.m_ObjArenaCoin = new GameObject("Coin").transform;
		Child<UISprite>(top.m_ObjArenaCoin.gameObject, "ArenaCoin");
		top.m_ObjEnergy = new GameObject("Energy").transform;
		Child<UISprite>(top.m_ObjEnergy.gameObject, "Energy");
		top.m_ObjPhysical = new GameObject("Physical").transform;
		OpenScreens()[typeof(UIMain_interface).ToString()] = top;
		File.WriteAllText(Path.Combine(m_Root, "UI_Arena_Reward.json"), ArenaRewardView);
		UIArena_Reward rewards = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI_Arena_Reward"))).GetComponent<UIArena_Reward>();
		rewards.CompleteLoad(false);
		OpenScreens()[typeof(UIArena_Reward).ToString()] = rewards;
		UIArena arena = new GameObject("UI_Arena").AddComponent<UIArena>();
		Set(arena, "m_ArenaMode", 6);

		arena.Click_Reward();

		MArena_RewardObj row = rewards.m_Panel.GetComponentsInChildren<MArena_RewardObj>().Single(r => r.gameObject.activeSelf);
		Assert.Equal("200", row.m_RewardNumList[0].text);
	}

	// ---------------------------------------------------------------- recycled rows

	[Fact]
	public void SlideGUI_ScrollingMovesThePassedRowBelowTheLastAndBack()
	{
		GameObject content = new GameObject("Content");
		GameObject panel = new GameObject("Panel");
		panel.AddComponent<UIPanel>();
		GameObject sample = new GameObject("Row");
		sample.transform.parent = content.transform;
		SlideGUI slide = new SlideGUI(null, sample);
		slide.SetSlideXY(UIGrid.Arrangement.Vertical, 0, 100);

		slide.InPutObjData(panel.transform, 1, 3, 10);
		List<GameObject> rows = slide.m_SendObjData();
		Assert.Equal(3, rows.Count);
		Assert.Equal(-200f, rows[2].transform.localPosition.y);

		panel.transform.localPosition = new Vector3(0, 200, 0);   // scrolled past the reload row and one more
		slide.ReData();
		Assert.Equal(1, slide.m_SendChangeTimes());
		Assert.Equal(4, slide.m_SendIndex());                    // the fourth data row goes into the moved row
		Assert.Equal(-300f, rows[0].transform.localPosition.y);

		panel.transform.localPosition = Vector3.zero;
		slide.ReData();
		Assert.Equal(0, slide.m_SendChangeTimes());
		Assert.Equal(1, slide.m_SendIndex());
		Assert.Equal(0f, rows[0].transform.localPosition.y);

		// Fewer data rows than the pool: only those rows show.
		slide.InPutObjData(panel.transform, 1, 3, 2);
		Assert.Equal(new[] { true, true, false }, rows.Select(row => row.activeSelf).ToArray());
	}

	// ---------------------------------------------------------------- mall buy frame

	private static UIBuyFrame BuyFrame(EMallCostType iCost, EMallLimitType iLimit, uint iPrice, int iMax)
	{
		GameObject go = new GameObject("UI_BuyFrame");
		UIBuyFrame frame = go.AddComponent<UIBuyFrame>();
		frame.m_BuyNumInput = Child<UIInput>(go, "Input");
		frame.m_TotalPrice = Child<UILabel>(go, "Total");
		Set(frame, "m_MallData", new MallData { id = 7, costType = iCost, limitedType = iLimit });
		Set(frame, "m_ItemPrice", iPrice);
		Set(frame, "m_MaxBuyNum", iMax);
		return frame;
	}

	[Fact]
	public void BuyFrame_SendsTheCountItsTotalAndTheItemsPlaceInItsShop_WhenTheMoneyIsThere()
	{
		Singleton<Mall>.Inst.m_PVPItemData = new List<PVPItemData> { new PVPItemData { id = 5 }, new PVPItemData { id = 7 } };
		Singleton<Role>.Inst.roleData.m_Arenacoin = 100;
		UIBuyFrame frame = BuyFrame(EMallCostType.PVPMoney, EMallLimitType.PVP, 30, 3);

		frame.OnAddBtnClicked(null);
		frame.OnAddBtnClicked(null);
		frame.OnAddBtnClicked(null);             // capped at 3
		Assert.Equal("3", frame.m_BuyNumInput.value);
		Assert.StartsWith("90", frame.m_TotalPrice.text);

		frame.OnConfirmBtnClicked(null);

		Command sent = LastSent();
		Assert.Equal((byte)5, sent.mainKind);
		Assert.Equal((byte)80, sent.subKind);
		Assert.Equal((ushort)7, sent.packet.Get<ushort>());
		Assert.Equal((byte)3, sent.packet.Get<byte>());
		Assert.Equal((byte)EMallCostType.PVPMoney, sent.packet.Get<byte>());
		Assert.Equal(90u, sent.packet.Get<uint>());
		Assert.Equal((byte)2, sent.packet.Get<byte>());

		Set(MonoSingleton<ClientSocket>.Inst, "tmpPacket", null);
		frame.m_BuyNumInput.value = "4";          // typed past the cap: 3 stays, and 90 is more than the 60 coins left
		frame.OnInputChange();
		Singleton<Role>.Inst.roleData.m_Arenacoin = 60;
		frame.OnConfirmBtnClicked(null);
		Assert.Equal("3", frame.m_BuyNumInput.value);
		Assert.Null(LastSent());
	}

	// ---------------------------------------------------------------- chat

	[Fact]
	public void Chat_VoiceToTheWorldIsConfirmedThenTheMissingHornIsBought()
	{
		Directory.CreateDirectory(Path.Combine(m_Root, "LocalUI"));
		File.WriteAllText(Path.Combine(m_Root, "LocalUI", "UI_CheckBox.json"), UiFrameworkTests.CheckBoxView);
		new GameObject("UI Root").AddComponent<UIRoot>();
		UIs.LoadLocalUI();
		UICheckBox box = UIs.GetUI<UICheckBox>();
		Singleton<Data>.Inst.uiSellData = new Dictionary<EUISell, UISellData>();
		Singleton<Data>.Inst.uiSellData[EUISell.WolrdChat] = new UISellData { Id = (ushort)EUISell.WolrdChat, currency = ECurrency.Money, price = 10 };
		Singleton<Setting>.Inst.worldChennelCheck = true;
		MVoiceRecordingMgr voice = new GameObject("Voice").AddComponent<MVoiceRecordingMgr>();
		voice.m_RecordingObj = new GameObject("Recording");
		UIChat chat = new GameObject("UI_Chat").AddComponent<UIChat>();
		chat.m_ChannelType = EChannel.World;
		Set(chat, "m_IsRecording", true);

		chat.Voice_OnRelease();          // "send this recording?"
		box.Yes_OnClick();
		Assert.Equal(EChatTypr.VoiceType, chat.m_ChatType);
		Assert.True(UIs.Visible<UICheckBox>());   // the first voice message to the world asks once more

		box.Yes_OnClick();
		Assert.False(Singleton<Setting>.Inst.worldChennelCheck);
		Assert.True(UIs.Visible<UICheckBox>());   // no horn in the bag: buy one?

		box.Yes_OnClick();
		Command sent = LastSent();
		Assert.Equal((byte)90, sent.subKind);
		Assert.Equal((byte)EUISell.WolrdChat, sent.packet.Get<byte>());
	}

	// ---------------------------------------------------------------- hero upgrade

	[Fact]
	public void HeroUpgrade_TheMergeDialogsCountIsSentForTheShownHero_AndNothingForZero()
	{
		MUpgradeInfo upgrade = new GameObject("UpgradeInfo").AddComponent<MUpgradeInfo>();
		upgrade.m_UIRoleMoreInfo = new GameObject("UI_RoleMoreInfo").AddComponent<UIRoleMoreInfo>();
		upgrade.m_UIRoleMoreInfo.m_RoleID = 12;

		upgrade.SendProtocol_8_24(0);
		Assert.Null(LastSent());

		upgrade.SendProtocol_8_24(3);
		Command sent = LastSent();
		Assert.Equal(new byte[] { 8, 24 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal(new ushort[] { 12, 3 }, new[] { sent.packet.Get<ushort>(), sent.packet.Get<ushort>() });
	}

	// ---------------------------------------------------------------- red dots

	private class Observer : IRedDotObserver
	{
		public List<int> Kinds = new List<int>();

		public void UpdateData(int iObserveKind)
		{
			Kinds.Add(iObserveKind);
		}
	}

	[Fact]
	public void RedDotController_TellsEachObserverOfItsKindOnce_UntilItIsRemoved()
	{
		Observer scroll = new Observer();
		Observer other = new Observer();
		RedDotController dots = Singleton<RedDotController>.Inst;
		dots.AddObserver(scroll, ERedDotInfo.MysteryScrollPoint);
		dots.AddObserver(scroll, ERedDotInfo.MysteryScrollPoint);
		dots.AddObserver(other, ERedDotInfo.Guild);

		dots.SendMessage(ERedDotInfo.MysteryScrollPoint);
		Assert.Equal(new[] { (int)ERedDotInfo.MysteryScrollPoint }, scroll.Kinds);
		Assert.Empty(other.Kinds);

		dots.RemoveObserver(scroll, ERedDotInfo.MysteryScrollPoint);
		dots.SendMessage(ERedDotInfo.MysteryScrollPoint);
		Assert.Single(scroll.Kinds);
	}

	// ---------------------------------------------------------------- text checker

	[Theory]
	[InlineData("ab中", 1, 4, true)]        // a full-width character counts twice: 4
	[InlineData("ab中", 1, 3, false)]
	[InlineData("", 1, 0, false)]           // a minimum of 1 requires content
	[InlineData("a b", 0, 0, false)]        // a space is never allowed
	[InlineData("a-b", 0, 0, false)]        // nor a character outside the pattern
	public void TextChecker_ChecksLengthInHalfWidthUnitsAndThePattern(string iInput, int iMin, int iMax, bool iOk)
	{
		Assert.Equal(iOk, TextChecker.Check(iInput, TextChecker.Name, iMin, iMax));
	}
}
