/*
 * Handles the settlement reply. On result 1 it reads an ID, a reward count and a challenger name,
 * and shows the name and count on UIClickAddOne if it is visible. Errors 253 and 254 only log.
 */
using System;
using UnityEngine;

public partial class ProtocolController {
    /// <summary>
    /// 回應結算結果
    /// </summary>
    public void Protocol_022_044(Packet iPacket) {
        Byte result = iPacket.Get<Byte>((Byte)0);

        switch (result) {
            //===== Result = 1 - 成功 =====
            case 1: {
                    // All three fields are read in this order whether or not the UI is visible;
                    // the ID is not passed on.
                    UInt32 _ID = iPacket.Get<UInt32>(0);
                    UInt32 _RewardCount = iPacket.Get<UInt32>(0);
                    String _ChallengerName = iPacket.Get<String>(String.Empty);

                    if (UIs.Visible<UIClickAddOne>()) {
                        var _UIClickAddOne = UIs.GetUI<UIClickAddOne>();
                        _UIClickAddOne.ShowGameResult(_ChallengerName, _RewardCount);
                    }
                    break;
                }
            //===== Error = 253 - 玩家等至錯誤 =====
            case 253: {
                    D.Log("Player level error");
                    break;
                }
            //===== Error = 254 - server錯誤 =====
            case 254: {
                    D.Log("Server error");
                    break;
                }
        }
    }
}
