/*
 * Freezes the camera first, then hands the result byte and the rest of the packet to CArenaData.
 */
using System;

public partial class ProtocolController {
    public void Protocol_031_002(Packet packet) {
        Singleton<Stage>.Inst.FreezeCamera();
        Byte _result = packet.Get<Byte>((Byte)0);
        Singleton<CArenaData>.Inst.ProtocolBack_31_002(packet, _result);
        D.Log("Re Protocol_031_002 (競技場-戰鬥結果回應)");
    }
}
