
public partial class ProtocolController {
    //////世界BOSS整合
    public void Protocol_033_009(Packet iPacket) {
        // ExploitsSetting parses the team info whatever the UI state.
        Singleton<ExploitsSetting>.Inst.ReceiveProtocol_TeamInfo(iPacket);
    }
}
