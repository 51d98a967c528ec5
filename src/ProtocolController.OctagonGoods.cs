
public partial class ProtocolController {
    //////回應獲得商店商品
    public void Protocol_033_006(Packet iPacket) {
        // The mall parses the whole packet as world boss shop goods.
        Singleton<Mall>.Inst.Protocol_ReceiveWorldBossGoods(iPacket);
    }
}
