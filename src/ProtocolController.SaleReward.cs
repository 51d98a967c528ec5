
public partial class ProtocolController {
    public void Protocol_035_001(Packet iPacket) {
        // SaleManager parses the whole packet as the reward reply.
        Singleton<SaleManager>.Inst.ReceiveGetReward(iPacket);
    }
}
