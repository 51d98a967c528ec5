/// <summary>
/// Two message kinds: RequestOpenUI is zero and the default, DoneDisplayUI one.
/// </summary>
public enum EWorldMapMgrMsgType
{
    RequestOpenUI,
    DoneDisplayUI
}
