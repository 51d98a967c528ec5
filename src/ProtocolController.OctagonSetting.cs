
public partial class ProtocolController {
    //////世界BOSS設定回應
    public void Protocol_033_003(Packet iPacket) {
        // While m_IsLoginBossNotice is set, ExploitsSetting reads the packet as a login message.
        // Otherwise the packet goes to UIBloody_Octagon if one exists, and is dropped if not.
        if (Singleton<ExploitsSetting>.Inst.m_IsLoginBossNotice) {
            Singleton<ExploitsSetting>.Inst.ReceiveProtocol_CheckLoginMsg(iPacket);
        }
        else if (!Singleton<ExploitsSetting>.Inst.m_IsLoginBossNotice && UIs.GetUI<UIBloody_Octagon>() != null) {
            UIs.GetUI<UIBloody_Octagon>().ReceiveProtocol_OtherSettingResult(iPacket);
        }
    }
}
