
public partial class ProtocolController {
    //========[ 後台推播-有新戰報 ]========
    public void Protocol_031_008(Packet packet) {
        // The flag is set even when the hall is closed, so the new-report state is kept.
        Singleton<CArenaData>.Inst.m_IsFireReddot = true;
        // Only a visible hall shows the red dot at once.
        if ((UIs.GetUI<UIArena_Hall>() != null) && UIs.Visible<UIArena_Hall>()) {
            UIs.GetUI<UIArena_Hall>().FireRedDot(true);
            D.Log("開戰報紅點");
        }
        D.Log("Re Protocol_031_008 (競技場-有新戰報)");
    }
}
