/*
 * Keeps one TCP client connection to a list of servers, framing outgoing messages and cutting
 * incoming bytes into commands. Received bytes are XOR-decoded and appended to recPacket.
 * Decode_Packet splits them into frames stored in a ring of reusable Command slots.
 * Handle_Commands, raised through asyncClient's CommandHandler event, drains that ring and calls
 * the ProtocolController handler registered for each mainKind/subKind pair. Sends go through the
 * static Send overloads into SendPacket, which builds and XORs a frame or, while disconnected,
 * keeps one command in tmpPacket for ReSendPacket to replay. Connection failures walk serverList
 * through serverIndex before a disconnect dialog appears, and each dialog appends a reason to a
 * JSON reconnect log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Net.Sockets;


/// <summary>
/// One protocol message: the two bytes that select a handler, plus its payload. Slots in the ring
/// are reused, so Clear resets a slot in place instead of allocating a new one.
/// </summary>
public class Command
{
    //主協定
    public const byte IAP = 2;
    public const byte Guild = 21;

    public byte mainKind;
    public byte subKind;
    public Packet packet = new Packet();

    public Command()
    {
    }

    public void Clear()
    {
        mainKind = 0;
        subKind = 0;
        packet.Clear();
    }
}

public class ClientSocket : MonoSingleton<ClientSocket>
{
    #region Define

    //主協定
    public static class OpcodeIA
    {
        public const byte _TAG_TRANSPORT = 18;
    }

    private const int MAX_COMMANDS = 1024;                  //Command緩衝數量
    //Header: 2 + Length: 2 + MainKind: 1 + SubKind: 1 (6 Bytes)
    //Header: 0x7D7B (0x7B, 0x7D), Length = HeaderSize + ContenSize
    private const byte COMMAND_XOR_BYTE = 0xA8; //XOR Code: 168
    private const byte COMMAND_HEADER_LENGTH = 6;
    private const byte COMMAND_HEADER_BYTE1 = 0x7B; //123
    private const byte COMMAND_HEADER_BYTE2 = 0x7D; //125
    /// <summary>
    /// BitConverter reads the bytes 0x7B then 0x7D as 0x7D7B on a little-endian machine, so
    /// Decode_Packet can check both header bytes with one comparison.
    /// </summary>
    private const UInt16 COMMAND_HEADER_USHORT = 0x7D7B; //32123

    private enum EDecodeResult
    {
        Success = 0,

        ERR_HeaderCode,             //封包不一致
        ERR_Length,                 //封包長度錯誤 
    }
    #endregion

    #region Veriable
    /// <summary>
    /// Read and write positions in the commands ring; equal values mean it is empty.
    /// OnSocketRecieve advances the write index and Handle_Commands advances the read index, and
    /// both wrap to 0 after the last slot.
    /// </summary>
    private int commandReadIndex;                           //目前正要讀取的Command Index
    private int commandWriteIndex;                          //目前正要寫入的Command Index
    private int serverIndex;                                 //目前在serverlist的編號

    /// <summary>
    /// One slot is always left unused to tell a full ring from an empty one, so at most 1023
    /// commands can wait at once.
    /// </summary>
    private Command[] commands = new Command[MAX_COMMANDS]; //Command緩衝

    private ProtocolController commandHandler = new ProtocolController();
    private AsyncClientSocket asyncClient = new AsyncClientSocket();

    private Packet recPacket = new Packet();
    private Packet sendPacket = new Packet();

    /// <summary>
    /// A later save while disconnected replaces the stored command. ReSendPacket uses it up, and
    /// ClearSaveCommand throws it away.
    /// </summary>
    private Command tmpPacket;//協定發送失敗時的暫存,斷線重連時使用,只存一筆

    public List<ServerData> serverList = new List<ServerData>();

    private ENetStatus currentStatus = ENetStatus.Disconnected;
    #endregion

    public List<ReconnectInfo> ReconnectRecord = new List<ReconnectInfo>();
    public string tmpRecordPath = string.Concat(RMSGlobal.GetSaveDataPath(string.Empty), "ReconnectRecord.txt");

    #region Property
    public ENetStatus asyncState
    {
        get
        {
            return asyncClient.currentStatus;
        }
    }

    public ENetStatus status
    {
        get
        {
            return currentStatus;
        }
        set
        {
            // Assigning the current status again does nothing. Connect relies on this by passing
            // through Disconnected first, so that assigning Connecting always reruns the UI step.
            if (currentStatus == value)
                return;

            switch (value)
            {
                case ENetStatus.Connecting:
                    UIWaiting ui = UIs.GetUI<UIWaiting>();
                    //存在且顯示中但不是開始連線 -> 關閉
                    if (ui && ui.isVisible && ui.kind != UIWaiting.EWaiting.Connect)
                        UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Connect);
                    UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.Connect);
                    break;

                case ENetStatus.Connected:
                    UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Connect);
                    UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.AllowLogin);
                    break;

                case ENetStatus.CanLogin:
                    UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.AllowLogin);
                    //如果可以進去嘗試登入, 才可以進入選角選單
                    //需直接執行完才能傳加密key
                    CoroutineMgr.StartCoroutineEx(Singleton<Role>.Inst.SendLogin());
                    break;

                case ENetStatus.Disconnected:
                    break;
            }

            // The new value is stored only after the switch, so the side effects above still see
            // the old currentStatus.
            currentStatus = value;
        }
    }
    #endregion

    /// <summary>
    /// tmpPacket is emptied before Send, so if the socket is still disconnected SendPacket saves
    /// the command again. After that, depending on the scene, the server is asked to re-enter the
    /// city or to resend stage notices.
    /// </summary>
    public void ReSendPacket()
    {
        if (tmpPacket != null)
        {
            Command c = tmpPacket;
            tmpPacket = null;
            Send(c.mainKind, c.subKind, c.packet);
        }

        //打怪中斷線自動重連才需要請場景初始化完成(不用seqNo驗證)
        switch (Main.state)
        {
            case EScene.Game:
                //group前幾個是兩隊打招呼,戰鬥結束時也是群播,只用stateinit是否完成會無法確認訊息
                //Net群播: (1)BattleAI, (2)BattleSlash (3)BattleBalance (4)BattleZone
                if (BattleManager.ReSendLeaveStage())
                    break;

                if (BattleManager.Inst.m_PhaseState == EPhaseState.StateInitOK &&
                    Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.City)
                    Singleton<Role>.Inst.SendToEnterCity(Singleton<Stage>.Inst.zoneId);
                break;
            case EScene.ToMultiplayer:
            case EScene.Multiplayer:
                if (Singleton<Stage>.Inst.m_IsTownSize == EStaticScene.City)
                {
                    Singleton<Role>.Inst.SendToEnterCity(Singleton<Stage>.Inst.zoneId);
                    BattleManager.Inst.ReSendLoadStageFinish();
                }
                break;
        }
    }
    //勇者世界: login, 選角色 不存
    //單機多人: DISCLAIMER不存, 更新安裝不存, 公告不存
    public void ClearSaveCommand()
    {
        tmpPacket = null;
    }

    public void SaveReconnectRecord(string iReason)
    {
        // Each call appends one entry and rewrites the whole file with the full list as indented
        // JSON.
        ReconnectRecord.Add(new ReconnectInfo(System.DateTime.Now.ToString(), iReason));

        using (StreamWriter tmpStreamWriter = new StreamWriter(tmpRecordPath))
        {
            string tmpJson = Newtonsoft.Json.JsonConvert.SerializeObject(ReconnectRecord, Newtonsoft.Json.Formatting.Indented);
            tmpStreamWriter.Write(tmpJson);
        }
    }

    public void RenaemAndMoveReconnectFile()
    {
        if (System.IO.File.Exists(tmpRecordPath))
        {
            string tmpDir = RMSGlobal.GetSaveDataPath("ReconnectRecord/");
            if (!System.IO.Directory.Exists(tmpDir))
            {
                System.IO.Directory.CreateDirectory(tmpDir);
            }

            // The file is renamed by the current time, formatted as yyyyMMddHHmmss, and moved into
            // the ReconnectRecord folder. OnDestroy calls this.
            string tmpMoveTo = string.Format("{0}{1:yyyyMMddHHmmss}{2}", tmpDir, System.DateTime.Now, ".txt");
            System.IO.File.Move(tmpRecordPath, tmpMoveTo);
        }
    }

    private void Awake()
    {
        // Keeps the connection and the command ring alive across scene loads.
        DontDestroyOnLoad(this.gameObject);

        // Allocates every slot up front, so Decode_Packet can fill commands[commandWriteIndex]
        // without checking for null.
        for (int i = 0; i < commands.Length; ++i)
            commands[i] = new Command();

        status = ENetStatus.Disconnected;

        //指定事件
        asyncClient.OnConnected += new AsyncSocketNotify(OnSocketConnect);
        asyncClient.OnDisconnected += new AsyncSocketNotify(OnSocketDisconnect);
        asyncClient.OnReceived += new AsyncSocketReadHandler(OnSocketRecieve);
        
        asyncClient.OnError += new AsyncSocketErrorHandler(OnSocketError);

        // Commands are dispatched only when asyncClient raises CommandHandler, not from this
        // class's Update.
        asyncClient.CommandHandler += new AsyncSocketCommandHandler(Handle_Commands);
    }

    private void OnDestroy()
    {
        status = ENetStatus.Disconnected;
        asyncClient.Disconnect();
        RenaemAndMoveReconnectFile();
    }

    private void Update()
    {
        asyncClient.Update();
    }

    public IEnumerator ConnectAfterSocketReset(bool restart = true)
    {
        // Waits one frame at a time while the socket is still Disconnecting, so Connect does not
        // start before the teardown ends.
        while (asyncClient.currentStatus == ENetStatus.Disconnecting)
            yield return null;
        Connect(restart);
    }

    //重新連線, 會連到list裡面的每個ip+port, 直到連線成功為止
    public void Connect(bool restart = true)
    {
        // The method returns early only when both this wrapper and the socket report Connecting;
        // otherwise a new attempt goes ahead.
        if (status == ENetStatus.Connecting && asyncClient.currentStatus == ENetStatus.Connecting)
        {
            D.Log("Wait Connecting...Return (ClientSocket.Connect)");
            return;
        }

        if (serverList.Count == 0)
        {
            UIs.AddCenterMessage("Server List Empty !!", false);
            UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Connect);
            return;
        }

        // restart starts again from the first server; otherwise the next server is tried. Example:
        // with 3 servers, serverIndex 2 and restart false, 3 is not less than 3, so the disconnect
        // dialog opens instead.
        if (restart)
            serverIndex = 0;
        else if (serverIndex+1 < serverList.Count)
            serverIndex++;
        else
        {
            OpenDisconnectChckBox();
            return;
        }

        //連線
        status = ENetStatus.Disconnected;
        asyncClient.Disconnect();
        status = ENetStatus.Connecting;

        asyncClient.Connect(serverList[serverIndex].address, serverList[serverIndex].port);
    }

    public void OpenDisconnectChckBox(bool iIsWaitProtocol = false)
    {
        //進盪伺服器
        UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.ForceClose);

        string Title = string.Empty;
        string Content = string.Empty;
        string EventButton = string.Empty;
        string CancelButton = string.Empty;


        string TextButtom = string.Empty;
        UICheckBox.CheckCallback tmpCommand = null;

        // A reason is logged on every call, even in scenes where no dialog is then shown.
        SaveReconnectRecord(iIsWaitProtocol ? "Server No Responding" : "Disconnection");

        // The wait-protocol case opens its dialog whatever the current scene is.
        if (iIsWaitProtocol)
        {
            Title = Text.Get(2048);     //與遊戲伺服器連線中斷
            Content = Text.Get(425);    //結束遊戲
            EventButton = Text.Get(422);//重試
            CancelButton = Text.Get(2050);  //取消
            tmpCommand = this.ConnectCallback_LoginOrGame;

            UIs.OpenUI<UICheckBox>(Title, Content, EventButton, CancelButton, TextButtom, tmpCommand);
            return;
        }

        switch (Main.state)
        {
            case EScene.ToLoadData:
            case EScene.LoadData:
                Title = Text.FTPCheckErrorTitle;
                Content = Text.FTPCheckError;
                EventButton = Text.Determine;
                tmpCommand = this.ConnectCallback_LoadData;
                break;

            case EScene.Login:
                Title = Text.Get(2067);             //連接伺服器失敗
                Content = Text.Get(2047);           //與遊戲伺服器連線中斷
                EventButton = Text.Get(2013);       //確定
                CancelButton = Text.Get(2050);  //取消

                tmpCommand = this.ConnectCallback_LoginOrGame;
                break;

            case EScene.CreateRole:
            case EScene.Lobby:
                Title = Text.Get(2048);  //與遊戲伺服器連線中斷
                Content = Text.Get(2047);//與遊戲伺服器連線中斷
                EventButton = Text.Get(2013);       //確定
                CancelButton = Text.Get(2050);  //取消

                tmpCommand = this.ConnectCallback_LoginOrGame;
                break;

            case EScene.Game:
            case EScene.Multiplayer:
                Title = Text.Get(2048);//"Disconnect" // 與遊戲伺服器連線中斷
                Content = Text.Get(Main.state == EScene.Game ? 2062u : 425u);//"Leave The Game" // 人數不足,返回城市 or 結束遊戲
                EventButton = Text.Get(422);//"Retry" // 重試
                CancelButton = Text.Get(2050);       //"Cancel" 取消
                tmpCommand = this.ConnectCallback_LoginOrGame;
                break;
        }

        // Scenes not listed above leave tmpCommand null, so no dialog is shown.
        if (tmpCommand != null)
            UIs.OpenUI<UICheckBox>(Title, Content, EventButton, CancelButton, TextButtom, tmpCommand);
    }

    private void ConnectCallback_LoadData(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // Any button quits the application.
        Application.Quit();
        UIs.CloseUI<UICheckBox>();
    }

    private void ConnectCallback_LoginOrGame(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();

        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                    // A socket that is not fully Disconnected is torn down first, and the
                    // coroutine waits out the Disconnecting state before connecting again from the
                    // first server.
                    if (asyncClient.currentStatus != ENetStatus.Disconnected)
                    {
                        asyncClient.Disconnect();
                        CoroutineMgr.StartCoroutineEx(ConnectAfterSocketReset());
                    }
                    else
                       Connect();
                break;

            case UICheckBox.ECheckResult.False:
                // Cancel hands control to Main.DisconnectCheckCallback, passing it a True result.
                Main.DisconnectCheckCallback(UICheckBox.ECheckResult.True, null, false);
                break;
        }
    }

    private void ConnectCallback_Protocol(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        if (result == UICheckBox.ECheckResult.False)
            Main.DisconnectCheckCallback(UICheckBox.ECheckResult.True, null, false);

        UIs.CloseUI<UICheckBox>();
    }

    public string GetCurrentServerAddress()
    {
        // serverList must hold an entry at serverIndex; after Reset the list is empty.
        return string.IsNullOrEmpty(serverList[serverIndex].address) ? string.Empty : serverList[serverIndex].address;
    }
    /// <summary>
    /// 離開遊戲時reset清除所有訊息
    /// </summary>
    public void Reset()
    {
        // Because serverList is cleared here, a later Connect reports an empty server list until
        // the list is filled again.
        UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Connect);

        status = ENetStatus.Disconnected;
        asyncClient.Disconnect();

        recPacket.Clear();
        sendPacket.Clear();

        serverIndex = 0;
        serverList.Clear();
    }

    private void OnSocketRecieve(object sender, byte[] data, int size)
    {
        if (data == null || data.Length <= 0 || size <= 0)
            return;

        //解密
        for (int i = 0; i < size; ++i)
            data[i] = (byte)(((int)data[i]) ^ COMMAND_XOR_BYTE);

        recPacket.Add(data, 0, size);

        while (recPacket.Length > 0)
        {
            // Stops when the ring is full. Example: read index 0 and write index 1023 means no
            // free slot, and the undecoded bytes stay in recPacket.
            if (commandWriteIndex + 1 == commandReadIndex ||
                (commandReadIndex == 0 && commandWriteIndex == commands.Length - 1))
                break;

            EDecodeResult result = Decode_Packet(ref commands[commandWriteIndex], ref recPacket);
            switch (result)
            {
                //解析成功讀取位置+1
                case EDecodeResult.Success:
                    commandWriteIndex += 1;
                    if (commandWriteIndex > commands.GetUpperBound(0))
                        commandWriteIndex = 0;
                    break;

                //標頭碼錯誤直接清除所有已讀資料
                case EDecodeResult.ERR_HeaderCode:
                    // A header mismatch throws away everything buffered, including any valid
                    // frames that follow it.
                    recPacket.Clear();
                    break;

                //長度不足到此為止
                case EDecodeResult.ERR_Length:
                    // Returns without compacting, so the partial frame stays at its current
                    // ReadIndex and the next chunk is appended after it.
                    return;
            }
        }

        //如果recPacket還有剩餘資料, 把資料前挪
        if (recPacket.ReadIndex > 0 && recPacket.Length > 0)
            recPacket.MoveDataToHead();
        else recPacket.Clear();
    }

    private void OnSocketConnect(object sender = null)
    {
        D.LogWarning("Socket Connected");
        status = ENetStatus.Connected;
    }

    private void OnSocketDisconnect(object sender)
    {
        D.LogWarning("Socket Disconnected");
        status = ENetStatus.Disconnected;
    }

    private void OnSocketError(object sender, SocketError errorCode)
    {
        D.LogWarning("Socket Error " + errorCode);

        // The status is captured before it is reset, because the recovery below depends on what
        // the connection was doing when the error occurred.
        ENetStatus lastStatus = status;
        status = ENetStatus.Disconnected;
        recPacket.Clear();
        sendPacket.Clear();
        switch (lastStatus)
        {
            case ENetStatus.Connecting:
                // A failed connect moves on to the next server, and Connect opens the disconnect
                // dialog once the list is used up.
                Connect(false);
                break;

            case ENetStatus.Connected:
            case ENetStatus.CanLogin:
                UIWaiting ui = UIs.GetUI<UIWaiting>();
                //連上server, 但未收到認證封包, timeout, 斷線重連
                if (ui && ui.isVisible && ui.kind == UIWaiting.EWaiting.Protocol)
                {
                    //24秒 ForceClose -> 49秒=timerout
                    Connect();
                }
                break;
        }
    }

    /// <summary>
    /// 從Buffer中解析指定長度的封包, 若資料不足退回存放在recPacket中等待下一次解析
    /// </summary>
    /// <param name="command"></param>
    /// <returns></returns>
    private EDecodeResult Decode_Packet(ref Command command, ref Packet recPacket)
    {
        UInt16 header;
        UInt16 length;
        int contentLenght;

        // The slot is cleared first, so a failed decode leaves it empty and the write index does
        // not move.
        command.Clear();

        //封包長度不足
        if (recPacket.Length < COMMAND_HEADER_LENGTH)
            return EDecodeResult.ERR_Length;

        // The header and length are peeked at ReadIndex without being consumed, so after
        // ERR_Length the next call starts decoding from the same place.
        header = BitConverter.ToUInt16(recPacket.GetData(), recPacket.ReadIndex);

        if (header != COMMAND_HEADER_USHORT)
            return EDecodeResult.ERR_HeaderCode;

        length = BitConverter.ToUInt16(recPacket.GetData(), recPacket.ReadIndex + 2);

        //扣掉 header + length = bytes
        contentLenght = length - COMMAND_HEADER_LENGTH;

        if (recPacket.Length < contentLenght + COMMAND_HEADER_LENGTH)
            return EDecodeResult.ERR_Length;

        //Header: 2 + Length: 2 = 4 Byte
        recPacket.Get<byte>();
        recPacket.Get<byte>();
        recPacket.Get<UInt16>();

        command.mainKind = recPacket.Get<byte>();
        command.subKind = recPacket.Get<byte>();

        //Command長度 content
        command.packet.Add(recPacket, contentLenght);

        return EDecodeResult.Success;
    }

    /// <summary>
    /// 主遊戲迴圈定時讀取Socket狀態
    /// </summary>
    private void Handle_Commands(object sender)
    {
        // Handles at most 100 commands per call; the rest wait in the ring for the next call.
        const int each_frm_read_count = 100;
        //一次處理幾個sockete command buffer
        for(int i=0 ; commandReadIndex != commandWriteIndex && i<each_frm_read_count ; ++i)
        {
            // Commands 4/2 skip closing the waiting UI, BattleManager.ClearSaveCommand and the
            // success log.
            if (commands[commandReadIndex].mainKind != 4 ||
                commands[commandReadIndex].subKind != 2)
            {
                // Command 1/10 closes the Protocol waiting entry keyed 1/1 instead of the entry
                // for its own pair.
                if (commands[commandReadIndex].mainKind == 1 &&
                    commands[commandReadIndex].subKind == 10)
                    UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Protocol, (byte)1, (byte)1);
                else
                    UIs.CloseUI<UIWaiting>(UIWaiting.EWaiting.Protocol,
                        commands[commandReadIndex].mainKind, commands[commandReadIndex].subKind);

                BattleManager.ClearSaveCommand(commands[commandReadIndex]);
            }

            // Commands with no registered handler are still cleared and stepped past.
            if (commandHandler != null && commandHandler[commands[commandReadIndex].mainKind, commands[commandReadIndex].subKind] != null)
            {
                try
                {
                    commandHandler[commands[commandReadIndex].mainKind, commands[commandReadIndex].subKind](
                        commands[commandReadIndex].packet);

                    //調整debuf
                    if (commands[commandReadIndex].mainKind != 4 ||
                        commands[commandReadIndex].subKind != 2)
                    {
                        D.Log("Protocol[" + commands[commandReadIndex].mainKind + "][" + commands[commandReadIndex].subKind + "] Success");
                    }
                }
                catch (Exception ex)
                {
                    // The exception is caught so that one failing handler does not stop the rest
                    // of the batch.
                    D.LogError("Protocol[" + commands[commandReadIndex].mainKind + "][" + commands[commandReadIndex].subKind + "] Error !! " + ex.Message + "\n" + ex.StackTrace);
                }
            }
            // The slot is cleared for reuse, and the read index wraps to 0 after the last slot.
            commands[commandReadIndex].Clear();
            commandReadIndex += 1;
            if (commandReadIndex > commands.GetUpperBound(0))
                commandReadIndex = 0;
        }
    }

    public static void Send(byte mainKind, byte subKind, bool waitForResponse = true, bool bSave = true)
    {
        MonoSingleton<ClientSocket>.Inst.SendPacket(mainKind, subKind, null, waitForResponse, bSave);
    }

    public static void Send(byte mainKind, byte subKind, Packet packet, bool waitForResponse = true, bool bSave = true)
    {
        MonoSingleton<ClientSocket>.Inst.SendPacket(mainKind, subKind, packet, waitForResponse, bSave);
    }

    //封包一律以 XOR 加密送出 (isEncrypt, encode 不改變封包), showLoading 與 camp 即 waitForResponse
    public static void Send(byte mainKind, byte subKind, bool isEncrypt, bool showLoading, bool bSave = true)
    {
        Send(mainKind, subKind, showLoading, bSave);
    }

    public static void Send(byte mainKind, byte subKind, Packet packet, bool isEncrypt, bool showLoading, bool bSave = true)
    {
        Send(mainKind, subKind, packet, showLoading, bSave);
    }

    public static void Send(byte mainKind, byte subKind, bool camp, bool encode, Packet packet = null)
    {
        // This overload always saves the command while disconnected.
        MonoSingleton<ClientSocket>.Inst.SendPacket(mainKind, subKind, packet, camp, true);
    }

    /// <summary>
    /// 送出NetPacket封包
    /// </summary>
    private void SendPacket(byte mainKind, byte subKind, Packet packet, bool waitForResponse, bool bSave)
    {
        //log聊天
        if (mainKind != 4 ||
            subKind != 2)
            D.LogWarning("Client SendPacket [{0}][{1}]", mainKind, subKind);

        // The waiting UI opens before the status check, so it shows even when the command is held
        // for reconnection or dropped.
        if (waitForResponse)
            UIs.OpenUI<UIWaiting>(UIWaiting.EWaiting.Protocol, mainKind, subKind);

        //暫存,斷線重連時重送
        switch (this.status)
        {
            // While disconnected, nothing is sent now: a copy of the command may be kept, and a
            // reconnect starts.
            case ENetStatus.Disconnected:
                if (bSave)
                {
                    tmpPacket = new Command();
                    tmpPacket.Clear();
                    tmpPacket.mainKind = mainKind;
                    tmpPacket.subKind = subKind;
                    if (packet != null)
                        tmpPacket.packet.Add(packet, packet.Length);
                }
                //如果斷線, 重新連線
                Connect();

                return;

            case ENetStatus.Connected:
            case ENetStatus.CanLogin:
                break;

            // In any other status, such as Connecting, the command is neither sent nor saved.
            default:
                return;
        }

        int contentLength = packet != null ? packet.Length : 0;

        //將送出Packet初始化
        sendPacket.Clear();
        //標頭封包
        sendPacket.Add((byte)(COMMAND_HEADER_BYTE1));
        sendPacket.Add((byte)(COMMAND_HEADER_BYTE2));
        // Example: 4 content bytes give a length field of 6 + 4 = 10.
        sendPacket.Add((UInt16)(COMMAND_HEADER_LENGTH + contentLength));
        sendPacket.Add(mainKind);
        sendPacket.Add(subKind);

        //封包內容
        if (contentLength > 0)
        {
            //Packet 2 Byte[]
            sendPacket.Add(packet, contentLength);
        }

        //加密
        sendPacket.XOR(COMMAND_XOR_BYTE, COMMAND_HEADER_LENGTH + contentLength);
        // Sends from ReadIndex for Length bytes, which after the Clear above covers exactly the
        // frame just built.
        asyncClient.Send(sendPacket.GetData(), sendPacket.ReadIndex, sendPacket.Length);
    }

    /// <summary>
    /// One reconnect log entry, written to JSON with its Date and Reason fields.
    /// </summary>
    public class ReconnectInfo
    {
        public string Date;
        public string Reason;

        public ReconnectInfo(string iDate, string iReason)
        {
            this.Date = iDate;
            this.Reason = iReason;
        }
    }
}
