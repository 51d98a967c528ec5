/*
 * Handles server replies for account actions, sign-in rewards, VIP, the growth fund, avatars,
 * player stats and scene objects by reading each packet's fields in sequence with packet.Get and
 * applying them to shared singletons such as Role, Setting, Stage and Bag. The handlers then
 * refresh whichever UIs are open. Each handler must read fields in the order the server wrote
 * them, because a later Get returns whatever follows the earlier reads. Protocol_003_000 is a
 * dispatcher: its leading type value picks which stat field follows. The Protocol_004 handlers
 * create, move and remove roles, NPCs and skill objects in the current scene, or switch scenes.
 * The #define applies only to this file's conditional code.
 */
#define DEBUG_LEVEL_LOG

using UnityEngine;
using System;

public partial class ProtocolController
{
	/// <summary> 27-7 禮券兌換回覆 </summary>
	public void Protocol_002_007(Packet packet)
	{
		// Both bytes are read before the switch, so the second byte is consumed even for results
		// that never use it.
		byte result = packet.Get<byte>();
		byte value = packet.Get<byte>();

		switch (result)
		{
		case 0: // 不在部落無法兌換	
			UIs.AddCenterMessage(Text.Get(2177u));
			break;

		case 1: // 成功
			// The gift card panel is closed only when the system UI instance exists; the success
			// message is shown either way.
			if (UIs.GetUI<UISystem>() != null)
			{
				UIs.GetUI<UISystem>().OnClick_CloseGiftCard();
			}

			// A value of 0 selects text 2130, and any other value selects text 2129.
			UIs.AddCenterMessage(value == 0 ? Text.Get(2130u) : Text.Get(2129u));
			break;

		case 2: // 該商品無庫存
		case 3: // 無該ID的商品
			UIs.AddCenterMessage(Text.Get(2174u));
			break;

		case 4: // 禮券餘額不足
			UIs.AddCenterMessage(Text.Get(2175u));
			break;

		case 5: // 遊戲禮券餘額不足
			UIs.AddCenterMessage(Text.Get(2176u));
			break;
		}
	}

    public void Protocol_002_008(Packet packet)
    {
        // Only module 1 is handled. For any other module the result byte is still read but nothing
        // is shown, and a result of 3 or any unlisted value also shows nothing.
        ushort moduleId = packet.Get<ushort>();
        byte result = packet.Get<byte>();

        switch (moduleId)
        {
            case 1:
                switch (result)
                {
                    case 1:
                        UIs.AddCenterMessage(Text.Get(2145u));
                        break;
                    case 2:
                        UIs.AddCenterMessage(Text.Get(2147u));
                        break;
                    case 3:
                        break;
                }
                break;
        }
    }

    /// <summary> 27-11 回覆, 更改使用者密碼 </summary>
    public void Protocol_002_011(Packet packet)
    {
        byte result = packet.Get<byte>();
        // Results 0, 2 and 3 only reach this log. Only result 1 reads more of the packet.
        D.Log(result);
        switch (result)
        {
            case 0:	// 0.設定成功
                break;

            case 1:	// 1.原密碼失敗
                // Both strings fall back to empty when absent. The stored credentials are replaced
                // only when both are non-empty.
                string _get1 = packet.Get<string>(string.Empty);
                string _get2 = packet.Get<string>(string.Empty);
                if (!string.IsNullOrEmpty(_get1) && !string.IsNullOrEmpty(_get2))
                {
                    // The old entry has to be removed while loginAccount still holds the previous
                    // name. Running this after the assignment below would remove the new account
                    // instead.
                    Singleton<Setting>.Inst.RemoveAccount(Singleton<Role>.Inst.loginAccount);
                    Singleton<Role>.Inst.loginAccount = _get1;
                    Singleton<Role>.Inst.loginPassword = _get2;
                    Singleton<Setting>.Inst.SaveAccount(_get1, _get2);
                }
                // The message is shown and the password panel is closed even when the credential
                // strings were empty.
                UIs.AddCenterMessage(Text.Get(5132u));
                if (UIs.GetUI<UISystem>() != null)
                {
                    UIs.GetUI<UISystem>().OnClick_ClosePassword();
                }
                break;

            case 2:	// 2.設定密碼失敗
            case 3:	// 3.不合法密碼
                break;
        }
    }

    /// <summary> 27-12 回覆, 等級開啟小視窗 </summary>
    public void Protocol_002_012(Packet packet)
    {
        // The packet is never read, so Protocol_003_000 can call this handler with null after the
        // Verify flag changes. The binding prompt opens only when Verify is set and Bound is
        // clear.
        if (Function.GetFlag(Singleton<Role>.Inst.commonFlag, (int)ECommonFlag.Verify)
        && !Function.GetFlag(Singleton<Role>.Inst.commonFlag, (int)ECommonFlag.Bound))
        {
            // The four texts and the empty string fill the check box's fields. The player's answer
            // is passed to Role.BindingCheckCallback.
            UIs.OpenTownUI<UICheckBox>(
                Text.Get(50767u),
                Text.Get(50765u),
                Text.Get(50766u),
                Text.Get(112u),
                string.Empty,
                new UICheckBox.CheckCallback(Singleton<Role>.Inst.BindingCheckCallback)
            );
        }
    }

