/*
 * Handles the reply to entering the click game. Results 1 and 250 both open UIClickAddOne, the
 * listed error codes only log, and any other value is ignored.
 */
using System;
using UnityEngine;

public partial class ProtocolController {
    /// <summary>
    /// 進入遊戲回應
    /// </summary>
    public void Protocol_022_043(Packet iPacket) {
        // The whole reply is this single byte.
        Byte result = iPacket.Get<Byte>((Byte)0);
        switch (result) {
            //===== Result = 1 - 等待開始 =====
            case 1: {
                    UIs.OpenUI<UIClickAddOne>();
                    break;
                }
            //===== Error = 249 - 體力不足 =====
            case 249: {
                    D.Log("Energy not enough");
                    break;
                }
            //===== Error = 250 - 體力足夠 =====
            case 250: {
                    // Result 250 opens the same UI as result 1.
                    UIs.OpenUI<UIClickAddOne>();
                    break;
                }
            //===== Error = 252 - 不在遊戲時間 =====
            case 252: {
                    D.Log("Not in time");
                    break;
                }
            //===== Error = 253 - 不符合玩家等級 =====
            case 253: {
                    D.Log("Level not reach");
                    break;
                }
            //===== Error = 254 - Server錯誤 =====
            case 254: {
                    D.Log("Server error");
                    break;
                }
        }
    }
}
