
public partial class ProtocolController {
    //////攻擊回應
    public void Protocol_033_002(Packet iPacket) {
        // The whole packet goes to UIExploits, not to UIBloody_Octagon.
        UIs.GetUI<UIExploits>().ReceiveProtocol_AttackResult(iPacket);
    }
}
