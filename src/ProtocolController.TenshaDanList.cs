/*
 * Reads a UInt16 count of entries, each an ID, name, minute offset, level and icon. It turns each
 * offset into a time after the current server time and hands the list to
 * MTenshaDanData.GroupServerFanDan.
 */
using System;
using System.Collections.Generic;

public partial class ProtocolController {
    //========[ 送撼動天下資料 ]========

    public void Protocol_022_024(Packet packet) {
        List<MTenshaDanData.FanDanSave> _FanDanList = new List<MTenshaDanData.FanDanSave>();
        UInt16 _NumberUShort = packet.Get<UInt16>((UInt16)0);
        UInt16 _MinTime = 0;
        MTenshaDanData.FanDanSave _FanDanList2;
        _FanDanList2 = default(MTenshaDanData.FanDanSave);
        // Built once for all entries, from the server time's hour and minute with 00 as the third
        // value.
        DateTime _nowServerTime = Extension.ChangeDateTime(Singleton<Role>.Inst.serverDateTime, Singleton<Role>.Inst.serverDateTime.Hour, Singleton<Role>.Inst.serverDateTime.Minute, 00);
        for (UInt16 i = 0; i < _NumberUShort; i++)
        {
            _FanDanList2.m_Id = packet.Get<UInt32>(0);
            _FanDanList2.m_Name = packet.Get<String>(String.Empty);
            _MinTime = packet.Get<UInt16>((UInt16)0);
            // The offset is added in minutes: a base of 10:30 with 45 gives 11:15.
            _FanDanList2.m_Time = _nowServerTime.AddMinutes(_MinTime);
            _FanDanList2.m_Lv = packet.Get<UInt16>((UInt16)0);
            _FanDanList2.m_Icon = packet.Get<Byte>((Byte)0);
            _FanDanList.Add(_FanDanList2);
        }
        Singleton<MTenshaDanData>.Inst.GroupServerFanDan(_FanDanList);
    }
}
