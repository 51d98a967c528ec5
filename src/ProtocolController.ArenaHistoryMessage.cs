
public partial class ProtocolController {
    public void Protocol_031_009(Packet packet) {
        // Only logs; the packet's contents are never read.
        D.Log("Re Protocol_031_009 (競技場-送戰報留言回應)");
    }
}
