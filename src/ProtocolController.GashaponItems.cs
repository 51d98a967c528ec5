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
                // The key is a byte, so ids above 255 are skipped. The three fields are always
                // read so the packet stays in step even when the key is missing.
                UInt16 NewItemID = packet.Get<UInt16>((UInt16)0);
                Byte Ensure = packet.Get<Byte>((Byte)0);
                Byte Reveal = packet.Get<Byte>((Byte)0);
                if (ItemID <= Byte.MaxValue && Singleton<Data>.Inst.m_GashaponItemData.TryGetValue((Byte)ItemID, out data)) {
                    data.ItemID = NewItemID;
                    data.Ensure = Ensure;
                    data.Reveal = Reveal;
                    Singleton<Data>.Inst.m_GashaponItemData[(Byte)ItemID] = data;
                }
            }

            Singleton<GashaponMgr>.Inst.RefreshData(isValid);
            UIs.CloseUI<UIGashapon>();
        }
    }
}
