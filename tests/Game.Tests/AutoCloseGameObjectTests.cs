/*
 * Steps the engine in 0.1 s frames: after 0.9 s the renderer is still hidden, and by 1.2 s it
 * shows again and the component is gone.
 */
using UnityEngine;
using Xunit;

// AutoCloseGameObject: a wall's renderers hidden for a while.
public class AutoCloseGameObjectTests : ScreenFixture
{
	[Fact]
	public void AutoClose_HidesTheRenderersForASecond_ThenShowsThemAndGoes()
	{
		GameObject wall = new GameObject("Wall");
		Renderer renderer = wall.AddComponent<MeshRenderer>();
		AutoCloseGameObject close = wall.AddComponent<AutoCloseGameObject>();
		close.Init(new Renderer[] { renderer });

		close.BeTrigger();
		EngineLoop.Run(9, 0.1f);
		Assert.False(renderer.enabled);

		EngineLoop.Run(3, 0.1f);
		Assert.True(renderer.enabled);
		Assert.Null(wall.GetComponent<AutoCloseGameObject>());
	}
}
