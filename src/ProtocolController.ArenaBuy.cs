/*
 * Handles the arena reply to a refill, cooldown-clear or opponent-change request. The first byte
 * picks the kind, and a later byte carries the result, where 1 is success and 2 is failure.
 * Success refreshes UIArena. Failure only logs, except a failed opponent change also shows a
 * center message. Unknown kinds or result values fall through to the closing log.
 */
using System;

public partial class ProtocolController {
    public void Protocol_031_003(Packet packet) {
        Byte _OK = packet.Get<Byte>((Byte)0);
        switch (_OK) {
            //===== Kind = 1 - 補滿次數 =====
            case 1: {
                    // Kind 1 carries two bytes, and the success flag is the second of them.
                    Byte _Reset = packet.Get<Byte>((Byte)0);
                    Byte _Check_Success = packet.Get<Byte>((Byte)0);
                    if (_Check_Success == 1) {
                        // Unlike kinds 2 and 3, this refresh runs whenever UIArena exists, even
                        // when it is not visible.
                        if (UIs.GetUI<UIArena>() != null) {
                            UIs.GetUI<UIArena>().TimeUPResetEffect();
                            UIs.GetUI<UIArena>().ResetArenaTImes();
                        }
                        D.Log("補滿次數 成功");
                    }
                    else if (_Check_Success == 2) {
                        D.Log("補滿次數 失敗");
                    }
                    break;
                }

            //===== Kind = 2 - 消除CD =====
            case 2: {
                    Byte _ClearCDTime = packet.Get<Byte>((Byte)0);
                    if (_ClearCDTime == 1) {
                        // The UI must both exist and be visible before the effect and the info
                        // refresh run.
                        if ((UIs.GetUI<UIArena>() != null) && UIs.Visible<UIArena>()) {
                            UIs.GetUI<UIArena>().TimeUPResetEffect();
                            UIs.GetUI<UIArena>().NewInfoData();
                        }
                        D.Log("消除CD 成功");
                    }
                    else if (_ClearCDTime == 2) {
                        D.Log("消除CD 失敗");
                    }
                    break;
                }

            //===== Kind = 3 - 更換對手 =====
            case 3: {
                    Byte _ChangeEnemy = packet.Get<Byte>((Byte)0);
                    if (_ChangeEnemy == 1) {
                        if ((UIs.GetUI<UIArena>() != null) && UIs.Visible<UIArena>()) {
                            UIs.GetUI<UIArena>().ChangeEnemyEffect();
                            UIs.GetUI<UIArena>().CloseEnemyObj(false);
                            // NewEnemyData runs after CloseEnemyObj(false), and NewInfoData then
                            // reloads the challenge count.
                            UIs.GetUI<UIArena>().NewEnemyData();
                            UIs.GetUI<UIArena>().NewInfoData();//取最新挑戰次數
                        }
                        D.Log("更換對手 成功");
                    }
                    else if (_ChangeEnemy == 2) {
                        // Shows localized text 700176 as a center message; no other failure in
                        // this method shows the player anything.
                        UIs.AddCenterMessage(Text.Get(700176),false);
                        D.Log("更換對手 失敗");
                    }
                    break;
                }
        }
        // Runs for every kind, including kinds the switch does not handle.
        D.Log("Re Protocol_031_003 (競技場-介消回應)");
    }
}
