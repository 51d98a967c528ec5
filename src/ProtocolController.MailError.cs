
public partial class ProtocolController {
    /// <summary>
    /// 錯誤訊息回應
    /// </summary>
    public void Protocol_030_255(Packet packet) {
        // Only logs; the packet's contents are not read.
        D.Log("RE Protocol_030_255");
    }
}
