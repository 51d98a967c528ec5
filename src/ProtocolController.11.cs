using System;

public partial class ProtocolController {
    public void Protocol_022_050(Packet packet) {
        Boolean isValid = packet.Get<Byte>((Byte)0) == 1;
        // An invalid reply is applied only while the server controls the draw.
        if (isValid || (!isValid && Singleton<GashaponMgr>.Inst.IsServerControl)) {
            Byte Total = packet.Get<Byte>((Byte)0);
            for (Byte i = 0; i < Total; ++i) {
                UInt16 ItemID = packet.Get<UInt16>((UInt16)0);
                GashaponItemDataType data;
                // The key is cast to a byte, so ids above 255 wrap. If the key is missing, its
                // three fields are not read and the packet falls out of step.
                if (Singleton<Data>.Inst.m_GashaponItemData.TryGetValue((Byte)ItemID, out data)) {
                    data.ItemID = packet.Get<UInt16>((UInt16)0);
                    data.Ensure = packet.Get<Byte>((Byte)0);
                    data.Reveal = packet.Get<Byte>((Byte)0);
                    Singleton<Data>.Inst.m_GashaponItemData[(Byte)ItemID] = data;
                }
            }

            Singleton<GashaponMgr>.Inst.RefreshData(isValid);
            UIs.CloseUI<UIGashapon>();
        }
    }
}
