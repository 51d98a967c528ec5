
public partial class ProtocolController {
    /// <summary>
    /// 新信件通知
    /// </summary>
    public void Protocol_030_004(Packet packet) {
        UIMain uiMain = UIs.GetUI<UIMain>();
        // The packet is not read; the red dot appears only while UIMain exists and is visible.
        if (uiMain != null && uiMain.isVisible) {
            uiMain.OpenMailRedDot();
        }
    }
}
