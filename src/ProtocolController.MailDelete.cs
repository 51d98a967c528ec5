
public partial class ProtocolController {
    /// <summary>
    /// 刪除信件回應
    /// </summary>
    public void Protocol_030_003(Packet packet) {
        // Shares GetChangeStateProtocol with Protocol_030_002; false here, true there.
        Singleton<Letter>.Inst.GetChangeStateProtocol(packet, false);
    }
}