    /// <summary> 27-13 回覆, 帳號綁定 </summary>
    public void Protocol_002_013(Packet packet)
    {
        // Result 1 returns and result 2 breaks, but nothing follows the switch, so both end the
        // same way. Result 0 and unlisted values show nothing.
        byte result = packet.Get<byte>();
        switch (result)
        {
            case 0: break;
            case 1: { UIs.AddCenterMessage(Text.Get(790u)); return; }
            case 2: { UIs.AddCenterMessage(Text.Get(890u)); break; }
        }
    }

    /// <summary> 27-20 回應, facebook mail按讚給贈品 </summary>
    public void Protocol_002_020(Packet packet)
    {
        byte _result = packet.Get<byte>();
        D.Log("Protocol_002_020 result = " + _result);
        switch (_result)
        {
            case 0:
                // Only a result of 0 sends message 2-45. Every other listed result shows its own
                // center message.
                ClientSocket.Send(2, 45, true, true); break;
            case 1:
                UIs.AddCenterMessage(Text.Get(621200)); break; // 1.按讚失敗，無法mail回報
            case 2:
                UIs.AddCenterMessage(Text.Get(621201)); break; // 2.無法贈禮
            case 3:
                UIs.AddCenterMessage(Text.Get(621202)); break; // 3.贈禮背包空間不足
            case 4:
                UIs.AddCenterMessage(Text.Get(621203)); break; // 4.伺服器贈禮失敗
            case 5:
                UIs.AddCenterMessage(Text.Get(621204)); break; // 5.未與fb登入
        }
    }

    #region 簽到

    public void Protocol_002_031(Packet packet)
    {
        D.Log("Protocol_002_031");
        // The result codes here differ from Protocol_002_032: here 2 means already claimed and 3
        // means an invalid id.
        byte result = packet.Get<byte>();
        D.Log("result = " + result);
        switch (result)
        {
            case 0: // 0.不能領取(沒達到時間)
                UIs.AddCenterMessage(Text.Get(550038u));
                break;
            case 1: // 1.領取成功
                {
                    // On success the fields come in this order: the daily award flag, the award
                    // kind, the item type, and a RewardData record. The ad flags are set before
                    // any of the item checks.
                    Singleton<Role>.Inst.roleData.dailyAwardFlag = packet.Get<byte>();
                    Singleton<Setting>.Inst.m_ShowAD = true;
                    Singleton<Stage>.Inst.m_ADplay = true;

                    byte kind = packet.Get<byte>();
                    byte itemType = packet.Get<byte>();
                    RewardData itemData = packet.Get<RewardData>();
                    string strChat = string.Empty;
                    string strChat2 = string.Empty;

                    // The messages are built only when the bag does not report the item's stack as
                    // over its limit. All success fields have already been read by this point, so
                    // skipping the messages leaves the packet consistent.
                    if (!Singleton<Bag>.Inst.IsItemStackOver(itemData.itemId))
                    {
                        // 可選獎勵的兩項
                        if (kind == (byte)EAwardType.Optional)
                        {
                            // For optional awards, item type 1 names the item and its count, and
                            // item type 2 uses the all-claimed text. Any other type leaves strChat
                            // empty.
                            if (itemType == 1)
                            {
                                strChat = string.Format(Text.Get(550025u), ItemUtil.SetItemNameAndColor(itemData.itemId), itemData.stackCount);
                            }
                            else if (itemType == 2)
                            {
                                strChat = Text.Get(550024u); //今日可選禮物已領取完畢，請明日在前往領取
                            }
                        }
                        // 隨機獎勵的兩項
                        else if (kind == (byte)EAwardType.Random)
                        {
                            if (itemType == 0)
                            {
                                strChat = string.Format(Text.Get(550025u), ItemUtil.SetItemNameAndColor(itemData.itemId), itemData.stackCount);
                            }
                            // 半半後的獎勵
                            else if (itemType == 1)
                            {
                                // The halved Random award splits stackCount across two messages
                                // using integer division. For example, a stackCount of 6 shows 3
                                // and 3, while 5 shows 2 and 2.
                                strChat = string.Format(Text.Get(550025u), ItemUtil.SetItemNameAndColor(itemData.itemId), itemData.stackCount / 2);
                                strChat2 = string.Format(Text.Get(550026u), ItemUtil.SetItemNameAndColor(itemData.itemId), itemData.stackCount / 2);
                            }
                            else
                            {
                                strChat = Text.Get(550024u); //今日可選禮物已領取完畢，請明日在前往領取
                            }
                        }
                        // 七日連續獎勵
                        else if (kind == (byte)EAwardType.Continue)
                        {
                            strChat = Text.Get(550024u); //今日可選禮物已領取完畢，請明日在前往領取
                        }

                        Singleton<Chat>.Inst.Chat_SystemMsg(strChat);
                        UIs.AddCenterMessage(strChat);

                        // Only the halved Random branch fills strChat2, so a second message
                        // appears only in that case.
                        if (!string.Equals(strChat2, string.Empty))
                        {
                            Singleton<Chat>.Inst.Chat_SystemMsg(strChat2);
                            UIs.AddCenterMessage(strChat2);
                        }
                    }
                }
                // The login award panel refreshes after a successful claim even when the bag check
                // suppressed the messages.
                if (UIs.Visible<UILoginAward>()) { UILoginAward univ = UIs.GetUI<UILoginAward>(); univ.ActionUpdateUI(); }
                break;

            case 2: // 2.已經領取今日獎勵
                UIs.AddCenterMessage(Text.Get(550036u));
                break;

            case 3: // 3.今日獎勵id不合法
                UIs.AddCenterMessage(Text.Get(550035u));
                break;

            case 4: // 4.沒有獎品
                UIs.AddCenterMessage(Text.Get(550037u));
                break;

            case 255:
                UIs.AddCenterMessage(Text.Get(550038u) + "....");
                break;
        }

        // This runs for every result, including unlisted ones, whenever the login award panel is
        // visible.
        if (UIs.Visible<UILoginAward>())
        {
            UIs.GetUI<UILoginAward>().ActionChangeBool(ELoginreward.DailyLogin);
        }
    }

