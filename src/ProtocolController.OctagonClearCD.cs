
public partial class ProtocolController {
    //////清除CD
    public void Protocol_033_007(Packet iPacket) {
        // UIBloody_Octagon's enemy info system parses the clear-cooldown result.
        UIs.GetUI<UIBloody_Octagon>().m_EnemyInfoSystem.ReceiveProtocol_ClearCDResult(iPacket);
    }
}
