using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The player card (UIPaging): removing a best friend.
public class UIPagingTests : MessageFixture
{
	[Fact]
	public void PlayerCard_RemovingABestFriendIsRefused_WhereverTheCardWasOpened()
	{
		Queue<string> messages = CenterMessages();
		Text(2429, "remove from best friends first");
		Friends friends = Singleton<Friends>.Inst;
		friends.m_FriendList[0] = new RoleFriendData { FriendData = new FriendSaveData { roleId = 501 } };
		friends.AddBestFriend(501);
		friends.m_CurClickRoleId = 0;   // the card came from chat, not from a click in the friend list
		UIPaging ui = new GameObject("UIPaging").AddComponent<UIPaging>();
		Set(ui, "m_CurData", new PlayerDetailInfo { RoleId = 501 });

		ui.OnClick_AddOrRemoveFriend();

		Assert.Equal(new[] { "remove from best friends first" }, messages.ToArray());
		Assert.DoesNotContain(typeof(UICheckBox).ToString(), Loading());
	}
}
