/*
 * Handles click-target state updates. For kind 1, a visible UIClickAddOne gets two UInt32 values,
 * read left to right as the arguments of UpdateAction.
 */
using System;
using UnityEngine;

public partial class ProtocolController {
    /// <summary>
    /// 單擊目標狀態回應
    /// </summary>
    public void Protocol_022_042(Packet iPacket) {
        Byte Kind = iPacket.Get<Byte>((Byte)0);
        switch (Kind) {
            //===== Kind = 1 - 開始遊戲流程 =====
            case 1: {
                    // When the UI is hidden, the two values are left unread.
                    if (UIs.Visible<UIClickAddOne>()) {
                        UIClickAddOne _UIClickAddOne = UIs.GetUI<UIClickAddOne>();
                        _UIClickAddOne.UpdateAction(iPacket.Get<UInt32>(0), iPacket.Get<UInt32>(0));
                    }
                    break;
                }
        }
    }
}
