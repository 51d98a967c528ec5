/*
 * Handles the record chapter reply. On result 1 it reads a squad number and refreshes a visible
 * UIRecord according to its current state. On result 2 it shows center message 2322.
 */
using System;

public partial class ProtocolController {
    public void Protocol_032_002(Packet packet) {
        Byte _ok = packet.Get<Byte>((Byte)(0));
        {
            switch (_ok) {
                case 1: {
                        UInt16 _squadNum = packet.Get<UInt16>((UInt16)(0));
                        if (UIs.Visible<UIRecord>()) {
                            // Scroll state calls EnterScroll and InsideUI state calls
                            // SetInsideData; m_NowState is read again for the second check.
                            if (UIs.GetUI<UIRecord>().m_NowState == UIRecord.RecordState.Scroll) {
                                UIs.GetUI<UIRecord>().EnterScroll();
                            }
                            if (UIs.GetUI<UIRecord>().m_NowState == UIRecord.RecordState.InsideUI) {
                                UIs.GetUI<UIRecord>().SetInsideData();
                            }
                        }
                        break;
                    }
                case 2: {
                        UIs.AddCenterMessage(Text.Get(2322),false);
                        break;
                    }
            }
        }
    }
}
