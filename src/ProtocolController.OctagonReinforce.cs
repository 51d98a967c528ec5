
public partial class ProtocolController {
    //////請求增援通知
    public void Protocol_033_008(Packet iPacket) {
        // UIBloody_Octagon's enemy info system parses the reinforcement notice.
        UIs.GetUI<UIBloody_Octagon>().m_EnemyInfoSystem.ReceiveProtocol_EnemyReinforceNotice(iPacket);
    }
}
