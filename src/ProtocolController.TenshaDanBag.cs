/*
 * Handles the bag result. On 1, a visible UITenshaDan collects the reward; on 2, center message
 * 2364 is shown. Results 3 and 255 only log.
 */
using System;
using UnityEngine;

public partial class ProtocolController {
    //========[ 送擂鼓寶袋結果 ]========
    public void Protocol_022_025(Packet packet) {
        // The byte is widened to Int32 before the switch; other values do nothing.
        Int32 _ok = packet.Get<Byte>((Byte)(0));
        switch (_ok) {
            //========[ 成功 ]========
            case 1: {
                    if (UIs.Visible<UITenshaDan>())
                    {
                        UIs.GetUI<UITenshaDan>().GetDanReward();
                    }                    
                    break;
                }
            //========[ 物品格滿 ]========
            case 2: {
                    UIs.AddCenterMessage(Text.Get(2364),false);
                    break;
                }
            //========[ 加撼動天下寶袋失敗 ]========
            case 3: {
                    D.Log("擂鼓寶袋增加失敗");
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