    /// <summary> 原為領取連續獎勵回應, 現為GM指令領取 </summary>
    public void Protocol_002_032(Packet packet)
    {
        D.Log("Protocol_002_032");

        byte result = packet.Get<byte>();
        D.Log("result = " + result);

        switch (result)
        {
            case 0: // 0.不能領取(沒達到時間)
                UIs.AddCenterMessage(Text.Get(550038u));
                break;

            case 1: // 1.領取成功
                // The success layout is the same as Protocol_002_031 but without the item type
                // byte: the flag, the kind, and then the RewardData record.
                Singleton<Role>.Inst.roleData.dailyAwardFlag = packet.Get<byte>();
                byte kind = packet.Get<byte>();
                RewardData itemData = packet.Get<RewardData>();
                string itemName = string.Empty;
                string strChat = string.Empty;

                // An item id missing from the item table leaves the name empty, and the formatted
                // message then shows no name.
                if (Singleton<Data>.Inst.itemData.ContainsKey(itemData.itemId))
                {
                    itemName = Text.Get(Singleton<Data>.Inst.itemData[itemData.itemId].name);
                }

                // Kind 1 names the item and its count, and kind 2 uses the all-claimed text. No
                // bag stack check is made here.
                if (kind == 1)
                {
                    strChat = string.Format(Text.Get(550025u), itemName, itemData.stackCount);
                }
                else if (kind == 2)
                {
                    strChat = Text.Get(550024u); //今日可選禮物已領取完畢，請明日在前往領取
                }

                Singleton<Chat>.Inst.Chat_SystemMsg(strChat);
                UIs.AddCenterMessage(strChat);

                if (UIs.Visible<UILoginAward>())
                {
                    UILoginAward univ = UIs.GetUI<UILoginAward>();
                    univ.ActionUpdateUI();
                }
                break;

            case 2: // 2.今日獎勵id不合法
                UIs.AddCenterMessage(Text.Get(550035u));
                break;

            case 3: // 3.已經領取今日獎勵
                UIs.AddCenterMessage(Text.Get(550036u));
                break;

            case 4: // 4.沒有獎品
                UIs.AddCenterMessage(Text.Get(550037u));
                break;

            case 255:
                UIs.AddCenterMessage(Text.Get(550038u) + "....");
                break;
        }

        // This handler toggles the continuous-login state, while Protocol_002_031 toggles the
        // daily one.
        if (UIs.Visible<UILoginAward>())
        { UIs.GetUI<UILoginAward>().ActionChangeBool(ELoginreward.ContinueLogin); }
    }

    #endregion //end of 簽到

    #region VIP系統

    /// <summary> 查詢VIP福利訊息回應 </summary>
    public void Protocol_002_040(Packet packet)
    {
        // The Item singleton reads the rest of this packet itself.
        Singleton<Item>.Inst.Protocol_RecQueryVipInfo(packet);
    }

    /// <summary> 領取VIP福利回應 </summary>
    public void Protocol_002_041(Packet packet)
    {
        // The Item singleton reads the rest of this packet itself.
        Singleton<Item>.Inst.Protocol_RecGetVipAward(packet);
    }

    #endregion // end of VIP系統

    #region 成長基金
    /// <summary> (新商城改版)領取商品回應 </summary>
    /// <param name="packet"></param>
    public void Protocol_002_045(Packet packet)
    {
        // The fields arrive in this order: a uint purchase flag, three ushort fund flags, and then
        // the monthly due date. m_FoundationFlag must have at least three slots.
        Singleton<Role>.Inst.m_DepositBuyFlag = packet.Get<uint>();

        for (int i = 0; i < 3; i++)
        {
            Singleton<Role>.Inst.m_FoundationFlag[i] = packet.Get<ushort>();
        }

        // The double is an OLE Automation date, which DateTime.FromOADate turns into a DateTime.
        Singleton<Role>.Inst.m_MonthDueDate = System.DateTime.FromOADate(packet.Get<double>());

        if (UIs.Visible<UIDeposit>())
        {
            UIs.GetUI<UIDeposit>().UpdateAction();
        }

        if (UIs.Visible<UIWelfare_Surprise>())
        {
            UIWelfare_Surprise UIReward = UIs.GetUI<UIWelfare_Surprise>();
            UIReward.MainPageGroup();
            // The fund's item frames come from the component on the Welfare_Surprise singleton's
            // growing-fund object. The red dot is reset after the frames are updated.
            Singleton<Welfare_Surprise>.Inst.m_Growing_Fund.GetComponent<MGrowing_Fund>().SetItemFrame();
            UIReward.ReSetRedDot();
        }
    }

    public void Protocol_002_046(Packet packet)
    {
        byte result = packet.Get<byte>();
        // Only result 1 refreshes the growth fund UI and its red dot. Any other result shows the
        // failure text.
        if (result == 1)
        {
            UIs.AddCenterMessage(Text.Get(611149));
            var _UIReward = UIs.GetUI<UIWelfare_Surprise>();
            _UIReward.m_GrowingUpObj.GetComponent<MGrowing_Fund>().UpDateGrowingFunndUI();
            _UIReward.m_GrowingUpObj.GetComponent<MGrowing_Fund>().RedDot_SetActive();
        }
        else
        {
            // Result 5 shows an extra message before the general failure text, so the player sees
            // two messages.
            if (result == 5) UIs.AddCenterMessage(Text.Get(611014));
            UIs.AddCenterMessage(Text.Get(611150));
        }

    }
    #endregion

