
public partial class ProtocolController {
    public void Protocol_031_007(Packet packet) {
        // CArenaData parses the whole packet as the battle report list.
        Singleton<CArenaData>.Inst.ProtocolBack_31_007(packet);
        D.Log("Re Protocol_031_007 (競技場-取得戰報回應)");
    }
}
