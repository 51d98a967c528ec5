using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Xunit;

// Real-time PvP: the game (its real-time screen, opened as the lobby scene's NPC opens it) and a
// second player, a plain socket speaking the client's framing, queue together (16/1); the stand-in
// matches them (16/100), relays the second player's hits (16/103) with the health it keeps, and tells
// the deaths (16/202) and the end (16/201); the end's Close goes back to the lobby.
public class UIRealTimePVPTests : IDisposable
{
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	static void Heroes(RoleState role)
	{
		role.Data.level = 10;
		for (ushort id = 1; id <= 3; id++)
		{
			HeroState hero = new HeroState();
			hero.Data.npcId = id;
			hero.Data.level = 5;
			hero.Data.star = 1;
			hero.Data.trainningValue = new uint[8];
			hero.Data.skillLv = new ushort[] { 1, 1, 1, 0, 1, 1, 0 };
			hero.Data.PillsUsed = new byte[15];
			hero.Bag.WarriorBagData = new WarriorBagData[6];
			role.Heroes.Add(hero);
		}
	}

	// The second player: frames of 7B 7D, u16 length, main, sub and content, every byte XOR A8.
	sealed class Player : IDisposable
	{
		readonly TcpClient m_Client = new TcpClient();
		readonly NetworkStream m_Stream;

		public Player(int port, string account, string password)
		{
			m_Client.Connect("127.0.0.1", port);
			m_Stream = m_Client.GetStream();
			Packet login = new Packet();
			login.Add(10102u);
			login.Add((byte)0);
			login.Add(0u);
			login.Add((byte)2);
			login.Add((byte)0);
			login.Add(account);
			login.Add(password);
			Send(1, 1, login);
		}

		public void Send(byte main, byte sub, Packet content)
		{
			byte[] frame = new byte[6 + content.Length];
			frame[0] = 0x7B;
			frame[1] = 0x7D;
			frame[2] = (byte)frame.Length;
			frame[3] = (byte)(frame.Length >> 8);
			frame[4] = main;
			frame[5] = sub;
			Buffer.BlockCopy(content.GetData(), content.ReadIndex, frame, 6, content.Length);
			for (int i = 0; i < frame.Length; i++)
				frame[i] ^= 0xA8;
			m_Stream.Write(frame, 0, frame.Length);
		}

		public void Dispose()
		{
			m_Client.Close();
		}
	}