    #region 頭像 頭像框
    public void Protocol_002_051(Packet packet)
    {
        byte result = packet.Get<byte>();
        if (result == 1)
        {
            byte getIconID = packet.Get<byte>();
            byte getFrameID = packet.Get<byte>();
            // The comparisons must run before the assignments below. Otherwise the stored ids
            // would already match and neither change message would appear. Either message, or
            // both, can appear.
            if (Singleton<Role>.Inst.roleData.iconID != getIconID) UIs.AddCenterMessage(Text.Get(2128));
            if (Singleton<Role>.Inst.roleData.frameID != getFrameID) UIs.AddCenterMessage(Text.Get(2127));

            Singleton<Role>.Inst.roleData.iconID = getIconID;
            Singleton<Role>.Inst.roleData.frameID = getFrameID;

            // The icon box is closed and the player info refreshed only when the system UI exists
            // and is visible.
            UISystem UI = UIs.GetUI<UISystem>();
            if (UI != null && UI.isVisible)
            {
                UI.OnClick_CloseIconBox();
                UI.SetPlayerInfo();
            }
            // The hero frame shows the new icon and frame when the main UI is visible.
            if (UIs.GetUI<UIMain>().m_HeroFrame != null && UIs.GetUI<UIMain>().isVisible)
            {
                UIs.GetUI<UIMain>().m_HeroFrame.SetPlayRoleInfo();
            }
        }
    }

    #endregion

    # region 離線回歸

    public void Protocol_002_099(Packet packet)
    {
        // Only a byte value of 1 counts as success. The follow-up is sent through the system UI,
        // so it is skipped when that UI is absent.
        bool isSuccess = (packet.Get<byte>() == 1);
        if (isSuccess && UIs.GetUI<UISystem>() != null)
        {
            UIs.GetUI<UISystem>().SendSetComeBack();     // 送出關閉監測回歸狀態
        }

    }

    public void Protocol_002_100(Packet packet)     //遠端登入回應給內容The other device login
    {
        D.Log("Protocol_002_100 result = " + packet.Get<byte>());
    }

    public void Protocol_002_101(Packet packet)
    {
        //The browser window has been closed
        D.Log("Protocol_002_101 Coming");
    }

    # endregion

    public void Protocol_002_102(Packet iPacket)
    {
        if (UIs.Visible<UIDeposit>())
        {
            // The packet's contents are not read. This reply only hides the cash type object in an
            // open deposit UI.
            UIs.GetUI<UIDeposit>().m_HKCashTypeScript.SetActive(false);
        }
	}

