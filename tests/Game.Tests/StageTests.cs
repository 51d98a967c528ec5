using System;
using System.Linq;
using Xunit;

// Stages and battle against the server's stand-in, as a player plays them.
public class StageTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	// A new account has no novice key: the stand-in's 2/1 sends it into the tutorial stage 102. The
	// loading screen closes on the first lesson; its press starts the fight, the second lesson's
	// press hands the AI back, the team (NPCs 5035-5037) beats the bandits on the frame loop, and
	// the stage ends in role creation.
	[Fact]
	public void ANewAccountPlaysTheFirstStageToItsEnd_ThenCreatesItsRole()
	{
		const string login = "UILogin/Login/";
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIContract/Btn_Yes")));
		m_Game.Click("UIContract/Btn_Check");
		m_Game.Click("UIContract/Btn_Yes");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible(login + "Login1") && Main.state == EScene.Login));
		m_Game.Click(login + "Login1/Btn_ChangeAccount");
		m_Game.Type(login + "Login2/Inp_Account", "abcd");
		m_Game.Type(login + "Login2/Inp_Password", "secret1");
		m_Game.Click(login + "Login2/Btn_Login");

		const string dialog = "UIRookieGuide/LGirlDialog/Content/Label";
		Assert.True(m_Game.RunUntil(() => m_Game.Visible(dialog) && m_Game.Label(dialog) == Text.Get(300201), 20000));
		Assert.False(UIs.Visible<UIWaiting>());
		Assert.Equal(102, Singleton<Stage>.Inst.stageId);
		Assert.Equal(new ushort[] { 5036, 5035, 5037 }, Enumerable.Range(1, 3).Select(id => Singleton<Stage>.Inst.roles[(uint)id].npcId));

		m_Game.Click("UIRookieGuide/Trigger");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible(dialog) && m_Game.Label(dialog) == Text.Get(300202)));
		m_Game.Click("UIRookieGuide/Trigger");

		// The stage is won when its last enemy falls (StageLogicData 1021: all enemies dead), the team
		// still standing; two seconds later role creation opens.
		bool won = false;
		Assert.True(m_Game.RunUntil(() =>
		{
			var roles = Singleton<Stage>.Inst.roles.Values;
			won |= roles.Any(r => r.force == (byte)EForce.Enemy) && roles.All(r => r.force != (byte)EForce.Enemy || r.isDead)
				&& roles.Any(r => r.force == (byte)EForce.Self && !r.isDead);
			return UIs.Visible<UICreateRole>();
		}));
		Assert.True(won);
	}
}