	// The lobby as abcd, with efgh's role on the stand-in to be matched with, and the duel screen opened.
	RoleState EnterWithARival()
	{
		RoleState second = null;
		m_Game.EnterLobby("abcd", "secret1", role =>
		{
			Heroes(role);
			second = Login.NewRole("efgh", "Efgh", 0);
			Heroes(second);
			m_Game.Server.State.Accounts.Add(new AccountState { Account = "efgh", Password = "secret1" });
		});
		UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIRealTimePVP);
		return second;
	}

	// The rival logged in on its own connection and queued for a solo duel (16/1).
	Player QueueTheRival(RoleState second)
	{
		Player player = new Player(m_Game.Server.Port, "efgh", "secret1");
		Assert.True(m_Game.RunUntil(() => m_Game.Server.Online(second.Id) != null, 100));
		Packet queue = new Packet();
		queue.Add(1);
		player.Send(16, 1, queue);
		return player;
	}

	[Fact]
	public void TwoQueuedPlayersAreMatched_TheirHitsAreRelayed_AndTheLastTeamStandingWins()
	{
		RoleState second = EnterWithARival();
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UIRealTimePVP>(), 100));

		m_Game.Click("UIRealTimePVP/Modes/Btn_Solo");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UIRealTimePVP/Loading"), 100));
		using (Player player = QueueTheRival(second))
		{
			Assert.True(m_Game.RunUntil(() => UIs.Visible<UIRealTimePVP_TeamInfo>(), 100));
			Assert.Equal("Efgh", m_Game.Label("UIRealTimePVP_TeamInfo/Self/Info1/Team/Name"));

			// Once the battle stands, a hit on each unit of the game's team (its ids are clear of
			// the role ids), reported by the second player, past the unit's health.
			Assert.True(m_Game.RunUntil(() => Singleton<Stage>.Inst.roles.Count == 6, 900));
			uint[] mine = Singleton<Stage>.Inst.roles.Values.Where(r => r.force == 1).Select(r => r.roleId).ToArray();
			uint theirs = Singleton<Stage>.Inst.roles.Values.First(r => r.force == 2).roleId;
			Assert.DoesNotContain(Role.Inst.roleId, mine);
			foreach (uint unit in mine)
			{
				BeAttackParas hit = new BeAttackParas();
				hit.AttackerRoleID = theirs;
				hit.SkillID = 1;
				hit.HitValue = -1000000;
				hit.BeAttackOrigin = EAttackOrigin.Active;
				Packet packet = new Packet();
				packet.Add(unit, hit);
				player.Send(16, 103, packet);
			}
			Assert.True(m_Game.RunUntil(() => UIs.Visible<UIRealTimePVP_End>(), 600));
			// The rewards, then Close: back to the lobby the fight was entered from.
			Assert.True(m_Game.RunUntil(() => UIs.Visible<UIObtain>(), 600));
			UITeamTests.Click(m_Game, "UIObtain/AnyPlace");
			UITeamTests.Click(m_Game, "UIRealTimePVP_End/Btn_Close");
			Assert.True(m_Game.RunUntil(() => Main.state == EScene.Lobby && UIs.Visible<UIRealTimePVP>() && !UIs.Visible<UIBattle>(), 600));
		}
		Assert.Equal(2, MRealPVPManage.Inst.PlayerInjuryData.Find(p => p.Name == "abcd").Ranking);
		// The fight was one of the day's plays (20/59).
		Assert.Equal(9, MRealPVPManage.Inst.LastPlayCount);
		lock (m_Game.Server.Sync)
		{
			Assert.Equal(1, second.PvpRecord.RecordData[0].TotalWinTime);
			Assert.Equal(0, m_Game.Server.State.FindRoleByName("abcd").PvpRecord.RecordData[0].TotalWinTime);
			Assert.Equal(1, m_Game.Server.State.FindRoleByName("abcd").PvpRecord.RecordData[0].TotalFightTime);
		}
	}

	[Fact]
	public void TheEndsStatisticsListEachSidesHeroesAsTheBattleHadThem()
	{
		RoleState second = null;
		m_Game.EnterLobby("abcd", "secret1", role =>
		{
			Heroes(role);
			role.Team.teamInfo = new HeroNormalTeamData[4];
			role.Team.teamInfo[0].HeroIDAy = new uint[] { 1, 2, 0 };
			second = Login.NewRole("efgh", "Efgh", 0);
			Heroes(second);
			m_Game.Server.State.Accounts.Add(new AccountState { Account = "efgh", Password = "secret1" });
		});
		UIs.GetUI<UIMain>().OnClickOpenUI(EInterFaceKind.UIRealTimePVP);
		UITeamTests.Click(m_Game, "UIRealTimePVP/Modes/Btn_Solo");
		using (Player player = QueueTheRival(second))
		{
			// A team of two against one of three; the game's two fall to the second player's hits.
			Assert.True(m_Game.RunUntil(() => Singleton<Stage>.Inst.roles.Count == 5, 900));
			uint theirs = Singleton<Stage>.Inst.roles.Values.First(r => r.force == 2).roleId;
			foreach (uint unit in Singleton<Stage>.Inst.roles.Values.Where(r => r.force == 1).Select(r => r.roleId).ToArray())
			{
				BeAttackParas hit = new BeAttackParas { AttackerRoleID = theirs, SkillID = 1, HitValue = -1000000, BeAttackOrigin = EAttackOrigin.Active };
				Packet packet = new Packet();
				packet.Add(unit, hit);
				player.Send(16, 103, packet);
			}
			Assert.True(m_Game.RunUntil(() => UIs.Visible<UIObtain>(), 600));
			UITeamTests.Click(m_Game, "UIObtain/AnyPlace");
			UITeamTests.Click(m_Game, "UIRealTimePVP_End/Btn_Statistics");
			Assert.True(m_Game.RunUntil(() => UIs.Visible<UIInjuryStatisticsEx>(), 300));
		}
		string[] names = m_Game.Find("UIInjuryStatisticsEx/Rows").GetComponentsInChildren<UILabel>().Where(l => l.name == "Name").Select(l => l.text).ToArray();
		Assert.Equal(2, names.Count(n => n.Contains("(abcd)")));
		Assert.Equal(3, names.Count(n => n.Contains("(Efgh)")));
	}

	[Fact]
	public void AUnitSendsItsNextAttackOnceTheServerHasAnsweredTheLast()
	{
		RoleState second = EnterWithARival();
		UITeamTests.Click(m_Game, "UIRealTimePVP/Modes/Btn_Solo");
		// The stand-in's log tells each attack (16/102) that reaches it.
		StringWriter log = new StringWriter();
		TextWriter shared = TextWriter.Synchronized(log);
		TextWriter console = Console.Out;
		Console.SetOut(shared);
		Func<string, int> logged = line => { lock (shared) return log.ToString().Split('\n').Count(l => l.StartsWith(line)); };
		try
		{
			using (Player player = QueueTheRival(second))
			{
				Assert.True(m_Game.RunUntil(() => Singleton<Stage>.Inst.roles.Count == 6, 900));
				// The game's team stands idle but for the attacks asked here.
				RoleController[] mine = Singleton<Stage>.Inst.roles.Values.Where(r => r.force == 1).ToArray();
				RoleController[] theirs = Singleton<Stage>.Inst.roles.Values.Where(r => r.force == 2).ToArray();
				foreach (RoleController role in mine)
					role.AI.enabled = false;
				m_Game.Run(60);
				Action<RoleController, RoleController> attack = (self, target) =>
				{
					ActionParas paras = new ActionParas(target.position, self.skills[0].ID, target);
					RoleAction_UseSkill.Inst.AskToDo(self, ref paras, ProtocolIndex.UseSkill);
				};
				int sent = logged("[abcd] C>S 16/102");

				// A second attack before the server's answer is not sent.
				attack(mine[0], theirs[0]);
				attack(mine[0], theirs[0]);
				System.Threading.SpinWait.SpinUntil(() => logged("[abcd] C>S 16/102") > sent + 1, 1000);
				Assert.Equal(sent + 1, logged("[abcd] C>S 16/102"));

				// An answer dropped because its target fell meanwhile still lets the next attack go.
				BeAttackParas hit = new BeAttackParas { AttackerRoleID = theirs[1].roleId, SkillID = 1, HitValue = -1000000, BeAttackOrigin = EAttackOrigin.Active };
				Packet packet = new Packet();
				packet.Add(theirs[0].roleId, hit);
				player.Send(16, 103, packet);
				Assert.True(System.Threading.SpinWait.SpinUntil(() => logged("[abcd] S>C 16/202") == 1, 5000));
				attack(mine[1], theirs[0]);
				Assert.True(m_Game.RunUntil(() => theirs[0].isDead && logged("[abcd] S>C 16/102") == sent + 2, 300));
				m_Game.Run(15);
				attack(mine[1], theirs[1]);
				Assert.True(System.Threading.SpinWait.SpinUntil(() => logged("[abcd] C>S 16/102") == sent + 3, 1000));
			}
		}
		finally
		{
			Console.SetOut(console);
		}
	}
}

