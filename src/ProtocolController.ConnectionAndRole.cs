/*
 * Dispatches server replies for login, connection control, daily resets and role loading, one
 * handler per protocol number, each reading its packet's fields in order and writing them into
 * shared singletons such as Role, Setting, Mission, Bag, Warrior and Mall, then refreshing
 * whichever UIs are open. Login success (001_001 case 1) records the server clock offset and login
 * identity that later handlers reuse. The novice-level keys written into the last saved account at
 * the server-list step (001_001 case 2) decide whether role loading (002_001) goes to role
 * creation or straight into the game. The start-game reply (002_003) fans out into many sub-cases
 * keyed by its first byte, each replacing one block of client state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ProtocolController {





    /// <summary>
    /// 001_001	登入通知(由Login Server通知)
    /// </summary>
    public void Protocol_001_001(Packet packet) {
        // Every value is taken with a Get call that gives no offset, so the order of these calls
        // follows the field order of the packet; the first byte selects failure (0), login success
        // (1), the server list (2) or nothing (3).
        byte result = packet.Get<byte>((byte)0);
        UILogin uiLogin = UIs.GetUI<UILogin>();

        D.Log("Protocol_001_001 result= " + result);

        // 依登入結果處理
        switch (result) {
            // On failure a second byte is read as the error code; only codes 0x01 and 0x03 show a
            // message to the player, and any other code is only logged.
            case 0:
                // 失敗
                byte errorCode = packet.Get<byte>((byte)0);
                switch (errorCode) {
                    case 0x01:
                        //帳號不存在或密碼錯誤
                        UIs.AddCenterMessage(Text.Get(2004), false);
                        break;
                    case (0x03):
                        //帳號被停權
                        UIs.AddCenterMessage(Text.Get(2009), false);
                        break;
                    default:
                        D.LogWarning("Login Fail Error Code = ");
                        break;
                }
                break;
            // Role state is reset unless this success follows a reconnect, so a reconnect keeps
            // the role data already loaded; loginKind is then set to Reconnect, so a later success
            // on this connection keeps state until 001_018 sets it back to Login.
            case 1:
                // 需創角色的成功 
                if (Singleton<Role>.Inst.loginKind != ELogin.Reconnect)
                    Singleton<Role>.Inst.Reset();

                Singleton<Role>.Inst.loginKind = ELogin.Reconnect;
                // These five identity fields are read before the account strings, and the order
                // must not change because each read moves on to the next field.
                Singleton<Role>.Inst.roleId = packet.Get<uint>(0);
                Singleton<Role>.Inst.loginServerVersion = packet.Get<ushort>(0);
                Singleton<Role>.Inst.loginServerGroup = packet.Get<ushort>(0);
                Singleton<Role>.Inst.loginServerId = packet.Get<ushort>(0);
                Singleton<Role>.Inst.loginCheckCode = packet.Get<uint>(0);
                string loginAccount = packet.Get<string>(string.Empty);
                string loginPassword = packet.Get<string>(string.Empty);


                // Four raw bytes are kept as they arrive, with no conversion into a number.
                Singleton<Role>.Inst.appAuthenticateSwitch = packet.GetBytes(4, false);

                // The server sends its clock as an OLE Automation date (days as a double), and the
                // offset is server time minus local time; for example a server at 12:00:05 and a
                // device at 12:00:00 give a span of +5 seconds.
                Singleton<Role>.Inst.serverTimeSpan = DateTime.FromOADate(packet.Get<double>(0)) - DateTime.Now;
                // 遊戲開始時間

                Singleton<Role>.Inst.serverStartTime = DateTime.FromOADate(packet.Get<double>(0));
                // serverDateTime is a snapshot of local now plus the offset, so with the +5 second
                // span above it reads 12:00:05; 001_002 later updates only serverTimeSpan, not
                // this snapshot.
                Singleton<Role>.Inst.serverDateTime = DateTime.Now.Add(Singleton<Role>.Inst.serverTimeSpan);
                

                
     

                // Credentials are stored and saved to settings only when both strings are
                // non-empty, so a reply with either field empty leaves the previously saved
                // account untouched.
                if (!string.IsNullOrEmpty(loginAccount) && !string.IsNullOrEmpty(loginPassword)) {
                    Singleton<Role>.Inst.loginAccount = loginAccount;
                    Singleton<Role>.Inst.loginPassword = loginPassword;
                    Singleton<Setting>.Inst.SaveAccount(loginAccount, loginPassword);
                }

                // Cash-flow setup and the resend of queued packets run only after the role
                // identity and check code above are set.
                Singleton<PluginManager>.Inst.InitCashFlow();

                // 送出暫存封包
                MonoSingleton<ClientSocket>.Inst.ReSendPacket();


                // File hash verification runs as a coroutine, so this handler returns before it
                // finishes.
                CoroutineMgr.StartCoroutineEx(FileVerify.SendFileHash());




                // Loading the city position is the last step of login success.
                Singleton<Role>.Inst.LoadPosInCity();
                break;
            // The server list replaces the static serverAccountData dictionary; entries are keyed
            // by server Id, and a repeated Id in the same packet keeps the first record and is
            // still read off the packet.
            case 2:

                UILogin.serverAccountData.Clear();

                byte serverAmount = packet.Get<byte>(0);
                List<int> newServerIndex = new List<int>();

                // serverAmount is one byte, so at most 255 records are read; a count of zero
                // leaves the dictionary empty and still reopens and saves below.
                for (int i = 0; i < serverAmount; i++) {
                    ServerAccountData saveData = packet.Get<ServerAccountData>(new ServerAccountData());

                    D.Log("--------資料筆數:" + (i + 1) + "/" + serverAmount +
                        " ID:" + saveData.Id + "(增加資料:" + !UILogin.serverAccountData.ContainsKey((int)saveData.Id) + ") 等級:" + saveData.level + " 玩家名稱:" + saveData.Name + "---------");

                    // Only Ids added for the first time go into newServerIndex, so each server
                    // gets at most one novice-level entry below.
                    if (!UILogin.serverAccountData.ContainsKey((int)saveData.Id)) {
                        UILogin.serverAccountData.Add((int)saveData.Id, saveData);
                        newServerIndex.Add((int)saveData.Id);
                    }
                }

                // The list is reopened before the settings update, and the login UI is refreshed
                // again at the end.
                if (uiLogin != null) {
                    uiLogin.ReOpenSeverList();
                }

                // 加入例外判斷 讓進過遊戲的伺服器 沒有新手引導
                int settingIndex = Singleton<Setting>.Inst.accounts.Count - 1;

                // Each listed server writes key Id * 1000 as true into the last saved account's
                // m_IsNoviceLevel, adding the key if it is absent; server 3 gives key 3000. The
                // product is cast to ushort, so an Id of 66 or more wraps (66 * 1000 = 66000
                // becomes 464).
                for (int i = 0; i < newServerIndex.Count; i++) {

                    // accounts[Count - 1] needs at least one saved account, because an empty list
                    // gives index -1 and List throws ArgumentOutOfRangeException.
                    if (Singleton<Setting>.Inst.accounts[settingIndex].m_IsNoviceLevel.ContainsKey((ushort)(newServerIndex[i] * 1000))) {
                        Singleton<Setting>.Inst.accounts[settingIndex].m_IsNoviceLevel[(ushort)(newServerIndex[i] * 1000)] = true;
                    } else {
                        Singleton<Setting>.Inst.accounts[settingIndex].m_IsNoviceLevel.Add((ushort)(newServerIndex[i] * 1000), true);
                    }
                }                
                // Settings are saved once after the whole loop rather than once per server.
                Singleton<Setting>.Inst.Save();

                // 依UI狀態分辦重調ui或直接開起~
                if (uiLogin && uiLogin.isVisible) {
                    uiLogin.UpdateUI(false);
                } else {
                    UIs.OpenUI<UILogin>(false);
                }

                break;
            case 3:
                break;
        }
    }

    /// <summary>
    /// 001_002	伺服器通知 ServerTime
    /// </summary>
    public void Protocol_001_002(Packet packet) {
        // Only the clock offset is refreshed; serverDateTime keeps the value set at login success
        // in 001_001.
        DateTime serverCurrentTime = DateTime.FromOADate(packet.Get<double>(0));
        Singleton<Role>.Inst.serverTimeSpan = serverCurrentTime - DateTime.Now;        
    }

    /// <summary>
    /// 001_009	Ping值回覆
    /// </summary>
    public void Protocol_001_009(Packet packet) {
        // The ping is answered by sending the received packet straight back on 1/9; nothing
        // answers the echo, so it does not wait.
        ClientSocket.Send(1, 9, packet, false);
    }

    /// <summary>
    /// 001_010 斷線
    /// </summary>
    public void Protocol_001_010(Packet packet) {
        // Each cause picks a localized message id and several causes share one; causes not listed
        // fall to the default message.
        byte cause = packet.Get<byte>((byte)0);
        D.LogWarning("Disconnect !! Cause " + cause);
        string dtitle = Text.Get(2048);
        string dplayMSG = string.Empty;
        switch (cause) {
            case 0x01:
                // 被踢除(或重複登入等等)                
                dplayMSG = Text.Get(2051);
                break;
            case 0x02:
                // 認證逾時
                dplayMSG = Text.Get(2053);
                break;
            case 0x03:
                // 在別的地方登入
                dplayMSG = Text.Get(2052);
                break;
            case 0x04:
                // 傳送資料有誤、連線斷線
                dplayMSG = Text.Get(2054);
                break;
            case 0x05:
                // 一秒內超過20個封包
                dplayMSG = Text.Get(2055);
                break;
            case 0x06:
                // 快速重連方式登入遊戲伺服器時逾時
                dplayMSG = Text.Get(2053);
                break;
            case 0x07:
                // SESSION_KEY錯誤(AcLogin)
                dplayMSG = Text.Get(2053);
                break;
            case 0x08:
                // 帳號或密碼有誤(AcLogin)
                dplayMSG = Text.Get(2053);
                break;
            case 0x09:
                // 客戶端版本號碼不正確
                RMS.GameVersionError();
                // A client version mismatch hands off to RMS.GameVersionError and returns, so the
                // dialog, camera and battle steps below are skipped.
                return;
            case 0x0D:
                // 伺服器人數已達上限, 請選擇其它伺服器
                Main.DisconnectCheckCallback(UICheckBox.ECheckResult.True);
                // A full server calls the disconnect callback directly with a True result and
                // returns without showing a dialog or stopping the battle.
                return;
            case 0x0E:
                // 其他玩家連線
                dplayMSG = Text.Get(2051);
                break;
            case 0x10:
                // 發生第三方登入認證有誤
                dplayMSG = Text.Get(2057);
                break;
            case 0x11:
                // 第三方登入選取ID區號錯誤
                dplayMSG = Text.Get(2057);
                break;
            case 0x12:
                // 第三方登入認證失敗
                dplayMSG = Text.Get(2057);
                break;
            case 0x13:
                // 程序放行登入認證有誤
                dplayMSG = Text.Get(2057);
                break;
            case 0x14:
                // 程序放行登入認證失敗
                dplayMSG = Text.Get(2057);
                break;
            case 0x15:
                // 第三方前台認證有誤
                dplayMSG = Text.Get(2057);
                break;
            case 0x17:
                // 不明原因斷線
                dplayMSG = Text.Get(2051);
                break;
            case 0x18:
                // 版號不符合 
                dplayMSG = Text.Get(2058);
                break;
            case 0x19:
                // 尚未領取商品 
                dplayMSG = Text.Get(2058);
                break;
            case 0x1A:
                // 未驗證的交易 
                dplayMSG = Text.Get(2059);
                break;
            case 0x1B:
                // 交易與驗證收據不符合
                dplayMSG = Text.Get(2059);
                break;
            case 0x1E:
                // 設備在檢測狀態超過10秒
                dplayMSG = Text.Get(2051);
                break;
            case 0x20:
                // 重複登入遊戲伺服器
                dplayMSG = Text.Get(2051);
                break;
            case 0x21:
                // 登入連線錯誤
                dplayMSG = Text.Get(2057);
                break;
            case 0x22:
                //防沉迷時數限制
                dplayMSG = Text.Get(2051);
                break;
            case 0x32:
                // 主伺服器當機
                dplayMSG = Text.Get(2061);
                break;
            case 0x33:
                dplayMSG = Text.Get(2061);
                break;
            case 0x34:
                dplayMSG = Text.Get(2061);
                break;
            case 0x65:
                //禁止借屍還魂啟動
                dplayMSG = Text.Get(2053);
                break;
            default:
                //不明原因的斷線
                dplayMSG = Text.Get(2057);
                break;
        }
        // Any open check box is closed first, so the disconnect dialog replaces it instead of
        // stacking on it.
        UIs.CloseUI<UICheckBox>();

        // 預防和平協定遊戲停止
        if (cause == 34 || cause == 35) {
            // Causes 34 (0x22) and 35 (0x23) override whatever the switch picked: the title and
            // message are replaced and the dialog's callback quits the app instead of running the
            // disconnect handling.
            dtitle = Text.Get(2064);
            dplayMSG = Text.Get(2060);
            UIs.OpenUI<UICheckBox>(dtitle, dplayMSG, Text.Get(111), string.Empty, string.Empty, new UICheckBox.CheckCallback(Main.QuitAppCheckCallback));

        } else {
            UIs.OpenUI<UICheckBox>(dtitle, dplayMSG, Text.Get(111), string.Empty, string.Empty, new UICheckBox.CheckCallback(Main.DisconnectCheckCallback));
        }
        // When the role-creation UI is active its camera is hidden, with the same ShowCamera
        // arguments 002_001 uses before entering the game.
        if (UIs.GetUI<UICreateRole>() != null && UIs.GetUI<UICreateRole>().gameObject.activeSelf) {

            CameraController.Inst.ShowCamera(false, 0.01f, 1000f);
        }

        // The battle is stopped on every path that reaches this point.
        BattleManager.Inst.Stop();

    }

    /// <summary>
    /// 001_011	跨日
    /// </summary>
    public void Protocol_001_011(Packet packet) {
        // Missing VIP or level table data for the current role returns before any daily reset
        // runs, so nothing below changes on that day change.
        VipData vipData;
        if (!Singleton<Data>.Inst.vipData.TryGetValue(Singleton<Role>.Inst.roleData.vip, out vipData)) {
            return;
        }
        LVData lvData;

        if (!Singleton<Data>.Inst.lvData.TryGetValue(Singleton<Role>.Inst.roleData.level, out lvData)) {
            return;
        }


        // Activity counters are replaced with a fresh array of 50 zeros instead of being cleared
        // in place.
        Singleton<Role>.Inst.activityTimes = new byte[50];
        Singleton<ActivityRedDot>.Inst.UpActivityRedDot(true);

        if (UIs.GetUI<UIActivity>() != null) {
            UIs.GetUI<UIActivity>().m_IsResetUI = false;
        }

        Singleton<Society>.Inst.IsRestartGuildActivity = true;


        //  跨日重新初始化單日的天使試煉排名資料

        Singleton<MTenshaDanData>.Inst.InitData(false);


        // 更新拼酒

        UIActivity_Pinjiu.m_Data.GetPinJinData();

        // 由於是跨日重新取得商店商品購買紀錄

        Singleton<Mall>.Inst.buyRecords = new BuyRecord().items;

        // VIP商品購買記錄

        Singleton<Mall>.Inst.vipBuyRecords = new VipBuyRecords().items;

        // 為了讓商店的獨立個別購買資料正確，依照全部購買記錄重新計算商店內商品剩餘次數

        Singleton<Mall>.Inst.CollectShop();

        // 跨日需重新請求更新限定商店，否則由於當日曾進入過商店有Cache而不會重新請求
        // 這次針對有跨日的情境強制重新請求商店資料

        Singleton<Mall>.Inst.Send_UISellInfoQuery();

        // 七日狂歡重新計算資訊
        Singleton<SevenDayManager>.Inst.SendSevenDayTotalDataRequest();


        // 更新情報站錄影及這次戰鬥次數為後一天
        Singleton<Role>.Inst.Send_20_060(1);
        // Both index 1 and index 2 are requested again, as at game start in 002_003.
        Singleton<Role>.Inst.Send_20_060(2);

        // Open UIs are refreshed only when visible; a hidden UI is left to update when it is next
        // shown.
        UISociety uiSociety = UIs.GetUI<UISociety>();
        if (uiSociety != null && uiSociety.isVisible) {
            uiSociety.m_GuildBuildUI.UpdateConsumeInfo();
        }

        // 公會活動UI 助貢數量

        UIGuildActivity uiGuildActivity = UIs.GetUI<UIGuildActivity>();
        if (uiGuildActivity != null && uiGuildActivity.isVisible) {
            uiGuildActivity.UpdateSupCount();
        }


        UIFeats uiFeats = UIs.GetUI<UIFeats>();
        if (uiFeats != null && uiFeats.isVisible) {
            // The request on 0x11/0x04 is sent only while the feats UI is visible.
            ClientSocket.Send(0x11, 0x04, true);
        }

        // 若場景上有商店英雄NPC 要判斷是否為折扣日 若為折扣日引呼折扣特效
        if (UIs.Visible<UIMain>() && UIMain.m_SecneNpcList.ContainsKey(EInterFaceKind.商店英雄)) {
            // The shop-hero NPC's model is refreshed only when the main UI is visible and the
            // scene NPC list holds that NPC.
            UIMain.SceneNpcData npcData = UIMain.m_SecneNpcList[EInterFaceKind.商店英雄];
            ModelController modeController = UIMain.m_SecneNpcList[EInterFaceKind.商店英雄].m_ModelController;
            GameObject node = modeController.m_Model;
            Singleton<Warrior>.Inst.DirectPurchaseUpdate();
            // A DirectPurchaseID of 0 skips the model swap and, further down, hides the effect.
            ushort HeroIndex = Singleton<Warrior>.Inst.m_DirectPurchaseID;

            // UINpcData的理由是為了後續修改上後文本文案
            UINpcData uiNPCData = Singleton<Data>.Inst.m_UINpcData[Singleton<Data>.Inst.npcData[modeController.m_RoleController.appearance.npcId].AIID];
            // HUDShow of 0 switches the effect off and any other value switches it on.
            bool efxActiveflag = uiNPCData.HUDShow == 0 ? false : true;
            if (HeroIndex != 0) {
                if (node.GetComponent<MNewRoleManager>() == null) {
                    node.AddComponent<MNewRoleManager>();
                }

                // The NPC's scale is stored as a byte star value here and also used below as a
                // percentage.
                node.GetComponent<MNewRoleManager>().m_RoleStar = (byte)Singleton<Data>.Inst.npcData[modeController.m_RoleController.npcId].scale;
                node.GetComponent<MNewRoleManager>().Init(HeroIndex, EModelKind.Hero, node.transform, 8, 1, false);
                int tempScale = Singleton<Data>.Inst.npcData[modeController.m_RoleController.npcId].scale;
                float heightModify = 1;

                // The HUD height factor comes from the hero's skeleton: 1.2 for Big, 1.05 for Man
                // and 1 for Woman or anything else.
                switch (Singleton<Data>.Inst.m_HeroData[(byte)HeroIndex].AnimatorIndex) {
                    case ESkeleton.Big:
                        heightModify = 1.2f;
                        break;
                    case ESkeleton.Man:
                        heightModify = 1.05f;
                        break;
                    case ESkeleton.Woman:
                        heightModify = 1f;
                        break;
                    default:
                        heightModify = 1;
                        break;
                }

                // The skeleton factor is scaled by the NPC's scale percent; a Big skeleton at
                // scale 120 gives 1.2 * 1.2 = 1.44.
                heightModify *= tempScale / 100f;

                // The HUD anchor sits at the appearance height times that factor; a height of 2
                // with factor 1.44 puts it 2.88 units up.
                modeController.m_RoleController.hudAnchor.transform.localPosition = Vector3.up * (modeController.m_RoleController.appearance.height * heightModify);
                modeController.m_RoleController.appearance.name = Function.GetHeroName(HeroIndex);

            }

            // With no direct-purchase hero, HUDShow is forced to 0 and the effect turned off
            // before the NPC is set.
            if (Singleton<Warrior>.Inst.m_DirectPurchaseID == 0) {
                // 文本要顯示 明日推薦
                uiNPCData.HUDShow = 0;
                efxActiveflag = false;
            }
            // SetSceneNpc gets the effect flag and HUD mode worked out above.
            npcData.SetSceneNpc(efxActiveflag, uiNPCData.HUDShow);
        }

        // 全新一天 把以前的分享成就資料清掉, 重新跑成就流程

        Singleton<Role>.Inst.SpreadData.Clear();
        // After the share data is cleared, the request on 34/1 is sent again, the same request
        // sent on login in 002_003 case 4.
        ClientSocket.Send((byte)34, 1, true);

        // The share button is shown only while MSpreadData's status is Open and stays hidden
        // otherwise.
        if (UIs.GetUI<UIMain>() != null && UIs.GetUI<UIMain>().m_FeaturesBtn.ContainsKey(EFunctionColumns.分享)) {
            UIs.GetUI<UIMain>().m_FeaturesBtn[EFunctionColumns.分享].gameObject.SetActive(Singleton<MSpreadData>.Inst.m_Status == MSpreadData.status.Open ? true : false);
        }


        // The expedition manager's day change runs last.
        Singleton<MExpedition_Manager>.Inst.NextDay();
    }

    /// <summary>
    /// 001_012 每日重置
    /// </summary>
    public void Protocol_001_012(Packet packet) {

        // 清等待訊息佇列, 移除身上的Dammu
        UIMessage uiMessage = UIs.GetUI<UIMessage>();
        // Center messages, top messages and Dammu objects are cleared only if the message UI
        // exists.
        if (uiMessage != null) {
            uiMessage.ClearCenterMsg();
            uiMessage.ClearTopMsg();
            uiMessage.DestroyAllDammu();
        }

        // 經驗書地圖刷新
        Singleton<Role>.Inst.m_CurPuzzleID = 0;

        // 跨日重設 -  5002_010	每日任務資料重置通知
        for (int i = 0; i < Singleton<Mission>.Inst.GetDailyMissionData.Length; i++) {
            // Daily mission slots are set to null; because 002_003 case 4 calls
            // CheckMunberDoShowMessage only for non-null slots, the first mission load after this
            // reset raises no change messages.
            if (Singleton<Mission>.Inst.GetDailyMissionData[i] != null) {
                Singleton<Mission>.Inst.GetDailyMissionData[i] = null;
            }
        }

        // 清空以前的成就控制值

        Singleton<Role>.Inst.SpreadData.Clear();
        // Share data and the mission flag are reset together, so the share flow starts over.
        Singleton<MSpreadData>.Inst.m_FlagsMission = false;

        // 每日關卡討伐次數重置
        Singleton<MExpedition_Manager>.Inst.m_InformationData.MyHeroDataAy.Clear();

        // 每日關卡討伐是否跳過存檔冷卻
        RMSGlobal.m_IsCheckSaveStage = false;
    }

    /// <summary>
    /// 001_016	系統廣播
    /// </summary>
    public void Protocol_001_016(Packet packet) {
        // A table ID greater than 0 means a localized template filled with uint arguments; 0 means
        // the message is sent as a plain string.
        string message = string.Empty;
        uint tableID = packet.Get<uint>(0);
        if (tableID > 0) {
            byte arguments = packet.Get<byte>((byte)0);
            // The argument count is one byte, so at most 255 ids follow; a count of 0 passes an
            // empty array to ParseMailContent.
            uint[] messageIDs = new uint[arguments];
            for (int i = 0; i < messageIDs.Length; i++) {
                messageIDs[i] = packet.Get<uint>(0);
            }
            message = Function.ParseMailContent(Text.Get(tableID), messageIDs);
        } else {
            message = packet.Get<string>(string.Empty);
        }
        UIs.AddCenterMessage(message);
    }

    /// <summary>
    /// 001_018	伺服器導向
    /// </summary>
    public void Protocol_001_018(Packet packet) {
        // The redirect target is built as a single server entry with Id 0 from the address and
        // port in the packet.
        ServerData newServerData = new ServerData();
        newServerData.Id = 0;
        newServerData.address = packet.Get<string>(string.Empty);
        newServerData.port = packet.Get<int>(0);

        // loginKind is set to Login and the check code to 0, so the next login success in 001_001
        // resets Role state instead of keeping it as a reconnect would.
        Singleton<Role>.Inst.loginKind = ELogin.Login;
        Singleton<Role>.Inst.loginCheckCode = 0;

        // The socket is reset before the new entry is added, so the connect uses the server list
        // holding the redirect target.
        MonoSingleton<ClientSocket>.Inst.Reset();
        MonoSingleton<ClientSocket>.Inst.serverList.Add(newServerData);
        MonoSingleton<ClientSocket>.Inst.Connect(true);
    }

    /// <summary>
    /// 001_021	檢查強制更新
    /// </summary>
    public void Protocol_001_021(Packet packet) {
        // Result 1 means no forced update and the handler returns; any other value shows a dialog
        // with the code and the disconnect callback.
        int result = packet.Get<int>(0);
        if (result == 1) {
            return;
        }

        UIs.OpenWaitUI<UICheckBox>(Text.Get(848), "error code : " + result, Text.Get(801), string.Empty, string.Empty, new UICheckBox.CheckCallback(Main.DisconnectCheckCallback));
    }



    /// <summary>
    /// 002_001 角色讀檔, 依主角資訊選出創角或場景主畫面
    /// </summary>
    public void Protocol_002_001(Packet packet) {

        // The same last-account entry and the same loginServerId * 1000 key that 001_001 case 2
        // writes decide the path: a present key starts role creation, and a missing key hides the
        // camera, sets takeTeachFlag and enters the game.
        int settingIndex = Singleton<Setting>.Inst.accounts.Count - 1;

        if (Singleton<Setting>.Inst.accounts[settingIndex].m_IsNoviceLevel.ContainsKey((ushort)(Singleton<Role>.Inst.loginServerId * 1000))) {
            CoroutineMgr.StartCoroutineEx(Main.ToCreateRole());
        } else {
            CameraController.Inst.ShowCamera(false, 0.01f, 1000f);
            Singleton<Setting>.Inst.takeTeachFlag = true;
            CoroutineMgr.StartCoroutineEx(Main.ToGame(EOtherTeamIndex.Non));
        }


    }

    /// <summary>
    /// 002_002 	通知角色創角結果
    /// </summary>
    public void Protocol_002_002(Packet packet) {

        // Result 1 is success and plays the gender particle; 2, 3 and 8 show messages, 4, 6 and 7
        // show nothing, and other values are logged.
        byte result = packet.Get<byte>((byte)0);
        switch (result) {
            case 1:
                UIs.GetUI<UICreateRole>().PlayGenderParticl(false);
                break;
            case 2:
                UIs.AddCenterMessage(Text.Get(2020), false);
                break;
            case 3:
                UIs.AddCenterMessage(Text.Get(2019), false);
                break;
            case 4:
                break;
            case 6:
                break;
            case 7:
                break;
            case 8:
                UIs.AddCenterMessage(Text.Get(2021), false);
                break;
            default:
                D.Log("Role create fail !! Cause " + result);
                break;
        }
        // Every result except 1 brings the camera back to its pre-creation state.
        if (result != 1) {
            // 創角失敗, 鏡頭設定回創角前狀態
            CameraController.Inst.ShowCamera(true, 0.01f, 1000f);
        }

    }

    /// <summary>
    /// 002_003 	遊戲開始讀取
    /// </summary>
    public void Protocol_002_003(Packet packet) {
        // The first byte picks a sub-case; each case below reads the rest of the packet in its own
        // layout and leaves other state alone.
        byte result = packet.Get<byte>((byte)0);
        D.LogWarning("Start Game Result = " + result);
        switch (result) {
            case 0:
                // Result 0 means the game has started: the camera background is set to opaque
                // black and the login UI closed before the lobby switch.
                CameraController.Inst.m_Camera.backgroundColor = new Color32(0, 0, 0, 255);
                UIs.CloseUI<UILogin>();

                // 進天使之塔先QuertTowerInfo，拼出伺服器資料，會更新進階戰場的data
                // Before the lobby opens: on a second login UIMain is loaded and opens at once,
                // and its first drum tip (GetDanTip) must come after this reset.
                Singleton<MTenshaDanData>.Inst.InitData(true);
                
                // 遊戲開始, 若場景狀態是角色登入, 執行切換至場景主畫面
                if (Main.state == EScene.Login || Main.state == EScene.ToLogin) {
                    // The lobby switch only happens from the login screen (ToLobby waits for its
                    // scene to come in). A start-game reply in any other scene just sends the
                    // requests below.
                    CoroutineMgr.StartCoroutineEx(Main.ToLobby());
                }
                // These requests go out whatever the scene is, after any lobby switch has been
                // started.
                ClientSocket.Send((byte)15, 5);
                ClientSocket.Send((byte)15, 6);
                ClientSocket.Send((byte)15, 8);
                ClientSocket.Send(0x2, 45, true); // 取得神秘卷軸資料
                Singleton<Mall>.Inst.SendRefreshSecretShop();// 取得神秘商店商品資料
                ClientSocket.Send(0x2C, 0x01, true);// 取得尋皇者商品資料
                ClientSocket.Send(0x2C, 0x02, true);// 取得尋皇者商品購買記錄

                // 取得七日狂歡和  特典
                Singleton<SevenDayManager>.Inst.SendSevenDayTotalDataRequest();

                // 取得VIP專屬禮包剩餘數量
                Singleton<Item>.Inst.Send_QueryVipInfo();

                // 取得列表
                Singleton<Society>.Inst.SendGetServerGuildList();
                // 取得主動信件列表
                Singleton<Letter>.Inst.SendGetMail(false);

                // 取得集團兵數                
                Singleton<Society>.Inst.m_GatherGroundOfPeople.GetSingMenCount();

                // 更新拼酒
                UIActivity_Pinjiu.m_Data.GetPinJinData();

                // 更新一星五活動英雄背景飄"每日001 Data"
                UIStar_Activities.InitTitle();

                // 清 尚未回應的好友申請
                Singleton<Friends>.Inst.m_RecordApplyRoleID.Clear();

                Singleton<Society>.Inst.GetServerGuildData();

                // 公會助勳
                Singleton<Society>.Inst.Send_GetSupHeroData();

                // 取得運鏢資料
                Singleton<Transport>.Inst.IsReadRecordList = false;

                // Talking Data初始化
                TalkingData.InitRole();


                // 更新情報站錄影及這次戰鬥次數
                Singleton<Role>.Inst.Send_20_060(1);
                // Index 1 and index 2 are both requested, as on day change in 001_011.
                Singleton<Role>.Inst.Send_20_060(2);

                // 百戰請求資料
                Singleton<Twenty>.Inst.SendSteelTodayScore();

                // 換新設備 初次登入後發送Token協議
                MonoSingleton<WLDcGCM>.Inst.SendDeviceTokenToServer();

                // 發送平台資訊
                Singleton<Role>.Inst.SendPlatform();

                // 取得是否要跳轉網路活動資訊
                ClientSocket.Send(0x16, 50);


                // 取得軍團戰巡禮兵預設文字
                Singleton<ExploitsSetting>.Inst.Receive_Login();

                
                break;

            // Name comes before gender in the packet; gender is a byte cast to EGender.
            case 1:
                // 更新角色外觀名稱
                Singleton<Role>.Inst.appearanceData.name = packet.Get<string>(string.Empty);
                Singleton<Role>.Inst.appearanceData.gender = (EGender)packet.Get<byte>((byte)0);


                break;

            case 2:

                // 更新角色資料
                Singleton<Role>.Inst.roleData = packet.Get<RoleData>(Singleton<Role>.Inst.roleData);
                // Restore times are serverDateTime plus the seconds the server sends; with
                // serverDateTime at 12:00:05 and 600 seconds the restore time is 12:10:05.
                Singleton<Role>.Inst.physicalRestoreTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(Singleton<Role>.Inst.roleData.physicalRestoreTime);
                Singleton<Role>.Inst.energyRestoreTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(Singleton<Role>.Inst.roleData.energyRestoreTime);

                break;

            case 4:
                
                D.Log("進來了!!!2-3-4");
                // 更新每日任務資料
                Singleton<Mission>.Inst.m_TF = true;

                Singleton<Mission>.Inst.SetSpecialMission = packet.Get<SpecialMission>(new SpecialMission());
                // One DailyMission is read for each slot in GetDailyMissionData, so the number of
                // records read equals the array length and slots are numbered from 1.
                for (int i = 0; i < Singleton<Mission>.Inst.GetDailyMissionData.Length; i++) {
                    Mission.DailyMissionData data = new Mission.DailyMissionData();
                    data.index = (ushort)(i + 1);
                    data.DailyMission = packet.Get<DailyMission>(new DailyMission());
                    // m_TF is set true just above, so only the null check matters; slots already
                    // filled compare old and new data before being overwritten.
                    if (Singleton<Mission>.Inst.m_TF && ( Singleton<Mission>.Inst.GetDailyMissionData[i]) != null )
                    {
                        Singleton<Mission>.Inst.CheckMunberDoShowMessage(data);
                    }

                    // Each slot gets a new DailyMissionData, so earlier references to a slot's
                    // data are not updated.
                    Singleton<Mission>.Inst.GetDailyMissionData[i] = data;
                }
                // The refresh count, complete count and score follow all mission records, in that
                // order.
                Singleton<Mission>.Inst.SetRefreshCount = packet.Get<byte>((byte)0);
                Singleton<Mission>.Inst.SetCompleteCount = packet.Get<byte>((byte)0);
                Singleton<Mission>.Inst.SetScore = packet.Get<ushort>(0);
                D.Log("Server 傳來的總積分 = " + Singleton<Mission>.Inst.GetScore);

                // The mission UI is redrawn only when it exists and is visible.
                if (UIs.GetUI<UIMission>() != null && UIs.Visible<UIMission>()) {

                    UIs.GetUI<UIMission>().UpUIMissionData();
                }
                // 登入時 讀取成就
                ClientSocket.Send((byte)34, 1, true);

                break;

            case 5:
                break;
            case 11:
                // 角色每日挑戰關卡已挑戰次數                
                break;
            case 15:
                // 城鎮GuideEND1~4
                Singleton<Role>.Inst.towns.Clear();
                // Towns are cleared first and then set with 1-based indexes, so a count of 0
                // leaves no towns.
                byte count = packet.Get<byte>((byte)0);

                for (byte i = 0; i < count; i++) {
                    Singleton<Role>.Inst.SetTown((byte)(i + 1), packet.Get<byte>((byte)0));
                }
                break;
            case 20:
                // 角色物品

                Singleton<Bag>.Inst.Reset();
                // The bag limit comes before the bag count, and the maximum limit follows the last
                // item.
                Singleton<Bag>.Inst.bagLimit = packet.Get<ushort>(0);
                byte bagCount = packet.Get<byte>((byte)0);

                // Bags are numbered from 1; each bag starts with a byte count of the entries that
                // follow it.
                for (int i = 0; i < bagCount; i++) {
                    byte arrangementStatus = packet.Get<byte>((byte)0);


                    for (int j = 0; j < arrangementStatus; j++) {
                        // C# evaluates arguments left to right, so the byte is read before the
                        // ItemSaveData record, which is the order in the packet.
                        Singleton<Bag>.Inst.AddBagItem((byte)(i + 1), packet.Get<byte>((byte)0), packet.Get<ItemSaveData>(new ItemSaveData()));
                    }
                }
                Singleton<Bag>.Inst.bagLimitMax = packet.Get<ushort>(0);

                // Sorting runs once after every item is added.
                Singleton<Bag>.Inst.SortBag();

                // 角色背包資料讀取完成


                // 滿足不再 RCV 背包道具 及 佇列空值範圍
                if(UIs.GetUI<UIBag>() != null && !UIs.Visible<UIBag>())
                {
                    // A hidden bag UI is marked for re-initialization so it rebuilds from the new
                    // contents when opened.
                    UIs.GetUI<UIBag>().m_IsNeedInit = true;
                }
                Singleton<RookieGuideMgr>.Inst.IsRcvBagItem = true;
                break;
            case 21:
                // 交易所封鎖清單， 只有刷新一開始會開始傳
                Singleton<Mall>.Inst.Protocol_RecBlackInfo(packet);

                break;
            case 22:
                // 角色武將

                Singleton<Warrior>.Inst.warriors.Clear();
                Singleton<Warrior>.Inst.warriorFightPoint.Clear();
                // The lists are cleared first; each warrior is a pair of records, data then bag
                // data, both keyed by npcId.
                ushort warriorCount = packet.Get<ushort>(0);

                for (int i = 0; i < warriorCount; i++) {
                    WarriorSaveData warriorData = packet.Get<WarriorSaveData>();
                    WarriorSaveBagData warriorBagData = packet.Get<WarriorSaveBagData>();

                    Singleton<Warrior>.Inst.AddWarrior(warriorData.npcId, warriorData);
                    Singleton<Warrior>.Inst.AddWarriorBag(warriorData.npcId, warriorBagData);
                }

                break;
            case 23:
                // 角色武將零錢 -- 改以最末筆不為0來避免武藝跳升問題
                Singleton<Warrior>.Inst.ResetWarriorCoin();
                // Coins are reset first; the last argument is true only for the final entry, so
                // with a count of 3 the flags are false, false, true, and a count of 0 only
                // resets.
                ushort coinCount = packet.Get<ushort>(0);

                for (int i = 0; i < coinCount; i++) {
                    // Both ushort values are read left to right into the first and second
                    // parameters.
                    Singleton<Warrior>.Inst.SetWarriorCoin(packet.Get<ushort>(0), packet.Get<ushort>(0), false, i + 1 == coinCount);
                }
                break;
            case 24:
                // 角色武將隊伍配置
                Singleton<Warrior>.Inst.SetWLDeploy(packet.Get<DeploySaveData>());

                break;
            case 28:
                // 黑市商店
                Singleton<Mall>.Inst.Protocol_RecBlackGoods(packet);

                break;
            case 29:
                // 交易記錄
                Singleton<Mall>.Inst.Protocol_RecBuyRecords(packet);
                break;
            case 31:
                // 公會職位
                Singleton<Society>.Inst.SetPlayerGuildInfo(packet);
                break;
            case 38:
                Singleton<Bag>.Inst.Init_IndianaShardData(packet);
                break;
            case 43:
                // The member count is one byte; each member is built from two bytes read in order.
                byte updataCnt = packet.Get<byte>((byte)0);
                GiveOtherMoneyData.GiveOtherMonetyMen[] newGiveOtherMoneyMemberList = new GiveOtherMoneyData.GiveOtherMonetyMen[updataCnt];
                byte[] active = new byte[updataCnt];
                for (int tt = 0; tt < updataCnt; tt++)
                {
                    newGiveOtherMoneyMemberList[tt] = new GiveOtherMoneyData.GiveOtherMonetyMen(packet.Get<byte>((byte)0), packet.Get<byte>((byte)0)); 
                }
                // The gift count comes after all member records.
                byte giftCount = packet.Get<byte>((byte)0);

                //年三月日時分秒
                byte year = packet.Get<byte>((byte)0);
                byte month = packet.Get<byte>((byte)0);
                byte date = packet.Get<byte>((byte)0);
                byte hour = packet.Get<byte>((byte)0);
                byte minute = packet.Get<byte>((byte)0);
                byte second = packet.Get<byte>((byte)0);
                DateTime newestUpdataTime;
                
                // The year byte is an offset from 2000; a year of 0 means no timestamp, and the
                // time is set to one day before serverDateTime.
                if(year == 0)
                {
                    newestUpdataTime = Singleton<Role>.Inst.serverDateTime.AddDays(-1);
                }
                else
                {
                    // Bytes outside the valid month, day or time ranges make the DateTime
                    // constructor throw ArgumentOutOfRangeException.
                    newestUpdataTime = new DateTime(2000 + year, month, date, hour, minute, second);
                }


                Singleton<Society>.Inst.m_GiveOtherMoney.Init(newGiveOtherMoneyMemberList, giftCount, newestUpdataTime);


                break;
            case 44:
                // 師徒資料
                uint characterID = packet.Get<uint>(0);
                string name = packet.Get<string>(string.Empty);
                byte lv = packet.Get<byte>((byte)0);
                byte vip = packet.Get<byte>((byte)0);

                //年三月日時分秒
                year = packet.Get<byte>((byte)0);
                // These variables were declared in case 43 and share the switch block's scope, so
                // case 44 assigns them without declaring them again.
                month = packet.Get<byte>((byte)0);
                date = packet.Get<byte>((byte)0);
                hour = packet.Get<byte>((byte)0);
                minute = packet.Get<byte>((byte)0);
                second = packet.Get<byte>((byte)0);

                DateTime dateTime;
                // The year byte is handled as in case 43: 0 gives one day before serverDateTime,
                // otherwise 2000 plus the byte.
                if (year == 0)
                {
                    dateTime = Singleton<Role>.Inst.serverDateTime.AddDays(-1);
                }
                else
                {
                    dateTime = new DateTime(2000 + year, month, date, hour, minute, second);
                }

                // The master and status bytes follow the timestamp.
                byte master = packet.Get<byte>((byte)0);
                byte status = packet.Get<byte>((byte)0);

                Singleton<Society>.Inst.m_MasterTeachMe.Init(characterID, name, lv, vip, dateTime, master, status);
                break;
            case 45:
                // The six previous scroll levels are copied before the new ones overwrite them, so
                // raised levels can be found below.
                byte[] lastSkillScroll = new byte[6];
                for (int r = 0; r < lastSkillScroll.Length; r++)
                {
                    byte lastLevel = Singleton<Role>.Inst.m_MysteryScrollLevel[r];
                    lastSkillScroll[r] = lastLevel;
                }


                for (int i = 0; i < 6; i++)
                {
                    Singleton<Role>.Inst.m_MysteryScrollLevel[i] = packet.Get<byte>((byte)0);
                }

                // Two point bytes and three active bytes follow the six levels.
                Singleton<Role>.Inst.m_MysteryScrollPoint[0] = packet.Get<byte>((byte)0);
                Singleton<Role>.Inst.m_MysteryScrollPoint[1] = packet.Get<byte>((byte)0);
                for (int i = 0; i < 3; i++)
                {
                    Singleton<Role>.Inst.m_MysteryScrollActive[i] = packet.Get<byte>((byte)0);
                }

                // 刷新神秘卷軸強化點 紅點
                Singleton<RedDotController>.Inst.SendMessage(ERedDotInfo.MysteryScrollPoint);

                // A message is shown only while the scroll UI is visible, and only for series
                // whose level went up.
                if (UIs.Visible<UIMysteryScroll>())
                {
                    for (int i = 0; i < lastSkillScroll.Length; i++)
                    {
                        if (lastSkillScroll[i] < Singleton<Role>.Inst.m_MysteryScrollLevel[i])
                        {
                            byte newLevel = Singleton<Role>.Inst.m_MysteryScrollLevel[i];

                            // newLevel is greater than a byte value, so it is at least 1 and
                            // newLevel - 1 is a valid zero-based index into the series' skill
                            // list.
                            SkillData skillData = UIs.GetUI<UIMysteryScroll>().m_SkillData_AllSeries[i][newLevel - 1];

                            UIs.AddCenterMessage(string.Format(Text.Get(21014), Text.Get(skillData.name)));
                        }
                    }
                }

                break;

            case 50:
                //讀取活動
                Singleton<Role>.Inst.m_RDBFlagS = packet.Get<RDBFlagS>(Singleton<Role>.Inst.m_RDBFlagS);


                // The event dictionary is rebuilt from entries with a non-zero event ID; a
                // repeated event ID makes Dictionary.Add throw.
                Singleton<Role>.Inst.m_DicActionFlag.Clear();
                for (int k = 0; k < Singleton<Role>.Inst.m_RDBFlagS.m_FlagRDBFlagTmpTypeArray.Length; k++)
                {
                    if (Singleton<Role>.Inst.m_RDBFlagS.m_FlagRDBFlagTmpTypeArray[k].m_EventID != 0)
                    {
                        Singleton<Role>.Inst.m_DicActionFlag.Add(Singleton<Role>.Inst.m_RDBFlagS.m_FlagRDBFlagTmpTypeArray[k].m_EventID,
                            Singleton<Role>.Inst.m_RDBFlagS.m_FlagRDBFlagTmpTypeArray[k].m_EventStatus);
                    }
                }

                // Rookie lesson and mission caches are rebuilt from the new flags.
                Singleton<RookieGuideMgr>.Inst.RefreshLessonCacheArrays();

                Singleton<RookieMissionMgr>.Inst.RefrreshMissionCacheArrays();
                break;

            case 51:
                // 接收 單一flag 改變

                ushort flagKey = packet.Get<ushort>(0);
                uint eventStatus = packet.Get<uint>(0);
                // Keys up to 3000 are bit flags stored in the byte array (set when the status is
                // above 0), and keys above 3000 are event statuses stored in the dictionary.
                if (flagKey <= 3000)
                {
                    // 這些是Flag, 不是任務
                    Function.SetFlag(Singleton<Role>.Inst.m_RDBFlagS.m_FlagsByteArray, flagKey, eventStatus > 0 ? true : false);
                    if (Singleton<RookieGuideMgr>.Inst.IsInLesson)
                    {
                        Singleton<RookieGuideMgr>.Inst.RcvFlagChage(flagKey);
                    }
                }
                else
                {
                    // The status value is passed as it arrives, without being turned into true or
                    // false.
                    Function.SetFlag(Singleton<Role>.Inst.m_DicActionFlag, flagKey, eventStatus);
                }

                break;

            case 60:
                // Flag 10000 ~ 11200 
                // 次數

                ushort Index_Count_ = packet.Get<ushort>(0);

                // Each entry is a ushort id and a byte count; ids outside the array are still read
                // and then ignored, so the following entries stay in order.
                for (int i = 0; i < Index_Count_; i++)
                {
                    ushort E_id = packet.Get<ushort>(0);
                    byte resetCount = packet.Get<byte>(0);

                    if (E_id < Singleton<Role>.Inst.m_Flags_PuzzleResetCountAy.Length)
                    {
                        Singleton<Role>.Inst.m_Flags_PuzzleResetCountAy[E_id] = resetCount;
                    }
                }
                break;

            case 61:
                break;
            case 62:
                // 紀錄目前出現的世界地圖事件清單
                Packet packet2 = new Packet();
                // WorldMap gets a new Packet filled from this one, not this packet object.
                packet2.Add(packet, packet.Length);
                Singleton<WorldMap>.Inst.ReceiveProtocol_RandomEventInfo(packet2);
                break;
            case 63:

                Singleton<Transport>.Inst.GetTransportData(packet);
                break;
            case 64:
                Singleton<SaleManager>.Inst.SetSaleData(packet);
                break;
            case 65:
                Singleton<Transport>.Inst.GetRobberyData(packet);
                break;
            case 66:
                Singleton<Transport>.Inst.UpdateIsRobbery(packet);
                break;
            case 67:
                // 遠征
                Singleton<MExpedition_Manager>.Inst.ReceiveServerSocket(2, (byte)ELogin.Update, packet, new byte[] { 0x43 });
                break;
            case 68:
                Singleton<ScoreRank>.Inst.ProtocolBack_002_003_68(packet);
                break;
            // 軍團戰
            case 69:
                Singleton<MRealPVPManage>.Inst.ReceiveServerSocket(2,3,packet, new byte[] { 0x45});
                break;

        }


    }

    /// <summary>
    /// 002_004	角色更名回覆
    /// </summary>
    public void Protocol_002_004(Packet packet) {

        byte result = packet.Get<byte>((byte)0);
        switch (result) {
            case 1:
                // 成功
                UICreateRole uiCreateRole = UIs.GetUI<UICreateRole>();
                // Renaming succeeded, so a visible role-creation UI goes on to send the creation
                // request; the success message shows either way.
                if (uiCreateRole && uiCreateRole.isVisible) {
                    uiCreateRole.SendCreatRole();
                }
                UIs.AddCenterMessage(Text.Get(2023), false);
                break;
            case 2:
                UIs.AddCenterMessage(Text.Get(2020), false);
                break;
            case 3:
                UIs.AddCenterMessage(Text.Get(2019), false);
                break;
            case 4:
                UIs.AddCenterMessage(Text.Get(2021), false);
                break;
            default:
                D.Log("Role name create fail !! Cause " + result);
                break;
        }
    }

    /// <summary>
    /// 002_006	禮券送出數量         
    /// </summary>
    public void Protocol_002_006(Packet packet) {
        // The gift voucher count sent by the server is stored as one byte.
        Singleton<Social>.Inst.sendGiftCount = packet.Get<byte>((byte)0);
    }
}
