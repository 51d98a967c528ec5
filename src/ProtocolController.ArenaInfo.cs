/*
 * Handles the ranking reply, whose second byte picks the target. Kind 1 goes to UIArena_Pool. Kind
 * 2 is stored in CArenaData with the page byte and may refresh UIArena.
 */
using System;
using UnityEngine;

public partial class ProtocolController {
    public void Protocol_031_006(Packet packet) {
        Byte _Page = packet.Get<Byte>((Byte)0);
        Byte _Kind = packet.Get<Byte>((Byte)0);
        switch (_Kind) {
            //========[ 開啟競技榜的 回應封包 ]========
            case 1: {
                    // Kind 1 ignores the page byte, and the packet is dropped when UIArena_Pool is
                    // not available.
                    if (UIs.GetUI<UIArena_Pool>()) {
                        UIs.GetUI<UIArena_Pool>().ProtocolBack_31_006(packet);
                    }
                    break;
                }
            //========[ 一般競技場的 回應封包 ]========
            case 2: {
                    Singleton<CArenaData>.Inst.ProtocolBack_31_006(packet, _Page);
                    // A visible UIArena_Hall takes precedence and nothing more is done; UIArena's
                    // TeamSet runs only when the hall is not visible.
                    if ((UIs.GetUI<UIArena_Hall>() != null) && UIs.Visible<UIArena_Hall>()) {

                    }
                    else if ((UIs.GetUI<UIArena>() != null) && UIs.Visible<UIArena>()) {
                        UIs.GetUI<UIArena>().TeamSet();
                    }
                    break;
                }
        }
        D.Log("Re Protocol_031_006 (競技場-取得排名資訊回應)");
    }
}
