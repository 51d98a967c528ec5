/*
 * Logs the reply to a hint or story setting. Results 1 and 2 report success for each setting, and
 * 254 and 255 report errors. Any other value is ignored without a log.
 */
using System;
using UnityEngine;

public partial class ProtocolController {
    /// <summary>
    /// 設定回覆
    /// </summary>
    public void Protocol_022_041(Packet iPacket) {
        Byte result = iPacket.Get<Byte>((Byte)0);
        switch (result) {
            //===== Kind = 1 - 設定提示 =====
            case 1: {
                    D.Log("Set hint successful");
                    break;
                }
            //===== Kind = 2 - 設定劇情 =====
            case 2: {
                    D.Log("Set story successful");
                    break;
                }
            //===== Error Kind = 254 =====
            case 254: {
                    D.Log("Client send error kind");
                    break;
                }
            //===== Error = 255 =====
            case 255: {
                    D.Log("Error");
                    break;
                }
        }
    }
}
