/*
 * Handles the server's reply to an enchant request. On success (result 1) it reads the changed bag
 * slot and its new data, writes them into the local bag, and refreshes the enchanting UI. Every
 * other result code is logged and mapped to a centered text message. Several of the failure codes
 * share the generic message 2196.
 */
using UnityEngine;


public partial class ProtocolController
{
	#region 6 - 70 請求附魔
	/// <summary>
	/// 請求附魔
	/// </summary>
	public void Protocol_006_070(Packet packet)
	{
		byte ResultID = packet.Get<byte>((byte)0);

		switch (ResultID)
		{
			case 1:

				D.Log("成功");

				UIEnchanting ui = UIs.GetUI<UIEnchanting>();

				// These three fields come after the result byte only on success, so failure
				// replies carry nothing more to read.
				byte ChangeBagType = packet.Get<byte>((byte)0);
				byte ChangeItemIndex = packet.Get<byte>((byte)0);
				WarriorBagData data = packet.Get<WarriorBagData>(default(WarriorBagData));

				// A server index of 1 maps to local slot 0, and so on.
				Singleton<Warrior>.Inst.SetWarriorBag(ChangeBagType, ChangeItemIndex - 1, data); // server side item index is starting by 1, not by 0.
				ui.m_IsInitSet = false;
				// The init flag is cleared just before UpdateData, so the refresh runs with it set
				// to false.
				ui.UpdateData();
					              
				ui.RoleParticleShow();
				break;
			case 2:
				D.Log("取背包資訊失敗");
				UIs.AddCenterMessage(Text.Get(2196), false);
				break;
			case 3:
				D.Log("取物品資訊失敗");
				UIs.AddCenterMessage(Text.Get(2196), false);
				break;
			case 4:
				D.Log("需要升階");
				UIs.AddCenterMessage(Text.Get(700206), false);
				break;
			case 5:
				D.Log("附魔MAX");
				UIs.AddCenterMessage(Text.Get(700204), false);
				break;
			case 6:
				D.Log("未達可附魔品階");
				UIs.AddCenterMessage(Text.Get(700207), false);
				break;
			case 7:
				//讀金錢失敗
				UIs.AddCenterMessage(Text.Get(2196), false);
				break;
			case 8:
				//讀點數失敗
				UIs.AddCenterMessage(Text.Get(2196), false);
				break;
			case 9:
				D.Log("讀物品串黨失敗");
				UIs.AddCenterMessage(Text.Get(2196), false);
				break;
			case 10:
				D.Log("物品不夠");
				UIs.AddCenterMessage(Text.Get(700208), false);
				break;
			case 11:
				D.Log("金錢不夠");
				UIs.AddCenterMessage(Text.Get(5133), false);
				break;
			case 12:
				D.Log("扣金前失敗");
				UIs.AddCenterMessage(Text.Get(2196), false);
				break;
			case 13:
				D.Log("扣物品失敗");
				UIs.AddCenterMessage(Text.Get(2196), false);
				break;
			case 14:
				//扣金失敗
				UIs.AddCenterMessage(Text.Get(2196), false);
				break;
			case 15:
				D.Log("扣點失敗");
				UIs.AddCenterMessage(Text.Get(2196), false);
				break;
			case 16:
				D.Log("點數不足");
				UIs.AddCenterMessage(Text.Get(2328), false);
				break;
		}
	}

	#endregion
}
