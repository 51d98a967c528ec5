using System;
using UnityEngine;
using Xunit;

// The settings screen (UISystem, from the lobby's hero frame) against the server's stand-in: the
// role it shows, the head icon (2/51), the password (2/11) and logging out (1/12).
public class UISystemTests : IDisposable
{
	const string Hero = "UIMain/UI/Left/HeroFrameObj/HeroFrame(Clone)";
	const string Info = "UISystem/Main/Info/";
	readonly GameHarness m_Game = new GameHarness();

	public void Dispose()
	{
		m_Game.Dispose();
	}

	RoleState Open()
	{
		RoleState role = m_Game.EnterLobby("settler", "secret1", r => { r.Data.level = 12; r.Gender = (byte)EGender.Boy; });
		m_Game.Click(Hero);
		Assert.True(m_Game.RunUntil(() => UIs.Visible<UISystem>(), 300));
		return role;
	}

	[Fact]
	public void TheHeroFrame_OpensTheSettings_WithTheRole_AndAChosenHeadIconIsKept()
	{
		RoleState role = Open();
		Assert.Equal("settler", m_Game.Label(Info + "Lab_Name"));
		Assert.Equal("Lv. 12", m_Game.Label(Info + "Lab_LV"));

		m_Game.Click(Info + "Head/Btn_EditIcon");
		// A boy's list: the icon for both (12), his own (13), another for both (14), a locked one (15).
		MIconComponent[] icons = m_Game.Find("UISystem/IconBox/IconList").GetComponentsInChildren<MIconComponent>(false);
		Assert.Equal(new byte[] { 12, 13, 14, 15 }, Array.ConvertAll(icons, i => i.RecordID));
		// The locked one is not taken: the first of the list is sent.
		icons[3].name = "Locked";
		icons[1].name = "Chosen";
		m_Game.Click("UISystem/IconBox/IconList/Locked");
		m_Game.Click("UISystem/IconBox/G01/Animation/Btn_Yes");
		Assert.True(m_Game.RunUntil(() => Role.Inst.roleData.iconID != 0, 100));
		Assert.Equal((byte)12, Role.Inst.roleData.iconID);

		m_Game.Click(Info + "Head/Btn_EditIcon");
		m_Game.Click("UISystem/IconBox/IconList/Chosen");
		m_Game.Click("UISystem/IconBox/G01/Animation/Btn_Yes");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows("Head icon changed.") && Role.Inst.roleData.iconID == 13, 100));
		Assert.Equal("104", m_Game.Find(Hero + "/Sprite_Icon").GetComponent<UISprite>().spriteName);
		lock (m_Game.Server.Sync)
			Assert.Equal((byte)13, role.Data.iconID);
	}

	[Fact]
	public void ThePassword_NeedsTheNewOneTwice_IsKeptForTheNextLogin_AndLogoutGoesBackToLogin()
	{
		Open();
		const string box = "UISystem/Password/G01/Animation/";
		m_Game.Click("UISystem/Main/Buttons/Btn_5");
		Assert.Equal("secret1", m_Game.Label(box + "Inp_Old/Label"));
		m_Game.Type(box + "Inp_New", "Better2");
		m_Game.Type(box + "Inp_Check", "better3");
		m_Game.Click(box + "Btn_Yes");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(341)), 100));

		m_Game.Type(box + "Inp_New", "Better2");
		m_Game.Type(box + "Inp_Check", "better2");
		m_Game.Click(box + "Btn_Yes");
		Assert.True(m_Game.RunUntil(() => m_Game.Shows(Text.Get(5132)), 100));
		lock (m_Game.Server.Sync)
			Assert.Equal("better2", m_Game.Server.State.FindAccount("settler").Password);
		Assert.Equal("better2", Setting.Inst.accounts[Setting.Inst.accounts.Count - 1].password);

		m_Game.Click("UISystem/Main/Buttons/Btn_6");
		Assert.True(m_Game.RunUntil(() => m_Game.Visible("UICheckBox/Btn_Yes"), 100));
		m_Game.Click("UICheckBox/Btn_Yes");
		Assert.True(m_Game.RunUntil(() => Main.state == EScene.Login && m_Game.Visible("UILogin/Login/Login2/Btn_Login")));
		Assert.Equal("better2", m_Game.Label("UILogin/Login/Login2/Inp_Password/Label"));
		m_Game.Click("UILogin/Login/Login2/Btn_Login");
		Assert.True(m_Game.RunUntil(() => m_Game.Label("UILogin/ServerList/ScrollView_Server/Grid/Item/Label_RoleName") == "settler"));
	}
}

// The settings screen built in code: gift codes and the password change.
public class UISystemUnitTests : ScreenFixture
{
	[Theory]
	[InlineData("abc123", 20, true, EGiftCode.Title)]
	[InlineData("ABCDEFGHIJKLMNO", 1, true, EGiftCode.RewardBox)]
	[InlineData("ABC1234", 20, false, EGiftCode.Title)]    // neither length: rejected and cleared
	[InlineData("ABC123", 13, false, EGiftCode.Title)]     // title codes need level 14: kept for later
	public void System_GiftCodeKindIsTakenFromItsLength(string iCode, int iLevel, bool iSent, EGiftCode iKind)
	{
		UISystem ui = new GameObject("UISystem").AddComponent<UISystem>();
		ui.m_GiftCardInput = Widget<UIInput>("Input");
		ui.m_GiftCardInput.value = iCode;
		Singleton<Role>.Inst.roleData.level = (ushort)iLevel;

		Call(ui, "OnClick_GiftCardSend", new object[] { null });

		Command sent = LastSent();
		if (!iSent)
		{
			Assert.Null(sent);
			Assert.Equal(iCode.Length == 6 ? iCode : string.Empty, ui.m_GiftCardInput.value);
			return;
		}
		Assert.Equal(new byte[] { 2, 7 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((byte)iKind, sent.packet.Get<byte>());
		Assert.Equal(iCode, sent.packet.Get<string>());
	}

	[Fact]
	public void System_PasswordChange_NeedsTheOldPasswordAndTwoEqualNewOnes()
	{
		UISystem ui = new GameObject("UISystem").AddComponent<UISystem>();
		ui.m_OldPWInput = Widget<UIInput>("Old");
		ui.m_NewPWInput = Widget<UIInput>("New");
		ui.m_CheckNewPWInput = Widget<UIInput>("Check");
		Singleton<Role>.Inst.loginPassword = "secret";
		ui.m_OldPWInput.value = "Secret";
		ui.m_NewPWInput.value = "NewOne";
		ui.m_CheckNewPWInput.value = "NewTwo";

		ui.OnClick_EditPassword(null);
		Assert.Null(LastSent());
		Assert.Equal(string.Empty, ui.m_NewPWInput.value);

		ui.m_NewPWInput.value = "NewOne";
		ui.m_CheckNewPWInput.value = "newone";
		ui.OnClick_EditPassword(null);

		Command sent = LastSent();
		Assert.Equal(new byte[] { 2, 11 }, new[] { sent.mainKind, sent.subKind });
		Assert.Equal((byte)2, sent.packet.Get<byte>());
		Assert.Equal(new[] { "secret", "newone" }, new[] { sent.packet.Get<string>(), sent.packet.Get<string>() });
	}
}
