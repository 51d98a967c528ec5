
public partial class ProtocolController {
    /// <summary>
    /// 封包通知進入信件訊息
    /// </summary>
    public void Protocol_030_001(Packet packet) {
        D.Log("Re Protocol_030_001");

        // After the log, Letter parses the whole packet as the mail list.
        Singleton<Letter>.Inst.SetMail(packet);
    }
}
