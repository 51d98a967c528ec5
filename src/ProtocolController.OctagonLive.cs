
public partial class ProtocolController {
    //////即時戰況資訊
    public void Protocol_033_004(Packet iPacket) {
        // UIBloody_Octagon itself, not a subsystem, parses the live battle data.
        UIs.GetUI<UIBloody_Octagon>().ReceiveProtocol_BattleLiveData(iPacket);
    }
}
