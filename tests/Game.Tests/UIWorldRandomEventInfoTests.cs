using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// A world event's info screen (UIWorldRandomEventInfo): an event the world table lacks.
public class UIWorldRandomEventInfoTests : ScreenFixture
{
	[Fact]
	public void WorldEventInfo_EventWithNoWorldData_ClosesTheScreen()
	{
		Singleton<Data>.Inst.WorldDataDic = new Dictionary<ushort, WorldData>();
		Singleton<Data>.Inst.stageData = new Dictionary<ushort, StageData>();
		UIWorldRandomEventInfo ui = new GameObject(typeof(UIWorldRandomEventInfo).ToString()).AddComponent<UIWorldRandomEventInfo>();
		Screens()[typeof(UIWorldRandomEventInfo).ToString()] = ui;
		WorldRandomEventData data = new WorldRandomEventData();
		data.EventID = 77;   // an event the world table does not list
		typeof(UIWorldRandomEventInfo).GetField("m_CurrStageEventData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ui, data);

		typeof(UIWorldRandomEventInfo).GetMethod("UpdateStageInfo", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ui, null);

		Assert.False(UIs.Visible<UIWorldRandomEventInfo>());
	}
}
