using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Behaviours that first-commit comments told of and that turned out to be slips: a town's stars
/// for a stage, and the world boss's total health bar.
/// </summary>
public class Hints1Tests : IDisposable
{
	public Hints1Tests()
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
		Singleton<Data>.DestroyInst();
		Singleton<Role>.DestroyInst();
		Singleton<WorldMap>.DestroyInst();
		Singleton<BloodyOctagonSetting>.DestroyInst();
	}

	private static T Add<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	[Fact]
	public void TownStageAchieve_ReadsThePuzzleOfTheStagesPreface()
	{
		Singleton<Data>.Inst.stageData = new Dictionary<ushort, StageData>();
		Singleton<Data>.Inst.stageData[301] = new StageData { m_ID = 301, m_Area = 1, m_StagePreface = 2, m_HardLevel = (byte)EStageDifficulty.Nightmare };
		TownSaveData town = new TownSaveData();
		town.AddPuzzleAchieve(2, 5);

		Assert.Equal(2, town.GetStageAchieve(301));
	}

	private static MBloody_EnemyInfoComponent Troop(UIAtlas iAtlas)
	{
		MBloody_EnemyInfoComponent troop = Add<MBloody_EnemyInfoComponent>();
		troop.m_EnemyName = Add<UILabel>();
		troop.m_EnemyDescribe = Add<UILabel>();
		troop.m_SpriteEnemyLeader = Add<UISprite>();
		troop.m_SpriteEnemyGroup = new UISprite[] { Add<UISprite>() };
		foreach (UISprite sprite in new UISprite[] { troop.m_SpriteEnemyLeader, troop.m_SpriteEnemyGroup[0] })
		{
			sprite.atlas = iAtlas;
			sprite.spriteName = "ICON_infantry_1_1";
		}
		troop.m_SAEnemyGroup = new UISpriteAnimation[] { Add<UISpriteAnimation>() };
		return troop;
	}

	[Fact]
	public void BloodyOctagon_TotalHealthBarCountsAllThreeTroops()
	{
		Singleton<Role>.Inst.serverDateTime = new DateTime(2024, 5, 8, 21, 0, 0);
		Singleton<Data>.Inst.WorldDataDic = new Dictionary<ushort, WorldData>();
		Singleton<Data>.Inst.WorldDataDic[7] = new WorldData { ID = 7, Type = (byte)EWorldStageType.WorldBossWeekday, StartStage = 500 };
		Singleton<Data>.Inst.stageData = new Dictionary<ushort, StageData>();
		for (ushort id = 500; id < 503; id++)
			Singleton<Data>.Inst.stageData[id] = new StageData { m_ID = id };
		BloodyOctagonSetting setting = Singleton<BloodyOctagonSetting>.Inst;
		setting.m_BossLeftHealth = new uint[] { 100, 50, 50 };
		setting.m_BossOriginHealth = new uint[] { 100, 100, 100 };

		UIAtlas atlas = Add<UIAtlas>();
		atlas.spriteList.Add(new UISpriteData { name = "ICON_infantry_1_1", width = 40, height = 40 });
		MBloody_EnemyInfoSystem system = Add<MBloody_EnemyInfoSystem>();
		system.m_EnemyTotalHealth = Add<UISlider>();
		system.m_EnemyComponentList = new MBloody_EnemyInfoComponent[] { Troop(atlas), Troop(atlas), Troop(atlas) };

		// The panel set-up that the server's health and reinforcement notices run first.
		typeof(MBloody_EnemyInfoSystem).GetMethod("InitEnemyInfo", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(system, null);

		Assert.Equal(200f / 300f, system.m_EnemyTotalHealth.value, 4);
	}
}
