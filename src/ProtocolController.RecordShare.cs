/*
 * Reads the result byte, but runs FirstTimeShareCheck on any existing UIRecord whatever the value.
 */
using System;

public partial class ProtocolController {
    public void Protocol_032_001(Packet packet) {
        Byte _result = packet.Get<Byte>((Byte)(0));
        {
            if (UIs.GetUI<UIRecord>() != null) {
                UIs.GetUI<UIRecord>().FirstTimeShareCheck();
            }
        }
    }
}