	public void Protocol_003_000(Packet packet)
	{
		// The type decides both which field follows and how many bytes are read. An unlisted type
		// reads nothing further but still runs the UI refreshes after the switch.
		ushort type = packet.Get<ushort>();
		bool updateMainPage = false;
		uint oldCash = 0U;

		switch (type)
		{
			case 3: // exp
				Singleton<Role>.Inst.roleData.exp = packet.Get<uint>();
				updateMainPage = true;
				break;

			case 4: // level
				{
					// The previous level is kept so the checks below can tell whether this update
					// crossed a threshold or raised the level at all.
					ushort oldLevel = Singleton<Role>.Inst.roleData.level;
					Singleton<Role>.Inst.roleData.level = packet.Get<ushort>();

					TalkingData.SetLevel();

					Singleton<RookieGuideMgr>.Inst.SearchTriggerLesson(ERGCheckKind.RGC_Level);

					if (Singleton<Data>.Inst.m_DactivityData.ContainsKey((byte)DEVELOPMENT_ACT.REPEATINGLogin))
					{
						// Both login reward requests are sent only on the update that crosses
						// requireLv, meaning the old level is below it and the new level is at or
						// above it. With a requireLv of 10, going from 9 to 10 sends them, but
						// going from 10 to 11 does not.
						if (Singleton<Role>.Inst.roleData.level >= Singleton<Data>.Inst.m_DactivityData[(byte)DEVELOPMENT_ACT.REPEATINGLogin].requireLv)
						{
							if (oldLevel < Singleton<Data>.Inst.m_DactivityData[(byte)DEVELOPMENT_ACT.REPEATINGLogin].requireLv)
							{
								Singleton<Role>.Inst.Send_20_060((byte)ELoginreward.DailyLogin);
								Singleton<Role>.Inst.Send_20_060((byte)ELoginreward.ContinueLogin);
							}
						}
						// This check sits inside the REPEATINGLogin key test, so the PinJiu data
						// is fetched only when both activity entries exist. It runs on every level
						// update at or above its requirement, not only when the threshold is
						// crossed.
						if (Singleton<Data>.Inst.m_DactivityData.ContainsKey((byte)DEVELOPMENT_ACT.PinJiu) &&
							Singleton<Role>.Inst.roleData.level >= Singleton<Data>.Inst.m_DactivityData[(byte)DEVELOPMENT_ACT.PinJiu].requireLv)
						{
							UIActivity_Pinjiu.m_Data.GetPinJinData();
						}
					}
					if (Singleton<Role>.Inst.roleData.level >= 44)
					{
						var _main = UIs.GetUI<UIMain>();
						if (_main != null) _main.UpdateTransportDot();
					}

					// Any visible UI listed in Consts.UILevelUpExceptionUI suppresses the level-up
					// presentation. The loop stops at the first visible one, and each UI is looked
					// up by its type's name.
					bool checkLevelUpExceptUI = true;
					Type typeBeExceptUI = null;
					for (int i = 0; i < Consts.UILevelUpExceptionUI.Length; i++)
					{
						typeBeExceptUI = Consts.UILevelUpExceptionUI[i];
						if (UIs.Visible(typeBeExceptUI.ToString()))
						{
							checkLevelUpExceptUI = false;
							break;
						}
					}
					// The presentation also requires that the level actually rose. An equal or
					// lower level shows nothing. A new level of 1 can only come from 0.
					if (checkLevelUpExceptUI && oldLevel < Singleton<Role>.Inst.roleData.level)
					{
						if (Singleton<Role>.Inst.roleData.level == 1)
							Singleton<RedDotController>.Inst.SendMessage(ERedDotInfo.MysteryScrollPoint);
						CoroutineMgr.StartCoroutineEx(UILevelUp.ShortPauseForLevelUp(oldLevel));
					}

					updateMainPage = true;

					// The NPC level check runs only in the Lobby or Multiplayer scene and only
					// while the main UI is visible.
					if (Main.state == EScene.Lobby ||
						Main.state == EScene.Multiplayer)
					{
						if (UIs.Visible<UIMain>()) UIs.GetUI<UIMain>().NPCLvCensor();
					}

				}
				break;

			case 5: // money
				oldCash = Singleton<Role>.Inst.roleData.money;
				Singleton<Role>.Inst.roleData.money = packet.Get<uint>();
				break;

			case 7: // cash
				oldCash = Singleton<Role>.Inst.roleData.cash;
				// Case 7 carries two uints, the deposit cash and the handsel cash, in that order.
				// The role's cash total is captured before either is written.
				Singleton<Role>.Inst.roleData.DepositCash = packet.Get<uint>();
				Singleton<Role>.Inst.roleData.HandselCash = packet.Get<uint>();
				break;

			case 8: // extra cash
				// obsolete
				break;

			case 9: // appearance
				Singleton<Role>.Inst.appearanceData.achievementId = packet.Get<ushort>();
				D.Log("成就圖ID:" + Singleton<Role>.Inst.appearanceData.achievementId);
				// The local role's controller in Stage.roles receives the new achievement id. If
				// the role is not present, only the log line runs.
				if (Singleton<Stage>.Inst.roles.ContainsKey(Singleton<Role>.Inst.roleId))
				{
					BaseRoleController ctrl = Singleton<Stage>.Inst.roles[Singleton<Role>.Inst.roleId];
					ctrl.Achievement = Singleton<Role>.Inst.appearanceData.achievementId;
				}
				else
					D.Log("roles找不到自己的roleId!!:");
				break;

			case 10:	// team
				updateMainPage = true;
				break;

			case 11: // vip
				Singleton<Role>.Inst.roleData.vip = packet.Get<byte>();
				// A VIP change rebuilds the secret store list and copies the new level onto the
				// stage player when one exists.
				Singleton<Mall>.Inst.SetSecretStoreList();

				if (Singleton<Stage>.Inst.player != null)
					Singleton<Stage>.Inst.player.Vip = Singleton<Role>.Inst.roleData.vip;

				break;

			case 12: // 體力
				Singleton<Role>.Inst.roleData.physical = packet.Get<ushort>();
				break;

			case 13: // 體力上限
				Singleton<Role>.Inst.roleData.physicalLimit = packet.Get<ushort>();
				break;

			case 14: // 體力恢復時間
				Singleton<Role>.Inst.roleData.physicalRestoreTime = packet.Get<ushort>();
				// The seconds value becomes an absolute time measured from serverDateTime. For
				// example, 90 gives the server time plus 90 seconds. Cases 62 and 72 convert the
				// same way.
				Singleton<Role>.Inst.physicalRestoreTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(Singleton<Role>.Inst.roleData.physicalRestoreTime);
				break;

			case 15: // vip 储值额度
				Singleton<Item>.Inst.vipstoredValue = packet.Get<uint>();
				break;

			case 20: // 背包上限
				Singleton<Bag>.Inst.bagLimit = packet.Get<ushort>();
				if (UIs.GetUI<UIBag>() != null && UIs.GetUI<UIBag>().isVisible)
					UIs.GetUI<UIBag>().UpdateScrollView(true);
				break;

			// 累積儲值系統
			case 30:    // 活動儲值點數
				Singleton<Role>.Inst.roleData.activitySavePoint = packet.Get<uint>();
				break;
			case 31:	// 花費的活動點數
				Singleton<Role>.Inst.roleData.activitySpendPoint = packet.Get<uint>();
				break;
			case 32:	// 累積儲值系統是否是第一次
				Singleton<Role>.Inst.roleData.firstSavePoint = packet.Get<bool>();
				break;
			case 33:	// 活動點數獎勵可領取的數量
				// The number of bytes read equals the length of the local array, so that length
				// must match the count the server sends.
				for (int i = 0; i < Singleton<Role>.Inst.roleData.savePoiteGetRewardCount.Length; i++)
				{
					Singleton<Role>.Inst.roleData.savePoiteGetRewardCount[i] = packet.Get<byte>();
				}
				break;

			case 44:	//更新邀請好友
				Singleton<Social>.Inst.newInviteCount = packet.Get<byte>();
				break;

			case 47:
				Singleton<Role>.Inst.passStageChance = packet.Get<ushort>();
				break;

			case 48:
				byte index = packet.Get<byte>();
				bool value = packet.Get<bool>();
				// Setting the flag first means the rerun of Protocol_002_012 sees the new Verify
				// state. That handler never reads its packet, so passing null works.
				Function.SetFlag(Singleton<Role>.Inst.commonFlag, index, value);
				if (index == (byte)ECommonFlag.Verify)
					Protocol_002_012(null);
				break;

			case 49:
				break;

			case 55:
				break;

			case 60: // 活力
				Singleton<Role>.Inst.roleData.energy = packet.Get<ushort>();
				break;
			case 61: // 活力上限
				Singleton<Role>.Inst.roleData.energyLimit = packet.Get<ushort>();
				break;
			case 62: // 活力恢復時間
				Singleton<Role>.Inst.roleData.energyRestoreTime = packet.Get<ushort>();
				Singleton<Role>.Inst.energyRestoreTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(Singleton<Role>.Inst.roleData.energyRestoreTime);
				break;
			case 63:
				Singleton<Role>.Inst.roleData.totalDepositCash = packet.Get<uint>();
				break;

			case 64:
				WarriorSaveData elite = packet.Get<WarriorSaveData>();
				Singleton<Warrior>.Inst.SetWarriorData(Singleton<Warrior>.Inst.GetWarriorIndex(elite.npcId), elite);
				if (UIs.GetUI<UITeamHero>() != null && UIs.Visible<UITeamHero>())
				{
					UIs.GetUI<UITeamHero>().ProtocolBack_3_0_24();
				}
				break;
			case 65:
				//公會寶庫
				Singleton<Role>.Inst.roleData.m_GuildMoney = packet.Get<uint>();
				break;
			case 66:
				//公會聲望
				Singleton<Role>.Inst.roleData.m_GuildReputation = packet.Get<uint>();
				break;
			case 67: //VIP轉蛋
			case 68: //一般轉蛋
				EGashaponKind tempGashap;
				// Type 67 maps to VipBox and type 68 to HeroBox. The counter slot is the enum
				// value minus one, so an enum value of 1 fills slot 0.
				if (type == 67)
					tempGashap = EGashaponKind.VipBox;
				else
					tempGashap = EGashaponKind.HeroBox;

				Singleton<Mall>.Inst.m_GashaponAccumulation[(byte)tempGashap - 1] = packet.Get<byte>();
				break;
			case 69: //競技場幣
				Singleton<Role>.Inst.roleData.m_Arenacoin = packet.Get<uint>();
				break;
			case 70: //搖錢樹開啟狀態
				Singleton<Welfare_Surprise>.Inst.m_IsMoneyTreeOpen = packet.Get<bool>();
				Singleton<Welfare_Surprise>.Inst.m_MoneyTreeStartTime = DateTime.FromOADate(packet.Get<double>());
				Singleton<Welfare_Surprise>.Inst.m_MoneyTreeEndTime = DateTime.FromOADate(packet.Get<double>());
				break;
			case 71:		//天選回合
				Singleton<MTenshaDanData>.Inst.m_CanUseCount = packet.Get<byte>();
				// This uses Unity's implicit bool conversion on objects, which is false for a null
				// or destroyed UI. The same pattern is used in cases 72 and 73.
				if (UIs.GetUI<UITenshaDan>())
				{
					UIs.GetUI<UITenshaDan>().GetPageDetail(UITenshaDan.DanPage.Tensha, false);
				}
				break;
			case 72: //協戰總值剩餘
				Singleton<MTenshaDanData>.Inst.m_ServerSurplusTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(packet.Get<ushort>());
				if (UIs.GetUI<UITenshaDan>())
				{
					UIs.GetUI<UITenshaDan>().GetPageDetail(UITenshaDan.DanPage.Tensha, false);
				}
				break;
			case 73: //領取次數
				Singleton<MTenshaDanData>.Inst.m_HaveReceivedDanCount = packet.Get<ushort>();
				if (UIs.GetUI<UITenshaDan>())
				{
					UIs.GetUI<UITenshaDan>().GetPageDetail(UITenshaDan.DanPage.HelpPower, false);
				}
				break;
			case 75: //箭數
				Singleton<Role>.Inst.roleData.m_Arrow = packet.Get<uint>();
				break;
			case 76: //祭品
				// Cases 76, 77 and 78 each write one OLE Automation date into BoxTime slots 0, 1
				// and 2.
				Singleton<Role>.Inst.BoxTime[0] = DateTime.FromOADate(packet.Get<double>());
				break;
			case 77: //萌獸
				Singleton<Role>.Inst.BoxTime[1] = DateTime.FromOADate(packet.Get<double>());
				break;
			case 78: //信件
				Singleton<Role>.Inst.BoxTime[2] = DateTime.FromOADate(packet.Get<double>());
				break;
			case 79: //太極點數
				Singleton<Role>.Inst.roleData.m_TaiChi = packet.Get<uint>();
				break;
		}

		if (updateMainPage)
		{
			var _main = UIs.GetUI<UIMain>();
			if (_main != null && _main.isVisible)
			{
			}
		}
		// The hero frame is refreshed only for level (4) and VIP (11) updates, and only while the
		// main UI's game object is active.
		if (UIs.GetUI<UIMain>() != null && UIs.GetUI<UIMain>().gameObject.activeSelf)
		{
			if (type == 4 || type == 11)
			{
				UIs.GetUI<UIMain>().m_HeroFrame.SetPlayRoleInfo();
			}
		}

		// 3-0 更新次元UI(活力等之類的)
		if (UIs.GetUI<UIMain_interface>() != null && UIs.GetUI<UIMain_interface>().gameObject.activeSelf)
		{
			//5=金粉 7=代幣 12=體力 13=體力上限 14=體力恢復時間 60=活力 61=活力上限 62=活力恢復 65=公會藏寶庫 69=競技場幣 75=箭數 79=太極點數
			if (type == 5 || type == 7 || type == 12 || type == 13 || type == 14 || type == 60 || type == 61 || type == 62 || type == 65 || type == 69 || type == 75 || type == 79)
			{
				UIs.GetUI<UIMain_interface>().UpdateTopFeatures();
			}
		}
		//成長基金
		UIWelfare_Surprise _UIReward = UIs.GetUI<UIWelfare_Surprise>();
		// Every stat update refreshes the fund item frames while the welfare UI is visible on
		// either growth page.
		if (_UIReward != null && _UIReward.isVisible)
		{
			if (_UIReward.m_CurrentType == EMallEventType.Growup || _UIReward.m_CurrentType == EMallEventType.GrowupEX)
			{
				Singleton<Welfare_Surprise>.Inst.m_Growing_Fund.GetComponent<MGrowing_Fund>().SetItemFrame();
			}
		}
	}

