/*
 * Builds a UIFightResult from bare components and shows a failed result with separate close and
 * redo callbacks. It checks the message, the effect objects and the buttons, and that redo runs
 * only its own callback and starts loading the main interface.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The battle result (UIFightResult): the outcome and its buttons.
public class UIFightResultTests : ScreenFixture
{
	[Fact]
	public void FightResult_ShowsTheOutcome_AndItsButtonsRunTheCallersActions()
	{
		UIFightResult ui = Make<UIFightResult>("UIFightResult");
		ui.m_LabelMessage = Make<UILabel>("Message");
		ui.m_BtnClose = Make<UIButton>("Close");
		ui.m_LabelClose = Make<UILabel>("CloseLabel");
		ui.m_BtnRedo = Make<UIButton>("Redo");
		ui.m_LabelRedo = Make<UILabel>("RedoLabel");
		ui.m_SuccessEffectObj = new GameObject("Success");
		ui.m_FailEffectObj = new GameObject("Fail");
		ui.CompleteLoad(false);
		List<string> done = new List<string>();

		// Close gets an empty label and redo gets "Again"; afterwards the close button is hidden
		// and redo is shown.
		ui.SetVisible(true, false, EFightResult.Fail, "Lost", (Action)(() => done.Add("close")), (Action)(() => done.Add("redo")), string.Empty, "Again");

		Assert.Equal("Lost", ui.m_LabelMessage.text);
		Assert.True(ui.m_FailEffectObj.activeSelf);
		Assert.False(ui.m_SuccessEffectObj.activeSelf);
		Assert.False(ui.m_BtnClose.gameObject.activeSelf);
		Assert.True(ui.m_BtnRedo.gameObject.activeSelf);

		UIEventListener.Get(ui.m_BtnRedo.gameObject).onClick(ui.m_BtnRedo.gameObject);
		Assert.Equal(new[] { "redo" }, done);
		Assert.Contains("UIMain_interface", Loading());
	}
}
