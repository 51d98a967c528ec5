/*
 * Shows the remaining settlement time as a center message, picking text 38224 or 38223 by size.
 */
using System;
using UnityEngine;

public partial class ProtocolController {
    //========[ 剩餘結算時間 ]========
    public void Protocol_023_011(Packet packet) {
        UInt32 _remianTime = packet.Get<UInt32>(0);
        // Up to 60 the value is shown as it is; above that, integer division by 60 turns 150 into
        // 2.
        if (_remianTime <= 60) {
            UIs.AddCenterMessage(string.Format(Text.Get(38224), _remianTime),false);
        }
        else {
            UIs.AddCenterMessage(string.Format(Text.Get(38223), _remianTime / 60),false);
        }
    }
}
