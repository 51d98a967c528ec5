/*
 * Hides a monster held by the arena and registers EndGoToPk under "StartEndEvent". It then runs
 * the nonpublic PkCameraMove coroutine, got by reflection, with that name. After 15 frames of 1/30
 * s the monster must be active, and the loop is reset before and after for other tests.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

// The arena module's members that its callers name by string.
public class CArenaControllerTests
{
	[Fact]
	public void IntroCameraEnd_CallsEndGoToPk_WhichShowsTheHiddenMarkersAgain()
	{
		EngineLoop.Reset();
		CArenaController arena = new GameObject("Arena").AddComponent<CArenaController>();
		GameObject monster = new GameObject("Monster");
		monster.SetActive(false);
		arena.m_AllMonsterList.Add(monster);
		arena.endEvent<CArenaController>("StartEndEvent", arena, "EndGoToPk");
		MethodInfo move = typeof(CUIFormScript).GetMethod("PkCameraMove", BindingFlags.Instance | BindingFlags.NonPublic);
		arena.StartCoroutine((IEnumerator)move.Invoke(arena, new object[] { "INGAME_UI3DPRE", "CameraSetting_PK3", 0.1f, 0.1f, "StartEndEvent" }));

		EngineLoop.Run(15, 1f / 30f);

		Assert.True(monster.activeSelf);
		EngineLoop.Reset();
	}
}
