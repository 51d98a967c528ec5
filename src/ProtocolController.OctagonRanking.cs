
public partial class ProtocolController {
    //////取得排名
    public void Protocol_033_005(Packet iPacket) {
        // UIBloody_Octagon's ranking system parses the whole packet.
        UIs.GetUI<UIBloody_Octagon>().m_RankingSystem.ReceiveProtocol_RankingData(iPacket);
    }
}
