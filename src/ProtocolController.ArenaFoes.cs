/*
 * Handles the opponent data reply. On result 1, CArenaData parses the rest using the sub-state
 * byte, and a visible UIArena reloads its enemy view.
 */
using System;
using UnityEngine;

public partial class ProtocolController {
    public void Protocol_031_004(Packet packet) {
        //以對手理論資料抓取
        Byte _Result = packet.Get<Byte>((Byte)0);
        // Read before the switch, so this byte is consumed whatever the result.
        Byte _SubState = packet.Get<Byte>((Byte)0);
        switch (_Result) {
            //===== Result = 1 - 成功 =====
            case 1: {
                    Singleton<CArenaData>.Inst.ProtocolBack_31_004(packet, _SubState);
                    if ((UIs.GetUI<UIArena>() != null) && UIs.Visible<UIArena>()) {
                        UIs.GetUI<UIArena>().IntoEnemyData();
                    }
                    D.Log("成功");
                    break;
                }
            //===== Result = 2 - 失敗 =====
            case 2: {
                    D.Log("失敗");
                    break;
                }
        }
        D.Log("Re Protocol_031_004 (競技場-取得對手資訊回應)");
    }
}
