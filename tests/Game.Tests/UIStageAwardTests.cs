using System.Collections.Generic;
using UnityEngine;
using Xunit;

// A stage's award (UIStageAward's MStageAwardData): the exp bar.
public class UIStageAwardTests : ScreenFixture
{
	[Fact]
	public void StageAward_ExpBar_TakesEachNewLevelsRequirement()
	{
		// Exp needed to reach each level: 2 at 100, 3 at 200 more, 4 at 1000 more.
		Singleton<Data>.Inst.lvData = new Dictionary<ushort, LVData>();
		uint[] need = { 0, 100, 200, 1000, 2000 };
		for (ushort lv = 1; lv <= need.Length; lv++)
			Singleton<Data>.Inst.lvData[lv] = new LVData { m_Level = lv, m_RequireExp = need[lv - 1] };
		Singleton<Role>.Inst.m_PlayerInfo = new InfoTmpData();
		Singleton<Role>.Inst.m_PlayerInfo.SetData(0, 1, 0, 0);

		MStageAwardData award = Add<MStageAwardData>("Award");
		UILabel level = Add<UILabel>("Lv");
		UISlider slider = Add<UISlider>("Slider");
		Set(award, "m_Label_Lv", level);
		Set(award, "m_Label_ExpPercent", Add<UILabel>("Percent"));
		Set(award, "m_Slider", slider);

		award.InitData(0, 350);
		award.Show(true);
		EngineLoop.Run(40, 0.1f);

		// 350 = 100 (to 2) + 200 (to 3) + 50 of the 1000 towards 4.
		Assert.Equal("3", level.text);
		Assert.Equal(0.05f, slider.value, 3);
	}
}