	public void Protocol_003_010(Packet packet)
	{
	}

	public void Protocol_004_000(Packet packet)
	{
		byte result = packet.Get<byte>();
		D.Log(result);

		switch (result)
		{
			case 0:
				break;

			case 1:
				break;

			case 2:
				// Each DecodeRoleAppear call consumes one role record from the packet, so the
				// count must match the records that follow.
				ushort roleNum = packet.Get<ushort>();
				for (int i = 0; i < roleNum; i++)
				{
					Singleton<Stage>.Inst.DecodeRoleAppear(packet);
				}
				break;

			case 3:
				ushort npcNum = packet.Get<ushort>();
				for (int i = 0; i < npcNum; i++)
				{
					// NPCs listed here are decoded with false, while single NPC appearances in
					// Protocol_004_005 pass true.
					Singleton<Stage>.Inst.DecodeNpcAppear(packet, false);
				}
				break;

			case 4:
				Singleton<Stage>.Inst.phase = packet.Get<ushort>();

				// A deploy index of 0 is raised to 1. Any larger value is kept.
				Singleton<Warrior>.Inst.deployIndex = (byte)Mathf.Max(packet.Get<byte>(), 1);
				Singleton<Social>.Inst.assistantName = packet.Get<string>(string.Empty);
				break;
		}
	}
	