// The real-time screen's schedule (MRealPVPManage), worked out from the activity table's rows.
public class UIRealTimePVPScheduleTests : ScreenFixture
{
	[Fact]
	public void RealTimePVP_ARowOpenOnNoWeekdayEndsTheWeeksWalkWithNoTime()
	{
		ActivityData data = new ActivityData { Id = (byte)EActivityType.TimePvP, available = 1, startHour = 20, endHour = 21 };
		Singleton<Data>.Inst.m_DactivityData[data.Id] = data;

		MRealPVPManage.Inst.DoSetActivityData();

		Assert.Equal(MRealPVPManage.eTimeStartORStop.None, MRealPVPManage.Inst.m_CurrentSituation);
	}

	// Wednesday 11:00, both rows closed today and on Thursday: the second row opens on Friday and the
	// first on Saturday, each from 10:00 to 10:30, a time of day already past today.
	[Fact]
	public void RealTimePVP_AfterClosedDaysTheNextOpenRowsTimeIsCountedFromItsDay()
	{
		ActivityData first = new ActivityData { Id = (byte)EActivityType.TimePvP, available = 1, startHour = 10, endHour = 10, endMinute = 30 };
		ActivityData second = new ActivityData { Id = (byte)EActivityType.TimePvP2, available = 1, startHour = 10, endHour = 10, endMinute = 30 };
		first.weekFlag.flag = 1 << (int)DayOfWeek.Saturday;
		second.weekFlag.flag = 1 << (int)DayOfWeek.Friday;
		Singleton<Data>.Inst.m_DactivityData[first.Id] = first;
		Singleton<Data>.Inst.m_DactivityData[second.Id] = second;

		MRealPVPManage.Inst.DoSetActivityData();

		Assert.Equal(MRealPVPManage.eTimeStartORStop.Start, MRealPVPManage.Inst.m_CurrentSituation);
		Assert.Same(second, MRealPVPManage.Inst.m_NowData);
		Assert.Equal(TimeSpan.FromHours(47), MRealPVPManage.Inst.m_LeftTime);
	}
}
