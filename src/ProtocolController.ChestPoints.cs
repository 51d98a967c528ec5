using UnityEngine;

public partial class ProtocolController {

    /// <summary>
    /// 送出的提升寶箱用的點數
    /// </summary>
    public void Protocol_023_010(Packet packet) {
    }
}
