/*
 * Handles the result of using the item. Result 1 calls UseTenShaDanSuccess, 2 shows center message
 * 2361, and 3, 4, 5 and 255 only log; any other value is ignored.
 */
using System;
using UnityEngine;

public partial class ProtocolController {
    /// <summary>
    /// 使用天下丹結果
    /// </summary>
    public void Protocol_022_023(Packet packet) {
        Byte result = packet.Get<Byte>((Byte)(0));
        switch (result) {
            //========[ 成功 ]========
            case 1: {
                    Singleton<MTenshaDanData>.Inst.UseTenShaDanSuccess();
                    break;
                }
            //========[ 超過每日使用上限 ]========
            case 2: {
                    UIs.AddCenterMessage(Text.Get(2361),false);
                    break;
                }
            //========[ 身上可扣物品少於要求祭煉數 ]========
            case 3: {
                    // Results 3 to 5 give the player no message, only a log.
                    D.Log("身上可扣天下丹物品數量不足");
                    break;
                }

            //========[ 身上使用次數不足 ]========
            case 4: {
                    D.Log("身上天下丹使用次數不足");
                    break;
                }

            //========[ 沒達到加撼動天下寶箱條件 ]========
            case 5: {
                    D.Log("無法加撼動天下寶箱");
                    break;
                }
            //========[ 意外錯誤 ]========
            case 255: {
                    D.Log("意外錯誤");
                    break;
                }
        }
    }
}