	public void Protocol_004_001(Packet packet)
	{
		byte result = packet.Get<byte>();

		switch (result)
		{
			case 0:
				break;

			case 1:
				ushort zoneId = packet.Get<ushort>();
				ushort mapId = packet.Get<ushort>();
				ushort mapType = packet.Get<ushort>();

				// A zone id of 0 while in multiplayer returns the player to the lobby and skips
				// the rest, including the bypass message.
				if (Main.state == EScene.Multiplayer && zoneId == 0)
				{
					CoroutineMgr.StartCoroutineEx(Main.ToLobby());
					return;
				}

				// An unknown zone ends the handler silently, with no scene change and no message.
				if (!Singleton<Data>.Inst.stageData.ContainsKey(zoneId)) return;

				// The multiplayer finish callback is attached only when leaving the lobby. Other
				// transitions pass null.
				Main.FinishCallBack finishCall = Main.state == EScene.Lobby ? new Main.FinishCallBack(Main.MultiplayerCallBack) : null;
				
				bool callChangeScene = Singleton<WorldMap>.Inst.m_HasCallChangeScene;

				// A scene load starts from the Lobby or Game scene, when the map differs from the
				// stage's current zoneId, or when the world map has requested a change. Otherwise,
				// a multiplayer move on the same map stays in place.
				if (Main.state == EScene.Lobby ||
					Main.state == EScene.Game ||
					mapId != Singleton<Stage>.Inst.zoneId ||
					callChangeScene)
				{
					CoroutineMgr.StartCoroutineEx(Main.ToMultiplayer(zoneId, mapId, mapType, finishCall));
				}


				// This message is shown whenever the main UI's bypass object is active, whether or
				// not a scene load started.
				if (UIs.GetUI<UIMain>() != null &&
					UIs.GetUI<UIMain>().m_MBypass.gameObject.activeSelf)
				{
					UIs.AddCenterMessage(Text.Get(2066));
				}
				break;

			case 2:
				UIs.AddCenterMessage(Text.Get(2065));
				break;

			case 3:
				UIs.AddCenterMessage(Text.Get(2071));
				break;
		}
	}

	public void Protocol_004_002(Packet iPacket)
	{
		uint roleId = iPacket.Get<uint>();
		// Move updates for the local player are ignored, because the client moves its own role
		// itself; the server's copy of its own move is the reply that ends the move's wait.
		if (Singleton<Role>.Inst.roleId == roleId)
		{
			UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Protocol, (byte)4, (byte)2);
			return;
		}

		Vector3 pos = iPacket.Get<HEVector3>(HEVector3.zero).vector3;

