/*
 * Checks the top bar's recovery hint. The first test sets limits, current values and next restore
 * times on the shared Role singleton, then reads RecoverHintTime's totals. The second fills the
 * data tables the hint reads and attaches MInterfaceHint with its labels. It then calls
 * ShowTimeHint and reads the label it wrote.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The top bar's recovery hint (MInterfaceHint, RecoverHintTime).
public class UIMain_interfaceTests : ScreenFixture
{
	[Fact]
	public void RecoverHint_TotalTimesCountTheRunningPointAndTheMissingOnes()
	{
		Role role = Singleton<Role>.Inst;
		role.serverDateTime = new DateTime(2024, 5, 8, 11, 0, 0);
		role.roleData.physicalLimit = 100;
		role.roleData.physical = 95;
		role.physicalRestoreTime = role.serverDateTime.AddSeconds(120);
		role.roleData.energyLimit = 50;
		role.roleData.energy = 48;
		role.energyRestoreTime = role.serverDateTime.AddSeconds(30);

		// Stamina is 5 short: the running point ends in 120 seconds and each of the other 4 takes
		// 300, giving 1320.
		Assert.Equal(4 * 300 + 120, Singleton<RecoverHintTime>.Inst.PhysicalAllTime);
		// Energy is 2 short: 30 seconds for the running point plus 600 for the next, 630 in all.
		Assert.Equal(1 * 600 + 30, Singleton<RecoverHintTime>.Inst.EnergyAllTime);
	}

	[Fact]
	public void InterfaceHint_FullEnergyShowsTheEnergyBuyCount()
	{
		Singleton<Data>.Inst.textDictionary = new Dictionary<uint, string> { { 2182, "Stamina buys " }, { 2187, "Energy buys " } };
		Singleton<Data>.Inst.vipData = new Dictionary<ushort, VipData>();
		Singleton<Data>.Inst.mallData = new Dictionary<ushort, MallData>();
		Singleton<Role>.Inst.serverDateTime = new DateTime(2024, 5, 8, 11, 0, 0);
		Singleton<Mall>.Inst.uiConsumer[EUISell.BuyEnergy] = new Mall.UIConsumerData();
		Singleton<Role>.Inst.roleData.energyLimit = 50;
		// Energy at its limit makes the hint show the buy record.
		Singleton<Role>.Inst.roleData.energy = 50;
		MInterfaceHint hint = Add<MInterfaceHint>("Hint");
		hint.m_TimeHintObj = new GameObject("TimeHint");
		hint.m_HintBox = new GameObject("Box");
		hint.m_TypeEx = Add<UILabel>("Type");
		hint.m_RecoverTime = Add<UILabel>("Recover");
		hint.m_AllRecoverTime = Add<UILabel>("All");
		hint.m_BuyTime = Add<UILabel>("Buy");

		hint.ShowTimeHint(EUISell.BuyEnergy);

		// With empty VIP and mall tables the count reads 0/0 after the text looked up for energy.
		Assert.Equal("Energy buys 0/0", hint.m_AllRecoverTime.text);
	}
}
