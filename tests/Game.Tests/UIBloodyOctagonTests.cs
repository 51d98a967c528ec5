using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The Bloody Octagon, opened from the world map's boss: the event on (41/1), the bosses (33/3), a
// team (UITeam, 8/32), the fight (33/1, UIExploits) and its attacks (33/2) that take the boss
// troop's health down.
public class UIBloodyOctagonTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	void Click(string path)
	{
		UITeamTests.Click(m_Game, path);
	}

	[Fact]
	public void AFightOfThreeCharges_TakesTheTroopsHealthDown_AndAFourthWantsSilverTheRoleLacks()
	{
		m_Game.EnterLobby("abcd", "secret1", role =>
		{
			role.Data.level = 10;
			for (ushort id = 1; id <= 3; id++)
			{
				HeroState hero = new HeroState();
				hero.Data.npcId = id;
				hero.Data.level = 5;
				hero.Data.star = 1;
				role.Heroes.Add(hero);
			}
		});
		Assert.True(m_Game.RunUntil(() => BloodyOctagonSetting.Inst.IsEventActivated, 100));
		UITeamTests.Click(m_Game, "UIFunctionColumns/Vertical/Btn_8/9");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIPuzzle>()));
		m_Game.Click("UIPuzzle/Btn_WorldMap");
		Assert.True(m_Game.RunUntil(() => WorldMapMgr.Inst.m_CurrStatus == EWorldMapMgrStatusType.Idle && UIs.Visible<UIWorldBossHUD>()));
		m_Game.Click("UIWorldBossHUD/Btn_Boss");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBattleMessage>(), 100));
		// The day's fighting ends at ExploitsSetting's hour (22:00 by the server's clock).
		if (Singleton<ExploitsSetting>.Inst.Query_EventStatus() == EWorldBossEventStatusType.FightTimeEnd)
		{
			Assert.Equal(Text.Get(310015), m_Game.Label("UIBloody_Octagon/EnemyInfo/MessageBox/Top"));
			return;
		}
		Assert.Equal("Iron Wolves", m_Game.Label("UIBloody_Octagon/EnemyInfo/Root/Enemy0/Name"));

		m_Game.Click("UIBloody_Octagon/EnemyInfo/Root/Btn_Battle");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UITeam>(), 100));
		Click("UITeam/Right/Panel/Grid/Row/1");
		Click("UITeam/Right/Panel/Grid/Row/2");
		Click("UITeam/Right/Panel/Grid/Row/3");
		m_Game.Click("UITeam/Left/Btn_OK");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIExploits>(), 300));
		Assert.Equal("3", m_Game.Label("UIExploits/ChargeCount"));

		for (int i = 0; i < 3; i++)
		{
			m_Game.Click("UIExploits/Btn_Attack");
			Assert.True(m_Game.RunUntil(() => m_Game.Label("UIExploits/ChargeCount") == (2 - i).ToString(), 100));
		}
		// Each attack's damage is the team's power (the heroes' as the stand-in works them out).
		uint power = Warrior.Inst.Query_PlayerPowerValue(new ushort[] { 1, 2, 3 });
		Assert.True(power > 0);
		Assert.Equal(power.ToString(), m_Game.Label("UIExploits/Damage"));
		lock (m_Game.Server.Sync)
			Assert.Equal(3 * power, m_Game.Server.State.FindRoleByName("abcd").OctagonScore);
		Assert.Equal(60000u - 3 * power, BloodyOctagonSetting.Inst.m_BossLeftHealth[0]);

		m_Game.Click("UIExploits/Btn_Attack");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UIMessage/CenterMsg/Label") == Text.Get(640078), 100));
		Assert.Equal("0", m_Game.Label("UIExploits/ChargeCount"));

		// Back in the Octagon, the live feed (33/4) tells of the attacks.
		m_Game.Click("UIExploits/Btn_Close");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows("abcd") && m_Game.Shows(power.ToString()), 300));
	}
}

// The Bloody Octagon's parts built in code: the fight cooldown, the bosses' health and the
// enemy panel's total health bar.
public class UIBloodyOctagonUnitTests : ScreenFixture
{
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
		// The first wave's three troop sprites, which the panel puts on its three troops.
		foreach (string name in new string[] { "ICON_infantry_1_1", "ICON_infantry_3_1", "ICON_infantry_5_1" })
			atlas.spriteList.Add(new UISpriteData { name = name, width = 40, height = 40 });
		MBloody_EnemyInfoSystem system = Add<MBloody_EnemyInfoSystem>();
		system.m_EnemyTotalHealth = Add<UISlider>();
		system.m_EnemyComponentList = new MBloody_EnemyInfoComponent[] { Troop(atlas), Troop(atlas), Troop(atlas) };

		// The panel set-up that the server's health and reinforcement notices run first.
		typeof(MBloody_EnemyInfoSystem).GetMethod("InitEnemyInfo", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(system, null);

		Assert.Equal(200f / 300f, system.m_EnemyTotalHealth.value, 4);
	}

	[Fact]
	public void BloodyOctagon_FightCooldownAndBossHealth()
	{
		BloodyOctagonSetting setting = Singleton<BloodyOctagonSetting>.Inst;
		Singleton<Role>.Inst.serverDateTime = new DateTime(2024, 5, 8, 21, 0, 0);
		setting.m_NextFightTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(90.6);
		setting.m_BossLeftHealth = new uint[] { 0, 250, 1000 };

		Assert.Equal(91, setting.Query_NextFightCDSec());
		Assert.Equal(1250u, setting.Query_BossTotalLeftHealth());

		Singleton<Role>.Inst.serverDateTime = setting.m_NextFightTime;
		Assert.Equal(0, setting.Query_NextFightCDSec());
	}
}
