
public partial class ProtocolController {
    public void Protocol_031_005(Packet packet) {
        // The mall parses the whole packet as PVP shop goods.
        Singleton<Mall>.Inst.Protocol_RecPVPGoods(packet);
        D.Log("Re Protocol_031_005 (競技場-競技商店資訊回應)");
    }
}
