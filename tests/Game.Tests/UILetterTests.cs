using System;
using Xunit;

// Mail (UILetter) against the server's stand-in: the list (30/1), reading and taking the
// attachments (30/2), deleting (30/3); a full bag keeps the attachments in the mail.
public class UILetterTests : IDisposable
{
	const ushort Horn = 33001;
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	[Fact]
	public void AMailsAttachments_AreTaken_ThenTheMailIsDeleted()
	{
		RoleState me = m_Game.EnterLobby("mailer", "secret1", r =>
		{
			r.Data.money = 100;
			SocialArea.SendMail(r, "System", "A gift", "For you", new RewardData(EReward.Money, 0, 500), new RewardData(EReward.Item, Horn, 2));
			SocialArea.SendMail(r, "Guild", "Hello", "No gift");
		});
		m_Game.Click("UIMain/UI/Btn_Mail");
		// Row 1's title appearing means the whole list has arrived, with the mails listed in the
		// order they were sent.
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UILetter/List/Grid/1/Label_Title") == "Hello"));
		m_Game.Click("UILetter/List/Grid/0");
		Assert.Equal("For you", m_Game.Label("UILetter/Mail/Lab_Content"));
		Assert.Equal("2", m_Game.Label("UILetter/Mail/Attach/1/Lab_Num"));
		Assert.True(m_Game.RunUntil(() => me.Mails[0].State == EMailState.ReadNonGain));

		m_Game.Click("UILetter/Mail/Btn_Gain");
		Assert.True(m_Game.RunUntil(() => Bag.Inst.GetItemCount(Horn) == 2));
		// The money attachment lands on both sides: the 100 held plus 500 makes 600.
		Assert.Equal(600u, me.Data.money);
		Assert.Equal(600u, Role.Inst.roleData.money);
		Assert.False(m_Game.Visible("UILetter/Mail/Btn_Gain"));

		m_Game.Click("UILetter/Mail/Btn_Delete");
		// Once the first mail is deleted, the second one moves up to row 0.
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UILetter/List/Grid/0/Label_Title") == "Hello"));
		Assert.Single(me.Mails);
	}

	[Fact]
	public void ATaiChiAttachment_ShowsItsAmount()
	{
		m_Game.EnterLobby("taichi", "secret1", r => SocialArea.SendMail(r, "System", "Coins", "For you", new RewardData(EReward.TaiChi, 0, 30)));
		m_Game.Click("UIMain/UI/Btn_Mail");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UILetter/List/Grid/0")));
		m_Game.Click("UILetter/List/Grid/0");
		Assert.Equal("30", m_Game.Label("UILetter/Mail/Attach/0/Lab_Num"));
		Assert.True(m_Game.Visible("UILetter/Mail/Attach/0/Lab_Num"));
	}

	[Fact]
	public void AFullBag_KeepsTheAttachmentsInTheMail()
	{
		RoleState me = m_Game.EnterLobby("fullbag", "secret1", r =>
		{
			// A limit of one slot, already taken, leaves no room for the horn.
			r.BagLimit = 1;
			r.Bag.Add(new BagItem { Item = new ItemSaveData(1, 1) });
			SocialArea.SendMail(r, "System", "A gift", "For you", new RewardData(EReward.Item, Horn, 1));
		});
		m_Game.Click("UIMain/UI/Btn_Mail");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UILetter/List/Grid/0")));
		m_Game.Click("UILetter/List/Grid/0");
		m_Game.Click("UILetter/Mail/Btn_Gain");
		// A refusal changes no label, so the test runs a fixed 30 frames to give the reply time to
		// arrive.
		m_Game.Run(30);
		Assert.Equal(0, Bag.Inst.GetItemCount(Horn));
		Assert.NotEqual(EMailState.ReadGain, me.Mails[0].State);
		Assert.True(m_Game.Visible("UILetter/Mail/Btn_Gain"));
	}
}
