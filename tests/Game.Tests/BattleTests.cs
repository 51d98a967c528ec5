/*
 * Tests battle rules on small, hand-built fighters, then run two full-game scenarios against the
 * shipped data. The constructor clears the singletons and the engine loop, fills Data with empty
 * tables and the Normal skill, and starts the shared simulator with a summoner. Role puts a
 * fighter on the Stage, Unit also adds it to that simulator, Go readies and starts it, and Run
 * advances engine time and the simulator together. Formula, Skill and Status write table rows as
 * each test needs them, and Dispose resets everything again. MixedBattle runs the mixed verifier's
 * own simulator and feeds it packets shaped like the server's.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Battles: fighters made the way BattleManager_ClientVerify.CreateRole makes them (a role shown on
// the stage and a FightUnit in the simulator), with table rows put into Data as Data.StartLoad does.
public class BattleTests : IDisposable
{
	/// <summary>
	/// Skill ids for the tests. Role gives every fighter Normal, and the constructor registers its
	/// row. Any test using Blow, Other or Trigger must register that id with Skill first.
	/// </summary>
	const ushort Normal = 1, Blow = 30, Other = 31, Trigger = 32;

	/// <summary>
	/// Made in the constructor and shared by Unit, Go and Run. The mixed-verifier tests run their
	/// own simulator but borrow its Summoner.
	/// </summary>
	FightSimulator m_Sim;

	/// <summary>
	/// xUnit builds a new instance for each test, so this runs once per test. Reset comes first, so
	/// the tables below are filled after the previous test's singletons and engine loop are
	/// cleared.
	/// </summary>
	public BattleTests()
	{
		Reset();
		Data data = Singleton<Data>.Inst;
		// Every table starts empty. The tests add only the rows they read, through Formula, Skill,
		// Status or direct writes.
		data.m_SkillData = new Dictionary<ushort, SkillData>();
		data.m_StatusData = new Dictionary<ushort, StatusData>();
		data.m_ActionData = new Dictionary<ushort, ActionData>();
		data.formulaData = new Dictionary<ushort, FormulaData>();
		data.m_HeroData = new Dictionary<byte, HeroData>();
		data.npcData = new Dictionary<ushort, NpcData>();
		data.npcGrowData = new Dictionary<ushort, Dictionary<ushort, NpcGrowData>>();
		data.npcStageData = new Dictionary<ushort, NpcStageData>();
		data.itemData = new Dictionary<ushort, ItemData>();
		data.m_IntensifyData = new Dictionary<ushort, IntensifyData>();
		data.m_PurifyValue = new Dictionary<ushort, PurifyValue>();
		data.m_SpecialattrData = new Dictionary<ushort, SpecialattrData>();
		data.m_EnchantingData = new Dictionary<ushort, EnchantingData>();
		// Every roll reads 0: always a hit, the lowest spread (95%), no crit or block unless a rate
		// is set.
		data.m_RandomData = new RandomData[] { new RandomData() };
		DamageCalculate.SetRandomIndex(0, 0);
		// The battle kind is a static field that outlives a test, so it is set here and again in
		// Reset.
		DamageCalculate.m_BattleKind = EBattleKind.PVE;
		// Damage formula 10000 is the 100% that the tests' damage arithmetic uses, as in the 500
		// attack doing 475 at the 95% roll.
		Skill(Normal, EDamageType.External, 10000);

		// The Stage is initialised before the simulator starts and before any Role call, since
		// Role registers each fighter with Stage.RoleAppear.
		Singleton<Stage>.Inst.Initialize();
		m_Sim = new FightSimulator();
		m_Sim.Start();
		// A force-1 summoner with 1 life, no skills and initial attributes. It is only set as
		// Summoner and never passed to AddFightUnit.
		RoleBattleData summoner = new RoleBattleData();
		summoner.m_Appearance = new Appearance { force = 1, maxHp = 1, currentHp = 1 };
		summoner.m_Skills = new List<SkillSaveData>();
		summoner.m_Attr.Initial();
		m_Sim.Summoner = new FightUnit(summoner, m_Sim);
	}

	public void Dispose()
	{
		// Runs after each test, so the next constructor's Reset finds a cleared state either way.
		Reset();
	}

	/// <summary>
	/// Destroys the five singletons this file touches and resets the engine loop and the static
	/// battle kind. BattleMessage is not among them, so the notice test destroys that one itself.
	/// </summary>
	static void Reset()
	{
		EngineLoop.Reset();
		Singleton<Data>.DestroyInst();
		Singleton<Stage>.DestroyInst();
		Singleton<Warrior>.DestroyInst();
		Singleton<Society>.DestroyInst();
		Singleton<Role>.DestroyInst();
		DamageCalculate.m_BattleKind = EBattleKind.PVE;
	}

	/// <summary>
	/// Writes a formula row of kind 1 whose A holds the value, and returns its id for a skill or
	/// status field. The value is cast to ushort, so only 0 to 65535 survive unchanged; the tests
	/// stay within 10000.
	/// </summary>
	static ushort Formula(ushort iId, int iValue)
	{
		Singleton<Data>.Inst.formulaData[iId] = new FormulaData { Id = iId, formulaNo = 1, A = (ushort)iValue };
		return iId;
	}

	/// <summary>
	/// Registers a skill and its action under the same id. Its damage, reach and cooldown formulas
	/// use ids 1000, 2000 and 3000 above the skill id, so Blow (30) takes 1030, 2030 and 3030. The
	/// explicit formula ids the tests use (6050, 7050, 8032, 9030) keep clear of these ranges.
	/// </summary>
	static SkillData Skill(ushort iId, EDamageType iType, int iDamage, int iCoolDownTenths = 0)
	{
		SkillData sd = new SkillData();
		sd.Id = iId;
		sd.ActiveType = ESkillActiveType.Active;
		sd.DamageType = iType;
		sd.TargetRoleKind = ESkillTarget.Enemy;
		sd.DamageFormula = Formula((ushort)(1000 + iId), iDamage);
		sd.MaxDistanceFormula = Formula((ushort)(2000 + iId), 300);
		// Cooldown in tenths of a second: 100 is the 10 s the cooldown tests wait out.
		sd.CoolDownFormula = Formula((ushort)(3000 + iId), iCoolDownTenths);
		// 1000 is the unaccelerated speed. The speed test sets 500 and expects the 600 ms action
		// to end within 300 ms.
		sd.animationAccelerate = 1000;
		// Empty slots. A test that wants the skill to put a status on its target fills
		// statusAdds[0].
		sd.statusAdds = new StatusAdd[3];
		sd.attributeAdd = new AttributeEffect[3];
		sd.ActionDataID = iId;
		Singleton<Data>.Inst.m_SkillData[iId] = sd;
		ActionData ad = new ActionData();
		ad.m_Id = iId;
		// One hit at 200 in a 600 ms action. The tests read damage after Run(0.3f), which is past
		// that hit time.
		ad.m_Hits = new ushort[] { 200, 0, 0 };
		ad.m_TotalTime = 600;
		ad.m_Effects = new SkillEffect[6];
		Singleton<Data>.Inst.m_ActionData[iId] = ad;
		// SkillData is a class, since a test sets a field directly on this return value. Changes
		// made after this call therefore reach the row stored in Data.
		return sd;
	}

	/// <summary>
	/// Registers a status whose duration (formula 4000 + id) is in tenths, so 30 is 3 s. Its only
	/// attribute effect is the given one, with its value in formula 5000 + id. Special effects go
	/// in that slot as an EStatusSpecEffect cast to EAttributeEffect.
	/// </summary>
	static StatusData Status(ushort iId, EStatusKind iKind, ushort iGroup, int iDurationTenths, EAttributeEffect iEffect = EAttributeEffect.None, int iValue = 0)
	{
		StatusData st = new StatusData();
		st.Id = iId;
		st.GroupID = iGroup;
		st.Kind = iKind;
		st.DurationFormula = Formula((ushort)(4000 + iId), iDurationTenths);
		st.attributeAdd = new AttributeEffect[3];
		st.attributeAdd[0] = new AttributeEffect(iEffect, Formula((ushort)(5000 + iId), iValue));
		st.effects = new SkillEffect[2];
		Singleton<Data>.Inst.m_StatusData[iId] = st;
		return st;
	}

	/// <summary>
	/// Defaults give 1000 life, 500 external attack and certain hits. Rates are in ten-thousandths:
	/// 10000 dodge always dodges, and critical multiple 15000 is the 150% of the crit cases.
	/// </summary>
	static BattleAttribute Attr(uint iExternalAttack = 500, uint iCriticalRate = 0, uint iDodgeRate = 0, uint iBlockRate = 0)
	{
		BattleAttribute attr = new BattleAttribute();
		attr.Initial();
		attr.AdvAttrs[(int)EAdvAttribute.Health] = 1000;
		attr.AdvAttrs[(int)EAdvAttribute.ExternalAttack] = iExternalAttack;
		attr.AdvAttrs[(int)EAdvAttribute.HitRate] = 10000;
		attr.AdvAttrs[(int)EAdvAttribute.DodgeRate] = iDodgeRate;
		attr.AdvAttrs[(int)EAdvAttribute.CriticalRate] = iCriticalRate;
		attr.AdvAttrs[(int)EAdvAttribute.CriticalMultiple] = 15000;
		attr.AdvAttrs[(int)EAdvAttribute.BlockRate] = iBlockRate;
		attr.AdvAttrs[(int)EAdvAttribute.AttackSpeed] = 60;
		return attr;
	}

	/// <summary>
	/// Puts the role on the Stage through Role, then wraps it in a FightUnit registered with the
	/// shared simulator.
	/// </summary>
	FightUnit Unit(uint iId, byte iForce, float iX, BattleAttribute iAttr, params ushort[] iSkills)
	{
		FightUnit unit = new FightUnit(Role(iId, iForce, iX, iAttr, iSkills), m_Sim);
		m_Sim.AddFightUnit(unit);
		return unit;
	}

	/// <summary>
	/// Static, so the mixed-verifier tests can put roles on the Stage and hand them to a different
	/// simulator.
	/// </summary>
	static RoleBattleData Role(uint iId, byte iForce, float iX, BattleAttribute iAttr, params ushort[] iSkills)
	{
		RoleBattleData role = new RoleBattleData();
		// AdvAttrs[0] is Health, as the grow-row test shows (its 800 life sits at index 0), so
		// each fighter starts at full life.
		role.m_Appearance = new Appearance { Id = iId, force = iForce, maxHp = iAttr.AdvAttrs[0], currentHp = iAttr.AdvAttrs[0], moveSpeed = 500, radius = 0.5f };
		role.m_Position = new Vector3(iX, 0f, 0f);
		// Normal comes first, at level 1, before any extra skill ids.
		role.m_Skills = new List<SkillSaveData> { new SkillSaveData(Normal, 1) };
		foreach (ushort id in iSkills)
			role.m_Skills.Add(new SkillSaveData(id, 1));
		role.m_Attr = iAttr;
		Singleton<Stage>.Inst.RoleAppear(role);
		return role;
	}

	/// <summary>
	/// Readies then starts the simulator. Every test adds its units, statuses aside, before calling
	/// it.
	/// </summary>
	void Go()
	{
		m_Sim.ToReady();
		m_Sim.ReadyToGo(true);
	}

	/// <summary>
	/// Steps 0.05 s at a time, each engine step before the simulator update, so the simulator reads
	/// the advanced Time. Because float sums drift, Run(0.3f) takes six or seven steps.
	/// </summary>
	void Run(float iSeconds)
	{
		for (float t = 0f; t < iSeconds; t += 0.05f)
		{
			EngineLoop.Step(0.05f);
			m_Sim.Update();
		}
	}

	static void Strike(FightUnit iAttacker, FightUnit iTarget, ushort iSkill = Normal)
	{
		// Asserted rather than checked, so an unready skill fails the test here instead of
		// silently not attacking.
		Assert.True(iAttacker.CheckCanUseActiveSkill(iSkill));
		iAttacker.Attack(new AttackParas(iSkill, iTarget.m_Pos, iTarget.m_RoleID));
	}

	[Fact]
	public void HeroAttributes_ComeFromRankLevelTrainingAndEquipment()
	{
		// Hero 10 at rank 1: Strength 20, Agility 10, Stamina 30, Spirit 10, Will 10; 100 base life.
		Data data = Singleton<Data>.Inst;
		HeroData hero = new HeroData { ID = 10, BaseHP = 100, Weapon = EWeapon.Sword, Attributes = new byte[6, 5], SkillIDs = new ushort[5], Relations = new HeroRelation[3] };
		byte[] row = { 20, 10, 30, 10, 10 };
		for (int i = 0; i < 5; i++)
			hero.Attributes[0, i] = row[i];
		for (int i = 0; i < 3; i++)
			hero.Relations[i] = new HeroRelation { HeroIDs = new byte[3], AttrEffects = new AttributeEffect[3] };
		data.m_HeroData[10] = hero;
		// Set to true on Data before the attributes are computed.
		data.bChangeRelationEffect = true;
		// A rank-2 sword, strengthened to level 2 (+10 attack, +4 defence), with +50 life.
		ItemData sword = new ItemData { Id = 500, kind = EItem.Sword, color = EItemColor.Green, outValueStrengthenID = 1, inValueStrengthenID = 2, effects = new ItemEffectData[5] };
		sword.effects[0] = new ItemEffectData { kind = (ushort)EAttributeEffect.HpAdd, value = 50 };
		data.itemData[500] = sword;
		// Rows 1 and 2 match the sword's outValueStrengthenID and inValueStrengthenID. Index 2 of
		// each table is the value at strengthening level 2.
		data.m_IntensifyData[1] = new IntensifyData { id = 1, valueType = EAttributeEffect.ExAtkAdd, eachLvValue = new ushort[101] };
		data.m_IntensifyData[2] = new IntensifyData { id = 2, valueType = EAttributeEffect.DefAdd, eachLvValue = new ushort[101] };
		data.m_IntensifyData[1].eachLvValue[2] = 10;
		data.m_IntensifyData[2].eachLvValue[2] = 4;
		WarriorSaveBagData bag = new WarriorSaveBagData { WarriorBagData = new WarriorBagData[6] };
		for (int i = 0; i < 6; i++)
			bag.WarriorBagData[i] = new WarriorBagData { EffectIdx = new ushort[5], GemID = new ushort[3] };
		bag.WarriorBagData[0].Id = 500;
		// Bag slot 0 holds the sword at strengthening level 2, which picks index 2 from the rows
		// above.
		bag.WarriorBagData[0].IntensifyVal1 = 2;
		// Level 10, and training gave 7 attack.
		WarriorSaveData warrior = new WarriorSaveData { npcId = 10, level = 10, star = 1, trainningValue = new uint[8], skillLv = new ushort[7], PillsUsed = new byte[15] };
		warrior.trainningValue[5] = 7;
		// As after login, when the server's time is known.
		Singleton<Role>.Inst.serverDateTime = DateTime.Now;
		// Warrior and bag are both filed under hero 10, the row made above.
		Singleton<Warrior>.Inst.AddWarrior(10, warrior);
		Singleton<Warrior>.Inst.AddWarriorBag(10, bag);

		BattleAttribute attr = new BattleAttribute();
		// Computes from the warrior save alone, with no second argument and an empty StageData.
		attr.CalcBattleAttribute(ref warrior, null, new StageData());

		// Life (30 * 10 * 0.7 + 30 * 6) + 50 + 100; attack 1.04 * (20 + 20) * 1.02 + 7 + 10;
		// defence 30 * 10 * 0.05 + 30 * 0.2 + 4; hit 90% + 10 * 10 * 0.1 + 10.
		Assert.Equal(540u, attr.AdvAttrs[(int)EAdvAttribute.Health]);
		Assert.Equal(59u, attr.AdvAttrs[(int)EAdvAttribute.ExternalAttack]);
		Assert.Equal(25u, attr.AdvAttrs[(int)EAdvAttribute.Defense]);
		Assert.Equal(9020u, attr.AdvAttrs[(int)EAdvAttribute.HitRate]);
	}

	[Fact]
	public void NormalAttack_LandsAtItsHitTimeForTheRolledDamage()
	{
		FightUnit a = Unit(1, 1, 0f, Attr());
		FightUnit b = Unit(5, 2, 2f, Attr());
		Go();

		Strike(a, b);
		// The strike only starts the action, so no damage has landed until the hit time is
		// reached.
		Assert.Equal(1000u, b.m_CurrentHp);
		Run(0.3f);

		// 500 attack at 100% against no defence, spread roll 0 = 95%.
		Assert.Equal(525u, b.m_CurrentHp);
		// The Stage's role controller shows the same life as the simulator's unit.
		Assert.Equal(525u, Singleton<Stage>.Inst.roles[5].CurrentHP);
	}

	/// <summary>
	/// Against 475 normal damage. The expected values fit truncated damage: a crit of 712.5 counts
	/// as 712 (1000 - 712 = 288), and a block of 237.5 counts as 237 (763).
	/// </summary>
	[Theory]
	[InlineData(10000u, 0u, 0u, 1000u)]		// dodged
	[InlineData(0u, 10000u, 0u, 288u)]		// critical: 475 * 150%
	[InlineData(0u, 0u, 10000u, 763u)]		// blocked: half of 475
	public void HitRolls_DodgeCritAndBlock(uint iDodge, uint iCrit, uint iBlock, uint iHP)
	{
		FightUnit a = Unit(1, 1, 0f, Attr(iCriticalRate: iCrit));
		FightUnit b = Unit(5, 2, 2f, Attr(iDodgeRate: iDodge, iBlockRate: iBlock));
		Go();

		Strike(a, b);
		Run(0.3f);

		Assert.Equal(iHP, b.m_CurrentHp);
	}

	[Fact]
	public void AbsorbStatus_TurnsItsShareOfAHitIntoLife()
	{
		// A 20% absorb for every kind of damage (hurt kind 0).
		Status(60, EStatusKind.Special, 3, 0, EAttributeEffect.AttrAbsorb, 2000);
		FightUnit a = Unit(1, 1, 0f, Attr());
		FightUnit b = Unit(5, 2, 2f, Attr());
		Go();
		// Put on the target by itself, with no damage context.
		b.TryToAddStatus(StatusFactory.Get(60, 1), b, ref DamageParas.Empty);

		Strike(a, b);
		// The life it gains is then shown as a number on the HUD; without the HUD's view, which is
		// not loaded here, that last step throws after the hit has landed.
		try { Run(0.3f); } catch (NullReferenceException) { }

		// 475 less 95 absorbed, and the 95 come back as life.
		Assert.Equal(1000u - 475u + 2 * 95u, b.m_CurrentHp);
	}

	[Fact]
	public void DamageStatus_HitsWhenAddedAndEachIntervalUntilItRunsOut()
	{
		// 3 s, every 1 s, 100 direct damage a hit, put on the target by the attack.
		StatusData dot = Status(50, EStatusKind.Damage, 2, 30);
		dot.IntervalFormula = Formula(6050, 10);
		dot.hurtKind = EDamageType.Direct;
		dot.hurtValueFormula = Formula(7050, 100);
		SkillData skill = Skill(Blow, EDamageType.External, 10000);
		skill.statusAdds[0] = new StatusAdd { targetRoleKind = ESkillTarget.Enemy, statusID = 50 };
		FightUnit a = Unit(1, 1, 0f, Attr(), Blow);
		FightUnit b = Unit(5, 2, 2f, Attr());
		Go();

		Strike(a, b, Blow);
		Run(0.3f);
		Assert.True(b.HasStatus(50));
		// The first 100 lands when the status is added, together with the 475 hit.
		Assert.Equal(1000u - 475u - 100u, b.m_CurrentHp);

		Run(3.2f);
		// Three ticks in all, on adding and 1 s and 2 s later. The 3 s end brings no fourth tick,
		// and by 3.5 s the status is gone.
		Assert.Equal(1000u - 475u - 300u, b.m_CurrentHp);
		Assert.False(b.HasStatus(50));
	}

	[Fact]
	public void StatusOfOneGroup_GivesWayOnlyToAStrongerOne()
	{
		// All three share group 9. Weak has priority 1, strong has 2 and lasts 5 s, and lasting
		// has 2 and lasts 9 s.
		StatusData weak = Status(70, EStatusKind.Special, 9, 50, (EAttributeEffect)EStatusSpecEffect.ShortenCD, 10);
		StatusData strong = Status(71, EStatusKind.Special, 9, 50, (EAttributeEffect)EStatusSpecEffect.ShortenCD, 20);
		StatusData lasting = Status(72, EStatusKind.Special, 9, 90, (EAttributeEffect)EStatusSpecEffect.ShortenCD, 10);
		weak.priority = 1;
		strong.priority = 2;
		lasting.priority = 2;
		strong.ReplaceRule = lasting.ReplaceRule = EStatusReplaceRule.Duration;
		FightUnit a = Unit(1, 1, 0f, Attr());
		Go();

		a.TryToAddStatus(StatusFactory.Get(71, 1), a, ref DamageParas.Empty);
		// A lower-priority status of the same group is refused while the stronger one holds.
		a.TryToAddStatus(StatusFactory.Get(70, 1), a, ref DamageParas.Empty);
		Assert.True(a.HasStatus(71));

		// Same priority, but under the Duration rule the longer one replaces strong.
		a.TryToAddStatus(StatusFactory.Get(72, 1), a, ref DamageParas.Empty);
		Assert.True(a.HasStatus(72));
		Assert.False(a.HasStatus(71));
	}

	[Fact]
	public void Immunities_KeepTheirStatusesOff()
	{
		// NPC 900 is immune to dizziness (EImmuneFlag bit 3); the other unit wears an anti-debuff status.
		Singleton<Data>.Inst.npcData[900] = new NpcData { Id = 900, ImmuneFlag = (ushort)(1 << ((int)EImmuneFlag.Dizzy - 1)) };
		Status(80, EStatusKind.RoleStatus, 4, 20, (EAttributeEffect)EStatusSpecEffect.Dizzy, 0);
		Status(81, EStatusKind.Special, 5, 0, (EAttributeEffect)EStatusSpecEffect.ImmuneDebuff, 0).IsGood = true;
		FightUnit a = Unit(1, 1, 0f, Attr());
		FightUnit b = Unit(5, 2, 2f, Attr());
		RoleBattleData npc = new RoleBattleData();
		// The NPC id 900 ties this role to the immune row above.
		npc.m_Appearance = new Appearance(6, EModelKind.Npc, 900) { force = 2, maxHp = 1000, currentHp = 1000 };
		npc.m_Position = new Vector3(3f, 0f, 0f);
		npc.m_Skills = new List<SkillSaveData>();
		npc.m_Attr = Attr();
		Singleton<Stage>.Inst.RoleAppear(npc);
		FightUnit immune = new FightUnit(npc, m_Sim);
		m_Sim.AddFightUnit(immune);
		Go();

		// The second argument is the fighter putting the status on. Only a, with no immunity and
		// no anti-debuff status, should keep it.
		immune.TryToAddStatus(StatusFactory.Get(80, 1), a, ref DamageParas.Empty);
		b.TryToAddStatus(StatusFactory.Get(81, 1), b, ref DamageParas.Empty);
		b.TryToAddStatus(StatusFactory.Get(80, 1), a, ref DamageParas.Empty);
		a.TryToAddStatus(StatusFactory.Get(80, 1), b, ref DamageParas.Empty);

		Assert.False(immune.HasStatus(80));
		Assert.False(b.HasStatus(80));
		Assert.True(a.HasStatus(80));
		// Keeping the dizzy status also switches a's action state.
		Assert.Equal(ERoleState.Dizzy, a.ActionState);
	}

	[Fact]
	public void NpcAttributes_AreThoseOfItsGrowRow()
	{
		// A level-1 NPC with no Spirit, whose formulas give less than the floors (10 attack, 10 life).
		NpcGrowData grow = new NpcGrowData { ID = 3, Level = 1, OriBaseAttributes = new byte[] { 5, 5, 1, 0, 5 }, BaseAttributes = new ushort[] { 30, 20, 40, 10, 20 },
			Health = 800, ExternalAttack = 120, InternalAttack = 300, Defense = 40, HitRate = 9500, DodgeRate = 500, CriticalRate = 700, CriticalMultiple = 15000, AntiCriticalRate = 300, DamageReduction = 200, BlockRate = 100, NormalAttackSpeed = 70 };
		BattleAttribute attr = new BattleAttribute();

		attr.CalcBattleAttribute(grow);

		// The grow row in AdvAttrs order: health, external and internal attack, defence, hit,
		// dodge, crit rate and multiple, anti-crit, damage reduction, block, attack speed.
		uint[] row = { 800, 120, 300, 40, 9500, 500, 700, 15000, 300, 200, 100, 70 };
		Assert.Equal(row, attr.AdvAttrs[0..12]);
		Assert.Equal(new ushort[] { 30, 20, 40, 10, 20 }, attr.BaseAttrs);
	}

	[Fact]
	public void ArenaBeginStatus_RaisesLifeToItsNewMaximum()
	{
		// An NPC of grow row 3 at level 20 with 1000 life; the arena status adds 500.
		NpcGrowData grow = new NpcGrowData { ID = 3, Level = 20, OriBaseAttributes = new byte[] { 10, 10, 10, 10, 10 }, BaseAttributes = new ushort[5], Health = 1000, ExternalAttack = 500, HitRate = 9000 };
		BattleAttribute attr = new BattleAttribute();
		attr.CalcBattleAttribute(grow);
		// Registered under the arena's own id, adding 500 life.
		Status(FightSimulator.ArenaSpecStatusID, EStatusKind.Attribute, 8, 0, EAttributeEffect.HpAdd, 500);
		FightUnit b = Unit(1010, 2, 2f, attr);
		// No Go is needed: the unit takes its maximum life straight from the grow row's 1000.
		Assert.Equal(1000u, b.m_MaxHp);

		b.AddBeginStatus(FightSimulator.ArenaSpecStatusID);

		// Both maximum and current life rise by the 500, from 1000 to 1500.
		Assert.Equal(1500u, b.m_MaxHp);
		Assert.Equal(1500u, b.m_CurrentHp);
	}

	[Fact]
	public void Skill_WaitsForItsCooldownAndOtherSkillsForTheGlobalOne()
	{
		Skill(Blow, EDamageType.External, 10000, 100);	// 10 s
		Skill(Other, EDamageType.External, 10000);
		FightUnit a = Unit(1, 1, 0f, Attr(), Blow, Other);
		// The target always dodges, so only the cooldowns matter, not damage.
		FightUnit b = Unit(5, 2, 2f, Attr(iDodgeRate: 10000));
		Go();

		Strike(a, b, Blow);
		Run(1f);
		Assert.True(a.CheckCanUseActiveSkill(Normal));
		// At 1 s Normal is ready again but Other is not; the global cooldown ends between 1 s and
		// 1.6 s.
		Assert.False(a.CheckCanUseActiveSkill(Other));
		Run(0.6f);
		Assert.True(a.CheckCanUseActiveSkill(Other));
		Assert.False(a.CheckCanUseActiveSkill(Blow));
		// 1 + 0.6 + 8.5 = 10.1 s after the strike, just past Blow's 10 s cooldown.
		Run(8.5f);
		Assert.True(a.CheckCanUseActiveSkill(Blow));
	}

	[Fact]
	public void Whirlwind_KeepsOtherSkillsOffUntilItEnds()
	{
		// Spins 3 s, striking every second.
		SkillData whirl = Skill(Blow, EDamageType.External, 10000);
		whirl.kind = ESkillKind.Whirlwind;
		// Duration 30 tenths is the 3 s spin, and GuideIntervalTime 10 the 1 s between strikes.
		whirl.DurationFormula = Formula(9030, 30);
		whirl.GuideIntervalTime = 10;
		FightUnit a = Unit(1, 1, 0f, Attr(), Blow);
		FightUnit b = Unit(5, 2, 2f, Attr(iDodgeRate: 10000));
		// The spin is drawn by the model's animator, which a loaded model brings.
		Singleton<Stage>.Inst.roles[1].m_ModelController.Animator = new GameObject("Model").AddComponent<Animator>();
		Go();
		// One short run before the strike.
		Run(0.1f);

		Strike(a, b, Blow);
		Run(1f);
		Assert.Equal(ERoleState.LoopAttack, a.ActionState);
		Assert.False(a.CheckCanUseActiveSkill(Normal));
		Run(2.3f);
		// 1 + 2.3 = 3.3 s after the strike, past the 3 s spin, so normal attacks are allowed
		// again.
		Assert.True(a.CheckCanUseActiveSkill(Normal));
	}

	[Fact]
	public void ShortenedCooldown_StopsAtThreeSeconds()
	{
		Skill(Blow, EDamageType.External, 10000, 100);
		// A ShortenCD status of value 90, with duration 0, on the attacker.
		Status(73, EStatusKind.Special, 9, 0, (EAttributeEffect)EStatusSpecEffect.ShortenCD, 90);
		FightUnit a = Unit(1, 1, 0f, Attr(), Blow);
		FightUnit b = Unit(5, 2, 2f, Attr(iDodgeRate: 10000));
		Go();
		a.TryToAddStatus(StatusFactory.Get(73, 1), a, ref DamageParas.Empty);

		Strike(a, b, Blow);
		// Still cooling at 2.9 s and ready by 3.1 s, so the 10 s cooldown ends near 3 s.
		Run(2.9f);
		Assert.False(a.CheckCanUseActiveSkill(Blow));
		Run(0.2f);
		Assert.True(a.CheckCanUseActiveSkill(Blow));
	}

	[Fact]
	public void LowLifeTrigger_StrikesTheNearestEnemyInReach()
	{
		// Fires below 50% life at the nearest enemy within its 3 units.
		SkillData trigger = Skill(Trigger, EDamageType.External, 10000, 100);
		trigger.ActiveType = ESkillActiveType.Passive;
		trigger.attackKind = ESkillAttackKind.Trigger;
		trigger.TriggerCond = ETriggerCond.HpRate;
		// 5000 in ten-thousandths is the 50% life mark. The reach formula 2032 holds 300, the 3
		// units.
		trigger.TriggerRateFormula = Formula(8032, 5000);
		FightUnit a = Unit(1, 1, 0f, Attr(), Trigger);
		// Both foes are within reach of a at 0: far at 2.8, near at 1.5 the other way.
		FightUnit far = Unit(5, 2, 2.8f, Attr());
		FightUnit near = Unit(6, 2, -1.5f, Attr());
		Go();
		Run(0.6f);
		// At full life the trigger has not fired.
		Assert.Equal(1000u, near.m_CurrentHp);

		// Down to 400 of 1000, which is 40% and below the 50% mark.
		a.SetNewHP(-600);
		Run(0.6f);

		// Only the nearer foe takes the 475.
		Assert.Equal(525u, near.m_CurrentHp);
		Assert.Equal(1000u, far.m_CurrentHp);
	}

	[Fact]
	public void Fight_EndsWhenTheLastEnemyFalls()
	{
		FightUnit a = Unit(1, 1, 0f, Attr());
		FightUnit b = Unit(5, 2, 2f, Attr());
		Go();

		// At most 100 ticks (5 s), striking whenever Normal is ready. At 475 a hit, the third
		// strike kills.
		for (int i = 0; i < 100 && !b.m_IsDead; i++)
		{
			if (a.CheckCanUseActiveSkill(Normal))
				Strike(a, b);
			Run(0.05f);
		}

		Assert.True(b.m_IsDead);
		// The dead unit is removed from the simulator's lookup.
		Assert.Null(m_Sim.GetFightUnit(5));
		Assert.Equal(0, m_Sim.GetCampLiveRoleNum(ERoleCamp.Enemy));
		// a is the only friendly unit added with AddFightUnit.
		Assert.Equal(1, m_Sim.GetCampLiveRoleNum(ERoleCamp.Friend));
	}

	[Fact]
	public void KillAllNpc_TakesItsWholeCampWithIt()
	{
		// Stage row 40 with the Kill clearance, given below to role 5 only.
		Singleton<Data>.Inst.npcStageData[40] = new NpcStageData { Id = 40, Clearance = EKILLALL.Kill };
		FightUnit a = Unit(1, 1, 0f, Attr());
		FightUnit chief = Unit(5, 2, 2f, Attr());
		// At x 8 the guard is never struck.
		FightUnit guard = Unit(6, 2, 8f, Attr());
		Singleton<Stage>.Inst.roles[5].appearance.npcStageId = 40;
		Go();

		// Leaves the chief 1 life, so the strike kills it.
		chief.SetNewHP(-999);
		Strike(a, chief);
		Run(0.3f);

		Assert.True(chief.m_IsDead);
		// The guard dies with its chief though no hit reached it.
		Assert.True(guard.m_IsDead);
		Assert.Equal(0, m_Sim.GetCampLiveRoleNum(ERoleCamp.Enemy));
	}

	// The mixed verifier's own simulator, in a running phase.
	class MixedBattle : BattleManager_ClientMixedVerify
	{
		/// <summary>
		/// Exposes the base class's protected simulator to the tests.
		/// </summary>
		public FightSimulator Sim { get { return m_FightSimulator; } }

		public MixedBattle()
		{
			// The verifier starts here in its running phase, so packets are handled at once.
			m_PhaseState = EPhaseState.Running;
		}

		public FightUnit Add(RoleBattleData iRole)
		{
			// The unit comes from the verifier's own GetUnit, then joins its simulator.
			FightUnit unit = GetUnit(iRole);
			m_FightSimulator.AddFightUnit(unit);
			return unit;
		}
	}

	// Role 1 against roles 5 and 6, under way in the mixed verifier.
	MixedBattle OneAgainstTwo(out FightUnit a, out FightUnit b, out FightUnit c)
	{
		MixedBattle battle = new MixedBattle();
		// The summoner is shared with the test's own simulator.
		battle.Sim.Summoner = m_Sim.Summoner;
		a = battle.Add(Role(1, 1, 0f, Attr()));
		b = battle.Add(Role(5, 2, 2f, Attr()));
		// Roles 5 and 6 stand 2 units to either side of role 1.
		c = battle.Add(Role(6, 2, -2f, Attr()));
		battle.Sim.ToReady();
		battle.Sim.ReadyToGo(true);
		return battle;
	}

	static Packet ServerPacket(uint iRoleID, params object[] iFields)
	{
		Packet packet = new Packet();
		// Starts with the current time as an OLE Automation date and the role id, then the fields
		// in order. The casts at the call sites fix each field's type.
		packet.Add(DateTime.Now.ToOADate());
		packet.Add(iRoleID);
		foreach (object field in iFields)
			packet.Add(field);
		return packet;
	}

	[Fact]
	public void MixedVerify_PlaysTheServersResultsAndDropsAttacksOnTheDead()
	{
		// Normal now targets a role, so the attack packets below name a target role.
		Singleton<Data>.Inst.m_SkillData[Normal].TargetKind = ETargetKind.Role;
		FightUnit a, b, c;
		MixedBattle battle = OneAgainstTwo(out a, out b, out c);
		HEVector3 at = new Vector3(2f, 0f, 0f).ToHEVector3();

		// Role 5 took 700 from role 1's normal attack: the server says it has 300 left.
		battle.BeAttackByServer(ServerPacket(5, 300u, 1u, Normal, (byte)0, -700, (byte)EAttackOrigin.Active, (byte)0, 0, (byte)EDamageType.External), false);
		Assert.Equal(300u, b.m_CurrentHp);
		// Role 6 is marked dead by the server alone.
		battle.DeadByServer(ServerPacket(6, 1u));
		Assert.True(c.m_IsDead);

		battle.AttackByServer(ServerPacket(1, 6u, Normal, at, 6u, at));
		// An attack aimed at the dead role 6 is dropped, and role 1 stays idle.
		Assert.Equal(ERoleState.None, a.ActionState);
		battle.AttackByServer(ServerPacket(1, 5u, Normal, at, 5u, at));
		Assert.Equal(ERoleState.StartAction, a.ActionState);
	}

	[Fact]
	public void MixedVerify_TheServersAttackKeepsItsSkillsSpeed()
	{
		// Twice as fast as its 600 ms action: the server's attack is over within 300 ms.
		SkillData blow = Skill(Blow, EDamageType.External, 10000);
		// 500 against the default 1000 makes the action twice as fast.
		blow.animationAccelerate = 500;
		MixedBattle battle = new MixedBattle();
		battle.Sim.Summoner = m_Sim.Summoner;
		FightUnit a = battle.Add(Role(1, 1, 0f, Attr(), Blow));
		battle.Add(Role(5, 2, 2f, Attr()));
		battle.Sim.ToReady();
		battle.Sim.ReadyToGo(true);
		HEVector3 at = new Vector3(2f, 0f, 0f).ToHEVector3();

		battle.AttackByServer(ServerPacket(1, 5u, Blow, at, 5u, at));
		Assert.Equal(ERoleState.StartAction, a.ActionState);
		// Eight ticks make 0.4 s, past 300 ms but short of the 600 ms an unaccelerated action
		// takes.
		for (int i = 0; i < 8; i++)
		{
			EngineLoop.Step(0.05f);
			battle.Sim.Update();
		}
		Assert.NotEqual(ERoleState.StartAction, a.ActionState);
	}

	[Fact]
	public void MixedVerify_AStatusThisClientSentOnceKeepsTheNextAttackersOwn()
	{
		// A damage status in group 7 lasting 5 s.
		Status(91, EStatusKind.Damage, 7, 50);
		FightUnit a, b, c;
		MixedBattle battle = OneAgainstTwo(out a, out b, out c);
		// Role 1 is this client's hero, in a fight under way.
		Singleton<Role>.Inst.roleId = 77;
		Singleton<Stage>.Inst.roles[1].ownerId = 77;
		// MoveNext runs the stage entry up to its first yield. Stop in the finally keeps
		// BattleManager from carrying into later tests.
		BattleManager.Inst.EnterStageDo(0).MoveNext();
		try
		{
			// Role 1 puts the status on role 5 and the server answers; later role 6 puts it on again.
			DamageParas paras = new DamageParas { AttackerRoleID = 1 };
			b.TryToAddStatus(StatusFactory.Get(91, 1), a, ref paras);
			// The server's echo names role 1 as the attacker, the one this client already put on.
			battle.AddStatusByServer(ServerPacket(5, (ushort)91, (ushort)1, 1u));
			// This echo names role 6, which must replace the attacker on the status.
			battle.AddStatusByServer(ServerPacket(5, (ushort)91, (ushort)1, 6u));

			// m_Statuses is private and keyed by group id, hence statuses[7].
			Dictionary<ushort, Status> statuses = (Dictionary<ushort, Status>)typeof(FightUnit).GetField("m_Statuses", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(b);
			Assert.Same(c, statuses[7].Attacker);
		}
		finally
		{
			BattleManager.Inst.Stop();
		}
	}

	[Fact]
	public void BattleNotices_AreReadKindByKind()
	{
		// Destroyed before and after, since Reset does not clear this singleton.
		Singleton<BattleMessage>.DestroyInst();
		Packet packet = new Packet();
		// Read as 2 groups: kind 1 with 2 entries, then kind 3 with 1. Each entry is a string and
		// a number.
		packet.Add((byte)2);
		packet.Add((byte)1);
		packet.Add((byte)2);
		packet.Add("A");
		packet.Add(10u);
		packet.Add("B");
		packet.Add(20u);
		packet.Add((byte)3);
		packet.Add((byte)1);
		packet.Add("C");
		packet.Add(30u);

		Singleton<BattleMessage>.Inst.ReceiveProtocol_MessageData(packet);

		List<BattleMessageData> list = Singleton<BattleMessage>.Inst.m_MessageDataList;
		Assert.Equal(new[] { "A10", "B20", "C30" }, list.ConvertAll(m => m.TopMessage + m.BotMessage).ToArray());
		Assert.Equal(new byte[] { 1, 1, 3 }, list.ConvertAll(m => m.Kind).ToArray());
		// An entry's ID is its index within its group.
		Assert.Equal(new[] { 0, 1, 0 }, list.ConvertAll(m => m.ID).ToArray());
		Singleton<BattleMessage>.DestroyInst();
	}

	[Fact]
	public void StageTimer_FiresOnlyForTheCurrentStageOnceDue()
	{
		// The static coroutine is cleared before and after, so the timer starts fresh and leaves
		// nothing behind.
		StageTimer.coroutine = null;
		StageTimer.StartTimer();
		int fired = 0, other = 0;
		StageTimer.SetDelegate(() => fired++, 1.0, Singleton<Stage>.Inst.kind);
		StageTimer.SetDelegate(() => other++, 1.0, EStage.Arena);

		// 18 ticks make 0.9 s, short of the 1 s delay.
		EngineLoop.Run(18, 0.05f);
		Assert.Equal(0, fired);
		EngineLoop.Run(10, 0.05f);

		// At 1.4 s it has fired once; the Arena delegate never fires on this stage.
		Assert.Equal(1, fired);
		Assert.Equal(0, other);
		StageTimer.Clear();
		StageTimer.coroutine = null;
	}

	[Theory]
	[InlineData(EWeapon.Sword, EFeature.Attack, 1)]
	[InlineData(EWeapon.PoleWeapon, EFeature.Attack, 4)]
	[InlineData(EWeapon.Fist, EFeature.Defend, 22)]
	public void HeroSkills_StartWithTheFirstNormalAttackOfItsWeapon(EWeapon weapon, EFeature feature, ushort normalAttack)
	{
		HeroData hero = new HeroData { Weapon = weapon, Feature = feature, SpecialSkillID = 40, SkillIDs = new ushort[] { 41, 42, 43, 44 } };

		ushort[] skills = hero.GetBattleSkills();

		Assert.Equal(normalAttack, skills[0]);
		Assert.True(Function.IsNormalAttack(skills[0]));
		// The special skill follows the normal attack, then the four skill ids in order.
		Assert.Equal(new ushort[] { 40, 41, 42, 43, 44 }, skills[1..]);
	}

	[Fact]
	public void MustCritSkill_AlwaysCritsATargetInItsState()
	{
		// The skill always crits on the internally injured (EMustCritFlag.WhenInterInjury, bit 5).
		Status(90, EStatusKind.Special, 6, 50, (EAttributeEffect)EStatusSpecEffect.InterInjury, 0);
		// The flag is bit 5, so the mask is 1 << 4.
		Skill(Blow, EDamageType.External, 10000).MustCriticalBits = (byte)(1 << ((int)EMustCritFlag.WhenInterInjury - 1));
		FightUnit a = Unit(1, 1, 0f, Attr(), Blow);
		FightUnit b = Unit(5, 2, 2f, Attr());
		Go();
		b.TryToAddStatus(StatusFactory.Get(90, 1), a, ref DamageParas.Empty);

		Strike(a, b, Blow);
		Run(0.3f);

		// critical: 475 * 150%
		Assert.Equal(288u, b.m_CurrentHp);
	}

	[Fact]
	public void FriendButton_ShowsTheShareOfItsCooldownLeft()
	{
		MBtnFriend button = new GameObject("Friend").AddComponent<MBtnFriend>();
		UISprite mask = new GameObject("CD").AddComponent<UISprite>();
		BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
		// The private fields are set by reflection: the cooldown mask, three particle objects and
		// the battle-times flag.
		typeof(MBtnFriend).GetField("m_CD", flags).SetValue(button, mask);
		typeof(MBtnFriend).GetField("m_Particle", flags).SetValue(button, new GameObject[] { new GameObject(), new GameObject(), new GameObject() });
		typeof(MBtnFriend).GetField("m_F_BattleTimes_HIDE", flags).SetValue(button, (byte)1);
		// 20 ticks of 0.1 s advance Time.time to 2 s before the cooldown is set.
		EngineLoop.Run(20, 0.1f);

		// The friend was called 4.75 s ago, which started its 9.5 s cooldown, and has just left.
		button.ResetHero(Time.time + 4.75f);
		button.UpdateCD(false);

		// 4.75 s left of 9.5 s fills half the mask, compared to three decimals.
		Assert.Equal(0.5f, mask.fillAmount, 3);
	}

	[Fact]
	public void KillVoice_IsOneOfTheKillingHerosVoices()
	{
		// Voice 42 ships as a 10 s clip (a WAV header of 1 byte a second).
		string root = Resources.RootPath;
		// A fresh temporary root, so no earlier run's files are read; the finally restores the
		// root and deletes it.
		string dir = Path.Combine(Path.GetTempPath(), "BattleTests_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "Audio"));
		byte[] wav = new byte[54];
		// In the RIFF WAVE layout, offset 8 holds the WAVE tag and offset 28 the byte rate, here
		// 1.
		System.Text.Encoding.ASCII.GetBytes("WAVE").CopyTo(wav, 8);
		BitConverter.GetBytes(1).CopyTo(wav, 28);
		File.WriteAllBytes(Path.Combine(dir, "Audio", "00042.wav"), wav);
		Resources.RootPath = dir;
		try
		{
			// Both voice entries are 42, so whichever is chosen must be clip 42.
			Singleton<Data>.Inst.m_HeroData[10] = new HeroData { ID = 10, Voice = new byte[] { 42, 42 } };
			Role(1, 1, 0f, Attr());
			RoleController killer = Singleton<Stage>.Inst.roles[1];
			// Ties the killer to hero row 10.
			killer.appearance.m_DataIndex = 10;

			Extension.PlayKillVoice(killer);
			// Half a second of frames lets the clip load and start.
			EngineLoop.Run(5, 0.1f);

			Assert.True(Audio.PlayingNormalSound(42));
		}
		finally
		{
			Resources.RootPath = root;
			Directory.Delete(dir, true);
		}
	}
}

// The shipped StatusData in an arena fight: every fighter starts with the arena's status
// (FightSimulator.ArenaSpecStatusID), its life at the maximum that status raised.
public class ArenaStatusTests : IDisposable
{
	/// <summary>
	/// A fresh game harness per test, disposed after it.
	/// </summary>
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void EveryArenaFighterStartsWithTheArenaStatus()
	{
		m_Game.EnterLobby("arenist", "secret1", r =>
		{
			StagePuzzleTests.Team(10)(r);
			// Arena team of heroes 1, 2 and 3; the other six places are empty.
			r.Arena(1).Team = new ushort[] { 1, 2, 3, 0, 0, 0, 0, 0, 0 };
		});
		UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIArena_Hall);
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIArena_Hall>(), 200));
		UITeamTests.Click(m_Game, "UIArena_Hall/Entries/Entry");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIArena>(), 200));
		m_Game.Run(60);
		UITeamTests.Click(m_Game, "UIArena/Enemies/Enemy/Btn_Challenge");
		// Waits until the PVP battle shows with all three enemies on the Stage.
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBattle_PVP>() && Singleton<Stage>.Inst.roles.Values.Count(r => r.force == (byte)EForce.Enemy) == 3, 600));

		// Every fighter of either side must carry the status.
		foreach (BaseRoleController fighter in Singleton<Stage>.Inst.roles.Values.Where(r => r.force == (byte)EForce.Self || r.force == (byte)EForce.Enemy))
			Assert.Contains(FightSimulator.ArenaSpecStatusID, fighter.status);
	}
}

// The shipped SkillData and StatusData in a stage fight: a mystery scroll skill in the battle's
// slot, cast by the summoner, puts its status on the foes.
public class ScrollStatusTests : IDisposable
{
	/// <summary>
	/// A fresh game harness per test, disposed after it.
	/// </summary>
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	// Fire palm I (series 3, skill 369) burns every foe of the stage: its status 369.
	[Fact]
	public void AScrollSkillBurnsTheFoes()
	{
		m_Game.EnterLobby("burner", "secret1", r =>
		{
			StagePuzzleTests.Team(5, 1)(r);
			// Gives the scroll at index 2 level 1 and puts series 3 in the first active slot.
			r.ScrollLevels[2] = 1;
			r.ScrollActive[0] = 3;
		});
		UITeamTests.Click(m_Game, "UIFunctionColumns/Vertical/Btn_8/9");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIPuzzle>()));
		m_Game.Click("UIPuzzle/Contents/ScrollView/Anchor/1");
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIStageInfo>()));
		m_Game.Click("UIStageInfo/Normal/Btn_Challenge");
		// A long limit, since loading the stage's battle can take many frames.
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIBattle>() && Singleton<Stage>.Inst.state == EStageState.Normal, 20000));
		BaseRoleController[] foes = Singleton<Stage>.Inst.roles.Values.Where(r => r.force == (byte)EForce.Enemy).ToArray();
		Assert.Equal(3, foes.Length);

		m_Game.Click("UIBattle/ScrollSkill/Btn_Scroll1");
		// The click casts the scroll, and all three foes must carry status 369.
		Assert.True(m_Game.RunUntil(() => foes.All(f => f.status.Contains(369)), 30));
	}
}
