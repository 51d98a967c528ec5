/*
 * Checks the function bar built from bare components. Each numbered button opens a given screen.
 * BtnLV keeps only the functions the role's level unlocks, moves them to the front and pads the
 * rest with zeros.
 */
using Xunit;

// The function bar (UIFunctionColumns): its buttons and the functions a level opens.
public class UIFunctionColumnsTests : ScreenFixture
{
	private static void Register(UIController iUI)
	{
		// Puts the screen into the screen table under its type name before the bar is clicked.
		Screens()[iUI.GetType().ToString()] = iUI;
	}

	[Theory]
	[InlineData("4", "UIBag")]
	[InlineData("5", "UIMysteryScroll")]
	[InlineData("7", "UILeaderboard")]
	[InlineData("12", "UIDeposit")]
	[InlineData("24", "UILoginAward")]
	public void FunctionBar_EachButtonOpensItsScreen(string iButton, string iScreen)
	{
		Register(Make<UIMain>("UIMain"));
		UIFunctionColumns bar = Make<UIFunctionColumns>("UIFunctionColumns");
		UIButton button = Make<UIButton>(iButton);

		bar.OnClickBtn(button.gameObject);

		Assert.Contains(iScreen, Loading());
	}

	[Fact]
	public void FunctionBar_LeavesOutFunctionsAboveThePlayersLevel_AndClosesTheGap()
	{
		UIFunctionColumns bar = Make<UIFunctionColumns>("UIFunctionColumns");
		byte[] lobby = { 1, 4, 7 };

		Singleton<Role>.Inst.roleData.level = 5;
		// At level 5 only function 4 is unlocked, so it moves to the front and the other two
		// places become 0.
		Assert.Equal(new byte[] { 4, 0, 0 }, bar.BtnLV(lobby));
		Singleton<Role>.Inst.roleData.level = 9;
		Assert.Equal(new byte[] { 1, 4, 0 }, bar.BtnLV(lobby));
		Singleton<Role>.Inst.roleData.level = 13;
		Assert.Equal(new byte[] { 1, 4, 7 }, bar.BtnLV(lobby));
	}
}
