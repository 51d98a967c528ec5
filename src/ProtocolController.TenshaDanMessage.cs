/*
 * Stores an incoming message as a name-tagged line, unless it comes from the player's own name or
 * the list already holds 200.
 */
using System;

public partial class ProtocolController {
    public void Protocol_022_026(Packet packet) {
        String _Name = packet.Get<String>(String.Empty);
        String _Msg = packet.Get<String>(String.Empty);

        if (_Name != Singleton<Role>.Inst.appearanceData.name && Singleton<MTenshaDanData>.Inst.m_ListSaveDanme.Count < 200) {
            Singleton<MTenshaDanData>.Inst.m_ListSaveDanme.Add(string.Format("[FFAF60]{0}[-]:{1}", _Name, _Msg));
        }
        // Resets to 1.5 for every message, including skipped ones.
        Singleton<MTenshaDanData>.Inst.m_BoradTime = 1.5f;
    }
}
