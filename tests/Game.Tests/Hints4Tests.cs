using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Slips found while weighing the first commit's descriptive comments (world events).
/// </summary>
public class Hints4Tests : IDisposable
{
	public Hints4Tests()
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
		Screens().Remove(typeof(UIWorldRandomEventInfo).ToString());
		Singleton<Data>.DestroyInst();
	}

	private static Dictionary<string, UIController> Screens()
	{
		return (Dictionary<string, UIController>)typeof(UIs).GetField("uiDictionary", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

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
