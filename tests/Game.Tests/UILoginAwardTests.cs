/*
 * Builds UILoginAward by hand. The type is fetched by name from the game's assembly, its fields
 * are wired with the fixture's Set helper, and it is then stepped with Call. UIsAndFrames supplies
 * the UIs root with its light and a fully populated item frame; LoginReward adds one daily row and
 * one consecutive row whose window spans the server time. The test expects the first Update after
 * the seal timer to send 2/31. Once the role's dailyAwardFlag is set, the next Update must send
 * 2/32 with the consecutive row's id and swap the two tabs' sprites.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// Login awards (UILoginAward): the daily award, then the consecutive one.
public class UILoginAwardTests : ScreenFixture
{
	/// <summary>UIs with its light, and a UIFrame whose item frame has every part the screens reach.</summary>
	private static void UIsAndFrames()
	{
		GameObject root = new GameObject("UIs");
		// The UILight child gets its Light and controller before the UIs component is added to the
		// root.
		GameObject light = Child(root, "UILight");
		light.AddComponent<Light>();
		light.AddComponent<UILightController>();
		root.AddComponent<UIs>();
		GameObject item = new GameObject("ItemFrame");
		UIItemFrame frame = item.AddComponent<UIItemFrame>();
		// Each public GameObject field gets a named child, and each Component field gets a child
		// carrying that component type, so every part of the item frame is filled in.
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
		// The reward is one item, and the window is stored as OLE Automation dates so that it
		// spans the serverDateTime the test sets.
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
		// The inactive tab template has a button and an Animation/Label child; the screen clones
		// it into its tab list.
		GameObject tab = new GameObject("Tab");
		tab.AddComponent<UIButton>();
		Child(Child(tab, "Animation"), "Label").AddComponent<UILabel>();
		tab.SetActive(false);
		Set(ui, "m_TabBakObj", tab);
		ui.CompleteLoad(false);

		ui.SetVisible(true, false);
		List<GameObject> tabs = (List<GameObject>)ui.GetType().GetField("m_TabObjList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ui);
		Assert.True(tabs[0].activeSelf && tabs[1].activeSelf);
		// Both tabs are active, and the second sits at y = -81 under the first.
		Assert.Equal(-81f, tabs[1].transform.localPosition.y);

		Set(ui, "m_CountTime", 2f);     // the seal animation has played
		Call(ui, "Update");
		Assert.Equal(new byte[] { 2, 31 }, new[] { LastSent().mainKind, LastSent().subKind });

		// the server's answer: the daily award is taken
		Singleton<Role>.Inst.roleData.dailyAwardFlag = 1;
		// These two calls stand in for the server's answer; the timer is then reset so the next
		// Update sends the next claim.
		Call(ui, "ActionChangeBool", ELoginreward.DailyLogin);
		Call(ui, "ActionUpdateUI");
		Set(ui, "m_CountTime", 2f);
		Call(ui, "Update");

		Command sent = LastSent();
		Assert.Equal(new byte[] { 2, 32 }, new[] { sent.mainKind, sent.subKind });
		// The 2/32 packet carries 21, the consecutive row's id.
		Assert.Equal((ushort)21, sent.packet.Get<ushort>());
		// After the daily award is claimed, the consecutive tab shows the _D sprite and the daily
		// tab _N.
		Assert.Equal("button_001_D", tabs[1].GetComponent<UIButton>().normalSprite);
		Assert.Equal("button_001_N", tabs[0].GetComponent<UIButton>().normalSprite);
	}
}
