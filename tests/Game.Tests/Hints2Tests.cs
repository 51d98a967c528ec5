using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Behaviours that first-commit comments told of and that turned out to be slips: the hero
/// overview row that the scroll view reuses.
/// </summary>
public class Hints2Tests : IDisposable
{
	public Hints2Tests()
	{
		Reset();
	}

	public void Dispose()
	{
		Screens().Remove(typeof(UIRoleMoreInfo).ToString());
		Reset();
	}

	private static void Reset()
	{
		EngineLoop.Reset();
		Singleton<Data>.DestroyInst();
		Singleton<Warrior>.DestroyInst();
		Singleton<Bag>.DestroyInst();
	}

	private static Dictionary<string, UIController> Screens()
	{
		return (Dictionary<string, UIController>)typeof(UIs).GetField("uiDictionary", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	private static T Child<T>(Transform iParent, string iName) where T : Component
	{
		GameObject go = new GameObject(iName);
		go.transform.parent = iParent;
		return go.AddComponent<T>();
	}

	[Fact]
	public void OverviewRow_ReusedForAnotherRow_NamesLockedAndEmptySlotsAfterThemselves()
	{
		Singleton<Data>.Inst.textDictionary = new Dictionary<uint, string> { { 905, "Hero5" }, { 907, "Hero7" } };
		Singleton<Data>.Inst.m_HeroData = new Dictionary<byte, HeroData>
		{
			{ 0, new HeroData { ID = 0 } },
			{ 5, new HeroData { ID = 5, IsOpen = true, NameStrIndex = 905, LowestRank = (EHeroRank)1 } },
			{ 6, new HeroData { ID = 6, NameStrIndex = 906, LowestRank = (EHeroRank)1 } },
			{ 7, new HeroData { ID = 7, IsOpen = true, NameStrIndex = 907, LowestRank = (EHeroRank)1 } },
		};
		UIRoleMoreInfo info = new GameObject(typeof(UIRoleMoreInfo).ToString()).AddComponent<UIRoleMoreInfo>();
		info.m_UIOverviewInfo = new GameObject("Overview").AddComponent<MOverviewInfo>();
		Screens()[typeof(UIRoleMoreInfo).ToString()] = info;

		// One scroll row: eight slots, each a hero frame with its name, count and bar beside it.
		MOverviewData row = new GameObject("Row").AddComponent<MOverviewData>();
		Transform slots = new GameObject("Object").transform;
		slots.parent = new GameObject("Animation").transform;
		slots.parent.parent = new GameObject("Btn_TabBak").transform;
		slots.parent.parent.parent = row.transform;
		UILabel[] names = new UILabel[8];
		for (int i = 0; i < 8; i++)
		{
			Transform btn = new GameObject("Btn" + (i + 1)).transform;
			btn.parent = slots;
			names[i] = Child<UILabel>(btn, "Label_Name");
			Child<UILabel>(btn, "Label");
			Child<UISlider>(new GameObject("ProgressBar").transform, "Progress_Bar").transform.parent.parent = btn;
			UIHeroFrame frame = Child<UIHeroFrame>(btn, "HeroFrameObj");
			frame.m_Background = Child<UISprite>(frame.transform, "Sprite_BG");
			frame.m_FrameColorSprite = Child<UISprite>(frame.transform, "Color");
			frame.m_IconSprite = Child<UISprite>(frame.transform, "Icon");
			frame.m_SprStickers = Child<UISprite>(frame.transform, "Stickers");
			frame.m_MaskObj = new GameObject("Mask");
			frame.m_LVLabel = Child<UILabel>(frame.transform, "LV");
			frame.m_LVObj = frame.m_LVLabel.gameObject;
		}
		row.m_Sect = ESect.ShingTianMen;
		row.m_SectDataIndex = 1;

		info.m_UIOverviewInfo.m_ShingTianMenRoleID = new List<byte> { 5, 7 };
		row.Init();
		Assert.EndsWith("Hero5[-]", names[0].text);
		Assert.EndsWith("Hero7[-]", names[1].text);

		// The row comes back for a sect whose only hero is not open yet: slot 0 holds that hero and
		// slot 1 is empty, so neither may keep the name shown before.
		info.m_UIOverviewInfo.m_ShingTianMenRoleID = new List<byte> { 6 };
		row.Init();

		Assert.Equal("???", names[0].text);
		Assert.Equal("???", names[1].text);
	}
}
