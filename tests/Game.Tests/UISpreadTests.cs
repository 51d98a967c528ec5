/*
 * Tests the promotion data's claimable state against role flags, and the promotion screen's claim
 * button. Promotion builds a Spread entry of a given kind whose parameter array lists the flags it
 * waits for, with empty reward and Ubi arrays.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// Promotions (UISpread, MSpreadData): when a reward can be claimed, and the claim.
public class UISpreadTests : ScreenFixture
{
	private static Spread Promotion(byte iKind, params ushort[] iFlags)
	{
		return new Spread { Kind = iKind, Str = "Go".ToCharArray(), parameter = iFlags, Reward = new RewardData[6], Ubi = new byte[35] };
	}

	[Fact]
	public void Spread_RewardOnceItsFlagsAreSet_AndNotAfterItIsClaimed()
	{
		byte[] flags = Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray;
		Singleton<Role>.Inst.SpreadData[1] = Promotion((byte)MSpreadData.Kind.Flags, 100, 0);
		Singleton<Role>.Inst.SpreadData[2] = Promotion((byte)MSpreadData.Kind.Flags, 0, 0); // no condition: never claimable
		MSpreadData spread = Singleton<MSpreadData>.Inst;

		spread.SetData();
		// Flag 100 is still clear, so neither the red mark nor the reward is set yet.
		Assert.False(spread.Getred);

		flags.SetFlag(100, true);
		// UpInfoData re-reads the flags without calling SetData again.
		spread.UpInfoData();
		Assert.True(spread.Getred);
		Assert.True(spread.RewardGet);

		// Once the entry's claim flag is set, it stops being claimable even though flag 100 is
		// still set.
		flags.SetFlag(2417, true); // claim flag of entry 1
		spread.UpInfoData();
		Assert.False(spread.Getred);
		Assert.False(spread.RewardGet);
	}

	[Fact]
	public void Spread_ClaimsTheFirstPromotionOfTheFlagsKind()
	{
		UISpread ui = new GameObject("UISpread").AddComponent<UISpread>();
		GameObject button = new GameObject("Btn");
		button.AddComponent<BoxCollider>();
		Set(ui, "m_Mask", new GameObject("Mask"));
		Set(ui, "m_GetRewardButton", button);
		Set(ui, "m_ButtonSprite", Widget<UISprite>("Sprite"));
		foreach (string label in new[] { "m_ButtonLabel", "m_Title", "m_Timelimit", "m_ArticleText", "m_RewardText" })
			Set(ui, label, Widget<UILabel>(label));
		// The first info is of kind None and the third has no reward, so only the second, with
		// Dataindex 3, is the one to claim.
		Singleton<MSpreadData>.Inst.m_UIinfoAy = new[]
		{
			new MSpreadData.UIInfo { Kind = MSpreadData.Kind.None, Dataindex = 1, Reward = true },
			new MSpreadData.UIInfo { Kind = MSpreadData.Kind.Flags, Dataindex = 3, Reward = true, MainStr = "text" },
			new MSpreadData.UIInfo { Kind = MSpreadData.Kind.Flags, Dataindex = 4 },
		};

		ui.UpDataUI();
		Assert.Equal("text", ((UILabel)typeof(UISpread).GetField("m_ArticleText", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ui)).text);
		Assert.True(button.GetComponent<BoxCollider>().enabled);
		// Calls the click handler the screen registered on the button.
		UIEventListener.Get(button).onClick(button);

		Command sent = LastSent();
		// The claim carries the chosen info's Dataindex, 3, rather than its position in the array.
		Assert.Equal(new byte[] { 34, 2 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((byte)3, sent.packet.Get<byte>());
	}
}
