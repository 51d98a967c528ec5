using UnityEngine;
using Xunit;

// The drinking game (UIActivity_Pinjiu): its home page request.
public class UIActivity_PinjiuTests : ScreenFixture
{
	private static UILabel Label(GameObject iParent, string iName)
	{
		GameObject go = new GameObject(iName);
		go.transform.parent = iParent.transform;
		return go.AddComponent<UILabel>();
	}

	[Fact]
	public void Pinjiu_TheOpenedGameAsksForItsHomePageWithKindOne()
	{
		// 22-15's reply 254 is "kind is not 1 or 2": the request carries the kind.
		GameObject go = new GameObject(typeof(UIActivity_Pinjiu).ToString());
		UIActivity_Pinjiu ui = go.AddComponent<UIActivity_Pinjiu>();
		ui.m_LabScore = Label(go, "Score");
		ui.m_LabCombo = Label(go, "Combo");
		ui.m_LabTime = Label(go, "Time");
		ui.m_LabHighScore = Label(go, "High");
		ui.CompleteLoad(false);
		Screens()[typeof(UIActivity_Pinjiu).ToString()] = ui;
		Packet allowed = new Packet();
		allowed.Add((byte)1);

		new ProtocolController()[22, 17](allowed);   // the server lets the player play: the game opens

		Assert.True(ui.isVisible);
		Command sent = LastSent();
		Assert.Equal(new byte[] { 22, 15 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((byte)1, sent.packet.Get<byte>());
	}
}