		if (Singleton<Stage>.Inst.roles.ContainsKey(roleId))
		{
			BaseRoleController ctrl = Singleton<Stage>.Inst.roles[roleId];
			// A visible role walks to the position as an AI-driven move, while an invisible player
			// is placed there directly. An unknown role id is ignored.
			ctrl.MoveToPosition(pos, false, EMoveSender.AI, null);
		}
		else if (Singleton<Stage>.Inst.invisiblePlayers.ContainsKey(roleId))
		{
			Singleton<Stage>.Inst.invisiblePlayers[roleId].transform.position = pos;
		}
	}

	public void Protocol_004_003(Packet packet)
	{
		// not going to room no handlers
		if (Main.state == EScene.ToGame ||
			Main.state == EScene.Game ||
			Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.World)
		{
			// Returning here leaves the role record unread, which is harmless because nothing else
			// reads this packet.
			return;
		}
        Singleton<Stage>.Inst.DecodeRoleAppear(packet);
	}

	public void Protocol_004_004(Packet packet)
	{
        // C# evaluates arguments from left to right, so the role id is read before the disappear
        // kind. The kind falls back to the no-death-animation value.
        Singleton<Stage>.Inst.RoleDisappear(packet.Get<uint>(), packet.Get<EObjectDisappear>(EObjectDisappear.EObjectDisappear_DontShowDeadAnimation));
	}
	
	public void Protocol_004_005(Packet packet)
	{
	    Singleton<Stage>.Inst.DecodeNpcAppear(packet, true);
	}

	public void Protocol_004_006(Packet packet)
	{
		uint skillId = packet.Get<uint>();
		uint casterId = packet.Get<uint>();
		ushort appearanceId = packet.Get<ushort>();
		// Both vectors are offsets from the caster when the caster is found in roles or invisible
		// players, and are used as-is otherwise. A caster at (10,0,5) with an offset of (1,0,0)
		// gives (11,0,5).
		Vector3 pos = packet.Get<HEVector3>(HEVector3.zero).vector3;
		Vector3 dest = packet.Get<HEVector3>(HEVector3.zero).vector3;

		if (Singleton<Stage>.Inst.roles.ContainsKey(casterId))
		{
			pos = Singleton<Stage>.Inst.roles[casterId].position + pos;
			dest = Singleton<Stage>.Inst.roles[casterId].position + dest;
		}
		else if (Singleton<Stage>.Inst.invisiblePlayers.ContainsKey(casterId))
		{
			pos = Singleton<Stage>.Inst.invisiblePlayers[casterId].position + pos;
			dest = Singleton<Stage>.Inst.invisiblePlayers[casterId].position + dest;
		}

		Singleton<Stage>.Inst.SkillAppear(skillId, casterId, appearanceId, pos);
	}

	public void Protocol_004_007(Packet packet)
	{
        // SkillDisappear is a coroutine, so removing the skill can span several frames.
        CoroutineMgr.StartCoroutineEx(Singleton<Stage>.Inst.SkillDisappear(packet.Get<uint>()));
	}

	public void Protocol_004_008(Packet packet)
	{
		uint skillId = packet.Get<uint>();
		// An unknown skill id stops the handler before the rest of the packet is read.
		if (!Singleton<Stage>.Inst.skillObjects.ContainsKey(skillId)) return;

		// The duration comes in hundredths of a second. For example, 150 becomes 1.5 seconds.
		float moveTime = 0.01f * packet.Get<ushort>();
		uint targetId = packet.Get<uint>();
		Vector3 target = packet.Get<HEVector3>(HEVector3.zero).vector3;

		// As in Protocol_004_006, the target vector is an offset from the target role when one is
		// found.
		if (Singleton<Stage>.Inst.roles.ContainsKey(targetId))
		{
			target = Singleton<Stage>.Inst.roles[targetId].position + target;
		}
		else if (Singleton<Stage>.Inst.invisiblePlayers.ContainsKey(targetId))
		{
			target = Singleton<Stage>.Inst.invisiblePlayers[targetId].position + target;
		}

		Singleton<Stage>.Inst.skillObjects[skillId].Move(moveTime, targetId, target);
	}

	public void Protocol_004_009(Packet packet)
	{
		ushort animationCode = packet.Get<ushort>();
		ushort random = packet.Get<ushort>(1);
		// The count read above sizes both the hero id array and the loop, and one byte is read for
		// each slot.
		byte[] heroid = new byte[random];
		for (int i = 0; i < random; ++i)
		{
			heroid[i] = packet.Get<byte>(2);
		}

		UIs.GetUI<UIMain>().m_MBypass.ShowBypass(animationCode, random, heroid);
	}

	public void Protocol_004_012(Packet packet)
	{
		ushort n = packet.Get<ushort>();
		for (int i = 0; i < n; i++)
		{
			// Both the object number and its flag are read on every pass, even for unknown
			// objects, so the next pair still starts at the right place.
			ushort objectNum = packet.Get<ushort>();
			bool active = packet.Get<bool>();
			if (Singleton<Stage>.Inst.plantObjects.ContainsKey(objectNum))
			{
				Singleton<Stage>.Inst.plantObjects[objectNum].SetActive(active);
			}
		}
	}

	public void Protocol_004_013(Packet packet)
	{
		uint roleId = packet.Get<uint>();
		uint parentId = packet.Get<uint>();
		// The byte count of reward records follows the role and parent ids, and one RewardData
		// record is read per entry.
		byte carryArea = packet.Get<byte>();
		RewardData[] rewardsData = new RewardData[carryArea];
		for (int i = 0; i < carryArea; ++i)
		{
			rewardsData[i] = packet.Get<RewardData>();
		}
	}
}
