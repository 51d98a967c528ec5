
public partial class ProtocolController {
    /// <summary>
    /// 更新信件狀態回應
    /// </summary>
    public void Protocol_030_002(Packet packet) {
        // Same handler as Protocol_030_003, called with true instead of false.
        Singleton<Letter>.Inst.GetChangeStateProtocol(packet, true);
    }
}
