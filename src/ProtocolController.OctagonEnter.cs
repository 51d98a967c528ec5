
public partial class ProtocolController {
    //////進入戰鬥回應
    public void Protocol_033_001(Packet iPacket) {
        // UIBloody_Octagon's enemy info system parses the enter-battle result.
        UIs.GetUI<UIBloody_Octagon>().m_EnemyInfoSystem.ReceiveProtocol_EnterBattleResult(iPacket);
    }
}
